using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class GuildTests
	{
		// Creating a guild through the app: in the town the HUD's guild button opens the guild panel
		// (cdn/ui/json/web/guildpanel_3d.json), its create button the create dialog; a name of two letters leaves the
		// create button disabled (its tooltip tells why) and sends nothing; a valid name, the second emblem and the
		// create button send RxGuild_Create, and the game server makes the hero the owner (grade 2) of the new guild;
		// the first guild joined goes to the ad trackers (RxAdTracking's joinedguild event, Adjust token 4zziw7).
		[Fact]
		public void CreateGuild_MakesTheHeroItsLeader()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true");
				run.Input("tap 93 423"); // the HUD's guild button
				run.WaitFor("guildpanel_3d.bjson");
				Thread.Sleep(3000);
				run.Input("tap 93 998"); // the panel's create button
				Thread.Sleep(3000);
				run.Input("tap 260 548"); // the name input
				run.WaitFor("GotFocus");
				run.Input("text Ab");
				run.WaitFor("Lost Focus");
				run.Input("tap 177 873"); // next: the emblems
				Thread.Sleep(1500);
				run.Input("tap 177 873"); // create, disabled: a name of two letters
				Thread.Sleep(2000);
				run.Input("tap 93 398"); // back to the name
				Thread.Sleep(1500);
				run.Input("tap 260 548");
				run.WaitFor("GotFocus");
				run.Input("text Iron Wolves");
				run.WaitFor("Lost Focus");
				run.Input("tap 177 873");
				Thread.Sleep(1500);
				run.Input("tap 177 507"); // the second emblem
				Thread.Sleep(1500);
				run.Input("tap 177 873");
				Assert.Contains("name=\"AbIron Wolves\" grade=2", run.WaitFor("-> 38497"));
				Assert.Contains(":2", run.WaitFor("-> 62791"));
				run.WaitForAny("<- 40862");
				Assert.Single(run.Lines("<- 40862"));
				Assert.Contains("gold=500", run.Lines("-> 19469")[^1]);
				run.WaitForAny("I/Adjust: trackEvent 4zziw7");
				Assert.Empty(run.Errors);
			}
		}
	}
}
