/*
 * A toggle tab that rebuilds its look on every display update: filters are cleared, a lighter
 * filter is added on hover, and the tab is half transparent when disabled. Setting enabled forces
 * this redraw.
 */
namespace game.ui3d.controls
{
	using game.ui3d.graphics.utils;

	public class RxGamePanelTab : RxToggleButton
	{
		public RxGamePanelTab() : base()
		{
		}

		public override bool enabled
		{
			set
			{
				base.enabled = value;
				this.InvalidateDisplayState();
			}
		}

		protected override void UpdateDisplayState()
		{
			base.UpdateDisplayState();
			this.RemoveAllColorMatrices();
			if (this.IsMouseOver())
			{
				this.AddColorMatrix(RxColorMatrixConstants.BRIGHTEN_LESS_TRANSFORM);
			}
			this.alpha = (this.IsEnabled() ? 1.0 : 0.5);
		}

		private const int MIN_WIDTH = 111;
	}
}
