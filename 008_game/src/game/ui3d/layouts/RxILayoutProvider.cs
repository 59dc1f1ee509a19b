using game.ui3d.core;

namespace game.ui3d.layouts
{
	/// <summary>
	/// An element that owns a layout and supplies it with cells by index (data grids and element
	/// containers). Layouts ask it for cells and the container they sit in, and the scroll proxy
	/// asks it for the layout.
	/// </summary>
	public interface RxILayoutProvider
	{
		RxLayoutBase GetLayout();

		/// <summary>
		/// numItemsChanged is true when items were added or removed, so the layout recounts them.
		/// </summary>
		void InvalidateLayout(bool numItemsChanged = false);

		RxUI3DElement CreateCellForIndex(int index, bool addToStage);

		RxUI3DElement GetCellForIndex(int index);

		RxUI3DElement GetCellContainer();

		bool IsCellIndexSeparator(int index);

		void DisposeCell(RxUI3DElement cell);
	}
}
