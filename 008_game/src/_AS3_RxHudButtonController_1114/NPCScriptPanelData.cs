using System;

using flash.utils;
using PlayScript;
using _root;

#if !UNIFIED
	using game.ui3d.controls;
	using engine.network;
	using engine.social;
	using game.ui;
	using engine.resource;
	using game.ui3d.core;
#endif

namespace _AS3_RxHudButtonController_1114
{
	/** @private **/
	public class NPCScriptPanelData : _root.Object
	{
		public string scriptName;
		public string successSequence;
		
		public NPCScriptPanelData(string scriptName = null, string successSequence = null)
		{
			this.scriptName = scriptName;
			this.successSequence = successSequence;
		}
	}
}
