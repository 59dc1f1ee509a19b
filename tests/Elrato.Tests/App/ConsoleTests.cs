using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class ConsoleTests
	{
		// The account the server names (--debug-account) logs in with the console permission; with "Show Debug" on in
		// the options, the HUD's console button opens the command console, and "addplayerexperience 25" typed there
		// sends RxSimulation_DebugAddExperience: the server adds the experience to the hero and sends it back.
		[Fact]
		public void AddPlayerExperience_TypedInTheConsole_AddsToTheHero()
		{
			string storage = Path.Combine(Path.GetTempPath(), "elrato-console-" + Guid.NewGuid().ToString("N"));
			try
			{
				string gukey;
				// The first run is left as the user leaves it (at its frame count), so the next one starts clean.
				using (var run = HostRun.ToWelcomeScreen(storage, 1800))
				{
					string login = run.WaitForAny("userName=");
					gukey = login.Substring(login.IndexOf("userName=") + 9).Split(' ')[0];
					run.WaitFor("MainActivity OnDestroy", 60);
				}
				using (var run = HostRun.ToWelcomeScreen(storage, debugAccount: gukey))
				{
					run.WaitForAny("flags=128");
					AccountTests.TapUntil(run, "tap 662 58", "RxOptionsDialog: shown");
					// The panel lays its parts out before its Show Debug box takes the tap (no log line tells).
					Thread.Sleep(5000);
					run.Input("tap 410 730");
					Thread.Sleep(1000);
					run.Input("back");
					AccountTests.TapUntil(run, "tap 420 980", "mapName=b01mhub");
					run.WaitFor("GameState = rendering", 90);
					// The HUD fades its buttons in: the console button is tapped until the console's input has the focus.
					AccountTests.TapUntil(run, "tap 270 863", "GotFocus");
					run.Input("text addplayerexperience 25");
					run.WaitFor("experienceToAdd=25", 10);
					run.WaitForAny("RxPlayerStateMessage (9 bytes) playerIndex=0 experience=25");
					Assert.Equal(25, Server.Game.Player.Get(gukey).Experience);
					Assert.Empty(run.Errors);
				}
			}
			finally
			{
				try { Directory.Delete(storage, true); }
				catch (IOException) { }
			}
		}
	}
}
