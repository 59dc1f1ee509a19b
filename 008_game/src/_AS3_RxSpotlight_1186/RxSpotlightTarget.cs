/*
 * Describes a spotlight target: a UI element or actor, an offset, type, shape and radius. The
 * radius stays NaN until it is set.
 */
using System;
using PlayScript;
using flash.geom;
using game.actor;
using game.ui3d.core;
using PlayScript.DynamicRuntime;

namespace _AS3_RxSpotlight_1186
{
	public class RxSpotlightTarget : _root.Object
	{
		public RxUI3DElement uiElement;

		public RxActor entity;

		public Point offset;

		public string type;

		public RxShape shape;

		public double radius = (double)double.NaN;

		public RxSpotlightTarget() : base()
		{
		}
	}
}
