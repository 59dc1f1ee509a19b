using System;
using System.Collections.Generic;
using _root;
using flash.events;
using engine.asset;
using engine.core;
using engine.social;
using game.actor;
using game.asset;
using game.building;
using game.core;
using game.inventory;
using game.managers;
using game.messages.battlepets;
using game.messages.inventory;
using game.messages.petraiding;
using game.messages.store;
using game.messages.telemetry;
using game.network;
using game.store;
using game.ui3d.battlepets;

using Array = _root.Array;
using Math = System.Math;
namespace game.battlepets
{
	/// <summary>
	/// The local player's battle pets and pet raids, kept from the server's messages.
	///
	/// A pet is known by its group (the "group" column of battlepets.csv); its state
	/// (RxBattlePets_PetState) points at the row of the pet's current form: a row per group,
	/// quality and level, with level 0 for an egg. Columns read here: group, level, quality,
	/// xpToNextLevel (XP from this level to the next; 0 at the top level of a quality), evoResult
	/// (id of the row an evolution or hatch leads to, only on the row that can evolve), evoCost
	/// (telemetry id of the "_special" store offer whose items are the evolution's cost) and
	/// statName1, statValue1, statName2, ... (the pet's stats). Skills come from
	/// battlepetsskills.csv: maxSkillLevel and prereqPetQuality (the pet quality that unlocks the
	/// skill); raising a skill to level N costs the items of the "_special" offer
	/// "battlepet_skill_upgrade_N".
	///
	/// Requests go out as the battle pet and pet raiding messages; every answer is passed on as an
	/// RxBattlePetsEvent (see its constants), with GetSuccess() telling whether it worked.
	/// </summary>
	public class RxBattlePetsManager : EventDispatcher
	{
		/// <summary>
		/// Pets a raid team (attackers or defenders) holds.
		/// </summary>
		public const int RAID_TEAM_SIZE = 3;

		/// <summary>
		/// Failure bits of GetEvolveFailureReasons.
		/// </summary>
		public class GetEvolveFailureFlags : _root.Object
		{
			/// <summary>
			/// A cost exceeds what the player's storage can hold, so the storage needs an upgrade
			/// before the resources for the evolution can be owned.
			/// </summary>
			public const uint eTooManyFuseResourcesOwned = 16u;

			public GetEvolveFailureFlags()
			{
			}
		}

		private const uint EVOLVE_FAIL_NO_PET = 1u;
		private const uint EVOLVE_FAIL_IN_PROGRESS = 2u;
		private const uint EVOLVE_FAIL_NO_EVOLUTION = 4u;
		private const uint EVOLVE_FAIL_STORAGE = GetEvolveFailureFlags.eTooManyFuseResourcesOwned;
		private const uint EVOLVE_FAIL_INSUFFICIENT_RESOURCES = 32u;

		private const uint ADD_XP_FAIL_NO_PET = 1u;
		private const uint ADD_XP_FAIL_NOT_HATCHED = 2u;
		private const uint ADD_XP_FAIL_MAX_LEVEL = 4u;
		private const uint ADD_XP_FAIL_HERO_LEVEL = 8u;

		private const uint SUMMON_FAIL_NO_PET = 1u;
		private const uint SUMMON_FAIL_NOT_HATCHED = 2u;
		private const uint SUMMON_FAIL_SUMMONED = 4u;
		private const uint SUMMON_FAIL_HERO_LEVEL = 8u;
		private const uint SUMMON_FAIL_DISABLED = 16u;

		private const uint SKILL_FAIL_NO_SKILL = 1u;
		private const uint SKILL_FAIL_LOCKED = 2u;
		private const uint SKILL_FAIL_LIMITED_RESOURCES = 8u;
		private const uint SKILL_FAIL_RESOURCES = 16u;
		private const uint SKILL_FAIL_MAX_LEVEL = 32u;

		private const string EVOLUTION_RESOURCE_PREFIX = RxInventory_ItemNameConstants.ITEMNAME_BATTLEPET_EVOLUTION_PREFIX;
		private const string FUSION_RESOURCE_PREFIX = RxInventory_ItemNameConstants.ITEMNAME_BATTLEPET_FUSION_RESOURCE_PREFIX;
		private const string CONVERT_XP_OFFER = RxInventory_ItemOfferNameConstants.ITEM_OFFER_NAME_BATTLEPET_CONVERT_XP;
		private const string SKILL_UPGRADE_OFFER_PREFIX = RxInventory_ItemOfferNameConstants.ITEM_OFFER_NAME_BATTLEPET_SKILL_UPGRADE_PREFIX;
		private const string COST_OFFER_AISLE = "_special";

		/// <summary>
		/// Resources a shortfall of which may be bought (with the deficit offers).
		/// </summary>
		private static readonly Array s_purchasableResourceItemNames = Array_fn.Array(new string[] { "dragonResource" });

		private static RxBattlePetsManager s_instance;

		public static RxBattlePetsManager instance
		{
			get
			{
				return s_instance;
			}
		}

		private Dictionary<string, RxBattlePets_PetState> m_pets = new Dictionary<string, RxBattlePets_PetState>();
		private Vector<RxActor> m_petActors = new Vector<RxActor>();
		private Queue<Delegate> m_summonCallbacks = new Queue<Delegate>();

		private Vector<string> m_attackers;
		private Vector<string> m_defenders;
		private bool m_raidEnabled;
		private RxPetRaiding_MatchData m_currentMatch;
		private RxStore_CurrencyInfo m_matchRerollCost;
		private double m_raidCompleteAt = double.NaN;
		private double m_lastEnergyRegenTime = double.NaN;
		private double m_energyRegenIntervalMinutes = double.NaN;
		private Vector<RxPetRaiding_MatchData> m_offlineRaidResults = new Vector<RxPetRaiding_MatchData>();
		private bool m_offlineRaidResultsSeen = true;

		public RxBattlePetsManager()
		{
			s_instance = this;
			Reset();
		}

		public virtual void AddTransactionServerListeners()
		{
			RxTransactionServer server = RxTransactionServer.instance;
			server.AddListener((uint)RxBattlePets_PetsStateMessage.messageId, new Action<RxBattlePets_PetsStateMessage>(OnPetsState));
			server.AddListener((uint)RxBattlePets_PetFusionResponseMessage.messageId, new Action<RxBattlePets_PetFusionResponseMessage>(OnFusionResponse));
			server.AddListener((uint)RxBattlePets_PetUpgradeSkillResponseMessage.messageId, new Action<RxBattlePets_PetUpgradeSkillResponseMessage>(OnUpgradeSkillResponse));
			server.AddListener((uint)RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillResponseMessage.messageId, new Action<RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillResponseMessage>(OnPurchaseThenUpgradeSkillResponse));
			server.AddListener((uint)RxBattlePets_PetEvolutionResponseMessage.messageId, new Action<RxBattlePets_PetEvolutionResponseMessage>(OnEvolutionResponse));
			server.AddListener((uint)RxBattlePets_PurchaseDeficitResourcesThenEvolveResponseMessage.messageId, new Action<RxBattlePets_PurchaseDeficitResourcesThenEvolveResponseMessage>(OnPurchaseThenEvolveResponse));
			server.AddListener((uint)RxBattlePets_PetSummonResponseMessage.messageId, new Action<RxBattlePets_PetSummonResponseMessage>(OnSummonResponse));
			server.AddListener((uint)RxBattlePets_PurchaseDeficitResourcesResponseMessage.messageId, new Action<RxBattlePets_PurchaseDeficitResourcesResponseMessage>(OnPurchaseDeficitResponse));
			server.AddListener((uint)RxBattlePets_PurchaseTimeDeficitResponseMessage.messageId, new Action<RxBattlePets_PurchaseTimeDeficitResponseMessage>(OnPurchaseTimeDeficitResponse));
			server.AddListener((uint)RxPetRaiding_MatchMessage.messageId, new Action<RxPetRaiding_MatchMessage>(OnMatch));
			server.AddListener((uint)RxPetRaiding_PetAssignmentsMessage.messageId, new Action<RxPetRaiding_PetAssignmentsMessage>(OnPetAssignments));
			server.AddListener((uint)RxPetRaiding_PetRaidingStateMessage.messageId, new Action<RxPetRaiding_PetRaidingStateMessage>(OnRaidingState));
			server.AddListener((uint)RxPetRaiding_OfflineRaidResults.messageId, new Action<RxPetRaiding_OfflineRaidResults>(OnOfflineRaidResults));
			server.AddListener((uint)RxPetRaiding_RaidTimestampUpdate.messageId, new Action<RxPetRaiding_RaidTimestampUpdate>(OnRaidTimestampUpdate));
		}

		/// <summary>
		/// Forgets every pet and all raid state, as on logout.
		/// </summary>
		public virtual void Reset()
		{
			m_pets.Clear();
			m_petActors.length = 0;
			m_summonCallbacks.Clear();
			m_attackers = NewTeam();
			m_defenders = NewTeam();
			m_raidEnabled = false;
			m_currentMatch = null;
			m_matchRerollCost = null;
			m_raidCompleteAt = double.NaN;
			m_lastEnergyRegenTime = double.NaN;
			m_energyRegenIntervalMinutes = double.NaN;
			m_offlineRaidResults = new Vector<RxPetRaiding_MatchData>();
			m_offlineRaidResultsSeen = true;
		}

		// ==================================================================
		// Static helpers
		// ==================================================================

		/// <summary>
		/// How many fusion resources exist: battlepet_fusion_resource_001, _002, ... as far as the
		/// item table has them without a gap.
		/// </summary>
		public static uint PET_NUM_FUSION_RESOURCES
		{
			get
			{
				RxAssetCSV items = RxGlobalAssets.s_itemCSV;
				uint count = 0;
				while (items != null && items.RowExists(GetFusionResourceName((int)count + 1)))
				{
					count++;
				}
				return count;
			}
		}

		public static Array GetPurchasableResourceItemNames()
		{
			return s_purchasableResourceItemNames;
		}

		/// <summary>
		/// True for a pet's evolution resource, "battlepet_evolution_" followed by its group.
		/// </summary>
		public static bool IsEvolutionResourceItemName(string itemName)
		{
			return itemName != null && itemName.Length > EVOLUTION_RESOURCE_PREFIX.Length && itemName.StartsWith(EVOLUTION_RESOURCE_PREFIX, StringComparison.Ordinal);
		}

		public static bool AttackerWinState(RxPetRaiding_MatchData match)
		{
			if (match == null)
			{
				return false;
			}
			switch (match.matchState)
			{
				case RxPetRaiding_MatchData.ATTACKER_WON:
				case RxPetRaiding_MatchData.ATTACKER_WON_TIMEOUT:
				case RxPetRaiding_MatchData.ATTACKER_WON_DISCONNECT:
					return true;
			}
			return false;
		}

		public static bool DefenderWinState(RxPetRaiding_MatchData match)
		{
			if (match == null)
			{
				return false;
			}
			switch (match.matchState)
			{
				case RxPetRaiding_MatchData.DEFENDER_WON:
				case RxPetRaiding_MatchData.DEFENDER_WON_TIMEOUT:
				case RxPetRaiding_MatchData.DEFENDER_WON_DISCONNECT:
				case RxPetRaiding_MatchData.DEFENDER_WON_SURRENDER:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Sort order for pet lists: higher quality first, then higher level, then by group.
		/// </summary>
		public static double ComparePetsDescending(RxBattlePets_PetState a, RxBattlePets_PetState b)
		{
			int qualityDifference = RxInventoryUtils.GetOrdinalForQualityIdentifier(GetPetString(b, "quality")) - RxInventoryUtils.GetOrdinalForQualityIdentifier(GetPetString(a, "quality"));
			if (qualityDifference != 0)
			{
				return qualityDifference;
			}
			int levelDifference = GetPetLevel(b) - GetPetLevel(a);
			if (levelDifference != 0)
			{
				return levelDifference;
			}
			return string.CompareOrdinal(GetPetString(a, "group"), GetPetString(b, "group"));
		}

		/// <summary>
		/// The summon panel's order: pets that can be summoned now come first, then as
		/// ComparePetsDescending.
		/// </summary>
		public static double ComparePetsDescendingSummonPanel(RxBattlePets_PetState a, RxBattlePets_PetState b)
		{
			if (s_instance != null)
			{
				bool canSummonA = s_instance.CanSummon(GetPetString(a, "group"));
				bool canSummonB = s_instance.CanSummon(GetPetString(b, "group"));
				if (canSummonA != canSummonB)
				{
					return canSummonA ? -1 : 1;
				}
			}
			return ComparePetsDescending(a, b);
		}

		// ==================================================================
		// Pets
		// ==================================================================

		public virtual void RequestPetsStateFromServer()
		{
			RxTransactionServer.instance.SendMessage(new RxBattlePets_PetsStateRequestMessage());
		}

		public virtual RxBattlePets_PetState GetPet(string petGroup)
		{
			RxBattlePets_PetState pet;
			return petGroup != null && m_pets.TryGetValue(petGroup, out pet) ? pet : null;
		}

		/// <summary>
		/// The pets whose level is at least minLevel (1 leaves out eggs), as pet states.
		/// </summary>
		public virtual Vector<object> GetPets(int minLevel)
		{
			Vector<object> pets = new Vector<object>();
			foreach (RxBattlePets_PetState pet in m_pets.Values)
			{
				if (GetPetLevel(pet) >= minLevel)
				{
					pets.push(pet);
				}
			}
			return pets;
		}

		/// <summary>
		/// How many of a pet's evolution resources ("battlepet_evolution_" + group) the player has.
		/// </summary>
		public virtual int GetEvolutionResourceQuantity(string itemName)
		{
			if (!IsEvolutionResourceItemName(itemName))
			{
				return 0;
			}
			RxBattlePets_PetState pet = GetPet(itemName.Substring(EVOLUTION_RESOURCE_PREFIX.Length));
			return pet != null ? pet.numEvolutionResource : 0;
		}

		public virtual string GetPetStatName(string petGroup, int statType)
		{
			return GetPetString(GetPet(petGroup), "statName" + (statType + 1));
		}

		public virtual double GetPetStatValue(string petGroup, int statType)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			return pet == null ? 0 : GetRowNumber(pet.csvRow, "statValue" + (statType + 1));
		}

		/// <summary>
		/// The stat's value once the pet reaches the top level of its current quality.
		/// </summary>
		public virtual double GetPetStatMaxLevelValue(string petGroup, int statType)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			if (pet == null)
			{
				return 0;
			}
			int topRow = GetTopLevelRow(pet);
			return GetRowNumber(topRow, "statValue" + (statType + 1));
		}

		// ------------------------------------------------------------------
		// XP and fusion
		// ------------------------------------------------------------------

		public virtual int XPNeededForNextLevel(string petGroup)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			if (pet == null)
			{
				return 0;
			}
			int xpForLevel = (int)GetRowNumber(pet.csvRow, "xpToNextLevel");
			return xpForLevel > 0 ? Math.Max(0, xpForLevel - pet.currentXP) : 0;
		}

		/// <summary>
		/// XP still needed to reach the top level of the pet's current quality.
		/// </summary>
		public virtual int XPNeededForMaxLevel(string petGroup)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			if (pet == null)
			{
				return 0;
			}
			RxAssetCSV pets = RxGlobalAssets.s_battlePetsCSV;
			string group = GetPetString(pet, "group");
			string quality = GetPetString(pet, "quality");
			int level = GetPetLevel(pet);
			int xp = 0;
			for (int row = 1; pets != null && row < pets.rows; row++)
			{
				if (GetRowString(row, "group") == group && GetRowString(row, "quality") == quality && (int)GetRowNumber(row, "level") >= level)
				{
					xp += Math.Max(0, (int)GetRowNumber(row, "xpToNextLevel"));
				}
			}
			return Math.Max(0, xp - pet.currentXP);
		}

		public virtual bool CanAddXP(string petGroup, int xp)
		{
			return GetAddXPFailureReason(petGroup, xp) == 0;
		}

		/// <summary>
		/// 0 when the pet can take XP now; otherwise 1 no such pet, 2 still an egg, 4 already at
		/// the top level of its quality, 8 the server limits pet levels to the hero's level and
		/// the pet has reached it.
		/// </summary>
		public virtual uint GetAddXPFailureReason(string petGroup, int xp)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			if (pet == null)
			{
				return ADD_XP_FAIL_NO_PET;
			}
			int level = GetPetLevel(pet);
			if (level <= 0)
			{
				return ADD_XP_FAIL_NOT_HATCHED;
			}
			if (XPNeededForMaxLevel(petGroup) <= 0)
			{
				return ADD_XP_FAIL_MAX_LEVEL;
			}
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (RxServerVars.instance.GetServerVars().battlePetRestrictXPByHeroLevel != 0 && hero != null && level >= hero.GetLevel())
			{
				return ADD_XP_FAIL_HERO_LEVEL;
			}
			return 0;
		}

		/// <summary>
		/// Whether the pet can be fed: it takes XP and the player has the fusion item (or, with
		/// no item named, any fusion item).
		/// </summary>
		public virtual bool CanFuse(string petGroup, string fusionItemName = null)
		{
			int xp = fusionItemName != null && RxGlobalAssets.s_itemCSV != null && RxGlobalAssets.s_itemCSV.RowExists(fusionItemName) ? RxGlobalAssets.s_itemCSV.GetMappedInt("fusionXP", fusionItemName, 0) : 1;
			if (!CanAddXP(petGroup, xp))
			{
				return false;
			}
			if (fusionItemName != null)
			{
				return GetTokenAmount(fusionItemName) > 0;
			}
			return GetAvailableFusionItems().length > 0;
		}

		/// <summary>
		/// The fusion resources the player has at least one of.
		/// </summary>
		public virtual Vector<string> GetAvailableFusionItems()
		{
			Vector<string> items = new Vector<string>();
			uint count = PET_NUM_FUSION_RESOURCES;
			for (int i = 1; i <= count; i++)
			{
				string itemName = GetFusionResourceName(i);
				if (GetTokenAmount(itemName) > 0)
				{
					items.push(itemName);
				}
			}
			return items;
		}

		/// <summary>
		/// Feeds the pet with a fusion item; maxQuantity -1 feeds as many as it can take.
		/// </summary>
		public virtual void RequestFuse(string petGroup, string fusionItemName, int maxQuantity = -1)
		{
			RxBattlePets_PetFusionRequestMessage msg = new RxBattlePets_PetFusionRequestMessage();
			msg.petGroup = petGroup;
			msg.fusionItemName = fusionItemName;
			msg.fusionItemMaxQuantity = maxQuantity;
			msg.fusionWithGem = 0;
			RxTransactionServer.instance.SendMessage(msg);
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.FUSION_REQUEST));
		}

		/// <summary>
		/// Buys XP with gems: maxQuantity 1 to the next level, -1 to the top level.
		/// </summary>
		public virtual void RequestFuseWithGems(string petGroup, int maxQuantity)
		{
			RxBattlePets_PetFusionRequestMessage msg = new RxBattlePets_PetFusionRequestMessage();
			msg.petGroup = petGroup;
			msg.fusionItemName = CONVERT_XP_OFFER;
			msg.fusionItemMaxQuantity = maxQuantity;
			msg.fusionWithGem = 1;
			RxTransactionServer.instance.SendMessage(msg);
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.FUSION_REQUEST));
		}

		/// <summary>
		/// Whether buying XP with gems makes sense for the pet: it is hatched and below the top
		/// level of its quality.
		/// </summary>
		public virtual bool ShouldShowLevelUpButtons(string petGroup)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			return pet != null && GetPetLevel(pet) > 0 && XPNeededForMaxLevel(petGroup) > 0;
		}

		/// <summary>
		/// Gems for xp XP at the rate of the XP conversion offer ("battlepet_convert_xp" in the
		/// "_special" aisle), rounded up; -1 when there is no such offer.
		/// </summary>
		public virtual int CalculateFusionXPGems(int xp, string petGroup)
		{
			RxStore_OfferInfo offer = GetConvertXPOffer();
			if (offer == null)
			{
				return -1;
			}
			double quantity = offer.items.length > 0 ? offer.items[0].dynamicInfo.quantity : 1;
			if (quantity <= 0)
			{
				quantity = 1;
			}
			return (int)Math.Ceiling(Math.Max(0, xp) * (double)offer.currencies[0].price / quantity);
		}

		/// <summary>
		/// An offer of xp pet XP priced in gems as CalculateFusionXPGems works it out; null when
		/// there is no XP conversion offer.
		/// </summary>
		public virtual RxStore_OfferInfo CreateOfferForFusionWithGems(int xp, string petGroup)
		{
			RxStore_OfferInfo convertOffer = GetConvertXPOffer();
			if (convertOffer == null)
			{
				return null;
			}
			RxStore_OfferInfo offer = new RxStore_OfferInfo();
			offer.offerId = convertOffer.offerId;
			RxInventory_ItemDescription item = new RxInventory_ItemDescription();
			item.summaryInfo.fullName = CONVERT_XP_OFFER;
			item.dynamicInfo.quantity = (uint)Math.Max(0, xp);
			offer.items.push(item);
			RxStore_CurrencyInfo price = new RxStore_CurrencyInfo();
			price.currency = convertOffer.currencies[0].currency;
			price.price = (uint)Math.Max(0, CalculateFusionXPGems(xp, petGroup));
			offer.currencies.push(price);
			return offer;
		}

		// ------------------------------------------------------------------
		// Evolution
		// ------------------------------------------------------------------

		public virtual bool CanEvolve(string petGroup)
		{
			return GetEvolveFailureReasons(petGroup) == 0;
		}

		/// <summary>
		/// 0 when the pet can evolve (or hatch) now; otherwise bits: 1 no such pet, 2 an evolution
		/// is still running, 4 the pet's current form cannot evolve, 16 a cost exceeds the
		/// player's storage (GetEvolveFailureFlags.eTooManyFuseResourcesOwned), 32 the player lacks
		/// resources. Resources named in exemptItems (those that can be bought) do not count as
		/// lacking.
		/// </summary>
		public virtual uint GetEvolveFailureReasons(string petGroup, Array exemptItems = null)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			if (pet == null)
			{
				return EVOLVE_FAIL_NO_PET;
			}
			uint reasons = 0;
			if (RxDate.IsValid(pet.evolutionCompleteDate) && RxDate.IsAAfterB(pet.evolutionCompleteDate, RxDate.Now()))
			{
				reasons |= EVOLVE_FAIL_IN_PROGRESS;
			}
			if (string.IsNullOrEmpty(GetPetString(pet, "evoResult")))
			{
				return reasons | EVOLVE_FAIL_NO_EVOLUTION;
			}
			RxStore_OfferInfo cost = GetEvolutionCostOffer(petGroup);
			if (cost != null)
			{
				reasons |= GetCostFailureReasons(cost, exemptItems, EVOLVE_FAIL_INSUFFICIENT_RESOURCES, EVOLVE_FAIL_INSUFFICIENT_RESOURCES, EVOLVE_FAIL_STORAGE);
			}
			return reasons;
		}

		/// <summary>
		/// The cost of evolving the pet's current form: the "_special" offer its evoCost names.
		/// </summary>
		public virtual RxStore_OfferInfo GetEvolutionCostOffer(string petGroup)
		{
			string costId = GetPetString(GetPet(petGroup), "evoCost");
			if (string.IsNullOrEmpty(costId) || RxStore.instance == null)
			{
				return null;
			}
			return RxStore.instance.GetOfferByAisleAndTelemetryId(COST_OFFER_AISLE, costId);
		}

		/// <summary>
		/// What the purchasable part of the evolution cost that the player lacks costs to buy.
		/// </summary>
		public virtual RxStore_OfferInfo GetEvolutionDeficitCostOffer(string petGroup)
		{
			RxStore_OfferInfo cost = GetEvolutionCostOffer(petGroup);
			return cost == null ? null : RxResourceCostManager.instance.GetDeficitCostOffer(cost, null, s_purchasableResourceItemNames, 1);
		}

		/// <summary>
		/// What finishing the running evolution at once costs: the seconds left, priced as time.
		/// </summary>
		public virtual RxStore_OfferInfo GetEvolutionTimerDeficitCostOffer(string petGroup)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			if (pet == null || !RxDate.IsValid(pet.evolutionCompleteDate))
			{
				return null;
			}
			double secondsLeft = Math.Max(0, RxDate.GetSecondsFromAUntilB(RxDate.Now(), pet.evolutionCompleteDate));
			RxStore_OfferInfo timeOffer = new RxStore_OfferInfo();
			RxInventory_ItemDescription timeItem = new RxInventory_ItemDescription();
			timeItem.summaryInfo.fullName = "timeSecond";
			timeItem.dynamicInfo.quantity = (uint)Math.Ceiling(secondsLeft);
			timeOffer.items.push(timeItem);
			flash.utils.Dictionary timeLimit = new flash.utils.Dictionary(false);
			// The evolution's whole duration picks the price tier, as buildings do for upgrades.
			string evoResult = GetPetString(pet, "evoResult");
			int duration = RxGlobalAssets.s_battlePetsCSV != null && RxGlobalAssets.s_battlePetsCSV.RowExists(evoResult) ? RxGlobalAssets.s_battlePetsCSV.GetMappedInt("evoDuration", evoResult, 0) : 0;
			timeLimit[(object)"timeSecond"] = (object)Math.Max(duration, (int)Math.Ceiling(secondsLeft));
			return RxResourceCostManager.instance.GetDeficitCostOffer(timeOffer, timeLimit, null, 0);
		}

		public virtual void RequestEvolve(string petGroup)
		{
			RxStore_OfferInfo cost = GetEvolutionCostOffer(petGroup);
			RxBattlePets_PetEvolutionRequestMessage msg = new RxBattlePets_PetEvolutionRequestMessage();
			msg.petGroup = petGroup;
			msg.offerId = cost != null ? cost.offerId : null;
			RxTransactionServer.instance.SendMessage(msg);
		}

		/// <summary>
		/// Buys the missing purchasable evolution resources. False (nothing sent) when the pet's
		/// form has no evolution cost.
		/// </summary>
		public virtual bool RequestPurchaseDeficitEvolutionResources(string petGroup, RxTelemetry_UIInfo telemetryInfo)
		{
			RxStore_OfferInfo cost = GetEvolutionCostOffer(petGroup);
			if (cost == null)
			{
				return false;
			}
			RxBattlePets_PurchaseDeficitResourcesRequestMessage msg = new RxBattlePets_PurchaseDeficitResourcesRequestMessage();
			msg.petGroup = petGroup;
			msg.offerId = cost.offerId;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			RxTransactionServer.instance.SendMessage(msg);
			return true;
		}

		/// <summary>
		/// Buys the missing purchasable evolution resources and evolves in one request.
		/// </summary>
		public virtual bool RequestPurchaseDeficitEvolutionResourcesThenEvolve(string petGroup, RxTelemetry_UIInfo telemetryInfo)
		{
			RxStore_OfferInfo cost = GetEvolutionCostOffer(petGroup);
			if (cost == null)
			{
				return false;
			}
			RxBattlePets_PurchaseDeficitResourcesThenEvolveRequestMessage msg = new RxBattlePets_PurchaseDeficitResourcesThenEvolveRequestMessage();
			msg.petGroup = petGroup;
			msg.offerId = cost.offerId;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			RxTransactionServer.instance.SendMessage(msg);
			return true;
		}

		public virtual void RequestPurchaseTimeDeficit(string petGroup)
		{
			RxBattlePets_PurchaseTimeDeficitRequestMessage msg = new RxBattlePets_PurchaseTimeDeficitRequestMessage();
			msg.petGroup = petGroup;
			RxTransactionServer.instance.SendMessage(msg);
		}

		/// <summary>
		/// Groups of the pets whose evolution resources are more than all of their remaining
		/// evolutions need; the surplus can go to the refinery.
		/// </summary>
		public virtual Vector<string> GetExcessiveClaws()
		{
			Vector<string> groups = new Vector<string>();
			foreach (KeyValuePair<string, RxBattlePets_PetState> entry in m_pets)
			{
				if (entry.Value.numEvolutionResource > GetEvolutionResourcesStillNeeded(entry.Key, entry.Value))
				{
					groups.push(entry.Key);
				}
			}
			return groups;
		}

		/// <summary>
		/// Dragon dust made from claws of the pet group in the refinery: one dust for every
		/// clawsPerDragonDust claws (a column of the claw item, 1 when missing); leftover claws make
		/// nothing.
		/// </summary>
		public virtual int CalculateDragonDust(int claws, string petGroup)
		{
			return Math.Max(0, claws) / GetClawsPerDragonDust(petGroup);
		}

		/// <summary>
		/// Claws used to make dragonDust dust, the inverse of CalculateDragonDust.
		/// </summary>
		public virtual int CalculateClawUsed(int dragonDust, string petGroup)
		{
			return Math.Max(0, dragonDust) * GetClawsPerDragonDust(petGroup);
		}

		// ------------------------------------------------------------------
		// Skills
		// ------------------------------------------------------------------

		/// <summary>
		/// A skill stays locked until the pet reaches the skill's prereqPetQuality.
		/// </summary>
		public virtual bool IsSkillLocked(string petGroup, string skillId)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			RxBattlePets_PetSkillData skill = GetSkill(pet, skillId);
			if (skill == null)
			{
				return true;
			}
			string prerequisite = GetSkillString(skill, "prereqPetQuality");
			return !string.IsNullOrEmpty(prerequisite) && RxInventoryUtils.CompareQuality(GetPetString(pet, "quality"), prerequisite) < 0;
		}

		public virtual bool CanUpgradeSkill(string petGroup, string skillId, int numUpgrades, bool exemptItems = false, Array purchasableItemNames = null)
		{
			return GetUpgradeSkillFailureReasons(petGroup, skillId, numUpgrades, exemptItems, purchasableItemNames) == 0;
		}

		/// <summary>
		/// 0 when the skill can take numUpgrades more levels now; otherwise bits: 1 no such pet or
		/// skill, 2 the skill is locked, 32 it would pass its maxSkillLevel, 8 the player lacks a
		/// resource that cannot be bought, 16 the player lacks one that can (not counted with
		/// exemptItems).
		/// </summary>
		public virtual uint GetUpgradeSkillFailureReasons(string petGroup, string skillId, int numUpgrades, bool exemptItems = false, Array purchasableItemNames = null)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			RxBattlePets_PetSkillData skill = GetSkill(pet, skillId);
			if (skill == null)
			{
				return SKILL_FAIL_NO_SKILL;
			}
			if (IsSkillLocked(petGroup, skillId))
			{
				return SKILL_FAIL_LOCKED;
			}
			if (numUpgrades < 1 || skill.skillLevel + numUpgrades > GetSkillMaxLevel(skill))
			{
				return SKILL_FAIL_MAX_LEVEL;
			}
			RxStore_OfferInfo cost = new RxStore_OfferInfo();
			if (GetUpgradeSkillCostOffer(cost, petGroup, skillId, numUpgrades, 1, purchasableItemNames) < 0)
			{
				return 0;
			}
			Array purchasable = purchasableItemNames != null ? purchasableItemNames : s_purchasableResourceItemNames;
			return GetCostFailureReasons(cost, exemptItems ? purchasable : null, SKILL_FAIL_LIMITED_RESOURCES, SKILL_FAIL_RESOURCES, 0, purchasable);
		}

		/// <summary>
		/// Fills offer with the cost of numUpgrades skill levels, the first being the skill level
		/// + firstLevelOffset, summed over the "battlepet_skill_upgrade_N" offers. Returns how many
		/// levels were priced, or -1 when the pet or skill is unknown or a level has no offer.
		/// purchasableItemNames is not needed for the cost itself.
		/// </summary>
		public virtual int GetUpgradeSkillCostOffer(RxStore_OfferInfo offer, string petGroup, string skillId, int numUpgrades, int firstLevelOffset, Array purchasableItemNames)
		{
			RxBattlePets_PetSkillData skill = GetSkill(GetPet(petGroup), skillId);
			if (skill == null || offer == null || RxStore.instance == null)
			{
				return -1;
			}
			Dictionary<string, uint> totals = new Dictionary<string, uint>();
			List<string> order = new List<string>();
			for (int i = 0; i < numUpgrades; i++)
			{
				int level = skill.skillLevel + firstLevelOffset + i;
				RxStore_OfferInfo levelCost = RxStore.instance.GetOfferByAisleAndTelemetryId(COST_OFFER_AISLE, SKILL_UPGRADE_OFFER_PREFIX + level);
				if (levelCost == null)
				{
					return -1;
				}
				if (offer.offerId == null)
				{
					offer.offerId = levelCost.offerId;
				}
				foreach (RxInventory_ItemDescription item in levelCost.items)
				{
					string name = item.summaryInfo.fullName;
					uint total;
					if (!totals.TryGetValue(name, out total))
					{
						order.Add(name);
					}
					totals[name] = total + item.dynamicInfo.quantity;
				}
			}
			foreach (string name in order)
			{
				RxInventory_ItemDescription item = new RxInventory_ItemDescription();
				item.summaryInfo.fullName = name;
				item.dynamicInfo.quantity = totals[name];
				offer.items.push(item);
			}
			return numUpgrades;
		}

		/// <summary>
		/// What the purchasable resources missing for numUpgrades skill levels cost to buy.
		/// </summary>
		public virtual RxStore_OfferInfo GetUpgradeSkillDeficitCostOffer(string petGroup, string skillId, int numUpgrades)
		{
			RxStore_OfferInfo cost = new RxStore_OfferInfo();
			if (GetUpgradeSkillCostOffer(cost, petGroup, skillId, numUpgrades, 1, s_purchasableResourceItemNames) < 0)
			{
				return null;
			}
			return RxResourceCostManager.instance.GetDeficitCostOffer(cost, null, s_purchasableResourceItemNames, 1);
		}

		public virtual bool CanUpgradeAnySkill(string petGroup)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			if (pet == null)
			{
				return false;
			}
			foreach (RxBattlePets_PetSkillData skill in pet.skills)
			{
				if (CanUpgradeSkill(petGroup, skill.id, 1, false, s_purchasableResourceItemNames))
				{
					return true;
				}
			}
			return false;
		}

		public virtual void RequestUpgradeSkill(string petGroup, string skillId, int numUpgrades = 1)
		{
			RxBattlePets_PetUpgradeSkillRequestMessage msg = new RxBattlePets_PetUpgradeSkillRequestMessage();
			msg.petGroup = petGroup;
			msg.abilityName = skillId;
			msg.numUpgrades = numUpgrades;
			RxTransactionServer.instance.SendMessage(msg);
		}

		/// <summary>
		/// Buys the missing purchasable resources for the next level of the skill. False (nothing
		/// sent) when that level has no cost.
		/// </summary>
		public virtual bool RequestPurchaseDeficitUpgradeSkillResources(string petGroup, string skillId, RxTelemetry_UIInfo telemetryInfo)
		{
			RxStore_OfferInfo cost = new RxStore_OfferInfo();
			if (GetUpgradeSkillCostOffer(cost, petGroup, skillId, 1, 1, s_purchasableResourceItemNames) < 0)
			{
				return false;
			}
			RxBattlePets_PurchaseDeficitResourcesRequestMessage msg = new RxBattlePets_PurchaseDeficitResourcesRequestMessage();
			msg.petGroup = petGroup;
			msg.offerId = cost.offerId;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			RxTransactionServer.instance.SendMessage(msg);
			return true;
		}

		/// <summary>
		/// Buys the missing purchasable resources and raises the skill by numUpgrades levels in one
		/// request.
		/// </summary>
		public virtual bool RequestPurchaseDeficitUpgradeSkillResourcesThenUpgradeSkill(string petGroup, string skillId, int numUpgrades, RxTelemetry_UIInfo telemetryInfo)
		{
			if (GetSkill(GetPet(petGroup), skillId) == null)
			{
				return false;
			}
			RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillRequestMessage msg = new RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillRequestMessage();
			msg.petGroup = petGroup;
			msg.abilityName = skillId;
			msg.numUpgrades = numUpgrades;
			if (telemetryInfo != null)
			{
				msg.telemetryInfo = telemetryInfo;
			}
			RxTransactionServer.instance.SendMessage(msg);
			return true;
		}

		// ------------------------------------------------------------------
		// Any pet
		// ------------------------------------------------------------------

		public virtual bool AnyPetsCanFuse()
		{
			foreach (string group in m_pets.Keys)
			{
				if (CanFuse(group))
				{
					return true;
				}
			}
			return false;
		}

		public virtual bool AnyPetsCanEvolve()
		{
			foreach (string group in m_pets.Keys)
			{
				if (CanEvolve(group))
				{
					return true;
				}
			}
			return false;
		}

		public virtual bool AnyPetsCanUpgradeAnySkill()
		{
			foreach (string group in m_pets.Keys)
			{
				if (CanUpgradeAnySkill(group))
				{
					return true;
				}
			}
			return false;
		}

		// ------------------------------------------------------------------
		// Summoning
		// ------------------------------------------------------------------

		public virtual bool CanSummon(string petGroup)
		{
			return GetSummonFailureReason(petGroup) == 0;
		}

		/// <summary>
		/// 0 when the pet can be summoned now; otherwise 1 no such pet, 2 still an egg, 16 pets
		/// are switched off, 8 the server limits summons to pets no higher than the hero's level
		/// and this one is higher, 4 the pet is already out.
		/// </summary>
		public virtual uint GetSummonFailureReason(string petGroup)
		{
			RxBattlePets_PetState pet = GetPet(petGroup);
			if (pet == null)
			{
				return SUMMON_FAIL_NO_PET;
			}
			int level = GetPetLevel(pet);
			if (level <= 0)
			{
				return SUMMON_FAIL_NOT_HATCHED;
			}
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (RxServerVars.instance.GetServerVars().battlePetsEnabled == 0 || hero == null)
			{
				return SUMMON_FAIL_DISABLED;
			}
			if (RxServerVars.instance.GetServerVars().battlePetRestrictSummonByHeroLevel != 0 && level > hero.GetLevel())
			{
				return SUMMON_FAIL_HERO_LEVEL;
			}
			foreach (RxActor actor in m_petActors)
			{
				if (GetPetGroupOfActor(actor) == petGroup)
				{
					return SUMMON_FAIL_SUMMONED;
				}
			}
			return 0;
		}

		/// <summary>
		/// Summons the pet; responseCallback, if given, gets the "summonResponse" event.
		/// </summary>
		public virtual void RequestSummon(string petGroup, Delegate responseCallback = null)
		{
			RxBattlePets_PetSummonRequestMessage msg = new RxBattlePets_PetSummonRequestMessage();
			msg.petGroup = petGroup;
			m_summonCallbacks.Enqueue(responseCallback);
			RxTransactionServer.instance.SendMessage(msg);
		}

		public virtual void RegisterPetActor(RxActor actor)
		{
			if (actor != null && m_petActors.indexOf(actor) == -1)
			{
				m_petActors.push(actor);
			}
		}

		public virtual void UnregisterPetActor(RxActor actor)
		{
			int index = m_petActors.indexOf(actor);
			if (index != -1)
			{
				m_petActors.splice(index, 1);
			}
		}

		/// <summary>
		/// The local player's pets out in the world.
		/// </summary>
		public virtual int GetNumPetActors()
		{
			return (int)m_petActors.length;
		}

		/// <summary>
		/// An icon of the pet of battlepets.csv row csvRow, made to follow the pointer while the
		/// pet is dragged.
		/// </summary>
		public virtual RxBattlePetIcon CreatePetIconDragProxy(int csvRow, string xflFileName, string symbolName)
		{
			RxBattlePetIcon icon = new RxBattlePetIcon(xflFileName, symbolName, true);
			icon.SetData(csvRow);
			return icon;
		}

		// ==================================================================
		// Raids
		// ==================================================================

		/// <summary>
		/// True once the server's raid state says raiding is open to the player.
		/// </summary>
		public virtual bool IsRaidEnabled()
		{
			return m_raidEnabled;
		}

		/// <summary>
		/// The attacker team: the pet group in each slot, null for an empty slot.
		/// </summary>
		public virtual Vector<string> GetAttackers()
		{
			return m_attackers;
		}

		public virtual Vector<string> GetDefenders()
		{
			return m_defenders;
		}

		public virtual bool IsPetSetAsAttacker(string petGroup)
		{
			return petGroup != null && m_attackers.indexOf(petGroup) != -1;
		}

		public virtual bool IsPetSetAsDefender(string petGroup)
		{
			return petGroup != null && m_defenders.indexOf(petGroup) != -1;
		}

		public virtual bool IsAnyPetSetAsAttacker()
		{
			foreach (string group in m_attackers)
			{
				if (group != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True while a pet of the attacker team is resting after its last raid.
		/// </summary>
		public virtual bool IsAnyAttackerOnCooldown()
		{
			double now = RxDate.Now();
			foreach (string group in m_attackers)
			{
				RxBattlePets_PetState pet = GetPet(group);
				if (pet != null && RxDate.IsValid(pet.raidCooldownDate) && RxDate.IsAAfterB(pet.raidCooldownDate, now))
				{
					return true;
				}
			}
			return false;
		}

		public virtual void SetAttacker(int slot, string petGroup)
		{
			SetTeamSlot(m_attackers, slot, petGroup, true);
		}

		public virtual void SetDefender(int slot, string petGroup)
		{
			SetTeamSlot(m_defenders, slot, petGroup, false);
		}

		public virtual void ClearAttackerInSlot(int slot)
		{
			SetTeamSlot(m_attackers, slot, null, true);
		}

		public virtual void ClearDefenderInSlot(int slot)
		{
			SetTeamSlot(m_defenders, slot, null, false);
		}

		/// <summary>
		/// Takes the pet out of the attacker team; returns the slot it had, or -1.
		/// </summary>
		public virtual int ClearAttacker(string petGroup)
		{
			int slot = m_attackers.indexOf(petGroup);
			if (slot != -1)
			{
				ClearAttackerInSlot(slot);
			}
			return slot;
		}

		public virtual int ClearDefender(string petGroup)
		{
			int slot = m_defenders.indexOf(petGroup);
			if (slot != -1)
			{
				ClearDefenderInSlot(slot);
			}
			return slot;
		}

		/// <summary>
		/// Puts the pet in the first empty attacker slot; returns the slot, or -1 when the team is
		/// full.
		/// </summary>
		public virtual int AssignPetToFirstAvailableAttackerSlot(string petGroup)
		{
			int slot = m_attackers.indexOf(null);
			if (slot != -1)
			{
				SetAttacker(slot, petGroup);
			}
			return slot;
		}

		public virtual int AssignPetToFirstAvailableDefenderSlot(string petGroup)
		{
			int slot = m_defenders.indexOf(null);
			if (slot != -1)
			{
				SetDefender(slot, petGroup);
			}
			return slot;
		}

		public virtual void SwapAttackersAt(int slot1, int slot2)
		{
			SwapTeamSlots(m_attackers, slot1, slot2, true);
		}

		public virtual void SwapDefendersAt(int slot1, int slot2)
		{
			SwapTeamSlots(m_defenders, slot1, slot2, false);
		}

		/// <summary>
		/// The match being set up or fought, or null.
		/// </summary>
		public virtual RxPetRaiding_MatchData GetCurrentRaidMatch()
		{
			return m_currentMatch;
		}

		/// <summary>
		/// What finding another opponent costs, as the server last told it.
		/// </summary>
		public virtual RxStore_CurrencyInfo GetRaidRerollCost()
		{
			return m_matchRerollCost;
		}

		public virtual double GetCurrentRaidCompleteAt()
		{
			return m_raidCompleteAt;
		}

		public virtual void RequestPetRaidMatch()
		{
			RxTransactionServer.instance.SendMessage(new RxPetRaiding_RequestNewMatch());
		}

		public virtual void RequestExistingMatch()
		{
			RxTransactionServer.instance.SendMessage(new RxPetRaiding_RequestExistingMatch());
		}

		public virtual void AcceptMatch()
		{
			RxTransactionServer.instance.SendMessage(new RxPetRaiding_AcceptMatch());
		}

		/// <summary>
		/// Ends the player's part in the finished match.
		/// </summary>
		public virtual void ClearMatch()
		{
			RxTransactionServer.instance.SendMessage(new RxPetRaiding_ClearMatch());
			m_currentMatch = null;
			m_raidCompleteAt = double.NaN;
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.MATCH_DATA_RECEIVED));
		}

		/// <summary>
		/// What the resources the player lacks for a new match cost to buy.
		/// </summary>
		public virtual RxStore_OfferInfo GetOfferToPurchaseResourcesForNewMatch()
		{
			if (m_matchRerollCost == null || m_matchRerollCost.currencyItem == null)
			{
				return null;
			}
			RxStore_OfferInfo cost = new RxStore_OfferInfo();
			RxInventory_ItemDescription item = new RxInventory_ItemDescription();
			item.summaryInfo.fullName = m_matchRerollCost.currencyItem;
			item.dynamicInfo.quantity = m_matchRerollCost.price;
			cost.items.push(item);
			return RxResourceCostManager.instance.GetDeficitCostOffer(cost, null, null, 1);
		}

		public virtual void RequestPurchaseResourcesForNewMatch()
		{
			RxTransactionServer.instance.SendMessage(new RxPetRaiding_PurchaseResourcesForNewMatchRequest());
		}

		/// <summary>
		/// Seconds until the next raid energy comes in; 0 when not known.
		/// </summary>
		public virtual double GetTimeUntilNextEnergy()
		{
			if (!RxDate.IsValid(m_lastEnergyRegenTime) || double.IsNaN(m_energyRegenIntervalMinutes))
			{
				return 0;
			}
			double nextEnergy = m_lastEnergyRegenTime + m_energyRegenIntervalMinutes * 60.0 * 1000.0;
			return (nextEnergy - RxDate.Now()) / 1000.0;
		}

		public virtual void HandleRaidEnergyUpdate(RxPetRaiding_RaidEnergyUpdate msg)
		{
			m_lastEnergyRegenTime = msg.lastRegenTime;
			m_energyRegenIntervalMinutes = msg.regenInterval;
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.RAID_ENERGY_UPDATE));
		}

		/// <summary>
		/// The opponent as a friend record; its data is loaded when missing, and the load is
		/// announced with "raidMatchDataReceived" so views can show the name and portrait.
		/// </summary>
		public virtual RxFriend GetOpponentFriendDataByGukey(string gukey)
		{
			if (string.IsNullOrEmpty(gukey) || RxSocial.instance == null)
			{
				return null;
			}
			return RxSocial.instance.GetFriendWithRumKey(gukey, true, new Action<object>(OnOpponentFriendLoaded), null, "RxBattlePetsManager");
		}

		public virtual Vector<RxPetRaiding_MatchData> GetOfflineRaidResults()
		{
			return m_offlineRaidResults;
		}

		public virtual bool HasNewOfflineRaidResults()
		{
			return !m_offlineRaidResultsSeen && m_offlineRaidResults.length > 0;
		}

		public virtual void MarkOfflineRaidResultsAsSeen()
		{
			if (!m_offlineRaidResultsSeen)
			{
				m_offlineRaidResultsSeen = true;
				RxTransactionServer.instance.SendMessage(new RxPetRaiding_OfflineRaidResultsShown());
				dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.OFFLINE_RAID_RESULTS_SEEN));
			}
		}

		public virtual void ClearOfflineRaidResults()
		{
			m_offlineRaidResults = new Vector<RxPetRaiding_MatchData>();
		}

		// ==================================================================
		// Debug
		// ==================================================================

		public virtual void DEBUG_AddXP(string petGroup, int xp)
		{
			RxBattlePets_DebugAddXPMessage msg = new RxBattlePets_DebugAddXPMessage();
			msg.petGroup = petGroup;
			msg.xp = xp;
			RxTransactionServer.instance.SendMessage(msg);
		}

		public virtual void DEBUG_AddEvolutionResource(string petGroup, int quantity)
		{
			RxBattlePets_DebugAddEvolutionResourceMessage msg = new RxBattlePets_DebugAddEvolutionResourceMessage();
			msg.petGroup = petGroup;
			msg.quantity = quantity;
			RxTransactionServer.instance.SendMessage(msg);
		}

		public virtual void DEBUG_ClearAllPetState()
		{
			RxTransactionServer.instance.SendMessage(new RxBattlePets_DebugClearAllPetState());
		}

		/// <summary>
		/// Lists every pet and the raid teams on the command console.
		/// </summary>
		public virtual void DEBUG_PrintStatus()
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			text.Append("battle pets: " + m_pets.Count + "\n");
			foreach (KeyValuePair<string, RxBattlePets_PetState> entry in m_pets)
			{
				RxBattlePets_PetState pet = entry.Value;
				text.Append("  " + entry.Key + ": id " + pet.id + ", row " + pet.csvRow + ", level " + GetPetLevel(pet) + ", quality " + GetPetString(pet, "quality") + ", xp " + pet.currentXP + ", evolution resources " + pet.numEvolutionResource + "\n");
				foreach (RxBattlePets_PetSkillData skill in pet.skills)
				{
					text.Append("	skill " + skill.id + " level " + skill.skillLevel + (IsSkillLocked(entry.Key, skill.id) ? " (locked)" : string.Empty) + "\n");
				}
			}
			text.Append("attackers: " + m_attackers.join(",") + "\n");
			text.Append("defenders: " + m_defenders.join(",") + "\n");
			text.Append("raid enabled: " + m_raidEnabled + ", match state: " + (m_currentMatch != null ? m_currentMatch.matchState.ToString() : "none") + "\n");
			if (RxGameCommandConsole.instance != null)
			{
				RxGameCommandConsole.instance.Write(text.ToString());
			}
			else
			{
				RxLog.Info(text.ToString());
			}
		}

		// ==================================================================
		// Server messages
		// ==================================================================

		private void OnPetsState(RxBattlePets_PetsStateMessage msg)
		{
			m_pets.Clear();
			foreach (RxBattlePets_PetState pet in msg.petsState)
			{
				string group = GetPetString(pet, "group");
				m_pets[group != null ? group : pet.id] = pet;
			}
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.PET_STATE_RECEIVED));
		}

		private void OnFusionResponse(RxBattlePets_PetFusionResponseMessage msg)
		{
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.FUSION_RESPONSE, msg.response == RxBattlePets_PetFusionResponse.SUCCESS));
		}

		private void OnUpgradeSkillResponse(RxBattlePets_PetUpgradeSkillResponseMessage msg)
		{
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.UPGRADE_SKILL_RESPONSE, msg.response == RxBattlePets_PetUpgradeSkillResponse.SUCCESS));
		}

		private void OnPurchaseThenUpgradeSkillResponse(RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillResponseMessage msg)
		{
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.UPGRADE_SKILL_RESPONSE, msg.response == RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillResponse.SUCCESS));
		}

		private void OnEvolutionResponse(RxBattlePets_PetEvolutionResponseMessage msg)
		{
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.EVOLUTION_RESPONSE, msg.response == RxBattlePets_PetEvolutionResponse.SUCCESS));
		}

		private void OnPurchaseThenEvolveResponse(RxBattlePets_PurchaseDeficitResourcesThenEvolveResponseMessage msg)
		{
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.EVOLUTION_RESPONSE, msg.response == RxBattlePets_PurchaseDeficitResourcesThenEvolveResponse.SUCCESS));
		}

		private void OnSummonResponse(RxBattlePets_PetSummonResponseMessage msg)
		{
			RxBattlePetsEvent summonEvent = new RxBattlePetsEvent(RxBattlePetsEvent.SUMMON_RESPONSE, msg.response == RxBattlePets_PetSummonResponse.SUCCESS);
			dispatchEvent(summonEvent);
			Delegate callback = m_summonCallbacks.Count > 0 ? m_summonCallbacks.Dequeue() : null;
			if (callback != null)
			{
				callback.DynamicInvoke(summonEvent);
			}
		}

		private void OnPurchaseDeficitResponse(RxBattlePets_PurchaseDeficitResourcesResponseMessage msg)
		{
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.DEFICIT_PURCHASE_RESPONSE, msg.response == RxBattlePets_PurchaseDeficitResourcesResponse.SUCCESS));
		}

		private void OnPurchaseTimeDeficitResponse(RxBattlePets_PurchaseTimeDeficitResponseMessage msg)
		{
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.TIME_DEFICIT_PURCHASE_RESPONSE, msg.response == RxBattlePets_PurchaseTimeDeficitResponse.SUCCESS));
		}

		private void OnMatch(RxPetRaiding_MatchMessage msg)
		{
			m_currentMatch = msg.matchData;
			m_matchRerollCost = msg.matchRerollCost;
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.MATCH_DATA_RECEIVED));
		}

		/// <summary>
		/// The server sends the raid teams only to players who can raid, so they also open raiding.
		/// </summary>
		private void OnPetAssignments(RxPetRaiding_PetAssignmentsMessage msg)
		{
			m_attackers = TeamFromAssignments(msg.attackers);
			m_defenders = TeamFromAssignments(msg.defenders);
			m_raidEnabled = true;
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.RAID_STATE_RECEIVED));
		}

		private void OnRaidingState(RxPetRaiding_PetRaidingStateMessage msg)
		{
			m_attackers = TeamFromAssignments(msg.attackers);
			m_defenders = TeamFromAssignments(msg.defenders);
			m_raidEnabled = msg.isEnabled != 0;
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.RAID_STATE_RECEIVED));
		}

		private void OnOfflineRaidResults(RxPetRaiding_OfflineRaidResults msg)
		{
			m_offlineRaidResults = msg.resultMatchDatas;
			m_offlineRaidResultsSeen = msg.resultMatchDatas.length == 0;
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.OFFLINE_RAID_RESULTS_RECEIVED));
		}

		private void OnRaidTimestampUpdate(RxPetRaiding_RaidTimestampUpdate msg)
		{
			m_raidCompleteAt = msg.raidCompleteAt;
		}

		private void OnOpponentFriendLoaded(object data)
		{
			dispatchEvent(new RxBattlePetsEvent(RxBattlePetsEvent.MATCH_DATA_RECEIVED));
		}

		// ==================================================================
		// Helpers
		// ==================================================================

		private static Vector<string> NewTeam()
		{
			Vector<string> team = new Vector<string>();
			for (int i = 0; i < RAID_TEAM_SIZE; i++)
			{
				team.push(null);
			}
			return team;
		}

		private static Vector<string> TeamFromAssignments(Vector<RxPetRaiding_PetAssignment> assignments)
		{
			Vector<string> team = NewTeam();
			foreach (RxPetRaiding_PetAssignment assignment in assignments)
			{
				if (assignment.slot >= 0 && assignment.slot < RAID_TEAM_SIZE)
				{
					team[assignment.slot] = string.IsNullOrEmpty(assignment.petGroup) ? null : assignment.petGroup;
				}
			}
			return team;
		}

		/// <summary>
		/// Puts petGroup (null to empty the slot) in a team slot, taking it out of any other slot
		/// of the team, and tells the server about every slot that changed.
		/// </summary>
		private void SetTeamSlot(Vector<string> team, int slot, string petGroup, bool attackers)
		{
			if (slot < 0 || slot >= team.length)
			{
				return;
			}
			if (petGroup != null)
			{
				int oldSlot = team.indexOf(petGroup);
				if (oldSlot != -1 && oldSlot != slot)
				{
					team[oldSlot] = null;
					SendAssignment(oldSlot, null, attackers);
				}
			}
			team[slot] = petGroup;
			SendAssignment(slot, petGroup, attackers);
		}

		private void SwapTeamSlots(Vector<string> team, int slot1, int slot2, bool attackers)
		{
			if (slot1 < 0 || slot2 < 0 || slot1 >= team.length || slot2 >= team.length || slot1 == slot2)
			{
				return;
			}
			string group1 = team[slot1];
			team[slot1] = team[slot2];
			team[slot2] = group1;
			SendAssignment(slot1, team[slot1], attackers);
			SendAssignment(slot2, team[slot2], attackers);
		}

		private static void SendAssignment(int slot, string petGroup, bool attackers)
		{
			string group = petGroup != null ? petGroup : RxPetRaiding_Constants.EMPTY_SLOT_NAME;
			if (attackers)
			{
				RxPetRaiding_AssignAttackerMessage msg = new RxPetRaiding_AssignAttackerMessage();
				msg.petGroup = group;
				msg.slot = slot;
				RxTransactionServer.instance.SendMessage(msg);
			}
			else
			{
				RxPetRaiding_AssignDefenderMessage msg = new RxPetRaiding_AssignDefenderMessage();
				msg.petGroup = group;
				msg.slot = slot;
				RxTransactionServer.instance.SendMessage(msg);
			}
		}

		/// <summary>
		/// Checks a cost against what the player has and can store: lacking a resource of
		/// purchasableItemNames sets purchasableShortBit (unless it is in exemptItems), lacking any
		/// other sets shortBit, and a cost above a storage limit sets storageBit.
		/// </summary>
		private uint GetCostFailureReasons(RxStore_OfferInfo cost, Array exemptItems, uint shortBit, uint purchasableShortBit, uint storageBit, Array purchasableItemNames = null)
		{
			uint reasons = 0;
			Array purchasable = purchasableItemNames != null ? purchasableItemNames : s_purchasableResourceItemNames;
			flash.utils.Dictionary storageLimited = RxBuildingManager.instance.GetResourceTypesLimitedByStorage();
			foreach (RxInventory_ItemDescription item in cost.items)
			{
				string name = item.summaryInfo.fullName;
				double needed = item.dynamicInfo.quantity;
				if (storageBit != 0 && storageLimited != null && storageLimited.ContainsKey(name) && needed > RxBuildingManager.instance.GetResourceLimit(name))
				{
					reasons |= storageBit;
				}
				if (GetResourceAmount(name) >= needed)
				{
					continue;
				}
				if (exemptItems != null && exemptItems.indexOf(name) != -1)
				{
					continue;
				}
				reasons |= purchasable.indexOf(name) != -1 ? purchasableShortBit : shortBit;
			}
			return reasons;
		}

		/// <summary>
		/// What the player has of a resource: evolution resources from the pets' state, everything
		/// else from the building manager's balances.
		/// </summary>
		private double GetResourceAmount(string itemName)
		{
			if (IsEvolutionResourceItemName(itemName))
			{
				return GetEvolutionResourceQuantity(itemName);
			}
			return RxBuildingManager.instance.GetCurrentResourceAmount(itemName);
		}

		/// <summary>
		/// Evolution resources the pet's remaining evolutions need in all.
		/// </summary>
		private int GetEvolutionResourcesStillNeeded(string petGroup, RxBattlePets_PetState pet)
		{
			string resourceName = EVOLUTION_RESOURCE_PREFIX + petGroup;
			RxAssetCSV pets = RxGlobalAssets.s_battlePetsCSV;
			int needed = 0;
			int row = pet.csvRow;
			List<int> visited = new List<int>();
			while (pets != null && row > 0 && row < pets.rows && !visited.Contains(row))
			{
				visited.Add(row);
				string costId = GetRowString(row, "evoCost");
				if (!string.IsNullOrEmpty(costId) && RxStore.instance != null)
				{
					RxStore_OfferInfo cost = RxStore.instance.GetOfferByAisleAndTelemetryId(COST_OFFER_AISLE, costId);
					if (cost != null)
					{
						foreach (RxInventory_ItemDescription item in cost.items)
						{
							if (item.summaryInfo.fullName == resourceName)
							{
								needed += (int)item.dynamicInfo.quantity;
							}
						}
					}
				}
				string evoResult = GetRowString(row, "evoResult");
				if (string.IsNullOrEmpty(evoResult) || !pets.RowExists(evoResult))
				{
					break;
				}
				row = pets.GetRowNumberFromFirstColumnMapping(evoResult);
				// Levels of the new quality lead to its next evolution row.
				row = GetTopLevelRowOf(GetRowString(row, "group"), GetRowString(row, "quality"), row);
			}
			return needed;
		}

		private static int GetClawsPerDragonDust(string petGroup)
		{
			string clawItem = EVOLUTION_RESOURCE_PREFIX + petGroup;
			RxAssetCSV items = RxGlobalAssets.s_itemCSV;
			int claws = items != null && items.RowExists(clawItem) && items.ColExists("clawsPerDragonDust") ? items.GetMappedInt("clawsPerDragonDust", clawItem, 1) : 1;
			return claws > 0 ? claws : 1;
		}

		private RxStore_OfferInfo GetConvertXPOffer()
		{
			if (RxStore.instance == null)
			{
				return null;
			}
			RxStore_OfferInfo offer = RxStore.instance.GetOfferByAisleAndTelemetryId(COST_OFFER_AISLE, CONVERT_XP_OFFER);
			return offer != null && offer.currencies.length > 0 ? offer : null;
		}

		private static int GetTokenAmount(string itemName)
		{
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			return hero != null ? hero.GetTokenCurrencyAmount(itemName) : 0;
		}

		private static string GetFusionResourceName(int number)
		{
			return FUSION_RESOURCE_PREFIX + number.ToString("000", System.Globalization.CultureInfo.InvariantCulture);
		}

		private static RxBattlePets_PetSkillData GetSkill(RxBattlePets_PetState pet, string skillId)
		{
			if (pet == null || skillId == null)
			{
				return null;
			}
			foreach (RxBattlePets_PetSkillData skill in pet.skills)
			{
				if (skill.id == skillId)
				{
					return skill;
				}
			}
			return null;
		}

		private static int GetSkillMaxLevel(RxBattlePets_PetSkillData skill)
		{
			RxAssetCSV skills = RxGlobalAssets.s_battlePetsSkillsCSV;
			if (skills == null || skill.csvRow <= 0 || skill.csvRow >= skills.rows || !skills.ColExists("maxSkillLevel"))
			{
				return skill.skillLevel;
			}
			return skills.GetColInt("maxSkillLevel", skill.csvRow, skill.skillLevel);
		}

		private static string GetSkillString(RxBattlePets_PetSkillData skill, string column)
		{
			RxAssetCSV skills = RxGlobalAssets.s_battlePetsSkillsCSV;
			if (skills == null || skill.csvRow <= 0 || skill.csvRow >= skills.rows || !skills.ColExists(column))
			{
				return null;
			}
			return skills.GetColString(column, skill.csvRow);
		}

		/// <summary>
		/// The group of a summoned pet: its spawner is the pet's id in battlepets.csv.
		/// </summary>
		private static string GetPetGroupOfActor(RxActor actor)
		{
			RxAssetCSV pets = RxGlobalAssets.s_battlePetsCSV;
			string id = actor.GetSpawnerName();
			if (pets == null || id == null || !pets.RowExists(id))
			{
				return null;
			}
			return GetRowString(pets.GetRowNumberFromFirstColumnMapping(id), "group");
		}

		private static int GetPetLevel(RxBattlePets_PetState pet)
		{
			return pet == null ? 0 : (int)GetRowNumber(pet.csvRow, "level");
		}

		private static string GetPetString(RxBattlePets_PetState pet, string column)
		{
			return pet == null ? null : GetRowString(pet.csvRow, column);
		}

		/// <summary>
		/// The row of the top level of the pet's current quality.
		/// </summary>
		private static int GetTopLevelRow(RxBattlePets_PetState pet)
		{
			return GetTopLevelRowOf(GetPetString(pet, "group"), GetPetString(pet, "quality"), pet.csvRow);
		}

		private static int GetTopLevelRowOf(string group, string quality, int fallbackRow)
		{
			RxAssetCSV pets = RxGlobalAssets.s_battlePetsCSV;
			int topRow = fallbackRow;
			int topLevel = (int)GetRowNumber(fallbackRow, "level");
			for (int row = 1; pets != null && row < pets.rows; row++)
			{
				if (GetRowString(row, "group") == group && GetRowString(row, "quality") == quality)
				{
					int level = (int)GetRowNumber(row, "level");
					if (level > topLevel)
					{
						topLevel = level;
						topRow = row;
					}
				}
			}
			return topRow;
		}

		private static string GetRowString(int row, string column)
		{
			RxAssetCSV pets = RxGlobalAssets.s_battlePetsCSV;
			if (pets == null || row <= 0 || row >= pets.rows || !pets.ColExists(column))
			{
				return null;
			}
			string value = pets.GetColString(column, row);
			return string.IsNullOrEmpty(value) ? null : value;
		}

		private static double GetRowNumber(int row, string column)
		{
			string value = GetRowString(row, column);
			return value == null ? 0 : PlayScript.DynamicRuntime.PSConverter.ToNumber(value);
		}
	}
}
