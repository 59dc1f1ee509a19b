using Xunit;

namespace Elrato.Tests.App
{
	public class ChatTests
	{
		// Entering the town: the game-server stand-in tells the client the hero joined the town (RxParty_PlayerJoined
		// with its townKey), and the client joins that town's chat room on stubs/jabber.
		[Fact]
		public void Play_JoinsTheTownChatRoom()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("townKey=town-b01mhub", 60);
				run.WaitFor("RxChatRoom: Successfully joined chat room town-b01mhub, roomId: town", 30);
				run.WaitFor("GameState = rendering", 60);
				Assert.Empty(run.Errors);
			}
		}
	}
}
