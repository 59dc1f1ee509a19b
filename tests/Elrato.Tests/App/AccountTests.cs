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
				run.WaitForAny("binary/localization/fr/strings.bcsv"); // the server's line may come before the app's
				run.WaitForAny("RxLocalizationManager.OnLocaleAssetsLoaded");
				Assert.Empty(run.Errors);
			}
		}

		// In the town the achievements panel's Google Play button tries the Play Games sign-in, which the device (no Google
		// Play services) refuses.
		[Fact]
		public void ThePlayGamesSignIn_IsRefused()
		{
			using (HostRun run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitForAny("RxTextInputProxy", 60);
				TapUntil(run, "tap 623 350", "achievements_3d.bjson");
				TapUntil(run, "tap 110 1007", "Google Play Services - Connection Failed - ConnectionResult{statusCode=SERVICE_MISSING");
				Assert.Empty(run.Errors);
			}
		}

		// In the town the hero's party portrait offers "edit info": the update-avatar dialog renames the hero on the
		// platform and sends the avatar to the game server. A second device then asks for the same name: the platform
		// refuses it and the dialog reports the failure.
		[Fact]
		public void UpdateAvatarDialog_RenamesTheHero_AndASecondDeviceIsRefusedTheName()
		{
			using (HostRun first = HostRun.ToWelcomeScreen())
			{
				Rename(first, "Alice");
				first.WaitForAny("set to \"Alice\"");
				first.WaitForAny("avatarId=knight");
				using (HostRun second = HostRun.WithoutServers())
				{
					second.WaitFor("welcome_screen_ready", 90);
					Rename(second, "Alice");
					second.WaitForAny("server: [platform] screen name \"Alice\" refused: another player has it");
					second.WaitForAny("Failed to update screen name {\"error\":\"screen name taken\"}");
					Assert.Empty(second.Errors);
				}
				Assert.Empty(first.Errors);
			}
		}

		/// <summary>From the welcome screen: Play, the party portrait's menu, "edit info", the name typed, update.</summary>
		static void Rename(HostRun run, string name)
		{
			run.Input("tap 420 980");
			run.WaitFor("GameState = rendering", 60);
			run.WaitFor("RxTextInputProxy", 60);
			// The portrait's menu and the dialog log nothing as they open: the name field's focus shows the dialog is up.
			for (int i = 0; run.Lines("GotFocus").Count == 0; i++)
			{
				Assert.True(i < 5, "no update-avatar dialog");
				run.Input("tap 713 333"); // the hero's party portrait: its menu
				Thread.Sleep(2000);
				run.Input("tap 550 313"); // the menu's "edit info"
				Thread.Sleep(2000);
				run.Input("tap 210 430"); // the dialog's name field
				Thread.Sleep(1000);
			}
			run.Input("text " + name);
			run.WaitFor("OnEditorAction");
			run.Input("tap 577 998"); // update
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
		// is back, its button reconnects (a warm refresh: gameLaunch again, then the game server's login) into the game.
		// A server that comes back in maintenance (its canvas reports mobileMaintenance) gets the maintenance dialog.
		[Fact]
		public void ServerStopsAndStartsAgain_TheClientReconnectsAndLogsInAgain_ThenComesBackInMaintenance()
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
				run.WaitFor("on map selected: b01mhub");
				run.WaitFor("GameState = rendering", 60);
				run.StopServers();
				run.WaitFor("Host: dialog \"Error\"", 60);
				run.StartServers(maintenance: true);
				run.Input("tap 360 740");
				run.WaitFor("Client Alert: client_error_message_mobile_canvas_failed {\"serverAddress\":\"127.0.0.1\",\"serverPort\":9001,\"telemetryReason\":\"mobile_maintenance\"}");
				Assert.DoesNotContain(run.Errors, line => line.Contains("[EXCEPTION]") || line.Contains("Unhandled exception"));
			}
		}

		// A server started with a status message: in the town the message's banner (RxServerStatusMessageDialog) shows;
		// the settings bar's notification button hides it and shows it again. The HUD's network status display
		// (RxNetworkStatusDisplay) follows the game server's pongs: a local server answers at once, so its first reading is good.
		[Fact]
		public void StatusMessage_TheBannerShowsInTheTown_AndTheNotificationButtonTogglesIt()
		{
			using (HostRun run = HostRun.ToWelcomeScreen(statusMessage: "Servers restart at noon"))
			{
				run.Input("tap 420 980");
				run.WaitFor("RxServerStatusMessageDialog: shown", 90);
				Assert.Contains(run.Lines("serverStatusMessage={\"type\":\"message\",\"message\":\"Servers restart at noon\"}"), line => line.StartsWith("server: "));
				run.WaitForAny("RxNetworkStatusDisplay: state 1 (1 good, 2 unstable, 3 poor)", 30);
				run.WaitForAny("RxTextInputProxy", 60);
				// The settings bar's notification button, right of the chat window's expand button.
				TapUntil(run, "tap 714 60", "RxServerStatusMessageDialog: hidden");
				run.Input("tap 714 60");
				run.WaitFor("RxServerStatusMessageDialog: shown");
				Assert.Empty(run.Errors);
			}
		}
	}
}
