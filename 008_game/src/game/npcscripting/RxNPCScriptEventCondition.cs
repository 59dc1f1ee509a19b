/*
 * Parses an event condition node into an event id and a target state, and on evaluation compares
 * that state with the special events manager. ParseXML needs an id and one of three states,
 * "active", "inactive" or "pvpactive". RegisterParser caches ParseXML as a delegate and hands it
 * to the base condition class under the key "event". Each evaluation queries the manager again,
 * and nothing is cached.
 */
using System;
using engine.core;
using game.actor;
using game.specialevents;



// single NPC scripting action to check the state of a special event.  Note that it will not check the active time.  the event must be scheduled separately


namespace game.npcscripting
{
	public class RxNPCScriptEventCondition : RxNPCScriptCondition
	{
		
		
		private String m_eventId;
		
		private String m_targetState = "inactive";
		
		

		protected static RxNPCScriptEventCondition ParseXML(RxXMLNode node, String scriptName){
			
			RxNPCScriptEventCondition newObj = null;
			dynamic attrs = node.GetAttributes();
			
			if (attrs != null) {
				var idAttr = attrs["id"];
				
				if (idAttr != null) {
					var stateAttr = attrs["state"] as String;
					// A missing state attribute reads as null through the as-cast, so it fails
					// this test too, and no object is returned.
					if (stateAttr == "active" || stateAttr == "inactive" || stateAttr == "pvpactive") {
						newObj = new RxNPCScriptEventCondition();

						newObj.m_eventId = idAttr;
						newObj.m_targetState = stateAttr;
						
					} else {
						RxLog.Error("RxNPCScript: Unrecognized event state on event condition", new{state=stateAttr,scriptName=scriptName});
					}
				} else {
					RxLog.Error("RxNPCScript: Missing event id on mission condition", new{scriptName=scriptName});
					
				}
				
			}
			return (newObj);
		}

		private static Func<RxXMLNode, string, RxNPCScriptEventCondition> s_parser;
		internal static void RegisterParser() {
			var key = "event";
			if (s_parser == null) {
				s_parser = ParseXML;
			}
			var value = s_parser;
			RxNPCScriptCondition.RegisterParser(key, value);
		}

		protected override Boolean EvaluateInternal(RxActor executingActor) {
			if (m_targetState == "active" ) {
				return (RxSpecialEventsManager.instance.IsEventActive(m_eventId));
			} else if (m_targetState == "inactive") {
				return (RxSpecialEventsManager.instance.IsEventActive(m_eventId) == false);
			} else {
				// For "pvpactive" the event id is ignored, and the result depends only on whether
				// data exists for the "deathmatchActive" tag.
				return (m_targetState == "pvpactive" && RxSpecialEventsManager.instance.GetEventDataForTag("deathmatchActive") != null);
			}
		}
	}
}
