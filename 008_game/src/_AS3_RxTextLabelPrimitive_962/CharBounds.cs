using System;
using PlayScript.Dynamic;
using flash.geom;
using _root;
using _as3;

#if !UNIFIED
	using engine.math;
	using engine.commands;
	using engine.graphics.blitter;
	using engine.graphics.font.xml;
	using engine.graphics.font;
	using game.ui3d.controls;
	using game.ui3d.graphics.utils;
	using engine.textureatlas;
	using engine.resource;
	using engine.graphics;
	using game.ui3d.util;
	using engine.graphics.font.xml.rendering;
	using engine.resource.events;
	using game.ui3d.core;
	using game.actor.coins;
#endif

#line 1 "game/ui3d/text/RxTextLabelPrimitive.cs"
namespace _AS3_RxTextLabelPrimitive_962
{
	/** @private **/
	public class CharBounds : _root.Object
	{
		public uint charCode;
		public Rectangle bounds = new Rectangle();
	}
}
