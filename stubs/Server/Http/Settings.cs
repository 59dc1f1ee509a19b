// Stands in for the deployment settings of the game's servers: where each of them is reached on this machine, and
// what the deployment serves (the client version, the server group). Given on the command line (Program.cs).
namespace Server.Http
{
	public sealed class Settings
	{
		/// <summary>The address every server listens on and the client is sent to.</summary>
		public string Host = "127.0.0.1";

		/// <summary>The HTTP port; 8080 is where the client asks deployment.jsp (fixed in its code).</summary>
		public int HttpPort = 8080;

		/// <summary>
		/// The port of the addresses the client is given (canvas, platform, CDN ...): the client checks reachability
		/// by the platform address's host name alone, so these carry no port and are served on 80 too.
		/// </summary>
		public int PublicPort = 80;

		/// <summary>The game server's TCP port (Game/GameServer).</summary>
		public int GamePort = 9001;

		/// <summary>deployment.jsp's clientVersion: the version of the client the deployment serves.</summary>
		public string ClientVersion = "1.0.0";

		/// <summary>The canvas's server.group (the client's game_version); a group holding "dev" takes any client branch.</summary>
		public string ServerGroup = "dev";

		/// <summary>The country the canvas reports for the player.</summary>
		public string Country = "US";

		/// <summary>The server region the canvas puts a player in who has chosen none.</summary>
		public string Region = "local";

		/// <summary>The server regions the canvas offers (available_regions), each served by these same servers.</summary>
		public string Regions = "local,local2";

		/// <summary>The languages the canvas offers (available_languages_list): each has its strings under cdn/localization.</summary>
		public string Languages = "en,fr,de,ru";

		/// <summary>The canvas reports mobile maintenance (mobileMaintenance): the client shows its maintenance dialog.</summary>
		public bool Maintenance;

		/// <summary>The account (gukey) the game server grants the debug and console permissions to at login; none if null.</summary>
		public string DebugAccount;

		/// <summary>The special event the game server's schedule runs (forge_event, the one it knows); none if null.</summary>
		public string SpecialEvent;

		/// <summary>The status message the game server's tuning variables carry (serverStatusMessage); none if null.</summary>
		public string StatusMessage;

		/// <summary>Whether the game server offers guild raids (its tuning variables' guildRaidsEnabled).</summary>
		public bool GuildRaids;

		/// <summary>The content folder the CDN is built from.</summary>
		public string ContentFolder;

		public string BaseUrl
		{
			get { return "http://" + Host + (PublicPort == 80 ? "" : ":" + PublicPort) + "/"; }
		}
	}
}
