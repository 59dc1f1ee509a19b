using System;
using flash.geom;

namespace game.ui3d.core
{
	/// <summary>
	/// Used to communicate basic information about a particular RxTooltip to components that use it
	/// </summary>
	public class RxTooltipElementInfo : _root.Object
	{
		/// <summary>
		/// Possible values of showType.
		/// </summary>
		public const uint SHOW_ROLL_OVER = 0;
		public const uint SHOW_CLICK = 1;
		
		public Type tooltipClass;
		public String xflFileName;
		public String xflSymbolName;
		public String placement = "top";
		public double showDelay;
		public int uiLayer = -1;
		/// <summary>
		/// When the requested placement does not fit, the tooltip is flipped to another side.
		/// </summary>
		public Boolean autoFlipTooltip = true; // Automatically perform tooltip placement flipping if there is not enough room to show the tooltip in the desired placement
		public object data;
		public Point offset;
		public Point anchorPoint;
		public uint showType;
	}
}
