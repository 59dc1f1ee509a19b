using System.Net.Http;
using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class PartyTests
	{
		const string Bob = FriendsTests.Bob;

		// With Bob a friend (as in FriendsTests) and played by the game server in the hero's town, the friends panel's row
		// menu invites him to a party: he accepts, both are sent the party's key, and the client joins the party's chat room.
		// The hero's portrait menu leaves the party: the game server ends it and sends Bob's join in no party, so his
		// portrait goes.
		[Fact]
		public void InvitingAFriendFromTheFriendsPanel_MakesAPartyOfTwo_WhichThePortraitMenuLeaves()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				ToAPartyWithBob(run, platform);
				string joined = run.WaitForAny("Player Join - rumPlayerKey: " + Bob + ", playerIndex: 1, townKey: , partyKey: party-", 30);
				run.WaitForAny("Successfully joined chat room " + joined.Substring(joined.IndexOf("party-")) + ", roomId: party", 30);
				run.Input("back"); // the friends panel
				Thread.Sleep(3000);
				run.Input("tap 713 333"); // the hero's portrait: its menu
				Thread.Sleep(3000);
				run.Input("tap 550 396"); // leave party
				Assert.EndsWith("partyKey: ", run.WaitFor("Player Join - rumPlayerKey: " + Bob, 30));
				run.WaitForAny("Local player left party");
				run.WaitForAny("left=" + Bob);
				Assert.Empty(run.Errors);
			}
		}

		// In a party the map panel's travel to the dungeon is put to the party's vote: the vote dialog opens, Bob (played)
		// accepts, and the hero travels. In the dungeon with Bob, the grunt's death completes the level and Bob (played)
		// proposes the party's return to the town: the hero's vote dialog asks, its accept answers, and the passed vote takes
		// the party to the town.
		[Fact]
		public void TravelInAParty_IsVotedOn_AndAtTheLevelsEnd_BobsVoteToReturn_IsAcceptedFromTheVoteDialog()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				ToAPartyWithBob(run, platform);
				run.WaitForAny("roomId: party", 30);
				run.Input("back"); // the friends panel
				Thread.Sleep(3000);
				run.ToTheDungeon();
				run.WaitForAny("voteParams=b01m001");
				run.WaitForAny("party_vote_dialog_3d.bjson");
				run.WaitForAny("allAccepted=1");
				run.WaitForAny("spawner=Grunt character=grunt health=100");
				QuestTests.Fight(run);
				run.WaitForAny("map=b01m001 complete", 10);
				string vote = run.WaitForAny("playerId=" + Bob + " voteId=", 30);
				string voteId = vote.Substring(vote.IndexOf("voteId=") + 7, 32);
				Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 160 425", "voteId=" + voteId + " accept=1"); // the vote dialog's accept
				run.WaitForAny("voteId=" + voteId + " allAccepted=1", 10);
				run.WaitForAny("loading map: b01mhub", 60);
				Assert.Empty(run.Errors);
			}
		}

		// The HUD's find-party pod starts matchmaking in the town: the game server matches the hero with a player it plays
		// (Bob, named on the platform, no friend), and both are sent the party's key.
		[Fact]
		public void FindParty_MatchesIntoAParty()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				FriendsTests.Post(platform, "rapiGame/rumPlayer/update/" + Bob, "screenName", "Bob");
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("RxTextInputProxy", 60);
				AccountTests.TapUntil(run, "tap 93 643", "mode=1 match=" + Bob);
				run.WaitForAny("Player Join - rumPlayerKey: " + Bob + ", playerIndex: 1, townKey: , partyKey: party-", 30);
				Assert.Empty(run.Errors);
			}
		}

		// The map b01m003 (levels.csv) recommends a party of 2: alone, its banner in the map info panel shows the
		// party-size warning, whose find-party button starts matchmaking (Bob, named on the platform, is matched).
		[Fact]
		public void AMapForAParty_WarnsTheHeroAlone_AndItsFindPartyMatches()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				FriendsTests.Post(platform, "rapiGame/rumPlayer/update/" + Bob, "screenName", "Bob");
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("RxTextInputProxy", 60);
				AccountTests.TapUntil(run, "tap 623 350", "panelId=achievements");
				for (int i = 0; i < 10 && run.Lines("panelId=mappanel").Count == 0; i++)
				{
					run.Input("tap 667 650");
					Thread.Sleep(2000);
				}
				Thread.Sleep(3000);
				run.Input("tap 360 867"); // the flag of b01m003
				Thread.Sleep(2000);
				run.Input("tap 567 1167"); // the map info panel's normal banner
				Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 160 969", "mode=1 match=" + Bob); // the warning's find party
				run.WaitForAny("Player Join - rumPlayerKey: " + Bob + ", playerIndex: 1, townKey: , partyKey: party-", 30);
				Assert.Empty(run.Errors);
			}
		}

		static void ToAPartyWithBob(HostRun run, HttpClient platform)
		{
			FriendsTests.BefriendBob(run, platform);
			run.WaitForAny("Player Join - rumPlayerKey: " + Bob + ", playerIndex: 1", 30);
			Thread.Sleep(6000); // the add-friend dialog's success text fades, unlocking its controls
			run.Input("tap 618 407"); // the add-friend dialog's close
			Thread.Sleep(3000);
			run.Input("tap 445 500"); // Bob's row: its menu
			Thread.Sleep(3000);
			run.Input("tap 633 290"); // invite to party
			run.WaitForAny("kind=normal", 30);
		}
	}
}
