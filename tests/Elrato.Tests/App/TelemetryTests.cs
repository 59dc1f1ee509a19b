using Xunit;

namespace Elrato.Tests.App
{
	public class TelemetryTests
	{
		// On its way to the welcome screen the game reports its funnel steps to the telemetry collector (over HTTP) and
		// its boot performance to the game server (game telemetry, over its connection), with the values measured.
		[Fact]
		public void FunnelAndGameTelemetry_ReachTheCollectors()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.WaitForAny("\"funnel_step\":\"game_load_01_mobile_open_app\"");
				string boot = run.WaitForAny("RxTelemetry_BootPerformance");
				Assert.Matches("bootTime=[0-9.]+ loadedBytes=[1-9][0-9]* cacheBytes=0 ", boot);
				Assert.Empty(run.Errors);
			}
		}
	}
}
