using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class AccountTests
	{
		// The options panel (the welcome screen's settings bar) lists the languages the canvas offers; choosing French
		// loads the French strings from the content host and hands them to the screens.
		[Fact]
		public void ChoosingFrenchInTheOptions_LoadsTheFrenchStrings()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			{
				// The welcome screen fades its content and settings bar in, the panel then lays its parts out: each tap is
				// repeated until the log shows what it opens.
				TapUntil(run, "tap 662 58", "RxOptionsDialog: shown");
				TapUntil(run, "tap 193 223", "RxOptionsDialog: language list open");
				run.Input("tap 360 370");
				run.WaitFor("set locale fr");
				run.WaitFor("binary/localization/fr/strings.bcsv");
				run.WaitFor("RxLocalizationManager.OnLocaleAssetsLoaded");
				Assert.Empty(run.Errors);
			}
		}

		internal static void TapUntil(HostRun run, string tap, string logLine)
		{
			for (int i = 0; run.Lines(logLine).Count == 0; i++)
			{
				Assert.True(i < 10, "no \"" + logLine + "\" after " + tap);
				run.Input(tap);
				for (int wait = 0; wait < 10 && run.Lines(logLine).Count == 0; wait++)
					Thread.Sleep(300);
			}
		}

		// With no server on the machine the boot's gameLaunch fails three times, logs the device out (no account is
		// current yet) and shows the native "Unavailable" dialog, with no uncaught error; once the server is up, its
		// button starts the app over, which boots to the welcome screen.
		[Fact]
		public void NoServer_GameLaunchFailsAndLogsOut_ThenTheDialogStartsTheAppOver()
		{
			using (HostRun run = HostRun.WithoutServers())
			{
				run.WaitFor("Canvas: Logging out due to gameLaunch failures", 60);
				run.WaitFor("Host: dialog \"Unavailable\"");
				run.StartServers();
				run.Input("tap 360 740");
				run.WaitFor("set refresh");
				run.WaitFor("welcome_screen_ready", 90);
				Assert.DoesNotContain(run.Errors, line => line.Contains("[EXCEPTION]") || line.Contains("Unhandled exception"));
			}
		}

		// When the game server goes away the client reports the disconnect in the native error dialog; once the server
		// is back, its button reconnects (a warm refresh: gameLaunch again, then the game server's login).
		[Fact]
		public void ServerStopsAndStartsAgain_TheClientReconnectsAndLogsInAgain()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			{
				run.StopServers();
				run.WaitFor("Login error: client_error_message_disconnected");
				run.WaitForAny("Host: dialog \"Error\": Connection error.");
				run.StartServers();
				run.Input("tap 360 740");
				run.WaitFor("Canvas: calling gameLaunch from RxMaster.WarmRefresh");
				run.WaitFor("login succeeded");
				run.WaitFor("on map selected: none");
				Assert.DoesNotContain(run.Errors, line => line.Contains("[EXCEPTION]") || line.Contains("Unhandled exception"));
			}
		}

		// A server that comes back in maintenance (its canvas reports mobileMaintenance) gets the maintenance dialog.
		[Fact]
		public void ServerComesBackInMaintenance_TheMaintenanceDialogShows()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			{
				run.StopServers();
				run.WaitForAny("Host: dialog \"Error\"");
				run.StartServers(maintenance: true);
				run.Input("tap 360 740");
				run.WaitFor("Client Alert: client_error_message_mobile_canvas_failed {\"serverAddress\":\"127.0.0.1\",\"serverPort\":9001,\"telemetryReason\":\"mobile_maintenance\"}");
			}
		}
	}
}
