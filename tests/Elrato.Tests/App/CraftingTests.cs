using Xunit;

namespace Elrato.Tests.App
{
	public class CraftingTests
	{
		// The forge event of the server's schedule: entering the town, the client's timed dialogs show its announcement
		// (showpaneltimes.csv row forge_event, the special event dialog, web/special_event_dialog_3d.json: its accept button
		// at 116,300 of the 432x768 stage) and tell the server it was shown; its accept button opens the forge, a view of
		// the inventory panel (3d_forge_3d.json: its views below the inventory pod). Forge and Fine lead to the recipe's item
		// select; the sword in the bag's first cell goes to the forge slot and Craft turns it and the recipe's gold into
		// the Fine Sword, held in the forge's escrow slot; once delivered the collect view's button moves it to the bag.
		[Fact]
		public void ForgeEvent_CraftsTheRecipe()
		{
			using (var run = ToTheForgeSlot("tap 200 1067")) // Fine: the recipe of forgeCraftingRowGood
			{
				run.Input("tap 533 1123"); // Craft
				run.WaitForAny("server: [game] <- 60634 message (63 bytes) recipeId=1 operation=0 input1=1000"); // logged after its answer
				Assert.Single(run.Lines("-> 30449 message (137 bytes) recipeId=1 failureFlags=0 item=sword_good"));
				Assert.Single(run.Lines("inventoryType=general inventory=1001 (30 slots)"));
				Assert.Single(run.Lines("escrowType=forge slotIndex=0 state=active items=1002"));
				Assert.Single(run.Lines("gold=900 platinum=50"));
				System.Threading.Thread.Sleep(8000); // the timer view until the delivery, then the collect view
				run.Input("tap 200 1067"); // Collect
				run.WaitForAny("server: [game] <- 54991 message (69 bytes) operation=0 escrowType=1 slotIndex=0"); // logged after its answer
				Assert.Single(run.Lines("-> 45411 message (70 bytes) result=0"));
				Assert.Single(run.Lines("inventoryType=general inventory=1002,1001 (30 slots)"));
				Assert.Empty(run.Errors);
			}
		}

		// The Superior recipe (forgeCraftingRowSuperior) costs 5000 gold, more than the hero has: Craft opens the buy-gold
		// dialog (purchase_dialogs) and sends nothing; the sword stays in the bag.
		[Fact]
		public void Forge_TooLittleGold_ShowsTheBuyGoldDialog()
		{
			using (var run = ToTheForgeSlot("tap 533 1123")) // Superior
			{
				run.Input("tap 533 1123"); // Craft
				run.WaitForAny("purchase_dialogs_3d.bjson");
				System.Threading.Thread.Sleep(2000);
				Assert.Empty(run.Lines("<- 60634"));
				Assert.Empty(run.Lines("inventoryType=general inventory=1001 (30 slots)"));
				Assert.Empty(run.Errors);
			}
		}

		// The forge's upgrade: at crafting level 0 the quality select offers the forge's upgrade recipe (craftingrecipes.csv row
		// 3, its output special_craftingUpgrade_forge, at the _special_forge offer forge_upgrade_forge: 200 gold); its button asks
		// in the upgrade confirmation (3d_forge's upgradeConfirmation), whose confirm sends the recipe as a craft: the upgrade
		// goes to the forge's escrow, and its collect raises the forge's crafting level.
		[Fact]
		public void Forge_Upgrade_RaisesTheForgesLevel()
		{
			using (var run = ToTheForge())
			{
				run.Input("tap 200 1017"); // the forge view's Forge mode
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 200 1180"); // the quality select's upgrade button
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 698"); // the confirmation's confirm
				run.WaitForAny("<- 60634 message (75 bytes) recipeId=3 operation=0 input1=0"); // logged after its answer
				Assert.Single(run.Lines("recipeId=3 failureFlags=0 item=special_craftingUpgrade_forge"));
				Assert.Single(run.Lines("gold=800 platinum=50"));
				System.Threading.Thread.Sleep(8000); // the timer view until the delivery, then the collect view
				run.Input("tap 200 1067"); // Collect
				run.WaitForAny("-> 64379 message (7 bytes) craftingType=forge level=1");
				Assert.Empty(run.Errors);
			}
		}

		// The forge's evolution (its Evolve mode): the sword (enhancementproperties.csv: it evolves into the Superior Sword with
		// two ores and 100 gold) goes to the template slot; the bag has no ore, so Fill buys the two at the _special_itemfusion
		// price (5 gems each), and Evolve turns the sword and the ores into the Superior Sword.
		[Fact]
		public void Forge_Evolution_BuysTheMaterialsAndEvolves()
		{
			using (var run = ToTheForge())
			{
				run.Input("tap 200 1230"); // Evolve
				System.Threading.Thread.Sleep(3000); // the bag filtered to the items that evolve
				run.Input("tap 92 408"); // the sword: its tooltip
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525"); // its button: into the template slot
				System.Threading.Thread.Sleep(1000);
				run.Input("tap 533 1123"); // Fill: the missing materials
				run.WaitForAny("server: [game] <- 7516 message (42 bytes) baseItemName=sword ingredientToBuy=ore");
				Assert.Single(run.Lines("item=ore quantity=2"));
				Assert.Single(run.Lines("gold=1000 platinum=40"));
				System.Threading.Thread.Sleep(1000);
				run.Input("tap 533 1227"); // Evolve
				run.WaitForAny("server: [game] -> 30449 message (156 bytes) failureFlags=0 item=sword_superior"); // its description carries item.csv's customAttributes (40 damage)
				Assert.Single(run.Lines("inventoryType=general inventory=1003,1001 (30 slots)"));
				Assert.Single(run.Lines("gold=900 platinum=40"));
				System.Threading.Thread.Sleep(2000); // the collect view
				Assert.Empty(run.Errors);
			}
		}

		// The forge's fusion (its Fuse mode): the bag is filtered to the items that level by fusion (the plate armour:
		// enhancementproperties.csv levelupitem plate_armor_2 at 100 experience), which becomes the base; the sword (its
		// experiencetogrant 100) is fused into it for the fusioncost offer's 10 gold, and the armour levels up.
		[Fact]
		public void Forge_Fusion_AddsTheExperienceAndLevelsUp()
		{
			using (var run = ToTheForge())
			{
				run.Input("tap 200 1124"); // Fuse
				System.Threading.Thread.Sleep(3000); // the bag filtered to the items that can be fused into
				run.Input("tap 92 408"); // the plate armour: its tooltip
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525"); // its button: the base
				System.Threading.Thread.Sleep(2000); // the bag filtered to the equipment to fuse into it
				run.Input("tap 92 408"); // the sword
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525");
				System.Threading.Thread.Sleep(1000);
				run.Input("tap 533 1227"); // Fuse
				run.WaitForAny("server: [game] <- 6599 message (35 bytes) baseItem=1001 inputs=1000"); // logged after its answer
				Assert.Single(run.Lines("gukey=1001 item=plate_armor_2 experience=0"));
				Assert.Single(run.Lines("inventoryType=general inventory=1001 (30 slots)"));
				Assert.Single(run.Lines("gold=990 platinum=50"));
				Assert.Single(run.Lines("-> 30449 message (153 bytes) failureFlags=0"));
				System.Threading.Thread.Sleep(2000); // the collect view
				run.Input("tap 200 1067"); // Continue
				run.WaitFor("Host: input tap 200 1067");
				System.Threading.Thread.Sleep(2000);
				Assert.Empty(run.Errors);
			}
		}

		// The enchanting event's announcement opens the enchanting table (RxEnchantingView, 3d_enchanting_3d.json). The bag's
		// Store button (the inventory pod's goToStoreButton, in the store mode the table sets) opens the shop on its enchanting
		// aisle, where a ruby is bought; back at the table, Socket filters the bag to the items with sockets (the sword: item.csv
		// numSockets 1, a triangle), the sword is the base, the ruby (a triangle jewel) goes to its socket and Socket sets it.
		[Fact]
		public void EnchantingEvent_SocketsAJewelBoughtAtTheStore()
		{
			using (var run = ToTheForge("enchanting_event"))
			{
				run.Input("tap 183 900"); // Store
				run.WaitForAny("combined_shop_3d.bjson");
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 188 567"); // the enchanting aisle's ruby
				run.WaitForAny("server: [game] <- 45377 message (44 bytes) offerId=enchanting_jewel_ruby"); // logged after its answer
				Assert.Single(run.Lines("gukey=1002 item=jewel_ruby quantity=1"));
				run.Input("back"); // the shop closes to the enchanting table
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 200 1017"); // Socket
				System.Threading.Thread.Sleep(3000); // the bag filtered to the items with sockets
				run.Input("tap 92 408"); // the sword: its tooltip
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525"); // its button: the base item
				System.Threading.Thread.Sleep(2000); // the bag filtered to its jewels
				run.Input("tap 92 408"); // the ruby
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525"); // into the socket
				System.Threading.Thread.Sleep(1000);
				run.Input("tap 533 1123"); // Socket
				run.WaitForAny("server: [game] <- 65363 message (71 bytes) baseItem=1000 jewels=1002"); // logged after its answer
				Assert.Single(run.Lines("gukey=1000 sockets=jewel_ruby"));
				Assert.Single(run.Lines("gold=850 platinum=50")); // 100 for the ruby, 50 to set it
				Assert.Single(run.Lines("-> 30449 message (181 bytes) failureFlags=0"));
				System.Threading.Thread.Sleep(2000); // the collect view
				Assert.Empty(run.Errors);
			}
		}

		// The enchanting table's Fuse: two rubies bought at the store (each its own stack); the bag filtered to the jewels, the
		// first becomes the base and the second is fused into it: its 40 experience, with the same-shape bonus (the server
		// variable sameShapeFusionBonus, 1.5) 100, the ruby's experiencetolevel, so the base levels up to jewel_ruby_2.
		[Fact]
		public void EnchantingEvent_FusesAJewelIntoAnother()
		{
			using (var run = ToTheForge("enchanting_event"))
			{
				run.Input("tap 183 900"); // Store
				run.WaitForAny("combined_shop_3d.bjson");
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 188 567"); // the enchanting aisle's ruby
				run.WaitForAny("gold=900 platinum=50");
				AccountTests.TapUntil(run, "tap 188 567", "gold=800 platinum=50"); // and a second, once the first's answer is in
				run.Input("back"); // the shop closes to the enchanting table
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 200 1124"); // Fuse
				System.Threading.Thread.Sleep(3000); // the bag filtered to the jewels
				run.Input("tap 92 408"); // a ruby: its tooltip
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525"); // its button: the base
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 259 408"); // the other
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 191 293"); // its tooltip's button (the tooltip above the cell): into an input slot
				System.Threading.Thread.Sleep(1000);
				run.Input("tap 533 1123"); // Fuse
				run.WaitForAny("server: [game] <- 58832 message (44 bytes) baseItem="); // logged after its answer
				Assert.Single(run.Lines("item=jewel_ruby_2 experience=0"));
				Assert.Single(run.Lines("gold=790 platinum=50")); // the fusioncost offer's 10 gold an input
				Assert.Single(run.Lines("-> 30449 message (141 bytes) failureFlags=0 experience=100"));
				System.Threading.Thread.Sleep(3000); // the collect view
				run.Input("tap 533 1123"); // Next
				run.WaitFor("Host: input tap 533 1123");
				System.Threading.Thread.Sleep(2000);
				Assert.Empty(run.Errors);
			}
		}

		// The forge's instant fuse: the plate armour as the fusion's base, alone, is offered the experience to its top level
		// (100, plate_armor_2) for a gem each 20 of it (the server variable instantFusionItemExpPerGem); the confirm buys it.
		[Fact]
		public void Forge_InstantFuse_BuysTheItemsTopLevel()
		{
			using (var run = ToTheForge())
			{
				run.Input("tap 200 1124"); // Fuse
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 92 408"); // the plate armour: its tooltip
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525"); // its button: the base
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 617 1057"); // Instant (right of the progress bar): its confirmation
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 150 960"); // OK
				run.WaitForAny("server: [game] <- 9401 message", 20);
				Assert.Single(run.Lines("failureFlags=0 experience=100 paid 5 platinum"));
				Assert.Single(run.Lines("item=plate_armor_2 experience=0"));
				Assert.Empty(run.Errors);
			}
		}

		// The enchanting table's instant fuse: a ruby bought at the store becomes the fusion's base; with no input the instant
		// fuse offers the experience to the ruby's top level (100, jewel_ruby_2) for a gem each 20 of it (the server variable
		// instantFusionJewelExpPerGem), and its confirm buys it.
		[Fact]
		public void EnchantingEvent_InstantFuse_BuysTheJewelsTopLevel()
		{
			using (var run = ToTheForge("enchanting_event"))
			{
				run.Input("tap 183 900"); // Store
				run.WaitForAny("combined_shop_3d.bjson");
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 188 567", "gold=900 platinum=50"); // the enchanting aisle's ruby
				run.Input("back"); // the shop closes to the enchanting table
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 200 1124"); // Fuse
				System.Threading.Thread.Sleep(3000); // the bag filtered to the jewels
				run.Input("tap 92 408"); // the ruby: its tooltip
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525"); // its button: the base
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 167 1227"); // Instant fuse (left of the back button): its confirmation
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 150 960"); // OK
				run.WaitForAny("server: [game] <- 141 message", 20);
				Assert.Single(run.Lines("failureFlags=0 experience=100 paid 5 platinum"));
				Assert.Single(run.Lines("item=jewel_ruby_2 experience=0"));
				Assert.Empty(run.Errors);
			}
		}

		// The enchanting table's Retrofit adds a socket to the sword (free: no _special_enchanting retrofit offer names a normal
		// item), its second a circle. Then its Evolve: a sapphire bought (socketproperties.csv: it evolves into jewel_sapphire_2
		// with a ruby), the bag filtered to the jewels; the sapphire is the base, Fill buys the ruby (the _special_enchanting
		// offer evolve_jewel_ruby, 5 gems), and Evolve takes it and the evolution's price (special_evolution_good, 100 gold).
		[Fact]
		public void EnchantingEvent_RetrofitsAnItemAndEvolvesAJewel()
		{
			using (var run = ToTheForge("enchanting_event"))
			{
				run.Input("tap 533 1124"); // Retrofit
				System.Threading.Thread.Sleep(3000); // the bag filtered to the equipment
				run.Input("tap 92 408"); // the sword: its tooltip
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525"); // its button: the base
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 533 1123"); // Add socket
				run.WaitForAny("server: [game] <- 35460 message (64 bytes) baseItem=1000 operation=0", 20); // logged after its answer
				Assert.Single(run.Lines("gukey=1000 socketShapes=triangle,circle"));
				Assert.Single(run.Lines("-> 30449 message (154 bytes) failureFlags=0"));
				System.Threading.Thread.Sleep(4000); // the collect view
				run.Input("tap 533 1123"); // Next
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 183 900"); // Store
				run.WaitForAny("combined_shop_3d.bjson");
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 532 567", "gold=800 platinum=50"); // the enchanting aisle's sapphire
				run.Input("back"); // the shop closes to the enchanting table
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 200 1230"); // Evolve
				System.Threading.Thread.Sleep(3000); // the bag filtered to the jewels
				run.Input("tap 92 408"); // the sapphire: its tooltip
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525"); // its button: the base
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 533 1123"); // Fill: the missing ruby
				run.WaitForAny("server: [game] <- 7516 message", 20);
				Assert.Single(run.Lines("gold=800 platinum=45"));
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 533 1123"); // Evolve
				run.WaitForAny("server: [game] <- 27858 message (66 bytes) baseItem=1002 socket=0", 20); // logged after its answer
				Assert.Single(run.Lines("-> 30449 message (149 bytes) failureFlags=0 item=jewel_sapphire_2"));
				Assert.Single(run.Lines("inventoryType=general inventory=1000,1001,1004 (30 slots)"));
				Assert.Single(run.Lines("gold=700 platinum=45"));
				System.Threading.Thread.Sleep(4000); // the collect view
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>From the welcome screen to the mode select of the forge (of the enchanting table: enchanting_event).</summary>
		private static HostRun ToTheForge(string specialEvent = "forge_event")
		{
			var run = HostRun.ToWelcomeScreen(specialEvent: specialEvent);
			try
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("server: [game] <- 32535 message (" + (specialEvent.Length + 5) + " bytes) id=" + specialEvent + " isHudToaster=False count=1");
				run.WaitForAny("special_event_dialog_3d.bjson");
				System.Threading.Thread.Sleep(2000); // its show animation
				run.Input("tap 360 550"); // the special event dialog's accept button
				run.WaitForAny("3d_" + (specialEvent == "forge_event" ? "forge" : "enchanting") + "_3d.bjson");
				System.Threading.Thread.Sleep(3000); // the dialog's close animation
			}
			catch
			{
				run.Dispose();
				throw;
			}
			return run;
		}

		/// <summary>From the welcome screen to the forge's item select of a quality (the tap on its button), with the sword in
		/// the forge slot.</summary>
		private static HostRun ToTheForgeSlot(string quality)
		{
			var run = ToTheForge();
			try
			{
				run.Input("tap 200 1017"); // the forge view's Forge mode
				System.Threading.Thread.Sleep(1000);
				run.Input(quality);
				run.WaitFor("Host: input " + quality);
				System.Threading.Thread.Sleep(3000); // the bag filtered by the recipe's input
				run.Input("tap 92 408"); // the sword: its tooltip
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 308 525"); // its button (the launch parameter clickToShowInventoryTooltips): into the forge slot
				System.Threading.Thread.Sleep(1000);
			}
			catch
			{
				run.Dispose();
				throw;
			}
			return run;
		}
	}
}
