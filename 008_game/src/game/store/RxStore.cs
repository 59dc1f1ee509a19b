/*
 * Keeps the client's copy of the in-game store, loaded from the transaction server, and answers
 * queries about aisles, offers, prices and currencies. RetrieveStoreFromServer creates staging
 * maps and sends a request. Aisle messages fill those maps and track the earliest offer expiry.
 * The completion message then swaps them into the live maps, recounts free offers and raises
 * RxStoreUpdated. Requests blocked by a pending refresh or by disabled updates are queued and sent
 * later, and UpdateAll starts a refresh once the tracked expiry passes. Purchases send a request
 * and keep one callback per offer id until OnPurchaseResponse invokes it.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using Array = _root.Array;
using String = _root.String;
using flash.events;
using flash.display;
using flash.geom;
using flash.net;

using game.asset;
using engine.asset;
using game.events;
using engine.core;
using game.messages.store;
using game.messages.inventory;

namespace game.store
{	
	using flash.utils;
	/// <summary>
	/// Acts as a process-wide singleton: the most recently constructed instance becomes
	/// RxStore.instance. Store events go through the inherited EventDispatcher, and they are only
	/// dispatched when a listener is registered.
	/// </summary>
	public class RxStore : EventDispatcher
	{
		/// <summary>
		/// Set by the constructor to the most recently built store; null until one is constructed.
		/// </summary>
		private static RxStore s_instance;
		/// <summary>
		/// Counts SetUpdatesEnabled(false) calls minus SetUpdatesEnabled(true) calls. Ordinary
		/// refreshes are allowed while it is zero or below.
		/// </summary>
		private int m_disableUpdateRequestCount;
		/// <summary>
		/// Number of in-flight store requests. RetrieveStoreFromServer raises it only from zero and
		/// the completion message resets it, so it stays 0 or 1.
		/// </summary>
		private int m_pendingStoreUpdates;
		/// <summary>
		/// Set when a refresh request could not be sent. The request is replayed after the current
		/// refresh completes, or when updates are re-enabled.
		/// </summary>
		private bool m_updateQueued;
		/// <summary>
		/// OR of the updatePlayerRecord flags of all requests queued since the last request that
		/// was actually sent.
		/// </summary>
		private bool m_updatePlayerRecordQueuedValue;
		private bool m_isUpdating;
		/// <summary>
		/// Live aisles keyed by aisle name, and below it live offers keyed by offer id. Both are
		/// replaced wholesale when a refresh completes, never edited in place.
		/// </summary>
		private object m_aisleMap;
		private object m_offerMap;
		/// <summary>
		/// Staging maps filled by aisle messages during a refresh; null between refreshes.
		/// </summary>
		private object m_newAisles;
		private object m_newOfferMap;
		private Vector<string> m_updatedAisles;
		/// <summary>
		/// Maps an offer id to the single purchase callback waiting for that offer's response.
		/// </summary>
		private object m_callbackMap;
		/// <summary>
		/// Free offers in aisles without a daily-page suffix, as counted by
		/// CalculateNumFreeOffersForValidAisles.
		/// </summary>
		private int m_totalFreeOffers;
		/// <summary>
		/// Placeholder offers created on first request and shared by every caller of the GetTempBuy
		/// methods.
		/// </summary>
		private RxStore_OfferInfo m_tempReviveOffer;
		private RxStore_OfferInfo m_tempGemOffer;
		/// <summary>
		/// Built on the first GetCurrencyFromString call with a non-null name, then reused.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, int> s_currencyIndexByName;
		/// <summary>
		/// Maps caller keys (Reset uses "store") to flags. UpdateAll runs expiry refreshes while
		/// any flag is true.
		/// </summary>
		private object m_autoUpdateEnabledObject = Object_fn.Object();
		/// <summary>
		/// Earliest offer end time from the last refresh, plus REFRESH_DELAY_MS. NaN means no
		/// expiry refresh is scheduled.
		/// </summary>
		private double m_nextRefreshTime = double.NaN;
		/// <summary>
		/// Maps an offer name to a spawner name; filled by PreloadOfferToSpawners.
		/// </summary>
		private Dictionary m_offerItemToSpawnerName = new Dictionary(false);
		/// <summary>
		/// Maps a base aisle name to its free-offer count; rebuilt on every recount.
		/// </summary>
		private object m_numFreeOffersPerAisle = Object_fn.Object();

		public static RxStore instance
		{
			get
			{
				return s_instance;
			}
		}
		
		public RxStore() : base()
		{
			// Each construction overwrites the singleton and registers the server handlers through
			// Reset. The callback map is created only here and Reset leaves it alone, so waiting
			// purchase callbacks survive a reset.
			RxStore.s_instance = this;
			this.m_callbackMap = Object_fn.Object();
			this.Reset();
		}
		/// <summary>
		/// Asks the tabular data service for every mission named in any aisle's missionPreReqs
		/// column, starting at row 1. A mission listed by several aisles is requested once per
		/// listing. Results are not awaited, since both handlers passed are null.
		/// </summary>
		public static void PreloadMissionRows()
		{
			RxAssetCSV assetCSV = RxGlobalAssets.s_storeAislesCSV;
			for (int row = 1;
			row < assetCSV.rows;
			row++)
			{
				Array missionList = assetCSV.GetColStringArray("missionPreReqs", row);
				if (missionList != null)
				{
					
					foreach (object entry in missionList)
					{
						string missionName = PSConverter.ToString(entry);
						game.network.RxServerHostedTabularGameData.Request("mission", missionName, null, null);
					}
					
				}
			}
		}
		/// <summary>
		/// Builds the offer-to-spawner map from the spawner CSV, starting at row 1 and skipping
		/// rows with an empty interactionStoreOffer. When two spawners name the same offer, the
		/// later row wins.
		/// </summary>
		public virtual void PreloadOfferToSpawners()
		{
			string stringData = null;
			for (int i = 1;
			i < RxGlobalAssets.s_spawnerCSV.rows;
			i++)
			{
			
				stringData = RxGlobalAssets.s_spawnerCSV.GetColString("interactionStoreOffer", i);
				if (stringData != null && String.get_length(stringData) > 0)
				{
					{
						this.m_offerItemToSpawnerName[stringData] = RxGlobalAssets.s_spawnerCSV.GetColString("name", i);
					}
				}
			}
			
		}
		
		/// <summary>
		/// Returns the spawner recorded for this offer name by PreloadOfferToSpawners.
		/// </summary>
		public virtual string GetSpawnerNameForOffer(string offerName)
		{
			return PSConverter.ImplicitToString(this.m_offerItemToSpawnerName[offerName]);
		}

		/// <summary>
		/// Bit flags returned by OfferPrerequisitesMet. They are ORed together so several failures
		/// are reported at once; zero means the offer is available.
		/// </summary>
		public const uint FAILED_UNKNOWN_ERROR = 1;
		//constants used for checking store item availability
		public const uint FAILED_LEVEL_TOO_LOW = 2;
		public const uint FAILED_EXPIRED = 4;
		public const uint FAILED_WRONG_CLASS = 8;
		public const uint FAILED_INVALID_OFFER = 16;
		public const uint FAILED_INVALID_HERO = 32;
		
		//Aisle constants
		public const uint AISLE_SUCCESS = 0;
		/// <summary>
		/// Bit flags returned by CheckAisleUnlockedPrereqs, ORed together like the offer flags;
		/// AISLE_SUCCESS (zero) means every check passed.
		/// </summary>
		public const uint AISLE_FAILED_MISSION_PREREQ = 1;
		public const uint AISLE_FAILED_LEVEL_PREREQ = 2;
		public const uint AISLE_FAILED_DIFFICULTY_MODE_PREREQ = 4;
		public const uint AISLE_FAILED_NOT_IN_CSV = 8;
		public const uint AISLE_FAILED_EVENT_PREREQ = 16;
		public const uint AISLE_FAILED_POWER_PREREQ = 32;
		/// <summary>
		/// Event types this store dispatches, and the currency ids of gold and gems (platinum).
		/// </summary>
		public const string STORE_UPDATE_INITIATED = "RxStoreUpdateInitiated";
		public const string STORE_UPDATED = "RxStoreUpdated";
		/// <summary>
		/// Currency codes. GetCurrencyFromString and GetCurrencyItemNameFromCurrency also use code
		/// 2 and codes 10 to 16 for other currencies.
		/// </summary>
		public const int CURRENCY_GOLD = 0;
		public const int CURRENCY_GEMS = 1;
		
		/// <summary>
		/// Example: a level-5 player viewing an expired offer that unlocks at level 10 gets
		/// FAILED_LEVEL_TOO_LOW | FAILED_EXPIRED = 6. A null offer returns only
		/// FAILED_INVALID_OFFER. With no local player, level and class are not checked, but expiry
		/// still is.
		/// </summary>
		public static uint OfferPrerequisitesMet(RxStore_OfferInfo offer)
		{
			uint failedReason = 0;
			if (offer == null)
			{
				failedReason |= RxStore.FAILED_INVALID_OFFER;
			}
			else
			{
				game.actor.RxHeroLocal player = game.actor.RxHeroLocal.FindPlayer();
				if (player == null)
				{
					failedReason |= RxStore.FAILED_INVALID_HERO;
				}
				else
				{
					if (offer.unlockLevel > player.GetLevel())
					{
						failedReason |= RxStore.FAILED_LEVEL_TOO_LOW;
					}
					// Class 3 matches any player class; any other value must equal the player's
					// class.
					if (offer.playerClass != 3 && offer.playerClass != player.GetPlayerClass())
					{
						failedReason |= RxStore.FAILED_WRONG_CLASS;
					}
				}
				if (offer.endTime < RxDate.Now(true))
				{
					failedReason |= RxStore.FAILED_EXPIRED;
				}
			}
			return failedReason;
		}
		public virtual void Reset()
		{
			// Each handler is removed before it is added, so repeated Reset calls do not stack
			// handlers as long as the server matches delegates by equality. C# delegates bound to
			// the same method and instance compare equal.
			game.network.RxTransactionServer.instance.RemoveListener(45703, new Action<RxStore_PurchaseResponseMessage>(this.OnPurchaseResponse));
			game.network.RxTransactionServer.instance.RemoveListener(61053, new Action<RxStore_AisleUpdatedMessage>(this.OnStoreAisleUpdateMessage));
			game.network.RxTransactionServer.instance.RemoveListener(27826, new Action<RxStore_StoreUpdateCompleteMessage>(this.OnStoreUpdateCompleteMessage));
			game.network.RxTransactionServer.instance.AddListener(45703, new Action<RxStore_PurchaseResponseMessage>(this.OnPurchaseResponse));
			game.network.RxTransactionServer.instance.AddListener(61053, new Action<RxStore_AisleUpdatedMessage>(this.OnStoreAisleUpdateMessage));
			game.network.RxTransactionServer.instance.AddListener(27826, new Action<RxStore_StoreUpdateCompleteMessage>(this.OnStoreUpdateCompleteMessage));
			// Clears the live maps, the pending count, the queue flag and the disable count. Only
			// the "store" expiry flag is turned off: other keys, the staging maps and the queued
			// player-record flag are left as they are.
			this.m_aisleMap = Object_fn.Object();
			this.m_offerMap = Object_fn.Object();
			this.m_pendingStoreUpdates = 0;
			this.m_updateQueued = false;
			this.m_disableUpdateRequestCount = 0;
			this.SetExpirationUpdatesEnabled(false, "store");
			RxLog.Info("RxStore: Reset store", null);
		}
		
		private const double REFRESH_DELAY_MS = 500;
		/// <summary>
		/// Per-frame check for expiry refreshes. It starts a refresh only when at least one expiry
		/// flag is on, no request is pending, and m_nextRefreshTime has been reached.
		/// </summary>
		public virtual void UpdateAll(double delta)
		{
			bool needsExpirationUpdate = false;
			System.Collections.IEnumerator keys = Dynamic.GetKeyEnumerator(this.m_autoUpdateEnabledObject);
			while (keys.MoveNext())
			{
				string key = PSConverter.ToString(keys.Current);
				bool enableUpdates = new PSGetIndex().GetIndexImplicitToBoolean(this.m_autoUpdateEnabledObject, key);
				if (enableUpdates)
				{
					needsExpirationUpdate = true;
					break;
				}
			}
			
			if (!this.IsStoreUpdatePending())
			{
				if (needsExpirationUpdate && !isNaN_fn.isNaN(this.m_nextRefreshTime) && this.m_nextRefreshTime - RxDate.Now(true) <= 0)
				{
					this.RetrieveStoreFromServer(false, false);
					// The time is cleared even when RetrieveStoreFromServer ignores or queues the
					// call, so one expiry triggers at most one attempt. The next completed refresh
					// sets a new time.
					this.m_nextRefreshTime = double.NaN;
				}
			}
		}
		
		/// <summary>
		/// Example: two SetUpdatesEnabled(false) calls and one SetUpdatesEnabled(true) leave the
		/// count at 1, so updates stay off until a second true call.
		/// </summary>
		public virtual bool UpdatesEnabled()
		{
			return this.m_disableUpdateRequestCount <= 0;
		}
		public virtual void SetUpdatesEnabled(bool value)
		{
			this.m_disableUpdateRequestCount += ((value == true) ? -1 : 1);
			// When the count reaches zero or below and a refresh was queued, the refresh is
			// requested now.
			if (this.UpdatesEnabled() && this.m_updateQueued)
			{
				this.RetrieveStoreFromServer(false, false);
			}
		}
		
		/// <summary>
		/// Turns expiry-driven refreshes on or off for one caller key. UpdateAll runs them while
		/// any key is true, so each caller should only turn off its own key.
		/// </summary>
		public virtual void SetExpirationUpdatesEnabled(bool value, string key)
		{
			{
				new PSSetIndex().SetIndexToBoolean(this.m_autoUpdateEnabledObject, key, value);
			}
		}

		/// <summary>
		/// True from the moment a request is sent until its completion message arrives.
		/// </summary>
		public virtual bool IsUpdating()
		{
			return this.m_isUpdating;
		}
		//
		//---Store retrieval---
		//
		/// <summary>
		/// Requests the latest copy of the data from the server.
		/// If a request is currently in progress, this will set a flag to indicate that we should retrieve the store data again once the current request is complete.
		/// </summary>
		public virtual void RetrieveStoreFromServer(bool forceUpdate = false, bool updatePlayerRecord = false)
		{
			//Never update the store while the game is loading
			if (RxMaster.GetGameState() == 1)
			{
				RxLog.Debug("RxStore: RetrieveStore ignored during loading", null);
				return;
			}
			
			//Never request basic store updates when the game is waiting for the server, unless forceUpdate is true
			if (!forceUpdate && RxMaster.GetGameState() == 2)
			{
				RxLog.Debug("RxStore: RetrieveStore ignored during loading", null);
				return;
			}
			
			// A request is sent only when none is pending. forceUpdate bypasses the disable count
			// and game state 2, but never a pending request or game state 1. Calls stopped by the
			// game-state checks above are dropped; calls stopped here are queued.
			if ((forceUpdate || this.UpdatesEnabled()) && this.m_pendingStoreUpdates == 0)
			{
				// Fresh staging maps collect this refresh's aisle messages, while the live maps
				// keep serving queries until the completion message swaps them in. The refresh
				// time is cleared because the aisle messages recompute it.
				this.m_newAisles = Object_fn.Object();
				this.m_newOfferMap = Object_fn.Object();
				this.m_nextRefreshTime = double.NaN;
				this.m_pendingStoreUpdates += 1;
				this.m_isUpdating = true;
				RxStore_RetrieveStoreRequestMessage message = new RxStore_RetrieveStoreRequestMessage();
				message.updatePlayerRecord = updatePlayerRecord;
				game.network.RxTransactionServer.instance.SendMessage(message);
				RxLog.Info("RxStore: Request store from server.", null);
				// RxStoreUpdateInitiated is raised only after the request message has been sent.
				if (this.hasEventListener("RxStoreUpdateInitiated"))
				{
					this.dispatchEvent(new RxStoreEvent("RxStoreUpdateInitiated", false, false));
				}
				
				// Sending satisfies every earlier queued call, so both queue flags are cleared.
				this.m_updateQueued = false;
				this.m_updatePlayerRecordQueuedValue = false;
			}
			else
			{
				this.m_updateQueued = true;
				// Once any queued call asks for a player-record update, the flag stays true until
				// a request is actually sent.
				this.m_updatePlayerRecordQueuedValue = this.m_updatePlayerRecordQueuedValue ? true : updatePlayerRecord;
			}
		}
		
		/// <summary>
		/// Sends a paywall event with iapDisabled encoded as 1 or 0; no response is awaited.
		/// </summary>
		public virtual void SendPaywallEventMessage(uint type, bool iapDisabled = false)
		{
			RxStore_PaywallEventMessage offerMessage = new RxStore_PaywallEventMessage();
			offerMessage.eventType = type;
			offerMessage.inAppPurchaseDisabled = !iapDisabled ? 0u : 1u;
			game.network.RxTransactionServer.instance.SendMessage(offerMessage);
		}

		/// <summary>
		/// Returns AISLE_* flags for a row of the aisles CSV, or only AISLE_FAILED_NOT_IN_CSV if
		/// the row is missing. Missing level and power values default to 0 and pass for any player,
		/// but having no local player fails both checks. Example: levelPreReq 10, a level-8 player
		/// and one incomplete listed mission give 2 | 1 = 3.
		/// </summary>
		public virtual uint CheckAisleUnlockedPrereqs(string aisleName)
		{
			uint failedReason = 0;
			if (RxGlobalAssets.s_storeAislesCSV.RowExists(aisleName))
			{
				game.actor.RxHeroLocal ourPlayer = game.actor.RxHeroLocal.FindPlayer();
				if (ourPlayer == null || RxGlobalAssets.s_storeAislesCSV.GetMappedInt("levelPreReq", aisleName, 0) > ourPlayer.GetLevel())
				{
					failedReason |= RxStore.AISLE_FAILED_LEVEL_PREREQ;
				}
				
				if (ourPlayer == null || RxGlobalAssets.s_storeAislesCSV.GetMappedInt("powerPreReq", aisleName, 0) > ourPlayer.GetPowerScore())
				{
					failedReason |= RxStore.AISLE_FAILED_POWER_PREREQ;
				}
				
				Array missionList = RxGlobalAssets.s_storeAislesCSV.GetMappedStringArray("missionPreReqs", aisleName);
				if (missionList != null)
				{
					
					foreach (object entry in missionList)
					{
						string missionName = PSConverter.ToString(entry);
						// Any single incomplete listed mission sets the flag.
						if (!game.mission.RxMissionManager.instance.IsMissionCompleted(missionName))
						{
							failedReason |= RxStore.AISLE_FAILED_MISSION_PREREQ;
						}
					}
					
				}

				string requiredEventsStr = RxGlobalAssets.s_storeAislesCSV.GetMappedString("eventRequired", aisleName);
				// The aisle fails unless at least one of the comma-separated events is active.
				// hasRequiredEvent starts true and is cleared by any active event. Names are not
				// trimmed, so a space after a comma becomes part of the next event name.
				if (requiredEventsStr != null && requiredEventsStr != string.Empty)
				{
					//There is one event we need to be in to see this aisle
					Array requiredEvents = String.split(requiredEventsStr, ",", int.MaxValue);
					{
						bool hasRequiredEvent = true;
						{
							int i = 0;
							for (
							;
							i < requiredEvents.length;
							i++)
							{
								if (game.specialevents.RxSpecialEventsManager.instance.IsEventActive(PSConverter.ToString(requiredEvents[i])))
								{
									hasRequiredEvent = false;
								}
							}
						}
						if (hasRequiredEvent)
						{
							failedReason |= RxStore.AISLE_FAILED_EVENT_PREREQ;
						}
					}
				}
				
				string dungeonVariant = RxGlobalAssets.s_storeAislesCSV.GetMappedString("difficultyPreReq", aisleName);
				// An empty or absent difficultyPreReq converts to false and skips the check.
				// Otherwise the named difficulty must be unlocked.
				if (PSConverter.ToBoolean(dungeonVariant) && !game.managers.RxProgressionManager.instance.IsDifficultyUnlocked(game.managers.RxProgressionManager.GetDifficultyForIdentifier(dungeonVariant)))
				{
					failedReason |= RxStore.AISLE_FAILED_DIFFICULTY_MODE_PREREQ;
				}
				
			}
			else
			{
				failedReason |= RxStore.AISLE_FAILED_NOT_IN_CSV;
			}
			return failedReason;
		}
		//
		//---Store query methods---
		//
		/// <summary>
		/// Gets all the offers that have a keyword that matches the input.  Returns a list of RxStore_OfferInfo.
		/// </summary>
		public virtual Vector<RxStore_OfferInfo> GetStoreOffersWithKeyword(string keyword)
		{
			Vector<RxStore_OfferInfo> offers = new Vector<RxStore_OfferInfo>();
			{
				System.Collections.IEnumerator aisles = Dynamic.GetValueEnumerator(this.m_aisleMap);
				while (aisles.MoveNext())
				{
					RxStore_AisleInfo aisle = (RxStore_AisleInfo)PSConverter.UntypedToObject(aisles.Current);
					// Aisles that the server sends but that have no row in the aisles CSV are
					// skipped.
					if (!RxStore.IsValidAisleName(aisle.name))
					{
						continue;
					}
					
					{
						Vector<RxStore_OfferInfo>.VectorEnumeratorStruct offerEnumerator = Vector<RxStore_OfferInfo>.GetValueEnumerator(aisle.offers);
						while (offerEnumerator.MoveNext())
						{
							RxStore_OfferInfo offers_i = offerEnumerator.Current;
							{
								// Keywords are matched whole and without trimming. With keywords
								// "gold,gems", the keyword "gems" matches; with "gold, gems" it
								// does not, because the stored entry is " gems".
								Array containedOffers = String.split(offers_i.keywords, ",", int.MaxValue);
								if (containedOffers.indexOf(keyword, 0) != -1)
								{
									offers.push(offers_i);
								}
							}
						}
					}
				}
				
			}
			return offers;
		}
		/// <summary>
		/// Returns an aisle by looking up its name.  Returns null if none is found.
		/// </summary>
		public virtual RxStore_AisleInfo GetAisleByName(string category)
		{
			// Scans the live aisles by their name field rather than by map key and returns the
			// first match. During a refresh it still sees the old aisles.
			System.Collections.IEnumerator aisles = Dynamic.GetValueEnumerator(this.m_aisleMap);
			while (aisles.MoveNext())
			{
				RxStore_AisleInfo currentAisle = (RxStore_AisleInfo)PSConverter.UntypedToObject(aisles.Current);
				if (category == currentAisle.name)
				{
					return currentAisle;
				}
			}
			
			return null;
		}
		//
		//---Store item methods---
		//
		/// <summary>
		/// This method calculates the number of free offers for each currently valid aisle.  When I say a "valid" aisle, I mean that the player satisfies all of the prereqs (level prereq, event prereq, difficulty prereq, mission prereq, etc).  This method should be run every time we update the store and anytime the player levels up, clears a mission, or completes some other prereq that would unlock new free aisle(s).
		/// 
		/// For some reason, the store designers decided to separate each page of the daily store into separate aisles, so daily and dailyoverride aisles are treated as one global aisle (dailyStore), and represented that way in the client-side code.  In the server-based code, they still exist as 'daily', 'dailyoverride', and 'featured', so we have to have that logic here.
		/// </summary>
		public virtual void CalculateNumFreeOffersForValidAisles()
		{
			//This variable ("dailyParts") exist purely to allow the counting of aisles within the dailyStore, so that we can choose to ignore them (since we don't actually want to count the dailies for each page of the dailyOffer as separate free offers)
			Array dailyParts = Array_fn.Array("daily", "dailyoverride", "featured");
			this.m_totalFreeOffers = 0;
			this.m_numFreeOffersPerAisle = Object_fn.Object();
			{
				System.Collections.IEnumerator aisles = Dynamic.GetValueEnumerator(this.m_aisleMap);
				while (aisles.MoveNext())
				{
					RxStore_AisleInfo aisle = (RxStore_AisleInfo)PSConverter.UntypedToObject(aisles.Current);
					// Aisles whose names start with an underscore, such as _special or _vouchers,
					// are never counted.
					if (String.charAt(aisle.name, 0) == "_")
					{
						continue;
					}
					
					string aisleBaseName = aisle.name;
					// The base name is the part before "_dailyoverride", or failing that, before
					// "_featured"; for example "daily_featured" becomes "daily". dailyIndex stays
					// -1 for names with neither suffix.
					double dailyIndex = String.indexOf(aisleBaseName, "_dailyoverride", 0);
					if (dailyIndex == -1)
					{
					
						dailyIndex = String.indexOf(aisleBaseName, "_featured", 0);
					}
					if (dailyIndex != -1)
					{
						aisleBaseName = String.substr(aisleBaseName, 0, dailyIndex);
					}
					// Base names daily, dailyoverride and featured skip the prerequisite check.
					// Any other base name must pass CheckAisleUnlockedPrereqs, which is run on the
					// base name, not the full aisle name.
					if (dailyParts.indexOf(aisleBaseName, 0) == -1)
					{
						uint failedReason = this.CheckAisleUnlockedPrereqs(aisleBaseName);
						if (failedReason != RxStore.AISLE_SUCCESS)
						{
							
							continue;
						}
						
					}
					
					{
						Vector<RxStore_OfferInfo>.VectorEnumeratorStruct offerEnumerator = Vector<RxStore_OfferInfo>.GetValueEnumerator(aisle.offers);
						while (offerEnumerator.MoveNext())
						{
							RxStore_OfferInfo offer = offerEnumerator.Current;
							bool isOfferFree = this.IsOfferFree(offer);
							if (isOfferFree)
							{
								// Counts accumulate per base name, so suffixed pages add to their
								// base aisle's count.
								if (Dynamic.hasOwnProperty(this.m_numFreeOffersPerAisle, aisleBaseName))
								{
									new PSSetIndex().SetIndexToObject(this.m_numFreeOffersPerAisle, aisleBaseName, PSBinaryOperation.AdditionObjInt(new PSGetIndex().GetIndexToUntyped(this.m_numFreeOffersPerAisle, aisleBaseName), 1));
								}
								else
								{
									new PSSetIndex().SetIndexToInt(this.m_numFreeOffersPerAisle, aisleBaseName, 1);
								}
								// Only aisles without a suffix add to the total. Example: "daily"
								// with 2 free offers, "daily_featured" with 1 and an unlocked
								// "weapons" with 3 give per-aisle counts of daily 3 and weapons 3,
								// but a total of 5.
								if (dailyIndex == -1)
								{
									this.m_totalFreeOffers++;
								}
							}
						}
					}
				}
				
			}
		}
		/// <summary>
		/// An offer is free when every listed currency prices to zero for this player, so an offer
		/// with no currencies counts as free. An offer with no platinum currency can still become
		/// free: if its first item named battlepet_evolution_... passes CheckOfferRequirements, the
		/// offer is free whatever its price.
		/// </summary>
		public virtual bool IsOfferFree(RxStore_OfferInfo offer)
		{
			bool isFree = true;
			bool hasPlat = false;
			{
				Vector<RxStore_CurrencyInfo>.VectorEnumeratorStruct currencyEnumerator = Vector<RxStore_CurrencyInfo>.GetValueEnumerator(offer.currencies);
				while (currencyEnumerator.MoveNext())
				{
					RxStore_CurrencyInfo info = currencyEnumerator.Current;
					hasPlat = hasPlat || info.currency == 1;
					int price = game.ui3d.store.RxPurchaseManager3D.GetPriceForPlayer(offer, info);
					if (price != 0)
					{
						isFree = false;
					}
				}
			}
			if (!hasPlat)
			{
				{
					Vector<RxInventory_ItemDescription>.VectorEnumeratorStruct itemEnumerator = Vector<RxInventory_ItemDescription>.GetValueEnumerator(offer.items);
					while (itemEnumerator.MoveNext())
					{
						RxInventory_ItemDescription item = itemEnumerator.Current;
						if (String.indexOf(item.summaryInfo.fullName, "battlepet_evolution_", 0) == 0)
						{
							if (game.ui3d.store.RxPurchaseManager3D.CheckOfferRequirements(offer, new game.messages.telemetry.RxTelemetry_UIInfo(), true, null))
							{
								isFree = true;
							}
							// Only the first evolution item is examined; if its check fails, the
							// price-based result stands.
							break;
						}
					}
				}
			}
			return isFree;
		}
		/// <summary>
		/// If the offer has currency items, affordability is whatever CheckOfferRequirements
		/// returns. Without currency items, the offer is affordable only when every currency prices
		/// to zero for the player, so an offer with no currencies is affordable.
		/// </summary>
		public virtual bool IsSkinOrSkillRuneOfferAffordable(RxStore_OfferInfo offer)
		{
			if (offer.currencyItems != null && offer.currencyItems.length > 0)
			{
				if (game.ui3d.store.RxPurchaseManager3D.CheckOfferRequirements(offer, new game.messages.telemetry.RxTelemetry_UIInfo(), true, null))
				{
				
					return true;
				}
				
			}
			else
			{
				bool hasPlat = false;
				{
					Vector<RxStore_CurrencyInfo>.VectorEnumeratorStruct currencyEnumerator = Vector<RxStore_CurrencyInfo>.GetValueEnumerator(offer.currencies);
					while (currencyEnumerator.MoveNext())
					{
						RxStore_CurrencyInfo info = currencyEnumerator.Current;
						{
							hasPlat = hasPlat || info.currency == 1;
							int price = game.ui3d.store.RxPurchaseManager3D.GetPriceForPlayer(offer, info);
							if (price != 0)
							{
							
								return false;
								
							}
							
						}
					}
				}
				return true;
			}
			
			return false;
			
		}
		/// <summary>
		/// With a list, sums the per-aisle counts of the named base aisles, and unknown names add
		/// nothing. Per-aisle counts include suffixed pages but the total does not, so the sum can
		/// exceed the total. Example: daily 3 (one from daily_featured) and weapons 3 sum to 6 for
		/// ["daily","weapons"], while GetNumFreeOffers() gives 5.
		/// </summary>
		public virtual int GetNumFreeOffers(Array aisleNames = null)
		{
			//if no array entry specified, return total number of free offers
			if (aisleNames == null)
			{
				return this.m_totalFreeOffers;
			}
			{
				int numFreeOffers = 0;
				{
					
					foreach (object entry in aisleNames)
					{
						string aisleName = PSConverter.ToString(entry);
						if (Dynamic.hasOwnProperty(this.m_numFreeOffersPerAisle, aisleName))
						{
							numFreeOffers = PSConverter.ToInt(PSBinaryOperation.AdditionIntObj(numFreeOffers, new PSGetIndex().GetIndexToUntyped(this.m_numFreeOffersPerAisle, aisleName)));
						}
					}
					
				}
				
				return numFreeOffers;
				
			}
			
		}
		/// <summary>
		/// Matches by object identity against each live aisle's offer list and returns the first
		/// aisle holding that instance, or null.
		/// </summary>
		public virtual RxStore_AisleInfo GetAisleForOffer(RxStore_OfferInfo offer)
		{
			{
				System.Collections.IEnumerator aisles = Dynamic.GetValueEnumerator(this.m_aisleMap);
				while (aisles.MoveNext())
				{
					RxStore_AisleInfo aisle = (RxStore_AisleInfo)PSConverter.UntypedToObject(aisles.Current);
					if (aisle.offers.indexOf(offer) != -1)
					{
						return aisle;
					}
				}
				
			}
			
			return null;
			
		}
		
		/// <summary>
		/// For a null offer or an empty offer id, no message is sent; any callback is invoked at
		/// once with a synthesized response carrying code 3. Otherwise the callback is stored under
		/// the offer id, replacing one already waiting there, and the request is sent. The result
		/// arrives in OnPurchaseResponse.
		/// </summary>
		public virtual void RequestPurchase(RxStore_OfferInfo offer, game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo, Delegate callback)
		{
			
			if (offer == null || offer.offerId == null || String.get_length(offer.offerId) == 0)
			{
				if (callback != null)
				{
					
					RxStore_PurchaseResponseMessage response = new RxStore_PurchaseResponseMessage();
					response.response = 3;
					// Callbacks take two arguments: this store and the response message.
					new PSInvoke(2).InvokeAction2(callback, this, response);
				}
				
				return ;
			}
			
			this.AddPurchaseCallback(offer.offerId, callback);
			if (callback == null)
			{
				RxLog.Warning("Client requested a purchase without a proper callback", null);
			}
			
			RxStore_PurchaseRequestMessage purchaseMessage = new RxStore_PurchaseRequestMessage();
			purchaseMessage.offerId = offer.offerId;
			if (telemetryInfo != null)
			{
				purchaseMessage.telemetryInfo = telemetryInfo;
			}
			game.network.RxTransactionServer.instance.SendMessage(purchaseMessage);
			
		}
		
		///<summary>
		/// Verification functions
		///</summary>
		
		private bool CheckPurchaseRequirements(uint currencyType, uint buyPrice, game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo, Delegate sessionGenerator)
		{
			return game.ui3d.store.RxPurchaseManager3D.CheckPurchaseRequirements(currencyType, buyPrice, telemetryInfo, false);
		}
		/// <summary>
		/// Sends a paid-revive request at the currency and price the local player reports, but only
		/// when the purchase requirements check passes. Returns true only if the message was sent.
		/// No callback is registered, and a null telemetry object is replaced with an empty one.
		/// </summary>
		public virtual bool RequestRevivePurchase(game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = null, Delegate sessionGenerator = null)
		{
			game.actor.RxHeroLocal player = game.actor.RxHeroLocal.FindPlayer();
			if (player != null)
			{
				uint expectedCurrency = player.GetPaidReviveCurrency();
				uint expectedPrice = (uint)player.GetPaidRevivePrice();
				if (telemetryInfo == null)
				{
					telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();
				}
				
				if (this.CheckPurchaseRequirements(expectedCurrency, expectedPrice, telemetryInfo, sessionGenerator))
				{
					game.messages.simulation.RxSimulation_PlayerRequestPaidRevive message = new game.messages.simulation.RxSimulation_PlayerRequestPaidRevive();
					message.expectedCurrency = expectedCurrency;
					message.expectedPrice = (int)expectedPrice;
					message.telemetryInfo = telemetryInfo;
					game.network.RxTransactionServer.instance.SendMessage(message);
					return true;
				}
				
			}
			
			return false;
		}
		
		/// <summary>
		/// Follows the RequestRevivePurchase flow, with the currency and price taken from the
		/// continue data. Null continue data returns false.
		/// </summary>
		public virtual bool RequestContinuePurchase(game.messages.simulation.RxSimulation_PlayerContinueDataMessage continueData, game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = null, Delegate sessionGenerator = null)
		{
			if (continueData != null)
			{
				uint expectedCurrency = continueData.paidContinueCurrency;
				uint expectedPrice = (uint)continueData.paidContinuePrice;
				if (telemetryInfo == null)
				{
					telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();
				}
				
				if (this.CheckPurchaseRequirements(expectedCurrency, expectedPrice, telemetryInfo, sessionGenerator))
				{
					game.messages.simulation.RxSimulation_PlayerRequestPaidContinue message = new game.messages.simulation.RxSimulation_PlayerRequestPaidContinue();
					message.expectedCurrency = expectedCurrency;
					message.expectedPrice = (int)expectedPrice;
					message.telemetryInfo = telemetryInfo;
					game.network.RxTransactionServer.instance.SendMessage(message);
					return true;
				}
				
			}
			return false;
		}
		
		/// <summary>
		/// Null callbacks are not stored. A non-null callback overwrites any callback already
		/// registered for that offer id, so only one purchase per offer id can be awaited at a
		/// time.
		/// </summary>
		public virtual void AddPurchaseCallback(string offerId, Delegate callback)
		{
			if (callback != null)
			{
				{
					new PSSetIndex().SetIndexToReference<Delegate>(this.m_callbackMap, offerId, callback);
				}
			}
		}
		/// <summary>
		/// Builds once a placeholder offer holding a single special_paidRevive item and no offer
		/// id. The same instance is returned on every call, so a change made by one caller is seen
		/// by all.
		/// </summary>
		public virtual RxStore_OfferInfo GetTempBuyReviveOffer()
		{
			if (this.m_tempReviveOffer == null)
			{
				RxInventory_ItemDescription itemInfo = new RxInventory_ItemDescription();
				itemInfo.summaryInfo.fullName = "special_paidRevive";
				this.m_tempReviveOffer = new RxStore_OfferInfo();
				this.m_tempReviveOffer.items = new Vector<RxInventory_ItemDescription>();
				this.m_tempReviveOffer.items.push(itemInfo);
			}
			return this.m_tempReviveOffer;
		}
		
		/// <summary>
		/// Same lazily built shared placeholder as the revive offer, holding one platinum item.
		/// </summary>
		public virtual RxStore_OfferInfo GetTempBuyGemsOffer()
		{
			if (this.m_tempGemOffer == null)
			{
				RxInventory_ItemDescription gems = new RxInventory_ItemDescription();
				gems.summaryInfo.fullName = "platinum";
				this.m_tempGemOffer = new RxStore_OfferInfo();
				this.m_tempGemOffer.items = new Vector<RxInventory_ItemDescription>();
				this.m_tempGemOffer.items.push(gems);
			}
			return this.m_tempGemOffer;
			
		}
		/// <summary>
		/// Looks up an offer by id only within the _vouchers aisle; returns null when the aisle or
		/// the offer is absent.
		/// </summary>
		public virtual RxStore_OfferInfo GetVoucherOffer(string offerId)
		{
			RxStore_AisleInfo aisle = this.GetAisleByName("_vouchers");
			if (aisle != null)
			{
				
				foreach (RxStore_OfferInfo voucherOffer in aisle.offers)
				{
					if (voucherOffer.offerId == offerId)
					{
						return voucherOffer;
					}
				}
				
			}
			
			return null;
		}
		/// <summary>
		/// Returns the first offer in the aisle with this telemetry id whose test group is empty or
		/// includes the player. Variants that share a telemetry id for different test groups
		/// therefore resolve to the player's own variant.
		/// </summary>
		public virtual RxStore_OfferInfo GetOfferByAisleAndTelemetryId(string aisleName, string telemetryId)
		{
			RxStore_AisleInfo aisle = this.GetAisleByName(aisleName);
			if (aisle != null)
			{
				
				foreach (RxStore_OfferInfo offer in aisle.offers)
				{
					if (offer.telemetryId == telemetryId)
					{
						if (offer.testGroupName == null || String.get_length(offer.testGroupName) == 0 || game.telemetry.RxABTestManager.instance.IsInTestGroup(offer.testGroupName))
						{
							return offer;
						}
					}
				}
				
			}
			
			return null;
		}
		
		/// <summary>
		/// Bounds-checked index into the aisle's offers; an out-of-range index or a missing aisle
		/// gives null.
		/// </summary>
		public virtual RxStore_OfferInfo GetOfferByAisleAndIndex(string aisleName, int index)
		{
			RxStore_AisleInfo aisle = this.GetAisleByName(aisleName);
			if (aisle != null && index >= 0 && index < aisle.offers.length)
			{
				
				return aisle.offers[index];
			}
			
			return null;
		}
		/// <summary>
		/// Returns the aisle's offers that the player's test groups allow. With itemFilter set, it
		/// also requires exactly one item whose fullName equals the filter. Returns null both when
		/// the aisle is missing and when nothing passes, never an empty vector. The lookup goes
		/// through RxStore.instance rather than this.
		/// </summary>
		public virtual Vector<RxStore_OfferInfo> GetOffersByStore(string storeName, string itemFilter = null)
		{
			RxStore_AisleInfo aisle = RxStore.instance.GetAisleByName(storeName);
			if (aisle != null)
			{
				Vector<RxStore_OfferInfo> outList = new Vector<RxStore_OfferInfo>();
				{
					
					foreach (RxStore_OfferInfo offer in aisle.offers)
					{
					
						if (itemFilter != null)
						{
							
							//Verify the offer contains the wanted item
							if (offer.items.length != 1)
							{
								continue;
							}
							
							if (offer.items[0].summaryInfo.fullName != itemFilter)
							{
								continue;
							}
							
						}
						//Verify the player is in any necessary AB Testing groups
						
						if (offer.testGroupName != null && string.Empty != offer.testGroupName && !game.telemetry.RxABTestManager.instance.IsInTestGroup(offer.testGroupName))
						{
							continue;
						}
						
						outList.push(offer);
					}
				}
				
				if (outList.length > 0)
				{
					return outList;
				}
				
			}
			return null;
		}
		//This is specifically designed for the red, "out of gold" shortcuts that happen when you try to buy something with gold and don't have enough.  It specifically ignores any gold offers that have an aoe testGroupName, since they should never be shown by default.  We might want to consider only using AOE offers here in the future and removing this function, but that's going to require more research into specific offer prices, sales, etc.
		public virtual Vector<RxStore_OfferInfo> GetOutOfStoreGoldOffers()
		{
			// Adds diagnostic logging around the gold aisle lookup; the returned value is exactly
			// what GetOffersByStore gives.
			Vector<RxStore_OfferInfo> offers = this.GetOffersByStore("gold", "gold");
			
			RxLog.Debug("GetOutOfStoreGoldOffers", Object_fn.Object(new string[] { "numOffers", "testGroups" }, new object[] { offers == null ? (object)(-1) : (object)offers.length, game.telemetry.RxABTestManager.instance.GetTestGroups() }));
			
			if (offers == null)
			{
				RxLog.Warning("null gold offers", Object_fn.Object(new string[] { "testGroups", "gameState", "isStoreUpdating", "isStoreUpdatePending" }, new object[] { game.telemetry.RxABTestManager.instance.GetTestGroups(), RxMaster.GetGameState(), RxStore.instance.IsUpdating(), RxStore.instance.IsStoreUpdatePending() }));
				game.telemetry.RxABTestManager.instance.ShowTestGroups();
			}
			else
			
			if (offers.length == 0)
			{
				
				RxLog.Warning("empty gold offers", Object_fn.Object(new string[] { "testGroups", "gameState", "isStoreUpdating", "isStoreUpdatePending" }, new object[] { game.telemetry.RxABTestManager.instance.GetTestGroups(), RxMaster.GetGameState(), RxStore.instance.IsUpdating(), RxStore.instance.IsStoreUpdatePending() }));
				game.telemetry.RxABTestManager.instance.ShowTestGroups();
			}
			return offers;
		}
		public virtual Vector<RxStore_OfferInfo> GetOutOfStoreArenaEnergyOffers()
		{
			Vector<RxStore_OfferInfo> offers = this.GetOffersByStore("arenaEnergy", "arenaEnergy");
			return offers;
		}
		
		public virtual Vector<RxStore_OfferInfo> GetOutOfStoreMetaEventEnergyOffers()
		{
			Vector<RxStore_OfferInfo> offers = this.GetOffersByStore("metaEventEnergy", "metaEventEnergy");
			return offers;
		}
		public virtual Vector<RxStore_OfferInfo> GetOutOfStorePvPEnergyOffers()
		{
			Vector<RxStore_OfferInfo> offers = this.GetOffersByStore("pvpEnergy", "pvpEnergy");
			return offers;
		}
		public virtual Vector<RxStore_OfferInfo> GetOutOfStoreGuildRaidEnergyOffers()
		{
			Vector<RxStore_OfferInfo> offers = this.GetOffersByStore("guildRaidEnergy", "guildRaidEnergy");
			return offers;
		}
		//
		//---Item-specific methods---
		//
		public virtual RxStore_OfferInfo GetSkillPointOffer(int qty)
		{
			// Matches a skill-point offer whose single item has exactly qty units, in any
			// currency.
			return this.GetOfferByAisleAndItem("_special", "special_skillPoint", qty, -1);
		}
		public virtual RxStore_OfferInfo GetResetSkillPointsOffer()
		{
			return this.GetOfferByAisleAndItem("_special", "special_resetSkillPoints", 1, -1);
		}
		/// <summary>
		/// Maps a quality name to the matching special_socket_jewel_ offer in _special_enchanting,
		/// with quantity 1 and any currency. An unrecognized quality returns null without a lookup.
		/// </summary>
		public virtual RxStore_OfferInfo GetSocketJewelOffer(string quality)
		{
			RxStore_OfferInfo offer = default(RxStore_OfferInfo);
			if (quality == "normal")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_socket_jewel_normal", 1, -1);
			}
			else if (quality == "good")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_socket_jewel_good", 1, -1);
			}
			else if (quality == "superior")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_socket_jewel_superior", 1, -1);
			}
			else if (quality == "epic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_socket_jewel_epic", 1, -1);
			}
			else if (quality == "legendary")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_socket_jewel_legendary", 1, -1);
			}
			else if (quality == "artifact")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_socket_jewel_artifact", 1, -1);
			}
			else if (quality == "relic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_socket_jewel_relic", 1, -1);
			}
			else if (quality == "mythic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_socket_jewel_mythic", 1, -1);
			}
			else if (quality == "fabled")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_socket_jewel_fabled", 1, -1);
			}
			
			return offer;
		}
		/// <summary>
		/// Same quality mapping as GetSocketJewelOffer, using the special_remove_jewel_ items.
		/// </summary>
		public virtual RxStore_OfferInfo GetRemoveJewelOffer(string quality)
		{
			RxStore_OfferInfo offer = default(RxStore_OfferInfo);
			if (quality == "normal")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_normal", 1, -1);
			}
			else if (quality == "good")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_good", 1, -1);
			}
			else if (quality == "superior")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_superior", 1, -1);
			}
			else if (quality == "epic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_epic", 1, -1);
			}
			else if (quality == "legendary")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_legendary", 1, -1);
			}
			else if (quality == "artifact")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_artifact", 1, -1);
			}
			else if (quality == "relic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_relic", 1, -1);
			}
			else if (quality == "mythic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_mythic", 1, -1);
			}
			else if (quality == "fabled")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_fabled", 1, -1);
			}
			
			return offer;
		}
		//This method is only to be used to get the offers for item sets only that still use the orginal gem offer for the normal quality, all other qualities of item set are the same as the other gem offers.
		public virtual RxStore_OfferInfo GetRemoveJewelOfferItemSet(string quality)
		{
			RxStore_OfferInfo offer = default(RxStore_OfferInfo);
			if (quality == "normal")
			{
				// Normal quality uses the plain remove-jewel offer; every other quality uses its
				// _item_set variant.
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_normal", 1, -1);
			}
			else if (quality == "good")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_good_item_set", 1, -1);
			}
			else if (quality == "superior")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_superior_item_set", 1, -1);
			}
			else if (quality == "epic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_epic_item_set", 1, -1);
			}
			else if (quality == "legendary")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_legendary_item_set", 1, -1);
			}
			else if (quality == "artifact")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_artifact_item_set", 1, -1);
			}
			else if (quality == "relic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_relic_item_set", 1, -1);
			}
			else if (quality == "mythic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_mythic_item_set", 1, -1);
			}
			else if (quality == "fabled")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_remove_jewel_fabled_item_set", 1, -1);
			}
			
			return offer;
		}
		/// <summary>
		/// Quality-to-offer mapping for special_retrofit_add_ items; unknown qualities return null.
		/// </summary>
		public virtual RxStore_OfferInfo GetRetrofitAddOffer(string quality)
		{
			RxStore_OfferInfo offer = default(RxStore_OfferInfo);
			if (quality == "normal")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_normal", 1, -1);
			}
			else if (quality == "good")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_good", 1, -1);
			}
			else if (quality == "superior")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_superior", 1, -1);
			}
			else if (quality == "epic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_epic", 1, -1);
			}
			else if (quality == "legendary")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_legendary", 1, -1);
			}
			else if (quality == "artifact")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_artifact", 1, -1);
			}
			else if (quality == "relic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_relic", 1, -1);
			}
			else if (quality == "mythic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_mythic", 1, -1);
			}
			else if (quality == "fabled")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_fabled", 1, -1);
			}
			
			return offer;
		}
		/// <summary>
		/// Quality-to-offer mapping for special_retrofit_change_ items; unknown qualities return
		/// null.
		/// </summary>
		public virtual RxStore_OfferInfo GetRetrofitChangeOffer(string quality)
		{
			RxStore_OfferInfo offer = default(RxStore_OfferInfo);
			if (quality == "normal")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_normal", 1, -1);
			}
			else if (quality == "good")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_good", 1, -1);
			}
			else if (quality == "superior")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_superior", 1, -1);
			}
			else if (quality == "epic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_epic", 1, -1);
			}
			else if (quality == "legendary")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_legendary", 1, -1);
			}
			else if (quality == "artifact")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_artifact", 1, -1);
			}
			else if (quality == "relic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_relic", 1, -1);
			}
			else if (quality == "mythic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_mythic", 1, -1);
			}
			else if (quality == "fabled")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_fabled", 1, -1);
			}
			
			return offer;
		}
		//This is the same as the GetRetrofitAddOfffer except that is used exclusively for item sets, which have a different cost and different potential effect than a normal retrofit offer
		public virtual RxStore_OfferInfo GetRetrofitAddOfferItemSet(string quality)
		{
			RxStore_OfferInfo offer = default(RxStore_OfferInfo);
			// There is no branch for "normal", so that quality returns null, as does any unknown
			// quality.
			if (quality == "good")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_good_item_set", 1, -1);
			}
			else if (quality == "superior")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_superior_item_set", 1, -1);
			}
			else if (quality == "epic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_epic_item_set", 1, -1);
			}
			else if (quality == "legendary")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_legendary_item_set", 1, -1);
			}
			else if (quality == "artifact")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_artifact_item_set", 1, -1);
			}
			else if (quality == "relic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_relic_item_set", 1, -1);
			}
			else if (quality == "mythic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_mythic_item_set", 1, -1);
			}
			else if (quality == "fabled")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_add_fabled_item_set", 1, -1);
			}
			
			return offer;
		}
		//This is the same as the GetRetrofitChangeOffer except that it is used exclusively for item sets, which have a different cost and different potential effect than a normal retrofit offer
		public virtual RxStore_OfferInfo GetRetrofitChangeOfferItemSet(string quality)
		{
			RxStore_OfferInfo offer = default(RxStore_OfferInfo);
			// As with the add variant, "normal" and unknown qualities return null.
			if (quality == "good")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_good_item_set", 1, -1);
			}
			else if (quality == "superior")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_superior_item_set", 1, -1);
			}
			else if (quality == "epic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_epic_item_set", 1, -1);
			}
			else if (quality == "legendary")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_legendary_item_set", 1, -1);
			}
			else if (quality == "artifact")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_artifact_item_set", 1, -1);
			}
			else if (quality == "relic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_relic_item_set", 1, -1);
			}
			else if (quality == "mythic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_mythic_item_set", 1, -1);
			}
			else if (quality == "fabled")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_retrofit_change_fabled_item_set", 1, -1);
			}
			
			return offer;
		}
		public virtual RxStore_OfferInfo GetEvolutionOffer(string quality)
		{
			RxStore_OfferInfo offer = default(RxStore_OfferInfo);
		
			// Only good, superior, epic, legendary and artifact have evolution offers; any other
			// quality returns null.
			if (quality == "good")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_evolution_good", 1, -1);
			}
			else if (quality == "superior")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_evolution_superior", 1, -1);
			}
			else if (quality == "epic")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_evolution_epic", 1, -1);
			}
			else if (quality == "legendary")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_evolution_legendary", 1, -1);
			}
			else if (quality == "artifact")
			{
				offer = this.GetOfferByAisleAndItem("_special_enchanting", "special_evolution_artifact", 1, -1);
			}
			
			return offer;
		}
		/// <summary>
		/// A continueOffer value in the level CSV row for the current map overrides the difficulty
		/// mapping. Otherwise difficulties 0 to 4 each map to a special_player_continue_ offer. Any
		/// other difficulty, or a missing offer, leaves null, which is logged.
		/// </summary>
		public virtual RxStore_OfferInfo GetPlayerContinueOffer()
		{
			RxStore_OfferInfo offer = default(RxStore_OfferInfo);
			string mapName = RxMaster.GetMapName();
			string continueOffer = RxGlobalAssets.s_levelsCSV.GetMappedString("continueOffer", mapName);
			if (continueOffer != null && continueOffer != string.Empty)
			{
				offer = this.GetOfferByAisleAndItem("_special", continueOffer, 1, -1);
			}
			else
			{
				uint difficulty = RxMaster.GetDifficulty();
				if (difficulty == 0)
				{
					offer = this.GetOfferByAisleAndItem("_special", "special_player_continue_normal", 1, -1);
				}
				else if (difficulty == 1)
				{
					offer = this.GetOfferByAisleAndItem("_special", "special_player_continue_heroic", 1, -1);
				}
				else if (difficulty == 2)
				{
					offer = this.GetOfferByAisleAndItem("_special", "special_player_continue_superHeroic", 1, -1);
				}
				else if (difficulty == 3)
				{
					offer = this.GetOfferByAisleAndItem("_special", "special_player_continue_dungeon", 1, -1);
				}
				else if (difficulty == 4)
				{
					offer = this.GetOfferByAisleAndItem("_special", "special_player_continue_event", 1, -1);
				}
				
			}
			
			
			if (offer == null)
			{
				RxLog.Info("GetPlayerContinueOffer returned null for : " + mapName + " difficulty: " + PSConverter.ImplicitToString(RxMaster.GetDifficulty()), null);
			}
			return offer;
		}
		public virtual RxStore_OfferInfo GetEquipmentRerollOffer()
		{
			return this.GetOfferByAisleAndItem("_special", "special_dynamicEquipmentRoll", 1, -1);
		}
		public virtual RxStore_OfferInfo GetIdentifyItemOffer(string itemQuality)
		{
			// The quality is appended to the item name; for example "epic" looks up
			// special_identifyItem_epic.
			return this.GetOfferByAisleAndItem("_special", "special_identifyItem_" + itemQuality, 1, -1);
		}
		public virtual RxStore_OfferInfo GetBypassItemLevelOffer(string itemQuality)
		{
			return this.GetOfferByAisleAndItem("_special", "special_bypassItemLevel_" + itemQuality, 1, -1);
		}
		/// <summary>
		/// For a positive need, picks the special_inventorySlot offer with the smallest first-item
		/// quantity that still covers it. Example: offers of 5, 10 and 20 slots with 7 needed give
		/// the 10-slot offer. A need of -1 uses the addInventoryOfferQuantity launch parameter as
		/// the exact quantity, while 0 and values below -1 skip both branches. If nothing matched,
		/// any inventory-slot offer is returned.
		/// </summary>
		public virtual RxStore_OfferInfo GetInventoryCapacityOffer(int capacityNeeded = -1)
		{
			RxStore_OfferInfo offer = null;
			int bestCapacity = -1;
			if (capacityNeeded > 0)
			{
				Vector<RxStore_OfferInfo> offers = this.GetAllOffersByAisleAndItem("_special", "special_inventorySlot");
				if (offers != null)
				{
					{
						Vector<RxStore_OfferInfo>.VectorEnumeratorStruct offerEnumerator = Vector<RxStore_OfferInfo>.GetValueEnumerator(offers);
						while (offerEnumerator.MoveNext())
						{
							RxStore_OfferInfo curOffer = offerEnumerator.Current;
							// Assumes every matched offer has at least one item.
							int capacity = (int)curOffer.items[0].dynamicInfo.quantity;
							if (capacity >= capacityNeeded)
							{
								if (offer == null || capacity < bestCapacity)
								{
									offer = curOffer;
									bestCapacity = capacity;
								}
							}
						}
					}
				}
			}
			else if (capacityNeeded == -1)
			{
				offer = this.GetOfferByAisleAndItem("_special", "special_inventorySlot", RxLaunchParameters.GetInt("addInventoryOfferQuantity"), -1);
			}
			
			if (offer == null)
			{
				offer = this.GetOfferByAisleAndItem("_special", "special_inventorySlot", -1, -1);
			}
			return offer;
		}
		public virtual RxStore_OfferInfo GetVaultCapacityOffer()
		{
			return this.GetOfferByAisleAndItem("_special", "special_vaultSlot", -1, -1);
		}
		public virtual RxStore_OfferInfo GetUnlockEscrowSlotOffer()
		{
			return this.GetOfferByAisleAndItem("_special", "special_addInventoryEscrowSlot", 1, -1);
		}
		/// <summary>
		/// playerClass   designates the desired player class - Archer = 1, Wizard = 2
		/// currency      gold or platinum?
		/// </summary>
		public virtual RxStore_OfferInfo GetUnlockClassOffer(uint playerClass, int currency)
		{
			string offerName = default(string);
			// Only classes 1 and 2 have unlock offers; other values return null. The offer must
			// list the requested currency, and -1 accepts any currency.
			if (playerClass == 1)
			{
				offerName = "special_unlockClassArcher";
			}
			
			if (playerClass == 2)
			{
				offerName = "special_unlockClassWizard";
			}
			
			if (offerName != null)
			{
				return this.GetOfferByAisleAndItem("_special", offerName, 1, currency);
			}
			
			return null;
		}
		//
		// Item related assets
		//
		public virtual string GetRevivePotionItemName()
		{
			// Takes the item name from the first _potions offer that passes test-group filtering.
			// The hardcoded name is used when that aisle is missing, yields no offers, or its
			// first offer has no items.
			Vector<RxStore_OfferInfo> offers = this.GetOffersByStore("_potions", null);
			if (offers != null && offers.length > 0)
			{
				RxStore_OfferInfo firstOffer = offers[0];
				if (firstOffer.items.length > 0)
				{
					// this is to make sure it works if the store item id ever changes (rather than hardcoding it in the client)
					return firstOffer.items[0].summaryInfo.fullName;
				}
				
			}
			
			return "consumable_revivePotion";
		}
		//
		// Styling methods
		//
		public static uint GetTextColorForCurrency(int currency)
		{
			// Gold and gems get fixed colors; every other currency shares the default color.
			switch (currency)
			{
				case CURRENCY_GOLD:
				{
					return 15318893;
				}
				
				case CURRENCY_GEMS:
				{
					return 52479;
				}
				
				default:
				{
					return 16777215;
				}				
			}
		}
		public static string GetIconUrlForCurrency(int currency, bool smallImage)
		{
			switch (currency)
			{
				case CURRENCY_GOLD:
				{
					return smallImage ? "icons/icon_coins_sm.jxr" : "icons/icon_coins_lg.jxr";
				}
				
				case CURRENCY_GEMS:
				{
					return smallImage ? "icons/currency_gem.jxr" : "icons/currency_gem_lg.jxr";
				}
				
				default:
				{
					// Other currencies take their icon from their inventory item. Codes with no
					// item name (2, 13 and unknown codes) pass null to the image lookup.
					string currencyItem = RxStore.GetCurrencyItemNameFromCurrency(currency);
					string currencyIconUrl = null;
					currencyIconUrl = game.scene.RxItemPackageAsset.GetInventoryImageUrl(currencyItem, false, 3, false);
					return currencyIconUrl;
				}				
			}
		}
		/// <summary>
		/// Only gold and gems have localized labels; every other currency returns null.
		/// </summary>
		public static string GetLabelForCurrency(int currency)
		{
			switch (currency)
			{
				case CURRENCY_GOLD:
				{
					return game.localization.RxLocalizationManager.GetStringByName("LABEL_CURRENCY_GOLD_PLURAL_LOWER", null);
				}
				
				case CURRENCY_GEMS:
				{
					return game.localization.RxLocalizationManager.GetStringByName("LABEL_CURRENCY_PLATINUM_PLURAL_LOWER", null);
				}
				
				default:
				{
					return null;
				}				
			}
		}
		/// <summary>
		/// Returns the first category, scanning the CSV from row 1, that passes IsValidCategoryName
		/// and lists the aisle in its aisles column; null if none does. Every row checked must have
		/// an aisles value.
		/// </summary>
		public static string GetCategoryForAisle(string aisle)
		{
			RxAssetCSV categories = RxGlobalAssets.s_storeCategoriesCSV;
			{
				int row = 1;
				for (;
				row < categories.rows;
				row++)
				{
					string category = categories.GetColString("category", row);
					if (RxStore.IsValidCategoryName(category))
					{
						Array aislesInCategory = categories.GetColStringArray("aisles", row);
						if (aislesInCategory.indexOf(aisle, 0) != -1)
						{
							return category;
						}
						
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Maps a currency name to its code: gold and scalingGold give 0, platinum 1, arenaEnergy
		/// 2, the three battlepet currencies 10 to 12, special_promote_soul_fine 13, dragonDust 14,
		/// guildContributionPoints 15 and pvpEnergy 16. Null or unknown names return -1.
		/// </summary>
		public static int GetCurrencyFromString(string currencyName)
		{
			if (currencyName != null)
			{
				if (null == s_currencyIndexByName)
					s_currencyIndexByName = new System.Collections.Generic.Dictionary<string,int>(11) { {"gold", 0}, {"scalingGold", 0}, {"platinum", 1}, {"arenaEnergy", 2}, {"battlepet_currencyA", 3}, {"battlepet_currencyB", 4}, {"battlepet_currencyC", 5}, {"special_promote_soul_fine", 6}, {"dragonDust", 7}, {"guildContributionPoints", 8}, {"pvpEnergy", 9} };
				
				int number;
				if (s_currencyIndexByName.TryGetValue(currencyName, out number)) 
				{
					// Dictionary values are table indexes, not codes, and the switch translates
					// them; for example battlepet_currencyB has index 4 and code 11.
					switch (number)
					{
					default:
						break;
					case 0:
						return 0;
					case 1:
						return 1;
					case 2:
						return 2;
					case 3:
						return 10;
					case 4:
						return 11;
					case 5:
						return 12;
					case 6:
						return 13;
					case 7:
						return 14;
					case 8:
						return 15;
					case 9:
						return 16;
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Inverse of GetCurrencyFromString for codes 0, 1, 10 to 12 and 14 to 16; codes 2 and 13
		/// and unknown codes return null. The mapping is not a round trip for scalingGold, which
		/// comes back as gold.
		/// </summary>
		public static string GetCurrencyItemNameFromCurrency(int currency)
		{
			switch (currency)
			{
				case 10:
				{
					return "battlepet_currencyA";
				}
				
				case 11:
				{
					return "battlepet_currencyB";
				}
				
				case 12:
				{
					return "battlepet_currencyC";
				}
				
				case 14:
				{
					return "dragonDust";
				}
				
				case 15:
				{
					return "guildContributionPoints";
				}
				
				case 16:
				{
					return "pvpEnergy";
				}
			}
			
			switch (currency)
			{
			
				case CURRENCY_GOLD:
				{
					return "gold";
				}
				
				case CURRENCY_GEMS:
				{
					return "platinum";
				}
			
				
				default:
				{
					return null;
				}				
			}
		}
		//
		//---System flag query methods---
		//
		public virtual bool IsStoreUpdatePending()
		{
			return this.m_pendingStoreUpdates > 0;
		}
		
		public virtual bool IsOfferNew(RxStore_OfferInfo offer)
		{
			// True only while the offer has a valid newUntilTime that is still in the future.
			return offer != null && RxDate.IsValid(offer.newUntilTime) && RxDate.IsABeforeB(RxDate.Now(true), offer.newUntilTime);
		}
		
		/// <summary>
		/// Gets an offer by aisle and name (and optionally quantity) allowing for multiple matches.
		/// </summary>
		public virtual RxStore_OfferInfo GetOfferByAisleAndItem(string aisleName, string itemName, int qty = -1, int currency = -1)
		{
			if (itemName == null || string.Empty == itemName)
			{
				return null;
			}
			
			{
				// With an aisle name, only the first live aisle of that name is searched, because
				// the loop breaks after it. With a null aisle name, every aisle is searched and
				// the first match wins.
				System.Collections.IEnumerator aisles = Dynamic.GetValueEnumerator(this.m_aisleMap);
				while (aisles.MoveNext())
				{
					RxStore_AisleInfo aisle = (RxStore_AisleInfo)PSConverter.UntypedToObject(aisles.Current);
					if (aisleName != null)
					{
						if (aisle.name != aisleName)
						{
							continue;
						}
						
					}
					
					RxStore_AisleInfo matchingAisle = aisle;
					if (matchingAisle != null)
					{
						{
							Vector<RxStore_OfferInfo>.VectorEnumeratorStruct offerEnumerator = Vector<RxStore_OfferInfo>.GetValueEnumerator(matchingAisle.offers);
							while (offerEnumerator.MoveNext())
							{
								RxStore_OfferInfo offer = offerEnumerator.Current;
								// A match on originalOfferItem returns at once and ignores qty,
								// currency and the item count.
								if (offer.originalOfferItem == itemName)
								{
									return offer;
								}
								
								// Otherwise only single-item offers qualify, matched by fullName
								// or originalName. Matches are then filtered by exact quantity and
								// by listing the requested currency; -1 disables either filter.
								if (offer.items.length == 1)
								{
									RxInventory_ItemDescription item = offer.items[0];
									if (item.summaryInfo.fullName == itemName || item.summaryInfo.originalName == itemName)
									{
										if (qty == -1 || item.dynamicInfo.quantity == qty)
										{
											if (currency == -1 || offer.currencies.some(new Func<RxStore_CurrencyInfo, bool>(delegate (RxStore_CurrencyInfo info)
											{
												return info.currency == currency;
											}), null))
											{
												return offer;
											}
											
										}
										
									}
									
								}
								
							}
						}
						
					}
					
					if (aisleName != null)
					{
						break;
					}
					
				}
				
			}
			
			return null;
		}
		/// <summary>
		/// Collects every offer matching the item by originalOfferItem, or by the fullName or
		/// originalName of a single item, with no quantity or currency filter. Returns null when no
		/// aisle was searched (for example an unknown aisle name) and an empty vector when the
		/// aisle exists but nothing matched.
		/// </summary>
		public virtual Vector<RxStore_OfferInfo> GetAllOffersByAisleAndItem(string aisleName, string itemName)
		{
			Vector<RxStore_OfferInfo> offers = default(Vector<RxStore_OfferInfo>);
			
			{
				System.Collections.IEnumerator aisles = Dynamic.GetValueEnumerator(this.m_aisleMap);
				while (aisles.MoveNext())
				{
					RxStore_AisleInfo aisle = (RxStore_AisleInfo)PSConverter.UntypedToObject(aisles.Current);
					if (aisleName != null)
					{
						if (aisle.name != aisleName)
						{
							continue;
						}
						
					}
					
					RxStore_AisleInfo matchingAisle = aisle;
					if (matchingAisle != null)
					{
						if (offers == null)
						{
							offers = new Vector<RxStore_OfferInfo>();
						}
						
						{
							Vector<RxStore_OfferInfo>.VectorEnumeratorStruct offerEnumerator = Vector<RxStore_OfferInfo>.GetValueEnumerator(matchingAisle.offers);
							while (offerEnumerator.MoveNext())
							{
								RxStore_OfferInfo offer = offerEnumerator.Current;
								if (offer.originalOfferItem == itemName)
								{
									offers.push(offer);
								}
								
								else
								
								if (offer.items.length == 1)
								{
									
									RxInventory_ItemDescription item = offer.items[0];
									if (item.summaryInfo.fullName == itemName || item.summaryInfo.originalName == itemName)
									{
										offers.push(offer);
									}
									
								}
								
							}
						}
						
					}
					
					if (aisleName != null)
					{
						break;
					}
					
				}
				
			}
			
			return offers;
		}

		//
		//---Event handlers---
		//
		
		//Purchase response from server
		private void OnPurchaseResponse(RxStore_PurchaseResponseMessage msg)
		{
			// This response code goes to the platform error handler and returns early, so a
			// callback registered for the offer is neither invoked nor removed.
			if (msg.response == 9)
			{
				RxClientError.OnStorePlatformError();
				return ;
			}
			
			// Without an offer id the callback cannot be found, so the message is only logged.
			if (msg.offerId == null || String.get_length(msg.offerId) == 0)
			{
				
				RxLog.Error("Received a store purchase result for an unknown offer.", "response: " + PSConverter.ImplicitToString(msg.response));
				
				return ;
			}
			
			// On code 0, the offer is read from the live offer map, and some purchases trigger a
			// fresh store request.
			if (msg.response == 0)
			{
				RxStore_OfferInfo offer = new PSGetIndex().GetIndexToReference<RxStore_OfferInfo>(this.m_offerMap, msg.offerId);
				//We no longer request updates at regular intervals.  As a result, we need to request a store after we get a purchase response for any purchases that would enable new offers that might not show up without a request, such as unlocking new parts of the daily store, unlocking a new aisle of the store, etc.
				if (offer != null)
				{
					bool hasSkin = false;
					bool hasEquipment = false;
					bool purchasedSkillPoint = false;
					{
						Vector<RxInventory_ItemDescription>.VectorEnumeratorStruct itemEnumerator = Vector<RxInventory_ItemDescription>.GetValueEnumerator(offer.items);
						while (itemEnumerator.MoveNext())
						{
							RxInventory_ItemDescription itemInfo = itemEnumerator.Current;
							if (game.inventory.RxInventoryUtils.IsVanitySkin(itemInfo.summaryInfo.fullName))
							{
								hasSkin = true;
								// A skin alone already triggers the refresh, so the remaining
								// items need not be checked.
								break;
							}
							
							if (game.inventory.RxInventoryUtils.IsEquippableType(itemInfo.summaryInfo.fullName))
							{
								hasEquipment = true;
							}
							
							if (itemInfo.summaryInfo.fullName == "special_skillPoint")
							{
								purchasedSkillPoint = true;
							}
							
						}
					}
					bool purchasedGoldPack = offer.keywords == "gold";
					// Skill points, skins, equipment, gold packs (keywords exactly "gold"), offers
					// with a non-zero maxPurchases and special_chest offers request a new store.
					// Other successful purchases only get the recount below.
					if (purchasedSkillPoint || hasSkin || purchasedGoldPack || hasEquipment || offer.maxPurchases != 0 || RxString.BeginsWith(offer.originalOfferItem, "special_chest"))
					{
						this.RetrieveStoreFromServer(false, false);
					}
					
				}
				
			}
			
			// Every response that gets this far, successful or not, recounts free offers and
			// raises RxStorePurchaseComplete before the callback runs.
			this.CalculateNumFreeOffersForValidAisles();
			if (this.hasEventListener("RxStorePurchaseComplete"))
			{
				this.dispatchEvent(new RxStoreEvent("RxStorePurchaseComplete", false, false));
			}
			
			if (Dynamic.hasOwnProperty(this.m_callbackMap, msg.offerId))
			{
				Delegate callback = new PSGetIndex().GetIndexToReference<Delegate>(this.m_callbackMap, msg.offerId);
				if (callback != null)
				{
					// The entry is removed before the callback runs, so the callback can register
					// a new purchase for the same offer id without losing it.
					new PSSetIndex().SetIndexToObject(this.m_callbackMap, msg.offerId, null);
					Support.Delete(this.m_callbackMap, (object)msg.offerId);
					new PSInvoke(2).InvokeAction2(callback, this, msg);
				}
				
			}
			
		}
		private void OnStoreAisleUpdateMessage(RxStore_AisleUpdatedMessage msg)
		{
			// Stores one aisle of an in-progress refresh in the staging maps. If no request
			// created them, they are created here and an error is logged. Offers are keyed by
			// offer id, so a duplicate id keeps the last offer seen.
			RxLog.Debug("RxStore: Store aisle update: " + msg.aisleInfo.name + " (" + PSConverter.ImplicitToString(msg.aisleInfo.offers.length) + " items)", null);
			if (!PSConverter.ToBoolean(this.m_newAisles))
			{
				RxLog.Error("Aisle update received without a valid m_newAisles data structure.", null);
				this.m_newAisles = Object_fn.Object();
			}
			
			{
				new PSSetIndex().SetIndexToReference<RxStore_AisleInfo>(this.m_newAisles, msg.aisleInfo.name, msg.aisleInfo);
			}
			{
				Vector<RxStore_OfferInfo>.VectorEnumeratorStruct offerEnumerator = Vector<RxStore_OfferInfo>.GetValueEnumerator(msg.aisleInfo.offers);
				while (offerEnumerator.MoveNext())
				{
					RxStore_OfferInfo offer = offerEnumerator.Current;
					if (offer != null)
					{
						if (!PSConverter.ToBoolean(this.m_newOfferMap))
						{
							RxLog.Error("Aisle update received without a valid m_newOfferMap data structure.", null);
							this.m_newOfferMap = Object_fn.Object();
						}
						
						{
							new PSSetIndex().SetIndexToReference<RxStore_OfferInfo>(this.m_newOfferMap, offer.offerId, offer);
						}
						// Tracks the earliest end time across every offer in this refresh, and a
						// NaN end time never schedules a refresh. Example: end times 9000 and 7000
						// leave 7000.
						if (!isNaN_fn.isNaN(offer.endTime))
						{
							if (isNaN_fn.isNaN(this.m_nextRefreshTime) || offer.endTime < this.m_nextRefreshTime)
							{
								
								this.m_nextRefreshTime = offer.endTime;
							}
							
						}
						
					}
					
				}
			}
			
		}
		private void OnStoreUpdateCompleteMessage(RxStore_StoreUpdateCompleteMessage msg)
		{
			RxLog.Info("RxStore: Store update complete", null);
			// Publishes the staged aisles and offers as the live maps in one step, before anything
			// else reads them.
			this.m_aisleMap = this.m_newAisles;
			this.m_offerMap = this.m_newOfferMap;
			// Staging is cleared before any queued request runs, because that request creates its
			// own staging maps; clearing afterwards would discard them.
			this.m_newAisles = null;
			this.m_newOfferMap = null;
			this.m_pendingStoreUpdates = 0;
			if (!isNaN_fn.isNaN(this.m_nextRefreshTime))
			{
				
				// The refresh fires REFRESH_DELAY_MS after the earliest expiry, so 7000 becomes
				// 7500. A queued request sent below resets it to NaN again.
				this.m_nextRefreshTime += REFRESH_DELAY_MS;
			}
			
			this.m_isUpdating = false;
			// The pending count is already zero, so the queued request can go out now. If updates
			// are disabled, it stays queued instead.
			if (this.m_updateQueued)
			{
				
				this.RetrieveStoreFromServer(false, this.m_updatePlayerRecordQueuedValue);
			}
			
			// The recount and RxStoreUpdated use the just-published maps, so listeners see the new
			// store even if a queued refresh is already in flight.
			this.CalculateNumFreeOffersForValidAisles();
			if (this.hasEventListener("RxStoreUpdated"))
			{
				
				this.dispatchEvent(new RxStoreEvent("RxStoreUpdated", false, false));
			}
			
		}
		public virtual Vector<RxStore_AisleInfo> DEBUG_GetAisles()
		{
			// Returns a new list of the live aisles; changing the list does not change the store.
			Vector<RxStore_AisleInfo> aisleList = new Vector<RxStore_AisleInfo>();
			
			System.Collections.IEnumerator aisles = Dynamic.GetValueEnumerator(this.m_aisleMap);
			while (aisles.MoveNext())
			{
				RxStore_AisleInfo aisle = (RxStore_AisleInfo)PSConverter.UntypedToObject(aisles.Current);
				aisleList.push(aisle);
			}
			
			return aisleList;
		}
		
		public static bool IsValidAisleName(string aisleName)
		{
			// A name is valid when it is a row in the aisles CSV; aisles the server sends without
			// a row fail.
			return aisleName != null && RxGlobalAssets.s_storeAislesCSV.RowExists(aisleName);
		}
		
		/// <summary>
		/// With no store_categories launch parameter, or an empty one, every non-null category is
		/// valid. Otherwise only the listed names are valid.
		/// </summary>
		public static bool IsValidCategoryName(string categoryName)
		{
			if (categoryName == null)
			{
				return false;
			}
			
			if (!RxLaunchParameters.Exists("store_categories"))
			{
				return true;
			}
			
			Array validCategories = RxLaunchParameters.GetArray("store_categories", false, false, ",");
			if (validCategories == null || validCategories.length == 0)
			{
				return true;
			}
			
			if (validCategories.indexOf(categoryName, 0) == -1)
			{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Parses comma-separated entries of either "name" or "quantity name" into a
		/// name-to-quantity dictionary; for example "3 potion,gold" gives potion 3 and gold 1.
		/// Empty entries are skipped, words after the second are ignored, and a repeated name keeps
		/// its last quantity.
		/// </summary>
		public static Dictionary GetStringQuantityPairsFromString(string parseStr)
		{
			Dictionary outputDict = new Dictionary(false);
			if (parseStr != null && String.get_length(parseStr) > 0)
			{
				Array itemsStr = String.split(parseStr, ",", int.MaxValue);
				{
					
					foreach (object entry in itemsStr)
					{
						string itemStr = PSConverter.ToString(entry);
						if (String.get_length(itemStr) == 0)
						{
							continue;
						}
						
						Array itemInput = String.split(itemStr, " ", int.MaxValue);
						string itemName = PSConverter.ImplicitToString(itemInput[0]);
						int itemQty = 1;
						if (itemInput.length > 1)
						{
							// With two or more words, the first word is the quantity and the
							// second is the name.
							itemQty = PSConverter.ToInt(parseInt_fn.parseInt(PSConverter.ToString(itemInput[0]), 0));
							itemName = PSConverter.ImplicitToString(itemInput[1]);
						}
						
						outputDict[itemName] = itemQty;
					}
				}
				
			}
			return outputDict;
		}
		
		/// <summary>
		/// Create a store offer info from a dictionary of item name to qty pairs
		/// </summary>
		/// <param name="itemQuantityPairs"></param>
		/// <returns></returns>
		public static RxStore_OfferInfo GetStoreOfferInfoForItemQuantityPairs(Dictionary itemQuantityPairs)
		{
			// Builds an offer holding one item per dictionary entry, with fullName and quantity
			// set. No offer id or currencies are set on the offer.
			RxStore_OfferInfo info = new RxStore_OfferInfo();
			{
				var keys = Dictionary.GetKeyEnumerator(itemQuantityPairs);
				while (keys.MoveNext())
				{
					string itemName = PSConverter.ToString(keys.Current);
					double qty = PSConverter.ToNumber(itemQuantityPairs[itemName]);
					RxInventory_ItemDescription itemDesc = new RxInventory_ItemDescription();
					itemDesc.summaryInfo.fullName = itemName;
					// Quantities are read as numbers and converted to unsigned integers for the
					// item description.
					itemDesc.dynamicInfo.quantity = PSConverter.ToUInt(qty);
					info.items.push(itemDesc);
				}
				
			}
			
			return info;
		}
	}

}
