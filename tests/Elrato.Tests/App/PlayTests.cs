using Xunit;

namespace Elrato.Tests.App
{
	public class PlayTests
	{
		// From the welcome screen a tap on Play, through the host's input, takes the hero into the town: the game server
		// sends the client on to the town (the map selection answers b01mhub), the map loads, the hero enters it and the
		// game renders it with the HUD up, with no error; a touch on the ground is answered with a run to that node.
		[Fact]
		public void TapOnPlay_PutsTheHeroInTheTown()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("mapName=b01mhub", 30);
				run.WaitFor("GameState = rendering", 60);
				run.Input("tap 360 500");
				run.WaitFor("runEvent", 20);
				Assert.Empty(run.Errors);
			}
		}
	}
}
