using Xunit;

namespace Elrato.Tests.App
{
	public class SkillsTests
	{
		// The HUD's skills button opens the skills panel (tablet/skillspanel_3d.json, 420x720 at 6,24 of the 432x768 stage)
		// with the knight's skill at rank 1 and no skill point (the server's abilities state in the town). Its buy button opens
		// the skill point offers (purchase_dialogs mc/skillPointDialog): the offer's row buys a point for 30 gems. The skill's
		// slot selects it, and the assign button (enabled with a point) buys its next rank: the server's state then holds rank 2
		// and no point.
		[Fact]
		public void SkillsPanel_APointBought_BuysTheSkillsNextRank()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitForAny("playerIndex=0 actionBar= points=0 ranks=knightSlam 1");
				run.WaitForAny("firstLoad=true");
				AccountTests.TapUntil(run, "tap 447 350", "panelId=skills"); // the HUD's skills button
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 527 1107", "panelId=buySkillPoints"); // the panel's buy skill points button
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 200 640", "offerId=special_skillPoint_1 response=RESPONSE_SUCCESS"); // the offer's row
				run.WaitForAny("points=1 ranks=knightSlam 1");
				Assert.Single(run.Lines("gold=1000 platinum=20"));
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 90 310"); // the skill's slot
				System.Threading.Thread.Sleep(1000);
				AccountTests.TapUntil(run, "tap 193 907", "server: [game] <- 34603 message (1 bytes) skill=1 knightSlam rank=2 points=0"); // assign
				Assert.Single(run.Lines("playerIndex=0 actionBar= points=0 ranks=knightSlam 2"));
				Assert.Empty(run.Errors);
			}
		}
	}
}
