using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class FriendsTests
	{
		// In the town the HUD's friends button opens the friends panel, its add-friend button the add-friend dialog: the
		// screen name typed there is looked up on the game server and the friend request goes to that player on the
		// platform. Once the other player (an account the platform holds, named as its device would name it) accepts, the
		// hero's friend list holds one friend; the row's menu removes the friend again.
		[Fact]
		public void AddingAFriendByScreenName_SendsTheRequest_AndTheAcceptedFriendIsListed_ThenRemoved()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				BefriendBob(run, platform);
				Thread.Sleep(3000); // the dialog's controls unlock once its success text has faded (1.7 s)
				run.Input("tap 618 407"); // the add-friend dialog's close
				for (int i = 0; run.Lines("friends/friendship").Count == 0; i++)
				{
					Assert.True(i < 5, "the row's menu removed no friend");
					Thread.Sleep(3000);
					run.Input("tap 445 500"); // Bob's row opens its menu
					Thread.Sleep(3000);
					run.Input("tap 633 560"); // remove friend
				}
				run.WaitForAny("numFriends=0", 30);
				Assert.Empty(run.Errors);
			}
		}

		// The friends panel's invite button (on by the launch parameter invite_friends_enabled) opens the refer-a-friend
		// panel, whose invite button opens the invite-friends dialog (ShowInviteFriendsPanel: by email, the device holding
		// no Facebook account): the address typed there goes to the platform as a game invite.
		[Fact]
		public void InvitingAFriend_ByEmail_FromTheFriendsPanel()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("RxTextInputProxy", 60);
				AccountTests.TapUntil(run, "tap 447 423", "friends_3d.bjson");
				AccountTests.TapUntil(run, "tap 560 953", "referralList");
				Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 360 873", "invite_friend_email_3d.bjson");
				AccountTests.TapUntil(run, "tap 310 607", "GotFocus");
				run.Input("text bob@example.com");
				run.WaitFor("OnEditorAction");
				run.Input("tap 310 810"); // confirm
				run.WaitForAny("[platform] invite to the game by email for bob@example.com", 30);
				run.WaitForAny("OnEmailGameInviteResponse success: True status: 200", 30);
				run.WaitForAny("I/Adjust: trackEvent xxt8pb"); // the invite goes to the ad trackers (friendinvite)
				Assert.Empty(run.Errors);
			}
		}

		internal const string Bob = "b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0";

		/// <summary>From the welcome screen, Play, then the friends panel's add-friend dialog sends Bob (a player the platform
		/// holds) a friend request, which he accepts: the hero's friend list holds him. Returns the hero's key.</summary>
		internal static string BefriendBob(HostRun run, HttpClient platform)
		{
			Post(platform, "rapiGame/rumPlayer/update/" + Bob, "screenName", "Bob");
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
			Assert.Contains(" / " + Bob + ": done", invite);
			run.WaitForAny("friends of " + hero + " changed");
			Post(platform, "v2/player/" + Bob + "/friends/invite/accept", "fromPlayer", hero);
			run.WaitForAny("numFriends=1", 30);
			return hero;
		}

		internal static void Post(HttpClient platform, string resource, string name, string value)
		{
			var form = new FormUrlEncodedContent(new Dictionary<string, string> { { name, value } });
			Assert.True(platform.PostAsync("http://127.0.0.1/platform/" + resource, form).Result.IsSuccessStatusCode);
		}
	}
}
