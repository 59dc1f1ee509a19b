/*
 * Maintains the client's shared connection to the transaction server and drives login over it. The
 * constructor makes the new object the shared instance and wires up the socket callbacks. Open
 * stores credentials in a reusable login message and starts the connect. OnConnect then sends a
 * connect message followed by that login message and arms a 65-second login timer. The first
 * status reply sets m_loggedIn, stops the timer and reports through the login-status callback,
 * while other message types go to the distributor whose listeners this class manages.
 */
using System;
using flash.events;
using flash.utils;
using engine.core;
using engine.network;
using game.messages;
using game.messages.login;
using game.offlineprogression;
using game.managers;


namespace game.network
{
	public class RxTransactionServer : _root.Object
	{
		/// <summary>
		/// Status code passed to the login-status callback after an unexpected disconnect, and to
		/// the login error report after a socket error.
		/// </summary>
		public const int STATUS_LOGOUT_DISCONNECTED = 18;
		private const int LOGIN_TIMEOUT = 65;

		public static RxTransactionServer instance
		{
			get
			{
				return s_instance;
			}
		}
		public static RxTransactionServer getInstance()
		{
			return RxTransactionServer.s_instance;
		}
		protected RxNetMessageSocket m_socket = new RxNetMessageSocket();
		protected RxLogin_LoginPlayerMessage m_loginMsg = new RxLogin_LoginPlayerMessage();
		public RxTransactionServer(string serverURL, int serverPort, RxNetMessageDistributor netMessageDistributor)
		{
			// The most recently constructed server replaces any earlier one as the object returned
			// by instance and getInstance.
			s_instance = this;
			m_netMessageDistributor = netMessageDistributor;
			m_socket.SetErrorCallback(new Action(OnError));
			m_socket.SetMessageCallback(new Action<RxNetMessageBase>(OnMessage));
			m_socket.SetConnectCallback(new Action(OnConnect));
			m_socket.SetDisconnectCallback(new Action(OnDisconnect));
			m_connected = false;
			SetServerAddress(serverURL, serverPort);
		}
		public virtual void AddListener(uint messageId, System.Delegate func)
		{
			m_netMessageDistributor.AddListener(messageId, func);
		}
		public virtual void RemoveListener(uint messageId, System.Delegate func)
		{
			m_netMessageDistributor.RemoveListener(messageId, func);
		}
		public virtual void ClearListeners()
		{
			m_netMessageDistributor.ClearListeners();
		}
		public virtual void SetServerAddress(string url, int port)
		{
			m_url = url;
			m_port = port;
		}
		public virtual string GetURL()
		{
			return this.m_url;
		}
		public virtual int GetPort()
		{
			return this.m_port;
		}
		public virtual void SetLoginStatusChangedCallback(System.Delegate cb)
		{
			this.m_loginStatusChangedCallback = cb;
		}
		public virtual RxSocketStats GetSocketStats()
		{
			return m_socket.GetGlobalStats();
		}
		public virtual bool IsConnected()
		{
			return this.m_connected;
		}
		public virtual bool IsConnecting()
		{
			return m_socket.IsConnecting();
		}
		public virtual bool IsLoggedIn()
		{
			return (m_connected && m_loggedIn);
		}
		public virtual void Open(string network, string user, string token, String failedLoginServer = null)
		{
			this.m_loginMsg.network = network;
			this.m_loginMsg.userName = user;
			this.m_loginMsg.authToken = token;
			this.m_loginMsg.failedLoginServer = failedLoginServer;
			// A null token is replaced by a fixed default string, so the login message always
			// carries a token.
			if(this.m_loginMsg.authToken == null)
			{
				this.m_loginMsg.authToken = "00000000000000000000000000000000";
			}
			// Add client info messages
			RxLogin_ClientInfo clientInfo = NewClientInfo();
			// The client-info list is cleared before the push, so repeated Open calls send exactly
			// one entry, whatever NewClientInfo returns.
			m_loginMsg.clientInfo.length = 0;
			m_loginMsg.clientInfo.push( clientInfo );
			RxLog.Info("RxTransactionServer: Connecting to " + this.m_url + ":" + this.m_port + " as " + this.m_loginMsg.userName);
			// This only starts the connect; the login message is sent later from OnConnect, once
			// the socket reports the connection.
			m_socket.Connect(m_url, m_port);
		}
		protected virtual RxLogin_ClientInfo NewClientInfo()
		{
			// The base version returns null, and Open still pushes that as the single client-info
			// entry.
			return null;
		}
		public virtual void Update(double deltaTime)
		{
			RxNetIDManager.instance.Update(m_socket);
			m_socket.Flush();
		}
		public virtual void SendMessage(RxNetMessageBase msg)
		{
			// Messages sent while not connected are dropped without error, including any sent
			// before OnConnect runs.
			if (this.m_connected)
			{
				this.m_socket.SendMessage(msg);
			}
		}
		public virtual void Disconnect()
		{
			if (m_socket.IsConnected())
			{
				// While the socket is still up, a hangup is sent and flushed so it goes out before
				// the socket closes.
				RxLogin_HangUpMessage hangupMessage = new RxLogin_HangUpMessage();
				m_socket.SendMessage(hangupMessage);
				m_socket.Flush();
				RxLog.Info("sent hangup");
			}
			// Local state is cleared even if the socket was already down, and the login timer is
			// cancelled so it cannot fire after a deliberate disconnect.
			m_socket.Disconnect();
			this.m_loggedIn = false;
			this.m_connected = false;
			this.StopLoginTimer();
		}
		public virtual bool AllowDebugPanelDisplay()
		{
			return AllowCommandConsoleDisplay() || AllowLimitedConsoleDisplay();
		}
		public virtual bool AllowCommandConsoleDisplay()
		{
			// Bit 128 must be set and bit 32 clear, so this method and AllowLimitedConsoleDisplay
			// never both return true. For example, flags 160 (128+32) give only the limited
			// console, and flags 128 give the command console.
			if (((m_permissionFlags & 128u) != 0) && ((m_permissionFlags & 32u) == 0))
			{
				return true;
			}
			return false;
		}
		public virtual bool AllowLimitedConsoleDisplay()
		{
			if ((m_permissionFlags & 32u) != 0)
			{
				return true;
			}
			return false;
		}
		public virtual bool AllowDebugNodeDisplay()
		{
			return ((m_permissionFlags & 64u) != 0);
		}
		public virtual void StartLoginTimer()
		{
			// Any existing timer is cleared first, so only one login timeout can be pending at a
			// time.
			if (this.m_loginTimer != null)
			{
				RxLog.Warning("StartLoginTimer called without StopLoginTimer");
				this.StopLoginTimer();
			}
			// The timer fires once after 65000 ms, which matches LOGIN_TIMEOUT.
			this.m_loginTimer = new Timer(((double)65) * 1000, 1);
			this.m_loginTimer.addEventListener("TIMER", new Action<TimerEvent>(this.OnLoginTimeout), false, 0, false);
			this.m_loginTimer.start();
		}
		public virtual void StopLoginTimer()
		{
			if (this.m_loginTimer != null)
			{
				this.m_loginTimer.stop();
				this.m_loginTimer.removeEventListener("TIMER", new Action<TimerEvent>(this.OnLoginTimeout), false);
				this.m_loginTimer = null;
			}
		}
		private void OnLoginTimeout(TimerEvent @event)
		{
			// On a retry, the timer is replaced by a fresh one and ResetTimeout runs. The base
			// WillRetry returns false, so by default the timeout is reported as a client error.
			if (this.WillRetry())
			{
				this.StopLoginTimer();
				this.StartLoginTimer();
				this.ResetTimeout();
			}
			else
			{
				this.StopLoginTimer();
				RxEngineClientError.OnLoginTimeout();
			}
		}
		protected virtual bool WillRetry()
		{
			return false;
		}
		protected virtual void ResetTimeout()
		{
		}
		protected virtual void LoggedIn()
		{
		}
		protected virtual void OnMessage(RxNetMessageBase msg)
		{
			// Connect-status (id 4) and login-status (id 15669) replies both go through
			// HandleStatusMessage. Only the login status carries flags, and they are stored before
			// the callback runs so the Allow checks already see them.
			switch (msg.GetId())
			{
				case 4:
					RxLogin_ConnectStatusMessage csm = (RxLogin_ConnectStatusMessage)msg;
					HandleStatusMessage((int)csm.statusCode, 0, csm.statusString);
					break;
				case 15669:
					RxLogin_LoginStatusMessage lsm = (RxLogin_LoginStatusMessage)msg;
					m_permissionFlags = lsm.flags;
					HandleStatusMessage((int)lsm.statusCode, lsm.flags, lsm.statusString);
					break;
				case 5:
					RxLog.Info("hangup received");
					m_socket.Disconnect();
					Disconnect();
					break;
				default:
					m_netMessageDistributor.Distribute(msg);
					break;
			}
		}
		protected virtual void Replace(RxTransactionServer oldServer)
		{
			// Copies the old server's distributor onto the current shared instance, so listeners
			// registered through the old server keep receiving messages.
			s_instance.m_netMessageDistributor = oldServer.m_netMessageDistributor;
		}
		private void HandleStatusMessage(int statusCode, uint statusFlags, string statusString)
		{
			// Only status code 1 counts as logged in; any other code, including one from a connect
			// status, clears m_loggedIn.
			this.m_loggedIn = (statusCode == 1);
			if (this.m_loggedIn)
			{
				RxLog.Info("login succeeded");
				LoggedIn();
			}
			else
			{
				RxLog.Info("login failed: \"" + statusString + "\"");
			}
			// Any status reply, success or failure, ends the login wait, so the timeout fires only
			// when no reply arrives.
			this.StopLoginTimer();
			if (this.m_loginStatusChangedCallback != null)
			{
				// The callback is invoked dynamically with statusCode, flags and text as int, uint
				// and string, so the registered delegate must take those three parameters in that
				// order.
				this.m_loginStatusChangedCallback.DynamicInvoke(statusCode, statusFlags, statusString);
			}
		}
		private void OnConnect()
		{
			RxLog.Info("Connected to " + this.m_url + ":" + this.m_port);
			this.m_connected = true;
			RxLogin_ConnectMessage connectMsg = new RxLogin_ConnectMessage();
			// The connect data is four pipe-separated fields: a leading 0, the platform, the app
			// key and the clientVersion launch parameter.
			connectMsg.connectData = "0|" + GetPlatform() + "|" + "<APP_KEY>" + "|" + RxLaunchParameters.GetString("clientVersion");
			this.m_socket.SendMessage(connectMsg);
			this.m_socket.SendMessage(this.m_loginMsg);
			this.m_socket.Flush();
			this.StartLoginTimer();
		}
		private string GetPlatform()
		{
			return "android";
		}
		private void OnDisconnect()
		{
			RxLog.Info("Disconnected from " + this.m_url + ":" + this.m_port);
			// m_loggedIn is left unchanged here, but IsLoggedIn also requires m_connected, so it
			// reports false from this point on.
			this.m_connected = false;
			// The callback is delayed by 500 ms and fired once, from OnDisconnectContinue, with
			// STATUS_LOGOUT_DISCONNECTED.
			this.m_disconnectDelay = new Timer( 500, 1 ); // Second parameter indicates rep count
			this.m_disconnectDelay.addEventListener( "TIMER", new Action<Event>(OnDisconnectContinue), false, 0, false );
			this.m_disconnectDelay.start();
		}
		private void OnDisconnectContinue( Event e )
		{
			this.m_disconnectDelay = null;
			if (this.m_loginStatusChangedCallback != null)
			{
				this.m_loginStatusChangedCallback.DynamicInvoke(STATUS_LOGOUT_DISCONNECTED, 0u, "unexpectedly disconnected from server");
			}
		}
		private void OnError()
		{
			m_socket.Disconnect();
			RxEngineClientError.OnLoginError(STATUS_LOGOUT_DISCONNECTED);
		}
		protected RxNetMessageDistributor m_netMessageDistributor;
		protected bool m_connected;
		protected bool m_loggedIn;
		private string m_url;
		private int m_port;
		/// <summary>
		/// Holds the flags from the last login-status message; until one arrives the value is zero,
		/// which denies all console and debug-node display.
		/// </summary>
		private uint m_permissionFlags;
		private static RxTransactionServer s_instance;
		private Timer m_loginTimer;
		private System.Delegate m_loginStatusChangedCallback;
		private Timer m_disconnectDelay;
	}
}
