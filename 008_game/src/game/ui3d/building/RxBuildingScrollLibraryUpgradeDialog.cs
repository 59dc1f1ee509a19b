/*
 * Extends the building upgrade dialog for a scroll library with a preview of the production slot
 * that the next level unlocks. OnSkinPartAdded first lets the base class handle each part, then
 * keeps the slot icon and four labels. While the library has resources pending, the
 * unavailable-upgrade text and portrait switch to a message naming the building; otherwise the
 * base versions are used. RefreshDialogState runs the base refresh and then, once children exist,
 * fills each attached part from the next-level slot duration and amount.
 */
using System;


using PlayScript.DynamicRuntime;
using engine.localization;
using game.building;
using game.localization;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.building
{
	/// <summary>
	/// RxBuildingDialog subclass for upgrading scroll libraries that show number of slots unlocked
	/// at the next level/production slot that will be unlocked as well.
	/// </summary>
	public class RxBuildingScrollLibraryUpgradeDialog : RxBuildingUpgradeDialog
	{
		// The base constructor makes a layout already loaded (and refreshes the dialog) before this constructor's body runs.
		private RxScrollLibraryBuilding m_scrollLibraryBuilding { get { return m_building as RxScrollLibraryBuilding; } }
		
		/// <summary>
		/// Any of these stays null when the layout lacks that part, and each use below checks for
		/// null first.
		/// </summary>
		private RxButton m_productionSlotIcon;
		private RxTextLabel m_unlocksLabel;
		private RxTextLabel m_readyInLabel;
		private RxTextLabel m_productionSlotAmountLabel;
		private RxTextLabel m_productionSlotDurationLabel;
		
		public RxBuildingScrollLibraryUpgradeDialog(RxScrollLibraryBuilding building) : base(building, -1, "building_dialog", "scrolllibrary_upgrade")
		{
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			
			if (name == "unlockedProductionSlotIcon")
			{
				m_productionSlotIcon = element as RxButton;
			}
			else if (name == "unlocksLabel")
			{
				m_unlocksLabel = element as RxTextLabel;
			}
			else if (name == "readyInLabel")
			{
				m_readyInLabel = element as RxTextLabel;
			}
			else if (name == "productionSlotAmountLabel")
			{
				m_productionSlotAmountLabel = element as RxTextLabel;
			}
			else if (name == "productionSlotDurationLabel")
			{
				m_productionSlotDurationLabel = element as RxTextLabel;
			}
		}
		
		protected override string GetUpgradeUnavailableText()
		{
			string ret = null;
			
			// IsPendingResources is checked here and again in GetUpgradeUnavailablePortraitURL, so
			// the text and the portrait follow the same condition.
			if (m_scrollLibraryBuilding.IsPendingResources())
			{
				
				ret = RxLocalizationManager.GetStringByName(RxStringTable.BUILDING_ERROR_SCROLL_LIBRARY_CURRENTLY_PRODUCING,
																				_root.Array_fn.Array(new string[] { m_scrollLibraryBuilding.GetBuildingTitleLocaleId() }));
			}
			else
			{
				ret = base.GetUpgradeUnavailableText();
			}
			
			return ret;
		}
		
		protected override string GetUpgradeUnavailablePortraitURL()
		{
			string ret;
			
			if (m_scrollLibraryBuilding.IsPendingResources())
			{
				ret = RxAssetPath.PORTAIT_GARRIC_WARNING;
			}
			else
			{
				ret = base.GetUpgradeUnavailablePortraitURL();
			}
			
			return ret;
		}
		
		protected override void RefreshDialogState()
		{
			base.RefreshDialogState();
			
			// Before the skin parts exist, only the base refresh runs.
			if (m_childrenCreated)
			{
				if (m_unlocksLabel != null)
				{
					m_unlocksLabel.SetLocaleId(RxStringTable.BUILDING_LABEL_UNLOCKS_SCROLL);
				}
				
				if (m_productionSlotIcon != null)
				{
					m_productionSlotIcon.SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl(RxScrollLibraryBuilding.s_scrollLibraryItemGenerated, true, 3));
					
					// The tooltip data is an object with a single titleId key.
					object tooltipData = _root.Object_fn.Object(new string[]{"titleId"}, new object[]{RxStringTable.BUILDING_TOOLTIP_SCROLL_LIBRARY_UPGRADE_SLOT});
					m_productionSlotIcon.SetTooltip(tooltipData);
				}
				
				if (m_readyInLabel != null)
				{
					m_readyInLabel.SetLocaleId(RxStringTable.BUILDING_LABEL_READY_IN);
				}
				
				if (m_productionSlotDurationLabel != null)
				{
					// Milliseconds become whole seconds: 90500 ms divides to 90.5 and the int cast
					// gives 90.
					m_productionSlotDurationLabel.SetText(RxLocalizedDate.SecondsFormattedWithPreset((int) (m_scrollLibraryBuilding.GetNextLevelSlotDurationInMillis()/1000)));
				}
				
				if (m_productionSlotAmountLabel != null)
				{
					// The amount is truncated to an int before it is formatted.
					m_productionSlotAmountLabel.SetTextToFormattedInt((int) m_scrollLibraryBuilding.GetNextLevelSlotAmount());
				}
			}
		}
	}
}
