using game.actor;

namespace game.ui3d.inventory
{
	/// <summary>
	/// A view shown on the left side of the inventory panel (inventory pod, forge, enchanting,
	/// promotion timer). The panel initializes the view when it is shown and closes it when another
	/// view replaces it or the panel hides.
	/// </summary>
	public interface RxIUIInventoryView
	{
		void InitializeView(RxHero hero, RxInventoryPanel owner);

		void CloseView();
	}
}
