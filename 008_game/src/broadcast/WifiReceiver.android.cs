/*
 * Broadcast receiver that tracks Wi-Fi state from the networkInfo extra. A missing extra counts as
 * disconnected.
 */
using PlayScript;
using Android.Content;
using System.Diagnostics;
using PlayScript.DynamicRuntime;
using Android.Net;

namespace broadcast
{
	internal class WifiReceiver : BroadcastReceiver
	{
		const int EXTRA_TIME = 2;

		int extraTime;

		Stopwatch connectTimer;

		bool isConnected = true;

		public WifiReceiver() : base()
		{
		}

		public override void OnReceive(Context context, global::Android.Content.Intent intent)
		{
			NetworkInfo netInfo = (NetworkInfo)(object)intent.GetParcelableExtra("networkInfo");
			if (netInfo != null)
			{
				if (netInfo.IsConnected)
				{
					isConnected = true;
					connectTimer = Stopwatch.StartNew();
				}
				else
				{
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

		/// <summary>
		/// After a disconnect, extraTime is 2, so a reconnection reads as connected only once 2000
		/// ms have passed. After that the timer is dropped and later calls return true at once.
		/// Before any disconnect, extraTime is 0, so the first check after connecting returns true.
		/// </summary>
		public bool IsConnected()
		{
			if (!isConnected)
			{
				return false;
			}
			if (connectTimer == null)
			{
				return true;
			}
			if (connectTimer.ElapsedMilliseconds >= extraTime * 1000)
			{
				connectTimer = null;
				return true;
			}
			return false;
		}
	}
}
