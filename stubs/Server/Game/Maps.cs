// Stands in for the game server: the maps. Which maps the player has unlocked (every row of levels.csv), where Play
// and the map panel send the hero (RxProgression_SetMapName: "default" is the town; the client is sent to this same
// server again, RxProgression_NextServer "default", and there selects the map), and the map each selection answers.
using System.Net;
using game.messages.progression;
using game.messages.simulation;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		/// <summary>The map the "default" map name stands for: the town.</summary>
		public const string Town = "b01mhub";

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterMaps()
		{
			On<RxProgression_SetMapName>((session, request) =>
			{
				session.Player.Map = request.mapName == "default" ? Town : request.mapName;
				session.Send(new RxProgression_NextServer { server = "default", port = (uint)((IPEndPoint)session.m_client.Client.LocalEndPoint).Port },
					"server=default (this one), next map " + session.Player.Map);
				return "mapName=" + request.mapName + " portalName=" + request.portalName;
			});
		}

		/// <summary>The map a selection answers: the welcome mode ("none") for the first map of a session, else the player's map.</summary>
		private string SelectMap(string mapExtra)
		{
			if (mapExtra == "first")
				Player.Map = "none";
			return Player.Map;
		}

		/// <summary>Every map of levels.csv, unlocked (the client's csv rows count from 1: row 0 is the header).</summary>
		private void SendMapsUnlocked()
		{
			var message = new RxProgression_MapsUnlockedMessage();
			var levels = Tables.Rows("levels.csv");
			for (int row = 1; row <= levels.Count; row++)
				message.mapState.push(new RxProgression_MapState { csvRow = (uint)row, flags = RxProgression_MapState.STATE_UNLOCKED });
			Send(message, levels.Count + " maps unlocked");
		}
	}
}
