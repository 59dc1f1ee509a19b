namespace game.ui3d.core
{
	/// <summary>
	/// Stands for scrolled content in RxScrollHelper: x and y are the content offset, width and
	/// height its size, and the maximums the furthest it can scroll.
	/// </summary>
	public interface RxIScrollProxy
	{
		double x { get; set; }

		double y { get; set; }

		double width { get; }

		double height { get; }

		double maxHorizontalScroll { get; }

		double maxVerticalScroll { get; }

		/// <summary>
		/// The visible length along the scroll axis.
		/// </summary>
		double GetViewportSize();
	}
}
