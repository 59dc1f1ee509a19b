using System;

using flash.geom;
using _root;

#if !UNIFIED
	using game.ui3d.controls;
	using game.ui3d.graphics.utils;
	using engine.math;
	using engine.graphics;
	using game.ui.events;
	using game.ui3d.core;
	using game.actor;
#endif

namespace _AS3_RxSpotlight_957
{
	/** @private **/
	public class RxSpotlightTarget : _root.Object
	{
		/** Optional **/
		public RxUI3DElement uiElement;
		
		/** Optional **/
		public RxActor entity;
		public Point offset;
		
		/** "uiElement" | "entity" | "point" | "global" **/
		public string type;
		
		/** "circle" | "rect" **/
		public RxShape shape;
		public double radius = Double.NaN;
	}
}
