using System;
using System.Collections.Generic;
using engine.core;
using Xunit;

namespace Elrato.Tests.App
{
	public class TrackerTests
	{
		// The app registers its Adjust implementation (MainActivity.OnCreate), so RxAdTracking launches Adjust with the
		// app token and sends its events and revenue through the Adjust binding, each with an event token of its own.
		[Fact]
		public void Adjust_LaunchesAndTracksThroughTheBinding()
		{
			var errors = new List<string>();
			bool listening = true;
			RxLog.RegisterListener(new Action<string, string, object, string, int>((type, message, data, stackTrace, timestamp) =>
			{
				if (listening)
					errors.Add(type + ": " + message);
			}), _root.Vector_fn.Vector<string>(new string[] { "TERMINATED", "EXCEPTION", "ERROR" }));
			var activity = TheApp.Create();
			try
			{
				Assert.IsType<ANE.AdjustIO_Droid>(ANE.AdjustIO.instance);
				engine.RxAdTracking.InitAdjust();
				engine.RxAdTracking.TrackTutorialComplete();
				engine.RxAdTracking.TrackJoinedGuild();
				engine.RxAdTracking.TrackPurchase("gems_100", 0.99, "USD", 99);
				Assert.Empty(errors);
			}
			finally
			{
				listening = false;
				TheApp.Destroy(activity);
			}
		}
	}
}
