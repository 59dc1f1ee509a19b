// Stand-in for Android.Gms.Analytics.GoogleAnalytics of Google Play services (Xamarin binding): one per process,
// making trackers. Nothing is sent anywhere: trackers keep the hits they are given (see Tracker).
using Android.Content;

namespace Android.Gms.Analytics
{
	public sealed class GoogleAnalytics : Java.Lang.Object
	{
		static GoogleAnalytics s_instance;

		GoogleAnalytics()
		{
		}

		public static GoogleAnalytics GetInstance(Context context)
		{
			lock (typeof(GoogleAnalytics))
			{
				if (s_instance == null)
					s_instance = new GoogleAnalytics();
				return s_instance;
			}
		}

		/// <summary>Seconds between dispatches of the kept hits.</summary>
		public int LocalDispatchPeriod { get; private set; }

		public void SetLocalDispatchPeriod(int dispatchPeriodInSeconds)
		{
			LocalDispatchPeriod = dispatchPeriodInSeconds;
		}

		public Tracker NewTracker(string trackingId)
		{
			return new Tracker(trackingId);
		}
	}
}
