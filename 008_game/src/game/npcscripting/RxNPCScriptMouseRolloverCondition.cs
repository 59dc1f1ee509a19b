/*
 * A condition that holds while the evaluating actor is targeted. Its node needs no attributes, so
 * ParseXML always returns an instance, and RegisterParser hands it to the base class under the key
 * "mouseRollover".
 */
using System;
using game.actor;
using engine.core;



// RxNPCscriptingMouseRolloverCondition is a NPC scripting condition that checks whether the actor is targeted by the mouse


namespace game.npcscripting
{
	public class RxNPCScriptMouseRolloverCondition : RxNPCScriptCondition
	{
		
		

		protected static RxNPCScriptMouseRolloverCondition ParseXML(RxXMLNode node, String scriptName){
			return (new RxNPCScriptMouseRolloverCondition());
		}

		private static Func<RxXMLNode, string, RxNPCScriptMouseRolloverCondition> s_parser;
		internal static void RegisterParser() {
			var key = "mouseRollover";
			if (s_parser == null) {
				s_parser = ParseXML;
			}
			var value = s_parser;
			RxNPCScriptCondition.RegisterParser(key, value);
		}

		protected override Boolean EvaluateInternal(RxActor executingActor) {
			// A null actor yields false instead of throwing.
			return executingActor != null && executingActor.GetIsTargeted();
		}
	}
}
