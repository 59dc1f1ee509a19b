using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class TelemetryTests
	{
		// On its way to the welcome screen the game reports its funnel steps to the telemetry collector (over HTTP) and
		// its boot performance to the game server (game telemetry, over its connection), with the values measured.
		// The options' report-bug button opens the report-bug panel (RxBugPanel); the summary and the description typed on
		// the soft keyboard, a type picked and submit post the report through RxJiraClient. Its address is the launch
		// parameters the code hides (jl ...), which no stand-in gives, so the post goes to the bare path and fails.
		[Fact]
		public void FunnelAndGameTelemetry_ReachTheCollectors_AndTheReportBugPanelPostsTheTypedReport()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.WaitForAny("\"funnel_step\":\"game_load_01_mobile_open_app\"");
				Assert.Matches("bootTime=[0-9.]+ loadedBytes=[1-9][0-9]* cacheBytes=0 ", run.WaitForAny("RxTelemetry_BootPerformance"));
				run.Input("tap 662 58"); // options
				run.WaitFor("RxOptionsDialog: shown");
				Thread.Sleep(1000);
				run.Input("tap 93 1207"); // report bug
				Thread.Sleep(4000);
				run.Input("tap 210 190"); // the summary
				run.WaitFor("GotFocus");
				run.Input("text The door will not open");
				run.WaitFor("Lost Focus");
				run.Input("tap 210 373"); // the description
				run.WaitFor("GotFocus");
				run.Input("text I tapped the door twice");
				run.WaitFor("Lost Focus");
				run.Input("tap 210 623"); // the type's list
				Thread.Sleep(1500);
				run.Input("tap 360 770"); // Crash
				Thread.Sleep(1500);
				run.Input("tap 443 1173"); // submit
				run.WaitFor("Jira Bug submission failed");
				Assert.Equal(new[] { "D/elrato: [ERROR] RxHTTPRequest: I/O Error {\"request\":\"/rest/api/2/issue/\"}" }, run.Errors);
			}
		}

		// On a device below the recommended Android version (clientvars.xml recommendedAndroidOS above the device's 19),
		// RxClientError reports it at the boot in its native dialog; "Don't Show Again" saves the setting, and the next
		// start on the same storage shows no warning.
		[Fact]
		public void ClientErrorWarning_DontShowAgainHolds()
		{
			string cdn = Path.Combine(Path.GetTempPath(), "elrato-cdn-" + Guid.NewGuid().ToString("N"));
			string storage = cdn + "-storage";
			try
			{
				foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "assets", "cdn"), "*", SearchOption.AllDirectories))
				{
					string copy = Path.Combine(cdn, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "assets", "cdn"), file));
					Directory.CreateDirectory(Path.GetDirectoryName(copy));
					File.Copy(file, copy);
				}
				string vars = Path.Combine(cdn, "clientvars.xml");
				File.WriteAllText(vars, File.ReadAllText(vars).Replace("recommendedAndroidOS=\"19\"", "recommendedAndroidOS=\"21\""));
				using (var run = HostRun.ToWelcomeScreen(storage, 0, null, cdn))
				{
					Assert.Contains("[\"OK\" at 210 740, \"Don't Show Again\" at 510 740]", run.WaitForAny("Host: dialog \"Android Version Not Recommended\""));
					run.Input("tap 510 740");
					run.WaitForAny("Host: input tap 510 740");
					Thread.Sleep(2000);
					Assert.Empty(run.Errors);
				}
				using (var run = HostRun.ToWelcomeScreen(storage, 0, null, cdn))
					Assert.Empty(run.Lines("android_os_not_recommended"));
			}
			finally
			{
				Directory.Delete(cdn, true);
				Directory.Delete(storage, true);
			}
		}
	}
}
