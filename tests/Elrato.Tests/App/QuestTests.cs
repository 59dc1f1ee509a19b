using Xunit;

namespace Elrato.Tests.App
{
	public class QuestTests
	{
		// Entering the town, the hero gets the stand-in's quest (its row from the server-hosted quest table) and the
		// mission slot that holds it, available; the HUD's mission icon plays the mission's intro conversation, then opens
		// the mission info dialog, whose button accepts the mission: the server answers it started and the slot goes in
		// progress, with no error. Then the achievements panel lists an achievement and claims its reward.
		[Fact]
		public void Play_GivesTheQuestAndItsMission_TheMissionIconStartsIt()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("server: [game] -> 47676 message (20 bytes) questId=visit_dungeon state=1 (in progress)", 60);
				run.WaitForAny("server: [game] -> 6028 message (21 bytes) slot=0 missionId=unlock_shop state=1");
				run.WaitForAny("nameSpace=mission name=\"unlock_shop\" data={");
				run.WaitForAny("GameState = rendering", 60);
				run.WaitForAny("RxTextInputProxy", 60); // the chat window's input: the HUD's last part is up
				// The dialogs log nothing as they open: the taps wait a little for each.
				run.Input("tap 85 720"); // the HUD's mission icon 0: the mission's intro conversation (questtext.csv)
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 1163"); // continue: its second message
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 360 1163"); // continue: the conversation ends, the mission info dialog opens
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 857"); // the dialog's accept button
				run.WaitFor("server: [game] -> 43136 message (18 bytes) missionId=unlock_shop slot=0 result=0", 20);
				run.WaitForAny("server: [game] -> 6028 message (21 bytes) slot=0 missionId=unlock_shop state=2", 10);
				Assert.Empty(run.Errors);
				// The achievements button (shown once the achievements vendor's mission is in a slot) opens the panel; the
				// achievement done on entering the town is collected: its reward arrives.
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 623 350");
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 500 400"); // the achievement's collect button
				run.WaitFor("server: [game] -> 43136 message (18 bytes) missionId=first_steps slot=1 result=0", 20);
				run.WaitForAny("server: [game] -> 19469 message (77 bytes) gold=1020");
				run.WaitForAny("slot=1 missionId= state=0"); // the emptied slot
				System.Threading.Thread.Sleep(2000);
				Assert.Empty(run.Errors);
			}
		}

		// A tap on the town's knight (an NPC with the npcScript hub_knight) has the hero interact with it: the stand-in plays
		// the script's interaction response and gives the talk quest on the knight, whose start conversation (questtext.csv,
		// the knight's and the hero's portraits) the client plays; its end completes the quest and the reward arrives. Then
		// the tutorial that follows it waits for the tap on the mission icon it highlights.
		[Fact]
		public void TalkingToTheKnight_CompletesTheTalkQuest_AndItsRewardArrives()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("server: [game] -> 21980 RxSimulation_CreateActorMessage (128 bytes) actorId=80 spawner=Knight npcScript=hub_knight", 60);
				run.WaitForAny("GameState = rendering", 60);
				run.WaitForAny("RxTextInputProxy", 60);
				// The knight's model comes up after the map renders: tapped until the hero interacts with it.
				for (int i = 0; i < 10 && run.Lines("playSeq hub_knight_interact").Count == 0; i++)
				{
					run.Input("tap 115 1055");
					System.Threading.Thread.Sleep(3000);
				}
				run.WaitForAny("server: [game] -> 47676 message (18 bytes) questId=talk_knight state=1 (in progress)");
				run.WaitForAny("talk_knight has the following startDialogSequence: talk_knight_1");
				// The conversation's two messages: continue until it ends.
				for (int i = 0; i < 6 && run.Lines("<- 318 message").Count == 0; i++)
				{
					System.Threading.Thread.Sleep(3000);
					run.Input("tap 360 1163");
				}
				run.WaitForAny("server: [game] <- 318 message (13 bytes) questId=talk_knight");
				run.WaitForAny("server: [game] -> 47676 message (18 bytes) questId=talk_knight state=2 (complete, reward 10 gold)");
				run.WaitForAny("server: [game] -> 19469 message (77 bytes) gold=1010");
				// The completed quest starts the tutorial on the HUD's mission icon (tooltip, spotlight); it ends at the icon's tap.
				run.WaitForAny("server: [game] <- 32224 message (31 bytes) tutorialId=knight_mission event=0");
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Lines("tutorialId=knight_mission event=1"));
				run.Input("tap 85 720");
				run.WaitFor("server: [game] <- 32224 message (17 bytes) tutorialId=knight_mission event=1");
				Assert.Empty(run.Errors);
			}
		}

		// The main mission accepted in the town, its quest done in the dungeon: the slot waits for its claim. The level's end
		// (the grunt killed, through the hero's death and revive) brings the hero back to the town, where the client opens
		// by itself the vendor unlock dialog (the mission unlocks the shop vendor, vendors.csv, whose row has a
		// backgroundSymbol) instead of the mission info dialog; its OK claims the mission: its reward arrives, the slot empties.
		[Fact]
		public void TheMainMission_DoneInTheDungeon_IsClaimedBackInTheTown()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				run.WaitForAny("RxTextInputProxy", 60);
				run.Input("tap 85 720"); // the mission's intro conversation, then its info dialog
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 1163");
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 360 1163");
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 360 857", "missionId=unlock_shop slot=0 result=0");
				// The mission's tutorial (its tutorial column: newgame) waits for the achievements panel, the way to the dungeon.
				run.WaitForAny("tutorialId=newgame event=0");
				Assert.Empty(run.Lines("tutorialId=newgame event=1"));
				run.ToTheDungeon();
				run.WaitForAny("tutorialId=newgame event=1");
				run.WaitForAny("slot=0 missionId=unlock_shop state=3", 10);
				AccountTests.TapUntil(run, "tap 384 1055", "buttonName=7 actorId=100");
				run.WaitForAny("revive screen on show buttons anim complete", 60);
				run.Input("tap 360 640");
				run.WaitForAny("actorId=1 health=100/100", 20);
				AccountTests.TapUntil(run, "tap 384 1055", "actorId=100 health=0/100");
				run.WaitForAny("map=b01m001 complete", 10);
				AccountTests.TapUntil(run, "tap 360 1120", "<- 20030 message (9 bytes) mapName=b01mhub");
				run.WaitFor("vendor_unlock_3d.bjson", 120);
				AccountTests.TapUntil(run, "tap 360 857", "operation=1 missionId=unlock_shop slot=0");
				run.WaitForAny("server: [game] -> 43136 message (18 bytes) missionId=unlock_shop slot=0 result=0");
				run.WaitForAny("slot=0 missionId= state=0");
				Assert.Empty(run.Errors);
			}
		}

		// After the first dungeon (the bounty board's play needs it: RxUI.CanUIChangeMap), the achievement find_bounties' go-to
		// button opens the bounty panel (RxBountyBoard), which asks for the missions (operation 12); its list is the stand-in's
		// scheduled bounties under their category's header, and the board selects the first one, Grunt Hunt, which is played:
		// on its map its quest is given, which starts the bounty's tutorial (its notification, then the tooltip with its arrow
		// on the grunt, a step that waits for its death); the kill completes the quest and ends the tutorial, and back in the
		// town the bounty's mission info dialog claims its reward. The claimed bounty is then not available: played again, the
		// client shows its alert and logs its own error lines.
		[Fact]
		public void ABounty_PlayedFromTheBoard_IsFoughtOnItsMap_AndClaimedInTheTown()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToTheTownAfterTheDungeon(run);
				ToTheBoard(run);
				run.WaitForAny("server: [game] -> 61151 message (72 bytes) missions=bounty_grunt,bounty_ruins,crypt_1");
				run.WaitForAny("operation=12", 30);
				AccountTests.TapUntil(run, "tap 383 950", "operation=4 missionId=bounty_grunt slot=4"); // play: Grunt Hunt, selected
				run.WaitForAny("server: [game] -> 43136 message (19 bytes) missionId=bounty_grunt slot=4 result=0");
				run.WaitFor("GameState = rendering", 90);
				run.WaitForAny("server: [game] -> 47676 message (17 bytes) questId=hunt_grunt state=1 (in progress)");
				run.WaitForAny("tutorialId=bounty_hunt event=0", 30);
				Assert.Empty(run.Lines("tutorialId=bounty_hunt event=1"));
				Fight(run);
				run.WaitForAny("tutorialId=bounty_hunt event=1", 20); // the grunt's death ends the step that waits for it, and the script
				run.WaitForAny("slot=4 missionId=bounty_grunt state=3", 20);
				int rendered = run.Lines("GameState = rendering").Count;
				CombatTests.TapUntilMore(run, "tap 360 1120", "<- 20030 message (9 bytes) mapName=b01mhub");
				CombatTests.WaitForMore(run, "GameState = rendering", rendered);
				AccountTests.TapUntil(run, "tap 360 857", "operation=1 missionId=bounty_grunt slot=4"); // the mission info dialog's Complete
				run.WaitForAny("server: [game] -> 43136 message (19 bytes) missionId=bounty_grunt slot=4 result=0");
				run.WaitForAny("server: [game] -> 6028 message (22 bytes) slot=4 missionId= state=0");
				run.WaitForAny("gold=1230"); // its 30 gold
				Assert.Empty(run.Errors);
				System.Threading.Thread.Sleep(3000);
				ToTheBoard(run);
				run.Input("tap 383 950");
				run.WaitFor("[ERROR] Received mission error result {\"result\":3,\"operation\":4,\"missionId\":\"bounty_grunt\"}", 20);
				Assert.All(run.Errors, error => Assert.True(error.Contains("Received mission error result") || error.Contains("Bounty play button clicked but mission is not available.")));
			}
		}

		// After the first dungeon, the achievement find_dungeons (the achievements panel's events category) opens by its go-to
		// button the dungeon panel (RxDungeonPanel), which lists the scheduled dungeon crypt_1 under its dungeon's header; its play
		// (OP_ACTIVATE_BOUNTY) takes the hero to the dungeon's map, where its quests are given; the grunt's kill leaves it waiting
		// for its claim, and back in the town the dungeon reward panel's collect claims its reward.
		[Fact]
		public void ADungeon_PlayedFromTheDungeonPanel_IsFoughtOnItsMap_AndClaimedInTheTown()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				ToTheTownAfterTheDungeon(run);
				CombatTests.TapUntilMore(run, "tap 623 350", "panelId=achievements");
				for (int i = 0; i < 10 && run.Lines("panelId=dungeon").Count == 0; i++)
				{
					System.Threading.Thread.Sleep(3000);
					run.Input("tap 110 457"); // the events category
					System.Threading.Thread.Sleep(2000);
					run.Input("tap 667 400"); // its achievement's go-to button
				}
				run.WaitForAny("operation=12 missionId= slot=-1");
				System.Threading.Thread.Sleep(5000); // the panel lays out its list and selects the dungeon
				int rendered = run.Lines("GameState = rendering").Count;
				AccountTests.TapUntil(run, "tap 383 950", "operation=4 missionId=crypt_1 slot=14"); // play
				run.WaitForAny("server: [game] -> 43136 message (14 bytes) missionId=crypt_1 slot=14 result=0");
				run.WaitForAny("loading map: d01m001", 30);
				CombatTests.WaitForMore(run, "GameState = rendering", rendered);
				run.WaitForAny("questId=clear_crypt state=1 (in progress)");
				Fight(run);
				run.WaitForAny("slot=14 missionId=crypt_1 state=3", 20);
				rendered = run.Lines("GameState = rendering").Count;
				CombatTests.TapUntilMore(run, "tap 360 1120", "<- 20030 message (9 bytes) mapName=b01mhub");
				CombatTests.WaitForMore(run, "GameState = rendering", rendered);
				AccountTests.TapUntil(run, "tap 360 807", "operation=1 missionId=crypt_1 slot=14"); // the dungeon reward panel's collect
				run.WaitForAny("server: [game] -> 43136 message (14 bytes) missionId=crypt_1 slot=14 result=0");
				run.WaitForAny("gold=1240"); // its 40 gold
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>The hero strikes the grunt (the action bar's skill once it is laid out, then taps on the grunt; revived if it
		/// dies) until it dies.</summary>
		internal static void Fight(HostRun run)
		{
			int kills = run.Lines("actorId=100 health=0/100").Count, deaths = run.Lines("revive screen on show buttons anim complete").Count;
			run.WaitForAny("actionBar=knightSlam*01");
			System.Threading.Thread.Sleep(6000); // the slot lays out its skill (no log line tells)
			run.Input("tap 610 1230");
			for (int i = 0; i < 20 && run.Lines("actorId=100 health=0/100").Count == kills; i++)
			{
				System.Threading.Thread.Sleep(3000);
				bool died = run.Lines("revive screen on show buttons anim complete").Count > deaths;
				deaths += died ? 1 : 0;
				run.Input(died ? "tap 360 640" : "tap 384 1055");
			}
			Assert.NotEqual(kills, run.Lines("actorId=100 health=0/100").Count);
		}

		/// <summary>The first dungeon played to the grunt's death, then back to the town.</summary>
		static void ToTheTownAfterTheDungeon(HostRun run)
		{
			run.PlayToTheDungeon();
			Fight(run);
			run.WaitForAny("maps unlocked, completed b01m001");
			AccountTests.TapUntil(run, "tap 360 1120", "<- 20030 message (9 bytes) mapName=b01mhub");
			run.WaitFor("GameState = rendering", 90);
		}

		/// <summary>In the town, the achievements panel, then the go-to button of find_bounties: the bounty board.</summary>
		static void ToTheBoard(HostRun run)
		{
			CombatTests.TapUntilMore(run, "tap 623 350", "panelId=achievements");
			System.Threading.Thread.Sleep(3000);
			CombatTests.TapUntilMore(run, "tap 667 900", "panelId=bounty");
			System.Threading.Thread.Sleep(5000); // the board lays out its list and selects its first bounty
		}
	}
}
