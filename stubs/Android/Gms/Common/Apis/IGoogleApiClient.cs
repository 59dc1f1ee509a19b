// Stand-in for Android.Gms.Common.Apis.IGoogleApiClient and its listener interfaces of Google Play services
// (Xamarin binding).
using Android.OS;

namespace Android.Gms.Common.Apis
{
	public interface IGoogleApiClient : Android.Runtime.IJavaObject
	{
		bool IsConnected { get; }
		void Connect();
		void Disconnect();
	}

	public interface IGoogleApiClientConnectionCallbacks : Android.Runtime.IJavaObject
	{
		void OnConnected(Bundle connectionHint);
		void OnConnectionSuspended(int cause);
	}

	public interface IGoogleApiClientOnConnectionFailedListener : Android.Runtime.IJavaObject
	{
		void OnConnectionFailed(ConnectionResult result);
	}
}
