/*
 * Fills a tooltip that describes one resource currency, given by its item name. Skin parts from
 * the named layout symbol arrive one at a time through OnSkinPartAdded, which keeps the five text
 * labels and gives the two title labels fixed locale ids. SetData then fills the title, the hourly
 * production rate and the current amount against the limit, all read from the building manager at
 * the moment of the call. Labels not yet attached when SetData runs are skipped.
 */
using System;


using game.actor;
using game.building;
using game.core;
using game.inventory;
using game.localization;
using game.ui3d.controls;
using engine.core;
using game.building;
using game.localization;
using engine.math;
using engine.tween;
using game.ui3d.core;

namespace game.ui3d.building
{
	/// <summary>
	/// Tooltip for resource currencies.
	/// </summary>
	public class RxBuildingResourceCurrencyTooltip : RxTooltipBase
	{
		/// <summary>
		/// Both names are passed to the base constructor and are returned unchanged by the static
		/// getters.
		/// </summary>
		protected const string XFL_FILE_NAME = "tooltips";
		protected const string XFL_SYMBOL_NAME = "buildingResourceCurrencyTooltip";
		
		protected RxTextLabel m_titleLabel;
		protected RxTextLabel m_productionRateTitleLabel;
		protected RxTextLabel m_productionRateValueLabel;
		protected RxTextLabel m_storageCapacityTitleLabel;
		protected RxTextLabel m_storageCapacityValueLabel;
		
		public RxBuildingResourceCurrencyTooltip() : base(XFL_FILE_NAME, XFL_SYMBOL_NAME, false)
		{
			mouseEnabled = true;
			mouseChildren = true;
		}
		
		public static string GetXFLFileName()
		{
			return XFL_FILE_NAME;
		}
		
		public static string GetXFLSymbolName()
		{
			return XFL_SYMBOL_NAME;
		}
		
		/// <summary>
		/// Names matched here are not passed on to the base class; only unmatched names reach
		/// base.OnSkinPartAdded.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "titleLabel")
			{
				m_titleLabel = element as RxTextLabel;
			}
			else if (name == "productionRateTitleLabel")
			{
				m_productionRateTitleLabel = element as RxTextLabel;
				m_productionRateTitleLabel.SetLocaleId("building_resource_tooltip_production_rate_title");
			}
			else if (name == "productionRateValueLabel")
			{
				m_productionRateValueLabel = element as RxTextLabel;
			}
			else if (name == "storageCapacityTitleLabel")
			{
				m_storageCapacityTitleLabel = element as RxTextLabel;
				m_storageCapacityTitleLabel.SetLocaleId("building_resource_tooltip_storage_capacity_title");
			}
			else if (name == "storageCapacityValueLabel")
			{
				m_storageCapacityValueLabel = element as RxTextLabel;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		/// <summary>
		/// Sets the name of the resource currency this tooltip describes.
		/// </summary>
		public override void SetData(object data)
		{
			// Setting the same name again returns before anything is read, so the labels keep the
			// values from the earlier call.
			if (object.Equals(data, this._data))
			{
				return; // no change
			}
			
			base.SetData(data);
			
			// Non-string data is still stored by the base call but leaves every label unchanged.
			if (this._data is string)
			{
				string currencyName = this._data as string;
				if (m_titleLabel != null)
				{
					m_titleLabel.SetLocaleId(RxInventoryUtils.GetItemDisplayNameId(currencyName));
				}
				if (m_productionRateValueLabel != null)
				{
					// Example: a rate of 0.5 per second becomes 1800 per hour in the locale
					// argument.
					double productionRateInSeconds = RxBuildingManager.instance.GetResourceProductionQuantityPerSecond(currencyName);
					double productionRateInHours = productionRateInSeconds * 3600; // 60*60 = 3600
					m_productionRateValueLabel.SetLocaleId("building_resource_tooltip_production_rate_per_hour_value", _root.Array_fn.Array(new double[]{productionRateInHours}));
				}
				if (m_storageCapacityValueLabel != null)
				{
					// The storage label is filled only when a local player is found, although both
					// amounts come from the building manager.
					RxHeroLocal player = RxHeroLocal.FindPlayer();
					if (player != null)
					{
						// The casts truncate toward zero, so an amount of 12.9 shows as 12.
						int currentStorageAmount = (int) RxBuildingManager.instance.GetCurrentResourceAmount(currencyName);
						int storageCapacity = (int) RxBuildingManager.instance.GetResourceLimit(currencyName);
						m_storageCapacityValueLabel.SetLocaleId("building_resource_tooltip_storage_capacity_value", _root.Array_fn.Array(new int[]{currentStorageAmount, storageCapacity}));
					}
				}
			}
		}
	}
}
