using Xunit;

namespace Elrato.Tests.App
{
	public class DailyAchievementsTests
	{
		// The stand-in's daily achievements (the mission rows' subType achievements_03_daily) are under way from the start,
		// daily_explorer with one of its two quests done in the town. The grunt's kill in the dungeon completes daily_slayer;
		// back in the town the HUD's daily achievements button (shown while a daily achievement waits, at the top right of
		// the HUD once the chat window is closed) opens the achievements panel on the daily category, whose first cell is the
		// completed one: its collect claims it, the reward arrives and its slot is emptied, while daily_explorer stays under way.
		[Fact]
		public void TheGruntsKill_CompletesADailyAchievement_ClaimedFromTheHudsButton()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.PlayToTheDungeon();
				run.WaitForAny("server: [game] -> 6028 message (35 bytes) slot=13 missionId=daily_explorer state=2"); // visit_town done
				run.WaitForAny("-> 58974 message (66 bytes) playerIndex=0 actionBar=knightSlam*01");
				System.Threading.Thread.Sleep(6000); // the slot lays out its skill (no log line tells)
				run.Input("tap 610 1230");
				AccountTests.TapUntil(run, "tap 384 1055", "actorId=100 health=0/100");
				run.WaitForAny("server: [game] -> 6028 message (39 bytes) slot=12 missionId=daily_slayer state=3", 10);
				int rendered = run.Lines("GameState = rendering").Count;
				AccountTests.TapUntil(run, "tap 360 1120", "<- 20030 message (9 bytes) mapName=b01mhub");
				CombatTests.WaitForMore(run, "GameState = rendering", rendered);
				System.Threading.Thread.Sleep(5000); // the HUD comes up (no log line tells)
				run.Input("back"); // the chat window, over the top of the screen
				CombatTests.TapUntilMore(run, "tap 613 133", "panelId=achievements");
				System.Threading.Thread.Sleep(3000); // the panel lays out its cells (no log line tells)
				AccountTests.TapUntil(run, "tap 500 400", "operation=1 missionId=daily_slayer slot=12");
				run.WaitForAny("server: [game] -> 43136 message (19 bytes) missionId=daily_slayer slot=12 result=0");
				run.WaitForAny(",daily_slayer");
				run.WaitForAny("server: [game] -> 6028 message (10 bytes) slot=12 missionId= state=0");
				Assert.NotEmpty(run.Lines("-> 19469 message (77 bytes) gold=1230 "));
				Assert.Empty(run.Errors);
			}
		}
	}
}
