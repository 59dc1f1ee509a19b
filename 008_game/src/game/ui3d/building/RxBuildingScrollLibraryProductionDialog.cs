
using game.core;
using game.actor;
using game.building;
using game.inventory;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.building
{
	/// <summary>
	/// A RxBuildingDialog for controlling production of battle pet upgrade resource (scrolls)
	/// by scroll libraries.
	/// </summary>
	public class RxBuildingScrollLibraryProductionDialog : RxBuildingDialog
	{
		// The base constructor makes a layout already loaded (and adds its production view) before this constructor's body runs.
		private RxScrollLibraryBuilding m_scrollLibraryBuilding { get { return m_building as RxScrollLibraryBuilding; } }
		private RxCurrencyDisplay m_scrollCurrencyDisplay;
		
		public RxBuildingScrollLibraryProductionDialog(RxScrollLibraryBuilding building) : base(building, "building_dialog", "scrolllibrary_make")
		{
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// The base handles every part first, and only then are the two scroll-specific parts
			// set up here.
			base.OnSkinPartAdded(name, element);
			
			if (name == "scrollProductionView")
			{
				RxBuildingScrollProductionView slotView = element as RxBuildingScrollProductionView;
				slotView.SetScrollLibraryBuilding(m_scrollLibraryBuilding);
				slotView.visible = true;
			}
			else if (name == "scrollCurrencyDisplay")
			{
				m_scrollCurrencyDisplay = element as RxCurrencyDisplay;
				m_scrollCurrencyDisplay.SetCurrencyItemName(game.building.RxScrollLibraryBuilding.s_scrollLibraryItemGenerated);
				// Purchasing is turned off because the scroll amount is capped by the storage
				// limit.
				m_scrollCurrencyDisplay.SetCanPurchase(false); // since can't buy more than storage limit
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			// The hero and limit function are set only once the children were created
			// successfully, because the currency display and tip text may not exist before that.
			if (success)
			{
				// set hero into the currency display
				if (m_scrollCurrencyDisplay != null)
				{
					m_scrollCurrencyDisplay.SetHero(RxHeroLocal.FindPlayer());
					// The display's limit comes from the building manager's per-resource limit
					// rather than the display's own item limit.
					m_scrollCurrencyDisplay.SetCustomItemLimitFunction(RxBuildingManager.instance.GetResourceLimit);
				}
				
				m_tipText.SetLocaleId(RxStringTable.BUILDING_LABEL_SCROLL_LIBRARY_TIP);
				m_tipText.visible = true;
			}
		}
	}
}
