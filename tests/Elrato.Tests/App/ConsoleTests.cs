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

		// "awardApprenticeXP 150" sends RxSimulation_DebugAddApprenticeXP: the server adds it to the apprentice's
		// experience, levels the apprentice up at 100 and sends its state.
		[Fact]
		public void AwardApprenticeXP_TypedInTheConsole_LevelsTheApprenticeUp()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				run.Input("text awardApprenticeXP 150");
				run.WaitFor("xpToAdd=150", 10);
				run.WaitForAny("-> 40786 message (4 bytes) newLevel=2");
				Assert.Equal(50, Server.Game.Player.Get(gukey).ApprenticeXP);
				Assert.Empty(run.Errors);
			}
		}

		// "timedbonus" activates the bonus dragon_roar: the server sends its state with the expiry and gives the hero its
		// buff; a second activation while it is on changes nothing.
		[Fact]
		public void TimedBonus_TypedInTheConsole_PutsTheBonusOnOnce()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				run.Input("text timedbonus");
				run.WaitFor("<- 43635", 10);
				run.WaitForAny("actorId=1 buff=TimedBonus*dragon_roar*damage for 3600 s");
				run.Input("text timedbonus");
				Assert.Contains("id=dragon_roar (on or cooling down)", run.WaitFor("<- 43635", 10));
				Assert.Empty(run.Errors);
			}
		}
	}
}
