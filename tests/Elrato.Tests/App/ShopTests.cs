using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class ShopTests
	{
		// An item offer from the HUD: the offers toaster (slot 0, hud_toasters.csv item_offer) shows the timed dialog that
		// showpaneltimes.csv's item_offer row names, the _itemoffer aisle's 10 potions for 300 gold (500 before); a tap on
		// it opens the item offer dialog (the server records the panel as shown), and its buy button sends the purchase.
		[Fact]
		public void ItemOfferFromTheHudToaster_BuysTheOffer()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				for (int i = 0; i < 10 && run.Lines("id=item_offer isHudToaster=False").Count == 0; i++)
				{
					run.Input("tap 189 1147"); // the offers toaster (slot 0), once the store has come
					Thread.Sleep(2000);
				}
				run.WaitForAny("id=item_offer isHudToaster=False");
				run.Input("tap 327 692"); // the dialog's buy button
				run.WaitFor("offerId=itemoffer_potion_10 response=RESPONSE_SUCCESS");
				run.WaitForAny("item=potion quantity=10");
				run.WaitForAny("gold=700 platinum=50");
				Assert.Empty(run.Errors);
			}
		}

		// The HUD's top strip, laid from the right as RxHud.LayoutCurrencyDisplays packs it (the settings bar, the buy-gems
		// button, gems, gold): with the chat window that opens over its left closed (back), the buy-gems button opens the
		// paywall, which lists the gem packs of billing's catalog; a tap on the first (the cheapest) buys it, which billing
		// refuses (unpaid): the game says the purchase failed.
		[Fact]
		public void BuyGemsButton_ListsTheGemPacks_WhosePurchaseFailsUnpaid()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				run.WaitForAny("RxTextInputProxy", 60); // the chat window is up
				run.Input("back");
				AccountTests.TapUntil(run, "tap 460 58", "Paywall opened");
				AccountTests.TapUntil(run, "tap 360 267", "executing buy: gems_small"); // the paywall's first gem pack, once it is laid out
				run.WaitForAny("In App Purchase Failed", 10);
				Assert.Empty(run.Errors);
			}
		}

		// The flash sale (showpaneltimes.csv flash_sale_starter, while the server's flash_sale_event runs): its offer, the
		// bundle on sale's product, preloaded from billing's catalog, the timed dialogs show it in the town; its buy button
		// starts the purchase, which billing refuses (unpaid).
		[Fact]
		public void FlashSale_ShownInTheTown_ItsPurchaseFailsUnpaid()
		{
			using (var run = HostRun.ToWelcomeScreen(specialEvent: "flash_sale_event"))
			{
				run.Input("tap 420 980");
				run.WaitFor("id=flash_sale_starter isHudToaster=False", 90);
				AccountTests.TapUntil(run, "tap 327 692", "executing buy: bundle_starter"); // the dialog's buy button, once it is up
				run.WaitForAny("In App Purchase Failed", 10);
				Assert.Empty(run.Errors);
			}
		}

		// The cash bundle (showpaneltimes.csv cashbundle_starter) shows at the next visit to the town (the console's
		// resetMap, the flash sale shown once); once shown, the HUD's cash bundle button opens it again, and its buy
		// button starts the purchase of the bundle's product, which billing refuses (unpaid).
		[Fact]
		public void CashBundle_ShownAtTheNextVisit_TheHudButtonReopensIt_ItsPurchaseFailsUnpaid()
		{
			using (var run = HostRun.ToTheConsole(out _, "flash_sale_event", town =>
			{
				town.WaitForAny("id=flash_sale_starter isHudToaster=False", 90);
				Thread.Sleep(3000);
				town.Input("tap 595 58"); // the flash sale's close button
			}))
			{
				run.Input("text resetMap");
				run.WaitForAny("id=cashbundle_starter isHudToaster=False", 120);
				// Closed, the dialog leaves the HUD's cash bundle button, which opens it again.
				for (int i = 0; run.Lines("panelId=cashBundleOffer_starter").Count < 2; i++)
				{
					Assert.True(i < 10, "the HUD's cash bundle button opens no dialog");
					run.Input("tap 628 315"); // the dialog's close button
					Thread.Sleep(1500);
					run.Input("tap 447 863");
					Thread.Sleep(3000);
				}
				AccountTests.TapUntil(run, "tap 360 950", "executing buy: bundle_starter"); // the dialog's buy button
				run.WaitForAny("In App Purchase Failed", 10);
				Assert.Empty(run.Errors);
			}
		}
	}
}
