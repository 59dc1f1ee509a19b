/*
 * Tracks connectivity broadcasts and reports the network as connected only after it has stayed up
 * for a grace period following a disconnect.
 */
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Net;

namespace broadcast
{
	public class WifiReceiver : BroadcastReceiver, IReachabilityInspector
	{
		private const int EXTRA_TIME = 2;

		private  int extraTime;
		private Stopwatch connectTimer;
		/// <summary>
		/// Starts true with no timer, so IsConnected returns true before any broadcast arrives.
		/// </summary>
		private bool isConnected = true;

		public WifiReceiver()
		{
		}

		public override void OnReceive (Context context, Intent intent)
		{
			var networkInfo = (NetworkInfo)intent.GetParcelableExtra (Android.Net.ConnectivityManager.ExtraNetworkInfo);
			if (networkInfo != null) {
				if (networkInfo.IsConnected) {
					isConnected = true;
					connectTimer = Stopwatch.StartNew ();
				} else {
					isConnected = false;
					extraTime = EXTRA_TIME;
				}
			}
			else 
			{
				isConnected = false;
				extraTime = EXTRA_TIME;
			}
		}

		public bool IsConnected(){
			if (!isConnected) {
				return false;
			}
			if (connectTimer == null) {
				return true;
			}
			// extraTime is set only on a disconnect. After one, calls within 2000 ms of
			// reconnecting return false. The first call at or after 2000 ms clears the timer, and
			// later calls return true at once.
			if (connectTimer.ElapsedMilliseconds >= (extraTime * 1000)) {
				connectTimer = null;
				return true;
			} 
			return false;
		}

	}
}
