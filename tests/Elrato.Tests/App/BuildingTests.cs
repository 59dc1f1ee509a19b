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
	}
}
