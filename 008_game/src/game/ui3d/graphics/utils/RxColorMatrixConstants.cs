/*
 * Holds shared, ready-built color matrices for darkening, brightening and tinting UI elements.
 * They are static readonly references, so every user shares one instance.
 * RxUIGPUSpriteInfo.colorMatrix copies whatever it is given, so assigning one of these there
 * leaves the shared matrix untouched.
 */
using engine.math;

using PlayScript;
using _root;
namespace game.ui3d.graphics.utils
{
	public class RxColorMatrixConstants : Object
	{
		
		/// <summary>
		/// Brightness presets run from -0.4 to 0.2. DARK_TRANSFORM and BUTTON_DOWN_DARKEN take the
		/// same -0.2 but are separate instances.
		/// </summary>
		public static readonly RxColorMatrix MORE_DARK_TRANSFORM = RxColorMatrix.CreateWithBrightness(-0.4);
		public static readonly RxColorMatrix DARK_TRANSFORM = RxColorMatrix.CreateWithBrightness(-0.2);
		public static readonly RxColorMatrix BUTTON_DOWN_DARKEN = RxColorMatrix.CreateWithBrightness(-0.2);
		public static readonly RxColorMatrix BRIGHTEN_LESS_TRANSFORM = RxColorMatrix.CreateWithBrightness(0.1);
		public static readonly RxColorMatrix BRIGHTEN_TRANSFORM = RxColorMatrix.CreateWithBrightness(0.2);
		public static readonly RxColorMatrix IDENTITY = new RxColorMatrix();
		/// <summary>
		/// CreateWithValues takes twenty numbers in four groups of five. In every filter below, the
		/// fourth group is 0, 0, 0, 1, 0.
		/// </summary>
		public static readonly RxColorMatrix SEPIA_FILTER = RxColorMatrix.CreateWithValues(0.393f, 0.769f, 0.189f, 0, 0, 0.349f, 0.686f, 0.168f, 0, 0, 0.272f, 0.534f, 0.131f, 0, 0, 0, 0, 0, 1, 0);
		/// <summary>
		/// Every value in the first three groups is one third, so all three outputs get the same
		/// weighted sum of the first three inputs.
		/// </summary>
		public static readonly RxColorMatrix BLACK_AND_WHITE_FILTER = RxColorMatrix.CreateWithValues(0.3333333333333333, 0.3333333333333333, 0.3333333333333333, 0, 0, 0.3333333333333333, 0.3333333333333333, 0.3333333333333333, 0, 0, 0.3333333333333333, 0.3333333333333333, 0.3333333333333333, 0, 0, 0, 0, 0, 1, 0);
		/// <summary>
		/// Each of the first three groups scales by 0.6 and puts 16 in its fifth slot. If the fifth
		/// slot is the offset column (m04..m34), then the text renderer sends it as 16 / 255.
		/// </summary>
		public static readonly RxColorMatrix DESATURATE_FILTER = RxColorMatrix.CreateWithValues(0.6, 0, 0, 0, 16, 0, 0.6, 0, 0, 16, 0, 0, 0.6, 0, 16, 0, 0, 0, 1, 0);
		/// <summary>
		/// The first group gets -48 in its fifth slot and the next two get -64, so the first
		/// channel is lowered less than the other two.
		/// </summary>
		public static readonly RxColorMatrix DARK_PLUS_RED_FILTER = RxColorMatrix.CreateWithValues(1, 0, 0, 0, -48, 0, 1, 0, 0, -64, 0, 0, 1, 0, -64, 0, 0, 0, 1, 0);
		public RxColorMatrixConstants() : base()
		{
		}
	}
}
