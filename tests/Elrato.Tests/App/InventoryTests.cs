using System.Linq;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class InventoryTests
	{
		// Play reaches the town; on the hero's entering, the stand-in gives the starting gear (a sword and a plate
		// armour) into the bag and sends the bag and the (empty) equipment inventory the client's inventory manager
		// keeps; the client's requests for the items' descriptions are answered, and the HUD's items button opens the
		// inventory panel; a tap on the sword there opens its tooltip, whose Equip button equips it, as the stand-in confirms,
		// with no error in the app's log. A tap on an item in the bag opens its tooltip (the launch parameter
		// clickToShowInventoryTooltips, the phone package's setting) with the item's attribute lines (the sword's damage and
		// the most its evolution reaches, the plate armour's armour) and does nothing else: no swap is sent.
		[Fact]
		public void EnteringTheTown_TheHeroHoldsItsGear()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitForAny("RxInventory_InventoryUpdateMessage (35 bytes) playerIndex=0 inventoryType=general inventory=1000,1001 (30 slots)");
				run.WaitForAny("inventoryType=knightEquipment inventory=");
				// The client asks for the descriptions of the net ids it holds on the new connection.
				run.WaitForAny("RxInventory_ItemRequest (13 bytes) action=ACTION_UPDATE id=1001");
				// The HUD's items button opens the inventory panel, which lists the bag.
				run.WaitForAny("firstLoad=true");
				run.Input("tap 93 350");
				run.WaitFor("panelId=inventorypanel");
				Thread.Sleep(5000);
				// A tap on the sword in the grid's first cell opens its tooltip, whose Equip button equips it: the stand-in
				// moves it to the knight's equipment.
				run.Input("tap 92 408");
				run.WaitForAny("tooltips_3d.bjson");
				Thread.Sleep(2000);
				run.Input("tap 258 408"); // the plate armour: the sword's tooltip closes, the armour's opens
				Thread.Sleep(3000);
				Assert.Empty(run.Lines("<- 14448"));
				run.Input("tap 92 408"); // the sword's again
				Thread.Sleep(2000);
				run.Input("tap 308 525");
				run.WaitForAny("inventoryType=knightEquipment inventory=1000 (61 slots)");
				run.WaitForAny("source=general,0 destination=knightEquipment,1 item=1000");
				Assert.Empty(run.Errors);
			}
		}

		// Buying in the shop through the app: in the town the HUD's shop button opens the shop on Best Sellers
		// (cdn/ui/json/tablet/combined_shop_3d.json: its first cell at 20,270 of the 432x768 stage, 188,567 on the screen);
		// a tap on its potion (50 gold) sends the purchase, and the game server takes the price from the player's 1000 gold
		// and puts the potion in the bag.
		// The potion bought in the shop is used from the bag (its tooltip's Use button; the stand-in takes it and answers the use): the pod's filter
		// dropdown (inventoryfilters.csv) set to Consumables lists it in the grid's first cell, where the sword was; with
		// All Items again, in sell mode the Sell button of the sword's tooltip sells it for its price in item.csv (1000 gold, less 50 for the
		// potion, plus 10).
		[Fact]
		public void BuyWithGold_ThePotionIsUsedFromTheBag_AndTheSwordSold()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true");
				run.Input("tap 270 350");
				run.WaitFor("panelId=shop_bestsellers");
				run.Input("tap 188 567");
				// The server's three answers come at once: the response is waited for, the others looked up in the whole log.
				run.WaitFor("offerId=bestsellers_potion_1 response=RESPONSE_SUCCESS");
				run.WaitForAny("item=potion quantity=1");
				run.WaitForAny("gold=950 platinum=50");
				run.Input("tap 650 45"); // the shop's close button
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 93 350");
				run.WaitFor("panelId=inventorypanel");
				System.Threading.Thread.Sleep(5000);
				// The filter dropdown's Consumables row: the potion alone, in the grid's first cell.
				run.Input("tap 183 275");
				Thread.Sleep(2000);
				run.Input("tap 333 500");
				Thread.Sleep(2000);
				run.Input("tap 92 408");
				Thread.Sleep(2000);
				run.Input("tap 308 525"); // the potion's tooltip's Use button
				run.WaitForAny("itemId=1002 item=potion response=success");
				Assert.Empty(run.Lines("source=general,0"));
				// All Items again.
				run.Input("tap 183 275");
				Thread.Sleep(2000);
				run.Input("tap 333 367");
				Thread.Sleep(2000);
				// The pod's sell button, then the sword.
				run.Input("tap 420 880");
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 92 408");
				Thread.Sleep(2000);
				run.Input("tap 308 525"); // the sword's tooltip's Sell button
				run.WaitForAny("action=ACTION_SELL id=1000");
				run.WaitForAny("gold=960 platinum=50");
				Assert.Empty(run.Errors);
			}
		}

		// The shop's lockbox offer opens the lockbox dialog (preview); its buy-and-open button buys the lockbox (the stand-in
		// puts it in the bag) and opens it: the stand-in takes it and gives one of its items, which the dialog shows; a tap on
		// the reward collects it, the open-again button opens another for the gems, and the dialog's No button closes it. The shop's chest offer opens the chest dialog with the
		// chest's loot table (chests.csv); its buy button buys the chest's items, which the opened chest's dialog shows.
		[Fact]
		public void FromTheShop_ALockboxAndAChestAreBoughtAndOpened()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true");
				run.Input("tap 270 350");
				run.WaitFor("panelId=shop_bestsellers");
				run.Input("tap 532 567");
				run.WaitFor("lockbox_dialog_02_3d");
				Thread.Sleep(4000);
				run.Input("tap 535 1050");
				run.WaitFor("offerId=bestsellers_lockbox_sun response=RESPONSE_SUCCESS");
				run.WaitForAny("id=1002 reopen=0");
				string opened = run.WaitForAny("item=lockbox_sun reward=");
				Assert.Contains("result=0", opened);
				Thread.Sleep(5000);
				run.Input("tap 328 218");
				Thread.Sleep(3000);
				// Open again: the stand-in takes the price of the _special_lockbox offer instead of a lockbox.
				run.Input("tap 535 1050");
				run.WaitFor("id=1002 reopen=1");
				run.WaitForAny("gold=1000 platinum=30");
				Thread.Sleep(5000);
				run.Input("tap 328 218");
				Thread.Sleep(3000);
				run.Input("tap 185 1050");
				Thread.Sleep(2000);
				run.Input("tap 188 834");
				run.WaitFor("panelId=unlockchestdialog");
				run.WaitForAny("tableName=chest_gold_loot rows=3");
				Thread.Sleep(4000);
				run.Input("tap 360 1083");
				run.WaitFor("offerId=bestsellers_chest_gold response=RESPONSE_SUCCESS");
				run.WaitForAny("item=potion quantity=2");
				run.WaitFor("chest_open_3d");
				Thread.Sleep(3000);
				run.Input("tap 360 1050");
				Thread.Sleep(2000);
				Assert.Empty(run.Errors);
			}
		}

		// A lockbox held in the bag (the debug account's console grants it) opens from the bag: the tap on its cell opens the
		// lockbox dialog (RxEquipmentSlot, a bag slot with no callback of its own), whose open button opens it for free: the
		// stand-in takes it and gives one of its items; the dialog's open again (its key's offer) opens another for the gems.
		// A chest held in the bag opens the unlock chest dialog the same way; its open button, priced by the chest's _special
		// offer, opens it: the stand-in takes the chest and the price and gives the items of the shop's offer of that chest.
		[Fact]
		public void FromTheBag_ALockboxOpensInTheLockboxDialog_AndAChestInTheUnlockChestDialog()
		{
			using (var run = HostRun.ToTheConsole(out _))
			{
				run.Input("text inv debuggrant lockbox_sun");
				run.WaitFor("inventoryType=general inventory=1000,1001,1002 (30 slots)");
				run.Input("text inv debuggrant chest_gold");
				run.WaitFor("inventoryType=general inventory=1000,1001,1002,1003 (30 slots)");
				OpenTheLockboxInTheThirdCell_AndOpenAgain(run, "lockbox_sun");
				run.WaitForAny("gold=1000 platinum=40");
				Thread.Sleep(5000);
				run.Input("tap 328 218"); // the reward, collected
				Thread.Sleep(3000);
				run.Input("tap 185 1050"); // the dialog's No: it closes
				Thread.Sleep(2000);
				run.Input("tap 592 408"); // the chest in the grid's fourth cell
				run.WaitFor("panelId=unlockchestdialog elementId= vendorId= offerId=special_chest_gold");
				Thread.Sleep(4000);
				run.Input("tap 360 1083"); // the dialog's open button
				run.WaitForAny("item=chest_gold items=sword_good,potion result=0");
				run.WaitForAny("gold=1000 platinum=20");
				run.WaitFor("chest_open_3d");
				Assert.Empty(run.Errors);
			}
		}

		// A lockbox with no common items (the stand-in's moon lockbox: a featured sword alone) opens from the bag as the sun
		// lockbox does; collecting its reward shows the dialog's buttons again, so its open again opens another.
		[Fact]
		public void FromTheBag_ALockboxWithNoCommonItems_OpensAgain()
		{
			using (var run = HostRun.ToTheConsole(out _))
			{
				run.Input("text inv debuggrant lockbox_moon");
				run.WaitFor("inventoryType=general inventory=1000,1001,1002 (30 slots)");
				OpenTheLockboxInTheThirdCell_AndOpenAgain(run, "lockbox_moon");
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>From the console: the bag, the lockbox in its grid's third cell opened, its reward collected, then its open again.</summary>
		static void OpenTheLockboxInTheThirdCell_AndOpenAgain(HostRun run, string lockbox)
		{
			run.Input("tap 270 863");
			Thread.Sleep(1000);
			run.Input("tap 93 350");
			run.WaitFor("panelId=inventorypanel");
			Thread.Sleep(5000);
			run.Input("tap 425 408"); // the lockbox in the grid's third cell
			run.WaitFor("lockbox_dialog_02_3d");
			Thread.Sleep(4000);
			run.Input("tap 535 1167"); // the dialog's open button
			run.WaitForAny("id=1002 reopen=0 type=2");
			Assert.Contains("result=0", run.WaitForAny("item=" + lockbox + " reward="));
			Thread.Sleep(5000);
			run.Input("tap 328 218"); // the reward, collected
			Thread.Sleep(3000);
			run.Input("tap 535 1050"); // open again, for the key's offer
			run.WaitFor("id=1002 reopen=1");
		}

		// The debug account's console fills the bag ("inv fill": one item granted per open slot, the stand-in puts each
		// in the bag); with the bag at its 30 slots a potion bought in the shop does not fit, so the add-capacity offer
		// dialog (the store's inventory slot offer) shows instead of the purchase; its confirm buys five bag slots, and the potion
		// then fits.
		[Fact]
		public void AtTheCap_ThePurchaseShowsTheAddCapacityDialog()
		{
			using (var run = HostRun.ToTheConsole(out _))
			{
				run.Input("text inv fill");
				run.WaitFor("inventoryType=general inventory=" + string.Join(",", Enumerable.Range(1000, 30)) + " (30 slots)");
				run.Input("tap 270 863");
				Thread.Sleep(1000);
				run.Input("tap 270 350");
				run.WaitFor("panelId=shop_bestsellers");
				run.Input("tap 188 567");
				run.WaitFor("panelId=addInventory elementId= vendorId=hud_shop offerId=special_inventorySlot_5");
				Assert.Empty(run.Lines("response=RESPONSE_"));
				Thread.Sleep(2000); // the dialog's show animation
				run.Input("tap 360 815"); // its confirm
				run.WaitFor("offerId=special_inventorySlot_5 response=RESPONSE_SUCCESS");
				Assert.Single(run.Lines("inventoryType=general inventory=" + string.Join(",", Enumerable.Range(1000, 30)) + " (35 slots)"));
				Assert.Single(run.Lines("gold=1000 platinum=40"));
				Thread.Sleep(2000);
				run.Input("tap 188 567"); // the potion again
				run.WaitFor("offerId=bestsellers_potion_1 response=RESPONSE_SUCCESS");
				Assert.Empty(run.Errors);
			}
		}

		// With Bob a friend, the game server plays him in the town, his hero beside the player's: a tap on it opens the hero
		// inspector (RxHud, remote heroes in the hub), whose invite button invites him to a party.
		[Fact]
		public void TappingAFriendsHeroInTheTown_OpensTheHeroInspector()
		{
			const string Bob = FriendsTests.Bob;
			using (var run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				string login = run.WaitForAny("userName=");
				string hero = login.Substring(login.IndexOf("userName=") + 9).Split(' ')[0];
				FriendsTests.Post(platform, "rapiGame/rumPlayer/update/" + Bob, "screenName", "Bob");
				FriendsTests.Post(platform, "v2/player/" + hero + "/friends/invite", "toPlayer", Bob);
				FriendsTests.Post(platform, "v2/player/" + Bob + "/friends/invite/accept", "fromPlayer", hero);
				run.WaitForAny("hero of the played player " + Bob + " playerIndex=1", 30);
				run.WaitForAny("playerIndex=1 inventoryType=knightEquipment", 30);
				Thread.Sleep(5000);
				run.Input("tap 320 1060"); // Bob's hero, left of the player's
				run.WaitFor("hero_inspector_3d", 30);
				Thread.Sleep(4000);
				run.Input("tap 127 848"); // the inspector's invite to party
				run.WaitForAny("name=" + Bob + " kind=normal", 30);
				run.WaitForAny("Player Join - rumPlayerKey: " + Bob + ", playerIndex: 1, townKey: , partyKey: party-", 30);
				Assert.Empty(run.Errors);
			}
		}

		// A grid's layout animator (each grid layout of the bag makes one): an Animate with nothing to tween, while the
		// last one still runs, ends that one and calls its callback at once.
		[Fact]
		public void TheLayoutAnimator_WithNothingToTween_EndsTheRunningAnimation()
		{
			var animator = new game.ui3d.layouts.RxLayoutAnimator();
			var removed = new _root.Vector<game.ui3d.core.RxUI3DElement>(0, false);
			removed.push(new game.ui3d.core.RxUI3DElement());
			animator.Animate(null, removed, null);
			bool done = false;
			animator.Animate(null, null, null, new System.Action(() => done = true));
			Assert.True(done);
		}
	}
}
