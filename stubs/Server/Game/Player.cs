// Stands in for the game server: the state it keeps of each player for the run, in memory, by the gukey the player
// logs in with (so a reconnect finds it again). Each job's file adds what its replies need (partial class).
using System.Collections.Concurrent;

namespace Server.Game
{
	public sealed partial class Player
	{
		private static readonly ConcurrentDictionary<string, Player> s_players = new ConcurrentDictionary<string, Player>();

		public readonly string Gukey;
		/// <summary>The map the player's hero is on ("none" before Play).</summary>
		public string Map = "none";

		private Player(string gukey)
		{
			Gukey = gukey;
		}

		/// <summary>The player logging in under gukey: the one of an earlier login of the run, or a fresh one (also after "resetcharacter").</summary>
		public static Player Get(string gukey)
		{
			Player player = s_players.GetOrAdd(gukey ?? string.Empty, key => new Player(key));
			return player.ResetAtLogin ? s_players[player.Gukey] = new Player(player.Gukey) : player;
		}
	}
}
