// NPC scripting condition for checking the tutorial system


using System;
using game.ui.core;
using game.actor;
using engine.core;




// RxNPCScriptTutorialCondition is a NPC scripting condition used to check against the RX_UI Tutorial system

namespace game.npcscripting
{
	public class RxNPCScriptTutorialCondition : RxNPCScriptCondition
	{
		
		private String m_id;
		
		private String m_state;
		
		

		protected static RxNPCScriptTutorialCondition ParseXML(RxXMLNode node, String scriptName){
			
			RxNPCScriptTutorialCondition newObj = null;
			dynamic attrs = node.GetAttributes();
			
			if (attrs != null) {
				var idAttr = attrs["id"] as String;
				var stateAttr = attrs["state"] as String;
				
				
				// The checks run in order, so a node missing both the id and the state reports
				// only the missing id.
				if (idAttr == null) {
					RxLog.Error("RxNPCScript: No id applied to tutorial condition", new{scriptName=scriptName});
				} else if (stateAttr != "inprogress" && stateAttr != "completed") {
					RxLog.Error("RxNPCScript: No valid id applied to tutorial condition", new{state= stateAttr,scriptName=scriptName});
				} else {
					newObj = new RxNPCScriptTutorialCondition();
					newObj.m_id = idAttr;
					newObj.m_state = stateAttr;
					
				}
			}
			return (newObj);
		}

		private static Func<RxXMLNode, string, RxNPCScriptTutorialCondition> s_parser;
		internal static void RegisterParser() {
			var key = "tutorial";
			// The delegate is created once and reused on later registrations.
			if (s_parser == null) {
				s_parser = ParseXML;
			}
			var value = s_parser;
			RxNPCScriptCondition.RegisterParser(key, value);
		}

		protected override Boolean EvaluateInternal(RxActor executingActor) {
			// Each evaluation queries RxUI for live tutorial state and caches nothing.
			if (m_state == "inprogress") {
				return (RxUI.IsTutorialInProgress(m_id));
			} else if (m_state == "completed") {
				return (RxUI.IsTutorialCompleted(m_id));
			} else {
				// This branch is reached only if m_state holds something other than the two values
				// ParseXML allows.
				return (false);
			}
		}
	}
}
