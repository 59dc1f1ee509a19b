using Xunit;

namespace Elrato.Tests.App
{
	public class QuestTests
	{
		// Entering the town, the hero gets the stand-in's quest (its row from the server-hosted quest table) and the
		// mission slot that holds it, and the client takes both in with no error.
		[Fact]
		public void Play_GivesTheQuestAndItsMission()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("server: [game] -> 47676 message (20 bytes) questId=visit_dungeon state=1 (in progress)", 60);
				run.WaitForAny("server: [game] -> 6028 message (21 bytes) slot=0 missionId=unlock_shop state=2");
				run.WaitForAny("nameSpace=mission name=\"unlock_shop\" data={");
				run.WaitForAny("GameState = rendering", 60);
				Assert.Empty(run.Errors);
			}
		}
	}
}
