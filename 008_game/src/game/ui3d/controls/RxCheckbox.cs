/*
 * Toggle button that hides its icon while unselected and turns off automatic label layout.
 */
namespace game.ui3d.controls
{
	public class RxCheckbox : RxToggleButton
	{
		public RxCheckbox(string xflFileName = null, string symbolName = null) : base(xflFileName, symbolName)
		{
			this.SetHideIconWhenUnselected(true);
			this.SetAutoLayoutLabel(false, false);
		}
	}
}
