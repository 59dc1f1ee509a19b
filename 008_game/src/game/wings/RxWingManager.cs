/*
 * Manages wing cosmetics and wing stat progression. Constructing an instance publishes it through
 * the static instance property and listens for two transaction-server messages. The first is a
 * wing state message that sets the local player's stat, skin and milestone levels and token
 * totals. The second is a per-player wing status that, as in the vanity skin flow, loads the
 * wing's models before storing the status and refreshing that player's hero. Unlock checks,
 * previews and swap, purchase and contribution requests build on the stored statuses. Level, cost
 * and effect queries combine the stored levels with the wing stats, skins and milestones tables,
 * and cumulative effects use per-stat caches built on first use.
 */
using flash.utils;
using flash.events;
using _root;
using engine.asset;
using game.actor;
using game.core;
using game.asset;
using game.graphics;
using game.network;
using game.messages.simulation;
using game.messages.abilities;
using game.scene;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.wings
{
    public class RxWingManager : EventDispatcher
    {
        /// <summary>
        /// Row-name prefixes for the stats, skins and milestones tables; a level number is
        /// appended, so skin level 3 reads row wing_skinLevel*3.
        /// </summary>
        static public string WING_STATLEVEL_PREFIX = "wing_statLevel*";
        static public string WING_SKINLEVEL_PREFIX = "wing_skinLevel*";
        static public string WING_MILESTONELEVEL_PREFIX = "wing_milestone*";

        /// <summary>
        /// Latest wing status per player index. It is static, so all instances share it, and slots
        /// without a status may be null.
        /// </summary>
        private static Vector<RxSimulation_PlayerWingStatus> s_statusMessages = new Vector<RxSimulation_PlayerWingStatus>();
        private static string s_previewWingId = null;
        private static string s_equippedWingId = null;

        /// <summary>
        /// Power score is not an internal stat. When converting this id to a stat name throws
        /// ArgumentError, the catch blocks map it to the powerScore column instead.
        /// </summary>
        public const int s_powerScoreStatType = -1;
        /// <summary>
        /// These fields are set only by the wing state message and describe the local player, not
        /// every player.
        /// </summary>
        private int m_wingStatLevel = 0;
        private int m_wingStatContributed = 0;
        private int m_wingSkinContributed = 0;
        private int m_wingSkinLevel = 1;
        private int m_wingMilestoneLevel = 1;

        /// <summary>
        /// Set by CacheStatValues, and no code in the class clears it, so each instance builds its
        /// caches once.
        /// </summary>
        private bool m_statsCached = false;
        /// <summary>
        /// Both dictionaries map a stat id to a dictionary of running totals keyed by level;
        /// CacheLevels fills them.
        /// </summary>
        private Dictionary m_statDictionary = new Dictionary();
        private Dictionary m_milestonesDictionary = new Dictionary();

        /// <summary>
        /// Each construction replaces the published instance and registers both message listeners
        /// again.
        /// </summary>
        public RxWingManager()
        {
            s_instance = this;
            m_statDictionary = new Dictionary();
            m_milestonesDictionary = new Dictionary();
            AddTransactionServerListeners();
        }

        private static RxWingManager s_instance;
        public static RxWingManager instance
        {
            get { return s_instance; }
        }

        public virtual void AddTransactionServerListeners()
        {
            RxTransactionServer.instance.AddListener(RxSimulation_PlayerWingsStateMessage.messageId, new System.Action<RxSimulation_PlayerWingsStateMessage>(OnReceiveWingState));
            RxTransactionServer.instance.AddListener(RxSimulation_PlayerWingStatus.messageId, new System.Action<RxSimulation_PlayerWingStatus>(OnPlayerWingStatusMessage));
        }

        /// <summary>
        /// Copies the levels and token totals, then refreshes the local hero so it picks up the new
        /// values; nothing happens to the hero when none exists.
        /// </summary>
        private void OnReceiveWingState(RxSimulation_PlayerWingsStateMessage msg)
        {
            m_wingStatLevel = (int)msg.statLevel;
            m_wingSkinLevel = (int)msg.skinLevel;
            m_wingMilestoneLevel = (int)msg.wingMilestoneLevel;
            m_wingStatContributed = (int)msg.statContributed;
            m_wingSkinContributed = (int)msg.skinContributed;

            RxHero localHero = RxHeroLocal.FindPlayer();
            if (localHero != null)
            {
                localHero.OnWingUpdated();
            }
        }

        /// <summary>
        /// Follows the vanity skin handler: a null message is a preview change that uses the
        /// preview id, and a status with an empty or null id is stored without any loading.
        /// </summary>
        private void OnPlayerWingStatusMessage(RxSimulation_PlayerWingStatus msg)
        {
            string name = null;

            if (msg == null)
            {
                name = s_previewWingId;
            }
            else
            {
                if (msg.currentClassWingId != null && String.get_length(msg.currentClassWingId) > 0)
                {
                    name = msg.currentClassWingId;
                }
            }

            // If we have an item, make sure our models are loaded
            if (name != null)
            {
                OnItemTableDataLoaded(name, msg);
            }
            else
            {
                // No item, process immediately
                ProcessPlayerWingStatusMessage(msg);
            }
        }

        /// <summary>
        /// Loads the base model plus at most one class model: the first of the knight, wizard and
        /// archer columns, checked in that order, whose name differs from the base. Storing and
        /// refreshing wait until the whole group is ready.
        /// </summary>
        private void OnItemTableDataLoaded(string name, RxSimulation_PlayerWingStatus msg)
        {
            System.Action onReady = () => { ProcessPlayerWingStatusMessage(msg); };

            string modelName = RxGlobalAssets.s_itemCSV.GetMappedString("model_base", name);

            string modelUrl = RxItemPackageAsset.GetItemModelUrl(modelName);

            RxAssetGroup assets = new RxAssetGroup();

            RxAssetManager assetManager = RxMain.instance.GetAssetManagerCurrentMap();
            RxAssetModel assetModelBase = assetManager.LoadAsset(typeof(RxAssetModel), modelUrl, 3, new object[] { false, "worldobject" }) as RxAssetModel;
            assets.Add(assetModelBase);

            // Now load class models if they exist...
            string modelClassKnight = RxGlobalAssets.s_itemCSV.GetMappedString("model_classKnight", name);
            string modelClassWizard = RxGlobalAssets.s_itemCSV.GetMappedString("model_classWizard", name);
            string modelClassArcher = RxGlobalAssets.s_itemCSV.GetMappedString("model_classArcher", name);
            if (modelClassKnight != modelName)
            {
                RxAssetModel assetModelClassKnight = assetManager.LoadAsset(typeof(RxAssetModel), RxItemPackageAsset.GetItemModelUrl(modelClassKnight), 3, new object[] { false, "worldobject" }) as RxAssetModel;
                assets.Add(assetModelClassKnight);
            }
            else if (modelClassWizard != modelName)
            {
                RxAssetModel assetModelClassWizard = assetManager.LoadAsset(typeof(RxAssetModel), RxItemPackageAsset.GetItemModelUrl(modelClassWizard), 3, new object[] { false, "worldobject" }) as RxAssetModel;
                assets.Add(assetModelClassWizard);
            }
            else if (modelClassArcher != modelName)
            {
                RxAssetModel assetModelClassArcher = assetManager.LoadAsset(typeof(RxAssetModel), RxItemPackageAsset.GetItemModelUrl(modelClassArcher), 3, new object[] { false, "worldobject" }) as RxAssetModel;
                assets.Add(assetModelClassArcher);
            }

            assets.OnReady(onReady);
        }

        /// <summary>
        /// Grows the shared vector to fit the index, stores the message, then refreshes the local
        /// hero for a preview change or the indexed hero for a real status.
        /// </summary>
        private void ProcessPlayerWingStatusMessage(RxSimulation_PlayerWingStatus msg)
        {
            if (msg != null)
            {
                if ((long)(ulong)s_statusMessages.length <= msg.playerIndex)
                {
                    s_statusMessages.length = (uint)(msg.playerIndex + 1);
                }
                s_statusMessages[msg.playerIndex] = msg;
            }

            // Are we on the map right now?
            RxHero hero = msg == null ? RxHeroLocal.FindPlayer() : RxHero.FindPlayerByIndex(msg.playerIndex);
            if (hero != null)
            {
                hero.OnWingUpdated();
            }
        }
        // METHODS
        /*****************************
         * IAP LOGIC *
         *****************************/
        public virtual bool CanPurchaseWing(string wingId)
        {
            // A wing can be bought when both its milestone and skin level requirements from the
            // wings table are at or below the current levels. A requirement read with the default
            // 0 passes for any level of 0 or more.
            RxAssetCSV wingsCSV = RxGlobalAssets.s_wingsCSV;
            int milestoneLevelRequirement = wingsCSV.GetMappedInt("milestoneLevelRequirement", wingId, 0);

            //make sure we are far along enough to get this wing
            if (milestoneLevelRequirement > m_wingMilestoneLevel)
            {
                return false;
            }

            int skinLevelRequirement = wingsCSV.GetMappedInt("skinLevelRequirement", wingId, 0);
            //make sure we have the level to purchase this skin
            if (skinLevelRequirement > m_wingSkinLevel)
            {
                return false;
            }
            return true;
        }

        /*****************************
         * WING EQUIP LOGIC *
         *****************************/
        public virtual bool IsWingUnlocked(string wingId)
        {
            // Null counts as unlocked. Otherwise the id must appear in the local player's stored
            // unlocked list, and the answer is false without a local hero or stored status.
            if (wingId == null)
            {
                return true;
            }

            RxHeroLocal localHero = RxHeroLocal.FindPlayer();
            int localPlayerIndex = localHero == null ? -1 : localHero.GetPlayerIndex();
            if (0.0 <= localPlayerIndex &&
                localPlayerIndex < uint.MaxValue &&
                localPlayerIndex < (long)(ulong)s_statusMessages.length &&
                s_statusMessages[localPlayerIndex] != null)
            {
                RxSimulation_PlayerWingStatus msg = s_statusMessages[localPlayerIndex];
                for (int i = 0; i < (long)(ulong)msg.unlockedWingIds.length; i++)
                {
                    if (wingId == msg.unlockedWingIds[i])
                    {
                        return true;
                    }
                }


            }

            return false;
        }

        /// <summary>
        /// Sends operation 1 only for an unlocked wing. A true result means the request was sent,
        /// not that the server applied it.
        /// </summary>
        public virtual bool RequestWingSwap(string desiredWingId)
        {
            if (IsWingUnlocked(desiredWingId))
            {
                RxSimulation_PlayerWingOperationRequest msg = new RxSimulation_PlayerWingOperationRequest();
                msg.operation = 1;
                msg.wingId = desiredWingId;
                RxTransactionServer.instance.SendMessage(msg);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends operation 0 with no local check; CanPurchaseWing is not consulted here.
        /// </summary>
        public virtual void RequestWingPurchase(string desiredWingId)
        {
            RxSimulation_PlayerWingOperationRequest msg = new RxSimulation_PlayerWingOperationRequest();
            msg.operation = 0;
            msg.wingId = desiredWingId;
            RxTransactionServer.instance.SendMessage(msg);
        }

        public virtual void ContributeToken(int amount, string tokenType)
        {
            RxSimulation_PlayerWingContributeToken msg = new RxSimulation_PlayerWingContributeToken();
            msg.tokenAmount = amount;
            msg.tokenType = tokenType;
            RxTransactionServer.instance.SendMessage(msg);
        }

        /// <summary>
        /// Returns null while the server's wingsFeatureEnabled flag is 0 or no wing is active. When
        /// the item table has a model_&lt;className&gt; column (for example model_classKnight for
        /// className classKnight), it overrides model_base.
        /// </summary>
        public virtual string GetActiveWingModel(int playerIndex, string className)
        {
            // check for kill switch
            if (RxServerVars.instance.GetServerVars().wingsFeatureEnabled == 0)
            {
                return null;
            }

            string wingItemId = GetActiveWingItemId(playerIndex);
            if (wingItemId == null)
            {
                return null;
            }

            if (RxGlobalAssets.s_itemCSV.ColExists("model_" + className))
                return RxGlobalAssets.s_itemCSV.GetMappedString("model_" + className, wingItemId);

            return RxGlobalAssets.s_itemCSV.GetMappedString("model_base", wingItemId);
        }

        /// <summary>
        /// The preview applies only to the local hero's index and ignores the feature flag. The
        /// stored id needs an in-range slot, a non-empty id and wingsFeatureEnabled not equal to 0.
        /// </summary>
        public virtual string GetActiveWingItemId(int playerIndex)
        {
            string wingItemId = null;

            if (s_previewWingId != null)
            {
                RxHeroLocal localHero = RxHeroLocal.FindPlayer();
                if (localHero != null && localHero.GetPlayerIndex() == playerIndex)
                {
                    wingItemId = s_previewWingId;
                }
            }

            if (wingItemId == null &&
                0.0 <= playerIndex &&
                playerIndex < uint.MaxValue &&
                playerIndex < (long)(ulong)s_statusMessages.length &&
                s_statusMessages[playerIndex] != null &&
                s_statusMessages[playerIndex].currentClassWingId != null &&
                String.get_length(s_statusMessages[playerIndex].currentClassWingId) > 0 &&
                PSConverter.ToBoolean(RxServerVars.instance.GetServerVars().wingsFeatureEnabled != 0))
            {
                wingItemId = s_statusMessages[playerIndex].currentClassWingId;
            }

            return wingItemId;
        }

        public virtual string GetEquippedWingItemId(int playerIndex) {

            // The last value found is kept in a shared static; it is cleared first, so an index
            // without a status entry returns null.
            s_equippedWingId = null;
            // Unlike GetActiveWingItemId, this ignores the preview and the feature flag and
            // returns an empty id unchanged.
            if (playerIndex >= 0 && playerIndex < s_statusMessages.length && s_statusMessages[playerIndex] != null) {
                s_equippedWingId = s_statusMessages[playerIndex].currentClassWingId;
            }
            return s_equippedWingId;
        }

        /// <summary>
        /// Only a change does any work. Calling the status handler with null loads the previewed
        /// wing's models first, then refreshes the local hero.
        /// </summary>
        public virtual void SetPreviewWing(string wingId)
        {
            if (s_previewWingId != wingId)
            {
                s_previewWingId = wingId;
                OnPlayerWingStatusMessage(null);
            }
        }

        /// <summary>
        /// Returns the length of the wing_stats table minus 2.
        /// </summary>
        public virtual int GetMaxStatLevel()
        {
            return ((int)RxGlobalAssets.s_wingStatsCSV.rows - 2);
        }
        public virtual int GetStatLevel()
        {
            return m_wingStatLevel;
        }
        public virtual int GetMilestoneLevel()
        {
            return m_wingMilestoneLevel;
        }
        public virtual int GetSkinLevel()
        {
            return m_wingSkinLevel;
        }
        public virtual double GetCurrentSkinXP()
        {
            // Returns the skin token total from the last state message, widened to double.
            return m_wingSkinContributed;
        }
        public virtual double GetCurrentStatXP()
        {
            return m_wingStatContributed;
        }
        /// <summary>
        /// For example, needing 500 tokens at the current skin level with 320 contributed gives
        /// 180; contributing more than needed gives a negative value.
        /// </summary>
        public virtual int GetRemainingSkinTokenCostForLevelUp()
        {
            return PSConverter.ToInt(GetTokenToNextSkinLevel() - GetCurrentSkinXP());
        }

        /// <summary>
        /// Reads tokenToNextLevel from the current skin level's row, so level 2 reads
        /// wing_skinLevel*2; a missing value gives the default 0.
        /// </summary>
        public virtual int GetTokenToNextSkinLevel()
        {

            string wingSkinRowName = WING_SKINLEVEL_PREFIX + PSConverter.ImplicitToString(m_wingSkinLevel);
            return RxGlobalAssets.s_wingSkinsCSV.GetMappedInt("tokenToNextLevel", wingSkinRowName, 0);

        }


        public virtual string GetNextSkinTitleId()
        {

            string wingSkinRowName = WING_SKINLEVEL_PREFIX + PSConverter.ImplicitToString(m_wingSkinLevel);
            return RxGlobalAssets.s_wingSkinsCSV.GetMappedString("nextLevelTitle", wingSkinRowName);

        }
        public virtual string GetNextSkinDescriptionId()
        {
            string wingSkinRowName = WING_SKINLEVEL_PREFIX + PSConverter.ImplicitToString(m_wingSkinLevel);
            return RxGlobalAssets.s_wingSkinsCSV.GetMappedString("nextLevelDescription", wingSkinRowName);

        }
        /// <summary>
        /// The skin level counts as maxed when no row exists for the next level; at level 5, for
        /// example, a missing wing_skinLevel*6 row means max.
        /// </summary>
        public virtual bool IsWingSkinMaxLevel()
        {
            string nextWingSkinRow = WING_SKINLEVEL_PREFIX + PSConverter.ImplicitToString(m_wingSkinLevel + 1);
            return !RxGlobalAssets.s_wingSkinsCSV.RowExists(nextWingSkinRow);
        }
        /// <summary>
        /// Multiplies the max stat level by the server's per-level cost, for example 10 levels at
        /// 100 each gives 1000, whatever the current stat level is.
        /// </summary>
        public virtual int GetTokenToNextStatLevel()
        {
            return GetMaxStatLevel() * RxServerVars.instance.GetServerVars().wingStatContributionLevelCost;
        }
        public virtual int GetRemainingStatTokenCostForLevelUp()
        {
            // Counts levels from the current one up to rows - 1. For example, 12 rows, level 4 and
            // a cost of 100 give (12 - 4 - 1) * 100 = 700.
            return ((int)RxGlobalAssets.s_wingStatsCSV.rows - m_wingStatLevel - 1) * RxServerVars.instance.GetServerVars().wingStatContributionLevelCost;
        }
        public virtual bool IsWingStatMaxLevel()
        {
            // True only on the last milestone, rows - 1, with the stat level at its max; with 6
            // milestone rows, for example, the milestone must be 5.
            if (m_wingMilestoneLevel == ((int)RxGlobalAssets.s_wingMilestonesCSV.rows - 1) && m_wingStatLevel == GetMaxStatLevel())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads the milestone table's value for the stat at row wing_milestone*&lt;level&gt;,
        /// giving 0 for stats without a column. For the power score id, the catch path reads the
        /// powerScore column when converting the id to a stat name throws ArgumentError.
        /// </summary>
        public virtual double GetMilestoneMultiplier(int statType, int milestoneLevel)
        {
            //We need to do this conversion first to test for powerscore
            try
            {
                string statTypeString = RxAbilities_StatType.toString(statType);
                if (RxGlobalAssets.s_wingMilestonesCSV.ColExists(statTypeString))
                {
                    return RxGlobalAssets.s_wingMilestonesCSV.GetMappedNumber(statTypeString, WING_MILESTONELEVEL_PREFIX + PSConverter.ImplicitToString(milestoneLevel), 0);
                }
            }
            catch (ArgumentError e)
            {
                if ((statType) == s_powerScoreStatType && (RxGlobalAssets.s_wingMilestonesCSV.ColExists("powerScore")))
                {
                    return RxGlobalAssets.s_wingMilestonesCSV.GetMappedNumber("powerScore", WING_MILESTONELEVEL_PREFIX + PSConverter.ImplicitToString(milestoneLevel), 0);
                }
            }

            return 0;

        }
        // This will calculate all the values in the given stat and milestone column and cache update the dictionary
        private void CacheStatValues()
        {

            // Collects stat ids from row 0 of the wing stats table, skipping names the conversion
            // rejects. It then adds the power score id so it gets caches too, and builds both
            // caches for each id through CacheLevels.
            Array statArray = Array_fn.Array();

            // Loop through given stats from wing csv file
            Array rowArray = RxGlobalAssets.s_wingStatsCSV.GetRowAsStringArray(0);
            for (int i = 0; i < (long)(ulong)rowArray.length; i++)
            {
                try
                {
                    int statType = RxAbilities_StatType.valueOf(PSConverter.ToString(rowArray[i]));
                    statArray.push(statType);
                }
                catch (ArgumentError e)
                {
                    //it's okay to find a row we don't have the internal stat for
                }
            }
            //We need to cache all the powerscore values as well
            statArray.push(s_powerScoreStatType);


            // Loop through all the known stat types and cache values
            for (Array.ArrayEnumeratorStruct enum_ = Array.GetValueEnumerator(statArray); enum_.MoveNext(); )
            {
                object element_ = (object)enum_.Current;
                int statType = PSConverter.ToInt(element_);

                CacheLevels(statType);
            }

            m_statsCached = true;
        }

        /// <summary>
        /// Builds running totals. If the stat rows for levels 0 to 2 hold 5, 2 and 3, the stat
        /// cache becomes 0→5, 1→7, 2→10. Stat levels run from 0 to rows - 2, which equals
        /// GetMaxStatLevel. Milestone totals start at level 1 and run to rows - 1. A stat id with
        /// no name gets no entries.
        /// </summary>
        private void CacheLevels(int statType)
        {

            string s = null;
            try
            {
                s = RxAbilities_StatType.toString(statType);
            }
            catch (ArgumentError e)
            {
                // If we get an error, we might be working with power score, which is a stat we set even though it 
                // isn't an internal stat
                if (statType == s_powerScoreStatType)
                {
                    s = "powerScore";
                }
            }

            if (s != null)
            {

                // Cache stat levels, loop through by adding...
                Dictionary statCache = new Dictionary();
                statCache[0] = RxGlobalAssets.s_wingStatsCSV.GetMappedNumber(s, WING_STATLEVEL_PREFIX + 0, 0); //Zero is a special case and must be handled before loop
                for (int i = 1; i < (int)RxGlobalAssets.s_wingStatsCSV.rows - 1; i++)
                {
                    statCache[i] = PSBinaryOperation.AdditionObjDouble(statCache[i - 1], RxGlobalAssets.s_wingStatsCSV.GetMappedNumber(s, WING_STATLEVEL_PREFIX + PSConverter.ImplicitToString(i), 0));
                }
                m_statDictionary[statType] = statCache;

                // Cache milestone levels
                Dictionary milestoneCache = new Dictionary();
                milestoneCache[1] = RxGlobalAssets.s_wingMilestonesCSV.GetMappedNumber(s, WING_MILESTONELEVEL_PREFIX + 1, 0);
                for (int i = 2; i < (int)RxGlobalAssets.s_wingMilestonesCSV.rows; i++)
                {
                    milestoneCache[i] = PSBinaryOperation.AdditionObjDouble(milestoneCache[i - 1], RxGlobalAssets.s_wingMilestonesCSV.GetMappedNumber(s, WING_MILESTONELEVEL_PREFIX + PSConverter.ImplicitToString(i), 0));
                }
                m_milestonesDictionary[statType] = milestoneCache;
            }

        }

        /// <summary>
        /// Needs both caches filled, which GetWingEffectForStatType ensures first. The result is
        /// the running stat total at the level times the milestone row's own value. Above milestone
        /// 1, it adds the milestone total below it times the stat total at max level. For example,
        /// stat total 7 at level 3, milestone 2's value 1.5, milestone total 1 at level 1 and max
        /// total 10 give 7 * 1.5 + 1 * 10 = 20.5.
        /// </summary>
        private double GetStatAtLevel(int statType, int milestoneLevel, int level)
        {

            string s = null;
            try
            {
                s = RxAbilities_StatType.toString(statType);
            }
            catch (ArgumentError e)
            {
                // If we get an error, we might be working with power score, which is a stat we set even though it 
                // isn't an internal stat
                if (statType == s_powerScoreStatType)
                {
                    s = "powerScore";
                }
            }

            if (s != null && RxGlobalAssets.s_wingStatsCSV.ColExists(s))
            {
                double extraSum = 0;

                // Populate extras for as many as needed (Milestone considerations)
                if (milestoneLevel > 1)
                {
                    extraSum = PSConverter.ToNumber(PSBinaryOperation.MultiplyObjObj(m_milestonesDictionary[statType][milestoneLevel - 1], m_statDictionary[statType][GetMaxStatLevel()]));
                }

                // Filter each to levels above (Has to include root zero level)
                return PSConverter.ToNumber(PSBinaryOperation.AdditionObjDouble(PSBinaryOperation.MultiplyObjDouble(m_statDictionary[statType][level], RxGlobalAssets.s_wingMilestonesCSV.GetMappedNumber(s, WING_MILESTONELEVEL_PREFIX + PSConverter.ImplicitToString(milestoneLevel), 0)), extraSum));

            }
            return 0;
        }

        /// <summary>
        /// A level or milestone of -1 uses the stored one. A level past the max rolls into the next
        /// milestone, so with max 10, level 13 at milestone 2 becomes level 3 at milestone 3. The
        /// result is that level's own stat row, not a running total, times the milestone
        /// multiplier.
        /// </summary>
        public virtual double GetWingEffectForStat(int statType, int level = -1, int milestoneLevel = -1) {
            if (level == -1) {
                level = m_wingStatLevel;
            }
            if (milestoneLevel == -1) {
                milestoneLevel = m_wingMilestoneLevel;
            }

            if (level > GetMaxStatLevel())
            {
                level -= GetMaxStatLevel();
                milestoneLevel++; //we are effectively starting on the next level
            }

            //We need to do this conversion first to test for powerscore

            try
            {
                string statTypeString = RxAbilities_StatType.toString(statType);
                if (RxGlobalAssets.s_wingStatsCSV.ColExists(statTypeString))
                {
                    return RxGlobalAssets.s_wingStatsCSV.GetMappedNumber(statTypeString, WING_STATLEVEL_PREFIX + PSConverter.ImplicitToString(level), 0) * GetMilestoneMultiplier(statType, milestoneLevel);
                }
            }
            catch (ArgumentError e)
            {
                if ((statType) == s_powerScoreStatType && (RxGlobalAssets.s_wingStatsCSV.ColExists("powerScore")))
                {
                    return RxGlobalAssets.s_wingStatsCSV.GetMappedNumber("powerScore", WING_STATLEVEL_PREFIX + PSConverter.ImplicitToString(level), 0) * GetMilestoneMultiplier(statType, milestoneLevel);
                }
            }
            return 0;
        }

        /// <summary>
        /// Cumulative counterpart of GetWingEffectForStat with the same defaults and rollover. It
        /// builds the caches on the first call, then delegates to GetStatAtLevel.
        /// </summary>
        public virtual double GetWingEffectForStatType(int statType, int level = -1, int milestoneLevel = -1)
        {
            double result = 0;

            if (level == -1)
            {
                level = m_wingStatLevel;
            }
            if (milestoneLevel == -1)
            {
                milestoneLevel = m_wingMilestoneLevel;
            }

            if (!m_statsCached)
            {
                CacheStatValues();
            }

            if (level > GetMaxStatLevel())
            {
                level -= GetMaxStatLevel();
                milestoneLevel++; //we are effectively starting on the next level
            }

            result = GetStatAtLevel(statType, milestoneLevel, level);
            return result;
        }
    }

}
