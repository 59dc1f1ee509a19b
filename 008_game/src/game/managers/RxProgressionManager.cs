/*
 * Keeps the level table's row lookups and the player's per-map progression state. CreateLevelMap
 * indexes the levels CSV once into two static maps: group identifier to rows by difficulty, and
 * map name to row. The static helpers resolve rows, difficulties, unlock order and map types from
 * those maps and the CSV. The single instance registers for the server's maps-unlocked message in
 * Reset, rebuilds its flag vector and per-difficulty unlock counts from each message, and answers
 * unlocked/completed/new/viewed queries from them. Before the first message arrives, every flag
 * query returns false.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using engine.asset;
using engine.core;
using engine.social;
using game.asset;
using game.network;


namespace game.managers {

/* RxProgressionManager.as begin */
public class RxProgressionManager : _root.Object {
	
    /// <summary>
    /// Holds the most recently constructed manager, including a duplicate one.
    /// </summary>
    public static RxProgressionManager instance { get { return s_instance; } }
    static RxProgressionManager s_instance = null;
	
    /// <summary>
    /// Each group identifier maps to a six-entry vector of CSV rows indexed by difficulty constant,
    /// built by CreateLevelMap.
    /// </summary>
    static object s_levelInfo;                                             // identifier => csvRow
    static object s_mapNameToRowMap;                                       // map name => csv row
    /// <summary>
    /// Row with the highest unlockOrder seen while building the map; on ties the earlier row wins
    /// because the comparison is strict. Used to wrap around when a map's unlock order is 1.
    /// </summary>
    static int s_csvRowOfLastUnlock = 0;

    /// <summary>
    /// Index accessors used to read and write the dynamically typed maps above.
    /// </summary>
    static readonly PSSetIndex s_levelInfoSetter     = new PSSetIndex();
    static readonly PSGetIndex s_levelInfoGetter     = new PSGetIndex();
    static readonly PSSetIndex s_mapNameToRowSetter  = new PSSetIndex();
    static readonly PSGetIndex s_mapNameToRowGetter  = new PSGetIndex();

    /// <summary>
    /// Becomes true on the first maps-unlocked message and stays true until Reset.
    /// </summary>
    private bool m_unlockMessageReceived = false;
    /// <summary>
    /// Count of unlocked maps per difficulty from the last message, leaving out bounty and dungeon
    /// types; index is a difficulty constant.
    /// </summary>
    private Vector<uint> m_numUnlockedMaps;
    /// <summary>
    /// Flag word per CSV row as sent by the server: 1 unlocked, 2 completed, 4 new, 8 viewed.
    /// </summary>
    private Vector<uint> m_mapState;

    const string DIFFICULTY_IDENTIFIER_NORMAL       = "normal";
    const string DIFFICULTY_IDENTIFIER_HEROIC       = "heroic";
    const string DIFFICULTY_IDENTIFIER_CHAMPION     = "superHeroic";
    const string DIFFICULTY_IDENTIFIER_DUNGEON      = "dungeon";
    const string DIFFICULTY_IDENTIFIER_EVENT        = "event";
    const string DIFFICULTY_IDENTIFIER_ARENA        = "arena";

    /// <summary>
    /// Numeric difficulties index both the per-group row vectors and m_numUnlockedMaps, so they
    /// must stay in 0..NUM_DIFFICULTIES-1.
    /// </summary>
    public const int DIFFICULTY_UNDEFINED   = -1;
    public const int DIFFICULTY_NORMAL      = 0;
    public const int DIFFICULTY_HEROIC      = 1;
    public const int DIFFICULTY_CHAMPION    = 2;
    public const int DIFFICULTY_DUNGEON     = 3;
    public const int DIFFICULTY_EVENT       = 4;
    public const int DIFFICULTY_ARENA       = 5;
    /// <summary>
    /// Map state operations the debug console sends, numbered after the two this class sends
    /// itself (0 clears the new flag, 1 marks the map viewed).
    /// </summary>
    public const int PROGRESSION_OPERATION_UNLOCK = 2;
    public const int PROGRESSION_OPERATION_COMPLETE = 3;
    public const int NUM_DIFFICULTIES       = 6;

    /// <summary>
    /// On a duplicate the error is logged and Reset is skipped, so the new object never registers
    /// its listener, yet s_instance still points at it.
    /// </summary>
    public RxProgressionManager(RxTransactionServer server) {
        if (s_instance != null) {
            RxLog.Error("Duplicate RxProgressionManager was instantiated!");
        }
        else {
            Reset(server);
        }
        s_instance = this;
    }

    /// <summary>
    /// Rows start at 1, so row 0 is never a level; each row with a non-empty group is placed in its
    /// group's vector at its difficulty, and every row is added to the name map.
    /// </summary>
    public static void CreateLevelMap() {
        //only create if it hasn't already been made
        if (PSConverter.ToBoolean(s_levelInfo)) return;

        s_levelInfo      = _root.Object_fn.Object();
        s_mapNameToRowMap  = _root.Object_fn.Object();
        int highestUnlockOrder = 0;
        for (int ii = 1; ii < RxGlobalAssets.s_levelsCSV.rows; ++ii) {
            string levelId    = RxGlobalAssets.s_levelsCSV.GetColString("identifier", ii);
            string groupKey   = RxGlobalAssets.s_levelsCSV.GetColString("groupIdentifier", ii);
            if (PSConverter.ToBoolean(groupKey) && _root.String.get_length(groupKey) > 0) {
                if(!PlayScript.Dynamic.hasOwnProperty(s_levelInfo, groupKey)) {
                    // The vector starts as six zeros, so a difficulty the group has no row for
                    // reads back as 0, not -1.
                    s_levelInfoSetter.SetIndexToReference<Vector<int>>(s_levelInfo, groupKey, new Vector<int>(NUM_DIFFICULTIES, false));
                }

                int difficulty  = RxProgressionManager.GetDifficultyForMap(levelId);
                Vector<int> difficultyArray = s_levelInfoGetter.GetIndexToReference<Vector<int>>(s_levelInfo, groupKey);
                // A second row with the same group and difficulty overwrites the first.
                difficultyArray[difficulty] = ii;

                int unlockOrder = RxGlobalAssets.s_levelsCSV.GetColInt("unlockOrder", ii);
                if(unlockOrder > highestUnlockOrder) {
                    highestUnlockOrder = unlockOrder;
                    s_csvRowOfLastUnlock = ii;
                }
            }
            // Rows without a group identifier still get a name entry, so GetCSVRowForMapName finds
            // them.
            s_mapNameToRowSetter.SetIndexToInt(s_mapNameToRowMap, levelId, ii);
        }
    }

    /// <summary>
    /// Returns the live vector stored in the map, or null before CreateLevelMap or for an unknown
    /// group.
    /// </summary>
    public static Vector<int> GetAllCSVRowsForGroupIdentifier(string groupIdentifier) {
        if(PSConverter.ToBoolean(s_levelInfo) && PlayScript.Dynamic.hasOwnProperty(s_levelInfo, groupIdentifier)) {
            return s_levelInfoGetter.GetIndexToReference<Vector<int>>(s_levelInfo, groupIdentifier);
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// Returns -1 for an unknown group or an out-of-range difficulty, and 0 when the group exists
    /// but has no row at that difficulty.
    /// </summary>
    public static int GetCSVRowForGroupIdentifier(string groupIdentifier, int difficulty = DIFFICULTY_NORMAL) {
        Vector<int> difficultyArray = GetAllCSVRowsForGroupIdentifier(groupIdentifier);
        if(difficultyArray != null && difficulty >= DIFFICULTY_NORMAL && difficulty < NUM_DIFFICULTIES) {
            return difficultyArray[difficulty];
        }
        return -1;
    }

    /// <summary>
    /// Returns -1 before CreateLevelMap or for an unknown name; callers pass -1 on, and the flag
    /// checks treat it as not set.
    /// </summary>
    public static int GetCSVRowForMapName(string mapName) {
        if(PSConverter.ToBoolean(s_mapNameToRowMap) && PlayScript.Dynamic.hasOwnProperty(s_mapNameToRowMap, mapName)) {
            return s_mapNameToRowGetter.GetIndexToInt(s_mapNameToRowMap, mapName);
        }
        else {
            return -1;
        }
    }
	
    public static int GetCSVRowForMapWithGroupIdentifier(string groupIdentifier, int difficulty) {
        if(PlayScript.Dynamic.hasOwnProperty(s_levelInfo, groupIdentifier)) {
            Vector<int> levelInfo = s_levelInfoGetter.GetIndexToReference<Vector<int>>(s_levelInfo, groupIdentifier);
            if(levelInfo != null && difficulty < levelInfo.length) {
                return levelInfo[difficulty];
            }
        }
        return -1;
    }

    /// <summary>
    /// Finds the row at the same difficulty in the group whose normal-row unlockOrder is one lower.
    /// Example: a heroic map whose group's normal row has unlockOrder 5 looks for the first row
    /// with unlockOrder 4 and returns that row's group at heroic.
    /// </summary>
    public static int GetCSVRowOfMapThatUnlocksMap(int csvRow)
    {
        int difficulty  = GetDifficultyForCSVRow(csvRow);
        string groupKey   = RxGlobalAssets.s_levelsCSV.GetColString("groupIdentifier", csvRow);

        csvRow = GetCSVRowForGroupIdentifier(groupKey, DIFFICULTY_NORMAL);
        if ( csvRow == -1 )
        {
            return -1;
        }

        // The unlock order always comes from the group's normal row, so all difficulties of a
        // group share it.
        int unlockOrder = RxGlobalAssets.s_levelsCSV.GetColInt("unlockOrder", csvRow) - 1;
        // Unlock order 1 wraps to the group of the last unlock and steps down one difficulty, e.g.
        // heroic becomes normal.
        if ( unlockOrder == 0 )
        {
            csvRow = s_csvRowOfLastUnlock;

			if ( difficulty != 0 )
				difficulty--;
        }
        else if ( unlockOrder >= 0 )
        {
            // The first row with the wanted order may have any difficulty; only its group is used
            // below.
            csvRow = -1;
            for (int i=1;i<RxGlobalAssets.s_levelsCSV.rows;++i)
            {
                if ( RxGlobalAssets.s_levelsCSV.GetColInt("unlockOrder", i) == unlockOrder )
                {
                    csvRow = i;
                    break;
                }
            }
        }

        // When the original unlockOrder is 0 or less, neither branch runs and csvRow is still the
        // map's own normal row, so the result is the map's own group at the same difficulty.
        if ( csvRow != -1 )
        {
            groupKey       = RxGlobalAssets.s_levelsCSV.GetColString("groupIdentifier", csvRow);
            csvRow            = GetCSVRowForGroupIdentifier(groupKey, difficulty);
        }

        return csvRow;
    }

    /// <summary>
    /// Returns the mission's mapsUnlockedAtStart column as an array, or null if the mission row
    /// doesn't exist.
    /// </summary>
    public static Array GetMapsUnlockedForMission(string missionId) {
        RxAssetCSV missionCSV = RxGlobalAssets.s_missionCSV;
        if (missionCSV.RowExists(missionId)) {
            return missionCSV.GetMappedStringArray("mapsUnlockedAtStart", missionId);
        }
        return null;
    }

    /// <summary>
    /// Maps for completeMap missions come from taskArgument; otherwise the first map the mission
    /// unlocks is used; null if neither applies.
    /// </summary>
    public static string GetMapNameForMission(string missionId) {
        string mapName = null;
        RxAssetCSV missionCSV = RxGlobalAssets.s_missionCSV;
        if (missionCSV.RowExists(missionId)) {
            if (missionCSV.GetMappedString("taskType", missionId) == "completeMap") {
                mapName = missionCSV.GetMappedString("taskArgument", missionId);
            } else {
                Array mapIds = GetMapsUnlockedForMission(missionId);
                if(mapIds != null && mapIds.length > 0) {
                    mapName = PSConverter.ImplicitToString(mapIds[0]);
                }
            }
        }
        return mapName;
    }

    /// <summary>
    /// Reads unlockOrder from the group's normal-difficulty row, so every difficulty of a map
    /// reports the same order.
    /// </summary>
    public static int GetUnlockOrderForMapCSVRow(int csvRow) {
        string groupKey = RxGlobalAssets.s_levelsCSV.GetColString("groupIdentifier", csvRow);
        int viewCsvRowForMap = GetCSVRowForGroupIdentifier(groupKey, 0);
        return RxGlobalAssets.s_levelsCSV.GetColInt("unlockOrder", viewCsvRowForMap);
    }

    public static int GetDifficultyForCSVRow(int csvRow) {
        string diffString = RxGlobalAssets.s_levelsCSV.GetColString("difficulty", csvRow);
        return GetDifficultyForIdentifier(diffString);
    }

    /// <summary>
    /// Only null or "none" give DIFFICULTY_UNDEFINED; any other name goes through
    /// GetDifficultyForIdentifier, which never returns it.
    /// </summary>
    public static int GetDifficultyForMap(string mapName) {
        if(mapName == null || mapName == "none") {
            return DIFFICULTY_UNDEFINED;
        }
        string diffString = RxGlobalAssets.s_levelsCSV.GetMappedString("difficulty", mapName);
        return GetDifficultyForIdentifier(diffString);
    }

    /// <summary>
    /// Uses the difficulty of the first map in the mission's comma-separated mapsUnlockedAtStart;
    /// an empty or null column gives normal.
    /// </summary>
    public static int GetDifficultyForMission(string missionId) {
        string initiallyUnlockedMap = RxGlobalAssets.s_missionCSV.GetMappedString("mapsUnlockedAtStart", missionId) ;

        if (initiallyUnlockedMap != null && _root.String.get_length(initiallyUnlockedMap) > 0) {
            Array mapIds = _root.String.split(initiallyUnlockedMap, ",", int.MaxValue);

            if(_root.String.get_length(initiallyUnlockedMap) > 0 ) {
                if ("mapsUnlockedAtStart" == PSConverter.ImplicitToString(mapIds[0]))
                    RxLog.Warning("get difficulty for invalid mission", _root.Object_fn.Object(new string[]{"missionId", "mapName"}, new object[]{missionId, mapIds[0]}));

                return GetDifficultyForMap(PSConverter.ToString(mapIds[0]));
            }
        }
        return DIFFICULTY_NORMAL;
    }

    public static bool IsSpecialMapWithSocialPresenceTurnedOff(string mapName)
    {
        bool isSpecialMap = false;
        if ( mapName == "goldfarm_b01m09d")
        {
            isSpecialMap = true;
        }
        return isSpecialMap;
    }

    /// <summary>
    /// The placeholder names "none", "default" and "emptylevel" return false without reading the
    /// CSV; the type checks below follow the same pattern.
    /// </summary>
    public static bool IsBountyMap(string mapName) {
        if(mapName == "none" || mapName == "default" || mapName == "emptylevel") {
            return false;
        }
        string typeString = RxGlobalAssets.s_levelsCSV.GetMappedString("type", mapName);
        return typeString == "bounty";
    }

    public static bool IsDungeonMap(string mapName) {
        if(mapName == "none" || mapName == "default" || mapName == "emptylevel") {
            return false;
        }
        string typeString = RxGlobalAssets.s_levelsCSV.GetMappedString("type", mapName);
        return typeString == DIFFICULTY_IDENTIFIER_DUNGEON;
    }

    public static bool IsArenaMap(string mapName)
    {
        if (mapName == "none" || mapName == "default" || mapName == "emptylevel")
        {
            return false;
        }
        string typeString = RxGlobalAssets.s_levelsCSV.GetMappedString("type", mapName);
        return typeString == DIFFICULTY_IDENTIFIER_ARENA;
    }

    public static bool IsDeathmatchMap(string mapName)
    {
        if (mapName == "none" || mapName == "default" || mapName == "emptylevel")
        {
            return false;
        }
        string typeString = RxGlobalAssets.s_levelsCSV.GetMappedString("type", mapName);
        return typeString == "deathmatch";
    }

    public static bool IsTeamDeathmatchMap(string mapName)
    {
        if (mapName == "none" || mapName == "default" || mapName == "emptylevel")
        {
            return false;
        }
        string typeString = RxGlobalAssets.s_levelsCSV.GetMappedString("type", mapName);
        return typeString == "teamDeathmatch";
    }

    /// <summary>
    /// True for both deathmatch and teamDeathmatch types.
    /// </summary>
    public static bool IsPVPMap(string mapName)
    {
        if (mapName == "none" || mapName == "default" || mapName == "emptylevel")
        {
            return false;
        }
        string typeString = RxGlobalAssets.s_levelsCSV.GetMappedString("type", mapName);
        return ( typeString == "teamDeathmatch" || typeString == "deathmatch" );
    }

    public static bool IsGuildRaidMap(string mapName)
    {
        if (mapName == "none" || mapName == "default" || mapName == "emptylevel")
        {
            return false;
        }
        string typeString = RxGlobalAssets.s_levelsCSV.GetMappedString("type", mapName);
        return typeString == "guildRaid";
    }

    public static bool IsMapAPetRaidMap(string mapName)
    {
        if (mapName == "none" || mapName == "default" || mapName == "emptylevel")
        {
            return false;
        }
        string typeString = RxGlobalAssets.s_levelsCSV.GetMappedString("type", mapName);
        return ( typeString == "petraid" );
    }

    /// <summary>
    /// Any positive autoplay value counts as enabled.
    /// </summary>
    public static bool IsMapAutoplayEnabled(string mapName)
    {
        if (mapName == "none" || mapName == "default" || mapName == "emptylevel")
        {
            return false;
        }
        int autoplayValue = RxGlobalAssets.s_levelsCSV.GetMappedInt("autoplay", mapName);
        return autoplayValue > 0;
    }

    /// <summary>
    /// Checks the map currently loaded, as reported by RxMaster.
    /// </summary>
    public static bool IsInPetRaidMap() {

        return IsMapAPetRaidMap(RxMaster.GetMapName());
    }

    public static bool IsInGuildRaidMap() {

        return IsGuildRaidMap(RxMaster.GetMapName());
    }

    /// <summary>
    /// Any value without a case here, arena included, maps to "normal".
    /// </summary>
    public static string GetIdentifierForDifficulty(int difficulty) {
        switch(difficulty) {
            case DIFFICULTY_NORMAL:
                return DIFFICULTY_IDENTIFIER_NORMAL;
            case DIFFICULTY_HEROIC:
                return DIFFICULTY_IDENTIFIER_HEROIC;
            case DIFFICULTY_CHAMPION:
                return DIFFICULTY_IDENTIFIER_CHAMPION;
            case DIFFICULTY_DUNGEON:
                return DIFFICULTY_IDENTIFIER_DUNGEON;
            case DIFFICULTY_EVENT:
                return DIFFICULTY_IDENTIFIER_EVENT;				
			default:
                return DIFFICULTY_IDENTIFIER_NORMAL;
        }
     }

    /// <summary>
    /// Unknown or empty strings map to normal, so a missing difficulty column reads as normal.
    /// </summary>
    public static int GetDifficultyForIdentifier(string difficulty) {
        switch(difficulty) {
            case DIFFICULTY_IDENTIFIER_NORMAL:
                return DIFFICULTY_NORMAL;
            case DIFFICULTY_IDENTIFIER_HEROIC:
                return DIFFICULTY_HEROIC;
            case DIFFICULTY_IDENTIFIER_CHAMPION:
                return DIFFICULTY_CHAMPION;
            case DIFFICULTY_IDENTIFIER_DUNGEON:
                return DIFFICULTY_DUNGEON;
            case DIFFICULTY_IDENTIFIER_EVENT:
                return DIFFICULTY_EVENT;
            case DIFFICULTY_IDENTIFIER_ARENA:
                return DIFFICULTY_ARENA;
            default:
                return DIFFICULTY_NORMAL;
        }
    }

    /// <summary>
    /// Valid rows run from 1 to rows-1; anything else gives null, which
    /// SendMapStateOperationRequest uses as its validity check.
    /// </summary>
    public static string GetMapIdentifierWithCSVRow(int csvRow) {
        if(csvRow > 0 && csvRow < RxGlobalAssets.s_levelsCSV.rows) {
            return RxGlobalAssets.s_levelsCSV.GetColString("identifier", csvRow);
        }
        return null;
    }

    /// <summary>
    /// Too small a party returns false and shows the warning dialog only when showWarningDialog is
    /// set; a party at or above the recommendation passes silently.
    /// </summary>
    public static bool CheckPartySizeForMap(string mapName, bool showWarningDialog = true) {
        int recommendedPartySize   = GetRecommendedPartySizeForMap(mapName);
        int numPartyMembers        = RxPartyManager.instance.GetNumPartyMembers();

        bool partySizeIsOk = numPartyMembers >= recommendedPartySize;

        if(!partySizeIsOk) {
            if(showWarningDialog) {
                game.ui3d.core.Rx3DDialogManager.instance.ShowPartySizeWarningDialog(mapName);
            }
        }

        return partySizeIsOk;
    }

    public static int GetRecommendedPartySizeForMap(string mapName) {
        return RxGlobalAssets.s_levelsCSV.GetMappedInt("recommendedPartySize", mapName);
    }


    // difficulty stuff
    public static int GetDifficultyLevelReq(int difficulty) {
        switch(difficulty) 
        { 
            case RxProgressionManager.DIFFICULTY_CHAMPION:
            {
                return RxLaunchParameters.GetInt("championDifficultyLevelReq");
            }
        }
        return 1;
    }

    /// <summary>
    /// Returns false when no local hero exists yet.
    /// </summary>
    public static bool IsDifficultyLevelReqMet(int difficulty) {
        bool meetsLevelReq = false;
        game.actor.RxHeroLocal localHero = game.actor.RxHeroLocal.FindPlayer() as game.actor.RxHeroLocal;
        if (localHero != null) {
            meetsLevelReq = localHero.GetLevel() >= GetDifficultyLevelReq(difficulty);
        }

        return meetsLevelReq;
    }

    /// <summary>
    /// Compares unlock orders: the row is enabled when its order is at or below the order of the
    /// map named by the lastUnlockedChampionMap launch parameter, looked up in the name map without
    /// a presence check.
    /// </summary>
    public static bool IsChampionModeEnabledForMap(int csvRow) {
        string heroicModeUnlockedMapName       = RxLaunchParameters.GetString("lastUnlockedChampionMap");
        int    heroicModeUnlockedMapCsvRow     = GetUnlockOrderForMapCSVRow(s_mapNameToRowGetter.GetIndexToInt(s_mapNameToRowMap, heroicModeUnlockedMapName));

        bool result = (GetUnlockOrderForMapCSVRow(csvRow)) <= heroicModeUnlockedMapCsvRow;
        return result;
    }

    /// <summary>
    /// Replaces all progression state from the message, then tells the UI to refresh.
    /// </summary>
    private void OnMapsUnlockedMessage(game.messages.progression.RxProgression_MapsUnlockedMessage msg) {
        m_unlockMessageReceived = true;
        // A fixed-length vector with one slot per CSV row, so rows the message omits read as 0.
        m_mapState              = new Vector<uint>((uint)RxGlobalAssets.s_levelsCSV.rows, true);
        m_numUnlockedMaps       = new Vector<uint>(NUM_DIFFICULTIES, false);

        foreach (game.messages.progression.RxProgression_MapState map in msg.mapState) {
            int csvRow = (int)map.csvRow;
            // Rows outside the table are logged and skipped instead of writing past the vector.
            if ((csvRow < 0) || (csvRow >= m_mapState.length)) {
                RxLog.Error("illegal level csvRow", _root.Object_fn.Object(new string[]{"csvRow", "numLevelRows"}, new object[]{csvRow, m_mapState.length}));
                continue;
            }
            m_mapState[csvRow] = map.flags;

            // This holds the row's type column, not its group; bounty and dungeon maps are kept
            // out of the per-difficulty counts.
            string groupKey = RxGlobalAssets.s_levelsCSV.GetColString("type", csvRow);
            if (       (groupKey!="bounty")
                    && (groupKey!=RxProgressionManager.DIFFICULTY_IDENTIFIER_DUNGEON)
                    && ( (map.flags & 1u)!=0) ) {

                int difficulty = GetDifficultyForCSVRow(csvRow);
                if ((difficulty < 0) || (difficulty >= NUM_DIFFICULTIES)) {
                    RxLog.Error("illegal level difficulty", _root.Object_fn.Object(new string[]{"difficulty", "csvRow", "levelId"}, new object[]{difficulty, csvRow, RxGlobalAssets.s_levelsCSV.GetColString("identifier", csvRow)}));
                    continue;
                }
                // Only maps with the unlocked bit contribute to their difficulty's count.
                ++m_numUnlockedMaps[difficulty];
            }
        }
        game.ui.core.RxUI.OnMapProgressionStateUpdated();
    }

    /// <summary>
    /// Clears the received flag and registers the handler with the given server.
    /// </summary>
    public virtual void Reset(RxTransactionServer server) {
        m_unlockMessageReceived = false;
        server.AddListener(game.messages.progression.RxProgression_MapsUnlockedMessage.messageId, new System.Action<game.messages.progression.RxProgression_MapsUnlockedMessage>(OnMapsUnlockedMessage));
    }

    public virtual bool MapsUnlockedMessageReceived() {
        return m_unlockMessageReceived;
    }

    public virtual bool IsFlagSetForMap(int csvRow, uint flag) {
        // False before any message, and for row 0, negative rows or rows past the table.
        return (m_mapState == null) ? false : (csvRow>0 && csvRow<m_mapState.length) && ((m_mapState[csvRow] & flag) != 0);
    }

    /// <summary>
    /// Normal is always unlocked; other difficulties need at least one counted unlocked map in the
    /// last message.
    /// </summary>
    public virtual bool IsDifficultyUnlocked(int difficutly) {
        if (difficutly==DIFFICULTY_NORMAL) {
            return true;
        }
        return (difficutly >= 0) && (difficutly < NUM_DIFFICULTIES) && (m_numUnlockedMaps!=null) && (m_numUnlockedMaps[difficutly]!=0);
    }

    /// <summary>
    /// Heroic and champion depend on the mission named in launch parameters; other difficulties, or
    /// a missing parameter, fall back to the unlocked-map count.
    /// </summary>
    public virtual bool IsDifficultyUnlockMissionComplete(int difficutly) {
        if (difficutly==DIFFICULTY_NORMAL) {
            return true;
        }
        string unlockMissionId = null;
        if (difficutly == DIFFICULTY_HEROIC){
            unlockMissionId = RxLaunchParameters.GetString("heroicUnlockMission");
        } else if (difficutly == DIFFICULTY_CHAMPION){
            unlockMissionId = RxLaunchParameters.GetString("championUnlockMission");
        }
        if (unlockMissionId != null){
            return game.mission.RxMissionManager.instance.IsMissionCompleted(unlockMissionId);
        } else {
            return IsDifficultyUnlocked(difficutly);
        }
    }

    /// <summary>
    /// Scans champion down to normal and returns the first that passes; normal always passes, so
    /// dungeon, event and arena are never returned.
    /// </summary>
    public virtual int GetHighestDifficultyUnlocked() {
        for (int difficultyLevel=DIFFICULTY_CHAMPION; difficultyLevel>=0; --difficultyLevel) {
            if (IsDifficultyUnlockMissionComplete(difficultyLevel)) {
                return difficultyLevel;
            }
        }
        return 0;
    }

    public virtual bool IsMapUnlocked(string mapName) {
        return IsMapCSVRowUnlocked(GetCSVRowForMapName(mapName));
    }

    /// <summary>
    /// The unlockAllMaps launch parameter overrides everything; otherwise the optional level check,
    /// the difficulty unlock and the row's unlocked bit must all hold.
    /// </summary>
    public virtual bool IsMapCSVRowUnlocked(int csvRow, bool checkLevelReqs = false) {
        int difficulty  = GetDifficultyForCSVRow(csvRow);

        bool levelReqChecksOK = !checkLevelReqs || IsDifficultyLevelReqMet(difficulty);

        return RxLaunchParameters.GetBoolean("unlockAllMaps")   || (levelReqChecksOK && this.IsDifficultyUnlocked(difficulty) && IsFlagSetForMap(csvRow,1u));
    }

    public virtual bool IsMapCompleted(string mapName) {
        return IsMapCSVRowCompleted(GetCSVRowForMapName(mapName));
    }

    public virtual bool IsMapCSVRowCompleted(int csvRow) {
        return IsFlagSetForMap(csvRow,2u);
    }

    public virtual bool IsMapNew(string mapName) {
        return IsFlagSetForMap(GetCSVRowForMapName(mapName), 4u);
    }

    public virtual bool IsMapViewed(string mapName) {
        return IsFlagSetForMap(GetCSVRowForMapName(mapName), 8u);
    }

    /// <summary>
    /// Sends the request only while the new bit is set, so repeated calls cost no messages.
    /// </summary>
    public virtual void ClearNewFlagForMap(string mapName) {
        if (IsMapNew(mapName)) {
            SendMapStateOperationRequest(GetCSVRowForMapName(mapName), 0);
        }
    }

    /// <summary>
    /// Skips the request when the viewed bit is already set.
    /// </summary>
    public virtual void MarkMapAsViewed(string mapName) {
        if (!IsMapViewed(mapName)) {
            SendMapStateOperationRequest(GetCSVRowForMapName(mapName), 1);
        }
    }

    /// <summary>
    /// Rows outside 1..rows-1 are logged and dropped; valid requests go through the static
    /// transaction server instance.
    /// </summary>
    public virtual void SendMapStateOperationRequest(int csvRow, int action) {

        if (GetMapIdentifierWithCSVRow(csvRow) == null)
        {
            RxLog.Error("Attempted to perform a map operation on an invalid csv row: " + csvRow + ", action: " + action);
            return;
        }

        game.messages.progression.RxProgression_MapStateOperation operationRequest = new game.messages.progression.RxProgression_MapStateOperation();
        operationRequest.csvRow = (uint)csvRow;
        operationRequest.action  = (uint)action;
        game.network.RxTransactionServer.instance.SendMessage(operationRequest);
    }

    /// <summary>
    /// Lists only rows with any flag set; a completed row prints just "completed", otherwise each
    /// of unlocked, new and viewed that applies.
    /// </summary>
    public virtual void PrintMapStateToConsole() {
        string message = "---- Map Completion Status ----\n";
        string identifier;
        uint lastCsvRow = m_mapState.length;
        for (int csvRow=0; csvRow<lastCsvRow; ++csvRow) {
            if (m_mapState[csvRow] != 0) {
                identifier = RxGlobalAssets.s_levelsCSV.GetColString("identifier", csvRow);
                message += identifier + ": ";
                if (IsFlagSetForMap(csvRow, 2u)) {
                    message += "completed ";
                } else {
                    if (IsFlagSetForMap(csvRow, 1u)) {
                        message += "unlocked ";
                    }
                    if (IsFlagSetForMap(csvRow, 4u)) {
                        message += "new ";
                    }
                    if (IsFlagSetForMap(csvRow, 8u)) {
                        message += "viewed ";
                    }
                }
                message += "\n";
            }
        }
        RxLog.Debug(message);
    }

}
/* RxProgressionManager.as end */

}
