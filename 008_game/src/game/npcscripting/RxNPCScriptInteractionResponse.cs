using System;
using game.actor;
using game.specialevents;
using engine.core;
using _root;
using String = System.String;
using Object = _root.Object;




// single response to any action on an NPC that may have multiple conditions attached


namespace game.npcscripting
{
	public class RxNPCScriptInteractionResponse : Object
	{
		
		
		private String m_type;
		
		private String m_sequence;
		
		
		private Vector<RxNPCScriptCondition> m_conditions;
		
		

		// method to parse the xml node that drives an interaction response
		internal static RxNPCScriptInteractionResponse ParseXML(RxXMLNode node, String scriptName){		
			RxNPCScriptInteractionResponse newObj = null;
			dynamic attrs = node.GetAttributes();
			
			// verify that an attribute exists, whcih specifies what type of response happens
			if (attrs != null) {
				var typeAttr = attrs["type"];
				if (typeAttr == null) {
					RxLog.Error("RxNPCScript: Missing type on interaction response", new{scriptName=scriptName});
					// validate it agsint the known set of types
				} else if (typeAttr == "sequence") {
					var sequenceAttr = attrs["sequence"];
					// if we have a sequence to execute
					if (sequenceAttr != null) {
						newObj = new RxNPCScriptInteractionResponse();
						newObj.m_type = typeAttr;
						newObj.m_sequence = sequenceAttr;
						
						foreach (RxXMLNode child_loopVar in node.GetChildren() ?? new Vector<RxXMLNode>()) {
							RxXMLNode child = child_loopVar;
							
							// Unlike the VFX parser, conditions that fail to parse are dropped
							// silently here.
							var condition = RxNPCScriptCondition.ParseXML(child, scriptName);
							if (condition != null) {
								// add the condition since it parsed valid
								if (newObj.m_conditions == null) {
									newObj.m_conditions = new Vector<RxNPCScriptCondition>(0,false);
								}
								
								newObj.m_conditions.push(condition);
							}
						}
					} else {
						RxLog.Error("RxNPCScript: Missing interaction response sequence", new{scriptName=scriptName});
					}
					
				} else if (typeAttr == "ability") {
				}
				
			}
			return (newObj);
		}
		
		// simple getters for the response interaction
		internal virtual String GetSequence() {
			return (m_sequence);
		}
		
		// get the state of the conditions that need to be passed
		internal virtual Boolean ConditionsSatisfied(RxActor executingActor) {
			// All conditions must pass, checked in order with early exit; a response with no
			// conditions always passes.
			if (m_conditions != null) {
				foreach (RxNPCScriptCondition condition_loopVar in m_conditions) {
					RxNPCScriptCondition condition = condition_loopVar;
					if (condition.Evaluate(executingActor) == false) {
						return (false);
					}
				}
			}
			
			return (true);
		}
	}
}
