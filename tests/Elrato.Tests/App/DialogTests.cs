using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class DialogTests
	{
		// A stack sold from the bag asks first: the shop's chest gives two potions in one stack (item.csv's stackingCap 10),
		// and in sell mode the Sell of its tooltip opens the sell confirmation (RxSellDialog, purchase_dialogs' mc/sellDialog)
		// with its quantity stepper at 1 of 2; the stepper's increment makes it 2, and the dialog's Sell sells both: the
		// stand-in pays the potion's sell price twice (1000 gold, plus 2 x 5).
		[Fact]
		public void AStackOfPotions_IsSoldThroughTheSellDialog_WithItsQuantityStepper()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true");
				run.Input("tap 270 350");
				run.WaitFor("panelId=shop_bestsellers");
				// The shop's third offer, the Gold Chest: tapped until its dialog opens (the shop lays out its cells first).
				AccountTests.TapUntil(run, "tap 188 834", "panelId=unlockchestdialog");
				run.WaitForAny("tableName=chest_gold_loot rows=3");
				Thread.Sleep(4000);
				run.Input("tap 360 1083");
				run.WaitFor("offerId=bestsellers_chest_gold response=RESPONSE_SUCCESS");
				run.WaitForAny("gukey=1003 item=potion quantity=2");
				run.WaitFor("chest_open_3d");
				Thread.Sleep(3000);
				run.Input("tap 360 1050"); // the opened chest's Close
				Thread.Sleep(2000);
				run.Input("tap 650 45"); // the shop's close button
				Thread.Sleep(3000);
				run.Input("tap 93 350");
				run.WaitFor("panelId=inventorypanel");
				Thread.Sleep(5000);
				// The filter's Consumables row: the potions alone, in the grid's first cell; then sell mode.
				run.Input("tap 183 275");
				Thread.Sleep(2000);
				run.Input("tap 333 500");
				Thread.Sleep(2000);
				run.Input("tap 420 880");
				Thread.Sleep(2000);
				run.Input("tap 92 408");
				Thread.Sleep(2000);
				run.Input("tap 308 525"); // the tooltip's Sell: the sell dialog, not the sale
				run.WaitFor("purchase_dialogs_3d.bjson");
				Thread.Sleep(4000);
				Assert.Empty(run.Lines("action=ACTION_SELL"));
				run.Input("tap 367 690"); // the stepper's increment: 2
				Thread.Sleep(2000);
				run.Input("tap 85 798"); // the dialog's Sell
				run.WaitFor("action=ACTION_SELL id=1003");
				run.WaitForAny("gold=1010 platinum=30");
				Assert.Empty(run.Errors);
			}
		}
	}
}
