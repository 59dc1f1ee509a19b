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
				run.WaitFor("building=dragonMine", 60);
				run.WaitFor("GameState = rendering", 60);
				for (int i = 0; i < 12 && run.Lines("playSeq travel_pet_hub").Count == 0; i++)
				{
					run.Input("tap 550 1045"); // the pet hub's entrance
					System.Threading.Thread.Sleep(5000);
				}
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 15 1030"); // the dragon mine, left of the chat window the pet hub moves down
				string collected = run.WaitFor("instanceId=dragonMine collected=dragonResource", 20);
				Assert.Matches("collected=dragonResource [1-9][0-9]* balance=[1-9]", collected);
				run.WaitFor("building_buttons_3d", 20);
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}
	}
}
