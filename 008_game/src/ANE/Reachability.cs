using System;
using Android.Content;
using Android.Net;

namespace ANE
{
	public enum NetworkStatus
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaWiFiNetwork
	}

	/// <summary>
	/// Watches the network that reaches the game's host: Wi-Fi, carrier data or none, as the
	/// device's connectivity service reports it. The status is read when watching starts and on
	/// resume, and ReachabilityChanged fires each time.
	/// </summary>
	public class Reachability
	{
		public static readonly Reachability instance = new Reachability();

		public event EventHandler ReachabilityChanged;

		private string m_host = null;
		private NetworkStatus m_status = NetworkStatus.NotReachable;

		public bool Resumed {
			set {
				if (value && m_host != null) {
					Check();
				}
			}
		}

		public void StartRemoteHostStatus(string host, System.Net.IPAddress hostAddress)
		{
			m_host = host;
			Check();
		}

		public NetworkStatus RemoteHostStatus()
		{
			return m_status;
		}

		private void Check()
		{
			NetworkStatus status = NetworkStatus.NotReachable;
			Context context = (Context)_root.NativeActivity.GetInstance();
			ConnectivityManager connectivity = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
			NetworkInfo info = connectivity != null ? connectivity.ActiveNetworkInfo : null;
			if (info != null && info.IsConnected) {
				status = info.Type == ConnectivityType.Wifi ? NetworkStatus.ReachableViaWiFiNetwork : NetworkStatus.ReachableViaCarrierDataNetwork;
			}
			m_status = status;
			if (ReachabilityChanged != null) {
				ReachabilityChanged(this, EventArgs.Empty);
			}
		}
	}
}
