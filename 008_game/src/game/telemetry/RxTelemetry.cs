/*
 * Sends telemetry by two routes. SendEvent posts a named event with a JSON payload to an HTTP
 * endpoint taken from the launch parameters. The UI, complaint and autoplay helpers instead build
 * typed messages and send them through the transaction server. SendEvent adds player, build,
 * channel, OS, browser, platform and device fields to each payload, base64-encodes the JSON and
 * posts it with the event name and game id. Initialize must run first or SendEvent logs and drops
 * the event; the typed helpers do not depend on it.
 */
using System;
using System.Collections;
using System.Text;
using PlayScript;

using PlayScript.Expando;
using Error = System.ApplicationException;
using ArgumentError = System.ArgumentException;
using Namespace = System.String;
using XML = System.Xml.XmlElement;
using XMLList = System.Collections.Generic.IEnumerable<System.Xml.XmlElement>;
using PlayScript.DynamicRuntime;


namespace game.telemetry
{
	public class RxTelemetry:_root.Object
	{
		
		/// <summary>
		/// Null until Initialize runs; while it is null, SendEvent drops every event.
		/// </summary>
		private static string s_telemetryURL;
		
		public static void Initialize()
		{
			s_telemetryURL = engine.core.RxLaunchParameters.GetString("telemetry_url");
		}//End function

		public static string GetEndpointURL()
		{
			return s_telemetryURL;
		}
		
		public static void SendEvent(string @event, dynamic data)
		{
			if (s_telemetryURL == null)
			{
				engine.core.RxLog.Info("Telemetry not initialized for event: " + @event);
				return;
			}//End if
			
			// These assignments overwrite any field of the same name that the caller already put
			// in data.
			data.rumPlayer_gukey = engine.network.RxUserCredentials.GetID();
			data.page_request_id = (String)(engine.core.RxLaunchParameters.GetString("requestId"));
			data.game_version = (String)(engine.core.RxLaunchParameters.GetString("clientVersion"));
			data.client_channel = engine.network.RxUserCredentials.GetChannel();
			// The OS string gets " (64 bit)" appended only when 64-bit processes are supported.
			data.client_os = flash.system.Capabilities.os + ((!flash.system.Capabilities.supports64BitProcesses) ? (string.Empty) : (" (64 bit)"));
			data.client_browser_name = engine.core.RxBrowserInfo.GetName();
			data.client_browser_version = engine.core.RxBrowserInfo.GetVersion();
			data.client_platform = GetPlatform();
			data.client_device_id = engine.mobile.RxInstallationId.GetId();
			
			string jsonString = _root.JSON.stringify(data, null, null);
			
			// Instead of double-URL encoding, encode the json into a base64 string
			// before tacking it onto a field, and send that instead.
			flash.utils.ByteArray bytes = new flash.utils.ByteArray();
			// writeUTFBytes writes UTF-8 with no length prefix, so the base64 text covers exactly
			// the JSON string.
			bytes.writeUTFBytes(jsonString);
			string base64Encoded = engine.core.RxBase64.Encode(bytes);
			
			flash.net.URLVariables sendData = new flash.net.URLVariables();
			((dynamic)sendData).ts = -1;
			((dynamic)sendData).@event = @event;
			((dynamic)sendData).data = base64Encoded;
			((dynamic)sendData).game = engine.network.RxPlatform.GetGameID();
			
			engine.network.RxHTTPRequest.RequestURLVariables(s_telemetryURL, "rapiEvent/noteEvent", sendData, null);
		}//End function
		
		/// <summary>
		/// Goes straight to the transaction server, so it works even when Initialize has not run.
		/// </summary>
		public static void SendUIShowOfferTelemetryEvent(game.messages.telemetry.RxTelemetry_UIInfo telemetryData, string telemetryId = null)
		{
			game.messages.telemetry.RxTelemetry_UIShowOfferEvent @event = new game.messages.telemetry.RxTelemetry_UIShowOfferEvent();
			@event.telemetryInfo = telemetryData;
			@event.telemetryId = telemetryId;
			game.network.RxTransactionServer.instance.SendMessage(@event);
		}//End function
		
		public static void SendUIPanelActionTelemetryEvent(string panelId, string action, string vendorId = null)
		{
			game.messages.telemetry.RxTelemetry_UIPanelActionEvent @event = new game.messages.telemetry.RxTelemetry_UIPanelActionEvent();
			@event.panelId = panelId;
			@event.action = action;
			@event.vendorId = vendorId;
			game.network.RxTransactionServer.instance.SendMessage(@event);
		}//End function

		public static void SendPlayerComplaintEvent(string reportSource, string reportType, string reportRecipient)
		{
			game.messages.telemetry.RxTelemetry_PlayerComplaintEvent @event = new game.messages.telemetry.RxTelemetry_PlayerComplaintEvent();
			@event.reportSource = reportSource;
			@event.reportType = reportType;
			@event.reportRecipient = reportRecipient;
			game.network.RxTransactionServer.instance.SendMessage(@event);
		}//End function

		public static void SendAutoplayStartedEvent(string mapName)
		{
			game.messages.telemetry.RxTelemetry_AutoplayStartedEvent @event = new game.messages.telemetry.RxTelemetry_AutoplayStartedEvent();
			@event.mapId = mapName;
			game.network.RxTransactionServer.instance.SendMessage(@event);
		}//End function
		
		
		private static string GetPlatform()
		{
			return engine.core.RxTarget.GetTarget();
		}
	}//End class

}
