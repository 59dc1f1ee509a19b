/*
 * Pairs a character code with its bounds rectangle, which starts as an empty rectangle at the
 * origin instead of null.
 */
using System;
using PlayScript;
using flash.geom;
using engine.graphics;
using engine.math;
using System.Runtime.CompilerServices;
using PlayScript.DynamicRuntime;

namespace _AS3_RxTextLabelPrimitive_1191
{
	public class CharBounds : _root.Object
	{
		public uint charCode;

		public Rectangle bounds;

		public CharBounds() : base()
		{
			bounds = new Rectangle(0, 0, 0, 0);
		}
	}
}
