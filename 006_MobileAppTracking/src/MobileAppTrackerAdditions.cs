using System;
using Android.Runtime;

namespace MobileAppTracking {

	/// <summary>
	/// The calls the game makes (engine.RxAdTracking), in the form of the MobileAppTracker native
	/// extension it was first written against: one shared tracker, init with the advertiser id and
	/// conversion key, then trackSession and trackAction. Each forwards to the bound Java tracker.
	/// </summary>
	public partial class MobileAppTracker {

		static MobileAppTracker s_instance;

		/// <summary>
		/// The one tracker of the app. It talks to no Java tracker until init has made one.
		/// </summary>
		public static MobileAppTracker instance {
			get {
				if (s_instance == null)
					s_instance = new MobileAppTracker (IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
				return s_instance;
			}
		}

		/// <summary>
		/// Makes the SDK's tracker for the application context; the calls below then go to it.
		/// </summary>
		public void init (string advertiserId, string conversionKey)
		{
			MobileAppTracker tracker = Init (global::Android.App.Application.Context, advertiserId, conversionKey);
			SetHandle (tracker != null ? tracker.Handle : IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
		}

		public void setUserId (string userId)
		{
			SetUserId (userId);
		}

		public void setAndroidId (string androidId)
		{
			SetAndroidId (androidId);
		}

		public void setGoogleAdvertisingId (string advertisingId, bool isLimitAdTrackingEnabled)
		{
			SetGoogleAdvertisingId (advertisingId, isLimitAdTrackingEnabled);
		}

		/// <summary>
		/// The Apple identifiers exist on iOS only; the Android SDK takes none, so nothing is sent.
		/// </summary>
		public void setAppleAdvertisingIdentifier (string appleAdvertisingIdentifier, bool advertisingTrackingEnabled)
		{
		}

		public void setAppleVendorIdentifier (string appleVendorIdentifier)
		{
		}

		/// <summary>
		/// Measures an app open (an install on the first one).
		/// </summary>
		public void trackSession ()
		{
			MeasureSession ();
		}

		public void trackAction (string eventName)
		{
			MeasureAction (eventName);
		}

		/// <summary>
		/// Measures an event with its revenue, as a purchase: revenue in currency units (9.99), the
		/// ISO currency code and the store's reference id.
		/// </summary>
		public void trackAction (string eventName, double revenue, string currency, string refId)
		{
			MeasureAction (eventName, revenue, currency, refId);
		}
	}
}
