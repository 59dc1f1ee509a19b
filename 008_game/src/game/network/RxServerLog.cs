/*
 * Routes server log messages into the local log by severity and asks the server which level to
 * send. Reset must run before messages arrive. SendRequest resends the last requested level, which
 * is 3 until RequestLevel changes it.
 */
using game.messages.log;
using engine.core;
using engine.asset;

namespace game.network
{
	public class RxServerLog
	{
		private static int s_requestedLevel = 3;

		public static void Reset()
		{
			RxTransactionServer.instance.RemoveListener(RxLog_Message.messageId, new System.Action<RxLog_Message>(OnLogMessage));
			RxTransactionServer.instance.AddListener(RxLog_Message.messageId, new System.Action<RxLog_Message>(OnLogMessage));
		}

		public static void RequestLevel(int level)
		{
			s_requestedLevel = level;

			RxLog_RequestLogLevel message = new RxLog_RequestLogLevel();
			message.level = (uint)level;

			RxTransactionServer.instance.SendMessage(message);
		}

		public static void SendRequest()
		{
			RequestLevel(s_requestedLevel);
		}
		
		private static void OnLogMessage(RxLog_Message msg)
		{
			string serverLogInfo = "Server: " + msg.title + msg.details;
			switch (msg.severity)
			{
				case 0:
					// turned off, nothing to do
					break;
				case 1:
					RxLog.Debug(serverLogInfo);
					break;
				case 2:
					RxLog.Info(serverLogInfo);
					break;
				// Severities 3 and 4 go out as named events rather than plain log lines, and any
				// value above 4 is dropped.
				case 3:
					RxLog.SendEvent("SERVER_WARNING", serverLogInfo);
					break;
				case 4:
					RxLog.SendEvent("SERVER_ERROR", serverLogInfo);
					break;
			}
		}

	}
}
