/*
 * Builds the client's table from numeric network message ids to message classes in game.messages.
 * The static Register method passes each of 205 id/type pairs to RxNetMessageBase.RegisterMessage,
 * one call per pair. Each id listed here is the same value the class declares as its messageId
 * constant, as 18597 is for RxAbilities_AbilityUseFailed. The ids are written in strictly
 * ascending order, so no id appears twice, and all lie between 4 and 65499. The other members are
 * constants that Register does not read.
 */
using System;
using PlayScript;

using flash.utils;
using game.messages.login;
using game.messages.simulation;
using game.messages.crafting;
using game.messages.inventory;
using game.messages.battlepets;
using game.messages.quest;
using game.messages.petraiding;
using game.messages.inventoryEscrow;
using game.messages.mission;
using game.messages.party;
using game.messages.buildings;
using game.messages.guild;
using game.messages.abilities;
using game.messages.dailyloginbonus;
using game.messages.social;
using game.messages.log;
using game.messages.cheating;
using game.messages.persist;
using game.messages.inAppPurchasing;
using game.messages.statistics;
using game.messages.telemetry;
using game.messages.testgroups;
using game.messages.platform;
using game.messages.specialevents;
using game.messages.store;
using game.messages.notifications;
using game.messages.progression;
using game.messages.playerStats;
using engine.network;


namespace game.messages
{
	/// <summary>
	/// Serves only as a holder: it keeps no fields that change, its constructor does nothing, and
	/// Register is static, so no instance is needed to register the messages.
	/// </summary>
	public class RxRegisterAllMessages : _root.Object
	{
		/*
		******************************************************
		* Constants
		******************************************************
		*/
		
		public const String versionDate        = "2017-08-07 14:21:22";
		/// <summary>
		/// The fingerprint, the version number and the date constant above are fixed at compile
		/// time; Register reads none of them, so editing them leaves the id-to-type table
		/// unchanged.
		/// </summary>
		public const String versionFingerprint = "ac5160e0eb9ff0f821795c1c1b55dd4e";
		public const int    version            = 0;
		                               
		/// <summary>
		/// Two distinct codes, 0 and 1; no member of this class reads either of them.
		/// </summary>
		public const int    MAP_PLAYER = 0;
		public const int    MAP_ITEM   = 1;
		
		/// <summary>
		/// "fixedSize" matches, letter for letter, the name of the public fixedSize constant that
		/// message classes such as RxAbilities_AbilityUseFailed declare and return from
		/// IsFixedSize; renaming that field in the message classes would break the match with this
		/// string.
		/// </summary>
		public const String s_fixedSizeIdentifier  = "fixedSize";
		public const string s_binarySizeIdentifier = "binarySize";

		 
		/*
		******************************************************
		* Constructor
		******************************************************
		*/
		 
		public RxRegisterAllMessages()
		{ 
		} 
		
		/// <summary>
		/// Each statement passes one id and the Type of one message class to
		/// RxNetMessageBase.RegisterMessage, and the method has no branches, so one call performs
		/// all 205 registrations in the written order. Every class is written with its full
		/// namespace, so the calls resolve whatever using directives are present, and types sharing
		/// a short suffix in different namespaces stay apart.
		/// </summary>
		public static void Register()
		{
			// Ids are not grouped by feature: these two login messages take the lowest ids, 4 and
			// 5, while the third login type sits at 15669. To find a feature's messages, search by
			// namespace rather than by a range of ids.
			RxNetMessageBase.RegisterMessage ( 4,     typeof(game.messages.login.RxLogin_ConnectStatusMessage) );
			RxNetMessageBase.RegisterMessage ( 5,     typeof(game.messages.login.RxLogin_HangUpMessage) );
			// Ids are sparse: after 10 the next one registered is 759, and no id between them is
			// given a type here. Entries are sorted by id, not by namespace, which is why
			// simulation, crafting and inventory lines interleave.
			RxNetMessageBase.RegisterMessage ( 10,  typeof(game.messages.simulation.RxSimulation_QueueStopInfiniteOverrideSound) );
			RxNetMessageBase.RegisterMessage ( 759,  typeof(game.messages.simulation.RxSimulation_PlayerImmunityTimerMessage) );
			RxNetMessageBase.RegisterMessage ( 1111,  typeof(game.messages.crafting.RxCrafting_PurchaseEvoMaterialResponse) );
			RxNetMessageBase.RegisterMessage ( 1766,  typeof(game.messages.simulation.RxSimulation_QueueBasicAbilityOverride) );
			RxNetMessageBase.RegisterMessage ( 2163,  typeof(game.messages.inventory.RxInventory_LootTableResponse) );
			// Battle-pet responses are spread across the table at 2261, 4130, 5592, 8314, 8904,
			// 22419, 32898, 34676, 35844, 55157 and 62401. The several deficit-resource responses
			// each have their own id and class, so adding another one needs a new id that is not
			// already in this list.
			RxNetMessageBase.RegisterMessage ( 2261,  typeof(game.messages.battlepets.RxBattlePets_PetEvolutionDeficitResourcesOfferResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 3136,  typeof(game.messages.quest.RxQuest_MapInitialized) );
			RxNetMessageBase.RegisterMessage ( 3279,  typeof(game.messages.simulation.RxSimulation_PlayerJoinedMessage) );
			RxNetMessageBase.RegisterMessage ( 3742,  typeof(game.messages.petraiding.RxPetRaiding_OfflineRaidResults) );
			RxNetMessageBase.RegisterMessage ( 4053,  typeof(game.messages.simulation.RxSimulation_AbilityUpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 4130,  typeof(game.messages.battlepets.RxBattlePets_PetUpgradeSkillResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 4207,  typeof(game.messages.inventoryEscrow.RxInventoryEscrow_SlotStatus) );
			// The class prefix does not always match the namespace: RxPvP_, RxTournament_,
			// RxArena_, RxAchievement_ and RxOfflineProgression_ types are declared in
			// game.messages.mission, as the full names in this table show. The PvP rank update
			// uses 4461 and the arena rank update 49066, so the two are different types with
			// unrelated ids.
			RxNetMessageBase.RegisterMessage ( 4461,  typeof(game.messages.mission.RxPvP_LastPvPRankUpdate) );
			RxNetMessageBase.RegisterMessage ( 4595,  typeof(game.messages.party.RxParty_RecentPlayers) );
			RxNetMessageBase.RegisterMessage ( 4826,  typeof(game.messages.mission.RxTournament_TurnInUpdate) );
			RxNetMessageBase.RegisterMessage ( 5117,  typeof(game.messages.simulation.RxSimulation_TitleRequestMessage) );
			RxNetMessageBase.RegisterMessage ( 5298,  typeof(game.messages.simulation.RxSimulation_ChangeMapMessage) );
			RxNetMessageBase.RegisterMessage ( 5592,  typeof(game.messages.battlepets.RxBattlePets_PetSummonResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 5599,  typeof(game.messages.party.RxParty_ServerVoteRequest) );
			RxNetMessageBase.RegisterMessage ( 5975,  typeof(game.messages.simulation.RxSimulation_PlayerPaidReviveFailureResponse) );
			RxNetMessageBase.RegisterMessage ( 6028,  typeof(game.messages.mission.RxMission_SlotStateUpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 6387,  typeof(game.messages.inventory.RxInventory_ItemDescriptionUpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 6679,  typeof(game.messages.buildings.RxBuildings_StartBuildingUpgradeResponse) );
			// Guild messages span ids from 6758 to 63893. Two pairs have near-identical names but
			// are separate types with separate ids: RxGuild_InfoResponse at 38497 and
			// RxGuild_GuildInfoResponse at 50647, and RxGuild_GuildMembersResponse at 39816 and
			// RxGuild_MembersResponse at 62791. Check which one is meant before editing either
			// line.
			RxNetMessageBase.RegisterMessage ( 6758,  typeof(game.messages.guild.RxGuild_MembershipChange) );
			RxNetMessageBase.RegisterMessage ( 6898,  typeof(game.messages.mission.RxPvP_StartMatch) );
			RxNetMessageBase.RegisterMessage ( 7135,  typeof(game.messages.simulation.RxSimulation_PlayerWingsStateMessage) );
			RxNetMessageBase.RegisterMessage ( 7418,  typeof(game.messages.abilities.RxAbilities_BuyNextGuildSkillRankResponse) );
			// RxArena_ReadyTimeSync (7541) and RxPvP_ReadyTimeSync (12420) share a suffix but are
			// different classes; only the full name tells them apart, so copying a line and
			// changing just the suffix could register the wrong type.
			RxNetMessageBase.RegisterMessage ( 7541,  typeof(game.messages.mission.RxArena_ReadyTimeSync) );
			RxNetMessageBase.RegisterMessage ( 7544,  typeof(game.messages.petraiding.RxPetRaiding_MatchMessage) );
			RxNetMessageBase.RegisterMessage ( 8314,  typeof(game.messages.battlepets.RxBattlePets_PurchaseDeficitResourcesThenEvolveResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 8904,  typeof(game.messages.battlepets.RxBattlePets_PetFusionResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 9218,  typeof(game.messages.mission.RxMission_BountiesGranted) );
			RxNetMessageBase.RegisterMessage ( 9232,  typeof(game.messages.simulation.RxSimulation_PlayerContinueDataMessage) );
			RxNetMessageBase.RegisterMessage ( 10143,  typeof(game.messages.buildings.RxBuildings_RequestScrollProductionSpeedUpResponse) );
			RxNetMessageBase.RegisterMessage ( 10274,  typeof(game.messages.inventory.RxInventory_IdentifyAllResult) );
			RxNetMessageBase.RegisterMessage ( 10282,  typeof(game.messages.inventory.RxInventory_OpenChestResponse) );
			RxNetMessageBase.RegisterMessage ( 11180,  typeof(game.messages.mission.RxArena_EnergyRegenUpdate) );
			RxNetMessageBase.RegisterMessage ( 11418,  typeof(game.messages.party.RxParty_PlayerLeft) );
			// RxGuild_RaidEnergyUpdate (11798) and RxPetRaiding_RaidEnergyUpdate (12004) are two
			// classes with the same short name in different namespaces. The energy regen updates
			// for arena, tournament and PvP likewise each have their own id: 11180, 23806 and
			// 31327.
			RxNetMessageBase.RegisterMessage ( 11798,  typeof(game.messages.guild.RxGuild_RaidEnergyUpdate) );
			RxNetMessageBase.RegisterMessage ( 12004,  typeof(game.messages.petraiding.RxPetRaiding_RaidEnergyUpdate) );
			RxNetMessageBase.RegisterMessage ( 12096,  typeof(game.messages.inventory.RxInventory_OpenLockboxResponse) );
			RxNetMessageBase.RegisterMessage ( 12420,  typeof(game.messages.mission.RxPvP_ReadyTimeSync) );
			// game.messages.gamedata has no using directive at the top, but the full name is
			// written out, so that does not matter for this call; the same namespace is used again
			// for id 51740.
			RxNetMessageBase.RegisterMessage ( 13376,  typeof(game.messages.gamedata.RxGameData_ServerTuningVariables) );
			RxNetMessageBase.RegisterMessage ( 13988,  typeof(game.messages.simulation.RxSimulation_ActivatePortalMessage) );
			RxNetMessageBase.RegisterMessage ( 15669,  typeof(game.messages.login.RxLogin_LoginStatusMessage) );
			RxNetMessageBase.RegisterMessage ( 15823,  typeof(game.messages.guild.RxGuild_RaidRewardData) );
			RxNetMessageBase.RegisterMessage ( 16588,  typeof(game.messages.simulation.RxSimulation_EquipmentAbilityMessage) );
			RxNetMessageBase.RegisterMessage ( 16952,  typeof(game.messages.buildings.RxBuildings_RequestProductionInstantResponse) );
			RxNetMessageBase.RegisterMessage ( 16996,  typeof(game.messages.dailyloginbonus.RxDailyLoginBonus_RecordStateMessage) );
			RxNetMessageBase.RegisterMessage ( 17265,  typeof(game.messages.buildings.RxBuildings_RequestProductionResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 17450,  typeof(game.messages.social.RxSocial_ReferralCreatedMessage) );
			// A loot-table row gets its own id, 17684, separate from the loot-table response at
			// 2163, so both are registered as message types of their own.
			RxNetMessageBase.RegisterMessage ( 17684,  typeof(game.messages.inventory.RxInventory_LootTableRow) );
			RxNetMessageBase.RegisterMessage ( 18301,  typeof(game.messages.log.RxLog_Message) );
			RxNetMessageBase.RegisterMessage ( 18385,  typeof(game.messages.buildings.RxBuildings_RequestRefineryProductionSpeedUpResponse) );
			// 18597 is the value RxAbilities_AbilityUseFailed declares as messageId and returns
			// from GetId. The number here and that constant must be changed together, or this
			// table and the class would name different ids for the same type.
			RxNetMessageBase.RegisterMessage ( 18597,  typeof(game.messages.abilities.RxAbilities_AbilityUseFailed) );
			RxNetMessageBase.RegisterMessage ( 18727,  typeof(game.messages.simulation.RxSimulation_QueueStopInfiniteVFX) );
			RxNetMessageBase.RegisterMessage ( 19000,  typeof(game.messages.cheating.RxCheating_Response) );
			RxNetMessageBase.RegisterMessage ( 19335,  typeof(game.messages.persist.RxPersist_ShowPanelTimes) );
			RxNetMessageBase.RegisterMessage ( 19347,  typeof(game.messages.social.RxSocial_FriendsReferredUpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 19395,  typeof(game.messages.simulation.RxSimulation_ServerStatus) );
			RxNetMessageBase.RegisterMessage ( 19469,  typeof(game.messages.simulation.RxSimulation_CurrencyUpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 21344,  typeof(game.messages.simulation.RxSimulation_PlayerClassStatus) );
			RxNetMessageBase.RegisterMessage ( 21468,  typeof(game.messages.simulation.RxSimulation_LifetimeUpdateMessage) );
			// In-app purchasing has three types far apart, at 21910, 25675 and 65499; the
			// transaction message at 65499 is the last entry in the whole table.
			RxNetMessageBase.RegisterMessage ( 21910,  typeof(game.messages.inAppPurchasing.RxInAppPurchasing_CashBundlePurchaseResponse) );
			RxNetMessageBase.RegisterMessage ( 21951,  typeof(game.messages.party.RxParty_GotInvite) );
			RxNetMessageBase.RegisterMessage ( 21980,  typeof(game.messages.simulation.RxSimulation_CreateActorMessage) );
			RxNetMessageBase.RegisterMessage ( 22419,  typeof(game.messages.battlepets.RxBattlePets_PetUpgradeSkillDeficitResourcesOfferResponseMessage) );
			// Each HeroAwarded type has its own id and class: guild score 22810, event score
			// 24939, tournament score 25642, guild activity score 51049 and XP 56148.
			RxNetMessageBase.RegisterMessage ( 22810,  typeof(game.messages.simulation.RxSimulation_HeroAwardedGuildScore) );
			RxNetMessageBase.RegisterMessage ( 22840,  typeof(game.messages.quest.RxQuest_LevelComplete) );
			RxNetMessageBase.RegisterMessage ( 23275,  typeof(game.messages.simulation.RxSimulation_ArenaScoreMessage) );
			RxNetMessageBase.RegisterMessage ( 23583,  typeof(game.messages.simulation.RxSimulation_ReturnBonusStatus) );
			RxNetMessageBase.RegisterMessage ( 23733,  typeof(game.messages.guild.RxGuild_CreateResponse) );
			RxNetMessageBase.RegisterMessage ( 23744,  typeof(game.messages.simulation.RxSimulation_SendDebugInfo) );
			RxNetMessageBase.RegisterMessage ( 23806,  typeof(game.messages.mission.RxTournament_EnergyRegenUpdate) );
			RxNetMessageBase.RegisterMessage ( 23833,  typeof(game.messages.simulation.RxSimulation_ActorStateMessage) );
			RxNetMessageBase.RegisterMessage ( 23909,  typeof(game.messages.statistics.RxStatistics_PlayerStatisticsUpdate) );
			// Inventory types are registered at 2163, 6387, 10274, 10282, 12096, 17684, 23993,
			// 26894 and 59420; this update message is one id among them, not the start of a block.
			RxNetMessageBase.RegisterMessage ( 23993,  typeof(game.messages.inventory.RxInventory_InventoryUpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 24077,  typeof(game.messages.testgroups.RxTestGroups_PlayerRecordMessage) );
			RxNetMessageBase.RegisterMessage ( 24939,  typeof(game.messages.simulation.RxSimulation_HeroAwardedEventScore) );
			RxNetMessageBase.RegisterMessage ( 25224,  typeof(game.messages.simulation.RxSimulation_MapSelectedResponse) );
			RxNetMessageBase.RegisterMessage ( 25426,  typeof(game.messages.buildings.RxBuildings_RequestProductionSpeedUpResponse) );
			RxNetMessageBase.RegisterMessage ( 25600,  typeof(game.messages.simulation.RxSimulation_PlayerVanitySkinStatus) );
			RxNetMessageBase.RegisterMessage ( 25642,  typeof(game.messages.simulation.RxSimulation_HeroAwardedTournamentScore) );
			RxNetMessageBase.RegisterMessage ( 25675,  typeof(game.messages.inAppPurchasing.RxInAppPurchasing_AvailableCashBundles) );
			RxNetMessageBase.RegisterMessage ( 25711,  typeof(game.messages.buildings.RxBuildings_RequestProductionCooldownBypassResponse) );
			RxNetMessageBase.RegisterMessage ( 26731,  typeof(game.messages.guild.RxGuild_InviteError) );
			RxNetMessageBase.RegisterMessage ( 26891,  typeof(game.messages.telemetry.RxTelemetry_GameSessionStartedMessage) );
			RxNetMessageBase.RegisterMessage ( 26894,  typeof(game.messages.inventory.RxInventory_ItemPreviewResponse) );
			RxNetMessageBase.RegisterMessage ( 27248,  typeof(game.messages.specialevents.RxSpecialEvents_UpdateClientLeaderboardData) );
			// Store types sit at 27826, 45703 and 61053, with no other store ids between them.
			RxNetMessageBase.RegisterMessage ( 27826,  typeof(game.messages.store.RxStore_StoreUpdateCompleteMessage) );
			RxNetMessageBase.RegisterMessage ( 28048,  typeof(game.messages.mission.RxMission_CompletedMissionsUpdate) );
			RxNetMessageBase.RegisterMessage ( 28813,  typeof(game.messages.guild.RxGuild_FlagChange) );
			RxNetMessageBase.RegisterMessage ( 28970,  typeof(game.messages.progression.RxProgression_NextServer) );
			RxNetMessageBase.RegisterMessage ( 29190,  typeof(game.messages.notifications.RxNotifications_LocalNotificationUpdate) );
			RxNetMessageBase.RegisterMessage ( 30138,  typeof(game.messages.dailyloginbonus.RxDailyLoginBonus_CollectFailure) );
			RxNetMessageBase.RegisterMessage ( 30449,  typeof(game.messages.crafting.RxCrafting_CraftRecipeResponse) );
			RxNetMessageBase.RegisterMessage ( 31061,  typeof(game.messages.guild.RxGuild_NumGuildsJoined) );
			RxNetMessageBase.RegisterMessage ( 31327,  typeof(game.messages.mission.RxPvP_EnergyRegenUpdate) );
			// Pet raiding types are registered at 3742, 7544, 12004, 32537 and 36386, interleaved
			// with unrelated namespaces.
			RxNetMessageBase.RegisterMessage ( 32537,  typeof(game.messages.petraiding.RxPetRaiding_PetAssignmentsMessage) );
			RxNetMessageBase.RegisterMessage ( 32617,  typeof(game.messages.simulation.RxSimulation_JoinResponse) );
			RxNetMessageBase.RegisterMessage ( 32887,  typeof(game.messages.platform.RxPlatform_TimedBonusStateMessage) );
			RxNetMessageBase.RegisterMessage ( 32898,  typeof(game.messages.battlepets.RxBattlePets_PurchaseTimeDeficitResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 33369,  typeof(game.messages.buildings.RxBuildings_BuildingUpgradeSpeedUpWithOfferResponse) );
			RxNetMessageBase.RegisterMessage ( 34379,  typeof(game.messages.statistics.RxStatistics_LevelScoringResults) );
			RxNetMessageBase.RegisterMessage ( 34676,  typeof(game.messages.battlepets.RxBattlePets_PurchaseDeficitResourcesResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 34869,  typeof(game.messages.buildings.RxBuildings_BuildingStateMessage) );
			RxNetMessageBase.RegisterMessage ( 35448,  typeof(game.messages.simulation.RxSimulation_BuyNextPromotionResponse) );
			RxNetMessageBase.RegisterMessage ( 35844,  typeof(game.messages.battlepets.RxBattlePets_PurchaseDeficitResourcesThenUpgradeSkillResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 35904,  typeof(game.messages.simulation.RxSimulation_PlayerAvatarStatus) );
			RxNetMessageBase.RegisterMessage ( 36161,  typeof(game.messages.simulation.RxSimulation_Pong) );
			RxNetMessageBase.RegisterMessage ( 36386,  typeof(game.messages.petraiding.RxPetRaiding_RaidTimestampUpdate) );
			RxNetMessageBase.RegisterMessage ( 36454,  typeof(game.messages.platform.RxPlatform_SocialAONotification) );
			// Ability types are registered at 7418, 18597, 36680 and 58974; each class's own
			// messageId constant is expected to hold the number it is given here.
			RxNetMessageBase.RegisterMessage ( 36680,  typeof(game.messages.abilities.RxAbilities_CooldownStateMessage) );
			RxNetMessageBase.RegisterMessage ( 37160,  typeof(game.messages.mission.RxMission_GetRewardResponse) );
			RxNetMessageBase.RegisterMessage ( 37242,  typeof(game.messages.guild.RxGuild_GradeChange) );
			RxNetMessageBase.RegisterMessage ( 37553,  typeof(game.messages.simulation.RxSimulation_ActorHealthUpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 37834,  typeof(game.messages.simulation.RxSimulation_QueueDamageOnTarget) );
			RxNetMessageBase.RegisterMessage ( 37914,  typeof(game.messages.simulation.RxSimulation_PurchaseInteractFailed) );
			RxNetMessageBase.RegisterMessage ( 38281,  typeof(game.messages.guild.RxGuild_ContributionResponse) );
			RxNetMessageBase.RegisterMessage ( 38497,  typeof(game.messages.guild.RxGuild_InfoResponse) );
			RxNetMessageBase.RegisterMessage ( 38975,  typeof(game.messages.guild.RxGuild_Levelup) );
			RxNetMessageBase.RegisterMessage ( 38989,  typeof(game.messages.progression.RxProgression_TotalTimeTriggerEvent) );
			RxNetMessageBase.RegisterMessage ( 39156,  typeof(game.messages.party.RxParty_PlayerJoined) );
			RxNetMessageBase.RegisterMessage ( 39246,  typeof(game.messages.progression.RxProgression_TutorialGrantResponse) );
			RxNetMessageBase.RegisterMessage ( 39780,  typeof(game.messages.platform.RxPlatform_PlayerAvatarUpdated) ); 
			RxNetMessageBase.RegisterMessage ( 39816,  typeof(game.messages.guild.RxGuild_GuildMembersResponse) );
			RxNetMessageBase.RegisterMessage ( 40367,  typeof(game.messages.simulation.RxSimulation_QueueHealOnTarget) );
			RxNetMessageBase.RegisterMessage ( 40586,  typeof(game.messages.party.RxParty_AcceptInviteFailed) );
			// The RxOfflineProgression_ and RxAchievement_ types are also declared in
			// game.messages.mission; their namespace is mission, not one named after their prefix.
			RxNetMessageBase.RegisterMessage ( 40786,  typeof(game.messages.mission.RxOfflineProgression_ApprenticeLevelUp) );
			RxNetMessageBase.RegisterMessage ( 41092,  typeof(game.messages.mission.RxAchievement_ProgressUpdate) );
			RxNetMessageBase.RegisterMessage ( 41156,  typeof(game.messages.social.RxSocial_GetAccountsByScreenNameResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 41875,  typeof(game.messages.guild.RxGuild_RaidRewardsMessage) );
			RxNetMessageBase.RegisterMessage ( 41894,  typeof(game.messages.simulation.RxSimulation_PlayerConnectionStatus) );
			RxNetMessageBase.RegisterMessage ( 42897,  typeof(game.messages.simulation.RxSimulation_PlayerWingStatus) );
			RxNetMessageBase.RegisterMessage ( 43136,  typeof(game.messages.mission.RxMission_OperationResult) );
			RxNetMessageBase.RegisterMessage ( 44753,  typeof(game.messages.simulation.RxSimulation_PlayerLevelLootInformation) );
			RxNetMessageBase.RegisterMessage ( 44963,  typeof(game.messages.social.RxSocial_InboxUpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 45153,  typeof(game.messages.simulation.RxSimulation_ReturnBonusResult) );
			RxNetMessageBase.RegisterMessage ( 45411,  typeof(game.messages.inventoryEscrow.RxInventoryEscrow_OperationResult) );
			RxNetMessageBase.RegisterMessage ( 45703,  typeof(game.messages.store.RxStore_PurchaseResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 45711,  typeof(game.messages.mission.RxOfflineProgression_QuestState) );
			RxNetMessageBase.RegisterMessage ( 47145,  typeof(game.messages.buildings.RxBuildings_BuildingUpdatedMessage) );
			// Quest types take 3136, 22840, 47676 and 54057.
			RxNetMessageBase.RegisterMessage ( 47676,  typeof(game.messages.quest.RxQuest_QuestStateChanged) );
			RxNetMessageBase.RegisterMessage ( 48232,  typeof(game.messages.simulation.RxSimulation_PlayerLeftMessage) );
			RxNetMessageBase.RegisterMessage ( 48283,  typeof(game.messages.simulation.RxSimulation_PlayerAdditionalSkillLevelUpMessage) );
			RxNetMessageBase.RegisterMessage ( 48770,  typeof(game.messages.simulation.RxSimulation_PlayerReviveDataMessage) );
			RxNetMessageBase.RegisterMessage ( 49066,  typeof(game.messages.mission.RxArena_LastArenaRankUpdate) );
			RxNetMessageBase.RegisterMessage ( 49404,  typeof(game.messages.simulation.RxSimulation_QueueSequenceOnTargets) );
			RxNetMessageBase.RegisterMessage ( 49573,  typeof(game.messages.simulation.RxSimulation_ActorCounterUpdate) );
			RxNetMessageBase.RegisterMessage ( 49601,  typeof(game.messages.buildings.RxBuildings_RequestRefineryProductionResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 49813,  typeof(game.messages.guild.RxGuild_InviteInfoResponse) );
			RxNetMessageBase.RegisterMessage ( 50148,  typeof(game.messages.simulation.RxSimulation_ActorTargetableUpdate) );
			RxNetMessageBase.RegisterMessage ( 50326,  typeof(game.messages.simulation.RxSimulation_ActorBuffUpdate) );
			RxNetMessageBase.RegisterMessage ( 50346,  typeof(game.messages.party.RxParty_ServerVoteCancel) );
			RxNetMessageBase.RegisterMessage ( 50647,  typeof(game.messages.guild.RxGuild_GuildInfoResponse) );
			RxNetMessageBase.RegisterMessage ( 50916,  typeof(game.messages.specialevents.RxSpecialEvents_EventScheduleUpdate) );
			RxNetMessageBase.RegisterMessage ( 51049,  typeof(game.messages.simulation.RxSimulation_HeroAwardedGuildActivityScore) );
			RxNetMessageBase.RegisterMessage ( 51133,  typeof(game.messages.guild.RxGuild_ContributionListMessage) );
			RxNetMessageBase.RegisterMessage ( 51330,  typeof(game.messages.simulation.RxSimulation_ActorTeamChangeMessage) );
			// Paid continue success (51531) and failure (61217) are separate types, just as paid
			// revive success (57671) and failure (5975) are. Each outcome has its own entry, so
			// adding another outcome needs its own id and line.
			RxNetMessageBase.RegisterMessage ( 51531,  typeof(game.messages.simulation.RxSimulation_PlayerPaidContinueSuccessResponse) );
			RxNetMessageBase.RegisterMessage ( 51731,  typeof(game.messages.mission.RxArena_StartMatch) );
			// Second type from game.messages.gamedata; like the first at 13376, it is found
			// through its full name.
			RxNetMessageBase.RegisterMessage ( 51740,  typeof(game.messages.gamedata.RxGameData_UpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 52672,  typeof(game.messages.progression.RxProgression_RecordStateMessage) );
			RxNetMessageBase.RegisterMessage ( 52861,  typeof(game.messages.buildings.RxBuildings_PurchaseResourceProductionMaterialsResponse) );
			RxNetMessageBase.RegisterMessage ( 54057,  typeof(game.messages.quest.RxQuest_LevelContinue) );
			RxNetMessageBase.RegisterMessage ( 54776,  typeof(game.messages.simulation.RxSimulation_ItemPickupResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 55157,  typeof(game.messages.battlepets.RxBattlePets_PetEvolutionResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 55451,  typeof(game.messages.guild.RxGuild_RaidStateMessage) );
			RxNetMessageBase.RegisterMessage ( 55900,  typeof(game.messages.simulation.RxSimulation_QueueStopInfiniteOverridePartVFX) );
			RxNetMessageBase.RegisterMessage ( 56148,  typeof(game.messages.simulation.RxSimulation_HeroAwardedXP) );
			RxNetMessageBase.RegisterMessage ( 57307,  typeof(game.messages.buildings.RxBuildings_RequestScrollProductionResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 57407,  typeof(game.messages.guild.RxGuild_RaidOptionsMessage) );
			RxNetMessageBase.RegisterMessage ( 57659,  typeof(game.messages.simulation.RxSimulation_PlayerLevelUpMessage) );
			RxNetMessageBase.RegisterMessage ( 57671,  typeof(game.messages.simulation.RxSimulation_PlayerPaidReviveSuccessResponse) );
			RxNetMessageBase.RegisterMessage ( 57811,  typeof(game.messages.guild.RxGuild_RecommendationResponse) );
			RxNetMessageBase.RegisterMessage ( 58974,  typeof(game.messages.abilities.RxAbilities_StateMessage) );
			RxNetMessageBase.RegisterMessage ( 59005,  typeof(game.messages.progression.RxProgression_MapsUnlockedMessage) );
			RxNetMessageBase.RegisterMessage ( 59416,  typeof(game.messages.buildings.RxBuildings_PurchaseUpgradeMaterialsResponse) );
			RxNetMessageBase.RegisterMessage ( 59420,  typeof(game.messages.inventory.RxInventory_UseInventoryItemResponse) );
			RxNetMessageBase.RegisterMessage ( 60051,  typeof(game.messages.simulation.RxSimulation_ActorTriggeredQuest) );
			RxNetMessageBase.RegisterMessage ( 60517,  typeof(game.messages.party.RxParty_ServerVoteResult) );
			RxNetMessageBase.RegisterMessage ( 60680,  typeof(game.messages.guild.RxGuild_PurchaseXpResponse) );
			RxNetMessageBase.RegisterMessage ( 60783,  typeof(game.messages.statistics.RxStatistics_JoinedCompletedLevel) );
			// RxArena_CrownUpdate is another mission-namespace type; arena types appear at 7541,
			// 11180, 49066, 51731 and 60810.
			RxNetMessageBase.RegisterMessage ( 60810,  typeof(game.messages.mission.RxArena_CrownUpdate) );
			RxNetMessageBase.RegisterMessage ( 60905,  typeof(game.messages.playerStats.RxPlayerStats_ResponseMessage) );
			RxNetMessageBase.RegisterMessage ( 61053,  typeof(game.messages.store.RxStore_AisleUpdatedMessage) );
			RxNetMessageBase.RegisterMessage ( 61151,  typeof(game.messages.mission.RxMission_MissionScheduleUpdate) );
			RxNetMessageBase.RegisterMessage ( 61217,  typeof(game.messages.simulation.RxSimulation_PlayerPaidContinueFailureResponse) );
			RxNetMessageBase.RegisterMessage ( 61409,  typeof(game.messages.simulation.RxSimulation_TokenCurrencyUpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 62128,  typeof(game.messages.progression.RxProgression_InitialLevelMasteryStatus) );
			RxNetMessageBase.RegisterMessage ( 62401,  typeof(game.messages.battlepets.RxBattlePets_PetsStateMessage) );
			RxNetMessageBase.RegisterMessage ( 62525,  typeof(game.messages.simulation.RxSimulation_QueueHitReactionOnTarget) );
			RxNetMessageBase.RegisterMessage ( 62577,  typeof(game.messages.buildings.RxBuildings_BuildingUpgradeSpeedUpResponse) );
			RxNetMessageBase.RegisterMessage ( 62779,  typeof(game.messages.simulation.RxSimulation_QueueAttackMessage) );
			RxNetMessageBase.RegisterMessage ( 62791,  typeof(game.messages.guild.RxGuild_MembersResponse) );
			RxNetMessageBase.RegisterMessage ( 63169,  typeof(game.messages.guild.RxGuild_GuildMemberXpSync) );
			RxNetMessageBase.RegisterMessage ( 63893,  typeof(game.messages.guild.RxGuild_SearchResponse) );
			RxNetMessageBase.RegisterMessage ( 63924,  typeof(game.messages.simulation.RxSimulation_PurchasePromotionResponse) );
			// RxPlayerStateMessage has no RxSimulation_ prefix, yet it is declared in
			// game.messages.simulation, as its full name shows; searching for the prefix alone
			// would miss it.
			RxNetMessageBase.RegisterMessage ( 64356,  typeof(game.messages.simulation.RxPlayerStateMessage) );
			RxNetMessageBase.RegisterMessage ( 64379,  typeof(game.messages.crafting.RxCrafting_LevelUpdateMessage) );
			RxNetMessageBase.RegisterMessage ( 64500,  typeof(game.messages.simulation.RxSimulation_PlayerEnergyUpdateMessage) );
			// RxTournament_ExchangeResponse is declared in game.messages.crafting, not in
			// game.messages.mission with the other RxTournament_ types, so the full name here must
			// follow where the class is actually declared.
			RxNetMessageBase.RegisterMessage ( 64520,  typeof(game.messages.crafting.RxTournament_ExchangeResponse) );
			// 65499 is the highest id and is still below 65536, so every id here fits in an
			// unsigned 16-bit value. This is the last call, so an id not listed in this method
			// gets no type from it.
			RxNetMessageBase.RegisterMessage ( 65499,  typeof(game.messages.inAppPurchasing.RxInAppPurchasing_Transaction) );
		}
	}
}
