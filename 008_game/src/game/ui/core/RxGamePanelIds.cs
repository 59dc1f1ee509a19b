/*
 * Gives string identifiers to the game's panels and views. Because the fields are const, their
 * values are copied into the code that uses them when that code is compiled, so an edited value
 * only takes effect in code rebuilt afterwards. Each value in the class is distinct. String
 * comparison is case-sensitive, so the exact spelling of a value identifies a panel, not the
 * constant's name.
 */
using PlayScript;
using _root;

namespace game.ui.core
{
	public class RxGamePanelIds : _root.Object
	{
		public RxGamePanelIds():base()
		{
		}
		
		
		/// <summary>
		/// Values mix camelCase and snake_case, such as skillsDetail beside refer_a_friend, so keep
		/// the existing spelling when adding or matching an id.
		/// </summary>
		public const string PANEL_INVENTORY = "inventory";
		public const string PANEL_SKILLS = "skills";
		public const string PANEL_SKILLS_DETAIL = "skillsDetail";
		public const string PANEL_MAP = "map";
		public const string PANEL_MAP_INFO = "mapInfo";
		public const string PANEL_TAVERN = "tavern";
		public const string PANEL_GUILD = "guild";
		public const string PANEL_GUILD_CREATE = "guildCreate";
		public const string PANEL_GUILD_INSPECTOR = "guildInspector";
		public const string PANEL_GUILD_EDIT_EMBLEM = "guildEditEmblem";
		public const string PANEL_GUILD_INVITE_FRIENDS = "guildInviteFriends";
		public const string PANEL_GUILD_CONTRIBUTE = "guildContribute";
		public const string PANEL_GUILD_SKILLS = "guildSkills";
		/// <summary>
		/// guildRaid is the start of guildRaid_faq and guildRaidRewards, so only a whole-string
		/// match tells these three apart.
		/// </summary>
		public const string PANEL_GUILD_RAID = "guildRaid";
		/// <summary>
		/// This value joins with an underscore and a lower-case faq, unlike pvpFAQ or wingsFAQ.
		/// </summary>
		public const string PANEL_GUILD_RAID_FAQ = "guildRaid_faq";
		public const string PANEL_GUILD_RAID_REWARDS = "guildRaidRewards";
		public const string PANEL_BOUNTY = "bounty";
		public const string PANEL_ACHIEVEMENTS = "achievements";
		public const string PANEL_REFER_A_FRIEND = "refer_a_friend";
		public const string PANEL_REFER_A_FRIEND_FAQ = "refer_a_friend_faq";
		public const string PANEL_DUNGEON = "dungeon";
		public const string PANEL_ARENA = "arena";
		public const string PANEL_ARENA_CHEST_DIALOG = "arenaChestDialog";
		public const string PANEL_ARENA_MATCH_READY = "arenaMatchReady";
		public const string PANEL_ARENA_REWARD = "arenaReward";
		public const string PANEL_PVP_MAIN = "pvp_main";
		public const string PANEL_PVP_MATCH_READY = "pvpMatchReady";
		/// <summary>
		/// This value uses an upper-case FAQ, so pvpfaq would not match it.
		/// </summary>
		public const string PANEL_PVP_FAQ = "pvpFAQ";
		public const string PANEL_PVP_REWARD = "pvpReward";
		public const string PANEL_OFFLINE_PROGRESSION = "offline_progression";
		public const string PANEL_OFFLINEQUESTREWARD = "offline_quest_reward";
		public const string PANEL_OFFLINE_PROGRESSION_LEVEL_UP = "offline_progression_level_up";
		public const string PANEL_CHAMPION_TOURNAMENT = "champion_tournament";
		public const string PANEL_EVENT_CHAMPIONS = "event_champions";
		public const string PANEL_COMBINED_LEADERBOARD = "combinedLeaderboard";
		public const string PANEL_SIMPLE_LEADERBOARD = "simpleLeaderboard";
		public const string PANEL_GUILD_LEADERBOARD = "guildLeaderboard";
		public const string PANEL_LOCKBOX = "lockbox";
		public const string PANEL_REVIVE = "revive";
		public const string PANEL_REVIVE_CONFIRMATION = "reviveConfirmation";
		public const string PANEL_SHOP = "shop";
		public const string PANEL_OPTIONS = "options";
		public const string PANEL_FRIENDS = "friends";
		public const string PANEL_INVITE_TO_KR = "inviteToKR";
		/// <summary>
		/// The value add_friends does not follow the constant's name, and code that reads the value
		/// sees add_friends.
		/// </summary>
		public const string PANEL_ADD_FRIEND_BY_SCREEN_NAME = "add_friends";
		public const string PANEL_CHAT = "chat";
		public const string PANEL_LEADERBOARD_FAQ = "leaderboard_faq";
		public const string PANEL_LEADERBOARD_REWARDS = "leaderboard_rewards";
		/// <summary>
		/// These two dialog ids are all lower case, unlike assignActionDialog and the dialogs that
		/// follow.
		/// </summary>
		public const string PANEL_LEVEL_COMPLETE = "levelcompletedialog";
		public const string PANEL_LEVEL_CONTINUE = "levelcontinuedialog";
		public const string PANEL_ASSIGN_ACTION = "assignActionDialog";
		public const string PANEL_MISSION_INFO = "missionInfoDialog";
		public const string PANEL_VENDOR_UNLOCK = "vendorUnlockDialog";
		public const string PANEL_CONVERSATION_DIALOG = "conversationDialog";
		public const string PANEL_MESSAGE_CENTER = "messageCenter";
		public const string PANEL_PLAYER_EVENT_LEADERBOARD = "playerEventLeaderboard";
		public const string PANEL_SOLSTICE_EVENT_FAQ = "solsticeEventFAQ";
		public const string PANEL_BUFF_PANEL = "buffPanel";
		public const string PANEL_UPDATE_AVATAR = "updateAvatar";
		public const string PANEL_RATE_GAME = "rateGame";
		public const string PANEL_FLASH_SALE = "flashSale";
		public const string PANEL_REPORT_BUG = "reportBug";
		public const string PANEL_INSUFFICIENT_CURRENCY_INFO = "insufficientCurrencyInfo";
		public const string PANEL_CLIENT_ERROR = "clientError";
		public const string PANEL_MAINTENANCE = "maintenance";
		public const string PANEL_SERVER_STATUS_MESSAGE="serverStatusMessage";
		public const string PANEL_MOBILE_PAYWALL = "mobilePaywall";
		public const string PANEL_HERO_INSPECTOR = "heroInspector";
		/// <summary>
		/// The value xflTest reverses the word order of the constant's name.
		/// </summary>
		public const string PANEL_TEST_XFL = "xflTest";
		public const string PANEL_LOADING_SCREEN = "loadingScreen";
		public const string PANEL_WELCOME_SCREEN = "welcomeScreen";
		public const string PANEL_DUNGEON_REWARD = "dungeonReward";
		/// <summary>
		/// The purchased chest panel is identified by openChest, not by a value derived from its
		/// name.
		/// </summary>
		public const string PANEL_PURCHASED_CHEST = "openChest";
		public const string PANEL_UNLOCK_CHEST = "unlockChest";
		public const string PANEL_SHARD_SELECT = "shardSelect";
		public const string PANEL_CROSS_PROMO = "crossPromo";
		public const string PANEL_CROSS_PROMO_LINK = "crossPromoLink";
		public const string PANEL_LOCAL_CACHE = "localCache";
		/// <summary>
		/// The daily login bonus ids carry a _panel or _collection suffix in the value.
		/// </summary>
		public const string PANEL_DAILY_LOGIN_BONUS = "daily_login_bonus_panel";
		public const string PANEL_DAILY_LOGIN_BONUS_COLLECTION = "daily_login_bonus_collection";
		public const string PANEL_MOBILE_EQUIPMENT_TOOLTIP_PANEL = "equipmentTooltipPanel";
		public const string PANEL_CHAT_CONTEXTUAL_POPUP = "chat_contextual";
		public const string PANEL_NOTIF_CONTEXTUAL_POPUP = "social_notif_contextual";
		public const string PANEL_BATTLEPETS_SUMMON = "battlepets_summon";
		public const string PANEL_BATTLEPETS_LIST = "battlepets_list";
		public const string PANEL_BATTLEPETS_INFO = "battlepets_info";
		public const string PANEL_BATTLEPETS_HATCH_RESULT = "battlepets_hatch_result";
		/// <summary>
		/// battlepets_raid_panel is the start of battlepets_raid_panel_defense, another pair that
		/// only an exact match tells apart.
		/// </summary>
		public const string PANEL_BATTLEPETS_RAID = "battlepets_raid_panel";
		public const string PANEL_BATTLEPETS_RAID_DEFENSE = "battlepets_raid_panel_defense";
		public const string PANEL_BATTLEPETS_RAID_OFFLINE_RESULTS = "battlepets_raid_offline_result";
		/// <summary>
		/// The BATTLE_PETS constant names are spelled differently from the BATTLEPETS ones above,
		/// but all of their values share the battlepets_ prefix.
		/// </summary>
		public const string PANEL_BATTLE_PETS_RAID_COMPLETE = "battlepets_raid_complete";
		public const string PANEL_BATTLE_PETS_RAID_READY = "battlepets_raid_ready";

		//Citadel Building Panels
		public const string PANEL_BUILDING_ACTOR_MENU = "buildingActorMenu";
		/// <summary>
		/// Building panel values start with building; the scroll library upgrade puts Upgrade
		/// before its subject, unlike the fishery and refinery entries.
		/// </summary>
		public const string PANEL_BUILDING_INFO = "buildingInfoPanel";
		public const string PANEL_BUILDING_UPGRADE = "buildingUpgrade";
		public const string PANEL_BUILDING_SCROLL_PRODUCTION = "buildingScrollProduction";
		public const string PANEL_BUILDING_SCROLL_LIBRARY_UPGRADE = "buildingUpgradeScrollLibrary";
		public const string PANEL_BUILDING_FISHERY_UPGRADE = "buildingFisheryUpgrade";
		public const string PANEL_BUILDING_FISHSTORAGE_INFO = "buildingFishstorageInfo";
		public const string PANEL_BUILDING_FISHSTORAGE_UPGRADE = "buildingFishstorageUpgrade";
		public const string PANEL_BUILDING_SPEEDUP = "buildingSpeedup";
		public const string PANEL_BUILDING_FISHSTORAGE = "buildingFishstorage";
		public const string PANEL_BUILDING_NEW_UPGRADE = "buildingNewUpgrade";
		public const string PANEL_BUILDING_CURRENCY_PRODUCTION = "buildingCurrencyProduction";
		public const string PANEL_BUILDING_REFINERY_PRODUCTION = "buildingRefineryProduction";
		public const string PANEL_BUILDING_REFINERY_UPGRADE = "buildingRefineryUpgrade";

		/// <summary>
		/// Class promotion ids share the classPromo prefix, including the success, failure, calc
		/// and faq variants whose constant names drop CLASS.
		/// </summary>
		public const string PANEL_CLASSPROMO = "classPromo";
		public const string PANEL_PROMOSUCCESS = "classPromoSuccess";
		public const string PANEL_PROMOFAIL = "classPromoFailure";
		public const string PANEL_PROMOCALC = "classPromoCalc";
		public const string PANEL_CLASSPROMO_FAQ = "classPromo_faq";
		public const string PANEL_FB_PUBLISH_PERMISSION_REQUEST = "fb_publish_permission_request";

		/// <summary>
		/// The wings panel value is battlewings, while its FAQ is wingsFAQ.
		/// </summary>
		public const string PANEL_WINGS = "battlewings";
		public const string PANEL_WINGS_FAQ = "wingsFAQ";


		/// <summary>
		/// The VIEW_ ids use the same string form as the panels; the vault view uses stash as its
		/// value.
		/// </summary>
		public const string VIEW_ITEMS = "items";
		public const string VIEW_IDENTIFY = "identify";
		public const string VIEW_VAULT = "stash";
		public const string VIEW_GENERAL_VENDOR = "general";
		public const string VIEW_VANITY_VENDOR = "vanity";
		public const string VIEW_FORGE = "forge";
		public const string VIEW_ENCHANTING = "enchanting";

		public const string PANEL_DEBUG = "debug";

		/// <summary>
		/// The debug constants put Debug at the end of the value or drop it, as in renderGroupDebug
		/// and textSmoothing.
		/// </summary>
		public const string PANEL_DEBUG_RENDER_GROUP = "renderGroupDebug";
		public const string PANEL_DEBUG_TEXT_SMOOTHING = "textSmoothing";
		public const string PANEL_TEXT_DESIGNER = "textdesigner";

	}
}
