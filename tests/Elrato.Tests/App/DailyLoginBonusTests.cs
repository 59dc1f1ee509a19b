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
		// The console's "debugtimeoffset 1440" then moves the client's clock and the game server's a day on: past its next
		// day the calendar asks for the state again, the server's day 2 makes day 2's reward due, and it is collected.
		[Fact]
		public void CollectingTheDailyBonus_GivesTheDaysRewardOnce_ADayLaterTheNextDays()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				Assert.Contains("numCollected=0 lastCollectionDay=0 lastLoginDay=1", run.WaitForAny("-> 16996"));
				run.Input("tap 270 863"); // the console closes
				System.Threading.Thread.Sleep(1000);
				AccountTests.TapUntil(run, "tap 270 497", "panelId=daily_login_bonus_panel|standard");
				for (int i = 0; i < 20 && run.Lines("numCollected=1 lastCollectionDay=1").Count == 0; i++)
				{
					run.Input("tap 100 675"); // until the calendar has its parts (its layout loads after the panel shows)
					System.Threading.Thread.Sleep(1000);
				}
				run.WaitForAny("item=potion quantity=1");
				Assert.Contains("numCollected=1 lastCollectionDay=1 lastLoginDay=1", run.WaitForAny("numCollected=1"));
				System.Threading.Thread.Sleep(4000); // no line tells that the collection dialog is up, or gone
				run.Input("tap 560 1140"); // the collection dialog's OK
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 100 675");  // day 1 again
				run.Input("tap 267 675");  // day 2
				System.Threading.Thread.Sleep(3000);
				Assert.Single(run.Lines("<- 43308"));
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
	}
}
