/*
 * Shows a building's current stats with no next-level gain: every stat display is given the
 * improvement-unavailable marker instead of a value. OnSkinPartAdded keeps the description label
 * and a currency display, which starts hidden. OnChildrenCreated links that display to the local
 * player and to the building manager's resource limits, then runs RefreshDialogState. The refresh
 * fills capacity and production only for buildings that can generate collectible resources, and
 * hides protection unless its percentage is positive. It then fills one storage display per
 * storage type and shows the currency display for currency storage buildings.
 */
using System;
using System.Collections.Generic;
using PlayScript;
using Object = System.Object;
using PlayScript.DynamicRuntime;

using Math = System.Math;
using Number = System.Double;
using engine.core;
using engine.tween;
using game.actor;
using game.asset;
using game.building;
using game.core;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui.data;
using flash.events;
using engine.localization;
using _root;
using flash.utils;
namespace game.ui3d.building{
	public class RxBuildingInfoDialog : RxBuildingDialog
	{
		
		private RxTextLabel m_descriptionLabel;
		
		private RxCurrencyDisplay m_currencyDisplay;
		
		private bool m_isCurrencyStorage;
		
		public RxBuildingInfoDialog(RxBuilding building, string xflFileName = "building_dialog", string symbolName = null) : base(building, xflFileName, symbolName)
		{
		}
		
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if ((name == "descriptionLabel"))
			{
				m_descriptionLabel = (element as RxTextLabel);
			}
			else
			{
				if ((name == "currencyDisplay"))
				{
					m_currencyDisplay = (element as RxCurrencyDisplay);
					m_currencyDisplay.visible = false;
				}
			}
		}

		
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if ((m_currencyDisplay != null))
				{
					m_currencyDisplay.SetHero(RxHeroLocal.FindPlayer());
					// The display looks up item limits through the building manager's
					// GetResourceLimit, keyed by item name.
					m_currencyDisplay.SetCustomItemLimitFunction(new Func<string, Number>(RxBuildingManager.instance.GetResourceLimit));
				}
				// Runs only on success; the refresh itself skips all work while m_childrenCreated
				// is false.
				RefreshDialogState();
			}
		}
		
		override protected void RefreshDialogState()
		{
			base.RefreshDialogState();
			if (m_childrenCreated)
			{
				if (m_building.CanGenerateCollectibleResources())
				{
					if ((m_capacityDisplay != null))
					{
						Number improvementForNextLevel = RxBuildingUpgradeStatDisplay.s_improvementUnavailable;
						m_capacityDisplay.SetCapacityData(m_building.GetItemGenerated(), m_building.GetBuildingCapacity(), improvementForNextLevel);
					}
					if ((m_productionDisplay != null))
					{
						Number productionPerSecond = m_building.GetItemQuantityGeneratedPerSecond();
						Number productionPerHour = m_building.GetItemQuantityGenerated();
						// Production is shown per hour unless the building has only a per-second
						// rate, which is then scaled by 3600. Example: 0.5 per second and 0 per
						// hour give 1800, with showAsPerSecond true.
						bool showAsPerSecond = productionPerSecond > 0 && productionPerHour == 0;
						Number productionToShow = !showAsPerSecond ? productionPerHour : (Number)(productionPerSecond * 3600);
						Number improvementForNextLevel = RxBuildingUpgradeStatDisplay.s_improvementUnavailable;
						m_productionDisplay.SetProductionData(m_building.GetItemGenerated(), productionToShow, improvementForNextLevel, showAsPerSecond);
					}
				}
				if ((m_protectionDisplay != null))
				{
					Number protectionPercentage = m_building.GetProtectedResourcePercentage();
					// A zero, negative or NaN percentage hides the protection row. The value is a
					// fraction, so 0.25 is shown as 25.
					bool showProtection = protectionPercentage > 0 && !isNaN_fn.isNaN(protectionPercentage);
					m_protectionDisplay.visible = showProtection;
					if (showProtection)
					{
						Number improvementForNextLevel = RxBuildingUpgradeStatDisplay.s_improvementUnavailable;
						m_protectionDisplay.SetResourceProtectionData(protectionPercentage * 100, improvementForNextLevel);
					}
				}
				Dictionary storageDict = m_building.GetResourceStorageDictionary();
				var storageNextLevelDict = m_building.GetNextLevelResourceStorageDictionary();
				int storageDisplayIndex = 0;
				{
					var _from_27633 = Dictionary.GetKeyEnumerator(storageDict);
					while ( _from_27633.MoveNext() )
					{
						Object key = _from_27633.Current;
						string storageTypeName = PSConverter.ToString(key);
						// Storage types beyond the number of displays are dropped, and displays
						// past the last type keep whatever visibility they already had.
						if ((storageDisplayIndex >= (uint)m_storageDisplays.length))
						{
							break;
						}
						var storageDisplay = (RxBuildingUpgradeStatDisplay)(m_storageDisplays[storageDisplayIndex]);
						storageDisplay.visible = true;
						Number improvementForNextLevel = RxBuildingUpgradeStatDisplay.s_improvementUnavailable;
						storageDisplay.SetStorageData(storageTypeName, PSConverter.ToNumber(storageDict[storageTypeName]), improvementForNextLevel);
						++storageDisplayIndex;
						if ((m_currencyDisplay != null))
						{
							var buildingGroup = m_building.GetBuildingGroup();
							var buildingType = m_building.GetBuildingType();
							// For a currency storage building, each storage type overwrites the
							// display's item name, so it ends up showing the last type enumerated.
							var isCurrencyStorage = buildingType == "scrollStorage" || buildingGroup == "currencyStorage" || buildingGroup == "currencyStorages";
							if ((isCurrencyStorage))
							{
								m_currencyDisplay.SetCurrencyItemName(storageTypeName);
								m_currencyDisplay.SetCanPurchase(false);
								m_currencyDisplay.visible = true;
							}
						}
					}
				}
				if ((m_descriptionLabel != null))
				{
					m_descriptionLabel.SetLocaleId(m_building.GetBuildingDescriptionLocaleId());
				}
			}
		}
	}
}
