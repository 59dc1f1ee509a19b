// NPC scripting condition for determining if the bounty board should be available



using System;
using game.mission;
using engine.core;
using game.actor;



// RxNPCScriptBountyCondition is a simple NPC scripting property that determines if a bounty has been spawned or not yet

namespace game.npcscripting
{
	public class RxNPCScriptingBountyCondition : RxNPCScriptCondition
	{
		
		
		private Boolean m_newBountyAvailable;
		
		

		/// <summary>
		/// Only "newBounty" is accepted, and the parsed condition carries no settings, so
		/// m_newBountyAvailable stays at its default.
		/// </summary>
		protected static RxNPCScriptingBountyCondition ParseXML(RxXMLNode node, String scriptName){
			
			RxNPCScriptingBountyCondition newObj = null;
			dynamic attrs = node.GetAttributes();
			
			if (attrs != null) {
				var stateAttr = attrs["state"] as String;
				if (stateAttr == "newBounty") {
					newObj = new RxNPCScriptingBountyCondition();
				} else {
					RxLog.Error("RxNPCScript: Unrecognized bounty state", new{state=stateAttr, scriptName=scriptName});
				}
			}
			return (newObj);
		}

		private static Func<RxXMLNode, string, RxNPCScriptingBountyCondition> s_parser;
		internal static void RegisterParser() {
			var key = "bounty";
			if (s_parser == null) {
				s_parser = ParseXML;
			}
			var value = s_parser;
			RxNPCScriptCondition.RegisterParser(key, value);
		}

		protected override Boolean EvaluateInternal(RxActor executingActor) {
			// The result depends only on the mission manager; the executing actor is not
			// consulted.
			return game.mission.RxMissionManager.instance.IsMissionAvailableAndNew();
		}
	}
}
