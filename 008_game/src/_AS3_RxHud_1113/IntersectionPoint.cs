using System;
using PlayScript.DynamicRuntime;
using flash.utils;
using PlayScript;
using _root;

#if !UNIFIED
	using engine.math;
	using game.ui3d.hud;
#endif

namespace _AS3_RxHud_1113
{
	/** @private **/
	public class IntersectionPoint : _root.Object
	{
		public int x;
		public int y;
		/** left | right | top | bottom **/
		public string edge;
		
		public IntersectionPoint(int x = 0, int y = 0, string edge = null)
		{
			this.x = x;
			this.y = y;
			this.edge = edge;
		}
	}
}
