using Xunit;

namespace Elrato.Tests.App
{
	public class AccountTests
	{
		// With no server on the machine the boot's gameLaunch fails three times, logs the device out (no account is
		// current yet) and shows the native "Unavailable" dialog, with no uncaught error.
		[Fact]
		public void NoServer_GameLaunchFailsThreeTimes_LogsOutAndShowsTheUnavailableDialog()
		{
			using (HostRun run = HostRun.WithoutServers())
			{
				run.WaitFor("Canvas: Logging out due to gameLaunch failures", 60);
				run.WaitFor("Host: dialog \"Unavailable\"");
				Assert.DoesNotContain(run.Errors, line => line.Contains("[EXCEPTION]") || line.Contains("Unhandled exception"));
			}
		}

		// When the game server goes away the client reports the disconnect in the native error dialog.
		[Fact]
		public void ServerStops_TheDisconnectShowsTheErrorDialog()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			{
				run.StopServers();
				run.WaitFor("Login error: client_error_message_disconnected");
				run.WaitForAny("Host: dialog \"Error\": Connection error.");
				Assert.DoesNotContain(run.Errors, line => line.Contains("[EXCEPTION]") || line.Contains("Unhandled exception"));
			}
		}
	}
}
