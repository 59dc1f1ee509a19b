/*
 * Carries a large set of tuning values (party, chat, guild, fusion, ping and other settings) as
 * one variable-size, uncompressed message with id 13376. ToBinary writes all 115 fields in a fixed
 * order that mixes types, and FromBinary reads the same sequence back, so the two methods define
 * one wire layout and must always change together. GetBinarySize adds a constant 246 bytes for the
 * fixed-width fields to the measured sizes of three uintv fields and nineteen strings. Field
 * initializers only give starting values for an instance that has not been read, because
 * FromBinary assigns every field.
 */
using flash.utils;
using engine.network;

namespace game.messages.gamedata
{
	public class RxGameData_ServerTuningVariables : RxNetMessageBase
	{
		/// <summary>
		/// Most uint fields, including flag-like ones such as this one, travel as a single byte
		/// through Write_uint8. Uninitialized ones start at 0.
		/// </summary>
		public uint useV3PartySystem;
		public uint joinPartySupported;
		/// <summary>
		/// Values such as 3 and 6 apply only until FromBinary runs, since it overwrites every field
		/// from the stream.
		/// </summary>
		public uint maxPartyMembers = (uint)3;
		public uint maxPartyMembersDeathmatch = (uint)6;
		public uint maxPartyMembersTeamDeathmatch = (uint)6;
		/// <summary>
		/// Sent with the variable-length uintv encoding rather than uint8, like maximumVaultSlots
		/// and globalChatEnabled. Its byte count therefore comes from GetSize_uintv and is not part
		/// of the fixed 246.
		/// </summary>
		public uint maximumPurchasableInventoryCapacity = (uint)150;
		public uint maximumEscrowSlotsTailor = (uint)1;
		public uint maximumEscrowSlotsForge = (uint)1;
		public uint maximumEscrowSlotsBaker = (uint)1;
		public uint maximumEscrowSlotsAlchemist = (uint)1;
		public uint maximumVaultSlots = (uint)150;
		public uint maximumCraftingSlots = (uint)6;
		public uint increasedSkillLevelsAvailable;
		public int earnMoreSkillPointsLevelXP;
		public uint templateForgeFlow;
		/// <summary>
		/// Nineteen string fields, together with the three uintv fields, make the message size
		/// vary. Each string adds its own GetSize_String term to GetBinarySize.
		/// </summary>
		public string serverStatusMessage;
		public string serverStatusMessageDe;
		public string serverStatusMessageFr;
		public string serverStatusMessageRu;
		public string serverStatusMessageZhTw;
		public uint disableWarmRefresh;
		public string mobileChatUIDisabledFilter;
		public string blockedTimedDialogs;
		/// <summary>
		/// Each of the sixteen double fields goes through Write_float and Read_float, and
		/// GetBinarySize counts it at four bytes.
		/// </summary>
		public double playerBaseCritChance;
		/// <summary>
		/// Starts as NaN rather than 0, as do moveSpeedStatCap and sameShapeFusionBonus. An
		/// instance sent before these are set therefore writes NaN for them.
		/// </summary>
		public double minStatMoveSpeed = double.NaN;
		public double moveSpeedStatCap = double.NaN;
		public uint guildWriteMemberLeaderboard;
		public uint guildReadMemberLeaderboard;
		public uint guildReadMemberLeaderboardByGukey;
		public string guildReadMemberLeaderboardGukeys;
		public uint guildFlushXPImmediate;
		public uint guildFlushLeaderboardScoreImmediate;
		public uint guildDeferRegister;
		public double guildTimeBetweenFlushesSeconds;
		public double guildVarianceTimeBetweenFlushesSeconds;
		public uint guildShowSeparateGuildAndEventLeaderboards;
		public uint guildShowSeparateGuildAndEventLeaderboardsByGukey;
		public string guildShowSeparateGuildAndEventLeaderboardsGukeys;
		public uint guildContributionEnabled;
		public uint guildRaidsEnabled;
		public int guildRaidJumperPenaltyMinutes;
		public uint dragonEquipmentEnabled;
		public string twoPlayerBuffAbility;
		public string threePlayerBuffAbility;
		public uint enableAchievements;
		public uint enableLeaderboardRewards;
		public uint enableImmunityRequest;
		public int itemFusionNormalExperienceGrant;
		public int itemFusionGoodExperienceGrant;
		public int itemFusionSuperiorExperienceGrant;
		public int itemFusionEpicExperienceGrant;
		public int itemFusionLegendaryExperienceGrant;
		public int itemFusionArtifactExperienceGrant;
		public int itemFusionRelicExperienceGrant;
		public int itemFusionMythicExperienceGrant;
		public uint itemFusionEnabledWeb;
		public uint itemFusionEnabledMobile;
		public uint arenaEnergyRegenMinutes;
		public uint arenaCrownSafetyThreshold;
		public uint arenaMatchReadyTimer;
		public int deathmatchMatchReadyTimer;
		public int deathmatchMatchPlayTimer;
		/// <summary>
		/// Integer initializers like 900 and 21600 are replaced on read, like every other
		/// initializer.
		/// </summary>
		public int returnBonusBuffDurationSec = 900;
		public int returnBonusBuffCooldownSec = 21600;
		/// <summary>
		/// The only string field with a non-null initializer. The other eighteen strings are null
		/// on a fresh instance, so sending one without setting them passes null to GetSize_String
		/// and Write_String.
		/// </summary>
		public string returnBonusSpeedUpCostCurve = "returnBonusCurve";
		/// <summary>
		/// Declared uint but written with Write_uint8, so it occupies one byte of the fixed 246.
		/// </summary>
		public uint maxAbilityLevel = (uint)29;
		public int xpIncrementLevelDifference = 5000;
		public int petRaidEnergyRegenMinutes;
		public int apprenticeXPToLevel;
		public uint battlePetsEnabled;
		public uint battlePetSummonInArenaMapsEnabled;
		public uint battlePetRestrictSummonByHeroLevel;
		public uint battlePetRestrictXPByHeroLevel;
		public string battlepetCooldownReduxExclusions;
		public string battlepetFireDragons;
		public string battlepetWaterDragons;
		public string battlepetNatureDragons;
		public string battlepetLightDragons;
		public string battlepetShadowDragons;
		public string battlepetGoldDragons;
		/// <summary>
		/// These item-attribute doubles start at 1700, 4, 1 and 10. Like all doubles here, they are
		/// sent as four-byte floats.
		/// </summary>
		public double itemAttributeKnockSpeed = 1700;
		public double itemAttributeStunTime = 4;
		public double itemAttributeEnemyAttackSpeedMult = 1;
		public double itemAttributeEnemyAttackSpeedTime = 10;
		public double eolRewardMultiplier1 = 1;
		public double eolRewardMultiplier2 = 2;
		public double eolRewardMultiplier3 = 3;
		public double levelMasteryHeroicScoreMultiplier = 2;
		/// <summary>
		/// Default 1. Unlike the other flag-like uint fields, it is sent with uintv, so it counts
		/// toward the variable part of the size.
		/// </summary>
		public uint globalChatEnabled = (uint)1;
		/// <summary>
		/// The three chat history sizes and goldWalletLimit default to -1. Their int type and int32
		/// wire encoding can carry that value.
		/// </summary>
		public int globalChatHistorySize = -1;
		public int townChatHistorySize = -1;
		public int guildChatHistorySize = -1;
		public uint autoplayFeatureEnabled;
		public uint wingsFeatureEnabled;
		public int wingStatContributionLevelCost;
		public double sameShapeFusionBonus = double.NaN;
		public int instantFusionJewelExpPerGem;
		public int instantFusionItemExpPerGem;
		public int instantFusionRuneExpPerGem;
		public uint classPromotionEnabled;
		public double guildMaxLevel = 15;
		public int guildsNumberToShowOnLeaderboard = 100;
		public uint guildMemberLeaderboardTest = (uint)1;
		public int arenaWinnerGoldAmount = 7500;
		public int arenaConsolationGoldAmount = 5000;
		public int petRaidEnergyEarnedPerInterval = 1;
		public int petRaidPrereqKeepLevel = 3;
		public int refineryMaxClawDisenchant = 5;
		public uint fbPortraitsEnabled = (uint)1;
		/// <summary>
		/// The four ping integers go out as int32 and pingFilterScale as a float. Their defaults
		/// are 2000, 3000, 500, 1000 and 4.
		/// </summary>
		public int pingSendInterval = 2000;
		public int pingMax = 3000;
		public double pingFilterScale = 4;
		public int pingWarningThreshold = 500;
		public int pingAlertThreshold = 1000;
		public int goldWalletLimit = -1;
		public const int messageId = 13376;
		/// <summary>
		/// Mirrors IsFixedSize, which returns false because the string and uintv lengths depend on
		/// their values.
		/// </summary>
		public const bool fixedSize = false;

		public RxGameData_ServerTuningVariables()
		{
		}

		/// <summary>
		/// Sums the measured sizes of the three uintv fields and the nineteen strings, then adds
		/// 246 for the fixed-width fields. That constant is 42 uint8 fields at one byte (42), 35
		/// int32 fields at four bytes (140) and 16 float-encoded doubles at four bytes (64): 42 +
		/// 140 + 64 = 246. Adding, removing or retyping a fixed-width write in ToBinary requires
		/// updating this constant, and any new string or uintv field needs its own term here.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return GetSize_uintv(maximumPurchasableInventoryCapacity) + GetSize_uintv(maximumVaultSlots) + GetSize_String(returnBonusSpeedUpCostCurve) + GetSize_String(serverStatusMessage) + GetSize_String(serverStatusMessageDe) + GetSize_String(serverStatusMessageFr) + GetSize_String(serverStatusMessageRu) + GetSize_String(serverStatusMessageZhTw) + GetSize_uintv(globalChatEnabled) + GetSize_String(mobileChatUIDisabledFilter) + GetSize_String(blockedTimedDialogs) + GetSize_String(guildReadMemberLeaderboardGukeys) + GetSize_String(guildShowSeparateGuildAndEventLeaderboardsGukeys) + GetSize_String(twoPlayerBuffAbility) + GetSize_String(threePlayerBuffAbility) + GetSize_String(battlepetCooldownReduxExclusions) + GetSize_String(battlepetFireDragons) + GetSize_String(battlepetWaterDragons) + GetSize_String(battlepetNatureDragons) + GetSize_String(battlepetLightDragons) + GetSize_String(battlepetShadowDragons) + GetSize_String(battlepetGoldDragons) + 246;
		}

		public override int GetId()
		{
			return messageId;
		}

		public override bool IsFixedSize()
		{
			return false;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		/// <summary>
		/// Writes every field in an order that follows neither declaration order nor type, and this
		/// order is the wire layout. Any field added, moved or removed here must be changed at the
		/// same position in FromBinary; otherwise every later field is decoded from the wrong
		/// bytes.
		/// </summary>
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The payload opens with two int32 values, occupying offsets 0 through 7.
			Write_int32(__data, itemFusionRelicExperienceGrant);
			Write_int32(__data, itemFusionLegendaryExperienceGrant);
			Write_uint8(__data, guildReadMemberLeaderboardByGukey);
			Write_uint8(__data, disableWarmRefresh);
			Write_int32(__data, instantFusionItemExpPerGem);
			Write_int32(__data, instantFusionJewelExpPerGem);
			Write_int32(__data, petRaidPrereqKeepLevel);
			Write_uint8(__data, guildWriteMemberLeaderboard);
			// An instance that was never read sends NaN here, because of the field's initializer.
			Write_float(__data, sameShapeFusionBonus);
			Write_uint8(__data, guildContributionEnabled);
			Write_uint8(__data, enableLeaderboardRewards);
			Write_float(__data, levelMasteryHeroicScoreMultiplier);
			Write_int32(__data, deathmatchMatchReadyTimer);
			Write_float(__data, itemAttributeKnockSpeed);
			Write_String(__data, battlepetFireDragons);
			Write_String(__data, battlepetCooldownReduxExclusions);
			Write_int32(__data, globalChatHistorySize);
			// First of the three uintv writes. Its width depends on the value, which is why
			// GetBinarySize measures it instead of counting a fixed byte.
			Write_uintv(__data, maximumVaultSlots);
			Write_int32(__data, xpIncrementLevelDifference);
			Write_uint8(__data, joinPartySupported);
			Write_int32(__data, apprenticeXPToLevel);
			Write_uint8(__data, enableAchievements);
			Write_int32(__data, earnMoreSkillPointsLevelXP);
			Write_uint8(__data, templateForgeFlow);
			Write_uint8(__data, maximumEscrowSlotsForge);
			Write_uint8(__data, battlePetRestrictXPByHeroLevel);
			Write_uint8(__data, maxPartyMembers);
			Write_uint8(__data, autoplayFeatureEnabled);
			Write_int32(__data, arenaConsolationGoldAmount);
			Write_float(__data, moveSpeedStatCap);
			// The Russian status string is written long before serverStatusMessage and the other
			// language variants. Each string's place in the stream is set by its position in this
			// list, not by grouping.
			Write_String(__data, serverStatusMessageRu);
			Write_int32(__data, itemFusionArtifactExperienceGrant);
			Write_String(__data, serverStatusMessageFr);
			Write_int32(__data, guildChatHistorySize);
			Write_uint8(__data, battlePetRestrictSummonByHeroLevel);
			Write_int32(__data, pingMax);
			Write_float(__data, playerBaseCritChance);
			Write_float(__data, guildVarianceTimeBetweenFlushesSeconds);
			Write_int32(__data, itemFusionGoodExperienceGrant);
			Write_float(__data, eolRewardMultiplier1);
			Write_float(__data, guildMaxLevel);
			Write_String(__data, mobileChatUIDisabledFilter);
			Write_uint8(__data, maxAbilityLevel);
			Write_float(__data, pingFilterScale);
			Write_uint8(__data, enableImmunityRequest);
			Write_int32(__data, townChatHistorySize);
			Write_String(__data, battlepetGoldDragons);
			Write_uint8(__data, battlePetSummonInArenaMapsEnabled);
			Write_String(__data, battlepetNatureDragons);
			Write_uint8(__data, arenaCrownSafetyThreshold);
			Write_float(__data, minStatMoveSpeed);
			Write_String(__data, battlepetShadowDragons);
			Write_uint8(__data, wingsFeatureEnabled);
			Write_int32(__data, pingAlertThreshold);
			Write_float(__data, itemAttributeStunTime);
			Write_float(__data, itemAttributeEnemyAttackSpeedTime);
			Write_uint8(__data, classPromotionEnabled);
			Write_String(__data, guildReadMemberLeaderboardGukeys);
			Write_uint8(__data, maxPartyMembersTeamDeathmatch);
			Write_int32(__data, refineryMaxClawDisenchant);
			Write_uint8(__data, maximumEscrowSlotsAlchemist);
			Write_int32(__data, itemFusionEpicExperienceGrant);
			Write_float(__data, eolRewardMultiplier3);
			Write_uint8(__data, maximumCraftingSlots);
			Write_uint8(__data, arenaMatchReadyTimer);
			Write_int32(__data, instantFusionRuneExpPerGem);
			Write_int32(__data, returnBonusBuffCooldownSec);
			// Uses uintv while most neighbouring flag-like fields use uint8, so FromBinary must
			// read it with Read_uintv at this exact point.
			Write_uintv(__data, globalChatEnabled);
			Write_float(__data, guildTimeBetweenFlushesSeconds);
			Write_uint8(__data, battlePetsEnabled);
			Write_int32(__data, itemFusionNormalExperienceGrant);
			Write_uint8(__data, itemFusionEnabledWeb);
			Write_int32(__data, goldWalletLimit);
			Write_String(__data, serverStatusMessage);
			Write_String(__data, battlepetWaterDragons);
			Write_String(__data, battlepetLightDragons);
			Write_String(__data, threePlayerBuffAbility);
			Write_uintv(__data, maximumPurchasableInventoryCapacity);
			Write_float(__data, eolRewardMultiplier2);
			Write_int32(__data, guildRaidJumperPenaltyMinutes);
			Write_int32(__data, petRaidEnergyEarnedPerInterval);
			Write_uint8(__data, dragonEquipmentEnabled);
			Write_float(__data, itemAttributeEnemyAttackSpeedMult);
			Write_int32(__data, deathmatchMatchPlayTimer);
			Write_uint8(__data, guildMemberLeaderboardTest);
			Write_String(__data, serverStatusMessageZhTw);
			Write_int32(__data, petRaidEnergyRegenMinutes);
			Write_String(__data, twoPlayerBuffAbility);
			Write_int32(__data, itemFusionMythicExperienceGrant);
			Write_uint8(__data, maximumEscrowSlotsBaker);
			Write_uint8(__data, maxPartyMembersDeathmatch);
			Write_int32(__data, arenaWinnerGoldAmount);
			Write_int32(__data, itemFusionSuperiorExperienceGrant);
			Write_uint8(__data, increasedSkillLevelsAvailable);
			Write_String(__data, guildShowSeparateGuildAndEventLeaderboardsGukeys);
			Write_int32(__data, pingWarningThreshold);
			Write_uint8(__data, maximumEscrowSlotsTailor);
			Write_int32(__data, wingStatContributionLevelCost);
			Write_String(__data, returnBonusSpeedUpCostCurve);
			Write_uint8(__data, guildShowSeparateGuildAndEventLeaderboards);
			Write_uint8(__data, guildRaidsEnabled);
			Write_uint8(__data, guildFlushXPImmediate);
			Write_uint8(__data, useV3PartySystem);
			Write_uint8(__data, itemFusionEnabledMobile);
			Write_uint8(__data, guildShowSeparateGuildAndEventLeaderboardsByGukey);
			Write_uint8(__data, arenaEnergyRegenMinutes);
			Write_uint8(__data, guildFlushLeaderboardScoreImmediate);
			Write_int32(__data, pingSendInterval);
			Write_uint8(__data, guildDeferRegister);
			Write_uint8(__data, fbPortraitsEnabled);
			Write_int32(__data, guildsNumberToShowOnLeaderboard);
			Write_int32(__data, returnBonusBuffDurationSec);
			Write_uint8(__data, guildReadMemberLeaderboard);
			Write_String(__data, serverStatusMessageDe);
			// Last write, so the payload ends with the bytes of blockedTimedDialogs.
			Write_String(__data, blockedTimedDialogs);
		}

		/// <summary>
		/// Reads all 115 fields back in exactly ToBinary's order, so no initializer value survives
		/// a successful read. Each reader must match its writer's encoding (uint8, int32, float,
		/// uintv or String), because one mismatch shifts every read after it.
		/// </summary>
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			itemFusionRelicExperienceGrant = Read_int32(__data);
			itemFusionLegendaryExperienceGrant = Read_int32(__data);
			guildReadMemberLeaderboardByGukey = Read_uint8(__data);
			disableWarmRefresh = Read_uint8(__data);
			instantFusionItemExpPerGem = Read_int32(__data);
			instantFusionJewelExpPerGem = Read_int32(__data);
			petRaidPrereqKeepLevel = Read_int32(__data);
			guildWriteMemberLeaderboard = Read_uint8(__data);
			sameShapeFusionBonus = Read_float(__data);
			guildContributionEnabled = Read_uint8(__data);
			enableLeaderboardRewards = Read_uint8(__data);
			levelMasteryHeroicScoreMultiplier = Read_float(__data);
			deathmatchMatchReadyTimer = Read_int32(__data);
			itemAttributeKnockSpeed = Read_float(__data);
			// First variable-length value in the stream. It starts at offset 41, after six int32
			// (24), three float (12) and five uint8 (5) fields. Every offset after it depends on
			// this string's encoded length.
			battlepetFireDragons = Read_String(__data);
			battlepetCooldownReduxExclusions = Read_String(__data);
			globalChatHistorySize = Read_int32(__data);
			maximumVaultSlots = Read_uintv(__data);
			xpIncrementLevelDifference = Read_int32(__data);
			joinPartySupported = Read_uint8(__data);
			apprenticeXPToLevel = Read_int32(__data);
			enableAchievements = Read_uint8(__data);
			earnMoreSkillPointsLevelXP = Read_int32(__data);
			templateForgeFlow = Read_uint8(__data);
			maximumEscrowSlotsForge = Read_uint8(__data);
			battlePetRestrictXPByHeroLevel = Read_uint8(__data);
			maxPartyMembers = Read_uint8(__data);
			autoplayFeatureEnabled = Read_uint8(__data);
			arenaConsolationGoldAmount = Read_int32(__data);
			moveSpeedStatCap = Read_float(__data);
			serverStatusMessageRu = Read_String(__data);
			itemFusionArtifactExperienceGrant = Read_int32(__data);
			serverStatusMessageFr = Read_String(__data);
			guildChatHistorySize = Read_int32(__data);
			battlePetRestrictSummonByHeroLevel = Read_uint8(__data);
			pingMax = Read_int32(__data);
			playerBaseCritChance = Read_float(__data);
			guildVarianceTimeBetweenFlushesSeconds = Read_float(__data);
			itemFusionGoodExperienceGrant = Read_int32(__data);
			eolRewardMultiplier1 = Read_float(__data);
			guildMaxLevel = Read_float(__data);
			mobileChatUIDisabledFilter = Read_String(__data);
			maxAbilityLevel = Read_uint8(__data);
			pingFilterScale = Read_float(__data);
			enableImmunityRequest = Read_uint8(__data);
			townChatHistorySize = Read_int32(__data);
			battlepetGoldDragons = Read_String(__data);
			battlePetSummonInArenaMapsEnabled = Read_uint8(__data);
			battlepetNatureDragons = Read_String(__data);
			arenaCrownSafetyThreshold = Read_uint8(__data);
			minStatMoveSpeed = Read_float(__data);
			battlepetShadowDragons = Read_String(__data);
			wingsFeatureEnabled = Read_uint8(__data);
			pingAlertThreshold = Read_int32(__data);
			itemAttributeStunTime = Read_float(__data);
			itemAttributeEnemyAttackSpeedTime = Read_float(__data);
			classPromotionEnabled = Read_uint8(__data);
			guildReadMemberLeaderboardGukeys = Read_String(__data);
			maxPartyMembersTeamDeathmatch = Read_uint8(__data);
			refineryMaxClawDisenchant = Read_int32(__data);
			maximumEscrowSlotsAlchemist = Read_uint8(__data);
			itemFusionEpicExperienceGrant = Read_int32(__data);
			eolRewardMultiplier3 = Read_float(__data);
			maximumCraftingSlots = Read_uint8(__data);
			arenaMatchReadyTimer = Read_uint8(__data);
			instantFusionRuneExpPerGem = Read_int32(__data);
			returnBonusBuffCooldownSec = Read_int32(__data);
			// Read with Read_uintv to match Write_uintv in ToBinary. Reading it at a different
			// width would misalign all following fields.
			globalChatEnabled = Read_uintv(__data);
			guildTimeBetweenFlushesSeconds = Read_float(__data);
			battlePetsEnabled = Read_uint8(__data);
			itemFusionNormalExperienceGrant = Read_int32(__data);
			itemFusionEnabledWeb = Read_uint8(__data);
			goldWalletLimit = Read_int32(__data);
			serverStatusMessage = Read_String(__data);
			battlepetWaterDragons = Read_String(__data);
			battlepetLightDragons = Read_String(__data);
			threePlayerBuffAbility = Read_String(__data);
			// Third and last uintv read, mirroring the write of
			// maximumPurchasableInventoryCapacity.
			maximumPurchasableInventoryCapacity = Read_uintv(__data);
			eolRewardMultiplier2 = Read_float(__data);
			guildRaidJumperPenaltyMinutes = Read_int32(__data);
			petRaidEnergyEarnedPerInterval = Read_int32(__data);
			dragonEquipmentEnabled = Read_uint8(__data);
			itemAttributeEnemyAttackSpeedMult = Read_float(__data);
			deathmatchMatchPlayTimer = Read_int32(__data);
			guildMemberLeaderboardTest = Read_uint8(__data);
			serverStatusMessageZhTw = Read_String(__data);
			petRaidEnergyRegenMinutes = Read_int32(__data);
			twoPlayerBuffAbility = Read_String(__data);
			itemFusionMythicExperienceGrant = Read_int32(__data);
			maximumEscrowSlotsBaker = Read_uint8(__data);
			maxPartyMembersDeathmatch = Read_uint8(__data);
			arenaWinnerGoldAmount = Read_int32(__data);
			itemFusionSuperiorExperienceGrant = Read_int32(__data);
			increasedSkillLevelsAvailable = Read_uint8(__data);
			guildShowSeparateGuildAndEventLeaderboardsGukeys = Read_String(__data);
			pingWarningThreshold = Read_int32(__data);
			maximumEscrowSlotsTailor = Read_uint8(__data);
			wingStatContributionLevelCost = Read_int32(__data);
			returnBonusSpeedUpCostCurve = Read_String(__data);
			guildShowSeparateGuildAndEventLeaderboards = Read_uint8(__data);
			guildRaidsEnabled = Read_uint8(__data);
			guildFlushXPImmediate = Read_uint8(__data);
			useV3PartySystem = Read_uint8(__data);
			itemFusionEnabledMobile = Read_uint8(__data);
			guildShowSeparateGuildAndEventLeaderboardsByGukey = Read_uint8(__data);
			arenaEnergyRegenMinutes = Read_uint8(__data);
			guildFlushLeaderboardScoreImmediate = Read_uint8(__data);
			pingSendInterval = Read_int32(__data);
			guildDeferRegister = Read_uint8(__data);
			fbPortraitsEnabled = Read_uint8(__data);
			guildsNumberToShowOnLeaderboard = Read_int32(__data);
			returnBonusBuffDurationSec = Read_int32(__data);
			guildReadMemberLeaderboard = Read_uint8(__data);
			serverStatusMessageDe = Read_String(__data);
			// Final read. The bytes consumed up to here should equal what GetBinarySize predicted
			// for the sender's instance.
			blockedTimedDialogs = Read_String(__data);
		}
	}
}
