using System.Net.Http;
using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class PartyTests
	{
		// With Bob a friend (as in FriendsTests) and played by the game server in the hero's town, the friends panel's row
		// menu invites him to a party: he accepts, both are sent the party's key, and the client joins the party's chat room.
		[Fact]
		public void InvitingAFriendFromTheFriendsPanel_MakesAPartyOfTwo()
		{
			const string Bob = "b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0";
			using (HostRun run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				FriendsTests.Post(platform, "rapiGame/rumPlayer/update/" + Bob, "screenName", "Bob");
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("RxTextInputProxy", 60);
				AccountTests.TapUntil(run, "tap 447 423", "friends_3d.bjson");
				AccountTests.TapUntil(run, "tap 262 953", "add_friend_dialog_3d.bjson");
				AccountTests.TapUntil(run, "tap 310 607", "GotFocus");
				run.Input("text Bob");
				run.WaitFor("OnEditorAction");
				run.Input("tap 310 810"); // confirm
				string invite = run.WaitForAny("[platform] friends invite ", 30);
				string hero = invite.Substring(invite.IndexOf("friends invite ") + 15, 32);
				FriendsTests.Post(platform, "v2/player/" + Bob + "/friends/invite/accept", "fromPlayer", hero);
				run.WaitForAny("Player Join - rumPlayerKey: " + Bob + ", playerIndex: 1", 30);
				run.WaitForAny("numFriends=1", 30);
				Thread.Sleep(6000); // the add-friend dialog's success text fades, unlocking its controls
				run.Input("tap 618 407"); // the add-friend dialog's close
				Thread.Sleep(3000);
				run.Input("tap 445 500"); // Bob's row: its menu
				Thread.Sleep(3000);
				run.Input("tap 633 290"); // invite to party
				run.WaitForAny("kind=normal", 30);
				string joined = run.WaitForAny("Player Join - rumPlayerKey: " + Bob + ", playerIndex: 1, townKey: , partyKey: party-", 30);
				run.WaitForAny("Successfully joined chat room " + joined.Substring(joined.IndexOf("party-")) + ", roomId: party", 30);
				Assert.Empty(run.Errors);
			}
		}
	}
}
