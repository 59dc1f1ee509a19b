// Stand-in for Android.Gms.Common.IGooglePlayServicesClientOnConnectionFailedListener of Google Play services
// (Xamarin binding).
namespace Android.Gms.Common
{
	public interface IGooglePlayServicesClientOnConnectionFailedListener : Android.Runtime.IJavaObject
	{
		void OnConnectionFailed(ConnectionResult result);
	}
}
