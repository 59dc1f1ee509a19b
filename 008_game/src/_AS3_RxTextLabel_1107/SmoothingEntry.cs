/*
 * Maps one point size to an untyped object of smoothing values, initially empty.
 */
namespace _AS3_RxTextLabel_1107
{
	public class SmoothingEntry : _root.Object
	{
		public    SmoothingEntry()
		{
		}

		public int pointSize;
		public object smoothingValues = _root.Object_fn.Object();
	}
}
