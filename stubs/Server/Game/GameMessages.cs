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

		// Server to client.
		public const int LoginStatus = 15669;              // RxLogin_LoginStatusMessage
		public const int JoinResponse = 32617;             // RxSimulation_JoinResponse
		public const int GameDataUpdate = 51740;           // RxGameData_UpdateMessage
		public const int MapSelectedResponse = 25224;      // RxSimulation_MapSelectedResponse
		public const int Pong = 36161;                     // RxSimulation_Pong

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
			// Other messages the client sends while it loads; this server reads past them.
			{ 1247, "RxSimulation_MapLoaded" },
			{ 4288, "RxSimulation_PlayerInputMessage" },
			{ 4323, "RxInventory_ItemRequest" },
			{ 16520, "RxSimulation_ClientStatus" },
			{ 24825, "RxProgression_NotifyWelcomeScreenReady" },
			{ 53141, "RxRequestPlayerStateMessage" },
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
