// Stand-in for Android.Gms.Analytics.Tracker of Google Play services (Xamarin binding). There is no analytics
// service here: a tracker keeps its settings and the hits sent to it (each a map of measurement parameters, with
// its tracking id added as "&tid"), and sends them nowhere.
using System.Collections.Generic;

namespace Android.Gms.Analytics
{
	public class Tracker : Java.Lang.Object
	{
		readonly string m_trackingId;
		readonly List<IDictionary<string, string>> m_hits = new List<IDictionary<string, string>>();

		internal Tracker(string trackingId)
		{
			m_trackingId = trackingId;
		}

		public bool ExceptionReporting { get; private set; }
		public bool AdvertisingIdCollection { get; private set; }
		public bool AutoActivityTracking { get; private set; }

		/// <summary>The hits sent so far.</summary>
		public IList<IDictionary<string, string>> SentHits
		{
			get { lock (m_hits) { return m_hits.ToArray(); } }
		}

		public void EnableExceptionReporting(bool enable)
		{
			ExceptionReporting = enable;
		}

		public void EnableAdvertisingIdCollection(bool enable)
		{
			AdvertisingIdCollection = enable;
		}

		public void EnableAutoActivityTracking(bool enable)
		{
			AutoActivityTracking = enable;
		}

		public void Send(IDictionary<string, string> hit)
		{
			var copy = new Dictionary<string, string>(hit);
			copy["&tid"] = m_trackingId;
			lock (m_hits)
			{
				m_hits.Add(copy);
			}
		}
	}
}
