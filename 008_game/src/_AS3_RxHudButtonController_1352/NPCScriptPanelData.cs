/*
 * Holds two optional names for an NPC script panel: a script name and a success sequence name.
 */
using System;
using PlayScript;
using game.data;
using game.ui.events;
using PlayScript.DynamicRuntime;

namespace _AS3_RxHudButtonController_1352
{
	public class NPCScriptPanelData : _root.Object
	{
		public string scriptName;

		public string successSequence;

		public NPCScriptPanelData(string scriptName = null, string successSequence = null) : base()
		{
			this.scriptName = scriptName;
			this.successSequence = successSequence;
		}
	}
}
