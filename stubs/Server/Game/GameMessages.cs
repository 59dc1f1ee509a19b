// Stands in for the game server (TCP side): the game's messages this server reads and writes, with the fields in
// the order the client's message classes (008_game/src/game/messages/**) write them in ToBinary and read them in
// FromBinary. Ids are the classes' messageId constants.
using System.Collections.Generic;

namespace Server.Game
{
	public static class GameMessages
	{
		// Client to server.
		public const int Connect = 3;                      // RxLogin_ConnectMessage: connectData
		public const int HangUp = 5;                       // RxLogin_HangUpMessage: no payload, fixed size
		public const int LoginPlayer = 27190;              // RxLogin_LoginPlayerMessage
		public const int JoinRequest = 55726;              // RxLogin_JoinRequest: sessionId
		public const int GameDataRequest = 37943;          // RxGameData_RequestMessage: name, nameSpace
		public const int MapSelected = 55034;              // RxSimulation_MapSelected: mapName, mapExtra
		public const int Ping = 12796;                     // RxSimulation_Ping: pingId u16, fixed size
		public const int SetLocale = 8011;                 // RxLocalization_SetLocale: localeName
		public const int RequestLogLevel = 3649;           // RxLog_RequestLogLevel: level u8, fixed size
		public const int RequestPlayerState = 53141;       // RxRequestPlayerStateMessage: playerIndex int8, fixed size
		public const int MapLoaded = 1247;                 // RxSimulation_MapLoaded: no payload, fixed size

		// Server to client.
		public const int LoginStatus = 15669;              // RxLogin_LoginStatusMessage
		public const int JoinResponse = 32617;             // RxSimulation_JoinResponse
		public const int GameDataUpdate = 51740;           // RxGameData_UpdateMessage
		public const int MapSelectedResponse = 25224;      // RxSimulation_MapSelectedResponse
		public const int Pong = 36161;                     // RxSimulation_Pong
		public const int PlayerState = 64356;              // RxPlayerStateMessage
		public const int PlayerClassStatus = 21344;        // RxSimulation_PlayerClassStatus
		public const int InventoryUpdate = 23993;          // RxInventory_InventoryUpdateMessage
		public const int CreateActor = 21980;              // RxSimulation_CreateActorMessage
		/// <summary>RxSimulation_ActorType of a player's hero.</summary>
		public const uint ActorTypeHero = 5;

		/// <summary>RxPlatform_PlayerClassConstants.PLAYER_CLASS_KNIGHT and RxInventory_Type.knightEquipment.</summary>
		public const uint ClassKnight = 0;
		public const uint InventoryKnightEquipment = 2;
		/// <summary>Slots of an equipment inventory (RxEquipmentInventory's capacity); an empty slot is net id 0.</summary>
		public const int EquipmentSlots = 61;

		/// <summary>RxLogin_LoginStatus.STATUS_LOGIN_SUCCEEDED.</summary>
		public const uint StatusLoginSucceeded = 1;

		private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>
		{
			{ Connect, "RxLogin_ConnectMessage" },
			{ HangUp, "RxLogin_HangUpMessage" },
			{ LoginPlayer, "RxLogin_LoginPlayerMessage" },
			{ JoinRequest, "RxLogin_JoinRequest" },
			{ GameDataRequest, "RxGameData_RequestMessage" },
			{ MapSelected, "RxSimulation_MapSelected" },
			{ Ping, "RxSimulation_Ping" },
			{ SetLocale, "RxLocalization_SetLocale" },
			{ RequestLogLevel, "RxLog_RequestLogLevel" },
			{ LoginStatus, "RxLogin_LoginStatusMessage" },
			{ JoinResponse, "RxSimulation_JoinResponse" },
			{ GameDataUpdate, "RxGameData_UpdateMessage" },
			{ MapSelectedResponse, "RxSimulation_MapSelectedResponse" },
			{ Pong, "RxSimulation_Pong" },
			{ PlayerState, "RxPlayerStateMessage" },
			{ PlayerClassStatus, "RxSimulation_PlayerClassStatus" },
			{ InventoryUpdate, "RxInventory_InventoryUpdateMessage" },
			{ RequestPlayerState, "RxRequestPlayerStateMessage" },
			{ MapLoaded, "RxSimulation_MapLoaded" },
			{ CreateActor, "RxSimulation_CreateActorMessage" },
			// Other messages the client sends while it loads; this server reads past them.
			{ 4288, "RxSimulation_PlayerInputMessage" },
			{ 4323, "RxInventory_ItemRequest" },
			{ 16520, "RxSimulation_ClientStatus" },
			{ 24825, "RxProgression_NotifyWelcomeScreenReady" },
			{ 59929, "RxTelemetry_BootPerformance" },
		};

		public static string Name(int id)
		{
			string name;
			return s_names.TryGetValue(id, out name) ? name : "message";
		}

		/// <summary>RxLogin_LoginStatusMessage: statusCode uintv, statusString, then flags u8.</summary>
		public static byte[] WriteLoginStatus(uint statusCode, string statusString, uint flags)
		{
			var w = new WireWriter();
			w.WriteUintv(statusCode);
			w.WriteString(statusString);
			w.WriteUInt8(flags);
			return w.ToArray();
		}

		/// <summary>RxSimulation_JoinResponse: playerIndex int8 (fixed size 1).</summary>
		public static byte[] WriteJoinResponse(int playerIndex)
		{
			var w = new WireWriter();
			w.WriteInt8(playerIndex);
			return w.ToArray();
		}

		/// <summary>RxGameData_UpdateMessage: nameSpace, data, name (in that order on the wire).</summary>
		public static byte[] WriteGameDataUpdate(string nameSpace, string name, string data)
		{
			var w = new WireWriter();
			w.WriteString(nameSpace);
			w.WriteString(data);
			w.WriteString(name);
			return w.ToArray();
		}

		/// <summary>RxSimulation_MapSelectedResponse: flags u8, mapName, mapReason.</summary>
		public static byte[] WriteMapSelectedResponse(uint flags, string mapName, string mapReason)
		{
			var w = new WireWriter();
			w.WriteUInt8(flags);
			w.WriteString(mapName);
			w.WriteString(mapReason);
			return w.ToArray();
		}

		/// <summary>RxPlayerStateMessage: additionalExperience int32, playerIndex int8, experience int32 (fixed size 9).</summary>
		public static byte[] WritePlayerState(int playerIndex, int experience, int additionalExperience)
		{
			var w = new WireWriter();
			w.WriteInt32(additionalExperience);
			w.WriteInt8(playerIndex);
			w.WriteInt32(experience);
			return w.ToArray();
		}

		/// <summary>RxInventory_InventoryUpdateMessage: playerIndex int8, inventoryType uintv, inventory uintv[].</summary>
		public static byte[] WriteInventoryUpdate(int playerIndex, uint inventoryType, uint[] inventory)
		{
			var w = new WireWriter();
			w.WriteInt8(playerIndex);
			w.WriteUintv(inventoryType);
			w.WriteUintv((uint)inventory.Length);
			foreach (uint v in inventory) w.WriteUintv(v);
			return w.ToArray();
		}

		/// <summary>RxSimulation_CreateActorMessage for a player's hero standing at (x, y), in the client's field order.
		/// No owner or target (-1), no lifetime, overrides, idle path or quests.</summary>
		public static byte[] WriteCreateHero(int actorId, int playerIndex, string playerGukey, string spawner, double health,
			int level, int spawnNode)
		{
			var w = new WireWriter();
			w.WriteFloat(0);              // entityX
			w.WriteUintv(0);              // animationOverrides
			w.WriteString(string.Empty);  // abilityName
			w.WriteString(string.Empty);  // entityItem
			w.WriteInt32(0);              // dead
			w.WriteInt32(0);              // faction
			w.WriteUintv(ActorTypeHero);  // actorType
			w.WriteDouble(health);        // health
			w.WriteGukey(playerGukey);    // playerGukey
			w.WriteString(spawner);       // entitySpawner
			w.WriteFloat(0);              // maxLifetime
			w.WriteUintv(0);              // triggeredQuests
			w.WriteInt32(spawnNode);      // entityNode1
			w.WriteString(string.Empty);  // entityId
			w.WriteString(string.Empty);  // className
			w.WriteInt32(-1);             // targetId
			w.WriteUintv(0);              // spawnerOverrides
			w.WriteFloat(0);              // entityY
			w.WriteFloat(0);              // entityAngle
			w.WriteFloat(0);              // lifetimeRemaining
			w.WriteInt32(0);              // xpIncrementLevel
			w.WriteUInt8(0);              // noHealthBarOverride
			w.WriteFloat(0);              // entitySpeed
			w.WriteInt32(actorId);        // actorId
			w.WriteUInt8(0);              // healthBarOverride
			w.WriteUintv(0);              // team
			w.WriteInt32(0);              // spawnedSeqAbilityId
			w.WriteUintv(0);              // idlePath
			w.WriteInt8(playerIndex);     // playerIndex
			w.WriteDouble(health);        // healthMax
			w.WriteUInt8(0);              // clickable
			w.WriteInt32(-1);             // ownerId
			w.WriteInt32(spawnNode);      // spawnNode
			w.WriteUInt8(0);              // isInteractiveOverride
			w.WriteInt32(spawnNode);      // entityNode0
			w.WriteInt32(level);          // level
			return w.ToArray();
		}

		/// <summary>RxSimulation_Pong: pingId u16 (fixed size 2).</summary>
		public static byte[] WritePong(uint pingId)
		{
			var w = new WireWriter();
			w.WriteUInt16(pingId);
			return w.ToArray();
		}
	}

	/// <summary>RxLogin_LoginPlayerMessage as the client writes it: network, authToken, failedLoginServer, userName,
	/// then the RxLogin_ClientInfo array (uintv count, each entry's fields in its ToBinary order).</summary>
	public sealed class LoginPlayer
	{
		public string network;
		public string authToken;
		public string failedLoginServer;
		public string userName;
		public readonly List<ClientInfo> clientInfo = new List<ClientInfo>();

		public static LoginPlayer Read(WireReader r)
		{
			var m = new LoginPlayer();
			m.network = r.ReadString();
			m.authToken = r.ReadString();
			m.failedLoginServer = r.ReadString();
			m.userName = r.ReadString();
			uint n = r.ReadUintv();
			for (uint i = 0; i < n; i++) m.clientInfo.Add(ClientInfo.Read(r));
			return m;
		}
	}

	/// <summary>RxLogin_ClientInfo, fields in the order of its ToBinary.</summary>
	public sealed class ClientInfo
	{
		public string flashVersion, systemLanguage, device, browserVersion, browserName, target, graphicsDriverType,
			packageChannel, landingUrl, os, socialNetwork, socialNetworkUserId, testGroups, flashType;
		public int cdnBandwidthMaxKbps, cdnBandwidthMinKbps, screenHeight, screenWidth, cdnBandwidthAvgKbps, cdnBandwidthNumSamples;

		public static ClientInfo Read(WireReader r)
		{
			var c = new ClientInfo();
			c.flashVersion = r.ReadString();
			c.systemLanguage = r.ReadString();
			c.cdnBandwidthMaxKbps = r.ReadInt32();
			c.cdnBandwidthMinKbps = r.ReadInt32();
			c.device = r.ReadString();
			c.browserVersion = r.ReadString();
			c.browserName = r.ReadString();
			c.screenHeight = r.ReadInt32();
			c.screenWidth = r.ReadInt32();
			c.target = r.ReadString();
			c.graphicsDriverType = r.ReadString();
			c.packageChannel = r.ReadString();
			c.landingUrl = r.ReadString();
			c.cdnBandwidthAvgKbps = r.ReadInt32();
			c.os = r.ReadString();
			c.socialNetwork = r.ReadString();
			c.cdnBandwidthNumSamples = r.ReadInt32();
			c.socialNetworkUserId = r.ReadString();
			c.testGroups = r.ReadString();
			c.flashType = r.ReadString();
			return c;
		}
	}
}
