/*
 * Implements the inventory-view interface as a bare layout element: the constructor hands its
 * arguments to the base element, and InitializeView and CloseView do nothing.
 */
using game.actor;
using game.crafting;
using game.inventory;
using game.network;
using game.store;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using PlayScript;
using _root;

namespace game.ui3d.enchanting
{
	public class RxEnchantingTimerView : RxXFLElement, RxIUIInventoryView
	{
		// --------------------------------------
		// PUBLIC
		// --------------------------------------

		public RxEnchantingTimerView(string xflFileName = null, string symbolName = null, bool preloadBitmaps=false, uint frame = 0):base(xflFileName, symbolName, preloadBitmaps, frame)
		{
            
		}

		// -------------------------
		public virtual void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
		}

		public virtual void CloseView()
		{

		}
	}
}
