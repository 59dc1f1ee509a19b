using Xunit;

namespace Elrato.Tests.App
{
	public class BuildingTests
	{
		// Entering the town, the hero's buildings (battlepetbuildings.csv's dragon mine and vault) come from the game
		// server's building state and the client's building manager takes them in with no error.
		[Fact]
		public void EnteringTheTown_BringsTheHerosBuildings()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("mapName=b01mhub", 30);
				run.WaitFor("buildings=dragonMine,vault", 60);
				run.WaitFor("GameState = rendering", 60);
				Assert.Empty(run.Errors);
			}
		}

		// In the pet hub (entered by a tap on its entrance) a tap on the dragon mine interacts with it: a building collects
		// on interaction (RxBuilding.IsAutoCollectOnInteract) what it produced since the player's buildings started
		// (battlepetbuildingstats.csv: a dragon resource a second), the stand-in adds it to the player's dragon resource,
		// and the building's menu (RxBuildingButtons) opens, with no error.
		[Fact]
		public void TappingTheDragonMine_CollectsItsResource()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				ToThePetHub(run);
				run.Input("tap 15 1030"); // the dragon mine, left of the chat window the pet hub moves down
				string collected = run.WaitFor("instanceId=dragonMine collected=dragonResource", 20);
				Assert.Matches("collected=dragonResource [1-9][0-9]* balance=[1-9]", collected);
				run.WaitFor("building_buttons_3d", 20);
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}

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
				run.Input("tap 448 1237"); // the menu's upgrade button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 202 723"); // the panel's upgrade button
				run.WaitFor("instanceId=dragonMine paid dragonResource 5", 20);
				run.Input("tap 15 1030"); // the mine again: the upgrade closed the menu
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 1237"); // the menu's upgrade button, now beside its speed-up button
				System.Threading.Thread.Sleep(5000);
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
				run.Input("tap 448 1237"); // the menu's upgrade button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 202 723"); // the panel's upgrade button
				run.WaitFor("instanceId=dragonMine paid dragonResource", 20);
				run.Input("tap 15 1030"); // the mine again
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 1237"); // the menu's upgrade button
				System.Threading.Thread.Sleep(5000);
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

		// The production panel's instant button offers the whole production time for gems (resource_costs.csv's
		// buildingResourceA_timeSecond row: 3 for 30 s); bought, the stand-in takes the gems and the production's cost and the
		// production is ready at once: the panel's collect button adds it.
		[Fact]
		public void TheWorkshopsInstantProduction_IsReadyAtOnce()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHubsDragonResource(run);
				ToTheWorkshopsProduction(run);
				run.Input("tap 543 790"); // the panel's instant button
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 815"); // the offer's confirm button
				run.WaitFor("instanceId=currencyA paid 3 platinum; paid dragonResource 10", 20);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 202 832"); // the panel's collect button
				Assert.Matches("collected=buildingResourceA 20 balance=[1-9]", run.WaitFor("instanceId=currencyA collected=", 20));
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>From the welcome screen's Play tap into the pet hub, where a tap on the dragon mine collects its resource.</summary>
		private static void ToThePetHubsDragonResource(HostRun run)
		{
			run.Input("tap 420 980");
			ToThePetHub(run);
			run.Input("tap 15 1030"); // the dragon mine
			run.WaitFor("instanceId=dragonMine collected=dragonResource", 20);
			System.Threading.Thread.Sleep(4000);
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
			for (int i = 0; i < 12 && run.Lines("playSeq travel_pet_hub").Count == 0; i++)
			{
				run.Input("tap 550 1045"); // the pet hub's entrance
				System.Threading.Thread.Sleep(5000);
			}
			System.Threading.Thread.Sleep(3000);
		}
	}
}
