/*
 * Passes the server's game-session-started message on to the hosting page. Initialize subscribes
 * to the message, and each message calls the page's gameSessionStarted function with its
 * isFirstTime flag. A failing call is logged as a warning instead of propagating into message
 * dispatch.
 */
using PlayScript;
using System;
using System.Collections;

using PlayScript.DynamicRuntime;
using System.Collections.Generic;
using PlayScript.Expando;
using Error = System.ApplicationException;
using ArgumentError = System.ArgumentException;
using Namespace = System.String;
using XML = System.Xml.XmlElement;
using XMLList = System.Collections.Generic.IEnumerable<System.Xml.XmlElement>;


namespace game.telemetry
{
	public class RxGameSessionStartedHandler:_root.Object
	{
	
		public static void Initialize()
		{
			var transactionServer = game.network.RxTransactionServer.instance;
			transactionServer.AddListener(game.messages.telemetry.RxTelemetry_GameSessionStartedMessage.messageId, new System.Action<game.messages.telemetry.RxTelemetry_GameSessionStartedMessage>(OnGameSessionStartedMessage));
		}
		
		private static void OnGameSessionStartedMessage(game.messages.telemetry.RxTelemetry_GameSessionStartedMessage msg)
		{
			try
			{
				// When ExternalInterface is unavailable, the message is dropped without any log.
				if (flash.external.ExternalInterface.available)
				{
					flash.external.ExternalInterface.call("gameSessionStarted", msg.isFirstTime);
				}//End if
			}
			catch (System.Exception exception)
			{
				var error = PlayScript.Support.ConvertException(exception);
				engine.core.RxLog.Warning("gameSessionStarted JS call failed: " + error.message);
			}//End try/catch
		}//End function
	}//End class

}
