/*
 * A character code with its bounds rectangle, which starts at the origin with zero size.
 */
namespace _AS3_RxTextLabelPrimitive_1109
{
	public class CharBounds : _root.Object
	{
		public    CharBounds()
		{
			bounds = new flash.geom.Rectangle(0, 0, 0, 0);
		}

		public uint charCode;
		public flash.geom.Rectangle bounds;
	}
}
