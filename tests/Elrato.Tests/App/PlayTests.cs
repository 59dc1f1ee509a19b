using Xunit;

namespace Elrato.Tests.App
{
	public class PlayTests
	{
		// From the welcome screen a tap on Play, through the host's input, takes the hero into the town: the game server
		// sends the client on to the town (the map selection answers b01mhub), the map loads, the hero enters it and the
		// game renders it with the HUD up, with no error; a touch on the ground runs the hero to the navmesh node under it
		// (the client sends the run, the server answers it), and a second touch runs it on to the next.
		[Fact]
		public void TapOnPlay_PutsTheHeroInTheTown()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("mapName=b01mhub", 30);
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true"); // the client's load report, once the loading screen is gone
				run.Input("tap 360 1000");
				run.WaitFor("runEvent node=6");
				run.Input("tap 100 1200");
				run.WaitFor("runEvent node=2");
				Assert.Empty(run.Errors);
			}
		}
	}
}
