// NPC scripting condition for checking the state of an item in crafting


using System;
using game.inventory;
using game.messages.inventoryEscrow;
using game.actor;
using engine.core;





namespace game.npcscripting
{
	/// <summary>
	/// Holds an escrow type and, when evaluated, reports whether any slot of that type is still
	/// crafting but already finished or sped up; the state attribute is checked in ParseXML but not
	/// stored, since "itemReady" is the only state accepted.
	/// </summary>
	public class RxNPCScriptCraftingCondition : RxNPCScriptCondition
	{
		
		
		/// <summary>
		/// The default is the common type, which ParseXML rejects as an id, so every instance
		/// ParseXML returns holds a non-common escrow type.
		/// </summary>
		private int m_craftingType = (int)RxInventoryEscrow.Type.common;
		
		

		protected static RxNPCScriptCraftingCondition ParseXML(RxXMLNode node, String scriptName){
			
			RxNPCScriptCraftingCondition newObj = null;
			dynamic attrs = node.GetAttributes();
			
			if (attrs != null) {
				// validate id
				var idAttr = RxInventoryManager.StringToEscrowType(attrs["id"]);
				// Any id that StringToEscrowType maps to common is refused here and logged.
				if (idAttr != (int)RxInventoryEscrow.Type.common) {
					// validate type
					var stateAttr = attrs["state"] as String;
					if (stateAttr == "itemReady") {
						newObj = new RxNPCScriptCraftingCondition();
						
						newObj.m_craftingType = idAttr;
						
					} else {
						RxLog.Error("RxNPCScript: Unrecognized crafting state on crafting condition", new{state=stateAttr,scriptName=scriptName});
					}

				} else {
					RxLog.Error("RxNPCScript: Unknown crafting type on crafting condition", new{craftingType=idAttr, scriptName=scriptName});
				}
				
				
			}
			return (newObj);
		}

		private static Func<RxXMLNode, string, RxNPCScriptCraftingCondition> s_parser;
		internal static void RegisterParser() {
			var key = "crafting";
			// The delegate is created once and reused, so repeated RegisterParser calls hand the
			// base class the same delegate instance.
			if (s_parser == null) {
				s_parser = ParseXML;
			}
			var value = s_parser;
			RxNPCScriptCondition.RegisterParser(key, value);
		}

		protected override Boolean EvaluateInternal(RxActor executingActor) {

			var items = RxInventoryManager.GetEscrowItems((uint)m_craftingType);
			
			foreach(RxInventoryEscrow_SlotData item_loopVar in items){
				var i = item_loopVar;
				if(i != null && i.state == (uint)RxInventoryEscrow.SlotState.crafting){
					// A crafting slot counts as ready if a speed-up purchase date is set, if it
					// has no delivery date (NaN), or if the delivery date has arrived; e.g.
					// deliveryDate 100 with Now 120 gives -20, which is <= 0, so the result is
					// true.
					if(Double.IsNaN(i.speedUpPurchaseDate) == false || Double.IsNaN(i.deliveryDate) || (i.deliveryDate - RxDate.Now(false))<=0){
						return true;
					}
				}
			}
			
			// Also reached when the escrow list is empty or no slot is in the crafting state.
			return false;
		}
	}
}
