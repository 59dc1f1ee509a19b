using System;

using _root;

#if !UNIFIED
	using engine.math;
	using game.ui3d.dialogs;
	using game.ui3d.controls;
	using engine.social;
	using game.ui3d.guilds;
	using game.ui;
	using game.ui3d.graphics.utils;
	using game.ui.events;
	using engine.resource;
	using flash.utils;
	using engine.tween;
	using game.ui3d.core;
#endif

namespace _AS3_RxABTestManager_855
{
	/** @private **/
	public class TestGroupRecord : _root.Object
	{
		public string m_testGroupName;
		
		/** positive float **/
		public double m_testGroupWeight = Double.NaN;
	}
}
