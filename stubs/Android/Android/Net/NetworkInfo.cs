// Stand-in for Android.Net.NetworkInfo of Mono.Android (Xamarin.Android): the state of a network connection, as a
// connectivity broadcast carries it.
namespace Android.Net
{
	public class NetworkInfo : Java.Lang.Object, Android.OS.IParcelable
	{
		readonly bool m_connected;
		readonly ConnectivityType m_type;

		/// <summary>A network in the given state (on Android only the system makes these).</summary>
		public NetworkInfo(bool isConnected, ConnectivityType type = ConnectivityType.Wifi)
		{
			m_connected = isConnected;
			m_type = type;
		}

		public ConnectivityType Type
		{
			get { return m_type; }
		}

		public bool IsConnected
		{
			get { return m_connected; }
		}
	}
}
