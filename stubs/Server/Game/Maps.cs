// Stands in for the game server: the maps. Which maps the player has unlocked (every row of levels.csv), where Play
// and the map panel send the hero (RxProgression_SetMapName: "default" is the town; the client is sent to this same
// server again, RxProgression_NextServer "default", and there selects the map), and the map each selection answers.
// A map whose level the hero has completed (Combat.cs: its last monster dead) is sent completed from then on.
using System.Collections.Generic;
using System.Net;
using game.messages.progression;
using game.messages.simulation;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The maps whose level the hero has completed (RxQuest_LevelComplete).</summary>
		public readonly HashSet<string> CompletedMaps = new HashSet<string>();
	}

	internal sealed partial class GameSession
	{
		/// <summary>The map the "default" map name stands for: the town.</summary>
		public const string Town = "b01mhub";

		/// <summary>Sends the client on to this same server (RxProgression_NextServer), where it loads the player's map.</summary>
		private void SendNextServer(string text)
		{
			Send(new RxProgression_NextServer { server = "default", port = (uint)((IPEndPoint)m_client.Client.LocalEndPoint).Port }, "server=default (this one), " + text);
		}
		/// <summary>The actor id the player's hero is created with, and the wire's "no node".</summary>
		public const int HeroActorId = 1;
		public const uint NoNode = RxSimulation_ActorStateMessage.INVALID_NODE;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterMaps()
		{
			On<RxProgression_SetMapName>((session, request) =>
			{
				session.Player.Map = request.mapName == "default" ? Town : request.mapName;
				session.SendNextServer("next map " + session.Player.Map);
				return "mapName=" + request.mapName + " portalName=" + request.portalName;
			});
			// A touch on the ground (no actor) sends the hero there: it runs to the node.
			On<RxSimulation_PlayerInputMessage>((session, request) =>
			{
				if (request.buttonName == RxSimulation_PlayerInputMessage.BUTTON_RUN && request.node != NoNode)
					session.Send(new RxSimulation_ActorStateMessage { actorId = HeroActorId, action = RxSimulation_ActorStateAction.runEvent, node0 = request.node,
						node1 = NoNode, inputSequenceNumber = request.inputId, allowMovement = 1, level = 1, speed = 1, simTime = 0 },
						"actorId=" + HeroActorId + " runEvent node=" + request.node);
				return "button=" + request.buttonName + " actorId=" + request.actorId + " node=" + request.node + " inputId=" + request.inputId;
			});
		}

		/// <summary>The map a selection answers: the welcome mode ("none") for the first map of a session, else the player's map
		/// (the town before the player has one: a reconnect's "refresh" brings the client back into the game).</summary>
		private string SelectMap(string mapExtra)
		{
			if (mapExtra == "first")
				Player.Map = "none";
			else if (Player.Map == "none")
				Player.Map = Town;
			return Player.Map;
		}

		/// <summary>Every map of levels.csv, unlocked, and completed once its level is (the client's csv rows count from 1: row 0 is the header).</summary>
		private void SendMapsUnlocked()
		{
			var message = new RxProgression_MapsUnlockedMessage();
			var levels = Tables.Rows("levels.csv");
			for (int row = 1; row <= levels.Count; row++)
				message.mapState.push(new RxProgression_MapState { csvRow = (uint)row, flags = RxProgression_MapState.STATE_UNLOCKED
					| (Player.CompletedMaps.Contains(levels[row - 1]["identifier"]) ? RxProgression_MapState.STATE_COMPLETED : 0) });
			Send(message, levels.Count + " maps unlocked" + (Player.CompletedMaps.Count > 0 ? ", completed " + string.Join(",", Player.CompletedMaps) : ""));
		}
	}
}
