/*
 * Loads resource cost tiers from a CSV into per-resource lists sorted by ascending maximum amount,
 * then answers which store offer covers a given amount and builds one combined offer that prices
 * the shortfall of the items a cost requires. The constructor publishes the manager as the static
 * instance, and Initialize must run before any lookup, since the dictionary stays empty until
 * BuildCosts fills it. GetDeficitCostOffer calls GetOfferName for each short item, finds that
 * offer in the store and prorates its price by the missing quantity.
 */
using System;
using System.Collections.Generic;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;


namespace _AS3_RxResourceCostManager_283{
	/// <summary>
	/// One CSV row: the largest resource amount this tier covers and the offer name used for it.
	/// </summary>
	public class ResourceCost : global::_root.Object
	{
		public int m_resourceMax;
		public string m_offerName;
		public ResourceCost() {}
		}
	}

namespace game{
	public class RxResourceCostManager : global::_root.Object
	{
		private static global::game.RxResourceCostManager s_instance;
		public static global::game.RxResourceCostManager instance { get { return s_instance; } }
		
		/// <summary>
		/// Maps a resource name to its Vector of ResourceCost tiers, sorted ascending by
		/// m_resourceMax once BuildCosts finishes.
		/// </summary>
		protected global::flash.utils.Dictionary m_resourceCosts = new global::flash.utils.Dictionary(false);
		
		public RxResourceCostManager() {
			// Each construction overwrites the shared instance, so the last manager built is the
			// one returned.
			s_instance = this;
		}
		
		public virtual void Initialize() {
			BuildCosts();
		}
		
		protected virtual void BuildCosts() {
			dynamic costsCSV = (game.asset.RxGlobalAssets.s_resourceCostsCSV as dynamic);
			global::_root.Vector<global::_AS3_RxResourceCostManager_283.ResourceCost> resourceCosts;
			
			// Row 0 is skipped; every later row adds one tier.
			for (int i = 1;i < (int)costsCSV.rows;i++) {
				string resourceName = (costsCSV.GetColString("resourceName",i) as string);
				dynamic resourceCost = new global::_AS3_RxResourceCostManager_283.ResourceCost();
				((global::_AS3_RxResourceCostManager_283.ResourceCost)resourceCost).m_resourceMax = costsCSV.GetColInt("resourceMaxAmount",i,0);
				((global::_AS3_RxResourceCostManager_283.ResourceCost)resourceCost).m_offerName = costsCSV.GetColString("resourceCostOffer",i);
				
				// The first row for a name creates its list, and later rows with the same name
				// append to it.
				resourceCosts = (global::_root.Vector<global::_AS3_RxResourceCostManager_283.ResourceCost>)PSConverter.UntypedToObject((m_resourceCosts[resourceName]));
				if (resourceCosts == null) {
					resourceCosts = new global::_root.Vector<global::_AS3_RxResourceCostManager_283.ResourceCost>((uint)(0), false);
					m_resourceCosts[resourceName] = resourceCosts;
				}
				resourceCosts.push((global::_AS3_RxResourceCostManager_283.ResourceCost)resourceCost);
			}
			
			foreach (var v_resourceCosts in m_resourceCosts.Values) {
				resourceCosts = (global::_root.Vector<global::_AS3_RxResourceCostManager_283.ResourceCost>)PSConverter.UntypedToObject((v_resourceCosts));
				// Sorting ascending lets GetOfferName return the smallest tier whose maximum fits
				// the amount.
				resourceCosts.sort(new System.Func<global::_AS3_RxResourceCostManager_283.ResourceCost,global::_AS3_RxResourceCostManager_283.ResourceCost,int>(CompareResourceCost));
			}
		}
		
		protected static int CompareResourceCost(global::_AS3_RxResourceCostManager_283.ResourceCost resourceCost1,global::_AS3_RxResourceCostManager_283.ResourceCost resourceCost2) {
			return resourceCost1.m_resourceMax-resourceCost2.m_resourceMax;
		}

		public virtual string GetOfferName(string resourceName,int resourceAmount) {
			global::_root.Vector<global::_AS3_RxResourceCostManager_283.ResourceCost> resourceCosts = (global::_root.Vector<global::_AS3_RxResourceCostManager_283.ResourceCost>)PSConverter.UntypedToObject((m_resourceCosts[resourceName]));
			global::_AS3_RxResourceCostManager_283.ResourceCost resourceCost = null;
			
			// Example: tiers 100 "A" and 500 "B"; an amount of 300 returns "B", while 600 matches
			// nothing and falls through to the warning and "B". An unknown or empty resource logs
			// an error and returns null.
			if(resourceCosts != null && resourceCosts.length > 0) {
				for (int i = 0;(i < (long)((ulong)(resourceCosts.length)));i++) {
					resourceCost = resourceCosts[i];
					if (resourceAmount <= resourceCost.m_resourceMax) {
						return resourceCost.m_offerName;
					}
				}
				engine.core.RxLog.Warning("no valid resource amount in resource_costs.csv, using last entry",global::_root.Object_fn.Object(new string[] {"resourceName","resourceAmount"},new object[] {resourceName,resourceAmount}));
				return resourceCost.m_offerName;
			}
			engine.core.RxLog.Error("no cost info for resource",global::_root.Object_fn.Object(new string[] {"resourceName","resourceAmount"},new object[] {resourceName,resourceAmount}));
			return default(string);
		}

		public virtual messages.store.RxStore_OfferInfo GetDeficitCostOffer(messages.store.RxStore_OfferInfo costOffer,global::flash.utils.Dictionary resourceLimits = null,global::_root.Array purchasableItemNames = null,int minPlatinumCost = 0) {
			messages.store.RxStore_OfferInfo deficitOffer = new messages.store.RxStore_OfferInfo();
			messages.store.RxStore_CurrencyInfo currencyInfo = new messages.store.RxStore_CurrencyInfo();
			// 4294967295 marks the currency as not yet chosen; the first priced item replaces it
			// at the check below.
			currencyInfo.currency = 4294967295;
			deficitOffer.currencies.push(currencyInfo);
			
			if (costOffer.items != null) {
				messages.inventory.RxInventory_ItemDescription item;
				
				foreach (messages.inventory.RxInventory_ItemDescription v_item in costOffer.items) {
					item = v_item;
					string itemName = item.summaryInfo.fullName;
					
					// A null purchasableItemNames lets every item in the cost offer be considered.
					if (purchasableItemNames == null || ((int)(purchasableItemNames.indexOf(itemName,0))) != -1) {
						int itemAmount = (int)(item.dynamicInfo.quantity);
						int currentItemAmount = PSConverter.ToInt(game.building.RxBuildingManager.instance.GetCurrentResourceAmount(itemName));
						// Shortfall is required minus owned, clamped at 0: needing 50 with 20
						// owned gives 30, owning 60 gives 0 and skips the item.
						int deficitAmount = PSConverter.ToInt(global::_root.Math.max(0d,(double)(itemAmount-currentItemAmount)));
						
						if (deficitAmount > 0) {
							// The tier is chosen from the resource limit, taken from
							// resourceLimits when it holds the item and from the building manager
							// otherwise, not from the shortfall.
							int resourceMax = PSConverter.ToInt((resourceLimits == null || !(PlayScript.Support.DynamicIn(resourceLimits,itemName))) ? (object)(game.building.RxBuildingManager.instance.GetResourceLimit(itemName)) : (object)(resourceLimits[itemName]));
							string offerName = GetOfferName(itemName,resourceMax);
							messages.store.RxStore_OfferInfo storeOffer = game.store.RxStore.instance.GetOfferByAisleAndTelemetryId("_special",offerName);
							
							if (storeOffer == null) {
								storeOffer = game.store.RxStore.instance.GetOfferByAisleAndTelemetryId("_special_promote",offerName);
							}
							// Items with no offer in either aisle are left out of the deficit
							// offer entirely.
							if (storeOffer != null) {
								
							messages.inventory.RxInventory_ItemDescription deficitItem = new messages.inventory.RxInventory_ItemDescription();
							deficitItem.summaryInfo.fullName = itemName;
							deficitItem.dynamicInfo.quantity = (uint)deficitAmount;
							
							deficitOffer.items.push(deficitItem);
							
							if (deficitOffer.currencies[0].currency==4294967295) {
								deficitOffer.currencies[0].currency = storeOffer.currencies[0].currency;
							}
							if (deficitOffer.currencies[0].currency==storeOffer.currencies[0].currency) {
								messages.store.RxStore_CurrencyInfo deficitCurrency = deficitOffer.currencies[0];
								// Adds the shortfall's share of the offer price: an offer of 100
								// units for 40 and a shortfall of 30 adds 12.
								deficitCurrency.price = PSConverter.ToUInt(deficitCurrency.price+((double)(deficitAmount*((long)((ulong)(storeOffer.currencies[0].price)))))/((double)(storeOffer.items[0].dynamicInfo.quantity)));
							} else {
								// The item has already been pushed, so it stays in the offer but
								// adds nothing to the price.
								engine.core.RxLog.Error("can not purchase multiple deficit resources with different currency",global::_root.Object_fn.Object(new string[] {"costOffer"},new object[] {costOffer}));
							}
							}
						}
					}
				}
			}
			// Only a currency of 1 gets the floor, raising the total to at least minPlatinumCost.
			if (deficitOffer.currencies[0].currency==1) {
				deficitOffer.currencies[0].price = PSConverter.ToUInt(global::_root.Math.max((double)minPlatinumCost,(double)(deficitOffer.currencies[0].price)));
			}
			// With no short items the offer has no items and its currency is still the unset
			// marker.
			return deficitOffer;
		}
	}
}
