/*
 * Pairs a script name with a success sequence string in a plain data object.
 */
using System;
using PlayScript;
using _AS3_RxHudButtonController_1392;


namespace _AS3_RxHudButtonController_1392 {
	public class NPCScriptPanelData : _root.Object
	{
		public string scriptName;
		public string successSequence;
		
		/// <summary>
		/// Omitted arguments default to null, leaving the fields null.
		/// </summary>
		public NPCScriptPanelData (string scriptName = null, string successSequence = null) {
			this.scriptName = scriptName;
			this.successSequence = successSequence;
		}
	}
	
}
