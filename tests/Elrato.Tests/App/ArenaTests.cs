using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class ArenaTests
	{
		// The leaderboards through the app: with the arena event running (its schedule names the arena leaderboard), the
		// HUD's leaderboard button opens the combined leaderboard panel on that board; the client asks the server for the
		// top page and the player's place, answered from the stand-in's players (the hero, with no arena score yet), and
		// the panel's rewards button opens the board's rewards (leaderboardrewards.csv's row of the event).
		[Fact]
		public void TheArenaLeaderboard_ListsThePlayersAndItsRewards()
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
				Assert.Empty(run.Errors);
			}
		}

		// The arena panel through the console's "dialog arena" (the code's way to it while no arena mission is active): with
		// the arena event on, the panel opens (arenaconfiguration.csv's row of the event tagged arenaActive), asks for the
		// arena board for its mini leaderboard, and its play button, with no arena energy for a match, offers energy.
		[Fact]
		public void TheArenaPanel_OffersEnergyWhenThereIsNoneForAMatch()
		{
			using (var run = HostRun.ToTheConsole(out _, "arena_event"))
			{
				run.Input("text dialog arena");
				run.WaitFor("panelId=arena elementId= vendorId=hub_arenamaster", 60);
				run.WaitForAny("leaderboard=weeklyPlayerArenaSum type=0 offset=0 entries=");
				Thread.Sleep(5000); // the panel's show animation, before it takes a tap
				run.Input("tap 127 1042"); // play
				run.WaitFor("panelId=buyArenaEnergy");
				Assert.Empty(run.Errors);
			}
		}

		// An arena match through the arena panel (the console's way to it, as above; the console's arena chest first shows the
		// active arena mission's chest) with the energy for a match: the play button activates the arena event's mission and
		// finds a match on the arena map, where the match-ready dialog waits for the server's start; the opponent the server
		// makes comes in, the hero kills the arena's monster with its skill (the kill scored for the hero), which ends the
		// match the hero wins, and back in the town the arena reward dialog shows the winner's reward and claims the mission.
		[Fact]
		public void AnArenaMatchThatTheHeroWins_IsScoredAndRewarded()
		{
			using (var run = HostRun.ToTheConsole(out _, "arena_event"))
			{
				run.Input("text store grantmoney arenaEnergy 10");
				run.WaitFor("currency=2 amount=10");
				int focus = run.Lines("GotFocus").Count;
				for (int i = 0; i < 10 && run.Lines("GotFocus").Count == focus; i++, Thread.Sleep(3000))
					run.Input("tap 270 863"); // the console, closed by the command, opened again
				run.Input("text dialog arenachest"); // the active arena mission's chest, in preview
				run.WaitFor("arena_chest_open_3d.bjson", 60);
				Thread.Sleep(3000);
				run.Input("tap 360 1050"); // its close
				Thread.Sleep(2000);
				focus = run.Lines("GotFocus").Count;
				for (int i = 0; i < 10 && run.Lines("GotFocus").Count == focus; i++, Thread.Sleep(3000))
					run.Input("tap 270 863");
				run.Input("text dialog arena");
				run.WaitFor("panelId=arena elementId= vendorId=hub_arenamaster", 60);
				Thread.Sleep(5000); // the panel's show animation, before it takes a tap
				run.Input("tap 127 1042"); // play
				run.WaitForAny("operation=4 missionId=arena_event slot=7", 60);
				run.WaitForAny("arena match found on arena001");
				run.WaitForAny("arena_match_ready_3d.bjson", 90);
				run.WaitForAny("the match starts", 60);
				run.WaitForAny("the opponent: playerGukey=");
				Thread.Sleep(3000); // the match-ready dialog's hide
				for (int i = 0; i < 10 && run.Lines("scoreValue=100").Count == 0; i++)
				{
					run.Input("tap 610 1230"); // the action bar's skill
					Thread.Sleep(500);
					run.Input("tap 384 1055"); // the arena's monster
					Thread.Sleep(4000);
				}
				run.WaitForAny("actorId=1 targetActorId=100 scoreValue=100"); // the kill scored for the hero
				run.WaitForAny("numberOfCrowns=1 (the match won)");
				run.WaitForAny("slot=7 missionId=arena_event state=3");
				Thread.Sleep(5000); // the level complete dialog's show animation
				int towns = run.Lines("next map b01mhub").Count;
				for (int i = 0; i < 10 && run.Lines("next map b01mhub").Count == towns; i++)
				{
					run.Input("tap 360 1120"); // the level complete dialog's close: back to the town
					Thread.Sleep(3000);
				}
				run.WaitForAny("arena_complete_panel_3d.bjson", 90); // the arena reward dialog of the mission waiting for its claim
				run.WaitForAny("item=lockbox_arena_winner");
				Thread.Sleep(5000); // its show animation
				run.Input("tap 360 1050"); // its collect button claims the mission
				run.WaitForAny("operation=1 missionId=arena_event slot=7", 30);
				Assert.Empty(run.Errors);
			}
		}
	}
}
