// Stands in for the game server (TCP side), the one the client's game.network.RxTransactionServer connects to at
// server_host:server_port. Only what the boot to the first screen asks: the login (RxLogin_ConnectMessage and
// RxLogin_LoginPlayerMessage, answered by a successful RxLogin_LoginStatusMessage), the join (RxLogin_JoinRequest,
// answered by RxSimulation_JoinResponse with player index 0), game-data requests for the server-hosted tables
// (answered by an RxGameData_UpdateMessage with the row of Quests.Row, or none), the map selection (answered by
// RxSimulation_MapSelectedResponse with map "none", the welcome mode), the player-state request (answered
// with a fresh player's state: experience, class status and an empty equipment inventory), the map-loaded
// notice (answered by the creation of the player's hero) and pings (answered by a pong). Every other
// message is read past and answered with nothing. Each frame received and sent is logged to the console.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Server.Game
{
	public sealed class GameServer
	{
		private readonly TcpListener m_listener;
		private readonly Action<string> m_log;
		private readonly System.Collections.Concurrent.ConcurrentDictionary<TcpClient, bool> m_clients = new System.Collections.Concurrent.ConcurrentDictionary<TcpClient, bool>();

		private GameServer(TcpListener listener, Action<string> log)
		{
			m_listener = listener;
			m_log = text => log("[game] " + text);
		}

		/// <summary>The port the server listens on.</summary>
		public int Port
		{
			get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
		}

		/// <summary>Listens on address:port (port 0 takes a free one) and accepts clients on a background task.</summary>
		public static GameServer Start(IPAddress address, int port, Action<string> log)
		{
			var listener = new TcpListener(address, port);
			listener.Start();
			var server = new GameServer(listener, log);
			server.m_log("listening on " + listener.LocalEndpoint);
			Task.Run(server.AcceptLoop);
			return server;
		}

		/// <summary>Stops listening and closes the connections, as the server's end does.</summary>
		public void Stop()
		{
			m_listener.Stop();
			foreach (TcpClient client in m_clients.Keys)
				client.Dispose();
		}

		private async Task AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await m_listener.AcceptTcpClientAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return; // stopped
				}
				m_clients[client] = true;
				_ = Task.Run(() =>
				{
					new GameSession(client, m_log).Run();
					m_clients.TryRemove(client, out _);
				});
			}
		}
	}

	/// <summary>One client connection.</summary>
	internal sealed partial class GameSession
	{
		private readonly TcpClient m_client;
		private readonly NetworkStream m_stream;
		private readonly string m_peer;
		private readonly Action<string> m_log;
		private string m_playerGukey;
		/// <summary>The state of the player logged in on this connection.</summary>
		public Player Player;
		private const int PlayerIndex = 0; // the index the join gives the player (one player per connection)

		public GameSession(TcpClient client, Action<string> log)
		{
			m_client = client;
			m_log = log;
			m_client.NoDelay = true;
			m_stream = client.GetStream();
			m_peer = client.Client.RemoteEndPoint.ToString();
		}

		public void Run()
		{
			m_log("connection from " + m_peer);
			try
			{
				int id;
				byte[] payload;
				while (Wire.ReadFrame(m_stream, out id, out payload))
				{
					// One message at a time, also with what a job sends later on its own (a building's upgrade finishing).
					lock (m_stream)
						if (!Handle(id, payload)) break;
				}
				m_log("connection from " + m_peer + " closed");
			}
			catch (Exception e) when (e is IOException || e is InvalidDataException || e is ObjectDisposedException)
			{
				m_log("connection from " + m_peer + " ended: " + e.Message);
			}
			finally
			{
				m_client.Dispose();
			}
		}

		/// <summary>Reads one message and answers it; false ends the connection.</summary>
		private bool Handle(int id, byte[] payload)
		{
			var r = new WireReader(payload);
			string received = "<- " + id + " " + GameMessages.Name(id) + " (" + payload.Length + " bytes)";
			switch (id)
			{
				case GameMessages.Connect:
					m_log(received + " connectData=\"" + r.ReadString() + "\"");
					return true;

				case GameMessages.LoginPlayer:
				{
					LoginPlayer login = LoginPlayer.Read(r);
					string info = "";
					if (login.clientInfo.Count > 0)
					{
						ClientInfo c = login.clientInfo[0];
						info = " target=" + c.target + " os=\"" + c.os + "\" device=\"" + c.device + "\" language=" + c.systemLanguage;
					}
					m_log(received + " network=" + login.network + " userName=" + login.userName + info);
					m_playerGukey = login.userName;
					Player = Player.Get(m_playerGukey);
					uint flags = m_playerGukey == DebugAccount ? 128u : 0u; // 128: the debug panel and the full command console
					Send(GameMessages.LoginStatus, GameMessages.WriteLoginStatus(GameMessages.StatusLoginSucceeded, string.Empty, flags),
						"statusCode=1 (succeeded) flags=" + flags);
					return true;
				}

				case GameMessages.JoinRequest:
					m_log(received + " sessionId=\"" + r.ReadString() + "\"");
					Send(GameMessages.JoinResponse, GameMessages.WriteJoinResponse(PlayerIndex), "playerIndex=" + PlayerIndex);
					SendLocalNotifications();
					return true;

				case GameMessages.GameDataRequest:
				{
					string name = r.ReadString();
					string nameSpace = r.ReadString();
					m_log(received + " nameSpace=" + nameSpace + " name=\"" + name + "\"");
					string data = Quests.Row(nameSpace, name);
					Send(GameMessages.GameDataUpdate, GameMessages.WriteGameDataUpdate(nameSpace, name, data),
						"nameSpace=" + nameSpace + " name=\"" + name + "\" data=" + (data.Length > 0 ? data : "\"\" (no row)"));
					return true;
				}

				case GameMessages.MapSelected:
				{
					string mapName = r.ReadString();
					string mapExtra = r.ReadString();
					m_log(received + " mapName=" + mapName + " mapExtra=" + mapExtra);
					string selected = SelectMap(mapExtra);
					Send(GameMessages.MapSelectedResponse, GameMessages.WriteMapSelectedResponse(0, selected, string.Empty),
						"mapName=" + selected + " mapReason=\"\" flags=0");
					return true;
				}

				case GameMessages.Ping:
				{
					uint pingId = r.ReadUInt16();
					m_log(received + " pingId=" + pingId);
					Send(GameMessages.Pong, GameMessages.WritePong(pingId), "pingId=" + pingId);
					return true;
				}

				case GameMessages.RequestPlayerState:
				{
					// A level-1 knight with no experience, titles or items, and the promotions the player bought (Promotion.cs).
					int playerIndex = r.ReadInt8();
					m_log(received + " playerIndex=" + playerIndex);
					Send(GameMessages.PlayerState, GameMessages.WritePlayerState(playerIndex, 0, 0),
						"playerIndex=" + playerIndex + " experience=0 additionalExperience=0");
					SendClassStatus(playerIndex);
					Send(GameMessages.InventoryUpdate, GameMessages.WriteInventoryUpdate(playerIndex, GameMessages.InventoryKnightEquipment,
						new uint[GameMessages.EquipmentSlots]), "playerIndex=" + playerIndex + " inventoryType=knightEquipment inventory=61 empty slots");
					return true;
				}

				case GameMessages.MapLoaded:
				{
					// The player's hero enters the (welcome) map: a level-1 hero at node 0.
					m_log(received);
					Send(GameMessages.CreateActor, GameMessages.WriteCreateHero(1, PlayerIndex, m_playerGukey, "Hero", 100, 1, 0),
						"actorId=1 actorType=hero playerIndex=" + PlayerIndex + " playerGukey=" + m_playerGukey + " spawner=Hero");
					SendMapsUnlocked();
					HeroEntered?.Invoke(this);
					return true;
				}

				case GameMessages.SetLocale:
					m_log(received + " localeName=" + r.ReadString());
					return true;

				case GameMessages.RequestLogLevel:
					m_log(received + " level=" + r.ReadUInt8());
					return true;

				case GameMessages.HangUp:
					m_log(received);
					return false;

				default:
					Func<GameSession, byte[], string> handler;
					m_log(received + (s_handlers.TryGetValue(id, out handler) ? " " + handler(this, payload) : ""));
					return true;
			}
		}

		private void Send(int id, byte[] payload, string fields)
		{
			byte[] frame = Wire.Frame(id, payload);
			m_stream.Write(frame, 0, frame.Length);
			m_log("-> " + id + " " + GameMessages.Name(id) + " (" + payload.Length + " bytes) " + fields);
		}
	}
}
