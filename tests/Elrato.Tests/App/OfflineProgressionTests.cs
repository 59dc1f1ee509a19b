using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class OfflineProgressionTests
	{
		// The apprentice (offline progression) through the app: in the town the HUD's apprentice button (unlocked by the
		// mission clientvars.xml's apprenticeButtonUnlockMission names) opens the offline progression panel with the quests
		// of offlineprogression.csv; the first one's start sends the apprentice out for its minute, and once that has
		// passed its collect finishes it: the server gives its potion and its experience, a level up, and makes the next
		// quest available when the client asks.
		[Fact]
		public void AnApprenticeQuest_IsStartedAndCollectedWhenItsTimeHasPassed()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				for (int i = 0; i < 10 && run.Lines("offline_quests_3d.bjson").Count == 0; i++)
				{
					run.Input("tap 623 497"); // the HUD's apprentice button, once the unlock has come
					Thread.Sleep(2000);
				}
				for (int i = 0; i < 10 && run.Lines("quests=apprentice_patrol:inprogress").Count == 0; i++)
				{
					run.Input("tap 527 450"); // the first quest's start, once the panel's cells are laid out
					Thread.Sleep(2000);
				}
				run.WaitForAny("quests=apprentice_patrol:inprogress");
				Thread.Sleep(61000); // the quest's durationMinutes
				run.Input("tap 527 450"); // its collect
				run.WaitFor("item=potion quantity=1");
				run.WaitForAny("newLevel=2");
				run.WaitForAny("quests=apprentice_patrol:complete,apprentice_hunt:available");
				Assert.Empty(run.Errors);
			}
		}

		// Time away: the quest is started and the app left (paused, stopped, destroyed after its frames); a minute later the
		// app is started again on the same storage (the same player on the same game server), and the quest, done while the
		// app was away, is collected.
		[Fact]
		public void AnApprenticeQuest_StartedBeforeTimeAway_IsCollectedOnReturning()
		{
			string storage = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "elrato-away-" + System.Guid.NewGuid().ToString("N"));
			try
			{
				using (var run = HostRun.ToWelcomeScreen(storage, 6000)) // the app is left after its frames
				{
					run.Input("tap 420 980");
					run.WaitFor("firstLoad=true", 90);
					AccountTests.TapUntil(run, "tap 623 497", "offline_quests_3d.bjson");
					AccountTests.TapUntil(run, "tap 527 450", "quests=apprentice_patrol:inprogress");
					run.WaitFor("MainActivity OnDestroy", 150);
				}
				Thread.Sleep(61000); // the quest's durationMinutes, with the app left
				using (var run = HostRun.ToWelcomeScreen(storage))
				{
					run.Input("tap 420 980");
					run.WaitFor("loadTime=", 90); // the client's load report (not its first load on this storage)
					// The panel's layout is in the storage's cache now: no line tells that it is open.
					for (int i = 0; i < 10 && run.Lines("item=potion quantity=1").Count == 0; i++)
					{
						run.Input("tap 623 497");
						Thread.Sleep(3000);
						run.Input("tap 527 450"); // its collect
						Thread.Sleep(2000);
					}
					run.WaitForAny("item=potion quantity=1");
					run.WaitForAny("newLevel=2");
					Assert.Empty(run.Errors);
				}
			}
			finally
			{
				try { System.IO.Directory.Delete(storage, true); }
				catch (System.IO.IOException) { }
			}
		}
	}
}
