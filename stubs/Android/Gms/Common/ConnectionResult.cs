// Stand-in for Android.Gms.Common.ConnectionResult of Google Play services (Xamarin binding): why a connection to
// Play services failed. Here it is always ServiceMissing, which has no resolution.
using Android.App;

namespace Android.Gms.Common
{
	public class ConnectionResult : Java.Lang.Object
	{
		public const int ServiceMissing = 1;

		readonly int m_errorCode;

		public ConnectionResult(int errorCode)
		{
			m_errorCode = errorCode;
		}

		/// <summary>Whether a user action (started by StartResolutionForResult) could fix the failure.</summary>
		public bool HasResolution
		{
			get { return false; }
		}

		public void StartResolutionForResult(Activity activity, int requestCode)
		{
			throw new System.InvalidOperationException("No resolution for ConnectionResult " + this);
		}

		public override string ToString()
		{
			return "ConnectionResult{statusCode=" + (m_errorCode == ServiceMissing ? "SERVICE_MISSING" : m_errorCode.ToString()) + ", resolution=null}";
		}
	}
}
