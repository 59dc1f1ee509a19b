using Xunit;

namespace Elrato.Tests.App
{
	public class ConsoleTests
	{
		// The account the server names (--debug-account) logs in with the console permission; with "Show Debug" on in
		// the options, the HUD's console button opens the command console, and "addplayerexperience 25" typed there
		// sends RxSimulation_DebugAddExperience: the server adds the experience to the hero and sends it back.
		[Fact]
		public void AddPlayerExperience_TypedInTheConsole_AddsToTheHero()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				run.Input("text addplayerexperience 25");
				run.WaitFor("experienceToAdd=25", 10);
				run.WaitForAny("RxPlayerStateMessage (9 bytes) playerIndex=0 experience=25");
				Assert.Equal(25, Server.Game.Player.Get(gukey).Experience);
				Assert.Empty(run.Errors);
			}
		}
	}
}
