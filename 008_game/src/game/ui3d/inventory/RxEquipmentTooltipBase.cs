using System;
using game.messages.store;
using game.ui3d.controls;
using Array = _root.Array;

namespace game.ui3d.inventory
{
	/// <summary>
	/// Common base of the tooltips an inventory slot can show (the item tooltip, the item tooltip
	/// panel with its comparisons, and the skill tooltip). The inventory panel talks to any of them
	/// through this class: it adds an action button or an info line under the content and asks
	/// for the main item tooltip. The two rows share one place, so setting one clears the other.
	/// </summary>
	public class RxEquipmentTooltipBase : RxTooltipBase
	{
		public RxEquipmentTooltipBase(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
		}

		/// <summary>
		/// The item tooltip that shows the hovered item itself, or null when this tooltip shows
		/// something else.
		/// </summary>
		public virtual RxEquipmentTooltip GetMainTooltip()
		{
			return this as RxEquipmentTooltip;
		}

		/// <summary>
		/// Shows an action button labelled localeId that calls callback with callbackParams; a null
		/// localeId hides it. offer is the store offer the action buys, backgroundOverride an
		/// alternative button background, and forceVisible keeps the button even where the
		/// tooltip would normally not offer actions.
		/// </summary>
		public virtual void SetActionButtonLabel(string localeId, RxStore_OfferInfo offer, Delegate callback, Array callbackParams = null, string backgroundOverride = null, bool forceVisible = false)
		{
		}

		/// <summary>
		/// Shows an info line in the colour given as 0xRRGGBB; a null localeId hides it.
		/// </summary>
		public virtual void SetInfoLabelId(string localeId, Array localeParams = null, uint color = 0xFFFFFFu)
		{
		}
	}
}
