/*
 * Fishery upgrade dialog. Once the layout is built, it compares the fishery's current level with
 * the next one. It shows the fish made now and after upgrading, along with XP per fish, capacity
 * and production rate, each with the gain the upgrade brings. Improvement labels are hidden when
 * the next level gives no gain. All values are read once in OnChildrenCreated and are not redrawn
 * on later refreshes.
 */
namespace game.ui3d.building
{
	using game.building;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.asset;
	using engine.core;
	using game.inventory;
	using game.scene;
	using PlayScript;
	using _root;
	
	public class RxBuildingFisheryUpgradeDialog : RxBuildingUpgradeDialog
	{
		#region Private MemberVariables

		private RxButton m_unlockedFishTypeIcon;

		private RxButton m_currentFishTypeIcon;

		private RxBitmap m_xpImprovement;

		private RxTextLabel m_currentXpLabel;

		private RxTextLabel m_xpImprovementLabel;

		private RxTextLabel m_currentCapacityLabel;

		private RxTextLabel m_capacityImprovementLabel;

		private RxTextLabel m_currentRateLabel;

		private RxTextLabel m_rateImprovementLabel;

		private RxTextLabel m_currentFishTypeLabel;

		private RxTextLabel m_unlockedFishTypeLabel;

		private RxTextLabel m_unlocksLabel;

		#endregion

		public RxBuildingFisheryUpgradeDialog( RxBuilding building ) : base(building, -1, "building_dialog", "fishery_upgrade")
		{
		}

		#region Protected Methods

		/// <summary>
		/// Stores each named part. Only the unlocks label gets its text at once; the rest are
		/// filled in OnChildrenCreated.
		/// </summary>
		protected override void OnSkinPartAdded( string name, RxUI3DElement element )
		{
			base.OnSkinPartAdded(name, element);
			if (name == "unlockedFishType")
			{
				m_unlockedFishTypeIcon = element as RxButton;
			}
			else if (name == "currentFishType")
			{
				m_currentFishTypeIcon = element as RxButton;
			}
			else if (name == "xpImprovement")
			{
				m_xpImprovement = element as RxBitmap;
			}
			else if (name == "currentXpLabel")
			{
				m_currentXpLabel = element as RxTextLabel;
			}
			else if (name == "xpImprovementLabel")
			{
				m_xpImprovementLabel = element as RxTextLabel;
			}
			else if (name == "currentCapacityLabel")
			{
				m_currentCapacityLabel = element as RxTextLabel;
			}
			else if (name == "capacityImprovementLabel")
			{
				m_capacityImprovementLabel = element as RxTextLabel;
			}
			else if (name == "currentRateLabel")
			{
				m_currentRateLabel = element as RxTextLabel;
			}
			else if (name == "rateImprovementLabel")
			{
				m_rateImprovementLabel = element as RxTextLabel;
			}
			else if (name == "currentFishTypeLabel")
			{
				m_currentFishTypeLabel = element as RxTextLabel;
			}
			else if (name == "unlockedFishTypeLabel")
			{
				m_unlockedFishTypeLabel = element as RxTextLabel;
			}
			else if (name == "unlocksLabel")
			{
				m_unlocksLabel = element as RxTextLabel;
				m_unlocksLabel.SetLocaleId("building_label_fish_upgrade_unlocks");
			}
		}

		protected override void OnChildrenCreated( bool success )
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				string itemGenerated = m_building.GetItemGenerated();
				string nextLevelItemGenerated = m_building.GetNextLevelItemGenerated();
				// Both tooltips pass the building title locale id as their title parameter: one
				// for the fish produced after the upgrade and one for the fish produced now.
				if (m_unlockedFishTypeIcon != null)
				{
					m_unlockedFishTypeIcon.SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl(nextLevelItemGenerated));
					dynamic tooltipData = Object_fn.Object();
					tooltipData.titleParams = new Array(m_building.GetBuildingTitleLocaleId());
					tooltipData.titleId = "building_tooltip_upgradingProducedFish";
					m_unlockedFishTypeIcon.SetTooltip(tooltipData);
				}
				if (m_currentFishTypeIcon != null)
				{
					m_currentFishTypeIcon.SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl(itemGenerated));
					dynamic currentTooltipData = Object_fn.Object();
					currentTooltipData.titleId = "building_tooltip_currentlyProducedFish";
					currentTooltipData.titleParams = new Array(m_building.GetBuildingTitleLocaleId());
					m_currentFishTypeIcon.SetTooltip(currentTooltipData);
				}
				// XP per fish comes from the item table's fusionXP column.
				int mappedInt = RxGlobalAssets.s_itemCSV.GetMappedInt("fusionXP", itemGenerated);
				if (m_currentXpLabel != null)
				{
					m_currentXpLabel.SetLocaleId("building_label_fish_xpAmount", Array_fn.Array(new int[] { mappedInt }));
				}
				if (m_xpImprovementLabel != null)
				{
					int value = RxGlobalAssets.s_itemCSV.GetMappedInt("fusionXP", nextLevelItemGenerated);
					// Example: a current fish worth 10 XP and a next fish worth 15 XP shows an
					// improvement of 5. Equal or lower next XP hides the label.
					if (value > mappedInt)
					{
						m_xpImprovementLabel.SetLocaleId("building_label_fish_xpImprovement", Array_fn.Array(new int[] { value - mappedInt }));
						m_xpImprovementLabel.visible = true;
					}
					else
					{
						m_xpImprovementLabel.visible = false;
					}
				}
				int buildingCapacity = m_building.GetBuildingCapacity();
				if (m_currentCapacityLabel != null)
				{
					m_currentCapacityLabel.SetLocaleId("building_label_fish_capacityAmount", Array_fn.Array(new int[] { buildingCapacity }));
				}
				if (m_capacityImprovementLabel != null)
				{
					int nextLevelCapacity = m_building.GetNextLevelCapacity();
					// The same rule applies to capacity: 20 now and 30 next shows 10, and no rise
					// hides the label.
					if (nextLevelCapacity > buildingCapacity)
					{
						m_capacityImprovementLabel.SetLocaleId("building_label_fish_capacityImprovement", Array_fn.Array(new int[] { nextLevelCapacity - buildingCapacity }));
						m_capacityImprovementLabel.visible = true;
					}
					else
					{
						m_capacityImprovementLabel.visible = false;
					}
				}
				double itemQuantityGeneratedPerSecond = m_building.GetItemQuantityGeneratedPerSecond();
				double itemQuantityGenerated = m_building.GetItemQuantityGenerated();
				// Per-second mode applies when the building has a per-second rate and no fixed
				// quantity; the rate is then shown per hour. Example: 0.01 per second gives 36 per
				// hour, and a next rate of 0.015 gives an improvement of 0.005 times 3600, which
				// is 18. Otherwise the fixed quantities and their difference are used as they are.
				bool isGeneratedPerSecond = (itemQuantityGeneratedPerSecond > 0.0) && (itemQuantityGenerated == 0.0);
				double value1 = !isGeneratedPerSecond ? itemQuantityGenerated : (itemQuantityGeneratedPerSecond * 3600.0);
				double d = !isGeneratedPerSecond ? (m_building.GetNextLevelItemQuantityGenerated() - itemQuantityGenerated) : ((m_building.GetNextLevelItemQuantityGeneratedPerSecond() - itemQuantityGeneratedPerSecond) * 3600.0);
				if (m_currentRateLabel != null)
				{
					m_currentRateLabel.SetLocaleId(!isGeneratedPerSecond ? "building_label_productionAmount" : "building_label_fish_productionPerHour", Array_fn.Array(new double[] { value1 }));
				}
				if (m_rateImprovementLabel != null)
				{
					// The improvement text is always set, but the label shows only for a positive
					// gain that is not equal to s_improvementUnavailable.
					m_rateImprovementLabel.visible = (d != RxBuildingUpgradeStatDisplay.s_improvementUnavailable) && (d > 0.0);
					m_rateImprovementLabel.SetLocaleId(!isGeneratedPerSecond ? "building_label_productionImprovement" : "building_label_productionPerHourImprovement", Array_fn.Array(new double[] { d }));
				}
				// Fish names use the item display name locale ids of the current and next
				// generated items.
				if (m_currentFishTypeLabel != null)
				{
					m_currentFishTypeLabel.SetLocaleId(RxInventoryUtils.GetItemDisplayNameId(itemGenerated));
				}
				if (m_unlockedFishTypeLabel != null)
				{
					m_unlockedFishTypeLabel.SetLocaleId(RxInventoryUtils.GetItemDisplayNameId(nextLevelItemGenerated));
				}
			}
		}

		#endregion
	}
}
