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

		// The console's "setplayerlevel" levels the hero (the server's level-up and the hero's xpEvent): RxAdTracking tracks
		// the level milestones 5 and 10 as the hero reaches them (Adjust tokens fboxaj, tp8gye), and none between.
		[Fact]
		public void LevelMilestones_AreTrackedAsTheHeroLevelsUp()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				run.Input("text setplayerlevel 5");
				run.WaitForAny("I/Adjust: trackEvent fboxaj", 20);
				run.Input("text setplayerlevel 7");
				run.WaitFor("xpEvent xp=0 level=7", 20);
				run.Input("text setplayerlevel 10");
				run.WaitForAny("I/Adjust: trackEvent tp8gye", 20);
				Assert.Equal(3, run.Lines("I/Adjust: trackEvent ").Count); // the install, then the two milestones
				Assert.Empty(run.Errors);
			}
		}

		// Killing the dungeon's grunt completes the quest kill_grunt, which starts the tutorial script "nanigans"
		// (tutorials.csv): its telemetry step tracks the tutorial's completion (Adjust token he6d31).
		[Fact]
		public void TutorialComplete_IsTrackedWhenTheFirstMapsQuestCompletes()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.PlayToTheDungeon();
				run.WaitForAny("spawner=Grunt character=grunt health=100");
				QuestTests.Fight(run);
				run.WaitForAny("tutorialId=nanigans", 20);
				run.WaitForAny("I/Adjust: trackEvent he6d31", 20);
				Assert.Empty(run.Errors);
			}
		}
	}
}
