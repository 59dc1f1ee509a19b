/*
 * Button subclass that forwards optional file and symbol names to RxButton, fixing the two
 * remaining base arguments at false and zero.
 */
namespace game.ui3d.controls
{
	public class RxToggleButton : RxButton
	{
		//======================================
		// CONSTRUCTOR
		//======================================
		public RxToggleButton(string xflFileName = null, string symbolName = null) : base(xflFileName, symbolName, false, 0u)
		{
		}
	}
}
