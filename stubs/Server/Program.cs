// Stands in for the game's servers, run on this machine and reached at 127.0.0.1 only: the content host (CDN), the
// canvas, the deployment page, the platform, the telemetry and log collectors over HTTP on ports 8080 and 80 (Http/, Cdn/),
// and the game server over TCP on port 9001 (Game/). The app's package_info.xml points the client here.
//
//   Server [--cdn <folder>] [--http-port <port>] [--public-port <port>] [--game-port <port>] [--client-version <version>] [--maintenance] [--debug-account <gukey>] [--special-event forge_event] [--guild-raids]
//
// --debug-account: the player (gukey) granted the debug panel and command console at login (none by default).
// --guild-raids: the game server offers guild raids (the guild panel's raids tab).
// --cdn: the plain content files (default: 007_ANE/Assets/cdn of the repository holding the working folder or the
// program). --maintenance: the canvas reports the game in maintenance. Runs until stopped (Ctrl+C or SIGTERM). Writes "Server: ready"
// once every port listens; everything the client asks is logged on standard output.
using System;
using System.IO;
using System.Net;
using System.Threading;
using Server.Cdn;
using Server.Http;

namespace Server
{
	public static class Program
	{
		private static readonly object s_consoleLock = new object();

		public static int Main(string[] args)
		{
			var settings = new Settings();
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--cdn": settings.ContentFolder = value; i++; break;
					case "--http-port": settings.HttpPort = int.Parse(value); i++; break;
					case "--public-port": settings.PublicPort = int.Parse(value); i++; break;
					case "--game-port": settings.GamePort = int.Parse(value); i++; break;
					case "--client-version": settings.ClientVersion = value; i++; break;
					case "--maintenance": settings.Maintenance = true; break;
					case "--debug-account": settings.DebugAccount = value; i++; break;
					case "--special-event": settings.SpecialEvent = value; i++; break;
					case "--status-message": settings.StatusMessage = value; i++; break;
					case "--guild-raids": settings.GuildRaids = true; break;
					default:
						Console.Error.WriteLine("usage: Server [--cdn <folder>] [--http-port <port>] [--public-port <port>] [--game-port <port>] [--client-version <version>] [--maintenance] [--debug-account <gukey>] [--special-event forge_event] [--status-message <text>] [--guild-raids]");
						return 2;
				}
			}
			if (settings.ContentFolder == null)
			{
				settings.ContentFolder = FindContentFolder();
			}

			Action stopServers = Start(settings);

			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.Wait();
			stopServers();
			return 0;
		}

		/// <summary>
		/// Builds the content host from settings.ContentFolder and starts every server of settings; returns once they
		/// all listen, with the action that stops them.
		/// </summary>
		public static Action Start(Settings settings)
		{
			CdnContent content = CdnContent.Build(settings.ContentFolder, Log);
			Game.Tables.Folder = settings.ContentFolder;
			Game.GameSession.DebugAccount = settings.DebugAccount;
			Game.GameSession.SpecialEvent = settings.SpecialEvent;
			Game.GameSession.StatusMessage = settings.StatusMessage;
			Game.GameSession.GuildRaids = settings.GuildRaids;
			Log("Server: content " + settings.ContentFolder + ": " + content.FileCount + " files in " + content.FolderCount + " folders, main.mf " + content.MainManifestHash);

			var accounts = new Accounts();
			Game.GameSession.Accounts = accounts;
			var contentHost = new ContentHost(content, Log);
			var canvas = new Canvas(settings, accounts, () => content.MainManifestHash, Log);
			var platform = new Platform(accounts, Log);
			var sinks = new Sinks(Log);
			HttpServer http = HttpServer.Start(settings.Host, new[] { settings.PublicPort, settings.HttpPort }, request =>
			{
				switch (request.Segments[0])
				{
					case "cdn": return contentHost.Answer(request);
					case "canvas": return canvas.Launch(request);
					case "master_war":
						return request.Path == "/master_war/deployment.jsp" ? canvas.Deployment(request) : Reply.NotFound(request.Path);
					case "platform": return platform.Answer(request);
					case "telemetry": return sinks.Telemetry(request);
					case "loggly": return sinks.Log(request);
					default:
						Log("[http] " + request.Method + " " + request.Path + ": no such service");
						return Reply.NotFound(request.Path);
				}
			}, Log);
			Game.GameServer game = Game.GameServer.Start(IPAddress.Parse(settings.Host), settings.GamePort, Log);
			Log("Server: ready (http " + settings.BaseUrl + ", game " + settings.Host + ":" + game.Port + ")");

			return () =>
			{
				http.Stop();
				game.Stop();
				Log("Server: stopped");
			};
		}

		/// <summary>Every line the servers log, as they log it (a test in the same process reads what they did).</summary>
		public static event Action<string> Logged;

		private static void Log(string line)
		{
			lock (s_consoleLock)
			{
				Console.Out.WriteLine(line);
				Console.Out.Flush();
			}
			Logged?.Invoke(line);
		}

		/// <summary>007_ANE/Assets/cdn of the first folder up from the working folder, then from the program, holding it.</summary>
		private static string FindContentFolder()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
				{
					string candidate = Path.Combine(folder.FullName, "007_ANE", "Assets", "cdn");
					if (Directory.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "007_ANE", "Assets", "cdn");
		}
	}
}
