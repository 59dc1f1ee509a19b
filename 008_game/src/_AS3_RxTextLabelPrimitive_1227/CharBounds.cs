/*
 * Holds a character code together with its bounding rectangle; the constructor starts the bounds
 * as an empty rectangle at the origin.
 */
using _root;
using flash.display;
using flash.events;
using flash.geom;
using PlayScript;
using System.Runtime.CompilerServices;
using game.ui3d.core;

#pragma warning disable 109
namespace _AS3_RxTextLabelPrimitive_1227{
	public class CharBounds : _root.Object
	{
		public uint charCode;
		public flash.geom.Rectangle bounds;
		
		public CharBounds():base()
		{
			// initialize property
			bounds = new flash.geom.Rectangle(0, 0, 0, 0);
		}
	}
}
