/*
 * Drives a building that produces currency on a timer read from the battle-pet building stats
 * table, keyed by the building's row name. Production state comes from the building record: a
 * non-NaN start time means a batch is running or waiting to be collected, and a recorded finish
 * time with nothing pending starts a cooldown. Store offers for speeding up, finishing instantly
 * or skipping the cooldown are built as a time item plus a deficit and priced by the resource cost
 * manager. Each server request sets its own waiting flag, which blocks a repeat send until the
 * matching response handler clears it.
 */
using System;
using game.messages.store;
using game.messages.buildings;
using game.network;
using flash.utils;
using game.ui3d.store;
using game.messages.inventory;
using game.store;
using engine.core;
using game.asset;
using PlayScript.DynamicRuntime;

namespace game.building
{
	public class RxCurrencyBuilding : RxBuilding
	{
		/// <summary>
		/// Set when a production request is sent; cleared by either the production response or the
		/// materials-purchase response.
		/// </summary>
		private bool m_waitingForProductionRequestResponse;
		
		private bool m_waitingForSpeedUpRequestResponse;
		
		private bool m_waitingForInstantRequestResponse;
		
		private bool m_waitingForCooldownBypassRequestResponse;
		
		public RxCurrencyBuilding()
		{
		}
		
		/// <summary>
		/// True while a batch is running or finished but uncollected; it turns false only once the
		/// record's start time is NaN again.
		/// </summary>
		virtual public bool IsPendingResources()
		{
			return !_root.isNaN_fn.isNaN(this.m_buildingData.buildingRecord.productionState.lastProductionStartTime);
		}
		
		public override bool IsProducingResources()
		{
			return this.IsPendingResources() && !this.IsReadyToCollect();
		}
		
		/// <summary>
		/// Ready once the remaining time reaches zero or below, e.g. a 60-second batch started 61
		/// seconds ago reports ready.
		/// </summary>
		public override bool IsReadyToCollect()
		{
			return this.IsPendingResources() && this.GetProductionTimeRemaining() <= 0;
		}
		
		/// <summary>
		/// Reports the table's amount only when output is collectable, and 0 while producing or
		/// idle.
		/// </summary>
		public override double GetBuildingResourceAmount()
		{
			return this.IsReadyToCollect() ? this.GetProductionAmount() : 0;
		}
		
		/// <summary>
		/// Available when no cooldown remains; because the cooldown reads 0 while a batch is
		/// pending or before any finish, a producing building also counts as available.
		/// </summary>
		virtual public bool IsAvailable()
		{
			return this.GetProductionCooldownTimeRemaining() <= 0;
		}
		
		virtual public bool HasCorrespondingStorageNextUpgradeLevel()
		{
			// Derives the storage id by dropping a leading segment as long as "currency" from the
			// type and prefixing "currencyStorage"; e.g. type "currencyX" gives
			// "currencyStorageX".
			string storageId = "currencyStorage" + _root.String.substr(this.GetBuildingType(), _root.String.get_length("currency"), int.MaxValue);
			
			RxBuilding storageBuilding = RxBuildingManager.instance.GetBuildingWithId(storageId);
			// Asks whether the stats table has a row for the storage building's level plus one; the
			// storage lookup result is used without a null check.
			return RxGlobalAssets.s_battlePetBuildingStatsCSV.RowExists(storageBuilding.GetBuildingRowNameForLevel(PSConverter.ToInt(storageBuilding.GetLevel() + 1d)));
		}
		
		/// <summary>
		/// Needs both a generated item and a positive amount from the stats row.
		/// </summary>
		public override bool CanGenerateCollectibleResources()
		{
			return this.GetItemGenerated() != null && this.GetProductionAmount() > 0;
		}
		
		public override bool CanCollectResources()
		{
			return this.IsReadyToCollect();
		}
		
		virtual public int GetProductionAmount()
		{
			// Missing cells default to 0, which makes CanGenerateCollectibleResources false.
			return RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedInt("amountGenerated", this.GetBuildingRowName(), 0);
		}
		
		virtual public double GetProductionTimeRemaining()
		{
			// NaN signals that no batch is pending; callers that divide the result by 1000 carry
			// the NaN along.
			double timeRemaining = Double.NaN;
			if (this.IsPendingResources())
			{
				timeRemaining = this.GetTimeRemainingForStartTimeAndDuration(this.m_buildingData.buildingRecord.productionState.lastProductionStartTime, this.GetProductionTimeInMillis());
			}
			return timeRemaining;
		}
		
		virtual public double GetProductionCooldownTimeRemaining()
		{
			// Zero covers both never having produced and having a batch pending, so the cooldown
			// only runs between a recorded finish and the next start.
			double cooldownTimeRemaining = 0;
			if (!_root.isNaN_fn.isNaN(this.m_buildingData.buildingRecord.productionState.lastProductionFinishTime) && !this.IsPendingResources())
			{
				cooldownTimeRemaining = this.GetTimeRemainingForStartTimeAndDuration(this.m_buildingData.buildingRecord.productionState.lastProductionFinishTime, this.GetProductionCooldownTimeInMillis());
			}
			return cooldownTimeRemaining;
		}
		
		virtual public int GetProductionTimeInMillis()
		{
			// The table stores seconds; e.g. 90 becomes 90000 ms.
			return RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedInt("productionTimeInSeconds", this.GetBuildingRowName(), 0) * 1000;
		}
		
		virtual public int GetProductionCooldownTimeInMillis()
		{
			return RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedInt("productionCooldownInSeconds", this.GetBuildingRowName(), 0) * 1000;
		}
		
		public override bool IsBuildingUpgradable()
		{
			// Upgrading is blocked while any building in this building's group is producing or
			// holding uncollected output, not just this one.
			return base.IsBuildingUpgradable() && !RxBuildingGroupUtils.IsGroupProducingResources(this) && !RxBuildingGroupUtils.IsGroupReadyToCollect(this);
		}
		
		virtual public RxStore_OfferInfo GetProductionSpeedUpOffer()
		{
			// Prices the remaining production time: the time item's quantity is the seconds left
			// and the deficit is the full duration. E.g. a 3600-second batch with 900000 ms
			// remaining gives quantity 900 and deficit 3600.
			int productionTimeInSeconds = PSConverter.ToInt(this.GetProductionTimeInMillis() / 1000d);
			double now = RxDate.Now();
			double timeRemaining = this.GetProductionTimeRemaining() / 1000;
			
			RxStore_OfferInfo timeOffer = new RxStore_OfferInfo();
			RxInventory_ItemDescription timeItem = new RxInventory_ItemDescription();
			string productionTimeItem = this.GetItemGenerated() + "_timeSecond";
			timeItem.summaryInfo.fullName = productionTimeItem;
			timeItem.dynamicInfo.quantity = PSConverter.ToUInt(timeRemaining);
			timeOffer.items.push(timeItem);
			
			Dictionary itemDeficits = new Dictionary();
			itemDeficits[productionTimeItem] = productionTimeInSeconds;
			
			return RxResourceCostManager.instance.GetDeficitCostOffer(timeOffer, itemDeficits);
		}
		
		virtual public RxStore_OfferInfo GetProductionInstantOffer()
		{
			// Unlike the speed-up offer, the time item's quantity is the full production time
			// rather than the time left.
			int productionTimeInSeconds = PSConverter.ToInt(this.GetProductionTimeInMillis() / 1000d);
			
			RxStore_OfferInfo timeOffer = new RxStore_OfferInfo();
			RxInventory_ItemDescription timeItem = new RxInventory_ItemDescription();
			string productionTimeItem = this.GetItemGenerated() + "_timeSecond";
			timeItem.summaryInfo.fullName = productionTimeItem;
			timeItem.dynamicInfo.quantity = (uint)productionTimeInSeconds;
			timeOffer.items.push(timeItem);
			
			Dictionary itemDeficits = new Dictionary();
			itemDeficits[productionTimeItem] = productionTimeInSeconds;
			
			RxStore_OfferInfo finalOffer1 = RxResourceCostManager.instance.GetDeficitCostOffer(timeOffer, itemDeficits);
			
			// When the player cannot afford the production materials, their purchase price is
			// added to the first currency of the time offer so that one price covers both; this
			// requires both offers to use the same currency.
			if (!PlayerCanAffordResourceProduction())
			{
				RxStore_OfferInfo _offerToPurchaseMaterials = GetOfferToPurchaseResourceProductionMaterials();
				
				if (finalOffer1.currencies[0].currency == _offerToPurchaseMaterials.currencies[0].currency)
				{
					finalOffer1.currencies[0].price += _offerToPurchaseMaterials.currencies[0].price;
				}
				else
				{
					RxLog.Error("currencies do not match in building time offer and resource offer", _root.Object_fn.Object(new string[] {"timeCurrency", "resourceCurrency", "buildingType", "buildingLevel", "buildingInstanceId"}, new object[] {finalOffer1.currencies[0].currency, _offerToPurchaseMaterials.currencies[0].currency, this.GetBuildingType(), this.GetLevel(), this.GetInstanceId()}));
					// Prices in different currencies cannot be summed, so the details are logged
					// and no offer is returned.
					return null;
				}
			}
			
			return finalOffer1;
		}
		
		virtual public RxStore_OfferInfo GetProductionCooldownBypassOffer()
		{
			// Same pricing as the speed-up offer but over the cooldown: the quantity is the
			// cooldown seconds left and the deficit is the full cooldown.
			int productionCooldownTimeInSeconds = PSConverter.ToInt(this.GetProductionCooldownTimeInMillis() / 1000d);
			
			double now = RxDate.Now();
			double timeRemaining = this.GetProductionCooldownTimeRemaining() / 1000;
			
			RxStore_OfferInfo timeOffer = new RxStore_OfferInfo();
			RxInventory_ItemDescription timeItem = new RxInventory_ItemDescription();
			string productionCooldownTimeItem = this.GetItemGenerated() + "_timeSecond";
			timeItem.summaryInfo.fullName = productionCooldownTimeItem;
			timeItem.dynamicInfo.quantity = PSConverter.ToUInt(timeRemaining);
			timeOffer.items.push(timeItem);
			
			Dictionary itemDeficits = new Dictionary();
			itemDeficits[productionCooldownTimeItem] = productionCooldownTimeInSeconds;
			
			return RxResourceCostManager.instance.GetDeficitCostOffer(timeOffer, itemDeficits);
		}
		
		virtual public void RequestProduction()
		{
			// Only one production request may be in flight; repeated calls before a response are
			// dropped silently.
			if (!this.m_waitingForProductionRequestResponse)
			{
				RxBuildings_RequestProductionMessage msg = new RxBuildings_RequestProductionMessage();
				msg.instanceId = this.GetInstanceId();
				// Currency buildings always produce from slot 0.
				msg.slotToProduce = 0;
				
				RxTransactionServer.instance.SendMessage(msg);
				
				this.m_waitingForProductionRequestResponse = true;
			}
		}
		
		virtual public void HandleRequestProductionResponse(RxBuildings_RequestProductionResponseMessage msg)
		{
			this.m_waitingForProductionRequestResponse = false;
		}
		
		virtual public void HandleRequestProductionMaterialsResponse(RxBuildings_PurchaseResourceProductionMaterialsResponse msg)
		{
			// A materials-purchase response also ends the wait, so production can be requested
			// again after that path.
			this.m_waitingForProductionRequestResponse = false;
		}
		
		virtual public void RequestSpeedUpProduction()
		{
			// Skipped when output is already collectable, since nothing is left to speed up.
			if (!this.m_waitingForSpeedUpRequestResponse && !this.IsReadyToCollect())
			{
				RxBuildings_RequestProductionSpeedUpMessage msg = new RxBuildings_RequestProductionSpeedUpMessage();
				msg.instanceId = this.GetInstanceId();
				
				RxTransactionServer.instance.SendMessage(msg);
				
				this.m_waitingForSpeedUpRequestResponse = true;
			}
		}
		
		virtual public void HandleRequestProductionSpeedUpResponse(RxBuildings_RequestProductionSpeedUpResponse msg)
		{
			this.m_waitingForSpeedUpRequestResponse = false;
		}
		
		virtual public void RequestInstantProduction()
		{
			if (!this.m_waitingForInstantRequestResponse && !this.IsReadyToCollect())
			{
				RxBuildings_RequestProductionInstantMessage msg = new RxBuildings_RequestProductionInstantMessage();
				msg.instanceId = this.GetInstanceId();
				
				RxTransactionServer.instance.SendMessage(msg);
				
				this.m_waitingForInstantRequestResponse = true;
			}
		}
		
		virtual public void HandleRequestProductionInstantResponse(RxBuildings_RequestProductionInstantResponse msg)
		{
			this.m_waitingForInstantRequestResponse = false;
		}
		
		virtual public void RequestProductionCooldownBypass()
		{
			// Only sent while a cooldown is still running.
			if (!this.m_waitingForCooldownBypassRequestResponse && !this.IsAvailable())
			{
				RxBuildings_RequestProductionCooldownBypassMessage msg = new RxBuildings_RequestProductionCooldownBypassMessage();
				msg.instanceId = this.GetInstanceId();
				
				RxTransactionServer.instance.SendMessage(msg);
				
				this.m_waitingForCooldownBypassRequestResponse = true;
			}
		}
		
		virtual public void HandleRequestProductionCooldownBypassResponse(RxBuildings_RequestProductionCooldownBypassResponse msg)
		{
			this.m_waitingForCooldownBypassRequestResponse = false;
		}
	}
	
}
