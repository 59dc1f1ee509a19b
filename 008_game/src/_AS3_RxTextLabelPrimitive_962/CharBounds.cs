using System;

using flash.geom;
using _root;

#if !UNIFIED
	using engine.math;
	using engine.graphics.font;
	using game.ui3d.controls;
	using game.ui3d.graphics.utils;
	using engine.resource;
	using engine.graphics;
	using game.ui3d.util;
	using game.ui3d.core;
#endif

namespace _AS3_RxTextLabelPrimitive_962
{
	/** @private **/
	public class CharBounds : _root.Object
	{
		public uint charCode;
		public Rectangle bounds = new Rectangle();
	}
}
