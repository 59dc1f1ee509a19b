// NPC scripting condition for checking on the device that is being played on

using System;
using game.actor;
using engine.core;




// RxNPCScriptDeviceCondition is a NPC scripting condition that handles the platform specific (mobile/web specific) conditions to spawn an NPC.




namespace game.npcscripting
{
	public class RxNPCScriptDeviceCondition : RxNPCScriptCondition
	{
		
		private String m_device;

		/// <summary>
		/// Accepts only "web" or "mobile"; anything else, including a missing attribute, is logged
		/// and yields null.
		/// </summary>
		protected static RxNPCScriptDeviceCondition ParseXML(RxXMLNode node, String scriptName){
			
			RxNPCScriptDeviceCondition newObj = null;
			dynamic attrs = node.GetAttributes();
			
			if (attrs != null) {

				var deviceAttr = attrs["device"];
				if (deviceAttr == "web" || deviceAttr == "mobile") {
					newObj = new RxNPCScriptDeviceCondition();
					newObj.m_device = deviceAttr;
					
				} else {
					RxLog.Error("RxNPCScript: Unrecognized device on device condition", new{device=deviceAttr,scriptName=scriptName});
				}
			
			}
			return (newObj);
		}

		private static Func<RxXMLNode, string, RxNPCScriptDeviceCondition> s_parser;
		internal static void RegisterParser() {
			var key = "device";
			if (s_parser == null) {
				s_parser = ParseXML;
			}
			var value = s_parser;
			RxNPCScriptCondition.RegisterParser(key, value);
		}

		protected override Boolean EvaluateInternal(RxActor executingActor) {
			// Only "mobile" ever evaluates true; a "web" condition always evaluates false.
			return m_device == "mobile";
		}
	}
}
