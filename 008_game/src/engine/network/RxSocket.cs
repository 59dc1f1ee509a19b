/*
 * Wraps a Flash Socket with connection state, threshold-based flushing, send and receive
 * statistics and optional automatic reconnect. The constructor registers the socket event
 * handlers. Connect starts an attempt, and OnConnect, OnIOError, OnSecurityError and OnDisconnect
 * then update m_isConnecting and, depending on m_flags, schedule retries through one reused Timer
 * driven by a fixed backoff table. Delete tears all of this down and leaves the instance unusable.
 */
using System;
using _root;
using flash.events;
using flash.net;
using flash.utils;
using engine.core;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace engine.network
{
	public class RxSocket : _root.Object
	{
		/// <summary>
		/// In milliseconds, as assigned to Socket.timeout.
		/// </summary>
		private const int DEFAULT_SOCKET_TIMEOUT = 15000;
		
		/// <summary>
		/// Bit flags combined in the flags argument: RETRY_ON_FAIL retries after IO or security
		/// errors, and RECONNECT_ON_DROP retries after a close event.
		/// </summary>
		public const uint RETRY_ON_FAIL = (1 << 0);
		public const uint RECONNECT_ON_DROP = (1 << 1);
		
		/// <summary>
		/// Retry delays in seconds, indexed by m_attempts: 200, 500, 1000, 2000 and 5000 ms. Once
		/// all five are used, retries stop until a successful connect or Disconnect resets the
		/// count.
		/// </summary>
		private static readonly Vector<double> TIMER_BACKOFF = Vector_fn.Vector<double>(new double[] { 0.2, 0.5, 1.00, 2.00, 5.00 });
		
		protected Socket m_socket;
		protected string m_host;
		protected int m_port;
		
		private bool m_isConnecting;
		
		private uint m_flags;
		private Timer m_timer;
		private int m_attempts;
		
		/// <summary>
		/// SendData flushes once the pending byte count reaches this value; with the default of 0,
		/// every send is flushed.
		/// </summary>
		private uint m_flushLimit;
		private uint m_flushPendingBytes;
		
		private RxSocketStats m_globalStats;
		private RxSocketStats m_sessionStats;
		
		public RxSocket(uint flags = 0, uint flushLimit = 0, int timeout = DEFAULT_SOCKET_TIMEOUT)
		{
			m_flags = flags;
			m_flushLimit = flushLimit;
			m_socket = new Socket(null, 0);
			m_socket.timeout = (uint)(timeout);
			m_socket.addEventListener(Event.CONNECT, new Action<Event>(OnConnect), false, 0, false);
			m_socket.addEventListener(Event.CLOSE, new Action<Event>(OnDisconnect), false, 0, false);
			m_socket.addEventListener(IOErrorEvent.IO_ERROR, new Action<IOErrorEvent>(OnIOError), false, 0, false);
			m_socket.addEventListener("SecurityErrorEvent", new Action<SecurityErrorEvent>(OnSecurityError), false, 0, false);
			m_socket.addEventListener("socketData", new Action<ProgressEvent>(OnDataReceived), false, 0, false);
			m_globalStats = new RxSocketStats();
			m_sessionStats = new RxSocketStats();
		}
		
		/// <summary>
		/// Disconnects first (flushing if connected), then detaches the handlers and the timer. The
		/// socket and stats are nulled, so later calls that touch them would hit null.
		/// </summary>
		virtual public void Delete()
		{
			Disconnect();
			
			m_socket.removeEventListener(Event.CONNECT, new Action<Event>(OnConnect), false);
			m_socket.removeEventListener(Event.CLOSE, new Action<Event>(OnDisconnect), false);
			m_socket.removeEventListener(IOErrorEvent.IO_ERROR, new Action<IOErrorEvent>(OnIOError), false);
			m_socket.removeEventListener("SecurityErrorEvent", new Action<SecurityErrorEvent>(OnSecurityError), false);
			m_socket.removeEventListener("socketData", new Action<ProgressEvent>(OnDataReceived), false);
			
			DeleteTimer();
			
			m_socket = null;
			m_globalStats = null;
			m_sessionStats = null;
		}
		
		virtual public RxSocketStats GetGlobalStats()
		{
			m_globalStats.CalculateAverages();
			return m_globalStats;
		}
		
		virtual public RxSocketStats GetSessionStats()
		{
			m_sessionStats.CalculateAverages();
			return m_sessionStats;
		}
		
		virtual public void ResetSessionStats()
		{
			m_sessionStats.Reset();
		}
		
		/// <summary>
		/// Closes or aborts any previous connection without clearing m_attempts, so retries driven
		/// by OnRetryTimer keep climbing the backoff table. The outcome arrives later through the
		/// event handlers; a synchronous exception is only logged.
		/// </summary>
		virtual public void Connect(string host, int port)
		{
			_Disconnect();
			m_host = host;
			m_port = port;
			m_isConnecting = true;
			try {
				m_socket.connect(m_host, m_port);
			}
			catch (Exception) {
				RxLog.Error("RxSocket: Exception on connect", Object_fn.Object(new string[] { "host", "port" }, new object[] { m_host, m_port }));
			}
		}
		
		/// <summary>
		/// Unlike _Disconnect, this also resets the attempt count and drops the timer, which
		/// cancels any pending retry.
		/// </summary>
		virtual public void Disconnect()
		{
			_Disconnect();
			
			/* reset attempts */
			m_attempts = 0;
			DeleteTimer();
		}
		
		private void _Disconnect()
		{
			if (m_socket.connected == true) {
				/* flush out */
				Flush();
				
				m_isConnecting = false;
				try {
					m_socket.close();
				}
				catch (Exception) {
					RxLog.Error("RxSocket: Exception on close", Object_fn.Object(new string[] { "host", "port" }, new object[] { m_host, m_port }));
				}
			}
			else if (m_isConnecting == true) {
				/* abort a pending connect */
				m_isConnecting = false;
				try {
					m_socket.close();
				}
				catch (Exception) {
				}
			}
		}
		
		virtual public bool IsConnected()
		{
			return m_socket.connected;
		}
		
		virtual public bool IsConnecting()
		{
			return m_isConnecting;
		}
		
		/// <summary>
		/// Does nothing while not connected. A length of 0 means the whole buffer. A failed write
		/// is counted as 0 bytes in the stats and in the pending count.
		/// </summary>
		virtual public void SendData(ByteArray data, uint length = 0)
		{
			if (!m_socket.connected) {
				return;
			}
			
			if (length == 0) {
				length = data.length;
			}
			
			try {
				m_socket.writeBytes(data, 0, length);
			}
			catch (Exception) {
				length = 0;
				RxLog.Error("RxSocket: Exception on send", Object_fn.Object(new string[] { "host", "port" }, new object[] { m_host, m_port }));
			}
			
			m_globalStats.UpdateSend(length);
			m_sessionStats.UpdateSend(length);
			m_flushPendingBytes += length;
			// Example: with flushLimit 1024, sends of 600 and 500 bytes reach 1100 pending bytes,
			// trigger one flush and reset the count to 0.
			if (m_flushPendingBytes >= m_flushLimit) {
				Flush();
				m_flushPendingBytes = 0;
			}
		}
		
		virtual public void Flush()
		{
			if (m_socket.connected) {
				try {
					m_socket.flush();
				}
				catch (Exception) {
					RxLog.Error("RxSocket: Exception on flush", Object_fn.Object(new string[] { "host", "port" }, new object[] { m_host, m_port }));
				}
			}
		}
		
		virtual protected void OnConnect(Event @event)
		{
			m_isConnecting = false;
			m_attempts = 0;
			DeleteTimer();
			m_globalStats.Connect();
			m_sessionStats.Connect();
		}
		
		/// <summary>
		/// A close only triggers a retry when RECONNECT_ON_DROP is set.
		/// </summary>
		virtual protected void OnDisconnect(Event @event)
		{
			if ((m_flags & RECONNECT_ON_DROP) != 0)
			{
				RetryConnection();
			}
		}
		
		/// <summary>
		/// Without RETRY_ON_FAIL, an error ends the attempt at once.
		/// </summary>
		virtual protected void OnIOError(IOErrorEvent @event)
		{
			if ((m_flags & RETRY_ON_FAIL) != 0)
			{
				RetryConnection();
			}
			else
			{
				m_isConnecting = false;
			}
		}
		
		virtual protected void OnSecurityError(SecurityErrorEvent @event)
		{
			if ((m_flags & RETRY_ON_FAIL) != 0)
			{
				RetryConnection();
			}
			else
			{
				m_isConnecting = false;
			}
		}
		
		virtual protected void OnDataReceived(ProgressEvent @event)
		{
			m_globalStats.UpdateReceive(PSConverter.ToUInt(@event.bytesLoaded));
			m_sessionStats.UpdateReceive(PSConverter.ToUInt(@event.bytesLoaded));
		}
		
		/// <summary>
		/// Returns early while a retry is already waiting, so several error events for one attempt
		/// use only one backoff slot. Example: the third call (m_attempts 2) waits 1.0 * 1000 =
		/// 1000 ms. A sixth failure finds m_attempts at 5, gives up and clears m_isConnecting.
		/// </summary>
		private void RetryConnection()
		{
			if (m_timer != null && m_timer.running == true)
			{
				return;
			}
			
			if (m_attempts < TIMER_BACKOFF.length)
			{
				double delay = TIMER_BACKOFF[m_attempts] * 1000;
				m_attempts++;
				if (m_timer == null)
				{
					// Created once with a repeat count of 1 and reused afterwards: later retries
					// reset it and change only the delay.
					m_timer = new Timer(delay, 1);
					m_timer.addEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnRetryTimer), false, 0, false);
				}
				else
				{
					m_timer.reset();
					m_timer.delay = delay;
				}
				
				m_timer.start();
			}
			else
			{
				m_isConnecting = false;
				DeleteTimer();
			}
		}
		
		private void OnRetryTimer(TimerEvent @event)
		{
			// Connect runs _Disconnect first, so a still-pending earlier attempt is closed before
			// the new one starts.
			Connect(m_host, m_port);
		}
		
		private void DeleteTimer()
		{
			if (m_timer != null)
			{
				m_timer.stop();
				m_timer.removeEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnRetryTimer), false);
				m_timer = null;
			}
		}
	}
}
