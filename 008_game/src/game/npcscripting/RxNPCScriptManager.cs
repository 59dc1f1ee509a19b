/*
 * Builds a table of NPC scripts keyed by name from the children of a config root node, and looks
 * scripts up by name. Initialize registers every condition parser first, so the parsers are in
 * place before any script node is parsed.
 */
using System;
using engine.core;



// RxNPCSCriptManager handles the loading from the config file for npcscripts and to execute the proper actions.







namespace game.npcscripting
{
	public class RxNPCScriptManager : Object
	{
		
		
		/// <summary>
		/// This is a static dynamic object used as a dictionary from script name to script, and
		/// FindScript reads from it.
		/// </summary>
		private static dynamic s_scripts = new _root.Object();
		
		

		public static void Initialize(RxXMLNode rootNode){
			// register for the conditions that are default
			RxNPCScriptAbilityCondition.RegisterParser();
			RxNPCScriptApprenticeCondition.RegisterParser();
			RxNPCScriptCraftingCondition.RegisterParser();
			RxNPCScriptInventoryCondition.RegisterParser();
			RxNPCScriptMissionCondition.RegisterParser();
			RxNPCScriptTutorialCondition.RegisterParser();
			RxNPCScriptMouseRolloverCondition.RegisterParser();
			RxNPCScriptingBountyCondition.RegisterParser();
			RxNPCScriptEventCondition.RegisterParser();
			RxNPCScriptDeviceCondition.RegisterParser();
			RxNPCScriptBuildingCondition.RegisterParser();
			
			if (rootNode != null) {
				RxXMLNode child;
				
				// A null child list is treated as empty.
				foreach (RxXMLNode child_loopVar in rootNode.GetChildren() ?? new _root.Vector<RxXMLNode>()) {
					child = child_loopVar;
					dynamic attrs = child.GetAttributes();
					if (attrs != null) {
						var name = attrs["name"] as String;
						if (name != null) {
							// need to confirm that an npc script doesn't already exist
							if(PlayScript.Dynamic.hasOwnProperty(s_scripts,name) == false)
							{
								RxNPCScript script = RxNPCScript.ParseXML(child, name);
								s_scripts[name] = script;
							}else{
								RxLog.Error("RxNPCScript: Duplicate NPC script", new{scriptName = name});
							}
						} else {
							RxLog.Error("RxNPCScript: Missing NPC script name");
						}
					}
				}
			}
		}
		
		public static RxNPCScript FindScript(String scriptName){
			// The as-cast gives null for any stored value that is not an RxNPCScript.
			return s_scripts != null ? s_scripts[scriptName] as RxNPCScript : null;
		}
	}
}
