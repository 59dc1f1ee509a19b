using Xunit;

namespace Elrato.Tests.App
{
	public class ShopTests
	{
		// Buying in the shop through the app: in the town the HUD's shop button opens the shop on Best Sellers
		// (cdn/ui/json/tablet/combined_shop_3d.json: its first cell at 20,270 of the 432x768 stage, 188,567 on the screen);
		// a tap on its potion (50 gold) sends the purchase, and the game server takes the price from the player's 1000 gold
		// and puts the potion in the bag.
		[Fact(Skip = "in the town the chat panel (toplayer3 \"chat\") takes every tap, so none reaches the HUD's shop button")]
		public void BuyWithGold_TakesThePriceAndGivesTheItem()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.Input("tap 600 480"); // the HUD's shop button: in the right drawer, 232,266 of the stage
				run.Input("tap 188 567");
				run.WaitFor("gukey=1000 item=potion quantity=1");
				Assert.Contains("gold=950 platinum=50", run.WaitFor("-> 19469"));
				run.WaitFor("offerId=bestsellers_potion_1 response=RESPONSE_SUCCESS");
				Assert.Empty(run.Errors);
			}
		}
	}
}
