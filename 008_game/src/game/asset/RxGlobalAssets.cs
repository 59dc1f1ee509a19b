/*
 * Holds shared handles to the game's CSV data tables and one XML asset as public static fields,
 * grouped by feature: general game data, PvP, wings, class promotion and localization. Nothing
 * here loads or assigns them, so each field stays null until other code stores an asset in it, and
 * any code can read or replace it. Because the fields are static, every part of the program sees
 * the same asset object, and a replaced field changes what all later readers get.
 */
using engine.asset;

namespace game.asset
{
	public class RxGlobalAssets : _root.Object
	{
		// csv
		public static RxAssetCSV s_abilitiesCSV;
		/// <summary>
		/// Like every field here it defaults to null, so readers must not assume a table exists
		/// before whatever loads the data has run.
		/// </summary>
		public static RxAssetCSV s_abilitySetCSV;
		public static RxAssetCSV s_abilitySwitchCSV;
		public static RxAssetCSV s_tournamentconfigCSV;
		public static RxAssetCSV s_leaderboardRewardsCSV;
		public static RxAssetCSV s_leaderboardTypesCSV;
		public static RxAssetCSV s_characterCSV;
		public static RxAssetCSV s_cinematicsCSV;
		public static RxAssetCSV s_craftingRecipesCSV;
		public static RxAssetCSV s_debugloadoutsCSV;
		public static RxAssetCSV s_experienceCSV;
		public static RxAssetCSV s_guildExperienceCSV;
		public static RxAssetCSV s_guildIconsCSV;
		public static RxAssetCSV s_hintsCSV;
		public static RxAssetCSV s_itemCSV;
		public static RxAssetCSV s_itemAttributesCSV;
		public static RxAssetCSV s_socketAttributesCSV;
		public static RxAssetCSV s_socketPropertiesCSV;
		public static RxAssetCSV s_enhancementPropertiesCSV;
		public static RxAssetCSV s_itemQualityCSV;
		public static RxAssetCSV s_itemSetsCSV;
		public static RxAssetCSV s_levelsCSV;
		public static RxAssetCSV s_levelScoringCSV;
		public static RxAssetCSV s_missionCSV;
		public static RxAssetCSV s_missionScheduleCSV;
		public static RxAssetCSV s_questCSV;
		public static RxAssetCSV s_questTextCSV;
		public static RxAssetCSV s_showPanelTimesCSV;
		public static RxAssetCSV s_hudToastersCSV;
		public static RxAssetCSV s_skillsCSV;
		public static RxAssetCSV s_spawnerCSV;
		public static RxAssetCSV s_statsInfoCSV;
		public static RxAssetCSV s_storeAislesCSV;
		public static RxAssetCSV s_storeCategoriesCSV;
		public static RxAssetCSV s_testGroupsCSV;
		public static RxAssetCSV s_tutorialsCSV;
		public static RxAssetCSV s_vendorsCSV;
		public static RxAssetCSV s_dungeonCSV;
		public static RxAssetCSV s_chestsCSV;
		public static RxAssetCSV s_offlineProgressionCSV;
		public static RxAssetCSV s_localesCSV;
		public static RxAssetCSV s_inventoryFiltersCSV;
		public static RxAssetCSV s_inventorySortsCSV;
		public static RxAssetCSV s_inventoryPageConfigCSV;
		public static RxAssetCSV s_localNotificationsCSV;
		public static RxAssetCSV s_dailyLoginBonusCSV;
		public static RxAssetCSV s_dailyrewardsCSV;
		public static RxAssetCSV s_arenaconfigurationCSV;
		public static RxAssetCSV s_battlePetBuildingsCSV;
		public static RxAssetCSV s_battlePetBuildingStatsCSV;
		public static RxAssetCSV s_battlePetsCSV;
		public static RxAssetCSV s_battlePetsSkillsCSV;
		public static RxAssetCSV s_battlePetsGroupsCSV;
		public static RxAssetCSV s_skillRunesCSV;
		public static RxAssetCSV s_pvpSkillRunesCSV;
		public static RxAssetCSV s_skillRuneProgressCSV;
		public static RxAssetCSV s_scrollLibraryCSV;

		// pvp
		public static RxAssetCSV s_resourceCostsCSV;
		public static RxAssetCSV s_raidCostsCSV;
		public static RxAssetCSV s_refineryCSV;
		public static RxAssetCSV s_pvpabilitiesCSV;
		public static RxAssetCSV s_pvpstatmodifiersCSV;
		public static RxAssetCSV s_guildContributionLevelsCSV;
		public static RxAssetCSV s_guildSkillsCSV;

		// wings
		public static RxAssetCSV s_wingsCSV;
		public static RxAssetCSV s_wingMilestonesCSV;
		public static RxAssetCSV s_wingSkinsCSV;
		public static RxAssetCSV s_wingStatsCSV;

		// class promotion
		public static RxAssetCSV s_classPromotionCostCSV;
		public static RxAssetCSV s_classPromotionLevelsCSV;
		public static RxAssetCSV s_classTitlesCSV;

		// localize
		public static RxAssetCSV s_fontSmoothingCSV;
		public static RxAssetCSV s_fontTypesCSV;
		public static RxAssetCSV s_bitmapFontsCSV;
		public static RxAssetCSV s_fontSizeMapCSV;

		// xml
		public static RxAssetXML s_playbackXML;

		/// <summary>
		/// Instances carry no state; every member is static.
		/// </summary>
		public RxGlobalAssets()
		{
		}
	}
}
