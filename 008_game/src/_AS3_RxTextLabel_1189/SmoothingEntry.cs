/*
 * Holds a point size and a dynamic object of smoothing values that starts empty.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _AS3_RxTextLabel_1189
{
	public class SmoothingEntry : _root.Object
	{
		public int pointSize;

		public object smoothingValues = _root.Object_fn.Object();

		public SmoothingEntry() : base()
		{
		}
	}
}
