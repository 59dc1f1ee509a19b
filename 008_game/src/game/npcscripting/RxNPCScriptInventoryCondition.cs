// NPC scripting condition for checking inventory state


using System;
using game.inventory;
using game.actor;
using engine.core;




// RxNPCScriptInventoryCondition defines the script condition for checking against the inventoryManager to see if the and item is unidentified

namespace game.npcscripting
{
	public class RxNPCScriptInventoryCondition : RxNPCScriptCondition
	{
		
		
		private static Func<RxXMLNode, string, RxNPCScriptInventoryCondition> s_parser;
		
		

		/// <summary>
		/// Only "unidentifiedItem" is accepted; other states log and return null.
		/// </summary>
		protected static RxNPCScriptInventoryCondition ParseXML(RxXMLNode node, String scriptName){
			
			RxNPCScriptInventoryCondition newObj = null;
			dynamic attrs = node.GetAttributes();
			
			if (attrs != null) {
				// validate the state
				var stateAttr = attrs["state"] as String;
				if (stateAttr == "unidentifiedItem") {
					newObj = new RxNPCScriptInventoryCondition();
				} else {
					RxLog.Error("RxNPCScript: Unrecognized inventory state", new{state=stateAttr,scriptName=scriptName});
				}
				
				
			}
			return (newObj);
		}

		internal static void RegisterParser() {
			var key = "inventory";
			if (s_parser == null) {
				s_parser = ParseXML;
			}
			var value = s_parser;
			RxNPCScriptCondition.RegisterParser(key, value);
		}

		protected override Boolean EvaluateInternal(RxActor executingActor) {
			
			var inventory = RxInventoryManager.GetLocalPlayerInventory();
			// With no local player inventory loaded the condition is false rather than failing.
			if (inventory != null) {
				return inventory.GetNumUnidentifiedItems() > 0;
			} else {
				return false;
			}
		}
	}
}
