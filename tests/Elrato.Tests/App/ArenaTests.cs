using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class ArenaTests
	{
		// The leaderboards through the app: with the arena event running (its schedule names the arena leaderboard), the
		// HUD's leaderboard button opens the combined leaderboard panel on that board; the client asks the server for the
		// top page and the player's place, answered from the stand-in's players (the hero, with no arena score yet), and
		// the panel's rewards button opens the board's rewards (leaderboardrewards.csv's row of the event); its rewards tab lists
		// the player's finished boards (last week's arena board, ended), whose row's collect gives the reward of the player's place;
		// its home tab has a row per running board. The arena board's play button ("Go to Arena", enabled while the arena event's
		// mission is scheduled and active) opens the arena panel (arenaconfiguration.csv's row of the event tagged arenaActive),
		// which asks for the arena board for its mini leaderboard, and its play button, with no arena energy for a match, offers
		// energy.
		[Fact]
		public void TheArenaLeaderboard_ListsThePlayersAndItsRewards_AndItsArenaPanelOffersEnergy()
		{
			using (var run = HostRun.ToWelcomeScreen(specialEvent: "arena_event"))
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				run.WaitForAny("events=arena_event,hunt_event leaderboards=weeklyPlayerArenaSum");
				for (int i = 0; i < 10 && run.Lines("combined_leaderboards_3d.bjson").Count == 0; i++)
				{
					run.Input("tap 270 423"); // the HUD's leaderboard button, enabled once the event's leaderboard is active
					for (int wait = 0; wait < 16 && run.Lines("combined_leaderboards_3d.bjson").Count == 0; wait++)
						Thread.Sleep(500); // a second tap would close the panel that is loading
				}
				string login = run.WaitForAny("userName=");
				string gukey = login.Substring(login.IndexOf("userName=") + 9).Split(' ')[0];
				string top = run.WaitForAny("leaderboard=weeklyPlayerArenaSum type=0 offset=0 entries=");
				Assert.Contains(gukey + ":0", top); // the hero, with no arena score yet, among the server's players
				// The hero's place among the server's players (the players of earlier runs on this server stand there too).
				Assert.Contains(gukey + ":0", run.WaitForAny("leaderboard=weeklyPlayerArenaSum type=2 offset="));
				for (int i = 0; i < 10 && run.Lines("leaderboard_rewards_3d.bjson").Count == 0; i++)
				{
					run.Input("tap 593 1125"); // the panel's rewards button
					Thread.Sleep(2000);
				}
				run.WaitForAny("leaderboard_rewards_3d.bjson");
				Thread.Sleep(3000); // the dialog fills its places from the table
				run.Input("tap 633 42"); // its close
				Thread.Sleep(2000);
				// The rewards tab (the server variable enableLeaderboardRewards): the player's finished boards, last week's arena board.
				run.WaitForAny("participating=1 (last week's arena board ended)");
				run.Input("tap 393 133");
				Thread.Sleep(3000);
				run.Input("tap 593 358"); // the row's collect
				Assert.Contains("leaderboardName=weeklyPlayerArenaSum rank=", run.WaitFor("<- 15224"));
				run.WaitForAny("participating=0");
				// The home tab: a row per running board (RxLeaderboardEventBonus), each asking for the player's place; the first row's
				// (the arena's) leaderboard button shows its board.
				run.Input("tap 93 133");
				run.WaitFor("leaderboard=weeklyPlayerTournamentSum type=2", 20);
				Thread.Sleep(5000);
				int boards = run.Lines("panelId=combinedLeaderboard_leaderboard.arena").Count;
				run.Input("tap 260 383");
				WaitForMore(run, "panelId=combinedLeaderboard_leaderboard.arena", boards, 20);
				int tops = run.Lines("leaderboard=weeklyPlayerArenaSum type=0 offset=0 entries=").Count;
				Thread.Sleep(3000); // the panel's show animation
				run.Input("tap 127 1125"); // its play button: Go to Arena
				run.WaitFor("panelId=arena elementId= vendorId=hub_arenamaster", 60);
				WaitForMore(run, "leaderboard=weeklyPlayerArenaSum type=0 offset=0 entries=", tops, 20);
				Thread.Sleep(5000); // the panel's show animation, before it takes a tap
				run.Input("tap 127 942"); // play
				run.WaitFor("panelId=buyArenaEnergy");
				Assert.Empty(run.Errors);
			}
		}

		// Arena matches through the arena panel (the console's way to it, as above; the console's arena chest first shows the
		// active arena mission's chest) with the energy for three: the play button activates the arena event's mission and finds
		// a match on the arena map, where the match-ready dialog waits for the server's start; the opponent the server makes
		// comes in, the hero kills the arena's monster with its skill (the kill scored for the hero), which ends the match (the
		// level complete dialog's close shows the match's score panel, whose continue goes to the town), and back in the town
		// the arena reward dialog shows the match's reward and claims the mission, which is offered again.
		// The first opponent (no other player has played the arena in this test process) stands in with the hero's own data,
		// which has no match yet: the hero wins; the second scores the hero's best match: the match is tied.
		// The third opponent scores the hero's best match too; the hero leaves that match before scoring (the find-party pod's
		// town button): the server ends it at the map change, lost, with the consolation lockbox, and the reward dialog in the
		// town shows the second place.
		[Fact]
		public void ArenaMatchesWonTiedAndLeft_AreScoredAndRewarded()
		{
			using (var run = HostRun.ToTheConsole(out _, "arena_event"))
			{
				run.Input("text store grantmoney arenaEnergy 30");
				run.WaitFor("currency=2 amount=30");
				OpenTheConsole(run);
				run.Input("text dialog arenachest"); // the active arena mission's chest, in preview
				run.WaitFor("arena_chest_open_3d.bjson", 60);
				Thread.Sleep(3000);
				run.Input("tap 360 1050"); // its close
				Thread.Sleep(2000);
				PlayAMatch(run, "numberOfCrowns=1 (the match won 100:0)", "itemName=lockbox_arena_winner");
				PlayAMatch(run, "numberOfCrowns=1 (the match tied 100:100)", "itemName=lockbox_arena_consolation");
				run.WaitForAny("actorId=2 scoreValue=100 (the opponent's best match)");
				OpenTheConsole(run);
				int best = run.Lines("scoreValue=100 (the opponent's best match)").Count;
				int matches = run.Lines("the match starts").Count, claims = run.Lines("operation=1 missionId=arena_event slot=7").Count;
				run.Input("text dialog arena");
				run.WaitFor("panelId=arena elementId= vendorId=hub_arenamaster", 60);
				Thread.Sleep(5000); // the panel's show animation, before it takes a tap
				run.Input("tap 127 942"); // play
				WaitForMore(run, "the match starts", matches, 150);
				Thread.Sleep(3000); // the match-ready dialog's hide
				int towns = run.Lines("next map b01mhub").Count;
				for (int i = 0; i < 5 && run.Lines("the arena match left").Count == 0; i++, Thread.Sleep(5000))
				{
					run.Input("tap 447 643"); // the find-party pod's town button
					Thread.Sleep(3000);
					run.Input("tap 235 969"); // the return-to-town alert's accept
				}
				WaitForMore(run, "scoreValue=100 (the opponent's best match)", best, 30);
				run.WaitForAny("(the match lost 0:100)");
				run.WaitForAny("arenaRank=2");
				WaitForMore(run, "next map b01mhub", towns, 90); // the town, where the reward dialog shows the second place
				Thread.Sleep(8000); // its show animation
				for (int i = 0; i < 8 && run.Lines("operation=1 missionId=arena_event slot=7").Count == claims; i++, Thread.Sleep(4000))
					run.Input("tap 360 1050"); // its collect
				WaitForMore(run, "operation=1 missionId=arena_event slot=7", claims, 30);
				Assert.Empty(run.Errors);
			}
		}

		// A PvP match (the PvP panel through the console's "dialog pvp_main", the code's way to it) with the energy for one: the
		// deathmatch event (tagged deathmatchActive) has its scheduled mission, whose play costs PvP energy and finds a match on
		// the deathmatch map; there the match-ready dialog shows both players' portraits, the start brings in the opponent, and
		// the match's timer quest counts down on the HUD's PvP timer. A tap on the opponent attacks it until it dies: the hero's
		// kill; back after the PvP revive time, it is killed again. When the timer runs out the server ends the match, won: the score panel shows both players, its continue leaves
		// the match's party for the town, where the PvP rewards panel shows the place and the mission's reward, whose collect
		// claims the mission.
		[Fact]
		public void APvPMatch_ItsOpponentKilled_IsWonAtItsTimersEnd_AndRewarded()
		{
			using (var run = HostRun.ToTheConsole(out _, "arena_event"))
			{
				PlayAPvPMatch(run);
				string opponent = run.WaitForAny("(the opponent)"); // it joins the match's party: its portrait
				run.WaitForAny("missionId=pvp_deathmatch slot=8 result=0"); // the play, its energy paid
				run.WaitForAny("pvp_match_ready_3d.bjson", 90);
				run.WaitFor("the deathmatch starts", 60);
				string gukey = opponent.Substring(opponent.IndexOf("name=") + 5).Split(' ')[0];
				run.WaitForAny("the opponent: playerGukey=" + gukey + " ");
				run.WaitFor("taskProgess=3 (the deathmatch's timer)", 30);
				// The opponent: the hero runs to it and attacks until it dies, and again once it is back (the PvP revive time).
				for (int i = 0; i < 12 && run.Lines("(the deathmatch's opponent killed: kills 2:0)").Count == 0; i++, Thread.Sleep(4000))
					run.Input("tap 384 1055");
				run.WaitForAny("actorId=1 targetActorId=2 scoreValue=100 (the deathmatch's opponent killed: kills 2:0)");
				run.WaitFor("map=pvp_deathmatch001 complete (the deathmatch's timer has run out)", 120);
				run.WaitForAny("places=1:2 scores=200:0"); // won by the hero's kills
				run.WaitForAny("pvp_complete_panel_3d.bjson", 60);
				Thread.Sleep(5000); // its show animation
				for (int i = 0; i < 10 && run.Lines("next map b01mhub (the deathmatch left)").Count == 0; i++, Thread.Sleep(4000))
					run.Input("tap 360 1120"); // its continue: the match's party left
				run.WaitForAny("pvp_rewards_panel_3d.bjson", 120);
				run.WaitForAny("combinedRewards=100 gold (pvp_deathmatch)", 30);
				Thread.Sleep(5000); // its show animation
				for (int i = 0; i < 8 && run.Lines("operation=1 missionId=pvp_deathmatch slot=8").Count == 0; i++, Thread.Sleep(4000))
					run.Input("tap 360 1050"); // its collect
				WaitForMore(run, "missionId=pvp_deathmatch slot=8 result=0", 1, 30); // the play's, then the claim's
				Assert.Empty(run.Errors);
			}
		}

		// A PvP match abandoned (reached as above): once it runs, the find-party pod's town button and its alert's accept abandon
		// it (RxPvP_AbandonMatch) and leave the match's party: the server ends the match lost, the opponent first, with no level
		// complete, and the party left sends the hero to the town, where the PvP rewards panel shows the second place.
		[Fact]
		public void APvPMatchAbandoned_IsLostAndRewardedSecondPlace()
		{
			using (var run = HostRun.ToTheConsole(out _, "arena_event"))
			{
				PlayAPvPMatch(run);
				run.WaitFor("the deathmatch starts", 150);
				Thread.Sleep(3000); // the match-ready dialog's hide
				for (int i = 0; i < 5 && run.Lines("the deathmatch abandoned").Count == 0; i++, Thread.Sleep(5000))
				{
					run.Input("tap 447 643"); // the find-party pod's town button
					Thread.Sleep(3000);
					run.Input("tap 235 969"); // the return-to-town alert's accept
				}
				run.WaitForAny("pvpRank=2 (the deathmatch abandoned)");
				run.WaitForAny("map=pvp_deathmatch001 places=2:1 scores=0:0");
				run.WaitForAny("next map b01mhub (the deathmatch left)", 30);
				run.WaitForAny("pvp_rewards_panel_3d.bjson", 120);
				Assert.Empty(run.Lines("(the deathmatch's timer has run out)"));
				Thread.Sleep(5000); // its show animation
				for (int i = 0; i < 8 && run.Lines("operation=1 missionId=pvp_deathmatch slot=8").Count == 0; i++, Thread.Sleep(4000))
					run.Input("tap 360 1050"); // its collect
				WaitForMore(run, "missionId=pvp_deathmatch slot=8 result=0", 1, 30);
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>From the console, PvP energy for a match, the PvP panel and its play: the match found on the deathmatch map.</summary>
		static void PlayAPvPMatch(HostRun run)
		{
			run.Input("text store grantmoney pvpEnergy 10");
			run.WaitFor("currency=16 amount=10");
			OpenTheConsole(run);
			run.Input("text dialog pvp_main");
			run.WaitFor("panelId=pvp elementId=", 60);
			Thread.Sleep(5000); // the panel's show animation, before it takes a tap
			run.Input("tap 127 1042"); // play
			run.WaitFor("deathmatch found on pvp_deathmatch001", 60);
		}

		// The champion tournament from the leaderboard panel's play button on the tournament board ("Go to Tournament", enabled while
		// the tournament's champion mission is scheduled and active): the panel (tournamentconfig.csv's row named by the event's tag)
		// opens on its champion; its jewel tab's claim, with the champion's level-5 jewel in the bag (the console's grant), trades
		// the jewel for the row's rewards, which the tournament reward dialog shows.
		[Fact]
		public void TheChampionTournament_FromTheLeaderboard_ClaimsItsJewelReward()
		{
			using (var run = HostRun.ToTheConsole(out _, "arena_event"))
			{
				run.Input("text inv debuggrant attribute_shard_champion_grunt_s_5");
				run.WaitFor("item=attribute_shard_champion_grunt_s_5 quantity=1");
				ToTheTournament(run);
				run.Input("tap 360 133"); // the jewel tab
				Thread.Sleep(2000);
				run.Input("tap 127 975"); // claim
				run.WaitFor("jewelQuality=0 jewels=attribute_shard_champion_grunt_s_5 rewards=sword_good,potion", 30);
				run.WaitForAny("turnIns=1,0,0,0,0");
				Thread.Sleep(5000); // the reward dialog
				Assert.Empty(run.Errors);
			}
		}

		// A champion's play in the champion tournament (reached as above, after the first dungeon): the tournament's schedule gives the player its meta event
		// energy, which the champion's Normal play costs; its mission (a bounty of subType tournament) is activated and the client
		// goes to the champion's map, where the grunt's kill completes its quest; back in the town its claim gives its reward and
		// unlocks the Heroic difficulty.
		[Fact]
		public void AChampionsPlay_CostsMetaEventEnergy_AndIsClaimedAfterItsMap()
		{
			using (var run = HostRun.ToWelcomeScreen(specialEvent: "arena_event"))
			{
				// A map changes from the UI once the first dungeon is done (RxUI.CanUIChangeMap): the dungeon first.
				run.PlayToTheDungeon();
				QuestTests.Fight(run);
				run.WaitForAny("maps unlocked, completed b01m001");
				AccountTests.TapUntil(run, "tap 360 1120", "<- 20030 message (9 bytes) mapName=b01mhub");
				run.WaitFor("GameState = rendering", 90);
				ToTheTournament(run);
				AccountTests.TapUntil(run, "tap 127 692", "operation=4 missionId=champion_grunt_easy slot=9"); // Normal's play
				run.WaitForAny("missionId=champion_grunt_easy slot=9 result=0");
				run.WaitForAny("metaEventEnergy 0 of 10");
				run.WaitFor("GameState = rendering", 90);
				QuestTests.Fight(run);
				run.WaitForAny("slot=9 missionId=champion_grunt_easy state=3", 20);
				int rendered = run.Lines("GameState = rendering").Count;
				CombatTests.TapUntilMore(run, "tap 360 1120", "<- 20030 message (9 bytes) mapName=b01mhub");
				CombatTests.WaitForMore(run, "GameState = rendering", rendered);
				// Back in the town the mission info dialogs of the missions waiting for their claim (the champion's among them).
				for (int i = 0; i < 15 && run.Lines("operation=1 missionId=champion_grunt_easy slot=9").Count == 0; i++, Thread.Sleep(4000))
					run.Input("tap 360 857"); // a mission info dialog's Complete
				WaitForMore(run, "missionId=champion_grunt_easy slot=9 result=0", 1, 30); // the play's, then the claim's
				run.WaitForAny("item=lockbox_champion_grunt_easy quantity=1"); // the claim's reward: Normal's lockbox
				// The claim, recorded as the champion_grunt_easy_complete the panel reads, unlocks Heroic: its play, with the meta
				// event energy spent, offers energy.
				run.WaitForAny("champion_grunt_easy_complete");
				ToTheTournament(run);
				AccountTests.TapUntil(run, "tap 127 825", "panelId=buyMetaEventEnergy");
				Assert.Empty(run.Errors);
			}
		}

		// The event energies regenerate on the player's clock: a fresh player enters the town with no arena or PvP energy (their
		// clocks started), the console's time offset moves the clock past ten regeneration intervals, and on entering the dungeon
		// (the console's map panel) they are full again; the arena panel's play there spends the arena energy on a match.
		[Fact]
		public void TheEventEnergies_RegenerateWithTheClock_AndAnArenaMatchSpendsIt()
		{
			using (var run = HostRun.ToTheConsole(out _, "arena_event"))
			{
				run.WaitForAny("arenaEnergy 0 of 10, pvpEnergy 0 of 10, metaEventEnergy 10 of 10, one more every 10 min (entering b01mhub)");
				run.Input("text debugtimeoffset 100");
				run.WaitFor("timeOffsetInMinutes=100");
				run.Input("text dialog map");
				run.WaitFor("panelId=mappanel", 60);
				Thread.Sleep(3000); // the panel's show animation
				run.Input("tap 360 533"); // the dungeon's flag
				Thread.Sleep(2000);
				run.Input("tap 567 1167"); // its banner
				run.WaitFor("arenaEnergy 10 of 10, pvpEnergy 10 of 10, metaEventEnergy 10 of 10, one more every 10 min (entering b01m001)", 60);
				run.WaitFor("GameState = rendering", 90);
				int focus = run.Lines("GotFocus").Count;
				for (int i = 0; i < 10 && run.Lines("GotFocus").Count == focus; i++, Thread.Sleep(3000))
					run.Input("tap 270 763"); // the console, open over the map change: closed, then opened (above the dungeon's action bar)
				run.Input("text dialog arena");
				run.WaitFor("panelId=arena elementId= vendorId=hub_arenamaster", 60);
				Thread.Sleep(5000); // the panel's show animation, before it takes a tap
				run.Input("tap 127 942"); // play
				run.WaitFor("arenaEnergy 0 of 10, pvpEnergy 10 of 10, metaEventEnergy 10 of 10, one more every 10 min (an arena match's play)", 60);
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>From the town, the HUD's leaderboard button, the tournament's board and its "Go to Tournament": the champion tournament.</summary>
		static void ToTheTournament(HostRun run)
		{
			int boards = run.Lines("panelId=combinedLeaderboard_leaderboard.arena").Count;
			for (int i = 0; i < 10 && run.Lines("panelId=combinedLeaderboard_leaderboard.arena").Count == boards; i++)
			{
				run.Input("tap 270 423"); // the HUD's leaderboard button
				for (int wait = 0; wait < 16 && run.Lines("panelId=combinedLeaderboard_leaderboard.arena").Count == boards; wait++)
					Thread.Sleep(500); // a second tap would close the panel that is loading
				}
				Thread.Sleep(3000); // the panel's show animation
				run.Input("tap 127 258"); // the board dropdown
				Thread.Sleep(2000);
				run.Input("tap 140 497"); // its third board: the tournament's
				run.WaitFor("panelId=combinedLeaderboard_leaderboard.tournament");
				Thread.Sleep(2000);
				run.Input("tap 127 1125"); // Go to Tournament
				run.WaitFor("panelId=champion_tournament elementId=", 60);
				Thread.Sleep(5000); // the panel's show animation
		}

		static void OpenTheConsole(HostRun run)
		{
			int focus = run.Lines("GotFocus").Count;
			for (int i = 0; i < 10 && run.Lines("GotFocus").Count == focus; i++, Thread.Sleep(3000))
				run.Input("tap 270 863"); // the console, closed by the command, opened again
		}

		static void PlayAMatch(HostRun run, string result, string reward)
		{
			OpenTheConsole(run);
			int matches = run.Lines("the match starts").Count, claims = run.Lines("operation=1 missionId=arena_event slot=7").Count;
			run.Input("text dialog arena");
			run.WaitFor("panelId=arena elementId= vendorId=hub_arenamaster", 60);
			Thread.Sleep(5000); // the panel's show animation, before it takes a tap
			run.Input("tap 127 942"); // play: the mission activated (operation=4), the match found on the arena map
			WaitForMore(run, "the match starts", matches, 150);
			Thread.Sleep(3000); // the match-ready dialog's hide
			for (int i = 0; i < 10 && run.Lines("targetActorId=100 scoreValue=100").Count == matches; i++)
			{
				run.Input("tap 610 1230"); // the action bar's skill
				Thread.Sleep(500);
				run.Input("tap 384 1055"); // the arena's monster
				Thread.Sleep(4000);
			}
			run.WaitForAny(result, 30); // the kill scored for the hero ends the match
			Thread.Sleep(5000); // the level complete dialog's show animation
			int towns = run.Lines("next map b01mhub").Count;
			for (int i = 0; i < 10 && run.Lines("next map b01mhub").Count == towns; i++)
			{
				run.Input("tap 360 1120"); // the level complete dialog's close, then the score panel's continue: back to the town
				Thread.Sleep(3000);
			}
			// The level complete dialog's close showed the match's score panel, whose continue left for the town.
			run.WaitForAny("match_results_3d.bjson");
			// The arena reward dialog of the mission waiting for its claim (its layout loaded for the first), and its rewards.
			run.WaitForAny("arena_complete_panel_3d.bjson", 90);
			run.WaitForAny(reward, 30);
			Thread.Sleep(5000); // its show animation
			for (int i = 0; i < 8 && run.Lines("operation=1 missionId=arena_event slot=7").Count == claims; i++, Thread.Sleep(4000))
				run.Input("tap 360 1050"); // its collect button claims the mission, which is offered again
			WaitForMore(run, "operation=1 missionId=arena_event slot=7", claims, 30);
		}

		static void WaitForMore(HostRun run, string text, int count, int seconds)
		{
			for (int i = 0; i < seconds * 2 && run.Lines(text).Count <= count; i++)
				Thread.Sleep(500);
			Assert.True(run.Lines(text).Count > count, "no new \"" + text + "\" in the log");
		}
	}
}
