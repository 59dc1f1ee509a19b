using Xunit;

namespace Elrato.Tests.App
{
	public class PetTests
	{
		// In the dungeon the action bar shows the summon button (pets on, not the town, the unlock mission petSummonButtonUnlockMission_new
		// completed); it opens the summon panel over it, whose first row (eggs are left out: the drake, hatched in the pet hub first,
		// sorts before the wolf) asks the stand-in to summon it: the stand-in confirms, and the drake, the active pet, stands beside the
		// hero as its own actor. The panel opened again (a new one on the layout already loaded) lists the wolf first (the drake is
		// out); its row asks for the replace confirmation (an RxAlert), whose accept summons the wolf in the drake's place, with no error.
		[Fact]
		public void SummoningInTheDungeon_MakesThePetTheActivePet_AndASecondSummonReplacesIt()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHub(run);
				HatchTheDrake(run);
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 360 807"); // the hatch result's done button
				System.Threading.Thread.Sleep(4000);
				run.Input("back"); // the list
				System.Threading.Thread.Sleep(3000);
				run.Input("back"); // the drake's info panel
				System.Threading.Thread.Sleep(3000);
				run.ToTheDungeon();
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 460 1230"); // the action bar's summon button, left of its skill slot
				run.WaitFor("battlepet_summon_3d", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 460 913"); // the panel's first row: the drake
				run.WaitFor("petGroup=drake SUCCESS", 20);
				run.WaitForAny("actorId=89 active pet drake_1 owner=1", 10);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 460 1230");
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 460 913"); // the first row: the wolf
				run.WaitFor("purchase_dialogs_3d", 20); // the replace confirmation
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 150 960"); // its accept button
				run.WaitFor("petGroup=wolf SUCCESS", 20);
				run.WaitForAny("actorId=89 deleteEvent (the pet out replaced)", 10);
				run.WaitForAny("actorId=88 active pet wolf_1 owner=1", 10);
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}

		// In the pet hub the HUD's raid button opens the raid panel, which asks for the player's match (none yet) and gets the
		// price of a new one (petraidcost.csv: 50 dragon resource). With the dragon mine collected (over 50) the find-match button asks
		// for a new match: the stand-in takes the price and proposes an NPC opponent defended by a wolf. The wolf tapped in the panel's
		// pet grid is the attacker; the attack plays the mission pet_raid (its raid energy paid) and the raid runs on its map until the
		// raid timer ends: won, the NPC's stake paid, the raid complete panel, whose done button ends the match, back to the town.
		[Fact]
		public void RaidingAProposedMatch_RunsTheRaidAndPaysTheStake()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 90);
				for (int i = 0; i < 12 && run.Lines("playSeq travel_pet_hub").Count == 0; i++)
				{
					run.Input("tap 550 1045"); // the pet hub's entrance
					System.Threading.Thread.Sleep(5000);
				}
				System.Threading.Thread.Sleep(45000); // the dragon mine makes about one a second: 50 in the time
				run.Input("tap 15 1030"); // the dragon mine: collected
				run.WaitFor("instanceId=dragonMine collected=dragonResource", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 93 915"); // the HUD's raid button
				run.WaitFor("raid match existing: state=0 newMatch=dragonResource 50", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 227 840"); // the panel's find-match button
				run.WaitFor("raid match new, paid dragonResource 50: state=1 opponent=raid_npc pets=wolf_1", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 160 1065"); // the pet grid's wolf: the first attacker
				run.WaitFor("slot=0 petGroup=wolf", 20);
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 527 940"); // the attack button
				run.WaitForAny("raid paid, 1 petRaidEnergy", 20);
				run.WaitFor("next map petraid001", 20);
				run.WaitFor("the raid on petraid001 ends in 20 s", 90);
				run.WaitFor("raid match won, buildingResourceA 20,dragonResource 30, petraidMedals 10: state=4", 60);
				run.WaitFor("raid_complete_panel_3d", 30);
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 1050"); // the raid complete panel's done button
				run.WaitFor("the match ended", 20);
				run.WaitFor("next map b01mhub", 20);
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}

		// Short of the new match's price (a fresh player has no dragon resource), the find-match button offers the resource for
		// gems (the purchase dialog) and asks the stand-in for nothing; the offer's confirm buys the resource lacking and the match.
		[Fact]
		public void FindingARaidMatchShortOfItsPrice_OffersTheResource_ItsPurchaseBuysTheMatch()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 90);
				for (int i = 0; i < 12 && run.Lines("playSeq travel_pet_hub").Count == 0; i++)
				{
					run.Input("tap 550 1045"); // the pet hub's entrance
					System.Threading.Thread.Sleep(5000);
				}
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 93 915"); // the HUD's raid button
				run.WaitFor("raid match existing: state=0", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 227 840"); // the panel's find-match button
				run.WaitFor("purchase_dialogs_3d", 20);
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Lines("raid match new"));
				run.Input("tap 360 815"); // the offer's confirm
				run.WaitForAny("server: [game] <- 56412 message (0 bytes) paid 5 platinum for dragonResource 50; a new match", 20);
				Assert.Single(run.Lines("raid match new, paid dragonResource 50: state=1"));
				Assert.Empty(run.Errors);
			}
		}

		// In the pet hub the HUD's defense button (raiding is on: the stand-in's raid teams) opens the defense panel, and a tap
		// on a pet of its grid sets it as the first defender: the stand-in keeps it and sends the teams back. The player away (the app
		// started again on its storage), the NPC raider raided the defender, which held: the result comes at the welcome screen and
		// shows in the town as the offline raid results panel, whose done button closes it and tells the stand-in, with no error.
		[Fact]
		public void APetTappedInTheDefensePanel_BecomesADefender_AndItsOfflineRaidShowsOnReturn()
		{
			string storage = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "elrato-run-" + System.Guid.NewGuid().ToString("N"));
			// The first run is left as the user leaves it (at its frame count), so the next one starts clean.
			using (var run = HostRun.ToWelcomeScreen(storage, 9000))
			{
				run.Input("tap 420 980");
				run.WaitFor("raid teams, defenders=", 60);
				run.WaitFor("GameState = rendering", 60);
				for (int i = 0; i < 12 && run.Lines("playSeq travel_pet_hub").Count == 0; i++)
				{
					run.Input("tap 550 1045"); // the pet hub's entrance
					System.Threading.Thread.Sleep(5000);
				}
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 270 915"); // the HUD's defense button
				run.WaitFor("pet_raid_defenders_3d", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 160 632"); // the grid's first pet (the wolf; an egg is no defender)
				run.WaitFor("slot=0 petGroup=wolf", 20);
				run.WaitForAny("raid teams, defenders=0:wolf", 10); // sent before the server logs the request it answers
				System.Threading.Thread.Sleep(2000);
				Assert.Empty(run.Errors);
				run.WaitFor("MainActivity OnDestroy", 240);
			}
			using (var run = HostRun.ToWelcomeScreen(storage))
			{
				run.WaitForAny("offline raids 1: raid_npc state=5 (defenders wolf)", 10);
				run.Input("tap 420 980");
				run.WaitFor("raid_offline_results_3d", 90);
				run.WaitForAny("the offline raid results shown", 20); // the panel tells the stand-in once it is up
				System.Threading.Thread.Sleep(5000);
				run.Input("tap 360 1050"); // the results panel's done button: it closes (no log line of its own)
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
			System.IO.Directory.Delete(storage, true);
		}

		// Entering the town, the game server turns the battle pets on (the tuning variable battlePetsEnabled that the
		// HUD's pet buttons and the pet hub read) and puts up the pet hub's entrance (the town spawner.csv row
		// PetHub, whose interaction takes the hero into the pet hub); the client takes both in.
		// In the pet hub the wolf's info panel lists its skill (battlepetsskills.csv's wolf_bite, level 1); the skill row's upgrade
		// button asks the stand-in for the next level, which takes the 5 battlepet_skill_upgrade_resource of the
		// battlepet_skill_upgrade_2 offer from the hero's 10. The level after costs 10: the button is off, and a tap sends nothing.
		[Fact]
		public void UpgradingTheWolfsSkill_TakesItsResource_AndTheUnaffordableNextLevelIsRefused()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("tokens=battlepet_skill_upgrade_resource 10", 60);
				run.WaitFor("GameState = rendering", 60);
				run.WaitForAny("spawner=PetHub");
				run.WaitForAny("battlePetsEnabled=1", 5);
				for (int i = 0; i < 12 && run.Lines("playSeq travel_pet_hub").Count == 0; i++)
				{
					run.Input("tap 550 1045"); // the pet hub's entrance
					System.Threading.Thread.Sleep(5000);
				}
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 447 915"); // the HUD's pet list button
				run.WaitFor("battlepet_list_3d", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 390"); // the list's first row: the wolf
				run.WaitFor("battlepet_pet_info_3d", 20);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 585 930"); // the skill row's upgrade button
				run.WaitFor("petGroup=wolf wolf_bite SUCCESS, now level 2", 20);
				run.WaitForAny("tokens=battlepet_skill_upgrade_resource 5", 10);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 585 930");
				System.Threading.Thread.Sleep(5000);
				Assert.Single(run.Lines("abilityName=wolf_bite numUpgrades="));
				Assert.Empty(run.Errors);
			}
		}

		// A tap on the pet hub's entrance takes the hero into the pet hub; there the HUD's pet list button opens the
		// list, the egg's row its info panel, and its hatch button asks the stand-in to hatch it: the pet takes its
		// row's evoResult (drake_0 -> drake_1), the list gets the hatched pet and the hatch result shows.
		// The egg hatched (drake_1), the hatch result's done button brings back the list, over the drake's info panel; back closes
		// the list, and the info panel's level-up button (the fusion view's, on by the launch parameter) offers the XP to the next
		// level for gems (battlepet_convert_xp: 10 gems for 100 XP); bought, the stand-in moves the drake to level 2 (drake_2).
		[Fact]
		public void BuyingXPForTheHatchedDrake_LevelsItUp()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHub(run);
				HatchTheDrake(run);
				run.WaitForAny("pets=wolf_1,drake_1", 10); // sent with the answer, before the server logs the request
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 360 807"); // the hatch result's done button
				System.Threading.Thread.Sleep(4000);
				run.Input("back"); // the list closes over the drake's info panel
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 227 590"); // the fusion view's level-up button
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 360 815"); // the offer's confirm button
				run.WaitFor("petGroup=drake SUCCESS, 100 XP for 10 platinum, now drake_2", 20);
				run.WaitForAny("pets=wolf_1,drake_2", 10);
				System.Threading.Thread.Sleep(2000);
				Assert.Empty(run.Errors);
			}
		}

		// In the pet hub the fishery's tap collects its fish (battlepet_fusion_resource_001, 20 XP each) into the hero's token currencies;
		// the hatched drake's info panel lists them in its fusion view. Fed one fish, the drake has 20 XP; fed all it takes, 4 more
		// fish make the 100 XP of drake_1's xpToNextLevel: the stand-in takes them and moves the drake to level 2 (drake_2), the top
		// level of its quality, where the feed button is off (battlepet_fusion_fail_max_level) and a tap sends nothing.
		[Fact]
		public void FeedingTheHatchedDrakeTheFisherysFish_LevelsItUp_AndAtItsTopLevelNoFeedIsSent()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToThePetHub(run);
				System.Threading.Thread.Sleep(4000); // the fishery makes half a fish a second since the player came: five feed the level
				run.Input("tap 301 667"); // the fishery
				run.WaitFor("instanceId=fishery collected=battlepet_fusion_resource_001", 20);
				System.Threading.Thread.Sleep(3000);
				HatchTheDrake(run);
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 360 807"); // the hatch result's done button
				System.Threading.Thread.Sleep(4000);
				run.Input("back"); // the list closes over the drake's info panel
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 419 1090"); // the fish row's feed button
				run.WaitFor("petGroup=drake SUCCESS, fed 1 battlepet_fusion_resource_001 for 20 XP, now drake_1 xp=20", 20);
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 577 1090"); // its feed-all button
				run.WaitFor("petGroup=drake SUCCESS, fed 4 battlepet_fusion_resource_001 for 80 XP, now drake_2 xp=0", 20);
				run.WaitForAny("pets=wolf_1,drake_2", 10);
				System.Threading.Thread.Sleep(4000);
				run.Input("tap 419 1090");
				System.Threading.Thread.Sleep(5000);
				Assert.Equal(2, run.Lines("fusionItemName=battlepet_fusion_resource_001").Count);
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>From the welcome screen, Play into the town and through the pet hub's entrance.</summary>
		private static void ToThePetHub(HostRun run)
		{
			run.Input("tap 420 980");
			run.WaitFor("pets=wolf_1,drake_0", 60);
			run.WaitFor("GameState = rendering", 60);
			BuildingTests.EnterThePetHub(run);
		}

		/// <summary>In the pet hub, the egg hatched from the HUD's pet list: the drake, at its hatch result.</summary>
		private static void HatchTheDrake(HostRun run)
		{
			run.Input("tap 447 915"); // the HUD's pet list button
			run.WaitFor("battlepet_list_3d", 20);
			System.Threading.Thread.Sleep(3000);
			run.Input("tap 360 523"); // the egg
			run.WaitFor("battlepet_pet_info_3d", 20);
			System.Threading.Thread.Sleep(3000);
			run.Input("tap 227 757"); // the hatch button
			run.WaitFor("petGroup=drake SUCCESS, now drake_1", 20);
		}
	}
}
