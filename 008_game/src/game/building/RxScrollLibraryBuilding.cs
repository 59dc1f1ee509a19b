/*
 * Runs a scroll library whose production state lives in the record's scroll library state and
 * whose per-slot amounts and durations come from the scroll library table, with slot n read from
 * row n + 1. Remaining time is measured from the last start time against the duration of the slot
 * currently producing, and a non-NaN start time counts as pending until collection. Production and
 * speed-up requests each set a waiting flag that drops repeat sends until the matching response
 * handler clears it, and getters expose both flags.
 */
using game.messages.buildings;
using game.network;
using engine.core;
using game.asset;
using flash.utils;
using game.messages.inventory;
using game.messages.store;
using PlayScript.DynamicRuntime;

namespace game.building
{
	public class RxScrollLibraryBuilding : RxBuilding
	{
		private bool m_waitingForProductionRequestResponse;
		
		private bool m_waitingForSpeedUpRequestResponse;
		static public string s_scrollLibraryItemGenerated = "battlepet_skill_upgrade_resource";
		
		public RxScrollLibraryBuilding()
		{
		}
		
		virtual public bool IsPendingResources()
		{
			return !_root.isNaN_fn.isNaN(this.m_buildingData.buildingRecord.scrollLibraryState.lastProductionStartTime);
		}
		
		public override bool IsProducingResources()
		{
			return this.IsPendingResources() && !this.IsReadyToCollect();
		}
		
		public override bool IsReadyToCollect()
		{
			double _now = RxDate.Now();
			double buildingTime = !this.IsBuildingUpgrading() ? _now : this.m_buildingData.buildingRecord.upgradeStartTime;
			double scrollLibraryProductionTime = buildingTime - this.m_buildingData.buildingRecord.scrollLibraryState.lastProductionStartTime;
			// Only the pending state and the remaining time decide readiness.
			return this.IsPendingResources() && this.GetProductionTimeRemaining() <= 0;
		}
		
		virtual public void RequestProductionInSlot(double slot)
		{
			// Repeated calls before a response are dropped; the slot is converted to int for the
			// message.
			if (!this.m_waitingForProductionRequestResponse)
			{
				RxBuildings_RequestScrollProductionMessage msg = new RxBuildings_RequestScrollProductionMessage();
				msg.instanceId = this.GetInstanceId();
				msg.slotToProduce = PSConverter.ToInt(slot);
				
				RxTransactionServer.instance.SendMessage(msg);
				
				this.m_waitingForProductionRequestResponse = true;
			}
		}
		
		virtual public void RequestSpeedUpProduction()
		{
			// Skipped once output is collectable.
			if (!this.m_waitingForSpeedUpRequestResponse && !this.IsReadyToCollect())
			{
				RxBuildings_RequestScrollProductionSpeedUpMessage msg = new RxBuildings_RequestScrollProductionSpeedUpMessage();
				msg.instanceId = this.GetInstanceId();
				
				RxTransactionServer.instance.SendMessage(msg);
				
				this.m_waitingForSpeedUpRequestResponse = true;
			}
		}
		
		virtual public void HandleRequestProductionResponse(RxBuildings_RequestScrollProductionResponseMessage msg)
		{
			this.m_waitingForProductionRequestResponse = false;
		}
		
		virtual public void HandleRequestProductionSpeedUpResponse(RxBuildings_RequestScrollProductionSpeedUpResponse msg)
		{
			this.m_waitingForSpeedUpRequestResponse = false;
		}
		
		virtual public RxBuildings_ScrollLibraryState GetScrollLibraryState()
		{
			return this.m_buildingData.buildingRecord.scrollLibraryState;
		}
		
		virtual public int GetProductionAmountForSlot(int slot)
		{
			// Missing cells default to 0.
			return RxGlobalAssets.s_scrollLibraryCSV.GetColInt("amountGenerated", slot + 1, 0);
		}
		
		virtual public int GetProductionTimeForSlotInMillis(int slot)
		{
			// Table seconds are scaled to ms, e.g. 45 becomes 45000.
			return RxGlobalAssets.s_scrollLibraryCSV.GetColInt("productionTimeInSeconds", slot + 1, 0) * 1000;
		}
		
		virtual public RxStore_OfferInfo GetProductionSpeedUpOffer()
		{
			// Null when no batch is pending.
			RxStore_OfferInfo speedUpOffer = null;
			if (this.IsPendingResources())
			{
				speedUpOffer = this.GetProductionSpeedUpOfferForSlot(this.GetScrollLibraryState().slotIndexCurrentlyProducing);
			}
			return speedUpOffer;
		}
		
		virtual public double GetProductionTimeRemaining()
		{
			double timeRemaining = double.NaN;
			if (this.IsPendingResources())
			{
				timeRemaining = this.GetTimeRemainingForStartTimeAndDuration(this.GetScrollLibraryState().lastProductionStartTime, this.GetProductionTimeForSlotInMillis(this.GetScrollLibraryState().slotIndexCurrentlyProducing));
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
			int productionTimeInSeconds = PSConverter.ToInt(this.GetProductionTimeForSlotInMillis(slot) / 1000d);
			double now = RxDate.Now();
			// The quantity is the seconds left and the deficit is the slot's full duration; e.g.
			// 30000 ms left on a 300-second slot gives 30 and 300.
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
			// Unlike the refinery, the next slot is the current level itself, read from row level
			// + 1; e.g. level 2 reads row 3. NaN is returned once the level reaches the row count.
			double nextSlot = this.GetLevel();
			if (nextSlot < RxGlobalAssets.s_scrollLibraryCSV.rows)
			{
				dur = this.GetProductionTimeForSlotInMillis(PSConverter.ToInt(nextSlot));
			}
			return dur;
		}
		
		virtual public double GetNextLevelSlotAmount()
		{
			double amt = double.NaN;
			// Uses the same slot choice as the duration and returns NaN when the level is beyond
			// the row count.
			double nextSlot = this.GetLevel();
			double size = RxGlobalAssets.s_scrollLibraryCSV.rows;
			if (nextSlot <= RxGlobalAssets.s_scrollLibraryCSV.rows)
			{
				amt = this.GetProductionAmountForSlot(PSConverter.ToInt(nextSlot));
			}
			return amt;
		}
		
		public override string GetItemGenerated()
		{
			// Defers to the base item lookup unchanged.
			return base.GetItemGenerated();
		}
	}
	
}
