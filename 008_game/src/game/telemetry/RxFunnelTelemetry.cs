/*
 * Reports progress through the game-load funnel as "Funnel" events sent via RxTelemetry. Every
 * step except FUNNEL_OPEN_APP is sent at most once per session, and the last step sent is kept so
 * error reports can say where loading stopped. Each event carries the VM time, an optional
 * attribute, the canvas response time on the canvas step, and details of the notification that
 * launched the app. Those details come from the native push notification when there is one,
 * otherwise from the local notification manager.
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
	public class RxFunnelTelemetry:_root.Object
	{
		public const string FUNNEL_OPEN_APP = "game_load_01_mobile_open_app";
		public const string FUNNEL_CLIENT_EXECUTED = "game_load_10_swf_begins_executing";
		public const string FUNNEL_MOBILE_CANVAS_SUCCEEDED = "game_load_15_mobile_canvas_ok";
		public const string FUNNEL_MOBILE_SERVER_CONFIG_SUCCEEDED = "game_load_16_mobile_config_ok";
		public const string FUNNEL_CLIENT_INITIALIZED = "game_load_20_client_initialized";
		public const string FUNNEL_PLAYER_LOGGED_IN = "game_load_30_player_logged_in";
		public const string FUNNEL_WELCOME_SCREEN_READY = "game_load_40_welcome_screen_ready";
		public const string FUNNEL_PLAY_BUTTON_PRESSED = "game_load_45_play_button_pressed";
		public const string FUNNEL_FIRST_MAP_LOADED = "game_load_50_first_map_loaded";
	
		// Events in this map are only sent once per session
		private static object s_sentEvents = (dynamic)_root.Object_fn.Object();
		/// <summary>
		/// Stays NaN unless SetCanvasResponseTime is called before the canvas step is sent.
		/// </summary>
		private static double s_canvasResponseTime_ms = double.NaN;
		private static string s_currentStep;
		
		public static void SetCanvasResponseTime(double time_ms)
		{
			s_canvasResponseTime_ms = time_ms;
		}//End function
		
		public static void SendEvent(string name, string attribute = null)
		{
			// FUNNEL_OPEN_APP bypasses the duplicate check, so it is sent on every call.
			if (name != FUNNEL_OPEN_APP)
			{
				if (PSConverter.ToBoolean(((dynamic)RxFunnelTelemetry.s_sentEvents)[name]))
				{
					// if we're already sent this once, we don't need to send it again.
					return;
				}//End if
			}//End if
			
			((dynamic)s_sentEvents)[name] = true;

			

			// The step is recorded before RxTelemetry.SendEvent runs, so GetStep returns it even
			// when telemetry is not initialized and nothing is actually sent.
			s_currentStep = name;

			dynamic data = _root.Object_fn.Object(
				new string[] {"funnel_type", "funnel_step", "funnel_vm_time"}, 
				new object[] {"game_load", name, flash.utils.getTimer_fn.getTimer()}
				);
			
			if (attribute != null)
			{
				((dynamic)data).funnel_step_attribute = attribute;
			}//End if
			
			if (name == FUNNEL_MOBILE_CANVAS_SUCCEEDED)
			{
				((dynamic)data).canvas_response_time_ms = s_canvasResponseTime_ms;
			}//End if

			flash.utils.Dictionary launchNotification = device.PushNotificationManager.SharedManager.LaunchNotification;
			if (launchNotification != null)
			{
				object adhoc = PSConverter.UntypedToObject(launchNotification["adhoc"]);
				
				flash.utils.Dictionary aps = (flash.utils.Dictionary)PSConverter.UntypedToObject(launchNotification["aps"]);
				// The alert text comes from the nested aps dictionary when that exists, otherwise
				// from the notification's top level.
				string alert = PSConverter.ImplicitToString((aps != null) ? aps["alert"] : launchNotification["alert"]);
				data["client_notification_message_id"] = launchNotification["id"];
				data["client_notification_message"] = alert;
				// Any non-null adhoc entry marks the launch method as push_adhoc.
				data["client_notification_method"] = (adhoc != null) ? "push_adhoc" : "push";
				data["client_notification_ts"] = launchNotification["timestamp"];
			}
			else
			{
				// there was no native notification, rolll over and see if the game provided one.
				game.messages.viewer.RxViewer_LaunchNotification notificationInfo = game.core.RxLocalNotificationManager.GetTelemetryInfo();
				if (notificationInfo != null)
				{
					data["client_notification_message_id"] = notificationInfo.id;
					data["client_notification_message"] = notificationInfo.message;
					data["client_notification_method"] = notificationInfo.method;
					data["client_notification_ts"] = notificationInfo.timestamp;
				}//End if
			}//End if
			
			RxTelemetry.SendEvent("Funnel", data);
		}//End function
		
		public static string GetStep()
		{
			return s_currentStep;
		}//End function
	}//End class

}
