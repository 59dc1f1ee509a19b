/*
 * Keeps the client-side model of the player's buildings and answers queries about them for the
 * rest of the game. Server messages registered in the constructor create or refresh building
 * objects keyed by instance id, rebuild per-group lists sorted by group order, and recompute
 * storage limits by summing every building's storage before dispatching "buildingStateUpdated".
 * Production and speed-up responses are routed to the matching building subclass, and the manager
 * also tracks the selected building actor and sends collect, clear-flag and debug messages. Static
 * helpers read level rows from the building CSV tables by keys of the form type plus "_" plus
 * level. The group lists and the upgrade cap are set only when a full state message arrives, and
 * the resource limits only after a state or update message.
 */
using System;
using System.Collections.Generic;
using PlayScript;
using PlayScript.Expando;
using _root;
using flash.display;
using flash.errors;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using flash.ui;
using flash.utils;
using game.actor;
using game.asset;
using game.building;
using game.core;
using game.events;
using game.inventory;
using game.localization;
using game.mission;
using game.network;
using game.quest;
using game.scene;
using game.store;
using game.ui3d;
using game.ui3d.building;
using game.ui3d.core;
using game.ui3d.store;
using game.data;
using game.messages.buildings;
using game.ui;
using game.ui.core;
using engine.core;



namespace game.building
{
	public class RxBuildingManager : EventDispatcher
	{
		/// <summary>
		/// Set by the constructor, so the most recently constructed manager is the one that
		/// instance returns.
		/// </summary>
		private static RxBuildingManager s_instance;
		public static RxBuildingManager instance {get {return s_instance;}}
	
		/// <summary>
		/// Building objects keyed by instance id; existing entries are reused and updated in place
		/// rather than replaced when new state arrives.
		/// </summary>
		private Dictionary m_buildings;
		/// <summary>
		/// Group name to a Vector of owned buildings sorted ascending by group order; stays null
		/// until the first full state message.
		/// </summary>
		private Dictionary m_buildingsByOrderedGroup;
		/// <summary>
		/// Resource name to total storage capacity summed over all buildings; rebuilt from scratch
		/// on each state or update message.
		/// </summary>
		private Dictionary m_resourceLimits;
		private RxBuildingActor m_currentlySelectedBuildingActor;
		private Vector<Delegate> m_buildingStateUpdateListeners;
		/// <summary>
		/// Cap on simultaneous upgrades taken from the full state message; stays 0 until one
		/// arrives.
		/// </summary>
		private uint m_maximumConcurrentBuildingUpgrades;
		/// <summary>
		/// Lazily filled cache of unlock requirements per instance id, built on the first
		/// GetOtherBuildingRequirementsToUnlock call.
		/// </summary>
		private Dictionary m_buildingRequirementsByInstanceId;
		/// <summary>
		/// Lazily filled set of every resource name that some building stats row lists as
		/// storage-limited.
		/// </summary>
		private Dictionary m_buildingResourceTypesLimitedByStorage;
	
		public RxBuildingManager()
		{
			// Registered before the rest of the state is set up, so instance is non-null from the
			// start of construction.
			s_instance = this;
	
			// The final argument requests weak references, so these subscriptions do not by
			// themselves keep the manager alive.
			RxGameEventDispatcher.instance.addEventListener("changingMap", new Action<RxGameEvent>(OnMapChanged), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("enterPetHub", new Action<RxGameEvent>(OnEnterPetHub), false, 0, true);
	
			AddTransactionServerListeners();
	
			m_buildings = new Dictionary();
			m_buildingStateUpdateListeners = new Vector<Delegate>();
		}
		
		public virtual void AddTransactionServerListeners()
		{
			// Two message kinds carry building state: the full state list and a single updated
			// building; the rest are per-building production replies.
			RxTransactionServer.instance.AddListener(RxBuildings_BuildingStateMessage.messageId, new Action<RxBuildings_BuildingStateMessage>(OnReceiveBuildingState));
			RxTransactionServer.instance.AddListener(RxBuildings_BuildingUpdatedMessage.messageId, new Action<RxBuildings_BuildingUpdatedMessage>(OnReceiveBuildingUpdatedMessage));
	
			RxTransactionServer.instance.AddListener(RxBuildings_RequestScrollProductionResponseMessage.messageId, new Action<RxBuildings_RequestScrollProductionResponseMessage>(OnReceiveScrollProductionResponse));
			RxTransactionServer.instance.AddListener(RxBuildings_RequestScrollProductionSpeedUpResponse.messageId, new Action<RxBuildings_RequestScrollProductionSpeedUpResponse>(OnReceiveScrollProductionSpeedUpResponse));
			RxTransactionServer.instance.AddListener(RxBuildings_RequestRefineryProductionResponseMessage.messageId, new Action<RxBuildings_RequestRefineryProductionResponseMessage>(OnReceiveRefineryProductionResponse));
			RxTransactionServer.instance.AddListener(RxBuildings_RequestRefineryProductionSpeedUpResponse.messageId, new Action<RxBuildings_RequestRefineryProductionSpeedUpResponse>(OnReceiveRefineryProductionSpeedUpResponse));
			RxTransactionServer.instance.AddListener(RxBuildings_RequestProductionResponseMessage.messageId, new Action<RxBuildings_RequestProductionResponseMessage>(OnReceiveProductionResponse));
			RxTransactionServer.instance.AddListener(RxBuildings_RequestProductionInstantResponse.messageId, new Action<RxBuildings_RequestProductionInstantResponse>(OnReceiveProductionInstantResponse));
			RxTransactionServer.instance.AddListener(RxBuildings_RequestProductionSpeedUpResponse.messageId, new Action<RxBuildings_RequestProductionSpeedUpResponse>(OnReceiveProductionSpeedUpResponse));
			RxTransactionServer.instance.AddListener(RxBuildings_RequestProductionCooldownBypassResponse.messageId, new Action<RxBuildings_RequestProductionCooldownBypassResponse>(OnReceiveProductionCooldownBypassResponse));
	
			RxTransactionServer.instance.AddListener(RxBuildings_BuildingUpgradeSpeedUpWithOfferResponse.messageId, new Action<RxBuildings_BuildingUpgradeSpeedUpWithOfferResponse>(OnReceiveBuildingUpgradeSpeedUpWithOfferResponse));
		}
		
		public virtual void Reset()
		{
			ResetAllBuildings();
		}
		
		public virtual void ResetAllBuildings()
		{
			// Only the building map is replaced here; the group lists and resource limits keep
			// their old contents until the next state message rebuilds them.
			m_buildings = new Dictionary();
	
			dispatchEvent(new Event("buildingStateReset", false, false));
		}
	
		private void OnReceiveBuildingState(RxBuildings_BuildingStateMessage msg)
		{
			// The group map is rebuilt on every full state message, but m_buildings is not
			// cleared, so buildings missing from the message remain known.
			m_buildingsByOrderedGroup = new Dictionary();
	
			foreach (var building in msg.buildingState.buildings)
			{
				// Creates or refreshes the building object first, so the lookup below always finds
				// it.
				UpdateBuildingWithState(building);
	
				var buildingObject = (RxBuilding)(m_buildings[building.instanceId]);
				string buildingGroup = buildingObject.GetBuildingGroup();
				if (buildingGroup != null)
				{
					var sameGroupBuildings = (Vector<RxBuilding>)(m_buildingsByOrderedGroup[buildingGroup]);
					if (sameGroupBuildings == null)
					{
						sameGroupBuildings = new Vector<RxBuilding>();
						m_buildingsByOrderedGroup[buildingGroup] = sameGroupBuildings;
					}
					sameGroupBuildings.push(buildingObject);
				}
			}
	
			// Sorts ascending by group order: a building with order 3 against one with order 1
			// gives 2, which places it after the other.
			Delegate predicate = new Func<RxBuilding, RxBuilding, double>((RxBuilding a, RxBuilding b) =>
			{
				double result = a.GetBuildingGroupOrder() - b.GetBuildingGroupOrder();
				return result;
			});
	
			foreach (var buildingsInGroup in m_buildingsByOrderedGroup.Values)
			{
				((Vector<RxBuilding>)buildingsInGroup).sort(predicate);
			}
	
			m_maximumConcurrentBuildingUpgrades = msg.buildingState.maximumConcurrentUpgrades;
	
			// Limits are recomputed before the event is dispatched, so listeners see storage
			// totals that match the new state.
			RecalculateResourceLimitsFromBuildings();
			dispatchEvent(new Event("buildingStateUpdated", false, false));
	
			// Runs last so the dialog sees the stables state from this message.
			CheckAndShowNewBuildingUpgradeDialog();
		}
	
		private void RecalculateResourceLimitsFromBuildings()
		{
			m_resourceLimits = new Dictionary();
			foreach (var building in m_buildings.Values)
			{
				var b = (RxBuilding)building;
				// Each step folds one building's storage dictionary into the running totals; for
				// example two buildings storing 100 and 50 of the same resource give a limit of
				// 150.
				m_resourceLimits = RxUtilities.SumDictionaries(m_resourceLimits, b.GetResourceStorageDictionary());
			}
		}
	
		private void UpdateBuildingWithState(RxBuildings_Building building)
		{
			if (m_buildings[building.instanceId] == null)
			{
				// The building type comes from the static CSV by instance id and decides which
				// subclass is created; the object is created only once per instance id.
				string buildingType = RxGlobalAssets.s_battlePetBuildingsCSV.GetMappedString("buildingType", building.instanceId);
				RxBuilding newBuilding;
				// The scroll-library flag in the server record wins over any CSV type, and the
				// "currencyStorage" prefix must be tested before the shorter "currency" prefix,
				// because an id like currencyStorageA also starts with "currency" and would
				// otherwise become an RxCurrencyBuilding.
				if(building.buildingRecord.scrollLibraryState.isScrollLibrary)
					newBuilding = new RxScrollLibraryBuilding();
				else if(buildingType == "vault")
					newBuilding = new RxVaultBuilding();
				else if(buildingType == "fishery")
					newBuilding = new RxFisheryBuilding();
				else if(buildingType == "refinery")
					newBuilding = new RxRefineryBuilding();
				else if(buildingType.substr(0, "currencyStorage".Length) == "currencyStorage")
					newBuilding = new RxBuilding();
				else if(buildingType.substr(0, "currency".Length) == "currency")
					newBuilding = new RxCurrencyBuilding();
				else
					newBuilding = new RxBuilding();
				m_buildings[building.instanceId] = newBuilding;
				// Subscribed once, when the object is created, with a strong reference; the event
				// is re-dispatched unchanged from the manager.
				newBuilding.addEventListener("buildingFinishedUpgrading", new Action<RxBuildingEvent>(OnBuildingFinishedUpgradingEvent), false, 0, false);
			}
	
			var b = (RxBuilding)m_buildings[building.instanceId];
	
			// Both new and existing objects take the server data here, so repeat messages refresh
			// rather than duplicate buildings.
			b.UpdateWithBuildingData(building);
		}
		
		private void OnBuildingFinishedUpgradingEvent(RxBuildingEvent @event)
		{
			dispatchEvent(@event);
		}
		
		private void CheckAndShowNewBuildingUpgradeDialog()
		{
			// Only the building with instance id "stables" is checked for a completed upgrade
			// here.
			var stables = (RxBuilding)(m_buildings["stables"]);
			if (stables != null && stables.IsUpgradeComplete())
			{
				if (stables.GetBuildingIdsUnlockedThisLevel().length > 0)
				{
					// Outside the pet hub the flag is left set, so OnEnterPetHub can show the
					// dialog later; inside, the flag is cleared before the panel opens so it is
					// shown once.
					if( RxMaster.IsInPetHub() )
					{
						ClearUpgradeCompletedFlag(stables);
						Rx3DDialogManager.instance.ShowGamePanel("buildingNewUpgrade", stables, null, -1, true);
					}
				}
				else
				{
					// A completed upgrade that unlocked no buildings is acknowledged silently,
					// without any dialog.
					ClearUpgradeCompletedFlag(stables);
				}
			}
		}
	
		private void OnReceiveBuildingUpdatedMessage(RxBuildings_BuildingUpdatedMessage msg)
		{
			// Unlike the full state handler, this does not touch the group lists, so a building
			// first seen here joins no group until the next full state message.
			UpdateBuildingWithState(msg.buildingUpdated);
			RecalculateResourceLimitsFromBuildings();
			dispatchEvent(new Event("buildingStateUpdated", false, false));
		}
	
		private void OnReceiveScrollProductionResponse(RxBuildings_RequestScrollProductionResponseMessage msg)
		{
			// Each production handler looks the building up by the message's instance id and
			// ignores the reply when the id is unknown or the building is not the subclass that
			// handles it.
			var building = (RxBuilding)(m_buildings[msg.instanceId]);
			if (building != null)
			{
				if(building is RxScrollLibraryBuilding)
				{
					var scrollLibraryBuilding = building as RxScrollLibraryBuilding;
					scrollLibraryBuilding.HandleRequestProductionResponse(msg);
				}
			}
		}
		
		private void OnReceiveScrollProductionSpeedUpResponse(RxBuildings_RequestScrollProductionSpeedUpResponse msg)
		{
			// Passed on only to a scroll library building.
			var building = (RxBuilding)(m_buildings[msg.instanceId]);
			if (building != null)
			{
				if(building is RxScrollLibraryBuilding)
				{
					var scrollLibraryBuilding = building as RxScrollLibraryBuilding;
					scrollLibraryBuilding.HandleRequestProductionSpeedUpResponse(msg);
				}
			}
		}
		
		private void OnReceiveRefineryProductionResponse(RxBuildings_RequestRefineryProductionResponseMessage msg)
		{
			// Passed on only to a refinery building.
			var building = (RxBuilding)(m_buildings[msg.instanceId]);
			if (building != null)
			{
				if(building is RxRefineryBuilding)
				{
					var refineryBuilding = building as RxRefineryBuilding;
					refineryBuilding.HandleRequestProductionResponse(msg);
				}
			}
		}
		
		private void OnReceiveRefineryProductionSpeedUpResponse(RxBuildings_RequestRefineryProductionSpeedUpResponse msg)
		{
			var building = (RxBuilding)(m_buildings[msg.instanceId]);
			if (building != null)
			{
				if(building is RxRefineryBuilding)
				{
					var refineryBuilding = building as RxRefineryBuilding;
					refineryBuilding.HandleRequestProductionSpeedUpResponse(msg);
				}
			}
		}
		
		private void OnReceiveProductionResponse(RxBuildings_RequestProductionResponseMessage msg)
		{
			// This and the following production replies are passed on only to currency buildings.
			var building = (RxBuilding)(m_buildings[msg.instanceId]);
			if (building != null)
			{
				if (building is RxCurrencyBuilding)
				{
					var currencyBuilding = building as RxCurrencyBuilding;
					currencyBuilding.HandleRequestProductionResponse(msg);
				}
			}
		}
		
		private void OnReceiveProductionMaterialsResponse(RxBuildings_PurchaseResourceProductionMaterialsResponse msg)
		{
			var building = (RxBuilding)(m_buildings[msg.instanceId]);
			if (building != null)
			{
				if (building is RxCurrencyBuilding)
				{
					var currencyBuilding = building as RxCurrencyBuilding;
					currencyBuilding.HandleRequestProductionMaterialsResponse(msg);
				}
			}
		}
		
		private void OnReceiveProductionInstantResponse(RxBuildings_RequestProductionInstantResponse msg)
		{
			var building = (RxBuilding)(m_buildings[msg.instanceId]);
			if (building != null)
			{
				if (building is RxCurrencyBuilding)
				{
					var currencyBuilding = building as RxCurrencyBuilding;
					currencyBuilding.HandleRequestProductionInstantResponse(msg);
				}
			}
		}
		
		private void OnReceiveProductionSpeedUpResponse(RxBuildings_RequestProductionSpeedUpResponse msg)
		{
			var building = (RxBuilding)(m_buildings[msg.instanceId]);
			if (building != null)
			{
				if (building is RxCurrencyBuilding)
				{
					var currencyBuilding = building as RxCurrencyBuilding;
					currencyBuilding.HandleRequestProductionSpeedUpResponse(msg);
				}
			}
		}
		
		private void OnReceiveProductionCooldownBypassResponse(RxBuildings_RequestProductionCooldownBypassResponse msg)
		{
			var building = (RxBuilding)(m_buildings[msg.instanceId]);
			if (building != null)
			{
				if (building is RxCurrencyBuilding)
				{
					var currencyBuilding = building as RxCurrencyBuilding;
					currencyBuilding.HandleRequestProductionCooldownBypassResponse(msg);
				}
			}
		}
		
		private void OnReceiveBuildingUpgradeSpeedUpWithOfferResponse(RxBuildings_BuildingUpgradeSpeedUpWithOfferResponse msg)
		{
			// The message contents are not read; listeners only learn that a speed-up finished and
			// must query state themselves.
			if(hasEventListener("buildingFinishedSpeedup"))
			{
				dispatchEvent(new Event("buildingFinishedSpeedup", false, false));
			}
		}
	
		private void OnMapChanged(RxGameEvent @event)
		{
			// A map change drops the selection and calls OnUnselected on the actor, if one was
			// selected.
			ClearSelectedBuildingActor();
		}
	
		private void OnEnterPetHub(RxGameEvent @event)
		{
			// Retries the stables dialog that CheckAndShowNewBuildingUpgradeDialog holds back
			// while the player is outside the pet hub.
			CheckAndShowNewBuildingUpgradeDialog();
		}
		
		public virtual Dictionary GetResourceTypesLimitedByStorage()
		{
			if(m_buildingResourceTypesLimitedByStorage == null)
			{
				m_buildingResourceTypesLimitedByStorage = new Dictionary();
	
				// Scans stats rows 1 through rows inclusive once, then returns the cached set on
				// later calls; each resource named in any row's "resourceStorage" column is stored
				// with the value true.
				for (uint i = 1; i <= RxGlobalAssets.s_battlePetBuildingStatsCSV.rows; i++)
				{
					var pairs = RxStore.GetStringQuantityPairsFromString(RxGlobalAssets.s_battlePetBuildingStatsCSV.GetColString("resourceStorage", (int)i));
					foreach(string resource in pairs.Keys)
					{
						m_buildingResourceTypesLimitedByStorage[resource] = true;
					}
				}
			}
			return m_buildingResourceTypesLimitedByStorage;
		}
	
		private void ClearSelectedBuildingActor()
		{
			if (m_currentlySelectedBuildingActor != null)
			{
				// Lets the previous actor undo its selected look before the reference is dropped.
				m_currentlySelectedBuildingActor.OnUnselected();
			}
	
			m_currentlySelectedBuildingActor = null;
		}
	
		public virtual RxBuilding GetCurrentlySelectedBuilding()
		{
			var buildingActor = GetCurrentlySelectedBuildingActor();
			if (buildingActor != null)
			{
				var buildingObject = buildingActor.GetBuilding();
				return buildingObject;
			}
			return null;
		}
	
		public virtual RxBuildingActor GetCurrentlySelectedBuildingActor()
		{
			return m_currentlySelectedBuildingActor;
		}
	
		/// <summary>
		/// Passing null clears the selection; "buildingSelected" is still dispatched when a
		/// listener exists, carrying a null building.
		/// </summary>
		public virtual void SetSelectedBuildingActor(RxBuildingActor building)
		{
			// Clearing first makes OnUnselected on the old actor run before OnSelected on the new
			// one.
			ClearSelectedBuildingActor();
	
			m_currentlySelectedBuildingActor = building;
	
			if (m_currentlySelectedBuildingActor != null)
			{
				m_currentlySelectedBuildingActor.OnSelected();
			}
			if (hasEventListener("buildingSelected"))
			{
				dispatchEvent(new RxBuildingEvent(m_currentlySelectedBuildingActor == null ? null : m_currentlySelectedBuildingActor.GetBuilding(), "buildingSelected", false, false));
			}
		}
		
		public virtual void OnBuildingSelected(RxBuildingActor building)
		{
			// Guards against re-selecting the same actor, which through SetSelectedBuildingActor
			// would unselect and reselect it and dispatch the event again.
			if(m_currentlySelectedBuildingActor != building)
			{
				SetSelectedBuildingActor(building);
			}
		}
		
		public virtual void OnAllBuildingsDeselected()
		{
			SetSelectedBuildingActor(null);
		}
		
		/// <summary>
		/// Returns true when a building is selected, meaning the back press was used to close the
		/// building buttons; the selection itself is not cleared here.
		/// </summary>
		public virtual bool OnBackButtonPressed()
		{
			bool handled = false;
			if(m_currentlySelectedBuildingActor != null)
			{
				RxBuildingButtons.Close();
				handled = true;
			}
			return handled;
		}
	
		public virtual Vector<string> GetAllBuildingInstancesIdsInGroup(string buildingGroup)
		{
			// Reads the static building CSV, so ids are returned whether or not the player owns
			// those buildings; rows are read from index 1 while below the row count.
			var buildingIdList = new Vector<string>();
	
			for (uint i = 1; i < RxGlobalAssets.s_battlePetBuildingsCSV.rows; i++)
			{
				string buildingId = RxGlobalAssets.s_battlePetBuildingsCSV.GetColString("buildingId", (int)i);
				string group = RxGlobalAssets.s_battlePetBuildingsCSV.GetColString("buildingGroup", (int)i);
	
				if (group == buildingGroup)
				{
					buildingIdList.push(buildingId);
				}
			}
	
			return buildingIdList;
		}
		
		/// <summary>
		/// Returns null before the first full state message or for a group no owned building
		/// belongs to. The two group-condition methods below treat a null result as an empty
		/// group.
		/// </summary>
		public virtual Vector<RxBuilding> GetOrderedBuildingGroup(string buildingGroup)
		{
			return m_buildingsByOrderedGroup == null ? null : (Vector<RxBuilding>)m_buildingsByOrderedGroup[buildingGroup];
		}
		
		public virtual RxBuilding GetBuildingWithId(string instanceId)
		{
			// Returns null for ids with no building object.
			RxBuilding building = null;
			if(m_buildings != null)
			{
				building = (RxBuilding)(m_buildings[instanceId]);
			}
			return building;
		}
		
		public virtual RxBuilding GetCurrencyStorage(string instanceId)
		{
			RxBuilding building = null;
			if(m_buildings != null)
			{
				// Maps each currency id to its storage building id; any other id, including the
				// storage ids themselves, yields null.
				if(instanceId == "currencyA")
					building = (RxBuilding)(m_buildings["currencyStorageA"]);
				else if(instanceId == "currencyB")
					building = (RxBuilding)(m_buildings["currencyStorageB"]);
				else if(instanceId == "currencyC")
					building = (RxBuilding)(m_buildings["currencyStorageC"]);
			}
			return building;
		}
		
		public virtual void DebugListResourcesToConsole()
		{
			// Prints current amount over storage limit for a fixed set of resources; expects the
			// limits to have been computed by a state or update message.
			RxGameCommandConsole.instance.Write("dragonResource : " + RxHeroLocal.FindPlayer().GetTokenCurrencyAmount("dragonResource") + " / " + m_resourceLimits["dragonResource"] + "\n");
			RxGameCommandConsole.instance.Write("buildingResourceA : " + RxHeroLocal.FindPlayer().GetTokenCurrencyAmount("buildingResourceA") + " / " + m_resourceLimits["buildingResourceA"] + "\n");
			RxGameCommandConsole.instance.Write("buildingResourceB : " + RxHeroLocal.FindPlayer().GetTokenCurrencyAmount("buildingResourceB") + " / " + m_resourceLimits["buildingResourceB"] + "\n");
			RxGameCommandConsole.instance.Write("buildingResourceC : " + RxHeroLocal.FindPlayer().GetTokenCurrencyAmount("buildingResourceC") + " / " + m_resourceLimits["buildingResourceC"] + "\n");
			RxGameCommandConsole.instance.Write("battlepet_skill_upgrade_resource : " + RxHeroLocal.FindPlayer().GetTokenCurrencyAmount("battlepet_skill_upgrade_resource") + " / " + m_resourceLimits["battlepet_skill_upgrade_resource"] + "\n");
		}
		
		public virtual void DebugListStateToConsole()
		{
			if(m_buildings != null)
			{
				foreach(RxBuilding building in m_buildings.Values)
				{
					RxGameCommandConsole.instance.Write(building.GetDebugString());
				}
			}
			else
			{
				RxGameCommandConsole.instance.Write("Building State not yet loaded from server.\n");
			}
		}
		
		public virtual void DebugUpgradeAllBuildings()
		{
			// Asks the server to raise every building to its maximum level; local state changes
			// only when the server sends new state back.
			var debugUpgradeMessage = new RxBuildings_DebugUpgradeAllBuildingsToMax();
			RxTransactionServer.instance.SendMessage(debugUpgradeMessage);
		}
	
		public virtual Dictionary GetResourceLimits()
		{
			return m_resourceLimits;
		}
		
		public virtual double GetCurrentResourceAmount(string resourceName)
		{
			double amount = 0;
			var player = RxHeroLocal.FindPlayer();
			// Returns 0 when there is no local player; a few resources are read from dedicated
			// player fields, and every other name falls back to the player's token currency.
			if (player != null)
			{
				if (resourceName == "dragonResource")
				{
					amount = player.dragonResource;
				}
				else if (resourceName == "buildingResourceA")
				{
					amount = player.buildingResourceA;
				}
				else if (resourceName == "buildingResourceB")
				{
					amount = player.buildingResourceB;
				}
				else if (resourceName == "buildingResourceC")
				{
					amount = player.buildingResourceC;
				}
				else if (resourceName == "battlepet_currencyA")
				{
					amount = player.battlepetCurrencyA;
				}
				else if (resourceName == "battlepet_currencyB")
				{
					amount = player.battlepetCurrencyB;
				}
				else if (resourceName == "battlepet_currencyC")
				{
					amount = player.battlepetCurrencyC;
				}
				else if (resourceName == "special_promote_soul_fine")
				{
					amount = player.soulFine;
				}
				else if (resourceName == "dragonDust")
				{
					amount = player.dragonDust;
				}
				else
				{
					amount = player.GetTokenCurrencyAmount(resourceName);
				}
			}
			return amount;
		}
		
		public virtual double GetResourceLimit(string resourceName)
		{
			double limit = 0;
			if(m_resourceLimits != null)
			{
				// A resource no building stores, or any resource before limits are computed,
				// reports a limit of 0.
				limit = m_resourceLimits.ContainsKey(resourceName) ? (double)(m_resourceLimits[resourceName]) : 0;
			}
			return limit;
		}
		
		public virtual bool HasTooManyUpgradingBuildingsToUpgradeMore()
		{
			bool tooMany = false;
			uint numBuildingsUpgrading = 0;
			// Counts upgrading buildings and stops as soon as the cap is reached; with a cap of 2,
			// the second upgrading building makes the result true, and with a cap of 0 (no state
			// yet) any single upgrading building does.
			foreach(RxBuilding building in m_buildings.Values)
			{
				if(building.IsBuildingUpgrading())
				{
					numBuildingsUpgrading += 1;
					if(numBuildingsUpgrading >= m_maximumConcurrentBuildingUpgrades)
					{
						tooMany = true;
						break;
					}
				}
			}
			
			return tooMany;
		}
		
		public virtual bool IsRefineryInventoryItem(string item)
		{
			// True only when the refinery row's "shouldGoToInventory" value is 1; a missing value
			// defaults to 0 and gives false.
			return RxGlobalAssets.s_refineryCSV.GetMappedInt("shouldGoToInventory", item, 0) == 1;
		}
		
		public virtual bool IsInventoryFullToCollectRefineryItem(string item)
		{
			string offerId = RxGlobalAssets.s_refineryCSV.GetMappedString("productionOfferId", item);
			// Finds the production offer linked to the refinery item in the "_special" aisle; with
			// no offer id or no such offer the inventory is reported as not full.
			if(!string.IsNullOrEmpty(offerId))
			{
				var offer = RxStore.instance.GetOfferByAisleAndTelemetryId("_special", offerId);
				if(offer != null)
				{
					int capacityNeeded = RxInventoryManager.CalculateCapacityNeededForItems(offer.items, false);
					// Any non-zero capacity need for the offer's items is treated as a full
					// inventory.
					return capacityNeeded != 0;
				}
				return false;
			}
			return false;
		}
		
		public virtual bool IsResourceAtLimit(string resourceName, int amountToBeCollected = 0)
		{
			var player = RxHeroLocal.FindPlayer();
			bool atLimit = false;
			// Resources with no entry in the limits dictionary are never at limit; a missing
			// player also gives false.
			if (player != null && m_resourceLimits.ContainsKey(resourceName))
			{
				// With an amount to collect the test is strict: holding 90 of a 100 limit,
				// collecting 10 reaches 100, which is not over, so false; collecting 11 gives
				// true.
				atLimit = GetCurrentResourceAmount(resourceName) + amountToBeCollected > (double)(m_resourceLimits[resourceName]);
				if (amountToBeCollected == 0)
				{
					// With nothing to collect, reaching the limit counts: holding 100 of 100 gives
					// true, 99 gives false.
					atLimit = GetCurrentResourceAmount(resourceName) >= (double)(m_resourceLimits[resourceName]);
				}
			}
			return atLimit;
		}
	
		public virtual bool AreAllRequirementsSatisfiedForBuilding(Dictionary buildingRequirements, string missionRequirements)
		{
			bool allRequirementsSatisfied = true;
			if (buildingRequirements != null)
			{
				// Each key is a required instance id and its value a level string; for
				// {"stables":"3"} with the stables at level 2, or not owned at all, the result is
				// false.
				foreach (string instanceId in buildingRequirements.Keys)
				{
					string reqInstanceId = instanceId;
					double reqLevel = _root.parseInt_fn.parseInt((string)buildingRequirements[instanceId], 0);
	
					var reqBuilding = (RxBuilding)m_buildings[reqInstanceId];
					if (reqBuilding == null || reqBuilding.GetLevel() < reqLevel)
					{
						allRequirementsSatisfied = false;
					}
				}
			}
	
			if (missionRequirements != null)
			{
				// Mission ids are comma separated and every one must be completed; neither loop
				// stops early, so all requirements are checked.
				var missions = missionRequirements.split(",");
				foreach (string missionInstanceId in missions)
				{
					if (!RxMissionManager.instance.IsMissionCompleted(missionInstanceId))
					{
						allRequirementsSatisfied = false;
					}
				}
			}
	
			return allRequirementsSatisfied;
		}
		
		private void CacheBuildingRequirementsByInstanceId()
		{
			m_buildingRequirementsByInstanceId = new Dictionary();
			
			// Every CSV row from index 1 gets an entry, an empty Vector when the row has no
			// requirement column, so later lookups can tell "no requirements" from an unknown id.
			for(uint row = 1; row < RxGlobalAssets.s_battlePetBuildingsCSV.rows; row++)
			{
				string instanceId = RxGlobalAssets.s_battlePetBuildingsCSV.GetColString("buildingId", (int)row);
				var reqBuildings = new Vector<RxBuildingRequirement>();
				string csvCol = RxGlobalAssets.s_battlePetBuildingsCSV.GetMappedString("buildingReqsWithInstanceId", instanceId);
				if(csvCol != null)
				{
					// Requirements are comma separated pairs of instance id and level joined by
					// "|"; "stables|2,vault|1" becomes two requirements.
					var reqStrings = csvCol.split(",");
					foreach(string reqString in reqStrings)
					{
						var reqStringParts = reqString.split("|");
						RxBuildingRequirement newReq = new RxBuildingRequirement((string)reqStringParts[0], PlayScript.DynamicRuntime.PSConverter.ToInt(reqStringParts[1]));
						reqBuildings.push(newReq);
					}
				}
				
				m_buildingRequirementsByInstanceId[instanceId] = reqBuildings;
			}
		}
		
		public virtual _root.Array GetMissionIdsRequiredToUnlock(string instanceId)
		{
			string csvString = RxGlobalAssets.s_battlePetBuildingsCSV.GetMappedString("missionReqs", instanceId);
			_root.Array missionIds = null;
			if(csvString != null)
			{
				// Mission ids in this column are separated by spaces; with no column value an
				// empty array is returned rather than null.
				missionIds = csvString.split(" ");
			}
			else
			{
				missionIds = new _root.Array();
			}
			
			return missionIds;
		}
		
		public virtual Vector<RxBuildingRequirement> GetOtherBuildingRequirementsToUnlock(string instanceId)
		{
			if(m_buildingRequirementsByInstanceId == null)
			{
				// The cache is built on the first call and reused afterwards, since the CSV does
				// not change at run time.
				CacheBuildingRequirementsByInstanceId();
			}
			
			return (Vector<RxBuildingRequirement>)(m_buildingRequirementsByInstanceId[instanceId]);
		}
		
		public virtual RxBuilding GetFirstBuildingInBuildingGroupSatisfyingCondition(string buildingGroup, Delegate conditionFunc)
		{
			RxBuilding buildingSatisfyingCondition = null;
			var buildingGroupObjects = GetOrderedBuildingGroup(buildingGroup);
			// Buildings are tried in ascending group order, so the lowest-order match is returned;
			// an unknown group or missing group map yields null.
			foreach(var buildingObject in buildingGroupObjects ?? new Vector<RxBuilding>())
			{
				// The condition is called dynamically with one building and its result converted
				// to a boolean.
				if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(conditionFunc.DynamicInvoke(buildingObject)))
				{
					buildingSatisfyingCondition = buildingObject;
					break;
				}
			}
			return buildingSatisfyingCondition;
		}
		
		public virtual bool TestForAnyBuildingInGroupSastisfyingCondition(string buildingGroup, Delegate conditionFunc)
		{
			bool testPassed = false;
			var buildingGroupObjects = GetOrderedBuildingGroup(buildingGroup);
			foreach(var buildingObject in buildingGroupObjects ?? new Vector<RxBuilding>())
			{
				// Stops at the first building whose condition holds; an empty or unknown group
				// gives false.
				if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(conditionFunc.DynamicInvoke(buildingObject)))
				{
					testPassed = (buildingObject != null);
					break;
				}
			}
			return testPassed;
		}
	
		public virtual bool IsAnyBuildingUpgradeComplete()
		{
			bool foundAnUpgradeDone = false;
	
			foreach (var buildingObject in m_buildings.Values)
			{
				var building = (RxBuilding)(buildingObject);
				// Stops at the first building with a completed upgrade flag; any level counts
				// here.
				if (building.IsUpgradeComplete())
				{
					foundAnUpgradeDone = true;
					break;
				}
			}
	
			return foundAnUpgradeDone;
		}
	
		public virtual RxBuilding GetNextUpgradeCompletedBuilding()
		{
			RxBuilding foundBuilding = null;
	
			foreach (var buildingObject in m_buildings.Values)
			{
				var building = (RxBuilding)(buildingObject);
				if (building.IsUpgradeComplete())
				{
					// Buildings at level 1 or below are skipped even when their flag is set.
					if(building.GetLevel() > 1)
					{
						foundBuilding = building;
						break;
					}
				}
			}
	
			return foundBuilding;
		}
	
		public virtual void ClearUpgradeCompletedFlag(RxBuilding building)
		{
			if (building != null)
			{
				// The flag is cleared on the local object first, then the server is told for the
				// same instance id.
				building.ClearUpgradeCompletedFlag();
	
				var clearMessage = new RxBuildings_ClearUpgradeCompletedFlagMessage();
				clearMessage.instanceId = building.GetInstanceId();
				RxTransactionServer.instance.SendMessage(clearMessage);
			}
		}
		
		public virtual void Collect(Vector<string> instanceIds)
		{
			// All ids are sent in one message; no local state changes here.
			var collectMessage = new RxBuildings_CollectFromBuildingMessage();
			collectMessage.instanceIds = instanceIds;
			RxTransactionServer.instance.SendMessage(collectMessage);
		}
	
		public virtual RxBuilding GetFirstUpgradingBuilding()
		{
			RxBuilding foundBuilding = null;
	
			foreach (var buildingObject in m_buildings.Values)
			{
				// Returns the first upgrading building met while iterating the dictionary, or null
				// if none is upgrading.
				var building = (RxBuilding)buildingObject;
				if (building.IsBuildingUpgrading())
				{
					foundBuilding = building;
					break;
				}
			}
	
			return foundBuilding;
		}
		
		public static string GetBuildingTypeForInstanceId(string instanceId)
		{
			return RxGlobalAssets.s_battlePetBuildingsCSV.GetMappedString("buildingType", instanceId);
		}
		
		public static string GetBuildingGroupForInstanceId(string instanceId)
		{
			return RxGlobalAssets.s_battlePetBuildingsCSV.GetMappedString("buildingGroup", instanceId);
		}
	
		public static string GetBuildingTitleLocaleIdForInstanceId(string instanceId)
		{
			string localeId = null;
	
			string type = GetBuildingTypeForInstanceId(instanceId);
			if (type != null)
			{
				localeId = GetBuildingTitleLocaleIdForType(type);
			}
	
			return localeId;
		}
		
		public static string GetBuildingTitleLocaleIdForType(string buildingType)
		{
			// Titles come from the level 1 stats row: type "vault" reads row "vault_1".
			return RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("buildingTitleLocaleId", buildingType + "_1");
		}
	
		public static string GetBuildingDescriptionLocaleIdForInstanceId(string instanceId)
		{
			string localeId = null;
	
			string type = GetBuildingTypeForInstanceId(instanceId);
			if (type != null)
			{
				localeId = GetBuildingDescriptionLocaleIdforType(type);
			}
	
			return localeId;
		}
		
		public static string GetBuildingDescriptionLocaleIdforType(string buildingType)
		{
			// Descriptions also come from the level 1 stats row of the type.
			return RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("descriptionLocaleId", buildingType + "_1");
		}
	
		public static string GetBuildingPortraitUrlForInstanceIdAndLevel(string instanceId, double level)
		{
			string url = null;
	
			string type = GetBuildingTypeForInstanceId(instanceId);
			// Levels below 1 give null; type "vault" at level 3 reads row "vault_3".
			if (type != null && level >= 1)
			{
				url = RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("portrait", type + "_" + level);
			}
	
			return url;
		}
		
		public static double GetMaxLevelForInstanceId(string instanceId)
		{
			double level = 0;
			string type = GetBuildingTypeForInstanceId(instanceId);
			if(type != null)
			{
				// Counts consecutive stats rows from level 1: if "vault_1" and "vault_2" exist but
				// "vault_3" does not, the result is 2; a gap stops the count, and an unknown type
				// gives 0.
				while(RxGlobalAssets.s_battlePetBuildingStatsCSV.RowExists(type + "_" + (level + 1)))
				{
					level ++;
				}
			}
			return level;
		}
		
		public static string GetItemGeneratedForInstanceIdAndLevel(string instanceId, double level)
		{
			string itemGenerated = null;
	
			string type = GetBuildingTypeForInstanceId(instanceId);
			// Same key scheme as the portrait lookup; levels below 1 or an unknown type give null.
			if (type != null && level >= 1)
			{
				itemGenerated = RxGlobalAssets.s_battlePetBuildingStatsCSV.GetMappedString("itemGenerated", type + "_" + level);
			}
	
			return itemGenerated;
		}
	
		public virtual int GetDragonKeepLevel()
		{
			int level = 0;
			// Reads the level of the "stables" building; 0 when it is not known.
			var dragonKeep = (RxBuilding)(m_buildings["stables"]);
			if (dragonKeep != null)
			{
				level = (int)(dragonKeep.GetLevel());
			}
			return level;
		}
	
		public virtual double GetResourceProductionQuantityPerSecond(string resourceName)
		{
			double secondQuantity = 0;
			foreach (var buildingObject in m_buildings.Values)
			{
				var building = (RxBuilding)buildingObject;
				// Sums the per-second output of every building whose generated item equals the
				// given name; two producers at 0.5 and 1.5 give 2.
				if (building.GetItemGenerated() == resourceName)
				{
					secondQuantity += building.GetItemQuantityGeneratedPerSecond();
				}
			}
	
			return secondQuantity;
		}
	
	}
	
}
