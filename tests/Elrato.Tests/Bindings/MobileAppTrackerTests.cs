using System;
using MobileAppTracking;
using Xunit;

namespace Elrato.Tests.Bindings
{
	/// <summary>
	/// The calls engine.RxAdTracking makes on the MobileAppTracker binding. There is no Java SDK
	/// here, so the tracker must still exist and take each call: the game catches only an
	/// ArgumentError around init, and keeps the tracker for every later event.
	/// </summary>
	public class MobileAppTrackerTests
	{
		[Fact]
		public void TheGamesTrackingCallsRunWithoutTheJavaSdk()
		{
			MobileAppTracker tracker = MobileAppTracker.instance;
			Assert.NotNull(tracker);

			tracker.init("advertiser-id", "conversion-key");
			tracker.setGoogleAdvertisingId("advertising-id", false);
			tracker.setAndroidId("android-id");
			tracker.setUserId("1234");
			tracker.trackSession();
			tracker.trackAction("levelup_10");
			tracker.trackAction("purchase", 9.99, "USD", "bundle_small");

			// init made no Java tracker, so the one shared tracker stays unbound, and the SDK's
			// answer to a measure call is the default.
			Assert.Same(tracker, MobileAppTracker.instance);
			Assert.Equal(IntPtr.Zero, tracker.Handle);
			Assert.Equal(0, tracker.MeasureSession());
		}
	}
}
