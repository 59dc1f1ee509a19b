/*
 * Holds the game client's UI state in static fields and routes game, network and input events into
 * dialogs, the HUD, tutorials, telemetry and a UI-level event dispatcher. Initialize must run
 * first, because it stores the stage and creates the dispatcher and update queues that most other
 * methods use without checks; SetView3D then registers the transaction-server and guild listeners.
 * Each frame, UpdateAll sends throttled stage-size telemetry, polls keyboard shortcuts, updates
 * queued elements and then applies removals deferred during that pass. Tutorials start through
 * CheckStartTutorialScript, which uses a trigger index built once by InitializeTutorial;
 * completed, in-progress and group state live in dynamic objects that server messages and map
 * changes replace. A bitmask of UI state flags, which starts with game-loading set, gates key
 * handling, map changes, store events and deferred bounty checks.
 */
using game.inventory;
using System;
using flash.display;
using flash.events;
using flash.net;
using flash.text;
using _root;
using away3d;

using engine.core;
using engine.sound;
using engine.asset;
using game.asset;
using game.managers;
using engine.tween;
using engine.network;
using game.ui.core;
using game.ui.events;
using game.ui.tutorial;
using game.actor;
using game.store;
using game.events;
using game.network;
using game.core;
using game.mission;
using game.messages.mission;
using game.messages.party;
using game.messages.quest;
using game.messages.telemetry;
using engine.social;
using game.messages.inventory;
using game.messages.progression;
using game.messages.simulation;
using game.messages.statistics;
using game.quest;
using game.graphics;
using game.graphics.away3d;
using System.Reflection;
using ui;

using game.ui3d.core;
using game.ui3d.quest;
using game.ui3d.hud;
using game.ui3d.panels;
using game.ui3d.inventory;
using game.telemetry;
using game.specialevents;
using game.scoring;
using game.localization;
using game.pvp;
using game.battlepets;
using game.arena;
using Object = _root.Object;
using Array = _root.Array;
using Math = _root.Math;

namespace game.ui.core
{
	public class RxUI : Object
	{
		/// <summary>
		/// Number of stage pixels per application unit, set by InitializeApplicationSize. On a
		/// hi-res tablet it is 2, so the inverse is 0.5.
		/// </summary>
		public static double rootScaleFactor { get { return s_rootScaleFactor; } }
		public static double rootInverseScaleFactor { get { return 1.0 / s_rootScaleFactor; } }
		/// <summary>
		/// These report the computed application size, not the raw stage size. On a hi-res tablet
		/// they are half the stage dimensions.
		/// </summary>
		public static int stageWidth { get { return s_applicationWidth; } }
		public static int stageHeight { get { return s_applicationHeight; } }

		public const int MINIMUM_STAGE_WIDTH = 760;
		public const int MINIMUM_STAGE_HEIGHT = 596;

	    /// <summary>
	    /// Bits OR-ed into s_stateFlag by SetUIStateFlag. Any set bit blocks CanUIChangeMap, and
	    /// the loading bit also silences CheckKeys and store events.
	    /// </summary>
	    public const uint STATE_FLAG_GAME_LOADING = (1 << 0);
        public const uint STATE_FLAG_SIMULATION_CHANGING_MAP = (1 << 1);
	    public const uint STATE_FLAG_PARTY_VOTE_IN_PROGRESS = (1 << 2);
		public const uint STATE_FLAG_TOWN_CONFIRMATION_DIALOG_VISIBLE = (1 << 3);
		/// <summary>
		/// Tutorial id reserved for the game-start trigger. CheckStartTutorialScript logs and skips
		/// any CSV row that uses it with another trigger.
		/// </summary>
		public const string TUTORIAL_FLAG_NEW_GAME = "killbandits01";

		private const int TOOLTIP_OFFSET = 20;
		private const int TOOLTIP_EDGE_PADDING = 10;
        private const uint IDLE_PING_INTERVAL = 10;  /// Number of secs between idle pings
		private const double TOP_LEVEL_MOUSE_SHIELD_ALPHA = 0.6;

		/// <summary>
		/// Stage passed to Initialize. Its size, focus and display state are read throughout, so
		/// most methods assume Initialize has already run.
		/// </summary>
		private static Stage s_stage = null;
		/// <summary>
		/// Elements updated once per UpdateAll. Their order is not kept, because removal swaps the
		/// last element into the freed slot.
		/// </summary>
		private static Vector<RxIUpdatableElement> s_updateQueue = null;
		/// <summary>
		/// Removals requested while UpdateAll is iterating the queue. They are drained after the
		/// pass, so the foreach never sees the vector change.
		/// </summary>
		private static Vector<RxIUpdatableElement> s_pendingRemovalQueue = null;
		private static EventDispatcher s_eventDispatcher = null;
		/// <summary>
		/// Starts with the loading bit set, so the UI counts as loading until OnGameLoadComplete or
		/// OnWelcomeScreenShown clears it.
		/// </summary>
		private static uint s_stateFlag = STATE_FLAG_GAME_LOADING;
		/// <summary>
		/// True only inside UpdateAll's update loop. While true, Add and Remove defer their changes
		/// to the queue.
		/// </summary>
		private static bool s_processingUpdates = false;
		private static View3D s_view3D = null;
		private static RxActor s_targetActor = null;
		/// <summary>
		/// Set when the server reports that the player joined an already completed level.
		/// OnGameLoadComplete consumes it once to open the level complete dialog.
		/// </summary>
		private static bool s_showLevelCompleteOnLoad = false;
		/// <summary>
		/// Guards the one-time welcome, intro and game-load sequence that runs for the first local
		/// hero.
		/// </summary>
		private static bool s_userLoaded = false;
		/// <summary>
		/// Persistent UI property bits from the server record. SetUIPropertyValue changes them
		/// locally and sends each change back to the server.
		/// </summary>
		private static uint s_uiFlags = 0;
		/// <summary>
		/// For each player class index, the level at which the skills panel was last viewed.
		/// </summary>
		private static Vector<uint> s_levelOnLastSkillsPanelView = null;
		/// <summary>
		/// Dynamic objects used as sets keyed by tutorial id or group name. Initialize, progression
		/// record messages and map changes replace them with new objects.
		/// </summary>
		private static dynamic s_completedTutorials = Object_fn.Object();
		private static dynamic s_inprogressTutorials = Object_fn.Object();
		private static dynamic s_activeTutorialGroups = Object_fn.Object();
		/// <summary>
		/// Non-zero when the server record says a skill rune has been equipped.
		/// </summary>
		private static uint s_hasEquippedSkillRune = 0;
		private static Vector<game.messages.persist.RxPersist_ShowPanelTime> s_showPanelTimes = null;
		/// <summary>
		/// Dates copied from server messages. Each stays NaN until its message arrives.
		/// </summary>
		private static double s_creationDate = double.NaN;
		private static double s_lastResetDate = double.NaN;
		private static double s_installDate = double.NaN;
		private static bool s_initialLoadComplete = false;
		/// <summary>
		/// The dirty flag starts true and the timer starts at MaxValue, so the first UpdateAll
		/// sends the size at once. After that, resize telemetry goes out at most once every 5
		/// seconds.
		/// </summary>
		private static bool s_serverStageSizeDirty = true;
		private const double c_minTimeBetweenServerStageSizeUpdates = 5.0;
		private static double s_timeSinceServerStageSizeUpdate = double.MaxValue;
		private static bool s_displayActorInfo = false;
		private static bool s_displayActorBounds = false;
		/// <summary>
		/// Set by any key up or stage mouse down. UpdateAll sends an idle ping only while it is set
		/// and clears it after the ping.
		/// </summary>
		private static bool s_uiClicked = false;
        private static double s_idleInterval = 0.0;
        /// <summary>
        /// Quest whose start dialog sequence is pending. OnQuestStateChanged sets it and
        /// OnChangingMap clears it.
        /// </summary>
        private static string s_queuedQuest = null;
		/// <summary>
		/// Records a bounty check requested while loading, so that OnGameLoadComplete can run it
		/// later.
		/// </summary>
		private static bool s_checkForPlayableBounties = false;
		/// <summary>
		/// Last display state seen by OnStageResized, used to detect a switch between windowed and
		/// fullscreen.
		/// </summary>
		private static string s_stageDisplayState = null;
		/// <summary>
		/// Tutorial CSV cache built by InitializeTutorial: the split trigger arguments for each
		/// row, and a map from trigger name to its row indices.
		/// </summary>
		private static Vector<Array> s_triggerArguments = null;
		private static dynamic s_triggerRows = null;
		/// <summary>
		/// Stays -1 until InitializeTutorial looks up the triggerArgument column.
		/// </summary>
		private static int s_triggerArgumentColumn = -1;
		private static int s_applicationWidth = 0;
		private static int s_applicationHeight = 0;
		private static double s_rootScaleFactor = 1.0;
		private static bool s_localCacheDialogShown = false;

		/// <summary>
		/// Dialogs opened by the bounty and dungeon checks. Each field is non-null while its dialog
		/// is open and is nulled by the dialog's hide callback, which stops a second copy from
		/// opening.
		/// </summary>
		private static RxActivateBountyDialog s_bountyConfirmDialog3d = null;
		private static RxActivateDungeonDialog s_dungeonConfirmDialog3d = null;
		private static RxDenyDungeonDialog s_dungeonDenyDialog3d = null;

		/// Initialize
		public static void Initialize(Stage stage, DisplayObjectContainer parent)
		{
			// The stage must be stored before the size helpers run, because their desktop path
			// reads it.
			s_stage = stage;
			s_eventDispatcher = new EventDispatcher();

			// Seeds the size from the target defaults. InitializeApplicationSize overwrites both
			// values right away from the actual stage.
			s_applicationWidth = GetDefaultAppWidth();
			s_applicationHeight = GetDefaultAppHeight();

			InitializeApplicationSize();

			// Tutorial state starts empty on each Initialize, so anything left in these static
			// sets by an earlier run is discarded.
			s_completedTutorials = Object_fn.Object();
			s_inprogressTutorials = Object_fn.Object();
			s_activeTutorialGroups = Object_fn.Object();

			// Both queues must exist before UpdateAll or any Add or Remove call, since those use
			// them without null checks.
			s_updateQueue = new Vector<RxIUpdatableElement>(0, false);
			s_pendingRemovalQueue = new Vector<RxIUpdatableElement>(0, false);

			// listeners
			s_stage.addEventListener(KeyboardEvent.KEY_UP, new Action<KeyboardEvent>(OnKeyUp), false, 0, false);
			// Mouse down is caught in the capture phase with a weak reference, so a click anywhere
			// marks UI activity before target handlers run. Key up uses the bubbling phase and a
			// strong reference.
			s_stage.addEventListener(MouseEvent.MOUSE_DOWN, new Action<Event>(OnStageMouseDownCapturePhase), true, 0, true);
		}

		/// GetDefaultAppWidth
		public static int GetDefaultAppWidth()
		{
			// Tablets and phones use fixed design sizes (1024x768 and 1334x750). Other targets
			// return the live stage size, so InitializeApplicationSize then keeps the stage size,
			// up to integer truncation.
			if (RxTarget.IsTablet() == true)
			{
				return 1024;
			}
			if (RxTarget.IsPhone() == true)
			{
				return 1334;
			}
			return s_stage.stageWidth;
		}

		/// GetDefaultAppHeight
		public static int GetDefaultAppHeight()
		{
			// Uses the same target checks as the width, so the width and height always come from
			// the same target.
			if (RxTarget.IsTablet() == true)
			{
				return 768;
			}
			if (RxTarget.IsPhone() == true)
			{
				return 750;
			}
			return s_stage.stageHeight;
		}

		/// InitializeApplicationSize
		private static void InitializeApplicationSize()
		{
			// Runs from Initialize and on every resize. It builds an application size with the
			// stage's aspect ratio, plus a scale factor that maps that size to stage pixels.
			int stageWidth = s_stage.stageWidth;
			int stageHeight = s_stage.stageHeight;

			s_applicationWidth = stageWidth;
			s_applicationHeight = stageHeight;

			// The scale resets to 1 on each run, so repeated resizes do not compound the
			// multiplications below.
			s_rootScaleFactor = 1.0;
			// A hi-res tablet works at half resolution with scale 2, so a 2048x1536 stage becomes
			// 1024x768.
			if (RxTarget.IsTablet() == true && RxScreenDPI.IsHiRes() == true)
			{
				s_applicationWidth = ((int)(Math.ceil(stageWidth * 0.5)));
				s_applicationHeight = ((int)(Math.ceil(stageHeight * 0.5)));
				s_rootScaleFactor = 2.0;
			}
			else if (RxTarget.IsPhone() == true && RxScreenDPI.IsHiRes() == false)
			{
				s_applicationWidth = stageWidth;
				s_applicationHeight = stageHeight;
			}

            // find the ideal height/width and resize us appropriately, the new popup forces oddball dimensions which causes the panels
            // to not fit to the screen
            int GAME_WIDTH = GetDefaultAppWidth();
            int GAME_HEIGHT = GetDefaultAppHeight();
            // How far each dimension is from the design size decides which one is pinned to it.
            int dW = ((int)(Math.abs(s_applicationWidth - GAME_WIDTH)));
            int dH = ((int)(Math.abs(s_applicationHeight - GAME_HEIGHT)));
            double ratio;

            // Example, a non-hi-res phone with a 1136x640 stage: dW = 198 and dH = 110, so the
            // else branch runs. The scale becomes 1136/1334, about 0.85, the width 1334 and the
            // height (int)(1334*640/1136) = 751.
            if (dW <= dH)
            {
                // width is closer to the desired ratio than height, so cap the height
                ratio = (double)stageWidth / stageHeight;
                // Pins the height to the design height, multiplies the scale by the shrink factor
                // and lets the width follow the stage aspect ratio. For the 2048x1536 hi-res
                // tablet dW = dH = 0, so this branch runs: the scale stays 2 and the size stays
                // 1024x768.
                s_rootScaleFactor *= (double)s_applicationHeight / GAME_HEIGHT;
                s_applicationHeight = GAME_HEIGHT;
                s_applicationWidth = ((int)(GAME_HEIGHT * ratio));
            }
            else
            {
                // height is closer to the desired ratio than width, so cap the width
                ratio = (double)stageHeight / stageWidth;
                // Pins the width instead, and the height follows the stage's height-to-width
                // ratio.
                s_rootScaleFactor *= (double)s_applicationWidth / GAME_WIDTH;
                s_applicationWidth = GAME_WIDTH;
                s_applicationHeight = ((int)(GAME_WIDTH * ratio));
            }
		}

        public static void OnManifestLoaded()
        {
            // The store listener is weak and the schedule listener is strong. Both handlers ignore
            // events while the UI is loading.
            RxStore.instance.addEventListener("RxStoreUpdated", new Action<RxStoreEvent>(OnStoreReceived), false, 0, true);
            RxSpecialEventsManager.instance.addEventListener(RxMissionEvent.SCHEDULE_UPDATE, new Action<RxMissionEvent>(OnMissionScheduleUpdate), false, 0, false);
        }

		/// SetView3D
		public static void SetView3D(View3D view3D)
		{
			s_view3D = view3D;

			// Registers the transaction-server handlers, which also clears the hero target, then
			// the guild listeners that keep the guild chat room in step with membership.
			AddTransactionServerListeners();
			
			// Watch for guild events so we can manage the guild conversation
            RxGuildManager.instance.addEventListener(RxGuildManager.JOIN, new Action<Event>(OnGuildJoin), false, 0, false);
            RxGuildManager.instance.addEventListener(RxGuildManager.LEAVE, new Action<Event>(OnGuildLeave), false, 0, false);
            RxGuildManager.instance.addEventListener(RxGuildEvent.ON_GUILD_UPDATE, new Action<Event>(OnGuildUpdate), false, 0, false);
			RxGuildManager.instance.addEventListener(RxLeaderboardEvent.ON_PLAYERLEADERBOARD_RANK, new Action<RxLeaderboardEvent>(OnPlayerLeaderboardRank), false, 0, false);
		}

		/// AddTransactionServerListeners
		public static void AddTransactionServerListeners()
		{
			// Drops any previous target before the message handlers are wired.
			s_targetActor = null;

			// These handlers fill the completed tutorial set, UI flags, skill panel levels,
			// show-panel times and level-complete flag that other methods read.
			RxTransactionServer.instance.AddListener(RxProgression_RecordStateMessage.messageId, new Action<RxProgression_RecordStateMessage>(OnProgressionRecordStateMessage));
			RxTransactionServer.instance.AddListener(RxStatistics_JoinedCompletedLevel.messageId, new Action<RxStatistics_JoinedCompletedLevel>(OnJoinedCompletedLevel));
			RxTransactionServer.instance.AddListener(game.messages.persist.RxPersist_ShowPanelTimes.messageId, new Action<game.messages.persist.RxPersist_ShowPanelTimes>(OnShowPanelTimes));
			RxTransactionServer.instance.AddListener(RxInventory_InventoryUpdateMessage.messageId, new Action<RxInventory_InventoryUpdateMessage>(OnInventoryUpdateMessage));
			RxTransactionServer.instance.AddListener(RxInventory_ItemDescriptionUpdateMessage.messageId, new Action<RxInventory_ItemDescriptionUpdateMessage>(OnItemDescriptionUpdateMessage));
		}

        /// GetAssetPreloader
        public static RxAssetGroup GetAssetPreloader(bool isWelcomeMode)
        {
            // Groups the tutorial and panel XML and the JSON layouts loaded before the UI starts.
            // isWelcomeMode does not change the list.
            RxAssetGroup assetGroup = new RxAssetGroup();

			assetGroup.Add(RxAssetXML.Load("ui/xml/inventorypanel.xml", RxAssetProperties.RX_ASSET_CATEGORY_UI_DATA, false));
			assetGroup.Add(RxAssetXML.Load("tutorials/newgame.xml", RxAssetProperties.RX_ASSET_CATEGORY_UI_DATA, false));

			assetGroup.Add(RxAssetXML.Load("tutorials/highlight_tavern.xml", RxAssetProperties.RX_ASSET_CATEGORY_UI_DATA, false));
			assetGroup.Add(RxAssetXML.Load("tutorials/hub_skill_learn.xml", RxAssetProperties.RX_ASSET_CATEGORY_UI_DATA, false));

			assetGroup.Add(RxAssetJSON.Load(RxXFLElement.GetUrlForXFLFileName("globals"), RxAssetProperties.RX_ASSET_CATEGORY_UI_DATA, false));
			assetGroup.Add(RxAssetJSON.Load(RxXFLElement.GetUrlForXFLFileName("missioninfopanel"), RxAssetProperties.RX_ASSET_CATEGORY_UI_DATA, false));
			assetGroup.Add(RxAssetJSON.Load(RxXFLElement.GetUrlForXFLFileName("inventory_panel"), RxAssetProperties.RX_ASSET_CATEGORY_UI_DATA, false));

            return assetGroup;
        }

        /// GetAssetPreloaderComplete
        public static RxAssetGroup GetAssetPreloaderComplete()
        {
            return null;
        }

        /// PostLoadAssets
        public static void PostLoadAssets(Delegate callback = null)
        {
    	}

        /// UndoPreload
        public static void UndoPreload()
        {
		}

        /// GetHasEquippedSkillRune
        public static bool GetHasEquippedSkillRune()
        {
			// Any non-zero value from the server counts as true.
			return !(s_hasEquippedSkillRune == 0);
		}

        public static int GetLevelSkillsPanelWasLastViewed(int playerClass)
        {
            // Returns 0 when there is no record: before the server data arrives, or for a class
            // index beyond the stored vector.
            if (s_levelOnLastSkillsPanelView == null || playerClass >= s_levelOnLastSkillsPanelView.length)
            {
                return 0;
            }
            else
            {
                return (int)s_levelOnLastSkillsPanelView[playerClass];
            }
        }

        public static void UpdateLevelSkillsPanelWasLastViewed()
        {
            // The server is told first. The local copy is then updated so the new value can be
            // read back at once, without waiting for a new record message.
            RxProgression_UpdateLevelOnLastSkillsPanelView msg = new RxProgression_UpdateLevelOnLastSkillsPanelView();
            RxTransactionServer.instance.SendMessage(msg);

            RxHeroLocal player = RxHeroLocal.FindPlayer();
            if (player != null)
            {
                int playerClass = (int)player.GetPlayerClass();

                if (s_levelOnLastSkillsPanelView == null)
                {
                    // The first local write creates a vector with three zeroed slots.
                    s_levelOnLastSkillsPanelView = new Vector<uint>(3, false);
                }
                else
                {
                    // Pads with zeros up to the class index before storing.
                    while (s_levelOnLastSkillsPanelView.length < playerClass)
                    {
                        s_levelOnLastSkillsPanelView.push(0);
                    }
                }

                // Stores the current level. For example, class 1 at level 12 makes
                // GetLevelSkillsPanelWasLastViewed(1) return 12.
                s_levelOnLastSkillsPanelView[playerClass] = (uint)player.GetLevel();
            }
        }

        /// OnProgressionRecordStateMessage
        public static void OnProgressionRecordStateMessage(RxProgression_RecordStateMessage msg)
		{
			// Rebuilds the completed set from the server list alone, so an id marked complete only
			// locally is dropped if the server did not record it.
			s_completedTutorials = Object_fn.Object();
			foreach (string ids in msg.completedTutorials)
			{
				s_completedTutorials[ids] = true;
			}

			s_uiFlags = msg.uiFlags;
            // Takes the server's vector as it arrives, replacing any locally padded copy.
            s_levelOnLastSkillsPanelView = msg.levelOnLastSkillsPanelView;
            s_hasEquippedSkillRune = msg.hasEquippedSkillRune;
            s_installDate = msg.installDate;

            // The bounty refresh and the state-changed event come after every field above is
            // copied, so handlers see the whole new record.
            RxEntity.BroadcastMessage(new RxMessage_BountiesUpdated());

			// Dispatch is skipped when nobody listens, as with each UI event dispatched by this
			// class.
			if (s_eventDispatcher.hasEventListener("ProgressionRecordStateChanged"))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent("ProgressionRecordStateChanged"));
			}
		}

		/// OnMapProgressionStateUpdated
		public static void OnMapProgressionStateUpdated()
		{
		}

		/// GetNextMap
		public static string GetNextMap()
		{
			// Returns null when no map is loaded. Otherwise it returns the nextMap entry of the
			// levels CSV row keyed by the current map id.
			string nextMap = null;
			string currentMapId = RxMaster.GetMapName();
			if (currentMapId != null)
			{
				nextMap = RxGlobalAssets.s_levelsCSV.GetMappedString("nextMap", currentMapId);
			}
			return nextMap;
		}

		/// GetMapDisplayNameStringId
		public static string GetMapDisplayNameStringId(string mapId)
		{
			// A null mapId returns null without a lookup. Otherwise the value comes from that
			// map's row in the levels CSV.
			string name = null;
			if (mapId != null)
			{
				name = RxGlobalAssets.s_levelsCSV.GetMappedString("dispName", mapId);
			}
			return name;
		}

		/// GetMapGroupIdentifier
		public static string GetMapGroupIdentifier(string mapId)
		{
			// Same lookup pattern as the display name, for the group identifier column.
			string groupId = null;
			if (mapId != null)
			{
				groupId = RxGlobalAssets.s_levelsCSV.GetMappedString("groupIdentifier", mapId);
			}
			return groupId;
		}

		/// OnLoginSucceeded
		public static void OnLoginSucceeded()
		{
		}

		/// OnHeroInitialized
		public static void OnHeroInitialized(RxHero hero)
		{
			// A remote hero gets a name plate only when the party knows its player index. The
			// local hero instead starts the one-time load flow.
			if (hero.IsLocalHero() == false)
			{
				// Check if we're in the party
				RxFriend hero_friend = RxPartyManager.instance.GetFriendForPlayerIndex(hero.GetPlayerIndex(), false, null);
				if (hero_friend != null)
				{
					ShowHeroNameLabel(hero);
				}
			}
			else	/// this is the player
			{
				// Currency changes on the local hero show as floating text while in the hub.
				hero.addEventListener(RxHeroEvent.TOKEN_CURRENCY_UPDATED, new Action<RxHeroEvent>(OnHeroLocalTokenCurrencyUpdated));

				// Runs once per session. It marks the welcome screen ready, then hands off to a
				// visible welcome screen, or tries the intro and loads the game when no intro
				// plays.
				if (s_userLoaded == false)
				{
					s_userLoaded = true;
					OnWelcomeScreenShown();

                    if (Rx3DDialogManager.instance.IsDialogVisible("welcomeScreen"))
                    {
                        Rx3DDialogManager.instance.OnUserLoaded();
                    }
                    else
                    {
					    if (!LoadIntro())
						{
						    LoadGame(false);
						}
                    }
				}
			}
			// Each hero passed here gets a death callback that carries the hero itself as data,
			// which OnHeroDeath reads back.
			hero.AddDeathEventCallback(new RxCallback(new Action<RxCallback>(OnHeroDeath), hero));

			// Party listeners refresh after each hero initialization, local or remote.
			OnPartyUpdated();
		}

		public static bool LoadIntro()
		{
            string introTestGroup = RxLaunchParameters.GetString("introTestGroup_ShowCinematic");
			// A missing or empty test group name puts everyone in the test group. Otherwise the
			// A/B manager decides.
			bool inTestGroup = introTestGroup == null || introTestGroup == string.Empty || RxABTestManager.instance.IsInTestGroup(introTestGroup); 
            // The intro plays only when the test group, the playIntro parameter and a clear
            // INTRO_SHOWN bit all allow it. If any check fails, the bit is set so later loads skip
            // the intro.
            if (inTestGroup && RxLaunchParameters.GetBoolean("playIntro") && GetUIPropertyValue(RxProgression_SetUIPropertyMessage.INTRO_SHOWN) == 0)
			{
				// With a boot map other than default, this returns false without setting the bit.
				if (RxLaunchParameters.GetString("bootMap") == "default")
				{
					HideLoadingScreen();
					string cutsceneId = RxLocalizationManager.GetStringByName("id_cinematic_intro");
					if (RxTarget.IsMobile())	
					{
						cutsceneId += "_mobile";
					}

					// True tells OnHeroInitialized to skip LoadGame.
					return true;
				}
			}
			else
			{
				SetUIPropertyValue(RxProgression_SetUIPropertyMessage.INTRO_SHOWN, 1);
			}

			return false;
		}

		private static void OnIntroComplete()
		{
			// Marks the intro as seen before loading, then loads with the next map set to default.
			SetUIPropertyValue(RxProgression_SetUIPropertyMessage.INTRO_SHOWN, 1);
			LoadGame(true);
		}

		public static void LoadGame(bool setNextMap)
		{
			// Does nothing until the maps-unlocked message has arrived, and the map is only set
			// when setNextMap is true.
			if (RxProgressionManager.instance.MapsUnlockedMessageReceived())
			{
                RxPartyManager.SendOnlineFriends();
                if (setNextMap)
                {
                    RxSimulation.SetNextMap("default");
                }
			}
		}

		private static void OnHeroLocalTokenCurrencyUpdated(RxHeroEvent a_event)
		{
			// Currency floating text for the local hero appears only in the hub.
			if (RxMain.InHub())
			{
				ShowCombatTextForCurrencyDeltas(a_event.currencyDeltas);
			}
		}

		/// OnHeroDeleted
		public static void OnHeroDeleted(RxHero hero)
		{
			// Check if we're showing this hero's name from the party list
			if (hero.IsLocalHero() == true && RxLaunchParameters.GetBoolean("layoutEditor") == false)
			{
				// Outside the layout editor, removing the local hero detaches the currency handler
				// and covers the screen with the loading view. The HERO_DELETED event below fires
				// for any hero.
				hero.removeEventListener(RxHeroEvent.TOKEN_CURRENCY_UPDATED, new Action<RxHeroEvent>(OnHeroLocalTokenCurrencyUpdated));

				ShowLoadingScreen(true);
			}

			if (s_eventDispatcher.hasEventListener(RxUIEvent.HERO_DELETED))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.HERO_DELETED, false, false, hero));
			}
		}

		/// ShowLocalHeroNameLabel
		private static void ShowLocalHeroNameLabel(RxHero hero)
		{
			// The plate is shown only when social data has a local friend entry; otherwise an
			// error is logged.
			RxFriend friend = RxSocial.instance.GetLocalFriend();
			if(friend != null)
			{
				hero.ShowLocalNameLabel();
			}
			else
			{
				RxLog.Error("Can't find local friend for hero, name plate is not shown.");
			}
		}

		/// ShowHeroNameLabel
		private static void ShowHeroNameLabel(RxHero hero)
		{
			// Local heroes are looked up in the social data and others in the party by player
			// index. A hero unknown to either gets no plate.
			RxFriend friend = hero.IsLocalHero() ? 
				RxSocial.instance.GetLocalFriend() : 
				RxPartyManager.instance.GetFriendForPlayerIndex(hero.GetPlayerIndex(), false, null);

			if(friend != null)
			{
				hero.ShowNameLabel();
			}
			else
			{
				RxLog.Error("Can't find friend for hero, name plate is not shown.");
			}
		}

		/// OnHeroDeath
		public static void OnHeroDeath(RxCallback cb)
		{
			// The hero comes from the callback data set in OnHeroInitialized.
			RxHero hero = cb.m_data as RxHero;
			RxUI3DStage.instance.GetHud().OnHeroDeath(hero);

			// PvP bookkeeping runs for any hero that dies in PvP. The death tutorial trigger runs
			// only for the local hero.
			if (RxMaster.IsPVP())
			{
				RxPvPManager.instance.HeroDeathDuringPvP(hero);
			}

			if (hero.IsLocalHero())
			{
				CheckStartTutorialScript("death");
			}
		}

        /// OnLocalHeroAwardedXp
        public static void OnLocalHeroAwardedXp(RxSimulation_HeroAwardedXP msg)
        {
            // An actorId of -1 means no source actor. The text then appears over the local player,
            // as it also does when the id no longer resolves to an actor.
            RxActor actor = msg.actorId == -1 ? null : RxSimulation.GetRxActorForActorId(msg.actorId);
            actor = actor == null ? RxHeroLocal.FindPlayer() : actor;
            game.ui.combattext.RxUICombatTextManager.ShowCombatTextAtActorPosition(actor, game.ui.combattext.RxUICombatTextManager.TYPE_XP, msg.xp);
        }

        /// OnLocalHeroAwardedEventScore
        public static void OnLocalHeroAwardedEventScore(RxSimulation_HeroAwardedEventScore msg)
        {
            // Same actor fallback as the XP handler, with the event score text type.
            RxActor actor = msg.actorId == -1 ? null : RxSimulation.GetRxActorForActorId(msg.actorId);
            actor = actor == null ? RxHeroLocal.FindPlayer() : actor;
            game.ui.combattext.RxUICombatTextManager.ShowCombatTextAtActorPosition(actor, game.ui.combattext.RxUICombatTextManager.TYPE_EVENT_SCORE, msg.score);
        }

        /// OnLocalHeroAwardedTournamentScore
        public static void OnLocalHeroAwardedTournamentScore(RxSimulation_HeroAwardedTournamentScore msg)
        {
            // Same actor fallback, with the tournament score text type.
            RxActor actor = msg.actorId == -1 ? null : RxSimulation.GetRxActorForActorId(msg.actorId);
            actor = actor == null ? RxHeroLocal.FindPlayer() : actor;
            game.ui.combattext.RxUICombatTextManager.ShowCombatTextAtActorPosition(actor, game.ui.combattext.RxUICombatTextManager.TYPE_TOURNAMENT_SCORE, msg.score);
        }

        /// OnLocalHeroAwardedGuildScore
        public static void OnLocalHeroAwardedGuildScore(RxSimulation_HeroAwardedGuildScore msg)
        {
            // Same actor fallback, with the guild score text type.
            RxActor actor = msg.actorId == -1 ? null : RxSimulation.GetRxActorForActorId(msg.actorId);
            actor = actor == null ? RxHeroLocal.FindPlayer() : actor;
            game.ui.combattext.RxUICombatTextManager.ShowCombatTextAtActorPosition(actor, game.ui.combattext.RxUICombatTextManager.TYPE_GUILD_SCORE, msg.score);
        }

        /// OnLocalHeroAwardedArenaScore
        public static void OnLocalHeroAwardedArenaScore(RxSimulation_HeroAwardedEventScore msg)
        {
            // Takes the event-score message type but shows the arena score text type.
            RxActor actor = msg.actorId == -1 ? null : RxSimulation.GetRxActorForActorId(msg.actorId);
            actor = actor == null ? RxHeroLocal.FindPlayer() : actor;
            game.ui.combattext.RxUICombatTextManager.ShowCombatTextAtActorPosition(actor, game.ui.combattext.RxUICombatTextManager.TYPE_ARENA_SCORE, msg.score);
        }

        /// OnHeroLevelUp
        public static void OnHeroLevelUp(RxHeroLocal hero, uint newLevel)
		{
			Rx3DDialogManager.instance.OnHeroLevelUp(hero, newLevel);

			// Ensure popup reminders are shown once if the player has unspent skill points.
			Array systemToasterIdsReferencingSkillPoints = Rx3DDialogManager.instance.GetTimedDialogsManager().GetSystemToasterIds(RxPopupReminders.NOTIFICATION_TYPE_HAS_UNSPENT_SKILL_POINTS);
			foreach (object id in systemToasterIdsReferencingSkillPoints)
			{
				Rx3DDialogManager.instance.GetTimedDialogsManager().ResetShowPanelTime(Convert.ToString(id), true);
			}

			if (s_eventDispatcher.hasEventListener(RxUIEvent.HERO_LEVEL_UP))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.HERO_LEVEL_UP, false, false, hero));
			}

			// The level is passed as a string, so a CSV row whose trigger argument is "10" matches
			// only a level-up to 10.
			CheckStartTutorialScript("levelup", Convert.ToString(newLevel));
		}

        /// OnHeroAdditionalSkillLevelUp
        public static void OnHeroAdditionalSkillLevelUp(RxHeroLocal hero)
        {
            Rx3DDialogManager.instance.OnHeroAdditionalSkillLevelUp(hero);
        }

		/// OnLevelComplete
		public static void OnLevelComplete(string failedQuest)
		{
			Rx3DDialogManager.instance.OnLevelComplete(failedQuest);
		}

		/// OnLevelContinue
		public static void OnLevelContinue(RxQuest_LevelContinue msg)
		{
		}

		/// OnPlayerContinueData
		public static void OnPlayerContinueData(RxSimulation_PlayerContinueDataMessage msg)
		{
			Rx3DDialogManager.instance.OnPlayerContinueData(msg);
		}

		/// SetDisplayActorInfo
		public static void SetDisplayActorInfo(bool displayActorInfo)
		{
			s_displayActorInfo = displayActorInfo;
		}

		/// GetDisplayActorInfo
		public static bool GetDisplayActorInfo()
		{
			return s_displayActorInfo;
		}

		/// SetDisplayMousePosition
		public static void SetDisplayMousePosition(bool value)
		{
		}

		/// SetDisplayActorBounds
		public static void SetDisplayActorBounds(bool displayActorBounds)
		{
			s_displayActorBounds = displayActorBounds;
		}

		/// GetDisplayActorBounds
		public static bool GetDisplayActorBounds()
		{
			return s_displayActorBounds;
		}

		/// OnStoreReceived
		private static void OnStoreReceived(RxStoreEvent a_event)
		{
			// Store updates that arrive during loading are dropped, not queued.
			if (IsGameLoading() == true)
			{
				return;
			}

			if (s_eventDispatcher.hasEventListener(RxUIEvent.STORE_RECEIVED))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.STORE_RECEIVED));
			}
		}

		/// SetGamePostFXSaturation
		public static void SetGamePostFXSaturation(double value)
		{
			RxRenderer renderer = RxRenderer.GetInstance();
			RxUberPostFX uber = renderer.GetUberPostFX();
			uber.SetSaturation(value);
		}

		public static RxUITutorialRunner RunTutorial(string scriptName, string tutorialId, string trigger = null, object triggerArgument = null, Delegate callback = null, Array @params = null, bool allActionsRequired = false, bool ignoreEndConditions = false)
		{
			// The script file path comes from scriptName; for example, "death" loads
			// tutorials/death.xml.
			RxUITutorialRunner tutorial = new RxUITutorialRunner(scriptName, tutorialId, trigger, triggerArgument, allActionsRequired, ignoreEndConditions);
			tutorial.SetCompleteCallback(callback);
			tutorial.LoadXML(("tutorials/" + scriptName + ".xml"));
			return tutorial;
		}

		public static void EndAllTutorials()
		{
			RxUITutorialRunner.EndAll();
		}

		private static void CheckNewGameTutorialStatus()
		{
			// Runs only on the first map and only when autoStartTutorial is non-zero.
			// allowMultiple is true, so every matching gamestart row can start.
			if (RxLaunchParameters.GetInt("autoStartTutorial") != 0 && RxMaster.GetMapName() == "b01m001")
			{
				CheckStartTutorialScript(RxUITutorialRunner.PERSIST_SCRIPT_GAMESTART, null, null, false, true);
			}
		}

		public static void InitializeTutorial()
		{
			// Fixed-length vector with one slot per CSV row, so row indices map directly. Rows
			// without a trigger argument keep a null slot.
			s_triggerArguments = new Vector<Array>((uint)(RxGlobalAssets.s_tutorialsCSV.rows), true);
			s_triggerRows = Object_fn.Object();

			int triggerColumn = RxGlobalAssets.s_tutorialsCSV.GetColumnNumberFromFirstRowMapping("trigger");
			s_triggerArgumentColumn = RxGlobalAssets.s_tutorialsCSV.GetColumnNumberFromFirstRowMapping("triggerArgument");

			// Starts at 1, skipping the first row, which holds the column mapping.
			for (int i = 1; i < RxGlobalAssets.s_tutorialsCSV.rows; ++i)
			{
				// Do some caching here to avoid CSV lookups on each CheckStartTutorialScript()
				string triggerArgument = RxGlobalAssets.s_tutorialsCSV.GetString(s_triggerArgumentColumn, i);
				if (triggerArgument != null)
				{
					// A comma list such as "1,5" becomes ["1","5"] for compare functions.
					Array sps = _root.String.split(triggerArgument, ",");
					s_triggerArguments[i] = sps;
				}
				string triggerName = RxGlobalAssets.s_tutorialsCSV.GetString(triggerColumn, i);
				if (!PlayScript.Dynamic.hasOwnProperty(s_triggerRows, triggerName))
				{
					// Row lists keep CSV order, which is the order in which
					// CheckStartTutorialScript tries the rows.
					s_triggerRows[triggerName] = new Vector<int>(0, false);
				}
				Vector<int> triggerRowsVector = s_triggerRows[triggerName] as Vector<int>;
				triggerRowsVector.push(i);
			}
		}

		public static bool CheckStartTutorialScript(string trigger, object triggerArgument = null, RxTutorialTriggerCompareFunction compareFunction = null, bool forcePlayer = false, bool allowMultiple = false)
		{
			// Walks the rows indexed under the trigger in order. It starts the first row that
			// passes every filter, or every passing row when allowMultiple is set, and returns
			// whether anything started.
			bool startedTutorial = false;

			// Nothing starts when no map is loaded, the trigger is null, or the trigger has no
			// rows.
			if (RxMaster.GetMapName() != RxProgression_Constants.MAP_NAME_NONE && trigger != null && PlayScript.Dynamic.hasOwnProperty(s_triggerRows, trigger))
			{
				Vector<int> triggerRows = s_triggerRows[trigger] as Vector<int>;
				foreach (int rowIndex in triggerRows)
				{
					// With a compare function, rows that have a split argument list are judged by
					// that function. Rows without a list fall through to the plain string test.
					if (compareFunction != null && s_triggerArguments[rowIndex] != null)
					{
						Array triggersList = s_triggerArguments[rowIndex] as Array;
						if (!compareFunction.Compare(triggerArgument, triggersList))
						{
							continue;
						}
					}
					else
					{
						string triggerCondition = RxGlobalAssets.s_tutorialsCSV.GetString(s_triggerArgumentColumn, rowIndex);
						// In the plain test an empty row argument matches anything; otherwise the
						// argument, converted to a string, must equal it exactly. A levelup with
						// "5" matches rows whose argument is empty or "5", but not "05".
						if (triggerCondition != null && triggerCondition.Length > 0 && (triggerArgument + RxStringConsts.EMPTY) != triggerCondition)
						{
							continue;
						}
					}

					string tutorialId = RxGlobalAssets.s_tutorialsCSV.GetColString("tutorialId", rowIndex);
					if (tutorialId == TUTORIAL_FLAG_NEW_GAME && trigger != RxUITutorialRunner.PERSIST_SCRIPT_GAMESTART)
					{
						RxLog.Error("tutorial.csv row " + rowIndex + " uses tutorial id 1 for a trigger other than gamestart");
						continue;
					}
					// Skips tutorials that are done or running, so a repeated trigger never starts
					// a second copy.
					if (IsTutorialCompleted(tutorialId) || IsTutorialInProgress(tutorialId))
					{
						continue;
					}

					// A prerequisite must be in the completed set; being in progress is not
					// enough.
					string preReq = RxGlobalAssets.s_tutorialsCSV.GetColString("preReqTutorialId", rowIndex);
					if (preReq != null && !IsTutorialCompleted(preReq))
					{
						continue;
					}

					// hacky condition handling for inventory
					string condition = RxGlobalAssets.s_tutorialsCSV.GetColString("preReqCondition", rowIndex);
					if (!CheckCondition(condition))
					{
						continue;
					}

					// Only one tutorial per group can run at a time.
					string group = RxGlobalAssets.s_tutorialsCSV.GetColString("group", rowIndex);
					if (group != null && group.Length > 0 && IsTutorialGroupActive(group))
					{
						continue;
					}

					string scriptName = RxGlobalAssets.s_tutorialsCSV.GetColString("script", rowIndex);
					if (scriptName != null)
					{
						// Only an allActionsRequired value of 1 enables it; a missing value
						// defaults to 0.
						bool? allActionsRequired = RxGlobalAssets.s_tutorialsCSV.GetColInt("allActionsRequired", rowIndex, 0) == 1;

						startedTutorial = true;
						// State is marked before RunTutorial, so later rows in this loop, and
						// later triggers, see the tutorial and its group as busy.
						SetTutorialInProgress(tutorialId, group);

						RunTutorial(scriptName, tutorialId, trigger, triggerArgument, null, null, (bool)allActionsRequired);

						// A row with no script name is skipped but does not end the loop.
						if (!allowMultiple)
						{
							break;
						}
					}
				}
			}

			return startedTutorial;
		}

		private static bool CheckCondition(string condition)
		{
			if (condition == null || condition.Length == 0)
			{
				return true; // no condition, pass
			}

			// Only the form "minOpenInventorySlots N" is understood, and any other non-empty
			// condition fails. "minOpenInventorySlots 2" passes with 2 or more open slots and
			// fails when there is no local inventory.
			Array args = _root.String.split(condition, " ");
			if (args != null && args.length > 0 && ((string)(args[0] + RxStringConsts.EMPTY)) == "minOpenInventorySlots")
			{
				// verify we have at least x number of inventory items
				if (args.length == 1 + 1)
				{
					// Int32.Parse throws when the count is not numeric.
					int numInventorySpacesRequired = Int32.Parse(args[1] + RxStringConsts.EMPTY);
					RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory();
					if (inventory != null && inventory.GetNumOpenSlots() >= numInventorySpacesRequired)
					{
						return true; // success!
					}
				}
				else
				{
					// A wrong token count is logged and the condition fails.
					RxLog.Error("wrong number of elements for tutorial condition", Object_fn.Object(new string[] { "conditionName", "numElements", "requiredNumElements" }, new object[] { args[0], args.length, 1 + 1 }));
				}
			}
			return false; // we didn't pass the condition
		}

		public static void OnLocaleChanged()
		{
		}

		/// AddElementToUpdateQueue
		public static void AddElementToUpdateQueue(RxIUpdatableElement element)
		{
			// Re-adding during an update pass cancels a pending removal. Without this, the
			// element would stay queued only until the pass ends and then be removed.
			if (s_processingUpdates && s_pendingRemovalQueue.indexOf(element) != -1)
			{
				// Removes the entry by swapping with the last one: pop the last item and, unless
				// it was the element itself, write it into the element's slot.
				int index = s_pendingRemovalQueue.indexOf(element);
				RxIUpdatableElement cancelRemove = s_pendingRemovalQueue.pop();
				if (cancelRemove != element)
				{
					s_pendingRemovalQueue[index] = cancelRemove;
				}
			}

			// Adding something already queued does nothing else, so an element is never updated
			// twice per frame.
			if (s_updateQueue.indexOf(element) == -1)
			{
				s_updateQueue.push(element);
			}
		}

		/// RemoveElementFromUpdateQueue
		public static void RemoveElementFromUpdateQueue(RxIUpdatableElement element)
		{
			// During an update pass the element is only recorded, once. UpdateAll removes it after
			// the loop, so it still gets its update this frame if the loop has not reached it yet.
			if (s_processingUpdates == true)
			{
				if (s_pendingRemovalQueue.indexOf(element) == -1)
				{
					s_pendingRemovalQueue.push(element);
				}
			}
			else
			{
				// Outside a pass, removal swaps with the last element: removing A from [A, B, C]
				// gives [C, B]. An element that is not queued is ignored.
				int elementIndex = s_updateQueue.indexOf(element);
				if (elementIndex != -1)	// check just in case something tried to remove this item during processing
				{
					RxIUpdatableElement lastElement = s_updateQueue.pop();
					if (lastElement != element)
					{
						s_updateQueue[elementIndex] = lastElement;
					}
				}
			}
		}

		/// UpdateHeroUI
		public static void UpdateHeroUI(double deltaTime, RxHeroLocal hero)
		{
			// The HUD is skipped while the welcome screen is up or no map is loaded.
			if (!IsWelcomeScreenVisible() && RxMaster.GetMapName() != RxProgression_Constants.MAP_NAME_NONE)
			{
				RxHud hud = (RxHud)RxUI3DStage.instance.GetHud();
				if (hud != null)
				{
					hud.UpdateUIWithHero(hero, deltaTime);
				}
			}
		}

		/// GetCompletedTutorials
		public static object GetCompletedTutorials()
		{
			// Returns the live set rather than a copy, so writes through it change tutorial state.
			return s_completedTutorials;
		}

		/// IsTutorialCompleted
		public static bool IsTutorialCompleted(string tutorialId)
		{
			// A missing id reads as undefined: not completed.
			return s_completedTutorials[tutorialId] == true;
		}

		public static void DumpCompleteTutorials()
		{
			RxLog.Debug("RxUI Complete Tutorials:");
			// Iterates the set's keys and logs each id with its stored value.
			foreach (string ids in s_completedTutorials)
			{
				RxLog.Debug("\t" + ids + ": " + s_completedTutorials[ids]);
			}
		}

		/// IsUserLoaded
		public static bool IsUserLoaded()
		{
			return s_userLoaded;
		}

		public static void SetTutorialComplete(string tutorialId, bool markCompleted)
		{
			if (markCompleted)	// only mark as complete if the job was successful
			{
				s_completedTutorials[tutorialId] = true;
			}
			// In-progress and group entries are cleared whether the run succeeded or not. A failed
			// tutorial can therefore trigger again, while a successful one is then blocked by the
			// completed set.
			if (PlayScript.Dynamic.hasOwnProperty(s_inprogressTutorials, tutorialId))
			{
				PlayScript.Support.Delete(s_inprogressTutorials, tutorialId);
				if (RxGlobalAssets.s_tutorialsCSV.RowExists(tutorialId))	// soft-fail in case the CSV has been edited to remove a row in-progress
				{
					// The group is found through the CSV row keyed by tutorial id, not stored with
					// the in-progress entry.
					string groupName = RxGlobalAssets.s_tutorialsCSV.GetMappedString("group", tutorialId);
					if (groupName != null && PlayScript.Dynamic.hasOwnProperty(s_activeTutorialGroups, groupName))
					{
						PlayScript.Support.Delete(s_activeTutorialGroups, groupName);
					}
				}
			}
			if (s_eventDispatcher.hasEventListener(RxTutorialEvent.COMPLETE))
			{
				s_eventDispatcher.dispatchEvent(new RxTutorialEvent(RxTutorialEvent.COMPLETE));
			}
		}

		public static bool IsTutorialInProgress(string tutorialId)
		{
			// Unknown ids read as not in progress.
			return s_inprogressTutorials[tutorialId] == true;
		}

		public static bool IsTutorialGroupActive(string groupName)
		{
			// A group is active from SetTutorialInProgress until its tutorial completes or the map
			// changes.
			if (PlayScript.Dynamic.hasOwnProperty(s_activeTutorialGroups, groupName))
			{
				return s_activeTutorialGroups[groupName] > 0;
			}
			return false;
		}

		public static void SetTutorialInProgress(string tutorialId, string groupName)
		{
			// A null group name leaves group state untouched.
			s_inprogressTutorials[tutorialId] = true;
			if (groupName != null)
			{
				s_activeTutorialGroups[groupName] = true;
			}
			if (s_eventDispatcher.hasEventListener(RxTutorialEvent.START))
			{
				s_eventDispatcher.dispatchEvent(new RxTutorialEvent(RxTutorialEvent.START));
			}
		}

		/// GetUIPropertyValue
		public static uint GetUIPropertyValue(uint flag)
		{
			// Returns the masked bits, so a set flag yields the flag's own value rather than 1.
			// Callers compare the result with 0.
			return s_uiFlags & flag;
		}

		/// SetUIPropertyValue
		public static void SetUIPropertyValue(uint flag, int value)
		{
			// Any non-zero value sets the bit and 0 clears it. The local bits change at once and
			// the server receives the same flag and value.
			if (value != 0)
			{
				s_uiFlags |= flag;
			}
			else
			{
				s_uiFlags &= ~flag;
			}

			RxProgression_SetUIPropertyMessage msg = new RxProgression_SetUIPropertyMessage();
			msg.flag = flag;
			msg.value = (uint)value;
			RxTransactionServer.instance.SendMessage(msg);
		}

		/// UpdateAll
		public static void UpdateAll(double deltaTime)
		{
			// The timer advances every frame. Once the size is dirty it is sent as soon as 5 s
			// have passed since the last send, so a resize 2 s after a send waits 3 more seconds.
			s_timeSinceServerStageSizeUpdate += deltaTime;
			if (s_serverStageSizeDirty)
			{
				if (s_timeSinceServerStageSizeUpdate >= c_minTimeBetweenServerStageSizeUpdates)
				{
					SendStageResizedTelemetryEvent();
				}
			}
			// Keyboard shortcuts are polled here once per frame rather than handled from key
			// events.
			CheckKeys();

			// The flag makes Add and Remove calls made from inside Update defer or cancel removals
			// instead of changing the vector during the foreach.
			s_processingUpdates = true;
			foreach (RxIUpdatableElement element in s_updateQueue)
			{
				element.Update(deltaTime);
			}
			s_processingUpdates = false;

			// Deferred removals run after the flag is cleared, so each goes through the immediate
			// swap-removal path.
			while (s_pendingRemovalQueue.length > 0)
			{
				RemoveElementFromUpdateQueue(s_pendingRemovalQueue.shift());
			}

            // Count down to the next ping to keep activity score up to date
            s_idleInterval -= deltaTime;
            // s_idleInterval starts at 0, so the first frame just resets it to 10 s. After that, a
            // ping goes out at most every 10 s and only if input was seen; a click at 3 s is
            // reported at the 10 s mark.
            if(s_idleInterval <= 0.0)
            {
                if(s_uiClicked)
                {
                    RxSimulation.SendIdlePing();
                    s_uiClicked = false;
                }
                s_idleInterval = IDLE_PING_INTERVAL;
            }
		}

		/// CheckKeys
		private static void CheckKeys()
		{
			// No shortcuts are handled while loading.
			if (IsGameLoading() == true)
			{
				return;
			}

			// Read once and used by both the gameplay shortcuts and the debug panel check. In
			// layout editor mode the method returns before any gameplay shortcut.
			bool isWelcomeScreenShowing = Rx3DDialogManager.instance.IsDialogVisible("welcomeScreen");

			/// Layout editor
			if (RxLaunchParameters.GetBoolean("layoutEditor") == true)
			{
				// 3D Debug panel (CTRL + Shift + `, CTRL + Shift + `)
				if (RxTransactionServer.instance.AllowCommandConsoleDisplay() == true &&
					RxKeyboardShortcuts.IsKeyActuated(RxKeyboardShortcuts.SHORTCUT_CONSOLE) == true &&
					RxKeyboard.IsDown((int)RxKeyboard.KEY_SHIFT) == true
					&& isWelcomeScreenShowing == false
					&& IsGameLoading() == false)
				{
				}

				// Avoid other key handling during the on the layout editor mode
				return;
			}

			// Top level scripted input commands
			if(RxUI3DStage.IsSpotlightVisible() == false && 
				Rx3DDialogManager.instance.GetNumModalDialogs() == 0 &&
                isWelcomeScreenShowing == false)
			{
                // Gameplay shortcuts need no spotlight, no modal dialog and no welcome screen. The
                // 3D stage gets the key first, and only unhandled input reaches the toggles below.
                bool keyHandled = RxUI3DStage.instance.CheckKeys();
                if (!keyHandled)
                {
				    // The pet hub and pet raid block only the inventory shortcut.
				    bool isPetTown = RxMaster.IsInPetHub() || RxMaster.IsInPetRaid();
				    // The inventory and character shortcuts both toggle the inventory with the
				    // same arguments.
				    if(RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_INVENTORY) || RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_CHARACTER))
				    {
					    // Trigger inventory toggle
					    if(isPetTown != true)
					    {
						    RxInventoryPanel.ToggleInventory("items", true, "hud_items");
					    }
				    }
				    else if(RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_SHOP))
				    {
					    // Trigger shop toggle
					    RxShopPanel.ToggleShop(true, null, "hud_shop", -1, string.Empty);
				    }
				    else if(!RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_GUILD) || !RxGuildManager.instance.IsShowGuildUIButton())
				    {
					    // Reached when the guild shortcut is not actuated or the guild button is
					    // hidden. When the guild key is actuated and the button is shown, neither
					    // achievements nor messages is checked.
					    if(RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_ACHIEVEMENTS))
					    {
						    // Trigger achievement panel
                            Rx3DDialogManager.instance.ToggleAchievementPanel();
                        }
					    else if(RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_MESSAGES))
					    {
						    // Trigger message center
						    Rx3DDialogManager.instance.ToggleMessageCenter();
					    }
				    }

                    // Checked separately from the toggles above, so it also runs in a frame where
                    // one of them fired.
                    if (RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS))
				    {
					    // this key press closes game panels in a chain, so we need to continue to close panels when this key is pressed until no more are found
                        if (!Rx3DDialogManager.instance.HandleKey(RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS))
                        {
						    // When the dialog manager does not take the key, every game panel is
						    // hidden at once.
						    Rx3DDialogManager.instance.HideGamePanels();
					    }
				    }
                }
			}

			//  There is a keyboard shortcut that just shows the debug panel for devs (shift and ~ (192) or shift and (d)
			if (RxTransactionServer.instance.AllowDebugPanelDisplay())
			{
				// The debug panel opens on console or D with Shift held, outside the welcome
				// screen and loading, when the server allows it. This check sits outside the modal
				// gate above.
				if (RxKeyboardShortcuts.IsKeyActuated(RxKeyboardShortcuts.SHORTCUT_CONSOLE) || RxKeyboardShortcuts.IsKeyActuated((int)RxKeyboard.KEY_D))
				{
                    // Trigger debug panel
                    if (RxKeyboard.IsDown((int)RxKeyboard.KEY_SHIFT) && !isWelcomeScreenShowing && IsGameLoading() == false)
					{
                        Rx3DDialogManager.instance.ShowDebugPanel();
					}
				}
			}
		}

		/// CreateTopLevelHudButtons
		public static void CreateTopLevelHudButtons()
		{
		}

		/// CreateHUD
		public static void CreateHUD()
		{
		}

		/// OnHudInitialized
		protected static void OnHudInitialized(Event a_event)
		{
		}

		/// OnKeyUp
		private static void OnKeyUp(KeyboardEvent a_event)
		{
			// Every key up counts as activity for the idle ping, even while typing.
			ToggleUIClickedFlag();

			// Keys typed into a focused text field are not treated as shortcuts.
			if(s_stage.focus == null || !(s_stage.focus is TextField))
			{
				uint keyCode = a_event.keyCode;
				if (keyCode == RxKeyboardShortcuts.SHORTCUT_FULL_SCREEN)
				{
					// Fullscreen shortcut
					if (RxUI.CanEnterFullScreen() == true && RxMaster.GetGameState() == RxMaster.GAME_STATE_RENDERING)
					{
						// A normal display state requests fullscreen and any other state requests
						// windowed.
						RxUI.SetFullScreen((s_stage.displayState == "normal"));
					}
				}
				else
				{
					// Other keys go to the dialog manager. When there is no manager, a key up
					// opens the native exit dialog.
					if (Rx3DDialogManager.instance != null)
					{
						Rx3DDialogManager.instance.HandleKey(keyCode);
					}
					else
					{
						RxMainMobile.ShowNativeExitDialog();
					}
				}
			}
		}

		public static bool IsFullScreen()
		{
			// Any display state other than normal counts as fullscreen.
			return s_stage.displayState != "normal";
		}

		/// NavigateToUrl
		public static void NavigateToUrl(URLRequest urlRequest, string window, bool appendChannel = true, bool appendLocale = true)
		{
			if (appendChannel)
			{
                // Picks the separator from whether the url already has a query. A url without one
                // becomes url?channel=..., and the locale is then joined with &.
                urlRequest.url += ((_root.String.indexOf(urlRequest.url, "?", 0) != -1) ? "&" : "?");
				urlRequest.url += ("channel=" + RxUserCredentials.GetChannel());
			}
			if (appendLocale)
			{
                urlRequest.url += ((_root.String.indexOf(urlRequest.url, "?", 0) != -1) ? "&" : "?");
				urlRequest.url += ("locale=" + RxLocalizationManager.GetLocale());
			}

			// Leaves fullscreen before opening the page.
			SetFullScreen(false);
			RxLog.Info("navigate to url " + urlRequest.url);
			navigateToURL_fn.navigateToURL(urlRequest, window);
		}

		/// IsJavascriptFrameVisible
		public static bool IsJavascriptFrameVisible()
		{
			return false;
		}

		/// OnShowJavascriptFrame
		public static void OnShowJavascriptFrame()
		{
		}

		/// OnHideJavascriptFrame
		public static void OnHideJavascriptFrame(bool isMouseEvent = false)
		{
		}

		/// SetFullScreen
		public static void SetFullScreen(bool value)
		{
        }

        // determines whether we can go full screen in game
		public static bool CanEnterFullScreen()
		{
            return RxGameEventDispatcher.instance.CanEnterFullScreen();
		}

		/// OnStageMouseDownCapturePhase
		private static void OnStageMouseDownCapturePhase(Event a_event)
		{
			ToggleUIClickedFlag();
		}

		/// OnStageResized
		public static void OnStageResized(Event a_event)
		{
			// Marks the size for the next throttled telemetry send, recomputes the application
			// size, and passes the new logical size, not raw stage pixels, to the 3D stage.
			s_serverStageSizeDirty = true;
			InitializeApplicationSize();

			if (RxUI3DStage.instance != null)
			{
				RxUI3DStage.instance.OnStageResized(stageWidth, stageHeight);
			}

			// The display state is only recorded. s_stageDisplayState starts null, so the first
			// resize always records it.
			if (s_stageDisplayState != s_stage.displayState)
			{
				OnStageDisplayStateChanged();
			}
		}

		private static void OnStageDisplayStateChanged()
		{
			s_stageDisplayState = s_stage.displayState;
		}

		/// TriggerHUDLayout
		public static void TriggerHUDLayout(Event a_event = null)
		{
		}

		/// PositionTopLevelItems
		public static void PositionTopLevelItems(Event a_event = null)
		{
		}

		/// OnGamePanelToggled
		public static void OnGamePanelToggled(bool toggled)
		{
		}

		/// OnOptionsButtonClicked
		private static void OnOptionsButtonClicked()
		{
			Rx3DDialogManager.instance.ShowGamePanel("options", null, null, -1, true);
		}

		/// SetSelectedAbility
		public static void SetSelectedAbility(int id)
		{
		}

		/// SetHeroTarget
		public static void SetHeroTarget(RxActor actor)
		{
            // While the player ignores targets the actor becomes null, so both the stored target
            // and the HUD see no target.
            RxHeroLocal player = RxHeroLocal.FindPlayer();
            if (player != null && player.IgnoreTargets())
            {
                actor = null;
            }
            
            s_targetActor = actor;

			// The default cursor is used when there is no target or the player has zero health;
			// otherwise the cursor depends on the target.
			if (s_targetActor == null || (player != null && player.GetHealth() == 0.0))
			{
				// Reset cursor
				RxUICursor.SetState(RxUICursor.DEFAULT, 0);
			}
			else
			{
				string cursor_state = RxUICursor.DEFAULT; // Default for lack of a valid entity type
				
				// A team 0 target gets the attack cursor with no rollover sound. Other targets
				// play the sound.
				if (s_targetActor.GetTeam() == 0)
				{
					cursor_state = RxUICursor.ATTACK;
				}
				else
				{
					string className = s_targetActor.GetClass();
					// A neutral entity whose class name is null or lacks "classTreasure" gets the
					// talk cursor. Treasure and non-neutral entities get the interactive cursor.
					if (s_targetActor.GetEntityType() == RxEntityType.ENTITY_TYPE_NEUTRAL &&			/// NPC
						(className == null || _root.String.indexOf(className, "classTreasure", 0) == -1))	/// Another player (className can be null when village loading)
					{
						cursor_state = RxUICursor.TALK;
					}
					else
					{
						cursor_state = RxUICursor.INTERACTIVE;
					}

					// play rollover sound
					engine.sound.RxSoundTable.Play("ui", "uiButtonRollOver", 0);
				}

				RxUICursor.SetState(cursor_state, 0);
			}

			// The HUD is told even when the target is null, and it receives the actor after any
			// nulling above.
			RxUI3DStage.instance.GetHud().OnHeroTargetChanged(actor);
		}

		/// GetHeroTarget
		public static RxActor GetHeroTarget()
		{
			return s_targetActor;
		}

		/// GetView3D
		public static View3D GetView3D()
		{
			return s_view3D;
		}

		/// IsActorEventResponder
		public static bool IsActorEventResponder(RxActor actor)
		{
			return RxUI3DStage.instance.CanActorAcceptMouseEvents(actor);
		}

		public static bool IsSpotlightVisible()
		{
			return RxUI3DStage.IsSpotlightVisible();
		}

		/// ShowWelcomeScreen
		public static void ShowWelcomeScreen()
		{
			// Show and hide do nothing when the screen is already in that state. Showing also
			// resets the cursor.
			if (IsWelcomeScreenVisible())
			{
				return;
			}
			Rx3DDialogManager.instance.ShowWelcomeScreen();
			RxUICursor.SetState(RxUICursor.DEFAULT, 0);
		}

		/// HideWelcomeScreen
		public static void HideWelcomeScreen(bool animate = false)
		{
			if (!IsWelcomeScreenVisible())
			{
				return;
			}
			Rx3DDialogManager.instance.HideWelcomeScreen();
		}

		/// IsWelcomeScreenVisible
		public static bool IsWelcomeScreenVisible()
		{
			return Rx3DDialogManager.instance.IsDialogVisible("welcomeScreen");
		}

		/// ShowLoadingScreen
		public static void ShowLoadingScreen(bool animate = false, bool showInitialSplash = false)
		{
			Rx3DDialogManager.instance.ShowLoadingScreen();
		}

		/// HideLoadingScreen
		public static void HideLoadingScreen()
		{
            if (RxBattlePetsManager.instance != null)
            {
                game.messages.petraiding.RxPetRaiding_MatchData matchData = RxBattlePetsManager.instance.GetCurrentRaidMatch();
                // Enters the pet hub when the master flags it for the next load, or when a raid
                // match exists in any state other than invalid, proposal, in progress or pending.
                if (RxMaster.ShowPetHubOnNextLoad() || (matchData != null && matchData.matchState != game.messages.petraiding.RxPetRaiding_MatchData.MATCH_INVALID && matchData.matchState != game.messages.petraiding.RxPetRaiding_MatchData.MATCH_PROPOSAL && matchData.matchState != game.messages.petraiding.RxPetRaiding_MatchData.MATCH_IN_PROGRESS && matchData.matchState != game.messages.petraiding.RxPetRaiding_MatchData.MATCH_PENDING))
                {
                    RxMaster.EnterPetHub();
                }
            }

            // The null check lets this run before the dialog manager exists.
            if (Rx3DDialogManager.instance != null)
            {
                Rx3DDialogManager.instance.HideLoadingScreen();
            }
		}

		/// OnChangingMap
		public static void OnChangingMap()
		{
			// Setting the loading bit first blocks shortcuts, store events and bounty checks for
			// the rest of the map switch.
			SetUIStateFlag(STATE_FLAG_GAME_LOADING, true);

			ShowLoadingScreen(true);

			Rx3DDialogManager.instance.HideGamePanels();

			// Running tutorials end and their in-progress and group state is dropped; completed
			// tutorials carry over to the new map.
			RxUITutorialRunner.EndAll();
			s_inprogressTutorials = Object_fn.Object();
			s_activeTutorialGroups = Object_fn.Object();

			RxChatManager.instance.EndConversationForRoomId(RxChatManager.TOWN_ROOM);

			s_queuedQuest = null;
		}

		/// OnMapSelectionResponse
		public static void OnMapSelectionResponse(string mapName, string mapReason, uint flags)
		{
		}

		/// OnGameLoadComplete
		public static void OnGameLoadComplete()
		{
			// The loading bit is cleared before anything is notified, so handlers of the events
			// below see the UI as loaded.
			s_initialLoadComplete = true;

			SetUIStateFlag(STATE_FLAG_GAME_LOADING, false);
			OnAbilitiesUpdated();
			OnInventoryUpdated(RxHeroLocal.FindPlayer());

			// On a reconnect, the new-game tutorial check, the map-change event and the screen
			// hiding are skipped.
			if (RxMaster.GetMapReason() != RxProgression_Constants.MAP_REASON_RECONNECT)
			{
				CheckNewGameTutorialStatus();

				RxMain.instance.OnGameShownToUser();

				if (s_eventDispatcher.hasEventListener(RxUIEvent.MAP_CHANGE_COMPLETE))
				{
					s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.MAP_CHANGE_COMPLETE));
				}

				HideLoadingScreen();
				HideWelcomeScreen();
			}

			string mapId = RxMaster.GetMapName();

			// Open the level complete dialog
			if (s_showLevelCompleteOnLoad)
			{
				// The level complete dialog wins. A deferred bounty check does not run in that
				// case, and its flag stays set for the next load.
				s_showLevelCompleteOnLoad = false;

				Rx3DDialogManager.instance.ShowLevelCompleteDialog(RxMaster.GetMapName(), null);
			}
			else if (s_checkForPlayableBounties)
			{
				// Runs the bounty check that OnBountiesGranted deferred during loading.
				OnBountiesGranted();
			}

			if (RxSocial.ShouldPartyInterfaceBeVisible())
			{
				RxPartyManager.instance.ShowPendingPartyInvites();
			}
		}

		/// OnWelcomeScreenShown
		public static void OnWelcomeScreenShown()
		{
			// Counts as load complete for the welcome flow: it tells the server, clears the
			// loading bit and fires the same map-change event as a map load.
			s_initialLoadComplete = true;

			RxProgression_NotifyWelcomeScreenReady msg = new RxProgression_NotifyWelcomeScreenReady();
			RxTransactionServer.instance.SendMessage(msg);

			SetUIStateFlag(STATE_FLAG_GAME_LOADING, false);

			if (s_eventDispatcher.hasEventListener(RxUIEvent.MAP_CHANGE_COMPLETE))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.MAP_CHANGE_COMPLETE));
            }
		}

		private static bool ShouldShowIntroForDifficulty(int difficulty)
		{
			return difficulty == RxProgressionManager.DIFFICULTY_NORMAL;
		}

		/// RequestLocalCacheDialog
		public static bool RequestLocalCacheDialog(Delegate callback)
		{
			return false;
		}

		/// SetUIStateFlag
		public static void SetUIStateFlag(uint flag, bool isOn)
		{
			// Example: with GAME_LOADING (1) set, setting PARTY_VOTE_IN_PROGRESS (4) gives 5.
			// Clearing GAME_LOADING then leaves 4, which still blocks CanUIChangeMap.
			if (isOn)
			{
				s_stateFlag |= flag;
			}
			else
			{
				s_stateFlag &= ~flag;
			}

			// The change event fires even when the bit already had the requested value.
			SendStateChangeEvent();
		}

		/// IsUIStateFlagSet
		public static bool IsUIStateFlagSet(uint flag)
		{
			return (s_stateFlag & flag) != 0;
		}

		/// CanUIChangeMap
		public static bool CanUIChangeMap()
		{
			// Needs every state bit clear, a map other than the intro, and the first map
			// completed.
			return ((s_stateFlag == 0) && RxMaster.GetMapName() != RxProgression_Constants.MAP_NAME_INTRO && RxProgressionManager.instance.IsMapCompleted("b01m001"));
		}

		/// SendStateChangeEvent
		private static void SendStateChangeEvent()
		{
			if (s_eventDispatcher.hasEventListener(RxUIEvent.UI_STATE_CHANGED))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.UI_STATE_CHANGED));
			}
		}

		public static void SendButtonEnableChangeEvent(object button)
		{
			if (s_eventDispatcher.hasEventListener(RxUIEvent.BUTTON_ENABLE_CHANGED))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.BUTTON_ENABLE_CHANGED, false, false, button));
			}
		}

		/// OnSimulationStateChanged
		public static void OnSimulationStateChanged(bool changingMap)
		{
			// Starting a map change ends tutorials and shows the loading screen. The flag follows
			// changingMap in both directions.
			if (changingMap)
			{
				RxUITutorialRunner.EndAll();
				ShowLoadingScreen(true);
			}

			SetUIStateFlag(STATE_FLAG_SIMULATION_CHANGING_MAP, changingMap);
		}

		/// OnPartyVoteDialogToggled
		public static void OnPartyVoteDialogToggled(bool toggled, RxParty_ServerVoteRequest voteRequest)
		{
			SetUIStateFlag(STATE_FLAG_PARTY_VOTE_IN_PROGRESS, toggled);
		}

		/// IsGameLoading
		public static bool IsGameLoading()
		{
			return IsUIStateFlagSet(STATE_FLAG_GAME_LOADING);
		}

		/// OnPartyVoteDialogShown
		public static void OnPartyVoteDialogShown()
		{
			if (s_eventDispatcher.hasEventListener(RxUIEvent.VOTE_START))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.VOTE_START));
			}
		}

		/// ShowPartyVoteResult
		public static void ShowPartyVoteResult(string voteId, RxParty_ServerVoteResult result)
		{
			Rx3DDialogManager.instance.ShowPartyVoteResult(voteId, result);

			if (s_eventDispatcher.hasEventListener(RxUIEvent.VOTE_COMPLETE))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.VOTE_COMPLETE, false, false, result));
			}
		}

		/// OnGameInvitesSent
        public static void OnGameInvitesSent(string telemetryId, Array recipients)
		{
            // Telemetry is sent for every provider; only the Facebook provider also queues a
            // notification.
            SendGameInviteOpenedTelemetryEvent(telemetryId, (int)recipients.length);

			if (telemetryId == RxPartyManager.PROVIDER_FACEBOOK)
			{
				RxNotification newNotif = new RxNotification(null, null, false);
				newNotif.SetNotificationData("game_invites_sent");

				Rx3DDialogManager.instance.QueueNotification(newNotif, 2);
			}
		}

		public static void addEventListener(string type, Delegate listener)
		{
			// Listeners are held by weak reference, so a listener whose owner is otherwise
			// unreferenced can be collected and stop receiving events.
			s_eventDispatcher.addEventListener(type, listener, false, 0, true);
		}

		public static void removeEventListener(string type, Delegate listener)
		{
			s_eventDispatcher.removeEventListener(type, listener, false);
		}

		#region Missions
		public static void OnMissionCompleted(string missionId)
		{
		}

		public static void OnMissionStateUpdated(uint slotIndex, bool initialUpdate, RxMission_SlotStateUpdateMessage oldState)
		{
		}

		private static void OnMissionScheduleUpdate(RxMissionEvent @event)
		{
			// Runs only in the hub and only when the UI is not loading.
			if (RxMain.InHub() && !IsGameLoading())
			{
				CheckScheduleUpdateTutorialTriggers();
			}
		}

		public static void CheckScheduleUpdateTutorialTriggers()
		{
			if (RxMain.InHub())
			{
				Array activeEvents = RxSpecialEventsManager.instance.GetActiveEvents();
				if (activeEvents != null)
				{
					// Fires eventactive once per active event, so one schedule update can start
					// several event tutorials.
					for (int i = 0; i < activeEvents.length; ++i)
					{
						CheckStartTutorialScript("eventactive", activeEvents[i]);
					}
				}
			}
		}

		public static void OnBountiesGranted()
		{
			// While loading, the check is deferred through s_checkForPlayableBounties. In the hub
			// the flag is cleared without any check.
			if (!IsGameLoading())
			{
				if (!RxMain.InHub())
				{
					// Both checks run. The dungeon check stops early when a deny dialog is already
					// open, including one opened by the bounty check.
					CheckForPlayableBounties();
					CheckForPlayableDungeons();
				}
				s_checkForPlayableBounties = false;
			}
			else
			{
				s_checkForPlayableBounties = true;
			}
		}

		private static bool CheckForPlayableBounties(string targetMissionId = null)
		{
			// Only one bounty confirm dialog at a time; its hide callback clears the field.
			if (s_bountyConfirmDialog3d != null)
			{
				return false;
			}

			string currentMapId = RxMaster.GetMapName();
			Vector<string> bounties = RxMissionManager.instance.GetAvailableMissionsForMap(currentMapId, new Func<string, bool>(RxMissionManager.instance.IsMissionBountyType));
			if (bounties != null)
			{
				foreach (string missionId in bounties)
				{
					// A null target takes the first available bounty; a target id opens only that
					// mission.
					if (targetMissionId == null || targetMissionId == missionId)
					{
						s_bountyConfirmDialog3d = new RxActivateBountyDialog();
						s_bountyConfirmDialog3d.SetMissionId(missionId);
						s_bountyConfirmDialog3d.SetHideCallback(new Action(OnBountyConfirmDialogClosed));
						s_bountyConfirmDialog3d.ShowModal();

						return true;
					}
				}
			}

			// On a bounty map with no available bounty and none in progress, this shows the deny
			// dialog and reports the failed activation. It stores the dialog in the dungeon deny
			// field, which also blocks CheckForPlayableDungeons while it is open.
			if (currentMapId != "none" && RxProgressionManager.IsBountyMap(currentMapId) && !RxMissionManager.instance.MapHasMissionInProgress(currentMapId) && (bounties == null || 0 >= bounties.length))
			{
				s_dungeonDenyDialog3d = new RxDenyDungeonDialog();
				s_dungeonDenyDialog3d.SetMapId(currentMapId);
				s_dungeonDenyDialog3d.SetHideCallback(new Action(OnDungeonDenyDialogClosed));
				s_dungeonDenyDialog3d.Show();

				RxTelemetry_MissionOperation msg = new RxTelemetry_MissionOperation();
				msg.mapId = currentMapId;
				msg.operation = RxTelemetry_MissionOperation.OP_CANNOT_ACTIVATE;
				RxTransactionServer.instance.SendMessage(msg);
				return false;
			}

			return false;
		}

		private static void OnBountyConfirmDialogClosed()
		{
			s_bountyConfirmDialog3d = null;
		}

		private static bool CheckForPlayableDungeons(string targetMissionId = null)
		{
			// Blocked while a dungeon confirm dialog or any deny dialog is open.
			if (s_dungeonConfirmDialog3d != null || s_dungeonDenyDialog3d != null)
			{
				return false;
			}

			string currentMapId = RxMaster.GetMapName();
			Vector<string> dungeons = RxMissionManager.instance.GetAvailableMissionsForMap(currentMapId, new Func<string, bool>(RxMissionManager.instance.IsDungeonType));
			if (dungeons != null)
			{
				foreach (string missionId in dungeons)
				{
					// A null target takes the first available dungeon; a target id opens only that
					// mission.
					if (targetMissionId == null || targetMissionId == missionId)
					{
						s_dungeonConfirmDialog3d = new RxActivateDungeonDialog();
						s_dungeonConfirmDialog3d.SetMissionId(missionId);
						s_dungeonConfirmDialog3d.SetHideCallback(new Action(OnDungeonConfirmDialogClosed));
						s_dungeonConfirmDialog3d.ShowModal();

						return true;
					}
				}
			}

			// Same deny path as for bounties, applied to dungeon maps; the method still returns
			// false.
			if (currentMapId != "none" && RxProgressionManager.IsDungeonMap(currentMapId) && !RxMissionManager.instance.MapHasMissionInProgress(currentMapId) && (dungeons == null || 0 >= dungeons.length))
			{
				s_dungeonDenyDialog3d = new RxDenyDungeonDialog();
				s_dungeonDenyDialog3d.SetMapId(currentMapId);
				s_dungeonDenyDialog3d.SetHideCallback(new Action(OnDungeonDenyDialogClosed));
				s_dungeonDenyDialog3d.Show();

				RxTelemetry_MissionOperation msg = new RxTelemetry_MissionOperation();
				msg.mapId = currentMapId;
				msg.operation = RxTelemetry_MissionOperation.OP_CANNOT_ACTIVATE;
				RxTransactionServer.instance.SendMessage(msg);
				return false;
			}

			return false;
		}

		private static void OnDungeonConfirmDialogClosed()
		{
			s_dungeonConfirmDialog3d = null;
		}

		private static void OnDungeonDenyDialogClosed()
		{
			s_dungeonDenyDialog3d = null;
		}
		#endregion

		#region Quests
		public static void OnQuestStateChanged(string questId, int oldState, int newState, bool taskProgressChanged)
		{
			// Only real transitions act. Repeated updates with the same state, such as task
			// progress, are ignored.
			if (newState != oldState)
			{
				if (newState == RxQuest_State.STARTED)
				{
					CheckStartTutorialScript("startquest", questId);

					string questStartDialog = RxQuestManager.GetQuestStartDialogSequence(questId);
					if (questStartDialog != null)
					{
						// Remembered only when the quest has a start dialog sequence.
						s_queuedQuest = questId;
					}
				}
				else if (newState == RxQuest_State.COMPLETED)
				{
					// Sends the external notice only for the configured quest moving from started
					// to completed.
					if (questId == RxLaunchParameters.GetString("firstMapCompleteQuestId") && oldState == RxQuest_State.STARTED && newState == RxQuest_State.COMPLETED)
					{
						RxExternalInterface.calrerioTutorialCompleted();
					}
					CheckStartTutorialScript("completequest", questId);
				}
			}
		}
		#endregion

		#region HUD

		public static void OnAbilitiesUpdated()
		{
			if (s_eventDispatcher.hasEventListener(RxUIEvent.ABILITIES_UPDATED))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.ABILITIES_UPDATED));
			}
		}

		public static void OnPlayerClassChanged()
		{
			if (s_eventDispatcher.hasEventListener(RxUIEvent.PLAYER_CLASS_CHANGED))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.PLAYER_CLASS_CHANGED));
			}
		}

		public static void OnInventoryUpdated(RxHero hero)
		{
			if (s_eventDispatcher.hasEventListener(RxUIEvent.INVENTORY_UPDATED))
			{
				RxUIEvent evt = new RxUIEvent(RxUIEvent.INVENTORY_UPDATED, false, false, hero);
				s_eventDispatcher.dispatchEvent(evt);
			}

			// When the local hero's general inventory has no open slots, the inventoryfull
			// tutorial trigger fires.
			if (hero != null && hero.IsLocalHero())
			{
				RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
				if(inventory != null && inventory.GetNumOpenSlots() == 0)
				{
					CheckStartTutorialScript("inventoryfull");
				}
			}
		}

		public static void OnInventoryEscrowStatusUpdated(uint escrowType, int slotIndex)
		{
			if(RxUI3DStage.instance.GetHud() != null)
			{
				RxUI3DStage.instance.GetHud().OnEscrowStatusUpdated(escrowType);
			}
		}

		public static void ResetShowPanelViews()
		{
			game.messages.simulation.RxSimulation_DebugResetPanelsShown msg = new game.messages.simulation.RxSimulation_DebugResetPanelsShown();
			RxTransactionServer.instance.SendMessage(msg);
		}

		#endregion

		#region Currency
		/// OnCurrencyUpdated(currencyDeltas)
		public static void OnCurrencyUpdated(object currencyDeltas)
		{
			// Floating text appears only in the hub for an initialized player, while the event
			// fires everywhere.
			if (RxMain.InHub())
			{
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if (player != null && player.IsInitialized())
				{
					ShowCombatTextForCurrencyDeltas(currencyDeltas);
				}
			}

			if (s_eventDispatcher.hasEventListener(RxUIEvent.CURRENCY_UPDATED))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.CURRENCY_UPDATED));
			}
		}

		/// ShowCombatTextForCurrencyDeltas
		private static void ShowCombatTextForCurrencyDeltas(dynamic currencyDeltas)
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
				// currencyDeltas maps currency names to deltas. For example, {coins: 50, other:
				// -3} shows only the coins text.
				foreach (string currencyName in currencyDeltas)
				{
					dynamic currencyDelta = currencyDeltas[currencyName];
					if (currencyDelta <= 0)	// no currency was awarded, don't even create an entry for this currency type (client display) as it can't possibly be wrong to not show something
					{
						continue;
					}
					game.ui.combattext.RxUICombatTextManager.ShowCombatTextForItemPickup(player, currencyName, (int)currencyDelta, null);
				}
			}
		}
		#endregion

		#region Progress
		private static void OnJoinedCompletedLevel(RxStatistics_JoinedCompletedLevel msg)
		{
			// The dialog opens later in OnGameLoadComplete, once the level has loaded.
			s_showLevelCompleteOnLoad = true;
			RxSimulationScoreboard.OnPlayerJoinedCompletedLevel();
		}
		#endregion

		#region ShowPanelTimes
		private static void OnShowPanelTimes(game.messages.persist.RxPersist_ShowPanelTimes msg)
		{
			// Takes the server's list as it arrives. AddShowPanelTime and ResetShowPanelTime edit
			// this same vector and rely on it having been set here.
			s_showPanelTimes = msg.panelTimes;
			s_creationDate = msg.creationDate;
			s_lastResetDate = msg.lastResetDate;
		}
		#endregion

		#region inventory
		private static void OnInventoryUpdateMessage(RxInventory_InventoryUpdateMessage msg)
		{
			// Rejects null messages, negative player indices and inventory types at or beyond the
			// enum count.
			if (msg == null || msg.playerIndex < 0 || msg.inventoryType >= game.messages.inventoryPresentation.RxInventory_Type.__ENUM_MEMBER_COUNT)
			{
				return;
			}

			RxInventory inventory = null;
			bool isSelf = (msg.playerIndex == RxSimulation.GetPlayerIndex());
			// Only updates for the local player reach the HUD.
			if (isSelf == true)
			{
                RxHud hud = RxUI3DStage.instance.GetHud();
                if (hud != null)
                {
                    hud.OnInventoryUpdateMessage(msg);
                }
			}
		}

		private static void OnItemDescriptionUpdateMessage(RxInventory_ItemDescriptionUpdateMessage msg)
		{
		}

		/// GetShowPanelTime
		public static game.messages.persist.RxPersist_ShowPanelTime GetShowPanelTime(string id, bool isHudToaster)
		{
			// Returns null before the server data arrives. Entries are keyed by id and
			// isHudToaster together, so one id can have both a HUD toaster record and a panel
			// record.
			if(s_showPanelTimes == null)
			{
				return null;
			}

			for(int i = 0; i < s_showPanelTimes.length; ++i)
			{
				// Null entries are logged and skipped; the search goes on.
				if(s_showPanelTimes[i] == null)
				{
					RxLog.Warning("s_showPanelTimes[i] is null", Object_fn.Object(new string[] { "numShowPanelTimes", "i" }, new object[] { s_showPanelTimes.length, i }));
					continue;
				}

				if(s_showPanelTimes[i].id == id && s_showPanelTimes[i].isHudToaster == isHudToaster)
				{
					return s_showPanelTimes[i];					
				}
			}
			return null;
		}
	
		/// AddShowPanelTime
		public static void AddShowPanelTime(string id, bool isHudToaster)
		{
            // Bumps the count and date of an existing (id, isHudToaster) entry, or appends a new
            // one with count 1. Showing a panel a third time leaves count 3 and lastShownDate set
            // to now.
            double now = RxDate.Now();
			bool found = false;

			for(int i = 0; i < s_showPanelTimes.length; ++i)
			{
				if(s_showPanelTimes[i].id == id && s_showPanelTimes[i].isHudToaster == isHudToaster)
				{
					s_showPanelTimes[i].count ++;
					s_showPanelTimes[i].lastShownDate = now;
					found = true;
					break;
				}
			}

			if(found == false)
			{
				game.messages.persist.RxPersist_ShowPanelTime showPanelTime = new game.messages.persist.RxPersist_ShowPanelTime();
				showPanelTime.id = id;
				showPanelTime.lastShownDate = now;
				showPanelTime.count = 1;
				showPanelTime.isHudToaster = isHudToaster;
				s_showPanelTimes.push(showPanelTime);
			}
			
			if (s_eventDispatcher.hasEventListener(RxUIEvent.SHOW_PANEL_TIME_ADDED))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.SHOW_PANEL_TIME_ADDED));															
			}
		}
		
		/// ResetShowPanelTime
		public static void ResetShowPanelTime(string id, bool isHudToaster)
		{
			// Zeroes the last shown date but keeps the count. The event fires even when no entry
			// matched.
			bool found = false;
			for(int i = 0; i < s_showPanelTimes.length; ++i)
			{
				if(s_showPanelTimes[i].id == id && s_showPanelTimes[i].isHudToaster == isHudToaster)
				{
					s_showPanelTimes[i].lastShownDate = 0.0;
					found = true;
					break;
				}
			}
			
			if (s_eventDispatcher.hasEventListener(RxUIEvent.SHOW_PANEL_TIME_ADDED))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.SHOW_PANEL_TIME_ADDED));														
			}			
		}		
		
		/// GetCreationDate
		public static double GetCreationDate()
		{
			return s_creationDate;
		}

		/// GetLastResetDate
		public static double GetLastResetDate()
		{
			return s_lastResetDate;
		}
		
		/// GetInstallDate
		public static double GetInstallDate()
		{
			return s_installDate;
		}
		
		#endregion
		
		#region SOCIAL

		/// OnRumbleInviteSent
		public static void OnRumbleInviteSent(string rumKey)
		{
			// Each social handler acts only when the social key resolves to a known friend. The
			// party panel refresh goes out as the PARTY_UPDATED event.
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(rumKey, false);
			if (friend != null)
			{
				Rx3DDialogManager.instance.ShowSocialNotification(rumKey, game.ui3d.hud.RxSocialNotification.TYPE_FRIEND_REQUEST_SENT);
				UpdatePartyPanel();
			}
		}

		/// OnRumbleInviteReceived
		public static void OnRumbleInviteReceived(string rumKey)
		{
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(rumKey, false);
			if (friend != null)
			{
				Rx3DDialogManager.instance.ShowSocialNotification(rumKey, game.ui3d.hud.RxSocialNotification.TYPE_FRIEND_REQUEST_RECEIVED);
				UpdatePartyPanel();
			}
		}
		
		/// OnRumbleInviteAccepted
		public static void OnRumbleInviteAccepted(string rumKey)
		{
			// An accepted request refreshes the panel without a notification.
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(rumKey, false);
			if (friend != null)
			{
				UpdatePartyPanel();
			}
		}

		/// OnRumbleInviteDeclined
		public static void OnRumbleInviteDeclined(string rumKey)
		{
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(rumKey, false);
			if (friend != null)
			{
				Rx3DDialogManager.instance.ShowSocialNotification(rumKey, game.ui3d.hud.RxSocialNotification.TYPE_FRIEND_REQUEST_DECLINED);
				UpdatePartyPanel();
			}
		}

		/// OnPartyInviteSent
		public static void OnPartyInviteSent(string rumKey, RxParty_Invite invite)
		{
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(rumKey, false);
			if (friend != null && invite != null)
			{
				// Plain invites are always announced. Join requests and join approvals are
				// announced only when auto-accept is off, and the panel refreshes for any kind.
				if (invite.kind == RxParty_InviteKind.INVITE)
				{
					Rx3DDialogManager.instance.ShowSocialNotification(rumKey, game.ui3d.hud.RxSocialNotification.TYPE_PARTY_INVITE_SENT);
				}
				else if (invite.kind == RxParty_InviteKind.JOIN_REQUEST)
				{
					if (!RxPartyManager.instance.IsAutoAcceptJoinRequestsEnabled())
					{
						Rx3DDialogManager.instance.ShowSocialNotification(rumKey, game.ui3d.hud.RxSocialNotification.TYPE_JOIN_REQUEST_SENT);
					}
				}
				else if (invite.kind == RxParty_InviteKind.ALLOW_JOIN)
				{
					if (!RxPartyManager.instance.IsAutoAcceptJoinRequestsEnabled())
					{
						Rx3DDialogManager.instance.ShowSocialNotification(rumKey, game.ui3d.hud.RxSocialNotification.TYPE_JOIN_REQUEST_ACCEPTED);
					}
				}
				UpdatePartyPanel();
			}
		}

		/// OnPartyInviteCanceled
		public static void OnPartyInviteCanceled(string rumKey)
		{
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(rumKey, false);
			if (friend != null)
			{
				Rx3DDialogManager.instance.ShowSocialNotification(rumKey, game.ui3d.hud.RxSocialNotification.TYPE_PARTY_INVITE_CANCELED);
				UpdatePartyPanel();
			}
		}

		/// OnPartyInviteReceived
		public static void OnPartyInviteReceived(string rumKey)
		{
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(rumKey, false);
			if (friend != null)
			{
				// Invites are shown only when the party interface should be visible and neither an
				// arena map nor arena or PvP matchmaking is active; otherwise nothing is shown or
				// refreshed.
				if (RxSocial.ShouldPartyInterfaceBeVisible())
				{
					string currentMapId = RxMaster.GetMapName();
					if (!RxProgressionManager.IsArenaMap(currentMapId) && !(RxPartyManager.instance.IsMatchmakingForArenaOrPVP()))
					{
						Rx3DDialogManager.instance.ShowSocialNotification(rumKey, game.ui3d.hud.RxSocialNotification.TYPE_PARTY_INVITE_RECEIVED);
						UpdatePartyPanel();
					}
				}
			}
			else
			{
				RxLog.Error("Received a party invite from an invalid friend with social id: " + rumKey);
			}
		}

		/// OnPartyJoinMessageReceived
		public static void OnPartyJoinMessageReceived(string rumKey, int playerIndex, bool joinedParty)
		{
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(rumKey, false);
			if (friend != null)
			{
				// The panel refreshes only when the friend already has a party slot.
				int partyIndex = RxPartyManager.instance.GetPartyIndexForRumKey(rumKey);
				if (partyIndex != -1)
				{
					UpdatePartyPanel();
				}
			}
			else
			{
				RxLog.Error("RxUI: RxPartyManager didn't create a friend object for rumKey: " + rumKey);
			}

			// A remote hero already in the scene gets its name plate once it joins.
			if (playerIndex != -1)
			{
				RxHero targetHero = RxHero.FindPlayerByIndex(playerIndex);
				if (targetHero != null && targetHero.IsLocalHero() == false)
				{
					ShowHeroNameLabel(targetHero);
				}
			}
		}

		/// OnPlayerLeftParty
		public static void OnPlayerLeftParty(RxFriend friend, int partyIndex)
		{
			UpdatePartyPanel();
		}

		/// OnLocalPlayerLeftParty
		public static void OnLocalPlayerLeftParty()
		{
		}

		/// OnMatchmakingStatusChanged
		public static void OnMatchmakingStatusChanged()
		{
		}
#endregion
		
#region GUILD
		/// OnGuildLeave
		protected static void OnGuildLeave(Event a_event)
		{
            // Leaving ends the guild chat room conversation.
            RxChatManager.instance.EndConversationForRoomId(RxChatManager.GUILD_ROOM);
		}

		/// OnGuildJoin
		protected static void OnGuildJoin(Event a_event)
		{
			// Join and update both create the guild conversation only when no room exists yet, so
			// repeated events do not duplicate it.
			if (RxChatManager.instance.GetGukeyFromRoomId(RxChatManager.GUILD_ROOM) == null)
			{
				RxChatManager.instance.CreateConversation(RxGuildManager.instance.GetMyGuildGuKey(), RxChatManager.GUILD_ROOM);
			}
		}

        /// OnPlayerLeaderboardRank
        protected static void OnPlayerLeaderboardRank(RxLeaderboardEvent a_event)
        {
			RxArenaManager.instance.SetArenaLeaderboardRank(a_event.GetLeaderboardId(), a_event.GetRank(), a_event.GetScore());
        }

        /// OnGuildUpdate
        protected static void OnGuildUpdate(Event a_event)
		{
			if (RxChatManager.instance.GetGukeyFromRoomId(RxChatManager.GUILD_ROOM) == null)
			{
				RxChatManager.instance.CreateConversation(RxGuildManager.instance.GetMyGuildGuKey(), RxChatManager.GUILD_ROOM);
			}
		}
#endregion

#region WORLD(towns)
		/// TeleportToFriend
		public static void TeleportToFriend(string socialId)
		{
			RxPartyManager.instance.TeleportToFriend(socialId);
		}
#endregion

#region CHAT
		/// OnLoggedInToChat
		public static void OnLoggedInToChat()
		{
		}

		/// OnChatMessageReceived
		public static void OnChatMessageReceived(RxChatMessage message, bool showNotification)
		{
		}

		/// OnOnlineStatusChangedForFriend
		public static void OnOnlineStatusChangedForFriend(string rumKey, bool online)
		{
		}
#endregion

#region PartyUI
		/// UpdatePartyPanel
		public static void UpdatePartyPanel()
		{
			OnPartyUpdated();
		}

		/// OnPartyUpdated
		private static void OnPartyUpdated()
		{
			if (s_eventDispatcher.hasEventListener(RxUIEvent.PARTY_UPDATED))
			{
				s_eventDispatcher.dispatchEvent(new RxUIEvent(RxUIEvent.PARTY_UPDATED));
			}
		}
#endregion

#region PING
		/// OnPingResponseTimeUpdated
		public static void OnPingResponseTimeUpdated(double pingMS)
		{
			if (s_eventDispatcher.hasEventListener("pingUpdate"))
			{
				// The ping in milliseconds travels as the event's data argument.
				s_eventDispatcher.dispatchEvent(new RxUIEvent("pingUpdate", false, false, pingMS));
			}
		}
		
#endregion
		public static void SetSoundEnabled(bool value)
		{
			// Mutes or unmutes the effects channel and stores the choice. The stored setting is
			// "disabled", so it is true when sound is off.
			if (value == true)
			{
				RxSoundChannel.UnmuteAll(RxSoundManifests.RX_MANIFEST_TYPE_SFX);
				RxLocalSettings.SetBoolean(RxLocalSettings.SETTING_SOUND_DISABLED, false);
			}
			else
			{
				RxSoundChannel.MuteAll(RxSoundManifests.RX_MANIFEST_TYPE_SFX);
				RxLocalSettings.SetBoolean(RxLocalSettings.SETTING_SOUND_DISABLED, true);
			}
        }

		public static void SetMusicEnabled(bool value, bool adjustSettings = true)
		{
			// Music spans three manifests. With adjustSettings false, playback changes but the
			// setting is not saved.
			if (value == true)
			{
				RxSoundChannel.UnmuteAll(RxSoundManifests.RX_MANIFEST_TYPE_MUSIC);
				RxSoundChannel.UnmuteAll(RxSoundManifests.RX_MANIFEST_TYPE_TOWN_MUSIC);
				RxSoundChannel.UnmuteAll(RxSoundManifests.RX_MANIFEST_TYPE_DUNGEON_MUSIC);
				if(adjustSettings)
				{
					RxLocalSettings.SetBoolean(RxLocalSettings.SETTING_MUSIC_DISABLED, false);
				}
			}
			else
			{
				RxSoundChannel.MuteAll(RxSoundManifests.RX_MANIFEST_TYPE_MUSIC);
				RxSoundChannel.MuteAll(RxSoundManifests.RX_MANIFEST_TYPE_TOWN_MUSIC);
				RxSoundChannel.MuteAll(RxSoundManifests.RX_MANIFEST_TYPE_DUNGEON_MUSIC);
				if(adjustSettings)
				{
					RxLocalSettings.SetBoolean(RxLocalSettings.SETTING_MUSIC_DISABLED, true);
				}
			}
		}		

		public static void ToggleUIClickedFlag()
		{
			// Only ever sets the flag; UpdateAll clears it after sending a ping.
			s_uiClicked = true;
		}

		public static void SendStageResizedTelemetryEvent()
		{
			dynamic inJSON = Object_fn.Object();
			// Sends the logical application size, not raw stage pixels, and restarts the 5 s
			// throttle.
			inJSON["client_stage_height"] = stageHeight;
			inJSON["client_stage_width"] = stageWidth;

			SendTelemetryEvent(RxTelemetry_Send_UI_Event.TYPE_UI_WINDOW, inJSON);

			s_serverStageSizeDirty = false;
			s_timeSinceServerStageSizeUpdate = 0.0;
		}

        public static void SendButtonClickTelemetryEvent(string buttonId, string sessionId, int xPosition, int yPosition)
        {
			// The view mode string comes from the display state; the session id is added only when
			// given.
			bool fullScreenActive = s_stage.displayState != "normal";

            dynamic inJSON = Object_fn.Object(new string[] { "ui_element_id", "ui_element_x", "ui_element_y", "client_view_mode", "client_stage_width", "client_stage_height" }, new object[] { buttonId, xPosition, yPosition, !fullScreenActive ? "windowed" : "full_screen", stageWidth, stageHeight });
            
            if(sessionId != null)
            {
                inJSON["ui_session_id"] = sessionId;
            }

            SendTelemetryEvent(RxTelemetry_Send_UI_Event.TYPE_BUTTON_CLICK, inJSON);
        }

        public static void SendKeyPressTelemetryEvent(uint keyCode)
        {
            object inJSON = Object_fn.Object(new string[] { "ui_key_id" }, new object[] { keyCode });

            SendTelemetryEvent(RxTelemetry_Send_UI_Event.TYPE_KEYBOARD_PRESS, inJSON);
        }

        public static void SendItemEquipTelemetryEvent(RxItemRecord item, string uiAction, int itemComparison = 0, RxItemRecord replacedItem = null)
        {
			// Only consumables and skill runes are reported; other items return early.
			if (item == null)
			{
				return;
			}

			if (item.IsConsumable() == false && item.IsSkillRune() == false)
			{
				return;
			}

            string itemId = item == null ? "null" : item.GetBaseDefinition();
			string replacedItemId = replacedItem == null ? "null" : replacedItem.GetBaseDefinition();
			dynamic inJSON = Object_fn.Object(new string[] { "game_item_id", "ui_action" }, new object[] { itemId, uiAction });

			int eventKind = -1;
			if (item.IsConsumable() == true)
			{
				eventKind = RxTelemetry_Send_UI_Event.TYPE_ITEM_CONSUMED;
			}
			else if (item.IsSkillRune() == true)
			{
				// Skill rune events add the rune's skill name, its id and the current skill rank
				// when a local player exists. Without a player they carry only the basic fields.
				RxAssetCSV runeCsv = RxGlobalAssets.s_skillRunesCSV;
				RxAssetCSV abilitiesCsv = RxGlobalAssets.s_skillsCSV;

				// Get the skill rune ability bonus info from the rune template CSV
				// Send the player's level into the server telemetry event
				RxHeroLocal localPlayer = RxHeroLocal.FindPlayer();
				if(localPlayer != null)
				{
					string runeName = runeCsv.GetMappedString("skillName", itemId);
					RxAbilities abilitySet = RxHeroLocal.GetAbilities();
					// The rune's skill name from the rune CSV is converted to an id, which is used
					// to read the player's current rank in that skill.
					int runeId = RxAbilities.SkillNameToId(runeName);

					int skillRank = abilitySet.GetSkillRank(runeId);

					inJSON["abilitybonus_id"] = itemId;
					inJSON["ability_level"] = skillRank;
					inJSON["ability_id"] = runeName;
					inJSON["abilitybonus_removed"] = replacedItemId;
				}

				eventKind = RxTelemetry_Send_UI_Event.TYPE_SKILL_RUNE;
			}
			else
			{
				return;
			}

            // The item set id, or the string "null" when the item belongs to no set.
            string itemSetScheme = RxInventoryManager.GetItemSetForItem(itemId);
            inJSON["game_item_set_id"] = itemSetScheme == null ? "null" : itemSetScheme;

			SendTelemetryEvent(eventKind, inJSON);
        }

		public static void SendGameInviteOpenedTelemetryEvent(string type, int numRecipients)
		{
			object inJSON = null;
            // iOS Facebook invites use their own event type and leave out the friend counts.
            if (type == RxPartyManager.PROVIDER_IOS_FACEBOOK)
            {
                inJSON = Object_fn.Object(new string[] { "game_invite_type", "game_invite_num_recipients" }, new object[] { type, numRecipients });
                SendTelemetryEvent(RxTelemetry_Send_UI_Event.TYPE_REFER_GAME_IOS, inJSON);
            }
            else
            {
                inJSON = Object_fn.Object(new string[] { "game_invite_type", "game_invite_num_recipients", "ui_num_friends", "ui_num_friends_online" }, new object[] { type, numRecipients, RxSocial.instance.GetNumberOfFriends(), RxSocial.instance.GetNumberOfFriendsOnline() });
                SendTelemetryEvent(RxTelemetry_Send_UI_Event.TYPE_REFER_GAME, inJSON);
            }
		}

		public static void SendFriendRequestOpenedTelemetryEvent(string type, string friendshipGukey, string senderGukey, int numFriends)
		{
			// The online friend count is read live, while the total comes from the caller.
			object inJSON = Object_fn.Object(new string[] { "friend_invite_type", "friend_invite_id", "friend_rum_player_gukey", "ui_num_friends", "ui_num_friends_online" }, new object[] { type, friendshipGukey, senderGukey, numFriends, RxSocial.instance.GetNumberOfFriendsOnline() });
			SendTelemetryEvent(RxTelemetry_Send_UI_Event.TYPE_FRIEND_INVITE_OPEN, inJSON);
		}

        public static void SendFriendRequestOpenedFailedTelemetryEvent(string type, string friendshipGukey, string senderGukey, int numFriends)
        {
            object inJSON = Object_fn.Object(new string[] { "friend_invite_type", "friend_invite_id", "friend_rum_player_gukey", "ui_num_friends", "ui_num_friends_online" }, new object[] { type, friendshipGukey, senderGukey, numFriends, RxSocial.instance.GetNumberOfFriendsOnline() });
            SendTelemetryEvent(RxTelemetry_Send_UI_Event.TYPE_FRIEND_INVITE_OPEN_FAILED, inJSON);
        }

        public static void SendFriendRequestClosedTelemetryEvent(string friendshipGukey, string senderGukey, int numFriends, string resolution)
        {
            object inJSON = Object_fn.Object(new string[] { "friend_invite_id", "friend_rum_player_gukey", "ui_num_friends", "ui_num_friends_online", "friend_invite_resolution" }, new object[] { friendshipGukey, senderGukey, numFriends, RxSocial.instance.GetNumberOfFriendsOnline(), resolution });
            SendTelemetryEvent(RxTelemetry_Send_UI_Event.TYPE_FRIEND_INVITE_CLOSE, inJSON);
        }

		public static void SendTelemetryEvent(int type, object jsonObject)
		{
			// Every telemetry helper in this class ends here. The payload object is turned into a
			// string with JSON.stringify and sent with its numeric type.
			string json = JSON.stringify(jsonObject);
			game.messages.viewer.RxViewer_NoteTelemetryEventMessage msg = new game.messages.viewer.RxViewer_NoteTelemetryEventMessage();
			msg.type = (uint)type;
			msg.json = json;
			RxTransactionServer.instance.SendMessage(msg);
		}
        
		#region Native Exit Dialog
        public static bool IsDungeonRewardsDialogShowing()
        {
            return false;
        }

		public static void FinishDungeonRewardsDialog()
		{
			// Accepts on the open dungeon dialog; nothing happens when none is open.
			if (s_dungeonConfirmDialog3d != null)
			{
				s_dungeonConfirmDialog3d.AcceptRewards();
			}
		}

        public static bool IsActivateBountyDialogShowing()
        {
            return false;
        }

		public static void FinishActivateBountyDialog()
		{
			// Same as the dungeon version, for the bounty dialog.
			if (s_bountyConfirmDialog3d != null)
			{
				s_bountyConfirmDialog3d.AcceptRewards();
			}
		}
		#endregion

		public static void DEBUG_TraceUpdateQueue()
		{
			// Logs the names of queued elements that are 3D UI elements; other element types are
			// skipped.
			foreach (RxIUpdatableElement element in s_updateQueue)
			{
				RxUI3DElement tiu = element as RxUI3DElement;
				if (tiu != null)
				{
					RxLog.Debug(tiu.name);
				}
			}
		}

		// Code to help debug UI drawing issues:
		// Debug to console all tweens in the active queue along with ALL their names. 
		public static void DEBUG_TraceTweens()
		{
			string allTweens = RxStringConsts.EMPTY;

			Vector<Tween> timeLine = Tween.getAllTweens();
			foreach (Tween tween in timeLine)
			{
				allTweens += "Tween - ";

				// 3D UI targets are listed by name and other targets by their string form. Each
				// tween's vars follow as key: value pairs.
				if (tween.target is RxUI3DElement)
				{
					allTweens += ("name: " + tween.target.name);
				}
				else
				{
					allTweens += ("object: " + tween.target);
				}

				if (tween.vars)
				{
					foreach (object key in tween.vars)
					{
						string keyString = key as string;
						allTweens += (", " + keyString + ": " + tween.vars[key]);
					}
				}
				
				allTweens += "\n";
			}

			// Empty output means no tweens were active.
			if (allTweens.Length == 0)
			{
				RxLog.Debug("No active tweens");
			}
			else
			{
				RxLog.Debug("Tweens:\n" + allTweens);
			}
		}
	}
}
