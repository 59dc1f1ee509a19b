// Stand-in for Android.Net.ConnectivityManager of Mono.Android (Xamarin.Android): the names a connectivity
// broadcast uses.
namespace Android.Net
{
	public class ConnectivityManager : Java.Lang.Object
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
		public const string ExtraNetworkInfo = "networkInfo";
	}
}
