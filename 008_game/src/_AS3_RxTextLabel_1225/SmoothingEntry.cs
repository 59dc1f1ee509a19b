/*
 * Pairs a point size with a dynamic object of smoothing values that each instance creates empty.
 */
using System;
using System.Dynamic;
using PlayScript;


using _AS3_RxTextLabel_1225;


namespace _AS3_RxTextLabel_1225
{
	public partial class SmoothingEntry : _root.Object
	{
		public int pointSize;
		public object smoothingValues = _root.Object_fn.Object();
	}
}
