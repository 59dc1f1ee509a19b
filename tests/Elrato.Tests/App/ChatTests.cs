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
	}
}
