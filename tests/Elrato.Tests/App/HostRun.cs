using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	/// <summary>
	/// The app run as the README runs it: stubs/Host in a process of its own, with the device's input lines written to
	/// its standard input and its log read from its standard output; the game's servers (stubs/Server) in this process,
	/// so that a test reads what they logged and the state they keep (Server.Game.Player).
	/// </summary>
	sealed class HostRun : IDisposable
	{
		readonly Process m_host;
		Action m_stopServers;
		readonly string m_storage;
		bool m_ownStorage;
		readonly List<string> m_log = new List<string>();
		readonly Action<string> m_serverLine;
		/// <summary>The log's length at the last input, while no wait has come since (else -1).</summary>
		int m_inputFrom = -1;

		HostRun(string storage, long frames, bool servers = true, string specialEvent = null, string cdn = null, string debugAccount = null, string statusMessage = null, bool guildRaids = false)
		{
			string bin = AppContext.BaseDirectory;
			m_ownStorage = storage == null;
			m_storage = storage ?? Path.Combine(Path.GetTempPath(), "elrato-run-" + Guid.NewGuid().ToString("N"));
			m_serverLine = line => Add("server: " + line);
			Server.Program.Logged += m_serverLine;
			if (servers)
				StartServers(specialEvent: specialEvent, cdn: cdn, debugAccount: debugAccount, statusMessage: statusMessage, guildRaids: guildRaids);
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			start.ArgumentList.Add(Path.Combine(bin, "Host.dll"));
			if (frames > 0)
				start.ArgumentList.Add(frames.ToString());
			start.Environment["PLAYSCRIPT_APP_DIR"] = Path.Combine(bin, "assets");
			start.Environment["PLAYSCRIPT_STORAGE"] = m_storage;
			m_host = Process.Start(start);
			m_host.OutputDataReceived += (sender, e) => { if (e.Data != null) Add(e.Data); };
			m_host.ErrorDataReceived += (sender, e) => { if (e.Data != null) Add(e.Data); };
			m_host.BeginOutputReadLine();
			m_host.BeginErrorReadLine();
		}

		/// <summary>
		/// Starts the servers and the app, and waits until the welcome screen is ready for the user. The app keeps its
		/// files in storage (a fresh folder if null), and is left after frames (0: it runs until the end of the test); the
		/// content host serves cdn (null: the app's own cdn folder); the game server grants debugAccount (a gukey) the
		/// console and sends statusMessage as its server status message.
		/// </summary>
		public static HostRun ToWelcomeScreen(string storage = null, long frames = 0, string specialEvent = null, string cdn = null, string debugAccount = null, string statusMessage = null, bool guildRaids = false)
		{
			var run = new HostRun(storage, frames, true, specialEvent, cdn, debugAccount, statusMessage, guildRaids);
			run.WaitFor("welcome_screen_ready", 90);
			return run;
		}

		/// <summary>
		/// From the welcome screen, Play into the town, then the map travel to the dungeon b01m001 as the README's row
		/// runs it: the HUD's achievements button, the go-to button of the achievement enter_dungeon (the map panel), the
		/// dungeon's flag and the map info panel's normal banner; returns once the dungeon renders.
		/// </summary>
		public void PlayToTheDungeon()
		{
			Input("tap 420 980");
			WaitFor("firstLoad=true", 90);
			ToTheDungeon();
		}

		/// <summary>From the town, the map travel to the dungeon of PlayToTheDungeon (or to the map of another flag of the map panel).</summary>
		public void ToTheDungeon(string map = "b01m001", string flagTap = "tap 360 533")
		{
			AccountTests.TapUntil(this, "tap 623 350", "panelId=achievements");
			// The go-to button takes taps once the panel's cells are laid out: tapped until the map panel opens.
			for (int i = 0; i < 10 && Lines("panelId=mappanel").Count == 0; i++)
			{
				Input("tap 667 650");
				Thread.Sleep(2000);
			}
			WaitForAny("panelId=mappanel");
			Thread.Sleep(3000);
			Input(flagTap);
			Thread.Sleep(2000);
			Input("tap 567 1167");
			WaitFor("loading map: " + map, 30);
			WaitFor("GameState = rendering", 60);
		}

		/// <summary>
		/// From a fresh start, the debug account's way to the console in the town, as the README's console row runs it: a
		/// first start gives the player's gukey (its login's userName) and is left; the second, with the server granting
		/// that gukey the console (--debug-account), turns Show Debug on in the options, plays into the town and opens the
		/// HUD's console. The run returned keeps the storage of both until it is disposed.
		/// </summary>
		public static HostRun ToTheConsole(out string gukey, string specialEvent = null, Action<HostRun> inTown = null)
		{
			string storage = Path.Combine(Path.GetTempPath(), "elrato-run-" + Guid.NewGuid().ToString("N"));
			// The first run is left as the user leaves it (at its frame count), so the next one starts clean.
			using (var first = ToWelcomeScreen(storage, 1800))
			{
				string login = first.WaitForAny("userName=");
				gukey = login.Substring(login.IndexOf("userName=") + 9).Split(' ')[0];
				first.WaitFor("MainActivity OnDestroy", 60);
			}
			var run = ToWelcomeScreen(storage, specialEvent: specialEvent, debugAccount: gukey);
			run.m_ownStorage = true;
			run.WaitForAny("flags=128");
			AccountTests.TapUntil(run, "tap 662 58", "RxOptionsDialog: shown");
			// The panel lays its parts out before its Show Debug box takes the tap (no log line tells).
			Thread.Sleep(5000);
			run.Input("tap 410 730");
			Thread.Sleep(1000);
			run.Input("back");
			AccountTests.TapUntil(run, "tap 420 980", "mapName=b01mhub");
			run.WaitFor("GameState = rendering", 90);
			inTown?.Invoke(run);
			// The HUD fades its buttons in: the console button is tapped until the console's input has the focus.
			AccountTests.TapUntil(run, "tap 270 863", "GotFocus");
			return run;
		}

		/// <summary>Starts the app with no server running on this machine.</summary>
		public static HostRun WithoutServers()
		{
			return new HostRun(null, 0, false);
		}

		/// <summary>Starts the game's servers (again), as the README starts stubs/Server.</summary>
		public void StartServers(bool maintenance = false, string specialEvent = null, string cdn = null, string debugAccount = null, string statusMessage = null, bool guildRaids = false)
		{
			m_stopServers = Server.Program.Start(new Server.Http.Settings { ContentFolder = cdn ?? Path.Combine(AppContext.BaseDirectory, "assets", "cdn"), Maintenance = maintenance, SpecialEvent = specialEvent, DebugAccount = debugAccount, StatusMessage = statusMessage, GuildRaids = guildRaids });
		}

		/// <summary>Stops the game's servers, as stopping stubs/Server does.</summary>
		public void StopServers()
		{
			m_stopServers();
			m_stopServers = null;
		}

		void Add(string line)
		{
			lock (m_log)
			{
				m_log.Add(line);
				Monitor.PulseAll(m_log);
			}
		}

		/// <summary>One line of device input (shared/JOBS.md: tap, drag, back, text).</summary>
		public void Input(string line)
		{
			lock (m_log)
				m_inputFrom = m_log.Count;
			m_host.StandardInput.WriteLine(line);
			m_host.StandardInput.Flush();
		}

		/// <summary>
		/// Waits for the first line from now on that holds text (from the last input on, when no wait came since: a line the
		/// input gave at once is not missed); fails with the log's end if none comes in time.
		/// </summary>
		public string WaitFor(string text, int seconds = 30)
		{
			int from;
			lock (m_log)
				from = m_inputFrom >= 0 ? m_inputFrom : m_log.Count;
			return WaitFor(text, seconds, from);
		}

		/// <summary>Waits for the first line of the whole log that holds text.</summary>
		public string WaitForAny(string text, int seconds = 30)
		{
			return WaitFor(text, seconds, 0);
		}

		string WaitFor(string text, int seconds, int from)
		{
			var clock = Stopwatch.StartNew();
			lock (m_log)
			{
				m_inputFrom = -1;
				while (true)
				{
					for (int i = from; i < m_log.Count; i++)
						if (m_log[i].Contains(text))
							return m_log[i];
					from = m_log.Count;
					TimeSpan left = TimeSpan.FromSeconds(seconds) - clock.Elapsed;
					if (left <= TimeSpan.Zero || m_host.HasExited)
						Assert.Fail("no \"" + text + "\" in the log within " + seconds + " s; it ends with:\n" + string.Join("\n", m_log.Skip(Math.Max(0, m_log.Count - 40))));
					Monitor.Wait(m_log, left < TimeSpan.FromMilliseconds(500) ? left : TimeSpan.FromMilliseconds(500));
				}
			}
		}

		/// <summary>The lines of the log so far that hold text.</summary>
		public List<string> Lines(string text)
		{
			lock (m_log)
				return m_log.Where(line => line.Contains(text)).ToList();
		}

		/// <summary>The lines of the log so far that report an error.</summary>
		public List<string> Errors
		{
			get
			{
				lock (m_log)
					return m_log.Where(line => line.Contains("[ERROR]") || line.Contains("[EXCEPTION]") || line.Contains("[TERMINATED]") || line.Contains("Unhandled exception")).ToList();
			}
		}

		public void Dispose()
		{
			try
			{
				if (!m_host.HasExited)
					m_host.Kill(true);
				m_host.WaitForExit();
			}
			finally
			{
				Server.Program.Logged -= m_serverLine;
				m_stopServers?.Invoke();
				if (m_ownStorage)
				{
					try { Directory.Delete(m_storage, true); }
					catch (IOException) { }
					catch (UnauthorizedAccessException) { }
				}
			}
		}
	}
}
