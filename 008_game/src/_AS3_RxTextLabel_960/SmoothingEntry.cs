using System;
using System.Collections.Generic;

using _root;

#if !UNIFIED
	using game.ui3d.controls;
	using engine.math;
	using engine.resource;
	using game.ui3d.util;
	using game.ui3d.core;
#endif

namespace _AS3_RxTextLabel_960
{
	/** @private **/
	public class SmoothingEntry : _root.Object
	{
		/// the size (in px) of the letters; this value may or may not have been adjusted (by pre-scaling)
		public int pointSize;
	
		/// a Dictionary that contains the smoothing for the Renderer in use
		public object smoothingValues = Object_fn.Object();
	}
}
