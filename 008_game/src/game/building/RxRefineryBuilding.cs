/*
 * Runs a refinery whose production state lives in the record's refinery state and whose per-slot
 * durations, output items and offer ids come from the refinery table, with slot n read from row n
 * + 1. A slot's output amount, input price and item come from a store offer in the
 * "_special_refinery" aisle when the row names one, and otherwise fall back to the dust produced
 * count or the default item. Production and speed-up requests each use a waiting flag that blocks
 * repeats until the matching response handler clears it, and both flags are exposed through
 * getters.
 */
using game.messages.buildings;
using game.network;
using engine.core;
using game.asset;
using flash.utils;
using game.messages.inventory;
using game.messages.store;
using game.ui3d.store;
using game.store;
using PlayScript.DynamicRuntime;

namespace game.building
{
	public class RxRefineryBuilding : RxBuilding
	{
		private bool m_waitingForProductionRequestResponse;
		
		private bool m_waitingForSpeedUpRequestResponse;
		
		
		/// <summary>
		/// Item name returned by GetProducedItemForSlot when a slot has no usable offer.
		/// </summary>
		static public string s_refineryItemUsed = "dragonDust";
		
		public RxRefineryBuilding()
		{
		}
		
		/// <summary>
		/// Pending covers both a running batch and uncollected output, judged by the refinery
		/// state's start time.
		/// </summary>
		virtual public bool IsPendingResources()
		{
			return !_root.isNaN_fn.isNaN(this.m_buildingData.buildingRecord.refineryState.lastProductionStartTime);
		}
		
		public override bool IsProducingResources()
		{
			return this.IsPendingResources() && !this.IsReadyToCollect();
		}
		
		public override bool IsReadyToCollect()
		{
			double _now = RxDate.Now();
			double buildingTime = !this.IsBuildingUpgrading() ? _now : this.m_buildingData.buildingRecord.upgradeStartTime;
			double refineryProductionTime = buildingTime - this.m_buildingData.buildingRecord.refineryState.lastProductionStartTime;
			// Readiness depends only on the pending state and the remaining time for the slot
			// currently producing.
			return this.IsPendingResources() && this.GetProductionTimeRemaining() <= 0;
		}
		
		/// <summary>
		/// Sends the slot together with the claw item and its count; only one production request
		/// may be in flight at a time.
		/// </summary>
		virtual public void RequestProductionInSlot(int slot, string claw, int clawAmt)
		{
			if (!this.m_waitingForProductionRequestResponse)
			{
				RxBuildings_RequestRefineryProductionMessage msg = new RxBuildings_RequestRefineryProductionMessage();
				msg.instanceId = this.GetInstanceId();
				msg.slotToProduce = slot;
				msg.clawUsed = claw;
				msg.clawAmtUsed = (uint)clawAmt;
				
				
				RxTransactionServer.instance.SendMessage(msg);
				
				this.m_waitingForProductionRequestResponse = true;
			}
		}
		
		virtual public void RequestSpeedUpProduction()
		{
			// Skipped if output is already collectable.
			if (!this.m_waitingForSpeedUpRequestResponse && !this.IsReadyToCollect())
			{
				RxBuildings_RequestRefineryProductionSpeedUpMessage msg = new RxBuildings_RequestRefineryProductionSpeedUpMessage();
				msg.instanceId = this.GetInstanceId();
				
				RxTransactionServer.instance.SendMessage(msg);
				
				this.m_waitingForSpeedUpRequestResponse = true;
			}
		}
		
		virtual public void HandleRequestProductionResponse(RxBuildings_RequestRefineryProductionResponseMessage msg)
		{
			this.m_waitingForProductionRequestResponse = false;
		}
		
		virtual public void HandleRequestProductionSpeedUpResponse(RxBuildings_RequestRefineryProductionSpeedUpResponse msg)
		{
			this.m_waitingForSpeedUpRequestResponse = false;
		}
		
		virtual public RxBuildings_RefineryState GetRefineryState()
		{
			return this.m_buildingData.buildingRecord.refineryState;
		}
		
		virtual public int GetProductionTimeForSlotInMillis(int nextLevel)
		{
			// Reads seconds from row nextLevel + 1 and scales them to ms. For slot 0 the duration
			// is multiplied by the dust produced count when that count is nonzero: 60 seconds with
			// 5 dust gives 300000 ms.
			int result = RxGlobalAssets.s_refineryCSV.GetColInt("productionTimeInSeconds", nextLevel + 1, 0) * 1000;
			if (nextLevel == 0 && this.GetRefineryState().dustProduced != 0)
			{
				int dustProduced = (int)this.GetRefineryState().dustProduced;
				result *= dustProduced;
			}
			return result;
		}
		
		virtual public RxStore_OfferInfo GetProductionSpeedUpOffer()
		{
			// Null when nothing is pending; otherwise priced for the slot in progress.
			RxStore_OfferInfo speedUpOffer = null;
			if (IsPendingResources())
			{
				speedUpOffer = GetProductionSpeedUpOfferForSlot(this.GetRefineryState().slotIndexCurrentlyProducing);
			}
			return speedUpOffer;
		}
		
		virtual public double GetProductionTimeRemaining()
		{
			double timeRemaining = double.NaN;
			if (IsPendingResources())
			{
				// The duration comes from the slot currently producing, so a slot 0 duration
				// scales with dust produced.
				timeRemaining = this.GetTimeRemainingForStartTimeAndDuration(this.GetRefineryState().lastProductionStartTime, this.GetProductionTimeForSlotInMillis(this.GetRefineryState().slotIndexCurrentlyProducing));
			}
			return timeRemaining;
		}
		
		virtual public bool GetWaitingForProductionRequestResponse()
		{
			return this.m_waitingForProductionRequestResponse;
		}
		
		virtual public bool GetWaitingForProductionSpeedUpRequestResponse()
		{
			return this.m_waitingForSpeedUpRequestResponse;
		}
		
		virtual public RxStore_OfferInfo GetProductionSpeedUpOfferForSlot(int slot)
		{
			// Remaining seconds become the quantity of a generic "timeSecond" item and the slot's
			// full duration becomes the deficit; e.g. 120 s left on a 600 s slot gives quantity
			// 120 and deficit 600.
			int productionTimeInSeconds = PSConverter.ToInt(this.GetProductionTimeForSlotInMillis(slot) / 1000d);
			double now = RxDate.Now();
			double timeRemaining = this.GetProductionTimeRemaining() / 1000;
			
			RxStore_OfferInfo timeOffer = new RxStore_OfferInfo();
			RxInventory_ItemDescription timeItem = new RxInventory_ItemDescription();
			string productionTimeItem = "timeSecond";
			timeItem.summaryInfo.fullName = productionTimeItem;
			timeItem.dynamicInfo.quantity = PSConverter.ToUInt(timeRemaining);
			timeOffer.items.push(timeItem);
			
			Dictionary itemDeficits = new Dictionary();
			itemDeficits[productionTimeItem] = productionTimeInSeconds;
			
			return RxResourceCostManager.instance.GetDeficitCostOffer(timeOffer, itemDeficits);
		}
		
		public override bool IsBuildingUpgradable()
		{
			// Upgrades wait until no batch is running or uncollected.
			return base.IsBuildingUpgradable() && !IsPendingResources();
		}
		
		virtual public double GetNextLevelSlotDurationInMillis()
		{
			double dur = double.NaN;
			// The next slot is level + 1, which GetProductionTimeForSlotInMillis reads from row
			// level + 2; NaN is returned when that slot is at or past the table's row count.
			double nextSlot = this.GetLevel() + 1;
			if (nextSlot < RxGlobalAssets.s_refineryCSV.rows)
			{
				dur = this.GetProductionTimeForSlotInMillis(PSConverter.ToInt(nextSlot));
			}
			return dur;
		}
		
		virtual public int GetNextLevelSlotAmount()
		{
			double amt = double.NaN;
			double nextSlot = this.GetLevel() + 1;
			double size = RxGlobalAssets.s_refineryCSV.rows;
			if (nextSlot <= RxGlobalAssets.s_refineryCSV.rows)
			{
				amt = this.GetProducedAmountForSlot(PSConverter.ToInt(nextSlot));
			}
			return PSConverter.ToInt(amt);
		}
		
		public override string GetItemGenerated()
		{
			// The item and quantity follow the slot currently producing; a negative slot gives an
			// empty item and a zero amount.
			return this.GetProductionItem(this.GetRefineryState().slotIndexCurrentlyProducing);
		}
		
		public override double GetItemQuantityGenerated()
		{
			return this.GetProducedAmountForSlot(this.GetRefineryState().slotIndexCurrentlyProducing);
		}
		
		public override string GetNextLevelItemGenerated()
		{
			return GetProducedItemForSlot(PSConverter.ToInt(this.GetLevel() + 1d));
		}
		
		virtual public bool HasAnyDragonDust()
		{
			return RxPurchaseManager3D.LocalHeroHasEnoughCurrency(14u, 1u);
		}
		
		virtual public int GetInputAmountForSlot(int slot)
		{
			// Returns the first currency price of the slot's offer, or 0 when the row names no
			// offer or the store has no such offer.
			var offerId = RxGlobalAssets.s_refineryCSV.GetColString("productionOfferId", slot+1);
			if (PSConverter.ToBoolean(offerId))
			{
				var offerInfo = RxStore.instance.GetOfferByAisleAndTelemetryId("_special_refinery", offerId);
				if (offerInfo != null)
				{
					return (int)offerInfo.currencies[0].price;
				}
			}
			return 0;
		}
		
		virtual public int GetProducedAmountForSlot(int slot)
		{
			// Negative slots yield 0 before any table lookup.
			if (slot < 0)
			{
				return 0;
			}

			var offerId = RxGlobalAssets.s_refineryCSV.GetColString("productionOfferId", slot+1);
			if (PSConverter.ToBoolean(offerId))
			{
				var offerInfo = RxStore.instance.GetOfferByAisleAndTelemetryId("_special_refinery", offerId);
				if (offerInfo != null)
				{
					return (int)offerInfo.items[0].dynamicInfo.quantity;
				}
			}
			// Without an offer, the amount falls back to the refinery state's dust produced count.
			return (int)this.GetRefineryState().dustProduced;
		}
		
		virtual public string GetProducedItemForSlot(int slot)
		{
			var offerId = RxGlobalAssets.s_refineryCSV.GetColString("productionOfferId", slot+1);
			if (PSConverter.ToBoolean(offerId))
			{
				var offerInfo = RxStore.instance.GetOfferByAisleAndTelemetryId("_special_refinery", offerId);
				if (offerInfo != null)
				{
					return offerInfo.items[0].summaryInfo.fullName;
				}
			}
			return s_refineryItemUsed;
		}
		
		virtual public string GetRecentlyProducedItem()
		{
			// A negative recent slot yields an empty string.
			return this.GetProductionItem(this.m_recentItemSlot);
		}
		
		public int m_recentItemSlot;
		
		virtual public string GetProductionItem(double slot)
		{
			// The !(slot >= 0) test also catches NaN and returns an empty string instead of
			// indexing the table.
			return !(slot >= 0) ? string.Empty : RxGlobalAssets.s_refineryCSV.GetColString("itemGenerated", PSConverter.ToInt(slot + 1));
		}
	}
	
}
