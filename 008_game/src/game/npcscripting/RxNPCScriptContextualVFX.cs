using System;
using engine.core;
using game.actor;
using _root;
using String = System.String;
using Object = _root.Object;





// RxNPCScriptingContextualVFX is a singular NPC scripting action that defines the VFX, and what conditions must be met for that VFX to play


namespace game.npcscripting
{
	public class RxNPCScriptContextualVFX : Object
	{
		
		
		private String m_vfxName;
		
		private Vector<RxNPCScriptCondition> m_conditions;

		/// <summary>
		/// Returns null when the node has no attributes or no id; a condition that fails to parse
		/// is logged and skipped, so the VFX still loads with the remaining conditions.
		/// </summary>
		internal static RxNPCScriptContextualVFX ParseXML(RxXMLNode node, String scriptName){
			RxNPCScriptContextualVFX newObj = null;

			RxXMLNode child;
			RxNPCScriptCondition cond;

			dynamic attrs = node.GetAttributes();

			if (attrs != null) {
				var nameAttr = attrs["id"];
				
				if (nameAttr != null) {
					newObj = new RxNPCScriptContextualVFX();
					newObj.m_vfxName = nameAttr;
					// parse conditions
					foreach (RxXMLNode child_loopVar in node.GetChildren()) {
						child = child_loopVar;
						cond = RxNPCScriptCondition.ParseXML(child, scriptName);
						if (cond != null) {
							// The list is created lazily, so a VFX with no valid conditions keeps
							// it null and always counts as satisfied.
							if (newObj.m_conditions == null) {
								newObj.m_conditions = new Vector<RxNPCScriptCondition>();
							}							
							newObj.m_conditions.push(cond);
						} else {
							RxLog.Error("RxNPCScript: Could not parse condition", new{id=nameAttr, scriptName=scriptName});
						}
					}
				} else {
					RxLog.Error("RxNPCScript: Missing VFX ID", new{scriptName=scriptName});
				}
				
			}
			return newObj;
		}

		// simple getters for the contextual VFX script interaction

		internal virtual String GetVFXName() {
			return m_vfxName;
		}
		
		
		
		// run through the conditions to make sure that the contextual VFX can be applied
		internal virtual Boolean ConditionsSatisfied(RxActor executingActor) {
			// Conditions are ANDed in document order and evaluation stops at the first false, so
			// later conditions are not evaluated.
			if (m_conditions != null) {
				
				foreach (RxNPCScriptCondition condition_loopVar in m_conditions) {
					RxNPCScriptCondition condition = condition_loopVar;
					if (!condition.Evaluate(executingActor)) {
						return (false);
					}
					
				}
			}
			return (true);
		}
	}
}
