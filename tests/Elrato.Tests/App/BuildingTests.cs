using Xunit;

namespace Elrato.Tests.App
{
	public class BuildingTests
	{
		// Entering the town, the hero's buildings (battlepetbuildings.csv's dragon mine and vault) come from the game
		// server's building state and the client's building manager takes them in. In the pet hub (entered by a tap on its
		// entrance) a tap on the dragon mine interacts with it: a building collects on interaction
		// (RxBuilding.IsAutoCollectOnInteract) what it produced since the player's buildings started
		// (battlepetbuildingstats.csv: a dragon resource a second), the stand-in adds it to the player's dragon resource, and
		// the building's menu (RxBuildingButtons) opens.
		// The dragon mine's menu opens its upgrade panel (RxBuildingUpgradeDialog), whose upgrade button starts the upgrade: the
		// stand-in takes the 5 dragon resource of the level's upgradeCost. Opened again, the panel's finish button offers the rest
		// of the upgrade's time for gems (resource_costs.csv's timeSecond offer); bought, the mine is at level 2 at once. Its next
		// upgrade costs more dragon resource than the hero has: the panel offers the deficit for more gems than the hero has, and
		// buying it opens the get-gems prompt instead; nothing reaches the stand-in.
		[Fact]
		public void UpgradingTheDragonMine_TakesItsPrice_ASpeedUpFinishesIt_AndAnUnaffordableOneChangesNothing()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHubsDragonResource(run);
				run.WaitForAny("buildings=dragonMine,vault");
				Assert.Matches("collected=dragonResource [1-9][0-9]* balance=[1-9]", run.WaitForAny("instanceId=dragonMine collected=dragonResource"));
				run.WaitForAny("building_buttons_3d", 20);
				StartTheMinesUpgrade(run);
				run.Input("tap 202 807"); // the panel's finish button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				Assert.Matches("paid [1-9][0-9]* platinum; upgraded to level 2", run.WaitFor("platinum; upgraded to level 2", 20));
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 202 723"); // the panel's upgrade button, level 3
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the materials offer's confirm button
				run.WaitFor("panelId=buyPlatinum", 20);
				Assert.Empty(run.Lines("speedUp="));
				Assert.Empty(run.Lines("upgrading to level 3"));
				Assert.Empty(run.Errors);
			}
		}

		// While the dragon mine upgrades, the upgrade panel's speed-up button opens the speed-up panel (RxBuildingSpeedupDialog: the
		// time left, the speed-up items the hero holds: none), whose finish button offers the rest of the time for gems; bought, the
		// stand-in finishes the upgrade.
		[Fact]
		public void TheSpeedUpPanel_FinishesAnUpgradeInProgress()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHubsDragonResource(run);
				StartTheMinesUpgrade(run);
				run.Input("tap 518 807"); // the upgrade panel's speed-up button
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 543 790"); // the speed-up panel's finish button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				Assert.Matches("paid [1-9][0-9]* platinum; upgraded to level", run.WaitFor("platinum; upgraded to level", 20));
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}

		// A speed-up item given to the hero (the console's inv debuggrant, debug account) is listed in the speed-up panel (the store's
		// _special_buildingUpgradeSpeedup offer paid with it); tapped, the stand-in takes it and its hour finishes the upgrade.
		[Fact]
		public void ASpeedUpItem_FromTheSpeedUpPanel_FinishesAnUpgrade()
		{
			string gukey;
			using (var run = HostRun.ToTheConsole(out gukey))
			{
				run.Input("text inv debuggrant speedup_1h");
				run.WaitFor("item=speedup_1h quantity=1", 30);
				run.Input("tap 270 863"); // the console's button closes it
				EnterThePetHub(run);
				CollectTheDragonMine(run);
				StartTheMinesUpgrade(run);
				run.Input("tap 518 807"); // the upgrade panel's speed-up button
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 160 660"); // the speed-up panel's first item
				run.WaitFor("used 1 speedup_1h for 3600 s; upgraded to level 2", 20);
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}

		// The workshop (a currency building) makes buildingResourceA from dragon resource: its menu's make button opens the currency
		// production panel (RxBuildingCurrencyProductionDialog), whose create button has the stand-in take the 10 dragon resource of the
		// production's cost; once made (30 s) the panel's collect button adds the 20 buildingResourceA to the hero's balances.
		[Fact]
		public void TheWorkshopsProduction_CollectedAddsItsResource()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHubsDragonResource(run); // dragon resource to pay with
				ToTheWorkshopsProduction(run); // the menu turns to the workshop
				run.Input("tap 202 790"); // the panel's create button
				run.WaitFor("instanceId=currencyA paid dragonResource 10", 20);
				System.Threading.Thread.Sleep(30000);
				for (int i = 0; i < 8 && run.Lines("instanceId=currencyA collected=").Count == 0; i++)
				{
					run.Input("tap 202 832"); // the panel's collect button, once the production is made
					System.Threading.Thread.Sleep(5000);
				}
				Assert.Matches("collected=buildingResourceA 20 balance=[1-9]", run.WaitForAny("instanceId=currencyA collected=", 5));
				Assert.Empty(run.Errors);
			}
		}

		// While the workshop makes, the production panel's finish button offers the rest of the time for gems; bought, the production is
		// ready and collected. The cooldown that follows shows the panel's bypass button, whose offer, bought, ends the cooldown.
		[Fact]
		public void TheWorkshopsFinishAndCooldownBypassOffers_EndTheirTimes()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHubsDragonResource(run);
				ToTheWorkshopsProduction(run);
				run.Input("tap 202 790"); // the panel's create button
				run.WaitFor("instanceId=currencyA paid dragonResource 10", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 543 832"); // the panel's finish button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				Assert.Matches("paid [1-9][0-9]* platinum for", run.WaitFor("-> 25426", 20));
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 202 832"); // the panel's collect button
				run.WaitFor("instanceId=currencyA collected=buildingResourceA 20", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 543 752"); // the panel's bypass button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				Assert.Matches("paid [1-9][0-9]* platinum for", run.WaitFor("-> 25711", 20));
				run.WaitForAny("instanceId=currencyA cooled down", 5);
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}

		// With no dragon resource (the dragon mine not collected) the production panel's create button offers the 10 dragon resource
		// lacking for gems (resource_costs.csv's dragonResource row); bought, the stand-in adds them, takes the production's cost and starts it.
		[Fact]
		public void TheWorkshopsCreate_ShortOfItsCost_BuysTheMaterialsLackingAndStarts()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				ToThePetHub(run);
				ToTheWorkshopsProduction(run);
				run.Input("tap 202 790"); // the panel's create button: the materials offer
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				run.WaitFor("instanceId=currencyA paid 1 platinum for dragonResource 10; paid dragonResource 10", 20);
				Assert.Empty(run.Errors);
			}
		}

		// The fishery (a building whose production is a fish, no currency) collects its fish on interaction into the hero's token
		// currencies, within the fish storage's 100; its menu's upgrade button opens the fishery's own upgrade panel
		// (RxBuildingFisheryUpgradeDialog), whose upgrade button has the stand-in take the 5 dragon resource of its upgradeCost.
		[Fact]
		public void TheFishery_CollectsItsFish_AndItsUpgradePanelUpgradesIt()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHubsDragonResource(run);
				run.Input("tap 301 667"); // the fishery
				Assert.Matches("collected=battlepet_fusion_resource_001 [1-9][0-9]* balance=[1-9]", run.WaitFor("instanceId=fishery collected=battlepet_fusion_resource_001", 20));
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 448 1237"); // the menu's upgrade button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 202 723"); // the fishery upgrade panel's upgrade button
				run.WaitFor("instanceId=fishery paid dragonResource 5", 20);
				run.WaitForAny("instanceId=fishery upgrading to level 2", 5);
				Assert.Empty(run.Errors);
			}
		}

		// The fish storage's menu has its storage button (the fish storage panel, RxBuildingFishStorageDialog) beside its upgrade button;
		// upgraded to its last level (the stand-in takes the 5 dragon resource of its upgradeCost, 60 s), the menu shows its info button
		// instead of the upgrade: the fish storage info panel (RxBuildingFishStorageInfoDialog) acknowledges the finished upgrade.
		[Fact]
		public void TheFishStorage_ItsStoragePanel_AndItsInfoPanelAtItsLastLevel()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHubsDragonResource(run);
				run.Input("tap 647 667"); // the fish storage
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 623 1237"); // the menu's storage button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 610 423"); // the storage panel's close button
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 647 667");
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 448 1237"); // the menu's upgrade button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 202 723"); // the upgrade panel's upgrade button
				run.WaitFor("instanceId=fishStorage paid dragonResource 5", 20);
				run.WaitFor("instanceId=fishStorage upgraded to level 2", 90);
				run.Input("tap 647 667");
				System.Threading.Thread.Sleep(5000);
				Assert.Empty(run.Lines("<- 51318"));
				run.Input("tap 185 1237"); // the menu's info button
				run.WaitFor("<- 51318 message (12 bytes) instanceId=fishStorage", 20);
				Assert.Empty(run.Errors);
			}
		}

		// The refinery's production panel (RxBuildingRefineryProductionDialog, from its menu's make button) lists the slots of
		// refinery_production.csv; slot 1's create button opens its confirm dialog (RxBuildingRefineryDisenchantDialog), whose
		// confirm has the stand-in take the slot's offer in dragon dust (the console's grant, debug account) and start it; once made
		// (120 s) the slot's collect button adds its 10 buildingResourceB.
		[Fact]
		public void TheRefinerysSlot1_MakesAResourceForDragonDust_CollectedAddsIt()
		{
			string gukey;
			using (var run = HostRun.ToTheConsole(out gukey))
			{
				run.Input("text store grantmoney dragonDust 20");
				run.WaitFor("amount=20", 30);
				run.Input("tap 270 863"); // the console's button closes it
				EnterThePetHub(run);
				ToTheRefinerysProduction(run);
				run.Input("tap 420 825"); // slot 1's create button
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 202 790"); // the confirm dialog's OK
				run.WaitFor("instanceId=refinery paid dragonDust 5", 20);
				Assert.Matches("slot=1 ", run.WaitForAny("<- 38921", 5));
				System.Threading.Thread.Sleep(120000);
				for (int i = 0; i < 8 && run.Lines("instanceId=refinery collected=").Count == 0; i++)
				{
					run.Input("tap 420 825"); // slot 1's collect button, once made
					System.Threading.Thread.Sleep(5000);
				}
				Assert.Matches("collected=buildingResourceB 10 balance=10", run.WaitForAny("instanceId=refinery collected=", 5));
				Assert.Empty(run.Errors);
			}
		}

		// The scroll library's production panel (RxBuildingScrollLibraryProductionDialog, from its menu's make button) lists the slots
		// of scroll_library.csv; slot 0's create button has the stand-in start its 5 scrolls; its finish button offers the rest of the
		// time for gems, bought it is ready, and its collect button adds the scrolls to the hero's token currencies.
		[Fact]
		public void TheScrollLibrarysSlot_MakesScrolls_CollectedAddsThem()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHubsDragonResource(run);
				ToTheScrollLibrarysMenu(run);
				run.Input("tap 705 1237"); // the menu's make button
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 420 700"); // slot 0's create button
				run.WaitFor("instanceId=scrollLibrary making 5 battlepet_skill_upgrade_resource", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 420 700"); // the slot's finish button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				Assert.Matches("paid [1-9][0-9]* platinum for", run.WaitFor("-> 10143", 20));
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 420 700"); // the slot's collect button
				Assert.Matches("collected=battlepet_skill_upgrade_resource 5 balance=[1-9]", run.WaitFor("instanceId=scrollLibrary collected=", 20));
				Assert.Empty(run.Errors);
			}
		}

		// The scroll library's menu opens its own upgrade panel (RxBuildingScrollLibraryUpgradeDialog), whose upgrade button has the
		// stand-in take the 5 dragon resource of its upgradeCost.
		[Fact]
		public void TheScrollLibrarysUpgradePanel_UpgradesIt()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHubsDragonResource(run);
				ToTheScrollLibrarysMenu(run);
				run.Input("tap 360 1237"); // the menu's upgrade button
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 202 723"); // the upgrade panel's upgrade button
				run.WaitFor("instanceId=scrollLibrary paid dragonResource 5", 20);
				run.WaitForAny("instanceId=scrollLibrary upgrading to level 2", 5);
				Assert.Empty(run.Errors);
			}
		}

		// The stables' level 2 unlocks the paddock (battlepetbuildings.csv: buildingReqsWithInstanceId stables|2). Its upgrade
		// finished (the upgrade panel's finish offer), RxBuildingManager shows the new-level dialog (RxBuildingLevelUpDialog) on
		// entering the pet hub again, as a pet raid's return does (RxLevelCompleteDialog: SetShowPetHubOnNextLoad), and clears the
		// finished upgrade's flag with the stand-in.
		[Fact]
		public void TheStablesFinishedUpgrade_ShowsTheNewLevelDialog_OnEnteringThePetHub()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				System.Threading.Thread.Sleep(45000); // the dragon mine makes the 50 dragon resource of a raid match
				ToThePetHubsDragonResource(run);
				run.Input("tap 120 850"); // the stables, below the refinery
				System.Threading.Thread.Sleep(10000);
				run.Input("tap 535 1237"); // the menu's upgrade button, its only button
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 518 723"); // the upgrade panel's finish button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				run.WaitFor("instanceId=stables upgraded to level 2", 20);
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 93 915"); // the HUD's raid button
				run.WaitFor("raid match existing: state=0 newMatch=dragonResource 50", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 227 840"); // the panel's find-match button
				run.WaitFor("raid match new, paid dragonResource 50", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 160 1065"); // the pet grid's wolf
				run.WaitFor("slot=0 petGroup=wolf", 20);
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 527 940"); // the attack button
				run.WaitFor("next map petraid001", 20);
				run.WaitFor("raid_complete_panel_3d", 150);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 1050"); // the raid complete panel's done button
				run.WaitFor("next map b01mhub", 20);
				Assert.Contains("instanceId=stables", run.WaitFor("<- 51318 ", 60)); // the finished upgrade's flag cleared as the dialog opens
				System.Threading.Thread.Sleep(5000);
				Assert.Empty(run.Errors);
			}
		}

		// The production panel's instant button offers the whole production time for gems (resource_costs.csv's
		// buildingResourceA_timeSecond row: 3 for 30 s); bought, the stand-in takes the gems and the production's cost and the
		// production is ready at once: the panel's collect button adds it.
		// The storehouse (currencyStorageA) holds 30 buildingResourceA: after one collection of the workshop's 20, the next would pass
		// the limit RxBuildingManager sums, so the production panel's collect sends nothing and alerts; the storehouse having a next
		// level, the alert's OK opens its upgrade panel, whose upgrade the stand-in starts.
		[Fact]
		public void ACollectionPastTheStorageLimit_OffersTheStorehousesUpgrade()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				System.Threading.Thread.Sleep(25000); // the dragon mine makes the 25 dragon resource of two productions and the upgrade
				ToThePetHubsDragonResource(run);
				ToTheWorkshopsProduction(run);
				run.Input("tap 543 790"); // the panel's instant button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				run.WaitFor("instanceId=currencyA paid 3 platinum; paid dragonResource 10", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 202 832"); // the panel's collect button
				run.WaitFor("instanceId=currencyA collected=buildingResourceA 20 balance=20", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 543 752"); // the panel's bypass button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815");
				run.WaitFor("instanceId=currencyA cooled down", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 543 790");
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815");
				run.WaitFor("-> 16952", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 202 832"); // the collect: 20 more would pass the 30
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 965"); // the alert's OK
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 202 723"); // the storehouse's upgrade panel's upgrade button
				run.WaitFor("instanceId=currencyStorageA paid dragonResource 5", 20);
				Assert.Single(run.Lines("instanceId=currencyA collected="));
				Assert.Empty(run.Errors);
			}
		}

		// Slot 0 turns the pets' spare claws (a fresh player's 5 wolf claws: no evolution asks for them) into dragon dust: with spare
		// claws a tap on the refinery opens its production panel, slot 0's create button the confirm dialog in disenchant mode, whose OK
		// has the stand-in take the 5 claws for 5 dust, made in 5 x 60 s; the slot's speed-up button offers the rest of the time for gems
		// (timeSecond); bought, the slot's collect button adds the 5 dragon dust. With no claws left the tap opens the refinery's menu:
		// its upgrade panel (RxBuildingRefineryUpgradeDialog, its cost grid: 10 buildingResourceB) offers the resource lacking for gems
		// (resource_costs.csv's buildingResourceB row); bought, the stand-in adds it, takes the upgrade's cost and starts the upgrade.
		// Its level 2 (60 s later) unlocks slot 2: the menu's make button, slot 2's create (10 dragon dust: slot 0's and the console's
		// grant, debug account) and speed-up (the grant's gems), and its collect adds the 10 buildingResourceC.
		[Fact]
		public void TheRefinerysSlot0_MakesDragonDustFromClaws_ItsSpeedUpFinishesIt_ThenItsUpgradeUnlocksSlot2()
		{
			string gukey;
			using (var run = HostRun.ToTheConsole(out gukey))
			{
				run.Input("text store grantmoney dragonDust 5");
				run.WaitFor("amount=5", 30);
				run.Input("text store grantmoney platinum 10");
				run.WaitFor("amount=10", 30);
				run.Input("tap 270 863"); // the console's button closes it
				EnterThePetHub(run);
				CollectTheDragonMine(run); // dragon resource for the upgrade
				ToTheRefinerysProduction(run);
				run.Input("tap 420 700"); // slot 0's create button
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 202 790"); // the confirm dialog's OK
				run.WaitFor("instanceId=refinery paid 5 claws of wolf", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 420 700"); // the slot's speed-up button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				Assert.Matches("paid [1-9][0-9]* platinum for", run.WaitFor("-> 18385", 20));
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 420 700"); // the slot's collect button
				Assert.Matches("collected=dragonDust 5 balance=10", run.WaitFor("instanceId=refinery collected=", 20));
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 610 583"); // the production panel's close button
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 120 680"); // the refinery: its menu
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 360 1237"); // the menu's upgrade button
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 360 815"); // the upgrade panel's upgrade button: the materials offer
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				run.WaitFor("instanceId=refinery paid 1 platinum for buildingResourceB 10; paid dragonResource 10,buildingResourceB 10", 20);
				run.WaitForAny("instanceId=refinery upgrading to level 2", 5);
				run.WaitFor("instanceId=refinery upgraded to level 2", 90);
				run.Input("tap 120 680"); // the refinery: its menu
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 705 1237"); // the menu's make button
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 420 950"); // slot 2's create button
				System.Threading.Thread.Sleep(6000);
				run.Input("tap 202 790"); // the confirm dialog's OK
				run.WaitFor("instanceId=refinery paid dragonDust 10", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 420 950"); // the slot's speed-up button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				run.WaitFor("instanceId=refinery made slot 2", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 420 950"); // the slot's collect button
				Assert.Matches("collected=buildingResourceC 10 balance=10", run.WaitFor("instanceId=refinery collected=", 20));
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>From the welcome screen's Play tap into the pet hub, where a tap on the dragon mine collects its resource.</summary>
		private static void ToThePetHubsDragonResource(HostRun run)
		{
			run.Input("tap 420 980");
			ToThePetHub(run);
			CollectTheDragonMine(run);
		}

		/// <summary>In the pet hub, a tap on the dragon mine collects its resource (and opens its menu).</summary>
		private static void CollectTheDragonMine(HostRun run)
		{
			run.Input("tap 15 1030"); // the dragon mine
			run.WaitFor("instanceId=dragonMine collected=dragonResource", 20);
			System.Threading.Thread.Sleep(4000);
		}

		/// <summary>From the dragon mine's menu, its level 1 upgrade started (the stand-in takes its 5 dragon resource), then the mine
		/// tapped again and its menu's upgrade button: the upgrade panel of the upgrade in progress.</summary>
		private static void StartTheMinesUpgrade(HostRun run)
		{
			run.Input("tap 448 1237"); // the menu's upgrade button
			System.Threading.Thread.Sleep(5000);
			run.Input("tap 202 723"); // the panel's upgrade button
			run.WaitFor("instanceId=dragonMine paid dragonResource 5", 20);
			run.Input("tap 15 1030"); // the mine again: the upgrade closed the menu
			System.Threading.Thread.Sleep(5000);
			run.Input("tap 360 1237"); // the menu's upgrade button, now beside its speed-up button
			System.Threading.Thread.Sleep(5000);
		}

		/// <summary>The scroll library's menu, from a tap on it (the hero walks to it first).</summary>
		private static void ToTheScrollLibrarysMenu(HostRun run)
		{
			run.Input("tap 647 850"); // the scroll library, below the fish storage
			System.Threading.Thread.Sleep(10000);
		}

		/// <summary>The refinery's production panel: with spare claws the refinery's tap opens it (RxBuildingActor.CollectBuildingActor).</summary>
		private static void ToTheRefinerysProduction(HostRun run)
		{
			run.Input("tap 120 680"); // the refinery
			System.Threading.Thread.Sleep(8000);
		}

		/// <summary>The workshop's currency production panel, from its menu's make button.</summary>
		private static void ToTheWorkshopsProduction(HostRun run)
		{
			run.Input("tap 488 680"); // the workshop
			System.Threading.Thread.Sleep(5000);
			run.Input("tap 622 1237"); // the menu's make button
			System.Threading.Thread.Sleep(5000);
		}

		/// <summary>From the welcome screen's Play tap into the pet hub, by a tap on its entrance.</summary>
		private static void ToThePetHub(HostRun run)
		{
			run.WaitFor("building=dragonMine", 60);
			run.WaitFor("GameState = rendering", 60);
			EnterThePetHub(run);
		}

		/// <summary>From the town, the pet hub's entrance tapped until the hero travels into the hub.</summary>
		internal static void EnterThePetHub(HostRun run)
		{
			for (int i = 0; i < 12 && run.Lines("playSeq travel_pet_hub").Count == 0; i++)
			{
				run.Input("tap 550 1045"); // the pet hub's entrance
				System.Threading.Thread.Sleep(5000);
			}
			System.Threading.Thread.Sleep(3000);
		}
	}
}
