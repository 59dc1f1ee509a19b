// Stand-in for Android.Net.ConnectivityManager of Mono.Android (Xamarin.Android): the names a connectivity
// broadcast uses, and the device's active network, which on the stand-in device is a connected Wi-Fi network.
namespace Android.Net
{
	public class ConnectivityManager : Java.Lang.Object
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
		public const string ExtraNetworkInfo = "networkInfo";

		public virtual NetworkInfo ActiveNetworkInfo
		{
			get { return new NetworkInfo(true, ConnectivityType.Wifi); }
		}
	}

	public enum ConnectivityType
	{
		Mobile = 0,
		Wifi = 1
	}
}
