using Xunit;

namespace Elrato.Tests.App
{
	public class CraftingTests
	{
		// The forge event of the server's schedule: entering the town, the client's timed dialogs show its announcement
		// (showpaneltimes.csv row forge_event, the special event dialog, web/special_event_dialog_3d.json: its accept button
		// at 116,300 of the 432x768 stage) and tell the server it was shown; its accept button opens the forge, a view of
		// the inventory panel, whose Forge and Fine buttons lead to the recipe's item select with no error.
		[Fact]
		public void ForgeEvent_OpensTheForge()
		{
			using (var run = HostRun.ToWelcomeScreen(specialEvent: "forge_event"))
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("server: [game] <- 32535 message (16 bytes) id=forge_event isHudToaster=False count=1");
				run.WaitForAny("special_event_dialog_3d.bjson");
				System.Threading.Thread.Sleep(2000); // its show animation
				run.Input("tap 360 550"); // the special event dialog's accept button
				run.WaitFor("\"mapping\":\"uiForgePanelOpen\"");
				run.Input("tap 200 400"); // the forge view's Forge mode
				run.Input("tap 200 433"); // Fine: the recipe of forgeCraftingRowGood
				run.WaitFor("Host: input tap 200 433");
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}
	}
}
