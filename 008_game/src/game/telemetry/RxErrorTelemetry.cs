/*
 * Reports load failures and runtime errors to the HTTP telemetry endpoint through
 * RxTelemetry.SendEvent, and tags load failures with the funnel step reached so far.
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
	public class RxErrorTelemetry:_root.Object
	{
		public static void SendGameNotLoadedEvent(string reason, object @params)
		{
			dynamic data = _root.Object_fn.Object(
				new string[] {"game_failure_reason", "funnel_type", "funnel_step"},
				new object[] {reason, "game_load", RxFunnelTelemetry.GetStep()}
				);

			// copy params
			if (PSConverter.ToBoolean(@params))
			{
				object msg;
				// Every key of params is copied onto data, so a params key named
				// game_failure_reason, funnel_type or funnel_step replaces the default value; null
				// or falsy params skip the copy entirely.
				var keyEnumerator = Dynamic.GetKeyEnumerator(@params);
				while (keyEnumerator.MoveNext())
				{
					msg = PSConverter.UntypedToObject(keyEnumerator.Current);
					
					((dynamic)data)[msg] = ((dynamic)@params)[msg];
				}//End for in
			}//End if

			RxTelemetry.SendEvent("GameNotLoaded", data);
		}//End function

		public static void SendGameErrorEvent(string reason)
		{
			dynamic data = _root.Object_fn.Object(new string[] {"game_failure_reason"}, new object[] {reason});
			RxTelemetry.SendEvent("GameError", data);
		}//End function
	}//End class

}
