using System;
using System.IO;
using Xunit;

namespace Elrato.Tests.App
{
	public class ConsoleTests
	{
		// The account the server names (--debug-account) logs in with the console permission; with "Show Debug" on in
		// the options, the HUD's console button opens the command console, where each command typed runs as its handler.
		// "setplayerlevel" levels the hero (the server's level-up and the hero's xpEvent): RxAdTracking tracks the level
		// milestones 5 and 10 as the hero reaches them (Adjust tokens fboxaj, tp8gye), and none between.
		// "addplayerexperience 25" sends RxSimulation_DebugAddExperience: the server adds the experience to the hero and
		// sends it back. "awardApprenticeXP 150" sends RxSimulation_DebugAddApprenticeXP: the server adds it to the
		// apprentice's experience, levels the apprentice up at 100 and sends its state.
		// "timedbonus" activates the bonus dragon_roar: the server sends its state with the expiry and gives the hero its
		// buff, which the HUD's buff bar lists, its icon taken from the bonus's state (RxBuffIcon's timed bonus type: the
		// content host serves it); a second activation while it is on changes nothing.
		// A currency gained in the town ("store grantmoney") shows its combat text over the hero with the currency's name
		// (item.csv dispName): gold, then platinum, whose text had a null name.
		// "mission advanceto" moves the main line (slot 0) to main_090_beat_b01m03b, "mission advance 0" has it wait for its
		// claim, "mission complete 0" claims it (the completed list names it) and "mission unlock" offers it again.
		// "sharelog" hands the console's text to the system as a mailto link; "iap buy" asks billing, which answers unpaid;
		// "guild create" with its five words sends the guild's creation, which the server makes; "guild update" changes its
		// motto, and "guild info" prints the guild the server sends back; "guild contribute" makes a contribution of the
		// store's offer (the guild's skill XP and the contributor's share) and logs its result, "guild skill <skill> reset"
		// takes the hero's rank of a guild skill back to 0 (RxAbilities_BuyNextGuildSkillRankResponse); "guild raid" without
		// its raid id prints its usage, and its debug sub-commands set the guild's raid keys, activate its raid, damage the
		// boss to its completion (the hero's reward) and reset the raid, each answered with the guild's raid state.
		[Fact]
		public void Commands_TypedInTheConsole_RunAsTheirHandlers()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				run.Input("text setplayerlevel 5");
				run.WaitForAny("I/Adjust: trackEvent fboxaj", 20);
				run.Input("text setplayerlevel 7");
				run.WaitFor("xpEvent xp=0 level=7", 20);
				run.Input("text setplayerlevel 10");
				run.WaitForAny("I/Adjust: trackEvent tp8gye", 20);
				Assert.Equal(3, run.Lines("I/Adjust: trackEvent ").Count); // the install, then the two milestones
				run.Input("text addplayerexperience 25");
				run.WaitFor("experienceToAdd=25", 10);
				run.WaitForAny("RxPlayerStateMessage (9 bytes) playerIndex=0 experience=25");
				Assert.Equal(25, Server.Game.Player.Get(gukey).Experience);
				run.Input("text awardApprenticeXP 150");
				run.WaitFor("xpToAdd=150", 10);
				run.WaitForAny("-> 40786 message (4 bytes) newLevel=2");
				Assert.Equal(50, Server.Game.Player.Get(gukey).ApprenticeXP);
				run.Input("text timedbonus");
				run.WaitFor("<- 43635", 10);
				run.WaitForAny("actorId=1 buff=TimedBonus*dragon_roar*damage for 3600 s");
				run.WaitForAny("icon_timedbonus_dragon_roar", 20);
				run.Input("text timedbonus");
				Assert.Contains("id=dragon_roar (on or cooling down)", run.WaitFor("<- 43635", 10));
				run.Input("text store grantmoney gold 10");
				run.WaitForAny("currency=0 amount=10", 20);
				System.Threading.Thread.Sleep(3000); // the combat text's style loads (no log line tells)
				run.Input("text store grantmoney platinum 10");
				run.WaitForAny("currency=1 amount=10", 20);
				System.Threading.Thread.Sleep(3000); // the combat text shows (no log line tells)
				run.Input("text mission advanceto main_090_beat_b01m03b");
				run.WaitFor("slot=0 missionId=main_090_beat_b01m03b state=1", 10);
				run.Input("text mission advance 0");
				run.WaitFor("slot=0 missionId=main_090_beat_b01m03b state=3", 10);
				run.Input("text mission complete 0");
				run.WaitFor("slot=0 missionId= state=0", 10);
				Assert.Contains("main_090_beat_b01m03b", Server.Game.Player.Get(gukey).CompletedMissions);
				run.Input("text mission unlock main_090_beat_b01m03b");
				run.WaitFor("slot=0 missionId=main_090_beat_b01m03b state=1", 10);
				Assert.DoesNotContain("main_090_beat_b01m03b", Server.Game.Player.Get(gukey).CompletedMissions);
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
				run.WaitForAny("contribute response: 0", 10);
				run.Input("text guild skill guild_health reset");
				Assert.Contains("skill=guild_health level=0", run.WaitFor("-> 7418", 10));
				run.Input("text guild raid activate"); // no raid id: its usage
				run.WaitFor("guild raid activate <raid_id>", 10);
				run.Input("text guild raid currency 10");
				Assert.Contains("raid=none keys=10", run.WaitFor("-> 55451", 10));
				run.Input("text guild raid activate guild_raid_grunt");
				Assert.Contains("damage=0/100 active keys=10", run.WaitFor("-> 55451", 10));
				run.Input("text guild raid dmg 100");
				Assert.Contains("damage=100/100 completed", run.WaitFor("-> 55451", 10));
				run.WaitFor("rewards=guild_raid_grunt:1", 10);
				run.Input("text guild raid reset");
				Assert.Contains("raid=none", run.WaitFor("-> 55451", 10));
				Assert.Empty(run.Errors);
			}
		}

		// The debug panel's groups run their commands: Store's Grant Gems grants the gems and Clear Store History clears the
		// purchase history; Maps and Missions' Complete Main Missions completes the main missions (the debug advance), Items'
		// Sort Inventory has the bag sorted, Quests' Complete All Quests completes the quest in progress, and the pets'
		// utilities reset the pets and upgrade the pet hub's buildings to their top level. The Pets group's Grant Pet names a
		// pet <packageName>_NN (drake_egg for an egg): granted from the console, the server gives the row of that package and
		// level; in the panel the wolf (its egg wolf_0, the second quality, which OnPetGroupSelected selects) is granted by
		// Grant Pet as wolf_egg.
		[Fact]
		public void DebugPanel_Groups_RunTheirCommands_AndGrantPetsId_GivesItsRow()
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
				run.Input("tap 478 283"); // Store
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 495 392"); // the Grant Gems row's field
				run.WaitFor("GotFocus", 10);
				run.Input("text 50");
				run.Input("tap 615 392"); // Grant
				Assert.Contains("currency=1 balance=100", run.WaitFor("-> 19469", 10));
				run.Input("tap 478 545"); // Clear Store History
				run.WaitFor("purchase history cleared", 10);
				run.Input("tap 478 283"); // Store closes
				run.Input("tap 478 515"); // Maps and Missions
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 478 573"); // Complete Main Missions
				Assert.Contains("missionId=allmain slot=0 result=0", run.WaitFor("-> 43136", 10));
				run.Input("tap 478 515");
				run.Input("tap 478 631"); // Items and Loadouts
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 478 939"); // Sort Inventory
				run.WaitFor("inventoryType=0", 10);
				run.Input("tap 478 631");
				run.Input("tap 478 805"); // Quests
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 478 863"); // Complete All Quests
				run.WaitFor("questId=kill_grunt incrAmount=1", 10);
				run.Input("tap 478 805");
				run.Input("tap 478 747"); // Pets
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 537 853"); // the Pet dropdown
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 537 903"); // the wolf: its second quality, the egg (wolf_0)
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 380 1033"); // Grant Pet
				run.WaitFor("petId=wolf_egg", 10);
				run.WaitForAny("pets=wolf_0,drake_2");
				System.Threading.Thread.Sleep(3000);
				run.Input("drag 478 1200 478 500"); // to its utilities
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 300 800"); // Upgrade All Buildings To Max
				run.WaitFor("buildings=dragonMine:3", 20);
				System.Threading.Thread.Sleep(3000); // the Reset Map Required alert, under the panel but for its left part
				run.Input("tap 150 960"); // its Yes: resetmap
				run.WaitFor("mapName=b01mhub portalName=", 20);
				Assert.Empty(run.Errors);
			}
		}

		// The debug panel's UI group: Count UI Elements fills its label (drawn, not logged), which lengthens the panel;
		// at the panel's end Reset Announcements has the server forget the panels shown. The Rate Prompt group's Show Rate
		// Prompt hides the panel and shows the rate-game dialog, whose Yes opens the store's page.
		[Fact]
		public void DebugPanel_ResetAnnouncementsAndRatePrompt_Run()
		{
			using (var run = HostRun.ToTheConsole(out string gukey))
			{
				run.Input("tap 270 863"); // the console closes
				run.Input("tap 93 863"); // the HUD's debug button
				run.WaitFor("debug_panel_3d", 20);
				System.Threading.Thread.Sleep(3000); // the panel builds its groups once its layout is loaded
				run.Input("tap 478 983"); // UI
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 478 1242"); // Count UI Elements
				System.Threading.Thread.Sleep(2000);
				run.Input("drag 478 1200 478 400"); // past the panel's end: it comes back to its end
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 478 992"); // Reset Announcements
				Assert.Contains("panelTimes=0", run.WaitFor("-> 19335", 10));
				run.Input("drag 478 400 478 1200"); // back to the top
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 478 983"); // UI closes
				run.Input("tap 478 1041"); // Rate Prompt
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 478 1100"); // Show Rate Prompt
				run.WaitFor("rate_game_dialog_3d", 10);
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 193 800"); // Yes
				run.WaitFor("Host: intent android.intent.action.VIEW market://details", 10);
				Assert.Empty(run.Errors);
			}
		}

		// The debug panel's grants from the tables: Items' Get Loadout (debugloadouts.csv's loadout: the server's level and
		// equipment), Get Item Set (itemsets.csv's items) and Get Jewel (socketproperties.csv's <name>_<quality>_<level>
		// jewel); the Skill Runes group's Knight rune; the pets' Scrolls evo material (its dropdown's fifth row); and with
		// the arena event, Toggle Leaderboard Rewards gives this week's arena board's reward for the hero's place.
		[Fact]
		public void DebugPanel_TableGrants_GiveTheirItems()
		{
			using (var run = HostRun.ToTheConsole(out string gukey, specialEvent: "arena_event"))
			{
				run.Input("tap 270 863"); // the console closes
				run.Input("tap 93 863"); // the HUD's debug button
				run.WaitFor("debug_panel_3d", 20);
				System.Threading.Thread.Sleep(3000); // the panel builds its groups once its layout is loaded
				run.Input("tap 478 631"); // Items and Loadouts
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 478 689"); // Get Loadout
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 300 330"); // the selector's first row
				run.WaitFor("templateLoadoutName=knight_level5 level=5", 10);
				Assert.Equal(5, Server.Game.Player.Get(gukey).HeroLevel);
				run.Input("tap 478 789"); // Get Item Set
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 300 330");
				run.WaitFor("item=plate_armor_2 quantity=1", 10);
				run.Input("tap 478 839"); // Get Jewel
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 300 380"); // its selector's first row, below the search field
				run.WaitFor("item=attribute_shard_champion_grunt_s_5 quantity=1", 10);
				run.Input("back"); // the jewel selector closes
				run.Input("tap 478 631"); // Items closes
				run.Input("tap 478 689"); // Skill Runes
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 537 795"); // the Class dropdown
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 417 817"); // Knight: its rune, quality and level selected in turn
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 380 1035"); // Grant
				run.WaitFor("item=rune_knightSlam_power quantity=1", 10);
				run.Input("tap 478 689"); // Skill Runes closes
				run.Input("tap 478 921"); // Leaderboards
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 478 1029"); // Toggle Leaderboard Rewards
				run.WaitFor("leaderboardName=weeklyPlayerArenaSum rank=", 10);
				run.Input("tap 478 921");
				run.Input("tap 478 747"); // Pets
				System.Threading.Thread.Sleep(4000);
				run.Input("drag 478 1200 478 500"); // to its evo materials
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 537 430"); // the Type dropdown
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 417 655"); // Scrolls
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 537 488"); // the Item dropdown
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 417 513"); // battlepet_skill_upgrade_resource
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 615 547"); // Grant (the amount's 100)
				run.WaitFor("item=battlepet_skill_upgrade_resource quantity=100", 10);
				Assert.Empty(run.Errors);
			}
		}

		// "dialog test" opens the XFL test panel with the sword equipped: its equipment tooltip shows equipment slot 1, its
		// equipment slot asks the preview of lockbox_itemSet1_wizard; its inline menu and the Menu button's popup menu (test2)
		// hand the tapped item to the panel, Add Item fills the layout groups with buttons/btn_close.png, Change Align and
		// Animate Image run.
		[Fact]
		public void XFLTestPanel_MenusGroupsAndEquipment_Run()
		{
			using (var run = HostRun.ToTheConsole(out string gukey, inTown: r =>
			{
				r.WaitForAny("firstLoad=true");
				r.Input("tap 93 350"); // items
				r.WaitFor("panelId=inventorypanel");
				System.Threading.Thread.Sleep(5000);
				r.Input("tap 92 408"); // the sword: its tooltip
				System.Threading.Thread.Sleep(3000);
				r.Input("tap 308 525"); // the tooltip's EQUIP
				r.WaitForAny("source=general,0 destination=knightEquipment,1 item=1000");
				r.Input("back");
			}))
			{
				run.Input("text dialog test");
				run.WaitForAny("item=lockbox_itemSet1_wizard", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 442 767"); // the inline menu's second item (the first tap: any other hides the menu)
				run.WaitFor("menu item selected: 2", 10);
				run.Input("tap 270 863"); // the console closes
				run.Input("tap 125 90"); // Add Item
				run.WaitForAny("btn_close.7z", 10);
				run.Input("tap 592 408"); // Change Align
				run.Input("tap 358 475"); // Menu: the popup
				run.WaitForAny("test2_3d.bjson", 10);
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 533 475"); // its third item
				run.WaitFor("menu item selected: 3", 10);
				run.Input("tap 592 475"); // Animate Image, on and off
				run.Input("tap 592 475");
				run.WaitForAny("Host: input tap 592 475");
				System.Threading.Thread.Sleep(2000);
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
