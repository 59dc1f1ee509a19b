/*
 * Gathers the string names of inventory items as public compile-time constants on one class, so
 * code that compares or builds item names can use a shared symbol instead of repeating the
 * literal. Because these are const fields, C# copies each value into every assembly that uses it
 * at compile time, so changing a value here means rebuilding those callers too. Some constants are
 * whole names and others, marked PREFIX or SUFFIX, are fragments to be joined to or matched
 * against a longer name. Several whole names begin with another constant's value, so the order of
 * any prefix tests over them decides which one wins.
 */
using engine.network;
namespace game.messages.inventory
{
	/// <summary>
	/// Inherits from RxNetMessageBase but declares only constants and no methods, so nothing here
	/// holds per-instance state; the values are read through the class name, as in
	/// RxInventory_ItemNameConstants.ITEMNAME_GOLD.
	/// </summary>
	public class RxInventory_ItemNameConstants : RxNetMessageBase
	{
		public const string ITEMNAME_GUILD_EARLY_ACCESS = "special_guildEarlyBirdAccess";
		
		public const string ITEMNAME_PVP_RATING_OFFER_SUCCESS = "special_pvpRatingTradeOfferSuccess";
		
		/// <summary>
		/// The retrofit add names come in tier pairs: good, superior, epic, legendary, mythic,
		/// artifact and relic each have a plain name and one ending in _item_set, while normal has
		/// only the plain name; the retrofit change and remove jewel families follow the same
		/// pattern. Each plain name is a prefix of its _item_set partner, so a StartsWith test on
		/// special_retrofit_add_good also matches this value.
		/// </summary>
		public const string ITEMNAME_RETROFIT_ADD_GOOD_ITEM_SET = "special_retrofit_add_good_item_set";
		
		public const string ITEMNAME_PET_RAID_TRADE_OFFER_SUCCESS = "special_petRaidTradeOfferSuccess";
		
		public const string ITEMNAME_REMOVE_JEWEL_RELIC_ITEM_SET = "special_remove_jewel_relic_item_set";
		
		public const string ITEMNAME_PERFORM_SOCKET = "special_performSocket";
		
		public const string ITEMNAME_RETROFIT_ADD_LEGENDARY = "special_retrofit_add_legendary";
		
		public const string ITEMNAME_REMOVE_JEWEL_SUPERIOR = "special_remove_jewel_superior";
		
		/// <summary>
		/// Each special_chest name in this class, such as special_chestGood or
		/// special_chestEpicSet, starts with this value, yet none equals it exactly. It differs
		/// from ITEMNAME_INVENTORY_CHEST_PREFIX, which is just chest and does not match these names
		/// at their start.
		/// </summary>
		public const string ITEMNAME_CHEST_PREFIX = "special_chest";
		
		public const string ITEMNAME_EVENT_SCORE = "special_eventscore";
		
		public const string ITEMNAME_RETROFIT_ADD_ARTIFACT_ITEM_SET = "special_retrofit_add_artifact_item_set";
		
		public const string ITEMNAME_RANDOM_ITEM_GOODEQUIPMENT = "special_randomItem_goodEquipment";
		
		public const string ITEMNAME_RETROFIT_CHANGE_LEGENDARY = "special_retrofit_change_legendary";
		
		/// <summary>
		/// Ends with an underscore, so a full name is this prefix followed by further text;
		/// special_bypassItemLevel without the underscore would fail a StartsWith test on it.
		/// </summary>
		public const string ITEMNAME_BYPASSITEMLEVEL_PREFIX = "special_bypassItemLevel_";
		
		public const string ITEMNAME_PROMOTION_KNIGHT = "special_class_promotion_knight";
		
		public const string ITEMNAME_RETROFIT_CHANGE_SUPERIOR_ITEM_SET = "special_retrofit_change_superior_item_set";
		
		public const string ITEMNAME_EVOLUTION_SUPERIOR = "special_evolution_superior";
		
		/// <summary>
		/// Has no trailing underscore, so StartsWith on it matches battlepet_currencyA,
		/// battlepet_currencyB and battlepet_currencyC directly.
		/// </summary>
		public const string ITEMNAME_BATTLEPET_CURRENCY_PREFIX = "battlepet_currency";
		
		public const string ITEMNAME_RANDOM_ITEM_SUPERIOREQUIPMENT = "special_randomItem_superiorEquipment";
		
		public const string ITEMNAME_PET_RAID_MEDAL_LOSS = "special_petRaidMedalLoss";
		
		public const string ITEMNAME_BUILDINGRESOURCE_A = "buildingResourceA";
		
		public const string ITEMNAME_BUILDINGRESOURCE_C = "buildingResourceC";
		
		public const string ITEMNAME_BUILDINGRESOURCE_B = "buildingResourceB";
		
		public const string ITEMNAME_PVP_RATING = "pvpRating";
		
		public const string ITEMNAME_PROMOTION_POSSIBILITY = "special_class_promotion_possibility";
		
		public const string ITEMNAME_ARENA_ENERGY = "arenaEnergy";
		
		public const string ITEMNAME_CHEST_ARTIFACT = "special_chestArtifact";
		
		public const string ITEMNAME_REMOVE_JEWEL_MYTHIC_ITEM_SET = "special_remove_jewel_mythic_item_set";
		
		public const string ITEMNAME_RETROFIT_ADD_NORMAL = "special_retrofit_add_normal";
		
		public const string ITEMNAME_RETROFIT_ADD_SUPERIOR = "special_retrofit_add_superior";
		
		public const string ITEMNAME_RETROFIT_ADD_EPIC_ITEM_SET = "special_retrofit_add_epic_item_set";
		
		/// <summary>
		/// Same value as ITEM_OFFER_NAME_BATTLEPET_CONVERT_XP in
		/// RxInventory_ItemOfferNameConstants, so the item name and the offer name compare equal
		/// here.
		/// </summary>
		public const string ITEMNAME_BATTLEPET_CONVERT_XP = "battlepet_convert_xp";
		
		public const string ITEMNAME_PRODUCTION_COOLDOWN_BYPASS = "production_cooldown_bypass";
		
		public const string ITEMNAME_SPEED_UP_RETURN_BONUS = "special_speedUpReturnBonus";
		
		public const string ITEMNAME_PVP_ENERGY = "pvpEnergy";
		
		public const string ITEMNAME_REMOVE_JEWEL_ARTIFACT_ITEM_SET = "special_remove_jewel_artifact_item_set";
		
		public const string ITEMNAME_IDENTIFY_ALL = "special_identifyAll";
		
		public const string ITEMNAME_PROMOTION_ARCHER = "special_class_promotion_archer";
		
		public const string ITEMNAME_FORGE_FILL_SLOTS = "special_forgeFillSlots";
		
		public const string ITEMNAME_GOLD = "gold";
		
		public const string ITEMNAME_PRODUCTION_INSTANT = "production_instant";
		
		public const string ITEMNAME_EXPERIENCE = "special_experience";
		
		public const string ITEMNAME_GUILD_ACTIVITY_POINT = "special_guildActivityPoint";
		
		public const string ITEMNAME_INVENTORY_SLOT = "special_inventorySlot";
		
		public const string ITEMNAME_RETROFIT_CHANGE_RELIC = "special_retrofit_change_relic";
		
		/// <summary>
		/// Equals ITEMNAME_BATTLEPET_EVOLUTION_PREFIX without its final underscore, so a StartsWith
		/// test on that prefix rejects this exact name, while an equality test on this name rejects
		/// every prefixed one.
		/// </summary>
		public const string ITEMNAME_BATTLEPET_EVOLUTION_RESULT = "battlepet_evolution";
		
		public const string ITEMNAME_GUILD_SCORE = "special_guildscore";
		
		public const string ITEMNAME_BOUNTY_TOKEN_CHAMPION = "special_bountyTokenChampion";
		
		/// <summary>
		/// Does not end with ITEMNAME_TIME_SECOND_SUFFIX, since it lacks the leading underscore, so
		/// an EndsWith test on that suffix leaves this name out.
		/// </summary>
		public const string ITEMNAME_TIME_SECOND = "timeSecond";
		
		public const string ITEMNAME_BATTLEPET_CURRENCY_B = "battlepet_currencyB";
		
		public const string ITEMNAME_BATTLEPET_CURRENCY_C = "battlepet_currencyC";
		
		public const string ITEMNAME_BATTLEPET_CURRENCY_A = "battlepet_currencyA";
		
		public const string ITEMNAME_UNLOCK_CLASS_WIZARD = "special_unlockClassWizard";
		
		public const string ITEMNAME_SOUL_FINE = "special_promote_soul_fine";
		
		public const string ITEMNAME_INVENTORY_ESCROW_SLOT = "special_addInventoryEscrowSlot";
		
		public const string ITEMNAME_BATTLEPET_TIMER_INSTANT_RESULT = "battlepet_timer_instant";
		
		/// <summary>
		/// special_chestLegendary is a prefix of this name, so a StartsWith test for the plain
		/// chest also catches the set; the same holds for the good, superior and epic chest set
		/// names.
		/// </summary>
		public const string ITEMNAME_CHEST_LEGENDARY_SET = "special_chestLegendarySet";
		
		/// <summary>
		/// special_guild_skill_xp does not start with this value, since its case and underscores
		/// differ.
		/// </summary>
		public const string ITEMNAME_GUILD_SKILL_PREFIX = "guildSkill_";
		
		public const string ITEMNAME_PAID_REVIVE = "special_paidRevive";
		
		public const string ITEMNAME_PERFORM_REMOVE_JEWELS = "special_performRemoveJewels";
		
		public const string ITEMNAME_RETROFIT_CHANGE_ARTIFACT_ITEM_SET = "special_retrofit_change_artifact_item_set";
		
		public const string ITEMNAME_RETROFIT_CHANGE_SUPERIOR = "special_retrofit_change_superior";
		
		/// <summary>
		/// battlepet_convert_xp and wing_stat_xp do not start with this value; only names that
		/// begin with battlepet_xp_ match it.
		/// </summary>
		public const string ITEMNAME_BATTLEPET_XP_PREFIX = "battlepet_xp_";
		
		public const string ITEMNAME_REMOVE_JEWEL_EPIC = "special_remove_jewel_epic";
		
		public const string ITEMNAME_CHEST_GOOD = "special_chestGood";
		
		public const string ITEMNAME_SCALING_EXPERIENCE = "special_scalingExperience";
		
		public const string ITEMNAME_BUILDING_UPGRADE_SPEED_UP = "building_upgrade_speed_up";
		
		public const string ITEMNAME_PVP_WING_TOKEN_STAT = "pvpWingStatToken";
		
		public const string ITEMNAME_DYNAMIC_RANDOM_ITEM_PREFIX = "dynamic_randomItem_";
		
		public const string ITEMNAME_RETROFIT_ADD_SUPERIOR_ITEM_SET = "special_retrofit_add_superior_item_set";
		
		public const string ITEMNAME_RANDOM_ITEM_EPICEQUIPMENT = "special_randomItem_epicEquipment";
		
		public const string ITEMNAME_GUILD_CONTRIBUTION_POINTS = "guildContributionPoints";
		
		public const string ITEMNAME_CHEST_GOOD_SET = "special_chestGoodSet";
		
		/// <summary>
		/// Uses camel case with no underscores and a lower-case u in Speedup, so it shares no
		/// prefix with ITEMNAME_BUILDING_UPGRADE_SPEED_UP; ordinal comparisons are case-sensitive,
		/// so the exact spelling must match.
		/// </summary>
		public const string ITEMNAME_BUILDING_UPGRADE_SPEED_UP_ITEM_PREFIX = "buildingUpgradeSpeedup";
		
		public const string ITEMNAME_RETROFIT_ADD_GOOD = "special_retrofit_add_good";
		
		public const string ITEMNAME_DUNGEON_TOKEN_1 = "special_dungeonShard1";
		
		public const string ITEMNAME_RETROFIT_ADD_MYTHIC_ITEM_SET = "special_retrofit_add_mythic_item_set";
		
		public const string ITEMNAME_SPEED_UP_ESCROW_SLOT = "special_speedUpEscrowSlot";
		
		public const string ITEMNAME_REMOVE_JEWEL_GOOD = "special_remove_jewel_good";
		
		public const string ITEMNAME_REMOVE_JEWEL_MYTHIC = "special_remove_jewel_mythic";
		
		public const string ITEMNAME_PET_RAID_REROLL = "special_petRaidReroll";
		
		public const string ITEMNAME_RETURN_BONUS = "special_returnBonus";
		
		/// <summary>
		/// Just chest, so it matches names that start with that word but none of the special_chest
		/// names in this class.
		/// </summary>
		public const string ITEMNAME_INVENTORY_CHEST_PREFIX = "chest";
		
		public const string ITEMNAME_BATTLEPET_EVOLUTION_PREFIX = "battlepet_evolution_";
		
		public const string ITEMNAME_RETROFIT_ADD_RELIC = "special_retrofit_add_relic";
		
		/// <summary>
		/// refinery_production_speed_up begins with this value, so StartsWith on it also matches
		/// the speed-up name, while equality keeps the two apart.
		/// </summary>
		public const string ITEMNAME_REFINERY_PRODUCTION = "refinery_production";
		
		public const string ITEMNAME_TIMED_BONUS_PREFIX = "timed_bonus_";
		
		public const string ITEMNAME_REMOVE_JEWEL_NORMAL = "special_remove_jewel_normal";
		
		public const string ITEMNAME_COMPLETE_MISSION = "special_completeMission";
		
		public const string ITEMNAME_CRAFTING_UPGRADE_PREFIX = "special_craftingUpgrade_";
		
		public const string ITEMNAME_PERFORM_FUSION = "special_performFusion";
		
		public const string ITEMNAME_BUILDING_INSTANT_UPGRADE = "building_instant_upgrade";
		
		public const string ITEMNAME_PVP_WING_TOKEN_SKIN = "pvpWingSkinToken";
		
		public const string ITEMNAME_EVOLUTION_EPIC = "special_evolution_epic";
		
		public const string ITEMNAME_PRODUCTION_SPEED_UP = "production_speed_up";
		
		public const string ITEMNAME_REMOVE_JEWEL_LEGENDARY = "special_remove_jewel_legendary";
		
		public const string ITEMNAME_WING_STAT_XP = "wing_stat_xp";
		
		public const string ITEMNAME_GUILD_DAILY_CONTRIBUTION = "special_guildDailyContribution";
		
		public const string ITEMNAME_REMOVE_JEWEL_SUPERIOR_ITEM_SET = "special_remove_jewel_superior_item_set";
		
		public const string ITEMNAME_RETROFIT_CHANGE_EPIC_ITEM_SET = "special_retrofit_change_epic_item_set";
		
		public const string ITEMNAME_SCALING_GOLD = "scalingGold";
		
		public const string ITEMNAME_DYNAMIC_SCALING_ITEM_PREFIX = "dynamic_scalingItem_";
		
		public const string ITEMNAME_META_EVENT_ENERGY = "metaEventEnergy";
		
		public const string ITEMNAME_RANDOM_ITEM_LEGENDARYEQUIPMENT = "special_randomItem_legendaryEquipment";
		
		public const string ITEMNAME_TITLE_PREFIX = "title_";
		
		public const string ITEMNAME_PERFORM_RETROFIT_ADD = "special_performRetrofitAdd";
		
		public const string ITEMNAME_SKILL_POINT = "special_skillPoint";
		
		public const string ITEMNAME_REMOVE_JEWEL_RELIC = "special_remove_jewel_relic";
		
		public const string ITEMNAME_REFINERY_PRODUCTION_SPEED_UP = "refinery_production_speed_up";
		
		public const string ITEMNAME_GUILD_RAID_CASH = "special_guild_raid_cash";
		
		public const string ITEMNAME_CHEST_EPIC = "special_chestEpic";
		
		public const string ITEMNAME_REFERRAL = "special_referral";
		
		public const string ITEMNAME_RETROFIT_CHANGE_NORMAL = "special_retrofit_change_normal";
		
		public const string ITEMNAME_CHEST_EPIC_SET = "special_chestEpicSet";
		
		public const string ITEMNAME_QUEST_DEFINED = "special_questDefinedReward";
		
		public const string ITEMNAME_GUILD_SKILL_XP = "special_guild_skill_xp";
		
		public const string ITEMNAME_BOUNTY_TOKEN_HEROIC = "special_bountyTokenHeroic";
		
		public const string ITEMNAME_RETROFIT_ADD_ARTIFACT = "special_retrofit_add_artifact";
		
		public const string ITEMNAME_PET_RAID_MEDALS = "petRaidMedals";
		
		public const string ITEMNAME_PAID_CONTINUE = "special_paidContinue";
		
		public const string ITEMNAME_BOUNTY_TOKEN_NORMAL = "special_bountyTokenNormal";
		
		public const string ITEMNAME_REMOVE_JEWEL_GOOD_ITEM_SET = "special_remove_jewel_good_item_set";
		
		public const string ITEMNAME_DRAGON_RESOURCE = "dragonResource";
		
		/// <summary>
		/// special_eventscore is not a prefix of this name, because meta sits between special_ and
		/// eventscore, so the two stay apart under both StartsWith and equality tests.
		/// </summary>
		public const string ITEMNAME_META_EVENT_SCORE = "special_metaeventscore";
		
		public const string ITEMNAME_RETROFIT_CHANGE_EPIC = "special_retrofit_change_epic";
		
		public const string ITEMNAME_DRAGONDUST = "dragonDust";
		
		public const string ITEMNAME_REMOVE_JEWEL_LEGENDARY_ITEM_SET = "special_remove_jewel_legendary_item_set";
		
		/// <summary>
		/// Neither pvpWingStatToken nor pvpWingSkinToken starts with this value, since they use
		/// camel case instead of underscores.
		/// </summary>
		public const string ITEMNAME_UNLOCKED_WING_PREFIX = "pvp_wing_";
		
		public const string ITEMNAME_RETROFIT_CHANGE_MYTHIC_ITEM_SET = "special_retrofit_change_mythic_item_set";
		
		public const string ITEMNAME_UNLOCK_MISSION = "special_unlockMission";
		
		public const string ITEMNAME_RETROFIT_CHANGE_LEGENDARY_ITEM_SET = "special_retrofit_change_legendary_item_set";
		
		public const string ITEMNAME_RESET_SKILL_POINTS = "special_resetSkillPoints";
		
		public const string ITEMNAME_DYNAMIC_EQUIPMENT_ROLL = "special_dynamicEquipmentRoll";
		
		public const string ITEMNAME_CHEST_SUPERIOR_SET = "special_chestSuperiorSet";
		
		public const string ITEMNAME_VAULT_SLOT = "special_vaultSlot";
		
		public const string ITEMNAME_REMOVE_JEWEL_ARTIFACT = "special_remove_jewel_artifact";
		
		/// <summary>
		/// Begins every special_randomItem_ equipment name here, but does not match
		/// dynamic_randomItem_, which is ITEMNAME_DYNAMIC_RANDOM_ITEM_PREFIX.
		/// </summary>
		public const string ITEMNAME_RANDOM_ITEM_PREFIX = "special_randomItem";
		
		/// <summary>
		/// The leading underscore is part of the match: for a name such as pvpEnergy_timeSecond an
		/// EndsWith test succeeds, and trimming its 11 characters leaves pvpEnergy.
		/// </summary>
		public const string ITEMNAME_TIME_SECOND_SUFFIX = "_timeSecond";
		
		public const string ITEMNAME_PERFORM_ITEM_EVOLUTION = "special_performItemEvolution";
		
		public const string ITEMNAME_UNLOCK_CLASS_ARCHER = "special_unlockClassArcher";
		
		public const string ITEMNAME_CHEST_LEGENDARY = "special_chestLegendary";
		
		public const string ITEMNAME_RETROFIT_ADD_RELIC_ITEM_SET = "special_retrofit_add_relic_item_set";
		
		public const string ITEMNAME_BATTLEPET_SKILL_UPGRADE_RESULT = "battlepet_skill_upgrade";
		
		public const string ITEMNAME_ACTIVATE_MISSION = "special_activateMission";
		
		public const string ITEMNAME_PERFORM_ITEM_FUSION = "special_performItemFusion";
		
		public const string ITEMNAME_GUILD_RAID_ENERGY = "guildRaidEnergy";
		
		public const string ITEMNAME_PET_RAID_ENERGY = "petRaidEnergy";
		
		public const string ITEMNAME_RETROFIT_CHANGE_RELIC_ITEM_SET = "special_retrofit_change_relic_item_set";
		
		public const string ITEMNAME_RETROFIT_ADD_EPIC = "special_retrofit_add_epic";
		
		public const string ITEMNAME_PERFORM_EVOLUTION = "special_performEvolution";
		
		public const string ITEMNAME_SCROLL_PRODUCTION_SPEED_UP = "scroll_production_speed_up";
		
		public const string ITEMNAME_DYNAMIC_LOGIC_ITEM_PREFIX = "dynamic_logicItem_";
		
		/// <summary>
		/// Ends in an underscore, and no other constant in this class starts with it.
		/// </summary>
		public const string ITEMNAME_BATTLEPET_FUSION_RESOURCE_PREFIX = "battlepet_fusion_resource_";
		
		public const string ITEMNAME_RETROFIT_CHANGE_MYTHIC = "special_retrofit_change_mythic";
		
		public const string ITEMNAME_PLATINUM = "platinum";
		
		public const string ITEMNAME_RETROFIT_ADD_LEGENDARY_ITEM_SET = "special_retrofit_add_legendary_item_set";
		
		public const string ITEMNAME_RETROFIT_CHANGE_GOOD = "special_retrofit_change_good";
		
		/// <summary>
		/// The capital U in UnlockedAvatar, unlike the lower-case special_unlock names, matters for
		/// any case-sensitive comparison.
		/// </summary>
		public const string ITEMNAME_UNLOCKED_AVATAR_PREFIX = "special_UnlockedAvatar_";
		
		public const string ITEMNAME_RETROFIT_CHANGE_ARTIFACT = "special_retrofit_change_artifact";
		
		public const string ITEMNAME_REMOVE_JEWEL_EPIC_ITEM_SET = "special_remove_jewel_epic_item_set";
		
		public const string ITEMNAME_UNLOCK_VANITY_SKIN_PREFIX = "special_unlockVanitySkin_";
		
		public const string ITEMNAME_ADVANCE_TO_LEVEL = "special_advanceToLevel";
		
		public const string ITEMNAME_PROMOTION_WIZARD = "special_class_promotion_wizard";
		
		public const string ITEMNAME_IDENTIFY_ITEM_PREFIX = "special_identifyItem_";
		
		public const string ITEMNAME_WING_SKIN_XP = "wing_skin_xp";
		
		public const string ITEMNAME_CROWN = "crown";
		
		public const string ITEMNAME_EVOLUTION_GOOD = "special_evolution_good";
		
		public const string ITEMNAME_CHEST_SUPERIOR = "special_chestSuperior";
		
		public const string ITEMNAME_PERFORM_RETROFIT_CHANGE = "special_performRetrofitChange";
		
		/// <summary>
		/// Starts with both ITEM_OFFER_NAME_BATTLEPET_SKILL_UPGRADE_PREFIX from the offer-name
		/// class and ITEMNAME_BATTLEPET_SKILL_UPGRADE_RESULT, so StartsWith tests on either also
		/// match this resource name.
		/// </summary>
		public const string ITEMNAME_BATTLEPET_SKILL_UPGRADE_RESOURCE = "battlepet_skill_upgrade_resource";
		
		public const string ITEMNAME_RETROFIT_CHANGE_GOOD_ITEM_SET = "special_retrofit_change_good_item_set";
		
		public const string ITEMNAME_RETROFIT_ADD_MYTHIC = "special_retrofit_add_mythic";
		
		public const string ITEMNAME_UNLOCK_GUILD_CREATE = "special_unlockGuildCreate";
		
		public const string ITEMNAME_BUILDING_PRODUCTION = "building_production";
		
		public const string ITEMNAME_RANDOM_ITEM_NORMALEQUIPMENT = "special_randomItem_normalEquipment";
		
		/// <summary>
		/// building_upgrade_speed_up begins with this value, so a StartsWith test on
		/// building_upgrade matches both names, while equality keeps them apart.
		/// </summary>
		public const string ITEMNAME_BUILDING_UPGRADE = "building_upgrade";

	}
}
