using System;
using System.IO;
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

		// The debug panel's Grant Pet names a pet <packageName>_NN (drake_egg for an egg): granted from the console, the
		// server gives the row of that package and level; the panel then opens, its pet group built, with no error.
		[Fact]
		public void DebugGrantPet_ThePanelsPetId_GivesItsRow()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				run.Input("text debugGrantPet drake_normal_lvl_02");
				run.WaitFor("petId=drake_normal_lvl_02", 10);
				run.WaitForAny("pets=wolf_1,drake_2");
				run.Input("tap 270 863"); // the console closes
				run.Input("tap 93 863"); // the HUD's debug button
				run.WaitFor("debug_panel_3d", 20);
				System.Threading.Thread.Sleep(3000); // the panel builds its groups once its layout is loaded
				Assert.Empty(run.Errors);
			}
		}

		// "sharelog" hands the console's text to the system as a mailto link; "iap buy" asks billing, which answers unpaid;
		// "guild create" with its five words sends the guild's creation, which the server makes; "guild update" changes its
		// motto, and "guild info" prints the guild the server sends back; "guild contribute" makes a contribution of the
		// store's offer (the guild's skill XP and the contributor's share), "guild skill <skill> reset" takes the hero's rank
		// of a guild skill back to 0 (RxAbilities_BuyNextGuildSkillRankResponse).
		[Fact]
		public void ShareLogIapBuyGuildCreate_TypedInTheConsole_RunAsTheirHandlers()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				run.Input("text sharelog dev@example.com");
				run.WaitFor("Host: intent android.intent.action.VIEW mailto:dev@example.com?subject=ElraTo Debug Log&body=", 10);
				run.Input("text iap buy gems_small");
				run.WaitFor("buying \"gems_small\" failed: 1", 10);
				string name = "Console" + gukey.Substring(0, 6);
				run.Input("text guild create " + name + " hello brave 2 PUBLIC");
				run.WaitFor("isJoin=1", 10);
				Assert.Equal(name, Server.Game.Player.Get(gukey).Guild.Name);
				run.WaitForAny("Attempt to join chat room: guild", 10); // the client has the guild
				run.Input("text guild update motto bold");
				run.WaitFor("field=1 value=\"bold\"", 10);
				run.Input("text guild info");
				run.WaitFor("motto: 'bold'", 10);
				run.Input("text guild contribute guild_contribution_gold");
				Assert.Contains("result=0 count=1 skillLevel=2 skillXp=150 memberSkillXp=250", run.WaitFor("-> 38281", 10));
				run.Input("text guild skill guild_health reset");
				Assert.Contains("skill=guild_health level=0", run.WaitFor("-> 7418", 10));
				Assert.Empty(run.Errors);
			}
		}

		// With clientvars.xml's flashSaleTester and tester_bundle_ids="starter" (in a copy of the cdn), the HUD makes a debug
		// button for the bundle on sale 120 above the debug pod (392,648 of the stage); its tap builds the cash bundle offer
		// dialog, which asks billing for the bundle's product (billing's catalog knows it) and shows itself with its offer.
		[Fact]
		public void CashBundleDebugButton_ShowsTheBundlesOffer()
		{
			string assets = Path.Combine(AppContext.BaseDirectory, "assets", "cdn");
			string cdn = Path.Combine(Path.GetTempPath(), "elrato-cdn-" + Guid.NewGuid().ToString("N"));
			try
			{
				foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
				{
					string copy = Path.Combine(cdn, Path.GetRelativePath(assets, file));
					Directory.CreateDirectory(Path.GetDirectoryName(copy));
					File.Copy(file, copy);
				}
				string vars = Path.Combine(cdn, "clientvars.xml");
				File.WriteAllText(vars, File.ReadAllText(vars).Replace("</clientvars>", "<var flashSaleTester=\"true\"/><var tester_bundle_ids=\"starter\"/></clientvars>"));
				using (var run = HostRun.ToWelcomeScreen(cdn: cdn))
				{
					run.Input("tap 420 980");
					run.WaitFor("firstLoad=true", 90);
					AccountTests.TapUntil(run, "tap 660 1090", "cash_bundle_3d.bjson");
					Assert.Empty(run.Errors);
				}
			}
			finally
			{
				Directory.Delete(cdn, true);
			}
		}
	}
}
