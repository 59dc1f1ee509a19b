using Xunit;

namespace Elrato.Tests.App
{
	public class DailyLoginBonusTests
	{
		// The daily log-in bonus through the app: in the town the HUD's daily log-in button (unlocked by the mission
		// clientvars.xml's dailyLoginButtonUnlockMission names) opens the calendar (ui/json/web/daily_login_bonus_3d.json:
		// day 1's collect button at 20,385 of the stage, 100,675 on the screen); its collect claims day 1's reward of
		// dailyloginbonus.csv (a potion), the game server gives it and answers with the new state, and the collection
		// dialog shows. Collected, day 1 takes no second claim and day 2 waits for tomorrow: no second claim is sent.
		[Fact]
		public void CollectingTheDailyBonus_GivesTheDaysRewardOnce()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true");
				Assert.Contains("numCollected=0 lastCollectionDay=0 lastLoginDay=1", run.WaitForAny("-> 16996"));
				run.Input("tap 270 497");
				run.WaitFor("panelId=daily_login_bonus_panel|standard");
				for (int i = 0; i < 20 && run.Lines("item=potion quantity=1").Count == 0; i++)
				{
					run.Input("tap 100 675"); // until the calendar has its parts (its layout loads after the panel shows)
					System.Threading.Thread.Sleep(1000);
				}
				run.WaitForAny("item=potion quantity=1");
				Assert.Contains("numCollected=1 lastCollectionDay=1 lastLoginDay=1", run.WaitForAny("numCollected=1"));
				run.Input("tap 560 1140"); // the collection dialog's OK
				System.Threading.Thread.Sleep(2000); // no line tells that the dialog has gone
				run.Input("tap 100 675");  // day 1 again
				run.Input("tap 267 675");  // day 2
				System.Threading.Thread.Sleep(3000);
				Assert.Single(run.Lines("<- 43308"));
				Assert.Empty(run.Errors);
			}
		}

		// The console's "debugtimeoffset 1440" moves the client's clock and the game server's a day on: past its next
		// day the calendar asks for the state again, the server's day 2 makes day 2's reward due, and it is collected.
		[Fact]
		public void ADayLater_ByTheTimeOffset_TheNextDaysRewardIsCollected()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				run.Input("tap 270 863"); // the console closes
				System.Threading.Thread.Sleep(1000);
				AccountTests.TapUntil(run, "tap 270 497", "panelId=daily_login_bonus_panel|standard");
				for (int i = 0; i < 20 && run.Lines("numCollected=1 lastCollectionDay=1").Count == 0; i++)
				{
					run.Input("tap 100 675");
					System.Threading.Thread.Sleep(1000);
				}
				System.Threading.Thread.Sleep(4000); // no line tells that the collection dialog is up, or gone
				run.Input("tap 560 1140"); // the collection dialog's OK
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 1050"); // the calendar's OK
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 270 863");
				run.WaitFor("GotFocus", 10);
				run.Input("text debugtimeoffset 1440");
				run.WaitFor("timeOffsetInMinutes=1440", 10);
				run.Input("tap 270 863");
				System.Threading.Thread.Sleep(1000);
				run.Input("tap 270 497"); // the calendar, past its next day, asks for the state again
				run.WaitFor("numCollected=1 lastCollectionDay=1 lastLoginDay=2");
				for (int i = 0; i < 10 && run.Lines("numCollected=2").Count == 0; i++)
				{
					System.Threading.Thread.Sleep(3000);
					run.Input("tap 267 675"); // day 2
				}
				Assert.Contains("numCollected=2 lastCollectionDay=2 lastLoginDay=2", run.WaitForAny("numCollected=2"));
				Assert.Empty(run.Errors);
			}
		}

		// A timed bonus shows in the town as the code schedules it: once activated (the console's "timedbonus"), the hero's
		// buff from it is listed by the HUD's buff bar, whose icon takes the bonus's icon from its state (RxBuffIcon's timed
		// bonus type: the content host serves it).
		[Fact]
		public void AnActivatedTimedBonus_ShowsInTheBuffBar()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				run.Input("text timedbonus");
				run.WaitFor("actorId=1 buff=TimedBonus*dragon_roar*damage for 3600 s", 10);
				run.WaitFor("icon_timedbonus_dragon_roar", 20);
				Assert.Empty(run.Errors);
			}
		}
	}
}
