using Xunit;

namespace Elrato.Tests.App
{
	public class CombatTests
	{
		// In the dungeon b01m001 a tap on the grunt (its spawner.csv row, placed by layout.xml) runs the hero to it and
		// attacks it with the basic ability (abilities.csv abilitySword: basicattack, melee): each BUTTON_ATTACK takes
		// the ability's attack1 off its health until it dies, and the hero is awarded its experience, with no error.
		// The hero reaches the dungeon through the map panel (HostRun.PlayToTheDungeon).
		[Fact]
		public void TappingTheGrunt_AttacksItUntilItDies_TheHeroGainsExperience()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.PlayToTheDungeon();
				run.WaitForAny("spawner=Grunt character=grunt health=100");
				// The grunt takes taps once its model is up: the tap is repeated until the hero targets it (BUTTON_NOTIFY_TARGET).
				for (int i = 0; i < 12 && run.Lines("buttonName=7 actorId=100").Count == 0; i++)
				{
					run.Input("tap 384 1055"); // the grunt
					System.Threading.Thread.Sleep(5000);
				}
				run.WaitForAny("server: [game] -> 37553 message (22 bytes) actorId=100 health=60/100", 30);
				run.WaitForAny("actorId=100 health=0/100", 20);
				run.WaitForAny("server: [game] -> 56148 message (9 bytes) actorId=100 xp=10 (hero experience 10)", 10);
				Assert.Empty(run.Errors);
			}
		}
	}
}
