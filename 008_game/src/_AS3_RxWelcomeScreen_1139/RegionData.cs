
using _root;

#if !UNIFIED
	using engine.tween;
	using engine.math;
	using game.ui.events;
	using game.ui3d.graphics.utils;
	using game.ui3d.controls;
	using game.ui3d.util;
	using game.ui3d.dialogs;
	using game.actor;
	using flash.utils;
	using engine.social;
	using game.ui3d.core;
#endif

namespace _AS3_RxWelcomeScreen_1139
{
	/** @private **/
	public class RegionData : RxUI3DElement
	{
		public string regionId;
		public string localeId;
		
		public RegionData(string regionId, string localeId)
		{
			this.regionId = regionId;
			this.localeId = localeId;
		}
	}
}
