using Xunit;

namespace Elrato.Tests.App
{
	public class PetTests
	{
		// Entering the town, the game server turns the battle pets on (the tuning variable battlePetsEnabled that the
		// HUD's pet buttons and the pet hub read) and puts up the pet hub's entrance (the town spawner.csv row
		// PetHub, whose interaction takes the hero into the pet hub); the client takes both in with no error.
		[Fact]
		public void EnteringTheTown_TurnsThePetsOnAndPutsUpThePetHubEntrance()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("mapName=b01mhub", 30);
				run.WaitFor("spawner=PetHub", 60);
				run.WaitFor("GameState = rendering", 60);
				run.WaitForAny("battlePetsEnabled=1", 5);
				Assert.Empty(run.Errors);
			}
		}
	}
}
