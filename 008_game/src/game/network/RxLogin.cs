using System.Runtime.CompilerServices;
using engine.core;
using engine.network;
using engine.math;
using engine.asset;
using flash.system;
using flash.display;
using flash.utils;
using _root;

using game.core;
using game.scene;
using game.network;
using game.messages.login;
using game.messages.simulation;

namespace game.network
{
	/// <summary>
	/// Handles login flow (login, join_channel) after established connection through <code>RxLauncher</code> 
	/// or <code>RxWebConnector</code>.
	/// </summary>
	public class RxLogin
	{
		private static string s_lastGoodLoginServer = null;
		
		private static RxTransactionServer	s_server;
		private static RxStateMachine       s_stateMachine;
		private static RxSimulation_MapSelected s_mapSelectedMessage;
		private static int s_playerIndex = -1;

		private static int s_lastGoodLoginPort;

		private static bool s_tryAlternatePort;
		private static int s_alternatePort;

		private static Vector<int> s_alternatePorts = Vector_fn.Vector<int>(new int[] { 843, 443 });
		
		private static bool TryAlternatePort()
		{
			// We'll only use alternate port (843) on cell networks.
			// We'll also only use alt port on T-mobile network due to buggy software
			//  for some versions of Android. Good news is they don't check the proper
			//  port 9338 either.

			if (!RxReachable.IsCell() || engine.core.RxLaunchParameters.GetString("disableAlternateLoginPort") != null)
				return false;
				
			string os = Capabilities.os;
			string mobileCarrier = "tmo"; // end with T-Mobile (instead of AT&T)
			int startIndex = os.Length - mobileCarrier.Length;
			bool tMobile = os.LastIndexOf(mobileCarrier) == startIndex;

			return tMobile;
		}
	
		public static void Initialize(RxTransactionServer server)
		{
			s_server = server;
			s_mapSelectedMessage = null;
			s_stateMachine = null;
			s_playerIndex = -1;
			s_tryAlternatePort = false;
		}

		public static void BeginLoading(bool doLogin)
		{
			s_tryAlternatePort = TryAlternatePort();

			if (s_tryAlternatePort)
			{
				int alternatePortIndex = RxRandomNumber.GetRandomIntegerInRange(0, (int)(s_alternatePorts.length - 1));
				s_alternatePort = s_alternatePorts[alternatePortIndex];
			}
			
			s_stateMachine = new RxStateMachine();
			s_stateMachine.AddState("login", (string method, double deltaTime) => { LoginState(method, deltaTime); } );
			s_stateMachine.AddState("joinGame", (string method, double deltaTime) => { JoinGameState(method, deltaTime); } );
			s_stateMachine.AddState("done", (string method, double deltaTime) => { DoneState(method, deltaTime); } );

			if (doLogin)
				s_stateMachine.ChangeState("login");
			else
				s_stateMachine.ChangeState("joinGame");
		}

		public static void Update(double deltaTime)
		{
			if (s_stateMachine != null)
				s_stateMachine.Update(deltaTime);
		}
		
		public static bool IsLoggingIn()
		{
			return s_stateMachine != null;
		}
		
		public static bool WillRetry(int statusCode)
		{
			// Not an error
			if (statusCode == 0)
				return false;
			
			// No login state machine = no retry
			if (s_stateMachine == null)
				return false;
			
			// No retry outside the login state
			if (s_stateMachine.CurrentState != null && s_stateMachine.CurrentState.Name != "login")
				return false;

			// Retry if we didn't try the alternate login port yet
			if (s_tryAlternatePort)
				return true;

			// Retry if we still have a good login server and port
			return s_lastGoodLoginServer != null;
		}
				
		public static void SendMapSelected(RxSimulation_MapSelected mapSelected)
		{
			if (s_stateMachine == null)
				s_server.SendMessage(mapSelected);
			else
				s_mapSelectedMessage = mapSelected;
		}
		
		//
		// States
		//

		// connect to server and login
		private static void LoginState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					s_server.Open(RxUserCredentials.GetChannel(), RxUserCredentials.GetID(), RxUserCredentials.GetToken());
					break;
				case "update":
					if (s_server.IsConnecting())
						break;

					if (!s_server.IsConnected())
					{
						if (s_tryAlternatePort)
						{
							s_tryAlternatePort = false;
							s_server.Disconnect();
							s_server.SetServerAddress(s_server.GetURL(), s_alternatePort);
							s_server.Open(RxUserCredentials.GetChannel(), RxUserCredentials.GetID(), RxUserCredentials.GetToken());
						}
						else
						{
							string lastFailedLoginServer = s_server.GetURL();

							RxLog.Warning("couldn't log in");
							if (s_lastGoodLoginServer == null)
							{
								s_stateMachine = null;
								RxSimulation.OnFailedLogin();
							}
							else
							{
								s_server.Disconnect();
								s_server.SetServerAddress(s_lastGoodLoginServer, s_lastGoodLoginPort);
								s_lastGoodLoginServer = null;

								s_server.Open(RxUserCredentials.GetChannel(), RxUserCredentials.GetID(), RxUserCredentials.GetToken(), lastFailedLoginServer);
							}
						}
					}
					else
					{
						if (s_server.IsLoggedIn())
						{
							if (s_server.GetPort() == s_alternatePort)
								RxLog.Warning("Logged in with alternate port", Object_fn.Object(new string[] { "port" }, new object[] { s_alternatePort }));

							s_lastGoodLoginServer = s_server.GetURL();
							s_lastGoodLoginPort = s_server.GetPort();

							s_stateMachine.ChangeState("joinGame");
						}
					}
					break;					
				case "exit":
					break;
			}
		}
		
		// send and wait for join game request
		private static void JoinGameState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					RxLog.Info("send join request");

					RxNetIDManager.instance.Reset();

					s_server.AddListener(32617, new System.Action<RxNetMessageBase>(OnJoinResponse));
					
					RxLogin_JoinRequest joinRequest = new RxLogin_JoinRequest();
					joinRequest.sessionId = RxLaunchParameters.GetString("joinSession");
					s_server.SendMessage(joinRequest);
											
					break;
			}
		}

		private static void OnJoinResponse(RxNetMessageBase msg)
		{
			RxLog.Info("join response received");

			RxSimulation_JoinResponse joinResponse = (RxSimulation_JoinResponse)msg;
			s_playerIndex = joinResponse.playerIndex;
			
			s_stateMachine.ChangeState("done");

			RxSimulation.OnJoinedSimulation(joinResponse);
		}
		
		// finished loading
		private static void DoneState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					// temporary fallback for player index 0 if the server fails to set it.
					if (s_playerIndex < 0)
						s_playerIndex = 0;
					break;

				case "update":
					// send any queued map selection
					if (s_mapSelectedMessage != null)
					{
						s_server.SendMessage(s_mapSelectedMessage);
						s_mapSelectedMessage = null;
					}

					s_stateMachine = null;
					RxSimulation.OnLogin();
					break;
			}
		}
	}
}
