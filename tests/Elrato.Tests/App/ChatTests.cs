using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class ChatTests
	{
		// Entering the town: the game-server stand-in tells the client the hero joined the town (RxParty_PlayerJoined
		// with its townKey), and the client joins that town's chat room on stubs/jabber. A line typed into the chat
		// window's input (its done key sends it) goes to the room and comes back into the window.
		[Fact]
		public void Play_JoinsTheTownChatRoom_ALineSentComesBackIntoThePanel()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("townKey=town-b01mhub", 60);
				run.WaitFor("RxChatRoom: Successfully joined chat room town-b01mhub, roomId: town", 30);
				run.WaitFor("GameState = rendering", 60);
				// The chat window opens after the map load and lays its parts out a moment later: tap its input until
				// the native text field has focus.
				for (int i = 0; run.Lines("GotFocus").Count == 0; i++)
				{
					Assert.True(i < 20, "the chat window's input takes no focus");
					run.Input("tap 250 250");
					Thread.Sleep(500);
				}
				run.Input("text hello there");
				run.WaitFor("RxChatWindow: message in town-b01mhub, shown {\"from\":", 20);
				Assert.Contains("\"message\":\"hello there\"", run.Lines("RxChatWindow: message in town-b01mhub")[0]);
				Assert.Empty(run.Errors);
			}
		}

		// A guild made (as in GuildTests), the client joins the guild's room (RxGuildManager's join, RxUI.OnGuildJoin): its
		// tab in the chat window, selected, sends a typed line to that room, and it comes back into the window.
		[Fact]
		public void TheGuildsRoom_ALineSentInItsTab_ComesBack()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true");
				AccountTests.TapUntil(run, "tap 93 423", "guildpanel_3d.bjson"); // the HUD's guild button
				Thread.Sleep(3000);
				run.Input("tap 93 998"); // the panel's create button
				Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 260 548", "GotFocus"); // the name input
				run.Input("text Chatters");
				run.WaitFor("Lost Focus");
				run.Input("tap 177 873"); // next: the emblems
				Thread.Sleep(1500);
				run.Input("tap 177 873"); // create
				string joined = run.WaitFor("roomId: guild", 30);
				string guild = joined.Substring(joined.IndexOf("chat room ") + 10, 32);
				Thread.Sleep(2000);
				run.Input("tap 593 182"); // the guild panel's close
				Thread.Sleep(2000);
				run.Input("tap 257 33"); // the chat window's guild tab
				Thread.Sleep(2000);
				run.Input("tap 250 250"); // the input
				run.WaitFor("GotFocus");
				run.Input("text hello guild");
				run.WaitFor("RxChatWindow: message in " + guild + ", shown {\"from\":", 20);
				Assert.Empty(run.Errors);
			}
		}

		// A whisper: Bob a friend (as in FriendsTests), his row's menu in the friends panel opens a private conversation
		// with him (RxChatManager keeps it by his key: no room) in the chat window, ready for typing; a typed line is
		// shown in its tab.
		[Fact]
		public void AWhisper_FromAFriendsRow_IsShownInItsTab()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			using (var platform = new System.Net.Http.HttpClient())
			{
				FriendsTests.BefriendBob(run, platform);
				Thread.Sleep(6000); // the add-friend dialog's success text fades, unlocking its controls
				run.Input("tap 618 407"); // the add-friend dialog's close
				Thread.Sleep(3000);
				run.Input("tap 445 500"); // Bob's row: its menu
				Thread.Sleep(3000);
				run.Input("tap 633 470"); // chat: the chat window's input takes the focus
				run.WaitFor("GotFocus");
				run.Input("text hi Bob");
				run.WaitFor("RxChatWindow: message in " + FriendsTests.Bob + ", shown {\"from\":", 20);
				Assert.Empty(run.Errors);
			}
		}
	}
}
