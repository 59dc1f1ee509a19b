// Stand-in for Android.Gms.Ads.Identifier.AdvertisingIdClient of Google Play services (Xamarin binding). Play
// services are not on this device, so asking for the advertising id fails as it does on a device without them
// (GooglePlayServicesNotAvailableException); callers then fall back to other ids.
using Android.Content;

namespace Android.Gms.Ads.Identifier
{
	public class AdvertisingIdClient : Java.Lang.Object
	{
		public sealed class Info : Java.Lang.Object
		{
			public Info(string advertisingId, bool limitAdTrackingEnabled)
			{
				Id = advertisingId;
				IsLimitAdTrackingEnabled = limitAdTrackingEnabled;
			}

			public string Id { get; private set; }
			public bool IsLimitAdTrackingEnabled { get; private set; }
		}

		public static Info GetAdvertisingIdInfo(Context context)
		{
			throw new Android.Gms.Common.GooglePlayServicesNotAvailableException(Android.Gms.Common.ConnectionResult.ServiceMissing);
		}
	}
}
