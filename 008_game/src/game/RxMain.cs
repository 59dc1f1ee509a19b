/*
 * Boots and runs the game client: once added to the stage it chains through staged loads, each one
 * started by a load or semaphore whose ready callback begins the next stage. The order is
 * package_info.xml, a user-parameter stage, target parameters, the main manifest, clientvars.xml,
 * shader bundles, renderer setup, global data tables and then locale files, after which
 * OnFrameUpdate is driven every frame. Launch parameters are merged layer by layer into
 * RxLaunchParameters, which later stages read. A deployed build can reuse a saved manifest hash
 * and asset path to start loading global data before clientvars.xml confirms them. While running,
 * the class owns the view, renderer, scene, camera and background worker, and it renders, updates
 * logic and spends leftover frame time on background tasks.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.display;
using flash.events;
using flash.system;
using flash.utils;
using away3d;
using device;
using playscript.utils;
using engine.asset;
using engine.core;
using engine.graphics.animation;
using engine.graphics.camera;
using engine.graphics.font;
using engine.graphics.shader;
using engine.graphics.sprite;
using engine.graphics.vfx;
using engine.loader;
using engine.math;
using engine.mobile;
using engine.network;
using engine.profile;
using engine.social;
using engine.sound;
using engine.tween;
using engine.ui.filters;
using game.actor;
using game.arena;
using game.asset;
using game.battlepets;
using game.building;
using game.classpromotion;
using game.core;
using game.crafting;
using game.dailyloginbonus;
using game.graphics;
using game.graphics.away3d;
using game.graphics.vfx;
using game.inventory;
using game.localization;
using game.managers;
using game.messages;
using game.messages.viewer;
using game.mission;
using game.network;
using game.npcscripting;
using game.offlineprogression;
using game.pvp;
using game.scene;
using game.scoring;
using game.specialevents;
using game.store;
using game.telemetry;
using game.tournament;
using game.ui.combattext;
using game.ui.core;
using game.ui.tutorial;
using game.ui3d.core;
using game.ui3d.graphics;
using game.wings;
using Number = _root.Number;

namespace game
{
    /// <summary>
    /// Root display object of the client. Most state lives in static managers, and this class keeps
    /// the rendering objects, the loading groups and the flags that change how each frame is drawn.
    /// </summary>
    public class RxMain : MovieClip
    {
        /// <summary>
        /// Root folder handed to RxFileResolver.Initialize before any file is loaded.
        /// </summary>
        private const string ASSETS_PATH = "assets/";

        //
        // Globals that are initialized early and used everywhere.
        //
        public static RxMain instance;

        /// <summary>
        /// View3D is created in OnBundlesLoaded and added as the lowest display child; it stays
        /// null until then, so OnStageResize tests it before use.
        /// </summary>
        private View3D m_view;
        private game.graphics.RxScene m_scene;
        private RxCamera3D m_camera;
        private RxRenderer m_renderer;
        private RxGameCamera m_gameCamera;
        private RxTimerWorker m_worker;
        private RxProfilerState m_profiler;
        private RxGameCommandConsole m_commandConsole;
        private Timer m_tosViolationTimer;

        //
        // Timing
        //
        private bool m_bootLogoHidden;
        /// <summary>
        /// Becomes true in OnGameShownToUser. Until then OnFrameUpdate draws only some frames, and
        /// StopGame may send a game-not-loaded telemetry event.
        /// </summary>
        private bool m_gamePresentedToUser;
        /// <summary>
        /// Countdown for startup frame skipping: when a decrement takes it below zero the frame is
        /// drawn and the counter returns to 4, so one frame in five is presented until the game is
        /// shown.
        /// </summary>
        private int m_frameRenderSkipCounter;

        //
        // Rendering
        //
        private bool m_resizeBackbuffer;
        /// <summary>
        /// Set by OnStageResize and consumed by the next OnFrameUpdate, which resizes the
        /// backbuffer once and clears the flag.
        /// </summary>
        private bool m_debugRenderEntities;
        /// <summary>
        /// Picks the RenderScene1 path in RenderAll instead of RenderScene.
        /// </summary>
        private bool m_renderScene1;

        /// <summary>
        /// Asset manager for the current map, handed to the actor loader and to other code through
        /// GetAssetManagerCurrentMap.
        /// </summary>
        private RxAssetManager m_assetManagerCurrentMap;
        private RxSharedObjectFile m_debugSharedObjectFile;
        /// <summary>
        /// Count of outstanding DisableSceneRender calls; the scene is visible only while it is
        /// zero.
        /// </summary>
        private int m_disableSceneRenderRequests;

        //
        // Files
        //
        private RxAssetXML m_packageParameters;
        /// <summary>
        /// clientvars.xml, loaded by LoadClientParameters and released in OnClientParametersReady
        /// once merged into the launch parameters.
        /// </summary>
        private RxAssetXML m_clientParameters;
        private RxAssetXML m_userParameters;
        private RxAnimationTable m_animationTable;
        private RxAssetXML m_sequenceXML;
        private RxAssetXML m_guildConfigXML;
        private RxAssetXML m_npcScriptsXML;
        private RxAssetXML m_spawnerScriptsXML;
        private RxAssetXML m_speedupCostsXML;
        private RxAssetXML m_stateXML;
        private RxSoundTable m_soundTable;
        private RxCharacterPartsTable m_characterPartsTable;
        /// <summary>
        /// Keeps CheckDebugStateFromLastSession to one check; ClearDebugSharedObjectFile resets it.
        /// </summary>
        private bool m_checkedDebugInfo;
        /// <summary>
        /// Shader bundles loaded in OnClientParametersReady; OnRendererInitialized stops loading if
        /// the manifest is enabled and this group is not loaded.
        /// </summary>
        private RxAssetGroup m_globalBundles;
        /// <summary>
        /// Global data tables. Not null here means LoadGlobalAssets already ran, on the optimistic
        /// path; OnTargetParametersReady nulls it again when that guess turns out wrong.
        /// </summary>
        private RxAssetGroup m_globalDataFiles;

        //
        // Constants
        //
        private const string DEBUG_SO_CREATION_KEY = "creationDate";

        /// <summary>
        /// Base layer of launch parameters, added first in OnPackageParametersLoaded so every later
        /// layer can override it. The two arrays are paired by index, so keys and values must keep
        /// the same count and order.
        /// </summary>
        private static object defaultParameters = Object_fn.Object(
            new string[] {
                "assetPath",
                "game_gukey",
                "rumble_channel",
                "server_host",
                "server_port",
                "disable2dUI",
                "enable3dUI",
                "available_languages",
                "kr_default_locale",
                "kr_default_string_locale",
                "show_most_offer_confirmation_dialogs",
                "show_item_offer_confirmation_dialog",
                "restricted_character_english",
                "restricted_character_russian",
                "restricted_character_cjk",
                "kr_options_report_bug_enabled",
                "kr_options_language_selection_enabled"
            },
            new object[] {
                "https://assets.example/client/",
                "YOUR_GAME_KEY",
                "local",
                "localhost",
                9001,
                1,
                1,
                "en,fr,de,ru",
                "en",
                "en",
                false,
                false,
                true,
                true,
                false,
                true,
                true
            }
        );

        private static object webParameters = Object_fn.Object();

        /// <summary>
        /// Platform layer merged right after the channel is written and before package_info.xml.
        /// </summary>
        private static object mobileParameters = Object_fn.Object();

        private static object desktopParameters = Object_fn.Object();

        //
        // Methods
        //
        public RxMain()
        {
            // The stage is not reachable until the clip is on the display list, so all startup
            // waits for this event.
            addEventListener(Event.ADDED_TO_STAGE, new System.Action<Event>(OnAddedToStage));
        }

        protected virtual void OnAddedToStage(Event e)
        {
            // Set before anything else so that code reached during startup can reach the main
            // object through the static.
            instance = this;
            // Publishes the stage for code that has no display-list access.
            RxStage.stage = stage;

            stage.color = 0x000000;
            stage.quality = "HIGH";
            stage.scaleMode = StageScaleMode.NO_SCALE;
            stage.align = StageAlign.TOP_LEFT;

            // Globally hook uncaught error handler
            new RxClientError();
            // Any error that reaches the loader without a handler goes to
            // RxClientError.OnUncaughtError.
            loaderInfo.uncaughtErrorEvents.addEventListener("UncaughtErrorEvent", new System.Action<UncaughtErrorEvent>(RxClientError.OnUncaughtError));

            // Initialize the localization system
            RxLocalizationManager.Init();

            // Create the native command console
            RxNativeCommandConsole.Initialize();

            // Create the in-game command console
            m_commandConsole = new RxGameCommandConsole("Courier", stage);

            // Listen for error logs
            RxLog.RegisterListener(RxLoggly.LogListener, Vector_fn.Vector<string>(new string[] { "TERMINATED", "EXCEPTION", "ERROR", "WARNING", "ALERT", "CHEAT", "DATA" }));
            // Two listeners with different categories: the first gets TERMINATED and DATA but not
            // INFO or DEBUG, while the in-game console gets INFO and DEBUG but not TERMINATED or
            // DATA.
            RxLog.RegisterListener(m_commandConsole.LogListener, Vector_fn.Vector<string>(new string[] { "EXCEPTION", "ERROR", "WARNING", "ALERT", "INFO", "DEBUG", "CHEAT" }));

            // Initialize the file loader
            RxLoaderProgress.Start("LoadingFilesystem");

            // The loader and resolver must be ready before the first RxAssetXML.Load below.
            RxFileLoader.Initialize();
            RxFileResolver.Initialize(ASSETS_PATH);

            RxLoaderProgress.Finish("LoadingFilesystem");

            // The semaphore holds package_info.xml and calls OnPackageParametersLoaded once its
            // entries are ready.
            var semaphore = new RxSemaphore();

            // Load package parameters
            m_packageParameters = RxAssetXML.Load("package_info.xml");

            semaphore.Add(m_packageParameters);

            // Chain to next stage of initialization
            addEventListener("enterFrame", new System.Action<Event>(CheckProgress));
            // CheckProgress now runs every frame and drives RxLoaderProgress during all the
            // loading stages, well before OnFrameUpdate is started.
            RxLoaderProgress.Start("LoadingPackageParameters");

            semaphore.OnReady(OnPackageParametersLoaded);
        }

        /// <summary>
        /// Second stage. It merges the parameter layers in order (defaults, channel, mobile
        /// parameters, package_info.xml), decides from the package version whether the build is
        /// deployed, and initializes the systems that later stages need.
        /// </summary>
        protected virtual void OnPackageParametersLoaded()
        {
            RxLoaderProgress.Finish("LoadingPackageParameters");

            // Disable package semantics
            RxFileResolver.DisablePackageSearch();

            // Create primary launch parameter collection, starting with the defaults.
            RxLaunchParameters.AddObject(defaultParameters);

            // If debugging locally, choose a working set of platform settings
            string channel = "local";
            // The value written to rumble_channel below is the one assigned last here.
            channel = "aos";

            // Now that we know what channel to use, write it
            RxLaunchParameters.WriteKey("rumble_channel", channel);

            // Load mobile specific params
            RxLaunchParameters.AddObject(mobileParameters);

            // Load parameters from package_info.xml
            RxLaunchParameters.AddXML(m_packageParameters.GetXMLNode());

            // Get the package version
            string packageVersion = RxLaunchParameters.GetString("package_version");

            // Display the package version whenever we can
            if (!string.IsNullOrEmpty(packageVersion))
            {
                // An empty or missing version is replaced with LOCAL in the else branch.
                RxLog.Info("Package version is " + packageVersion);
            }
            else
            {
                // A LOCAL build is treated as not deployed, and InitializeTarget then never takes
                // the optimistic loading path.
                packageVersion = "LOCAL";
            }

            // Add clientVersion param so that client code doesn't need to access LaunchParameters directly to know the clientVersion
            RxLaunchParameters.WriteKey("clientVersion", packageVersion);

            // If package version equals 'LOCAL', we deem the SWF package to be
            // non-deployed and build accordingly
            RxLaunchEnvironment.SetDeployed(packageVersion != "LOCAL");
            
            // Initialize the user credentials configuration
            RxUserCredentials.Initialize();

            // Initialize tween
            Tween.Initialize();

            // Initialize UI
            RxUI.Initialize(stage, this);

            // Initialize the account manager
            RxAccountManager.instance = new RxAccountManagerWeb();

            // Chain to next stage of initialization
            OnDevDialogClosed();
        }

        /// <summary>
        /// Starts the user-parameter stage; OnUserParametersLoaded runs when the semaphore created
        /// here reports ready.
        /// </summary>
        protected virtual void OnDevDialogClosed()
        {
            // Start loading user parameters (LSO)
            var semaphore = new RxSemaphore();
            
            RxLoaderProgress.Start("LoadingUserParameters");

            // OnUserParametersLoaded is reached through this semaphore callback, not by a direct
            // call.
            semaphore.OnReady(OnUserParametersLoaded);
        }

        /// <summary>
        /// If m_userParameters is set, merges it over the package layer, enables the 3D UI and
        /// moves on to target parameters.
        /// </summary>
        private void OnUserParametersLoaded()
        {
            RxLoaderProgress.Finish("LoadingUserParameters");

            // Load local user params
            if(m_userParameters != null) {
                RxLaunchParameters.AddXML(m_userParameters.GetXMLNode());
            }

            // Initialize 3d UI
            Initialize3dUI();

            // Chain to next stage of initialization
            RxLoaderProgress.Start("LoadingTargetParameters");

            // InitializeTarget decides between optimistic loading and the normal path.
            InitializeTarget();
        }

        /// <summary>
        /// Uses the optimistic path only when the build is deployed and both savedManifestHash and
        /// savedAssetPath exist and are not empty. For example, a LOCAL build, or a
        /// savedManifestHash emptied by ForceRefresh, always goes through BeginLoadTargetParameters
        /// with a fresh group.
        /// </summary>
        protected virtual void InitializeTarget()
        {
            RxFileCache.Initialize();

            // Chain to next stage of initialization
            string savedManifestHash = null;
            string savedAssetPath = null;
            
            // Keys that are absent leave both locals null, and an empty string is turned into null
            // below, so either case takes the full path.
            if (RxLaunchEnvironment.IsDeployed() && RxLaunchParameters.Exists("savedManifestHash") && RxLaunchParameters.Exists("savedAssetPath"))
            {
                savedManifestHash = RxLaunchParameters.GetString("savedManifestHash");
                if (savedManifestHash == string.Empty)
                {
                    savedManifestHash = null;
                }
                savedAssetPath = RxLaunchParameters.GetString("savedAssetPath");
                if (savedAssetPath == string.Empty)
                {
                    savedAssetPath = null;
                }
            }

            if (savedManifestHash != null && savedAssetPath != null)
            {
                // Loads the manifest and global data on the cached values while the target
                // parameters are still unconfirmed.
                StartOptimisticDataLoading();
            }
            else
            {
                // The empty group lets BeginLoadTargetParameters be called the same way on both
                // paths.
                RxAssetGroup assetGroup = new RxAssetGroup();
                
                BeginLoadTargetParameters(assetGroup); // This method loads clientvars.xml which can contain the updated manifest and asset paths
            }
        }

        /// <summary>
        /// Writes the saved asset path and manifest hash into the live assetPath and clientManifest
        /// keys, then loads that manifest. OnTargetParametersReady later compares these same keys
        /// with the saved ones to decide whether the guess holds.
        /// </summary>
        protected virtual void StartOptimisticDataLoading()
        {
            // Set up the launch parameters with the cached values
            string savedManifestHash = RxLaunchParameters.GetString("savedManifestHash");
            string savedAssetPath = RxLaunchParameters.GetString("savedAssetPath");

            // LoadMainManifest reads assetPath and clientManifest, so they must be set before that
            // call.
            RxLaunchParameters.WriteKey("assetPath", savedAssetPath);
            RxLaunchParameters.WriteKey("clientManifest", savedManifestHash);

            // We still need to load the manifest first.
            LoadMainManifest(new System.Action(ContinueOptimisticDataLoading));
        }

        /// <summary>
        /// Runs after the optimistic manifest loads. It starts the global data tables, which also
        /// sets m_globalDataFiles, and only then goes on to target parameters.
        /// </summary>
        private void ContinueOptimisticDataLoading()
        {
            // Start loading global data now.  We need to load our global assets
            // so that the scene can be skinned. We plan to load game data while waiting for CDN data to arrive
            LoadGlobalAssets();

            // Skip over some steps
            BeginLoadTargetParameters(m_globalDataFiles);
        }

        /// <summary>
        /// Override point between the two InitializeTarget paths and LoadTargetParameters; here it
        /// forwards the group unchanged.
        /// </summary>
        protected virtual void BeginLoadTargetParameters(RxAssetGroup assetGroup)
        {
            // For actual device, we're able to just call this to get the Client/Package/User Json already
            LoadTargetParameters(assetGroup);
        }

        /// <summary>
        /// Another route to target parameters: it initializes the platform, loads canvas launch
        /// parameters and then calls LoadTargetParameters with no asset group.
        /// </summary>
        private void DebugCanvas()
        {
            // Initialize platform
            RxPlatform.Initialize(RxLaunchEnvironment.IsLocal());

            // Download and parse canvas params
            RxPlatform_Canvas.LoadLaunchParameters(() => {
                LoadTargetParameters(null);
            });
        }

        /// <summary>
        /// In this class the group is ignored and the next stage starts at once. Overrides can load
        /// more parameters before calling OnTargetParametersReady.
        /// </summary>
        protected virtual void LoadTargetParameters(RxAssetGroup assetGroup)
        {
            // Chain to next stage of initialization
            OnTargetParametersReady();
        }

        /// <summary>
        /// Forces a full reload: savedManifestHash becomes empty, so when LoadTargetParameters
        /// reaches OnTargetParametersReady the saved hash no longer matches clientManifest unless
        /// that is empty too. The manifest is then reloaded and the global data is dropped.
        /// </summary>
        public virtual void ForceRefresh()
        {
            // Discard the saved manifest hash so that a full reload takes place
            if (RxLaunchParameters.Exists("savedManifestHash"))
            {
                // The key is only overwritten if it already exists; if it is absent,
                // OnTargetParametersReady skips the optimistic comparison anyway.
                RxLaunchParameters.WriteKey("savedManifestHash", string.Empty);
            }
            
            LoadTargetParameters(new RxAssetGroup());
        }

        /// <summary>
        /// Platform, telemetry and feature settings start here. It then checks whether the
        /// optimistically loaded data is still valid; if not, it resets assets and reloads the
        /// manifest before reading clientvars.xml.
        /// </summary>
        private void OnTargetParametersReady()
        {
            // The LoadingTargetParameters phase was started in OnUserParametersLoaded.
            RxLoaderProgress.Finish("LoadingTargetParameters");

            // Set up UserID param
            RxUserCredentials.Initialize();

            // Initialize platform
            RxPlatform.Initialize(RxLaunchEnvironment.IsLocal());

            // Initialize the telemetry system
            RxTelemetry.Initialize();

            // Initialize the external settings
            RxFeatureSettings.Initialize();

            // Initialize 3D UI
            Initialize3dUI();

            // Early tracking
            RxFunnelTelemetry.SendEvent("game_load_01_mobile_open_app", "launch");
            RxFunnelTelemetry.SendEvent("game_load_10_swf_begins_executing");

            // Debugging info from last session
            CheckDebugStateFromLastSession();

            // Check to see if the manifest has changed and there's
            // nothing else to load, so we can go straight to the last step of the initialization process.
            bool optimisticDataLoadingSuccess = false;
            // Without saved keys, optimistic loading cannot have happened, so the flag stays
            // false.
            if (RxLaunchParameters.Exists("savedManifestHash") && RxLaunchParameters.Exists("savedAssetPath"))
            {
                string savedManifestHash = RxLaunchParameters.GetString("savedManifestHash");
                string savedAssetPath = RxLaunchParameters.GetString("savedAssetPath");
                string clientVarsManifestHash = RxLaunchParameters.GetString("clientManifest");
                string clientVarsAssetPath = RxLaunchParameters.GetString("assetPath");

                // All three conditions must hold. For example, if saved hash "a" matches
                // clientManifest "a" but the asset path changed after StartOptimisticDataLoading
                // wrote it, the early data is discarded. If m_globalDataFiles is null, no tables
                // were started.
                if (savedManifestHash == clientVarsManifestHash &&
                    savedAssetPath == clientVarsAssetPath &&
                    m_globalDataFiles != null)
                {
                    optimisticDataLoadingSuccess = true;
                }
            }

            if (optimisticDataLoadingSuccess)
            {
                // The manifest and global tables are already in progress, so loading goes straight
                // on to clientvars.xml.
                LoadClientParameters();
            }
            else
            {
                // With this set to null, OnRendererInitialized calls LoadGlobalAssets again under
                // the reloaded manifest.
                m_globalDataFiles = null;
                // Drops assets started on the wrong manifest before the correct one is loaded.
                RxAsset.Reset();
                
                // Load manifest, continuing with next step when done.
                LoadMainManifest(new System.Action(LoadClientParameters));
            }
        }

        /// <summary>
        /// Reads assetPath and clientManifest as they are now, starts the manifest download and
        /// calls continueCallback from OnMainManifestLoaded if the download succeeded. The callback
        /// is invoked without arguments, so it must take none.
        /// </summary>
        private void LoadMainManifest(System.Delegate continueCallback)
        {
            // Start loading main manifest
            RxLoaderProgress.Start("LoadingMainManifest");

            string assetPath = RxLaunchParameters.GetString("assetPath");
            string manifestHash = RxLaunchParameters.GetString("clientManifest");

            // Adds the manifest hash as context for log records from here on.
            RxLoggly.AddContext("manifest", manifestHash);
            // PathFunction maps each file path to the folder key used with the manifest; see
            // PathFunction for examples.
            RxFileManifest.Initialize(assetPath, manifestHash, PathFunction);
            RxFileManifest.LoadMainManifest(() => { OnMainManifestLoaded(continueCallback); });
        }
        
        /// <summary>
        /// Stops with a loading error if the manifest failed. Otherwise it sets binary parsing for
        /// CSV, XML, JSON and bitmap fonts, then runs the continuation.
        /// </summary>
        private void OnMainManifestLoaded(System.Delegate continueCallback)
        {
            RxLoaderProgress.Finish("LoadingMainManifest");

            // On main manifest load failure, stop the user
            if (RxFileManifest.LoadFailed())
            {
                // Returns without calling the continuation, so the startup chain ends here.
                RxClientError.OnLoadingFailed(false);
                return;
            }

            // Enable binary parsing if manifest is active or setting is updated.
            RxAssetCSV.EnableBinaryFormat(RxFileManifest.IsEnabled() || RxLaunchParameters.GetBoolean("useBinaryData"));
            // Each format gets the same condition, and all are set before the continuation starts
            // loading data, so later loads parse the right format.
            RxAssetXML.EnableBinaryFormat(RxFileManifest.IsEnabled() || RxLaunchParameters.GetBoolean("useBinaryData"));
            RxAssetJSON.EnableBinaryFormat(RxFileManifest.IsEnabled() || RxLaunchParameters.GetBoolean("useBinaryData"));
            RxBitmapFont.EnableBinaryFormat(RxFileManifest.IsEnabled() || RxLaunchParameters.GetBoolean("useBinaryData"));

            // Chain to next stage of initialization
            continueCallback.DynamicInvoke();
        }

        /// <summary>
        /// Loads clientvars.xml and continues in OnClientParametersReady. It runs on both the
        /// optimistic and the full path, after a manifest is loaded.
        /// </summary>
        private void LoadClientParameters()
        {
            // Start loading parameters that are needed to load data
            RxLoaderProgress.Start("LoadingClientVars");

            m_clientParameters = RxAssetXML.Load("clientvars.xml");
            m_clientParameters.OnReady(OnClientParametersReady);
        }
        
        /// <summary>
        /// Merges clientvars.xml and any user parameters, checks device support, logs start-up
        /// details and then starts loading the shader bundle group.
        /// </summary>
        protected virtual void OnClientParametersReady()
        {
            RxLoaderProgress.Finish("LoadingClientVars");

            // Parse clientvars.xml
            RxLaunchParameters.AddXML(m_clientParameters.GetXMLNode());

            // Once merged into RxLaunchParameters the XML is no longer needed, so it is unloaded
            // and the field cleared.
            m_clientParameters.Unload();
            m_clientParameters = null;

            // Disable intro video playback by default
            RxLaunchParameters.WriteKey("playIntro", "0");
            // User parameters are merged again after clientvars.xml, so they are applied on top of
            // that layer as well.
            if (m_userParameters != null)
            {
                RxLaunchParameters.AddXML(m_userParameters.GetXMLNode());
                m_userParameters.Unload();
                m_userParameters = null;
            }

            // Check if the current device is supported and show warning if it's not
            // ( only applies for android devices for now )
            CheckIfCurrentDeviceSupported();

            // Create initial log entries
            double clockDiff = new Date(null).time - getTimer_fn.getTimer();
            // Date time minus getTimer gives the wall-clock moment the VM started, in milliseconds
            // since the epoch; for example, 1,000,000,500 now minus 500 elapsed gives
            // 1,000,000,000.
            string clockDiffStr = RxDate.ToCompactString(clockDiff);

            RxLog.Info("VM Start Time: " + clockDiffStr);
            RxLog.Info("Client version: " + RxLaunchParameters.GetString("clientVersion"));
            RxLog.Info("Stage size: " + stage.stageWidth + " x " + stage.stageHeight + "  Size: " + stage.width + " x " + stage.height + "  Screen size: " + stage.fullScreenWidth + " x " + stage.fullScreenHeight);
            RxLog.Info("CPU Architecture: " + flash.system.Capabilities.cpuArchitecture);
            RxLog.Info("CDN: " + RxFileManifest.GetCDNPath());
            RxLog.Info("Manifest: " + RxLaunchParameters.GetString("clientManifest"));
            RxLog.Info("Deployment: " + RxLaunchParameters.GetString("platform_url"));

            // Get bandwidth info
            dynamic existingBandwidthEstimate = RxSharedObject.GetData("ElraToBandwidth");
            int kbps = 0;

            // The estimate is used only if the stored object exists and its avgKbps is truthy, so
            // a zero or missing average is not logged.
            if (PSConverter.ToBoolean((object)existingBandwidthEstimate) && PSConverter.ToBoolean((object)existingBandwidthEstimate.avgKbps))
            {
                kbps = (int)existingBandwidthEstimate.avgKbps;

                RxLog.Info("Bandwidth Estimate: " + PSConverter.ImplicitToString((object)existingBandwidthEstimate.avgKbps) + " Kbps");
            }

            // Only whether the token is present is logged, never its value.
            RxLog.Info("Account ID: " + RxUserCredentials.GetID());
            RxLog.Info("Account Token: " + (string.IsNullOrEmpty(RxUserCredentials.GetToken()) ? "none" : "present"));
            RxLog.Info("Account Channel: " + RxUserCredentials.GetChannel());

            // Start loading global data files
            RxLoaderProgress.Start("LoadingBundles");

            // The group is created even when bundles are inactive; it is then empty and OnReady
            // still leads to OnBundlesLoaded.
            m_globalBundles = new RxAssetGroup();
            if (RxAssetBundle.IsActive())
            {
                // Currently the only bundle we have is shaders
                m_globalBundles.Add(RxAssetBundle.Load("bundles/glsl-shaders.bdl"));
            }

            // Chain to next stage of initialization
            m_globalBundles.OnReady(OnBundlesLoaded);
        }

        /// <summary>
        /// Largest setup stage: it creates the profiler, worker, pools, entity and sound systems,
        /// network server and managers, input, and the 3D view and renderer. It then waits for the
        /// renderer to initialize. Many constructors register singletons that later steps read, so
        /// the order matters.
        /// </summary>
        private void OnBundlesLoaded()
        {
            RxLoaderProgress.Finish("LoadingBundles");
            RxLog.Debug("Loading: OnBundlesLoaded()");

            // Initialize JIRA crash button
            string jiraParamL = RxSPF.Work4(RxLaunchParameters.GetVectorOfInt("jl"));
            string jiraParamU = RxSPF.Work4(RxLaunchParameters.GetVectorOfInt("ju"));
            string jiraParamP = RxSPF.Work4(RxLaunchParameters.GetVectorOfInt("jp"));
            string jiraParamK = RxSPF.Work4(RxLaunchParameters.GetVectorOfInt("jk"));

            RxJiraClient.Initialize("ElraTo", jiraParamL, jiraParamU, jiraParamP, jiraParamK, JiraCollector);

            // Create the profiler state
            m_profiler = new RxProfilerState(stage, "Courier");
            // Takes a baseline snapshot so later accumulated profile data can be compared with the
            // start of this stage.
            m_profiler.GetAccumDualProfiler().Snapshot("profile start");
            m_profiler.GetFrameDualProfiler().GetTimingProfiler().GetTextField().SetColors(0x000000, 0xFFFFFF, 0x808080, 0.8);
            m_profiler.GetFrameDualProfiler().GetMemoryProfiler().GetTextField().SetColors(0x000000, 0xFFFFFF, 0x808080, 0.8);

            // Configure the command console UI
            RxCommandConsole.instance.SetColors(0x000000, 0xFFFFFF, 0x808080, 0.8);

            // Create the background worker
            m_worker = new RxTimerWorker(60, 6.0);

            // Initialize domain heap
            RxDomainHeap.Initialize(10 * 1024 * 1024);

            // Initialize math pools
            RxMatrix4x4.CreatePool(64, 64);
            // Pools for math types are created together before the entity, actor and renderer
            // systems below are set up.
            RxPlane.CreatePool(64, 64);
            RxQuaternion.CreatePool(64, 64);
            RxVector4.CreatePool(64, 64);
            RxRotTrans.CreatePool(64, 64);

            // Initialize VFX pools
            RxWorldMeshFX.CreatePool(256, 0);
            // VFX pools are created with 256 entries for common effect types and 64 for material
            // and part-swap effects.
            RxWorldSpriteFX.CreatePool(256, 0);
            RxWorldQuadMeshFX.CreatePool(256, 0);
            RxWorldParticleFX.CreatePool(256, 0);
            RxWorldLightFX.CreatePool(256, 0);
            RxWorldMaterialFX.CreatePool(64, 0);
            RxWorldPartSwapFX.CreatePool(64, 0);

            // Shared animation pools
            RxAnimatedParamScalar.CreatePool(256, 0);
            RxAnimatedParamUVTransform.CreatePool(32, 0);
            RxAnimatedParamVector4.CreatePool(256, 0);

            // Initialize 3d nametag pools
            RxSprite3D.CreatePool(64, 0);
            RxAnimTextureSheet.CreatePool(64, 0);

            // External calls
            RxExternalInterface.Initialize();

            // Initialize the entity manager
            RxEntity.Initialize(RxEntityPhase.ENTITY_PHASE_NAMES, RxEntityType.ENTITY_TYPE_NAMES);
            // The actor system is sized to the number of entity type names registered on the line
            // above, so RxEntity must be initialized first.
            RxActor.Initialize((int)RxEntityType.ENTITY_TYPE_NAMES.length);
            RxModel.InitializeJointNameMaps();

            // Initialize the sound manager
            RxSoundChannel.Initialize(64000);
            // The master volume comes from the merged launch parameters.
            RxSoundChannel.SetGlobalVolume(RxLaunchParameters.GetNumber("masterVolume"));

            // Channel 0 follows the soundDisabled setting.
            bool soundDisabled = RxLocalSettings.GetBoolean("soundDisabled");
            if (soundDisabled)
            {
                RxSoundChannel.MuteAll(0);
            }
            else
            {
                RxSoundChannel.UnmuteAll(0);
            }

            // Channels 1, 2 and 3 all follow the musicDisabled setting together.
            bool musicDisabled = RxLocalSettings.GetBoolean("musicDisabled");
            if (musicDisabled)
            {
                RxSoundChannel.MuteAll(1);
                RxSoundChannel.MuteAll(2);
                RxSoundChannel.MuteAll(3);
            }
            else
            {
                RxSoundChannel.UnmuteAll(1);
                RxSoundChannel.UnmuteAll(2);
                RxSoundChannel.UnmuteAll(3);
            }

            RxSoundTable.SetSoundFileFormat("ogg");

            // Create the map asset manager
            m_assetManagerCurrentMap = new RxAssetManager("currentMap");

            // Start the master
            RxMaster.SetGameState(1);

            // Create the transaction server really early to open the connection
            string host = RxLaunchParameters.GetString("server_host");
            // Host and port come from the launch parameters. If no later layer sets them, the
            // values in defaultParameters are used.
            int port = RxLaunchParameters.GetInt("server_port");

            // Register all messageTypes here
            RxRegisterAllMessages.Register();

            // Create NetIDManager before transaction server and server local data
            new RxNetIDManager();

            // Messages are registered and the NetID manager exists before this server is built.
            // The managers below read RxTransactionServer.instance, so they must come after this
            // constructor.
            new RxGameTransactionServer(host, port, new RxNetMessageDistributor());

            // Initialize in-app purchasing
            RxInAppPurchasing.instance.Initialize();

            // Initialize Game session started handler
            RxGameSessionStartedHandler.Initialize();

            // Initialize automation
            RxAutomated.Initialize(stage);

            // Create other managers
            new game.core.RxPlayerStatsManager();
            // The social and chat managers take their service addresses from launch parameters;
            // OnLoginStatusChanged later uses both singletons.
            new RxSocial(RxLaunchParameters.GetString("rumble_graph_url"));
            new RxChatManager(RxLaunchParameters.GetString("rumble_chat_server"));
            RxServerLog.Reset();
            new RxPartyManager(RxTransactionServer.instance);
            new RxGuildManager(RxTransactionServer.instance);
            new RxProgressionManager(RxTransactionServer.instance);
            new RxMissionManager();
            new RxSpecialEventsManager();
            new RxArenaManager();
            new RxPvPManager();
            new RxOfflineProgressionManager();
            new RxTournamentManager();
            new RxDailyLoginBonusManager();
            new RxResourceCostManager();
            new RxBuildingManager();
            new RxBattlePetsManager();
            new RxClassPromotionManager();
            new RxHeroTitleManager();
            new RxGuildSkillManager();
            new RxCashBundleManager();
            new RxAvatarManager();
            new RxWingManager();
            RxServerHostedTabularGameData.SetServer(RxTransactionServer.instance);
            RxInventoryUtils.SetServer(RxTransactionServer.instance);
            RxSimulation.Initialize(RxTransactionServer.instance);
            RxJoin.Initialize();
            RxServerVars.instance.Initialize(RxTransactionServer.instance);
            new RxStore();
            new RxInboxManager();

            // Initialize the actor loader
            new RxActorLoad(m_assetManagerCurrentMap);
            
            // Comes after RxSimulation.Initialize and the server setup, since it attaches a
            // listener to the transaction server.
            RxSimulationScoreboard.ResetAndAddTransactionServerListener();

            // Initialize 3d view stuff
            m_camera = new RxCamera3D(new RxOrthographicLens(1.0, 1.0, true));
            // The renderer shares the worker with the scene and RxMaster, and profiles into the
            // frame profiler.
            m_renderer = new RxRenderer(stage, m_camera, m_worker, m_profiler.GetFrameDualProfiler());
            m_scene = new game.graphics.RxScene(m_camera, m_worker);
           
            m_view = new View3D(stage, m_camera, m_renderer, stage);
            m_gameCamera = new RxGameCamera(m_view);
            // Index 0 puts the 3D view behind every other display child of this clip.
            addChildAt(m_view, 0);
            RxUI.SetView3D(m_view);

            // Tell the UI that all its manifest is loaded
            RxUI.OnManifestLoaded();

            // Create crafting manager
            RxCraftingManager.Initialize();

            // Initialize keyboard and mouse
            RxKeyboard.Initialize(stage);
            // Mouse input uses the view's hit field, so the view must already exist.
            RxMouse.Initialize(m_view.hitField, stage);

            // Start the main game logic
            RxMaster.Initialize(stage, m_view, m_gameCamera, m_worker);

            // Wait for login completed message
            RxTransactionServer.instance.SetLoginStatusChangedCallback(OnLoginStatusChanged);

            // Add cross domain policies
            Security.loadPolicyFile("https://graph.facebook.com/crossdomain.xml");
            Security.loadPolicyFile("https://fbstatic-a.akamaihd.net/crossdomain.xml");
            Security.loadPolicyFile("https://fbcdn-profile-a.akamaihd.net/crossdomain.xml");

            // Initialize the renderer
            var semaphore = new RxSemaphore();

            // The renderer is the only entry, so OnRendererInitialized waits just for renderer
            // setup.
            semaphore.Add(m_renderer);
            semaphore.OnReady(OnRendererInitialized);
        }
        
        /// <summary>
        /// Needs the Stage3D proxy, which exists only after renderer initialization. It sets up the
        /// GPU-side UI, shaders and combat text, then starts the global data load, either in full
        /// or only the parts left over after optimistic loading.
        /// </summary>
        private void OnRendererInitialized()
        {
            RxLog.Debug("Loading: OnRendererInitialized()");

            // Warn about known OS bugs
            CheckIfKnownOSBugs();

            // Chain to remaining initialization
            m_scene.SetStage3DProxy(m_renderer.GetStage3DProxy());

            // Initialize UI filters
            RxUI3DFilters.Initialize(m_renderer.GetStage3DProxy());

            // Initialize Renderer Shaders
            m_renderer.CreateShaders();

            // Initialize 3d damage text
            RxUICombatTextManager.Initialize(m_renderer.GetStage3DProxy());

            // Initialize UI textures
            RxAssetGroup assetGroup = m_renderer.LoadAssets();
            RxUI3DStage.instance.Initialize(m_renderer);

            // Bundles are required only when the manifest is enabled; a corrupt group is reported
            // with its corrupt flag.
            if (RxFileManifest.IsEnabled() && !m_globalBundles.IsLoaded())
            {
                RxLog.Error("RxMain: Global data failed to load");
                RxClientError.OnLoadingFailed(m_globalBundles.IsCorrupt());
                return;
            }

            // Start loading global data files
            RxLoaderProgress.Start("LoadingGlobalData");

            // Collects the files that must finish before OnGlobalDataLoaded, so both paths wait on
            // the same semaphore below.
            RxAssetGroup globalDataFilesGroup;

            // Load the asset group with all the assets I need to load
            if (m_globalDataFiles == null)
            {
                // We're not loading these optimistically
                LoadGlobalAssets();

                // Full path: the tables are loaded now and this group is awaited.
                globalDataFilesGroup = m_globalDataFiles;
            }
            else
            {
                // Optimistic path: the tables were started earlier, so only the sound and parts
                // tables go in a new group.
                globalDataFilesGroup = new RxAssetGroup();
            }

            // Load remaining assets needed to run the game
            globalDataFilesGroup.Add(m_soundTable = RxSoundTable.Load("soundtable.xml"));
            globalDataFilesGroup.Add(m_characterPartsTable = RxCharacterPartsTable.Load("parts_table.xml"));

            // Create game data tables
            RxGlobalAssets.s_missionCSV = RxServerHostedTabularGameData.CreateTable("mission");
            // These tables are created through RxServerHostedTabularGameData, not loaded from CSV
            // files.
            RxGlobalAssets.s_missionScheduleCSV = RxServerHostedTabularGameData.CreateTable("missionschedule");
            RxGlobalAssets.s_questCSV = RxServerHostedTabularGameData.CreateTable("quest");

            // Waits for both the data group and the renderer's UI asset group.
            var semaphore = new RxSemaphore();

            semaphore.Add(globalDataFilesGroup);
            semaphore.Add(assetGroup);
            semaphore.OnReady(OnGlobalDataLoaded);
        }

        /// <summary>
        /// Replaces m_globalDataFiles with a new group holding every global CSV and XML file. Each
        /// load is also stored in a static or field so later code can read it. It may run early
        /// during optimistic loading or from OnRendererInitialized.
        /// </summary>
        private void LoadGlobalAssets()
        {
            m_globalDataFiles = new RxAssetGroup();
            m_globalDataFiles.Add(RxGlobalAssets.s_abilitiesCSV = RxAssetCSV.Load("abilities.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_abilitySetCSV = RxAssetCSV.Load("abilityset.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_abilitySwitchCSV = RxAssetCSV.Load("abilityswitch.csv"));

            m_globalDataFiles.Add(RxGlobalAssets.s_tournamentconfigCSV = RxAssetCSV.Load("tournamentconfig.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_leaderboardRewardsCSV = RxAssetCSV.Load("leaderboardrewards.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_leaderboardTypesCSV = RxAssetCSV.Load("leaderboard_types.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_arenaconfigurationCSV = RxAssetCSV.Load("arenaconfiguration.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_characterCSV = RxAssetCSV.Load("character.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_cinematicsCSV = RxAssetCSV.Load("cinematics.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_craftingRecipesCSV = RxAssetCSV.Load("craftingrecipes.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_debugloadoutsCSV = RxAssetCSV.Load("debugloadouts.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_experienceCSV = RxAssetCSV.Load("experience.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_guildExperienceCSV = RxAssetCSV.Load("guildexperience.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_guildIconsCSV = RxAssetCSV.Load("guildicons.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_hintsCSV = RxAssetCSV.Load("hints.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_itemAttributesCSV = RxAssetCSV.Load("itemattributes.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_socketAttributesCSV = RxAssetCSV.Load("socketattributes.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_socketPropertiesCSV = RxAssetCSV.Load("socketproperties.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_enhancementPropertiesCSV = RxAssetCSV.Load("enhancementproperties.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_itemQualityCSV = RxAssetCSV.Load("itemquality.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_itemSetsCSV = RxAssetCSV.Load("itemsets.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_levelsCSV = RxAssetCSV.Load("levels.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_levelScoringCSV = RxAssetCSV.Load("levelscoring.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_questTextCSV = RxAssetCSV.Load("questtext.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_showPanelTimesCSV = RxAssetCSV.Load("showpaneltimes.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_hudToastersCSV = RxAssetCSV.Load("hud_toasters.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_skillsCSV = RxAssetCSV.Load("skills.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_spawnerCSV = RxAssetCSV.Load("spawner.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_statsInfoCSV = RxAssetCSV.Load("statsinfo.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_storeAislesCSV = RxAssetCSV.Load("storeaisles.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_storeCategoriesCSV = RxAssetCSV.Load("storecategories.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_testGroupsCSV = RxAssetCSV.Load("testgroups.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_vendorsCSV = RxAssetCSV.Load("vendors.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_dungeonCSV = RxAssetCSV.Load("dungeon.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_chestsCSV = RxAssetCSV.Load("chests.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_offlineProgressionCSV = RxAssetCSV.Load("offlineprogression.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_itemCSV = RxAssetCSV.Load("item.csv"));
            
            m_globalDataFiles.Add(RxGlobalAssets.s_inventoryFiltersCSV = RxAssetCSV.Load("inventoryfilters.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_inventorySortsCSV = RxAssetCSV.Load("inventorysorts.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_inventoryPageConfigCSV = RxAssetCSV.Load("inventorypageconfig.csv"));
            
            m_globalDataFiles.Add(RxGlobalAssets.s_localesCSV = RxAssetCSV.Load("localization/locales.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_localNotificationsCSV = RxAssetCSV.Load("localnotifications.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_tutorialsCSV = RxAssetCSV.Load("tutorials/tutorials.csv"));

            m_globalDataFiles.Add(RxGlobalAssets.s_fontSmoothingCSV = RxAssetCSV.Load("ui/fonts/fontsmoothing.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_fontTypesCSV = RxAssetCSV.Load("ui/fonts/font_types.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_bitmapFontsCSV = RxAssetCSV.Load("ui/fonts/bitmap_fonts.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_dailyLoginBonusCSV = RxAssetCSV.Load("dailyloginbonus.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_battlePetsCSV = RxAssetCSV.Load("battlepets.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_battlePetsGroupsCSV = RxAssetCSV.Load("battlepetsgroups.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_battlePetsSkillsCSV = RxAssetCSV.Load("battlepetsskills.csv"));

            m_globalDataFiles.Add(RxGlobalAssets.s_fontSizeMapCSV = RxAssetCSV.Load("ui/fonts/font_size_map.csv"));

            m_globalDataFiles.Add(RxGlobalAssets.s_battlePetBuildingsCSV = RxAssetCSV.Load("battlepetbuildings.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_battlePetBuildingStatsCSV = RxAssetCSV.Load("battlepetbuildingstats.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_skillRunesCSV = RxAssetCSV.Load("skillrunes.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_pvpSkillRunesCSV = RxAssetCSV.Load("pvpskillrunes.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_skillRuneProgressCSV = RxAssetCSV.Load("skillruneprogress.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_scrollLibraryCSV = RxAssetCSV.Load("scroll_library.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_resourceCostsCSV = RxAssetCSV.Load("resource_costs.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_raidCostsCSV = RxAssetCSV.Load("petraidcost.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_refineryCSV = RxAssetCSV.Load("refinery_production.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_pvpabilitiesCSV = RxAssetCSV.Load("pvpabilities.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_pvpstatmodifiersCSV = RxAssetCSV.Load("pvpstatmodifiers.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_guildContributionLevelsCSV = RxAssetCSV.Load("guildcontributionlevels.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_guildSkillsCSV = RxAssetCSV.Load("guildcontributionskills.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_wingsCSV = RxAssetCSV.Load("wings.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_wingMilestonesCSV = RxAssetCSV.Load("wingmilestones.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_wingStatsCSV = RxAssetCSV.Load("wingstats.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_wingSkinsCSV = RxAssetCSV.Load("wingskins.csv"));

            m_globalDataFiles.Add(RxGlobalAssets.s_classPromotionCostCSV = RxAssetCSV.Load("promotioncosts.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_classPromotionLevelsCSV = RxAssetCSV.Load("promotionclasses.csv"));
            m_globalDataFiles.Add(RxGlobalAssets.s_classTitlesCSV = RxAssetCSV.Load("classtitles.csv"));
            
            // The XML assets stored here are parsed and released one by one in OnLocaleDataLoaded.
            m_globalDataFiles.Add(m_animationTable = RxAnimationTable.Load("animations.xml"));
            m_globalDataFiles.Add(m_sequenceXML = RxAssetXML.Load("sequences.xml"));
            m_globalDataFiles.Add(m_guildConfigXML = RxAssetXML.Load("guildconfig.xml"));
            m_globalDataFiles.Add(m_npcScriptsXML = RxAssetXML.Load("npcscripts.xml"));
            m_globalDataFiles.Add(m_spawnerScriptsXML = RxAssetXML.Load("spawnerscripts.xml"));
            m_globalDataFiles.Add(m_speedupCostsXML = RxAssetXML.Load("speedupcosts.xml"));
            m_globalDataFiles.Add(m_stateXML = RxAssetXML.Load("state.xml"));
        }
        
        /// <summary>
        /// Stops on a missing or corrupt global data group. Otherwise it clears the parser string
        /// pools, sets up tutorials and loads the locale named by the locale parameter.
        /// </summary>
        private void OnGlobalDataLoaded()
        {
            RxLog.Debug("Loading: OnGlobalDataLoaded()");
            RxLoaderProgress.Finish("LoadingGlobalData");

            // Checks m_globalDataFiles, which holds all the tables, and not only the group awaited
            // in OnRendererInitialized.
            if (!m_globalDataFiles.IsLoaded() || m_globalDataFiles.IsCorrupt())
            {
                RxClientError.OnLoadingFailed(m_globalDataFiles.IsCorrupt());
                return;
            }

            // Clear string pool.  No more strings needed after this point
            RxXMLNode.ClearStringPool();
            RxAssetCSV_Binary.ClearStringPool();

            // Initialize tutorials
            RxUI.InitializeTutorial();

            // Start loading locale files
            RxLoaderProgress.Start("LoadingLocale");

            // OnLocaleDataLoaded runs after the locale files finish.
            var semaphore = new RxSemaphore();
            semaphore.Add(RxLocalizationManager.LoadLocale(RxLaunchParameters.GetString("locale")));
            semaphore.OnReady(OnLocaleDataLoaded);
        }

        /// <summary>
        /// Final startup stage: checks bandwidth, parses the game data XML, enables entity phases 0
        /// to 7, starts the per-frame update and loads the boot map or shows the welcome screen.
        /// </summary>
        private void OnLocaleDataLoaded()
        {
            // Bandwidth is checked only now because, as noted below, the error message needs the
            // locale files.
            RxLoaderProgress.Finish("LoadingLocale");

            // Now that our locale files are loaded, we can check to see if there is an issue with our bandwidth levels
            if (!IsBandwidthOk())
            {
                return;
            }

            // Initialize keyboard shortcuts
            RxKeyboardShortcuts.LoadKeyboardShortcuts();

            // Setup AB testing for global data
            new RxABTestManager();
            // The AB test manager must exist before it is told that global data is ready.
            RxABTestManager.instance.OnGlobalDataLoaded();

            // Initialize cost calculation
            RxResourceCostManager.instance.Initialize();

            // Create the title bar at the top of the Hud
            RxUI.CreateTopLevelHudButtons();

            // Set quality level if it has been overridden via URL param
            if (RxLaunchParameters.Exists("overrideGraphicsSetting"))
            {
                // An overrideGraphicsSetting parameter replaces the renderer's graphics quality.
                m_renderer.SetGraphicsQuality(RxLaunchParameters.GetInt("overrideGraphicsSetting"));
            }

            // Configure the character parts table
            m_characterPartsTable.SetAssetManager(null);
            // The character shader family is looked up now that the shaders were created in
            // OnRendererInitialized.
            m_characterPartsTable.SetShaderFamily(RxShaderFamilyManager.GetShaderFamily("character"));

            // Parse game data
            RxSequence.Parse(m_sequenceXML.GetXMLNode());
            // Each XML asset is parsed into its manager, then unloaded and its field set to null
            // so the parsed tree can be freed.
            m_sequenceXML.Unload();
            m_sequenceXML = null;

            RxTransition.Parse(m_stateXML.GetXMLNode());
            m_stateXML = null;
            
            RxNPCScriptManager.Initialize(m_npcScriptsXML.GetXMLNode());
            m_npcScriptsXML.Unload();
            m_npcScriptsXML = null;
           
            RxCostCurveManager.Parse(m_speedupCostsXML.GetXMLNode());
            m_speedupCostsXML.Unload();
            m_speedupCostsXML = null;

            RxSpawnerScriptManager.Parse(m_spawnerScriptsXML.GetXMLNode());
            m_spawnerScriptsXML.Unload();
            m_spawnerScriptsXML = null;

            RxGuildManager.instance.ParseConfig(m_guildConfigXML.GetXMLNode());
            m_guildConfigXML.Unload();
            m_guildConfigXML = null;

            // Initialize inventory stuff
            RxInventoryManager.InitializeItemSetTable();
            RxItemStatsUtils.Initialize();
            RxProgressionManager.CreateLevelMap();

            // Preload any actors necessary for offers
            RxStore.instance.PreloadOfferToSpawners();

            // Enable entity phases
            RxEntity.EnablePhase(0);
            // Phases 0 through 7 are enabled one by one; the game starts updating entities in
            // those phases from here on.
            RxEntity.EnablePhase(1);
            RxEntity.EnablePhase(2);
            RxEntity.EnablePhase(3);
            RxEntity.EnablePhase(4);
            RxEntity.EnablePhase(5);
            RxEntity.EnablePhase(6);
            RxEntity.EnablePhase(7);

            // Log bandwidth estimate
            dynamic existingBandwidthEstimate = RxSharedObject.GetData("ElraToBandwidth");
            // Unlike the earlier check, this one tests that avgKbps exists, so a zero average is
            // still added to the log context.
            if (PSConverter.ToBoolean((object)existingBandwidthEstimate) && PlayScript.Dynamic.hasOwnProperty((object)existingBandwidthEstimate, "avgKbps"))
            {
                RxLoggly.AddContext("averageBandwithKBPS", PSConverter.ImplicitToString((object)existingBandwidthEstimate["avgKbps"]));
            }

            // Logging gpu score
            RxRenderer instance = RxRenderer.GetInstance();
            if (instance != null)
            {
                RxLoggly.AddContext("gpuScore", PSConverter.ToString(instance.GetGPUPerfScore()));
            }

            //Create vfx Noise Texture
            string vfxNoisePath = RxFilePath.GetGpuTextureUrl("engine/noise.atf", null);
            // Lookup only finds a noise image that is already loaded; if none is found, the
            // renderer keeps its current noise texture.
            RxAssetImage noiseAsset = RxAssetImage.Lookup(vfxNoisePath);
            if (noiseAsset != null)
            {
                m_renderer.SetNoiseTexture(noiseAsset.GetGPUTexture());
            }


            // Tracking
            RxFunnelTelemetry.SendEvent("game_load_20_client_initialized");
            // Mode 1 marks the start of measurement for the running game.
            RxPerformanceTelemetry.SetMode(1);

            // Perform a mandatory GC to ensure accuracy of accounting textures.
            RxSystemMemory.Collect();
            // Pre-load any vfx used by this map
            RxMaster.PreloadVFX();

            // Start the engine
            RxLog.Debug("Loading: Frame Start");
            // From now on OnFrameUpdate runs every frame and owns rendering and logic.
            RxFrameUpdate.Start(stage, OnFrameUpdate);
            
            // The resize listener is added only now, so a resize during loading does not set the
            // backbuffer flag.
            stage.addEventListener(Event.RESIZE, new System.Action<Event>(OnStageResize));
            
            string bootMap = RxLaunchParameters.GetString("bootMap");

            // bootMap "selectable" shows the welcome screen; any other value is loaded as a map
            // name.
            if (bootMap == "selectable")
            {
                ShowLevelSelect();
            }
            else
            {
                bool loadSuccessful = RxMaster.LoadMap(bootMap);

                if (loadSuccessful)
                {
                    RxUI.HideLoadingScreen();
                    RxUI.ShowWelcomeScreen();
                }
                else
                {
                    // A failed map load leaves a loading screen up instead of the welcome screen.
                    RxUI.ShowLoadingScreen(false, true);
                }
            }

        }

        /// <summary>
        /// Hides the loading screen and shows the welcome screen without loading a map.
        /// </summary>
        private void ShowLevelSelect()
        {
            // For testing!
            RxUI.HideLoadingScreen();
            RxUI.ShowWelcomeScreen();
        }

        /// <summary>
        /// Loads the chosen map behind a loading screen.
        /// </summary>
        private void OnLevelSelected(string selectedMap)
        {
            RxUI.HideWelcomeScreen();

            RxMaster.LoadMap(selectedMap);
            RxUI.ShowLoadingScreen(true, false);
        }

        /// <summary>
        /// Sets game state 4, which makes OnFrameUpdate switch to the halted branch, then
        /// disconnects from the server and chat and closes open dialogs and tutorials.
        /// </summary>
        public virtual void StopGame(string telemetryReason = null, object telemetryParams=null)
        {
            RxMaster.SetGameState(4);

            // Allow telemetry
            if (!string.IsNullOrEmpty(telemetryReason) && !m_gamePresentedToUser)
            {
                // Only failures before the game was shown count as not loaded; after
                // OnGameShownToUser this is skipped.
                RxErrorTelemetry.SendGameNotLoadedEvent(telemetryReason, telemetryParams);
            }

            // Disconnect from server
            if (RxTransactionServer.instance != null)
            {
                RxTransactionServer.instance.Disconnect();
            }

            // Disconnect from chat
            if (RxChatManager.instance != null && RxChatManager.instance.IsLoggedIn())
            {
                RxChatManager.instance.Disconnect(false);
            }

            // Finish tutorials manually
            if (Rx3DDialogManager.instance != null)
            {
                Rx3DDialogManager.instance.HideAll();
                RxUITutorialRunner.EndAll();
            }
        }

        /// <summary>
        /// Enter-frame handler added in OnAddedToStage; it advances the loading-progress display
        /// each frame.
        /// </summary>
        private void CheckProgress(Event e)
        {
            RxProfiler.BeginSection("CheckProgress");

            RxLoaderProgress.Update();

            RxProfiler.EndSection("CheckProgress");
        }

        /// <summary>
        /// Per-frame driver. A frame is presented only if the GPU device is ready, startup skipping
        /// allows it and any pending resize succeeded. In state 4 only rendering and the halted
        /// update run; otherwise rendering, logic and background tasks run.
        /// </summary>
        private void OnFrameUpdate()
        {
            // Update tween
            RxProfiler.BeginSection("Tween");
            Tween.updateAll();
            RxProfiler.EndSection("Tween");

            // Start frame
            Stage3DProxy stage3d = m_renderer.GetStage3DProxy();
            // Both parts must hold; a null proxy, such as before renderer setup, also blocks
            // presenting.
            bool deviceReady = (stage3d != null && stage3d.IsDeviceReady() == true);
            bool flip = deviceReady;

            ByteArray.UpdateDebug(false);

            // Intentionally skip some frames at startup to allow code, assets and textures to load from the disk
            // (Ordinarily this is invisible due to the boot logo, unless testing outside of Canvas.)
            if (!m_gamePresentedToUser)
            {
                // Starting at 0, the first call drops to -1, draws the frame and resets to 4. The
                // next four calls count 3, 2, 1, 0 without drawing, so one frame in five is shown
                // until the game is presented.
                if (--m_frameRenderSkipCounter < 0)
                    m_frameRenderSkipCounter = 4;
                else
                    flip = false;
            }

            // Resize the device if necessary
            if (m_resizeBackbuffer)
            {
                RxProfiler.BeginSection("Resize");

                // A failed resize skips presenting this frame, and the flag is still cleared
                // below, so no retry happens until the next resize event.
                bool resized = m_renderer.ResizeBackbuffer();

                if (!resized)
                {
                    flip = false;
                }

                m_resizeBackbuffer = false;

                RxProfiler.EndSection("Resize");
            }

            // Halt logic when the game is halted, instead updating minimal logic
            if (RxMaster.GetGameState() == 4)
            {
                // Input is reset only on presented frames, the same as in the running branch
                // below.
                if (flip)
                {
                    RenderAll();

                    // Since this is an alternate update(), clear all the states that we would
                    // otherwise update in Master and Renderer functions.
                    RxKeyboard.Reset();
                    RxMouse.Reset();
                }

                // Runs on every halted frame, even when nothing is presented.
                RxMaster.UpdateHalted();

                return;
            }
            // Run game logic and rendering otherwise.
            else {

                // Preprocess before rendering
                if (flip)
                {
                    // Render
                    stage3d.ResetProfileStats();
                    // Render state from RxMaster is prepared before drawing.
                    RxMaster.UpdateRender(m_gameCamera, m_renderer);

                    // UpdateAll follows RenderAll and runs only on presented frames, so during
                    // startup skipping, game logic advances one frame in five.
                    RenderAll();
                    UpdateAll();

                    RxKeyboard.Reset();
                    RxMouse.Reset();
                }

                // Run background jobs
                if (m_worker.GetNumTasks() > 0)
                {
                    // Load only as much as we are able and don't cause hitches at 60+fps
                    double frameBudget = RxFrameUpdate.GetFrameBudget();
                    // Intra-frame time modulo the budget is how far into the current frame period
                    // we are. For example, with a budget of 16.67 and 20 elapsed, 3.33 is used,
                    // leaving 13.33, and the 2 margin gives 11.33.
                    double intraFrameTime = RxFrameUpdate.GetIntraFrameTime();
                    double backgroundWorkBudgetMax = frameBudget - RxMath.Fmod(intraFrameTime, frameBudget);
                    double backgroundWorkBudget = backgroundWorkBudgetMax - 2;

                    // Extend the budget by a frame when little time is left
                    if (backgroundWorkBudget < 0.20 * frameBudget)
                    {
                        // With 31 elapsed, only 2.33 remains, giving 0.33 after the margin. That
                        // is under 20% of 16.67, so a full frame is added and the budget becomes
                        // 17.
                        backgroundWorkBudget += frameBudget;
                    }

                    // Limit background work to the budget while rendering
                    if (RxMaster.GetGameState() == 3)
                    {
                        // The budget applies only in state 3; in other states, such as loading,
                        // tasks run without limit.
                        m_worker.Update(backgroundWorkBudget);
                    }
                    // Otherwise do not limit progress
                    else
                    {
                        m_worker.Update(double.MaxValue);
                    }
                }

            }
            
            // Update profiler output
            m_profiler.UpdateTextFields(m_renderer, m_scene);
        }

        /// <summary>
        /// Advances the game by one frame time: deferred callbacks, simulation, network, entities,
        /// store, UI and purchasing. Bounds, renderer and actor attachments update only in state 3.
        /// </summary>
        private void UpdateAll()
        {
            RxProfiler.BeginSection("UpdateAll");

            double frameTime = RxFrameUpdate.GetFrameTime();

            RxPerformanceTelemetry.Update();

            RxDeferredCallbackQueue.ExecuteAll();

            ANE.MemoryWarning.Update();

            // With a frame time of zero, only the telemetry, deferred callbacks and memory checks
            // above run.
            if (frameTime != 0)
            {
                // Process path requests before the simulation step.
                RxActorState.PathRequestUpdate();
                // The path-time counter is cleared each frame after the path requests run.
                RxActorState.s_targetPathTime = 0;

                RxInventoryManager.CheckEscrowSlotDelivery();
                RxSimulation.Update(frameTime, m_view, m_gameCamera);
                RxTransactionServer.instance.Update(frameTime);
                RxJoin.Update(m_view, m_gameCamera);

                // State 3 is the one checked for rendering-only updates here and for budgeted work
                // in OnFrameUpdate.
                bool isRendering = RxMaster.GetGameState() == 3;
                if (isRendering)
                {
                    RxBound.Update(m_view, this);
                }

                // Update entities
                var npcs = RxEntity.FindByPhase("npc");
                int npcCount = npcs == null ? 0 : (int)npcs.length;

                // Entities update before the store and UI, so those see this frame's entity state.
                RxEntity.UpdateAll(frameTime);
                    RxStore.instance.UpdateAll(frameTime);
                    RxInventoryManager.CheckEscrowDeliveryTimes();

                // Update ui
                RxUI.UpdateAll(frameTime);

                // Update in-app purchasing
                RxInAppPurchasing.instance.Update();

                // Update renderer
                if (isRendering)
                {
                    // Automated runs skip renderer updates unless rendering is automated too.
                    if (!RxAutomated.IsAutomated() || RxAutomated.IsRenderAutomated())
                    {
                        // Update skeleton profiling frame count
                        SmoothSkeletonAnimator.s_numAnimators = 0;

                        m_renderer.Update(frameTime, m_scene);
                    }

                    RxEntity.UpdateActorAttachments(frameTime);
                }
            }

            RxProfiler.EndSection("UpdateAll");
        }

        /// <summary>
        /// Draws the scene and 3D UI into the Stage3D backbuffer and presents it. A zero-sized view
        /// skips drawing but still presents, and a failed clear returns without presenting.
        /// </summary>
        public virtual void RenderAll()
        {
            RxProfiler.BeginSection("RenderAll");

            Stage3DProxy stage3d = m_renderer.GetStage3DProxy();

            // Render everything!
            if (m_view.width != 0 && m_view.height != 0)
            {
                if (!RxAutomated.IsAutomated() || RxAutomated.IsRenderAutomated())
                {
                    // A camera target means face VFX are active; the giga texture is streamed only
                    // then.
                    bool doingFaceVFX = m_gameCamera.GetTarget() != null;

                    // The debug flag set by SetRenderScene1 takes precedence over the normal scene
                    // path.
                    if (m_renderScene1)
                    {
                        m_renderer.RenderScene1(m_scene, doingFaceVFX);
                    }
                    else if (m_renderer.RenderScene(m_scene))
                    {
                        if (m_debugRenderEntities)
                        {
                            RxEntity.RenderActorPositions();
                        }                       
                    }
                    else
                    {
                        // When RenderScene reports nothing drawn, the backbuffer is cleared to
                        // transparent black with depth 1 and stencil 0. Mask 0x7 covers the color,
                        // depth and stencil planes.
                        stage3d.SetRenderTarget(null);
                        // A failed clear closes the profiler section before returning, keeping
                        // begin and end paired.
                        if (!stage3d.Clear(0f, 0f, 0f, 0f, 1f, 0, 0x7))
                        {
                            RxProfiler.EndSection("RenderAll");
                            return;
                        }
                    }

                    m_renderer.RenderUI3D();

                    if (doingFaceVFX)
                    {
                        m_renderer.StreamGigaTexture();
                    }
                }

            }

            // Present runs even when the view has zero size, after any early return above has been
            // ruled out.
            stage3d.Present();

            // Unused UI meshes are freed after each present.
            RxUIGPURenderer.DeleteUnusedMeshes();

            // In automated gameplay runs, dialogs are advanced here using the frame time.
            if (RxAutomated.IsGameplayAutomated() && Rx3DDialogManager.instance != null)
            {
                double t= RxFrameUpdate.GetFrameTime();

                Rx3DDialogManager.instance.UpdateAutomated(t);
            }

            RxProfiler.EndSection("RenderAll");
        }

        public virtual game.graphics.RxScene GetScene()
        {
            return m_scene;
        }

        /// <summary>
        /// Counted, not boolean: two DisableSceneRender calls followed by one EnableSceneRender
        /// leave the count at 1, and the scene stays hidden.
        /// </summary>
        public virtual void DisableSceneRender()
        {
            m_disableSceneRenderRequests++;
            UpdateSceneVisibility();
        }

        public virtual void EnableSceneRender()
        {
            // Clamped at zero, so extra enable calls cannot build up credit that would cancel a
            // later disable.
            m_disableSceneRenderRequests = (int)Math.max(0, m_disableSceneRenderRequests - 1);
            UpdateSceneVisibility();
        }

        /// <summary>
        /// Before the scene exists, the count still changes but visibility is not applied;
        /// OnGameStateLoading applies it later.
        /// </summary>
        private void UpdateSceneVisibility()
        {
            if (m_scene != null)
                m_scene.SetVisible(m_disableSceneRenderRequests == 0);
        }
        
        public virtual bool IsSceneRenderEnabled()
        {
            return (m_disableSceneRenderRequests == 0);
        }
        
        /// <summary>
        /// Removes old keys from the saved settings, runs the GPU test only when no score is stored
        /// (or reuses the stored one), then sets graphics quality from either the user setting or
        /// the renderer's recommendation.
        /// </summary>
        public virtual void PerformanceTests()
        {
            //
            // Perform performance tests
            //
            dynamic settings = RxSharedObject.AcquireData("ElraToSettings");
            // Becomes true only when a new test ran and produced a positive score in this call.
            bool gpuPerformanceScoreExist = false;

            if (PSConverter.ToBoolean((object)settings))
            {
                // DEPRECATION: Remove these checks when all players have been converted to the renamed keys
                if (PlayScript.Dynamic.hasOwnProperty((object)settings, "gpuPerfScore")) {
                   Support.Delete((object)settings, "gpuPerfScore");
                }
                if (PlayScript.Dynamic.hasOwnProperty((object)settings, "gpuPerfScore2")) {
                    Support.Delete((object)settings, "gpuPerfScore2");
                }
                if (PlayScript.Dynamic.hasOwnProperty((object)settings, "cpuPerfScore")) {
                    Support.Delete((object)settings, "cpuPerfScore");
                }
                // DEPRECATION: Remove when all users converted to fix typo
                if (PlayScript.Dynamic.hasOwnProperty((object)settings, "cpuPerformanceScore")) {
                    Support.Delete((object)settings, "cpuPerfScore");
                }

                // The test runs once per settings store; later calls reuse the saved score.
                if (!PlayScript.Dynamic.hasOwnProperty((object)settings, "gpuPerformanceScore"))
                {
                    double gpuPerf = m_renderer.GPUPerfTest();

                    // A score of zero or less is not stored, so the test runs again next time.
                    if (gpuPerf > 0)
                    {
                        settings.gpuPerformanceScore = gpuPerf;

                        double gpuPerfTime = m_renderer.GetGPUPerfTime();

                        RxLog.Info("GPU performance score: " + Number.toFixed(gpuPerf, 1) + " in " + Number.toFixed(gpuPerfTime, 1) + " seconds");
                        gpuPerformanceScoreExist = true;
                    }
                }
                else
                {
                    double gpuPerformanceScore = settings.gpuPerformanceScore;

                    m_renderer.SetGPUPerfScore(gpuPerformanceScore);
                    RxLog.Info("GPU performance score: " + Number.toFixed(gpuPerformanceScore, 1));
                }

                // Data taken with AcquireData is released here, but only inside the branch where
                // settings were found.
                RxSharedObject.ReleaseData("ElraToSettings");
            }

            int quality;

            // A user choice is honored unless a test just ran. For example, a saved 3 with a
            // maximum recommended of 2 gives 2. After a new test, the computed recommendation is
            // used instead.
            if (RxLocalSettings.HasKey("graphicsQuality") && gpuPerformanceScoreExist == false)
            {
                // Graphics quality as specified manually by the user
                quality = RxLocalSettings.GetInt("graphicsQuality");
                quality = (int) Math.min(quality, m_renderer.GetGraphicsQualityMaxRecommended());
            }
            else
            {
                // Graphics quality as computed
                quality = m_renderer.GetGraphicsQualityRecommended();
            }

            m_renderer.SetGraphicsQuality(quality);
            RxLog.Info("Graphics quality: " + quality);
        }

        /// <summary>
        /// A mask of zero turns off every VFX category in the scene.
        /// </summary>
        public virtual void DisableVFX()
        {
            m_scene.SetVFXEnabledMask(0);
        }
        
        /// <summary>
        /// True when this clip has been placed inside another display object instead of directly on
        /// the stage.
        /// </summary>
        public virtual bool IsBootloaderPresent() {
            return parent != this.stage;
        }

        public virtual void HideBootLogo()
        {
            NativeActivity.GetInstance().HideBootLogo();
        }

        /// <summary>
        /// Collector handed to the crash-report client in OnBundlesLoaded: it runs the console's
        /// "info" command and returns all console text.
        /// </summary>
        private string JiraCollector()
        {
            RxCommandConsole.instance.Execute("info");
            return RxCommandConsole.instance.GetText();
        }

        /// <summary>
        /// Status code 1 means logged in: it sends the funnel event, connects chat if friends are
        /// loaded and checks flag bit 2 for a fake login. Any other code is reported as a login
        /// error only when RxLogin will not retry.
        /// </summary>
        private void OnLoginStatusChanged(int statusCode, uint statusFlags, string statusString)
        {
            // Registered in OnBundlesLoaded as the server's login status callback.
            if (statusCode == 1)
            {
                //The player is authenticated. Connection was successful.
                RxFunnelTelemetry.SendEvent("game_load_30_player_logged_in");

                // Force connect to chat now that we have authentication
                if (RxSocial.instance.IsFriendsLoaded()) // FriendsList is needed to connect to chat
                {
                    RxChatManager.instance.Connect(RxUserCredentials.GetID());
                }

                // Fake login detected
                if ((statusFlags & 2) != 0)
                {
                    // Bit value 2 in statusFlags marks a fake login.
                    RxClientError.OnFakeLogin();
                }

                return;
            }


            // Codes that RxLogin will retry are ignored here, so only final failures reach the
            // error screen.
            if (!RxLogin.WillRetry(statusCode))
            {
                RxClientError.OnLoginError(statusCode);
            }

        }

        /// <summary>
        /// Sizes the view to the stage and asks the next OnFrameUpdate to resize the backbuffer. A
        /// zero width or height skips the request.
        /// </summary>
        private void OnStageResize(Event e)
        {
            RxLog.Info("STAGE: OnStageResize:\n\twidth = " + stage.width + ", height = " + stage.height + "\n\tstageWidth = " + stage.stageWidth + ", stageHeight = " + stage.stageHeight + "\n\tfullScreenWidth = " + stage.fullScreenWidth + ", fullScreenHeight = " + stage.fullScreenHeight);

            if (m_view != null)
            {
                m_view.width = stage.stageWidth;
                m_view.height = stage.stageHeight;

                if (m_view.width > 0 && m_view.height > 0)
                {
                    m_resizeBackbuffer = true;
                }
            }
        }

        /// <summary>
        /// Clears the camera target and all scene-disable requests, so the next map starts with the
        /// scene visible whatever the count was.
        /// </summary>
        public virtual void OnGameStateLoading()
        {
            if (m_gameCamera != null)
            {
                m_gameCamera.SetTarget(null);
            }

            m_disableSceneRenderRequests = 0;
            UpdateSceneVisibility();
        }

        public virtual void OnGameStateRendering()
        {
            m_profiler.ResetFrameRateStats();
        }

        /// <summary>
        /// Ends startup frame skipping and StopGame's not-loaded telemetry. It sends the
        /// game-presented message with any launch notification, then frees shader compiling
        /// resources and starts achievements.
        /// </summary>
        public virtual void OnGameShownToUser()
        {
            m_gamePresentedToUser = true;

            // Game presented to user message
            var message = new RxViewer_GamePresentedToPlayerMessage();

            // Send local notification data if available, from either app launch
            // or from an on-screen notification. Launch notification takes
            // precedence.
            RxViewer_LaunchNotification launchNotification;
            // A push launch notification is used before the local one from
            // RxLocalNotificationManager.
            var notification = PushNotificationManager.SharedManager.LaunchNotification;
            if (notification != null)
            {
                RxLog.Debug("Launch Push Notif: " + JSON.stringify(notification));
                // A missing aps dictionary gives an empty message body.
                var aps = notification["aps"] as Dictionary;
                var adhoc = notification["adhoc"] as object;
                string body = aps == null ? string.Empty : PSConverter.ImplicitToString(aps["alert"]);
                launchNotification = new RxViewer_LaunchNotification();
                launchNotification.id = PSConverter.ImplicitToString(notification["id"]);
                launchNotification.message = body;
                // The presence of an adhoc entry picks "push_adhoc" instead of "push".
                launchNotification.method = adhoc == null ? "push" : "push_adhoc";
                launchNotification.timestamp = PSConverter.ToNumber(notification["timestamp"]);
                message.launchNotification = launchNotification; 
            }
            else
            {
                launchNotification = RxLocalNotificationManager.GetTelemetryInfo();
                if (launchNotification != null)
                {
                    message.launchNotification = launchNotification;
                }
            }

            RxTransactionServer.instance.SendMessage(message);

            
           // Done only once the game is shown, after shaders have compiled during loading.
           RxShaderBase.ReleaseShaderCompilingResources(m_renderer.GetStage3DProxy());

           RxAchievementManager.instance.Init();
        }

        /// <summary>
        /// Zero makes the next OnFrameUpdate drop to -1 and present a frame at once.
        /// </summary>
        public virtual void ResetFrameSkip()
        {
            m_frameRenderSkipCounter = 0;
        }

        public virtual void SetDebugRenderEntities(bool enable)
        {
            m_debugRenderEntities = enable;
        }

        public virtual void SetRenderScene1(bool enable)
        {
            m_renderScene1 = enable;
        }

        public virtual RxAssetManager GetAssetManagerCurrentMap()
        {
            return m_assetManagerCurrentMap;
        }

        /// <summary>
        /// True only when the current map name equals the hub map name.
        /// </summary>
        public static bool InHub()
        {
            string name = RxMaster.GetMapName();
            return name == "b01mhub";
        }

        public static bool IsEmptyMap()
        {
            string name = RxMaster.GetMapName();
            return name == "emptylevel";
        }

        /// <summary>
        /// Map type is decided by RxProgressionManager from the current map name.
        /// </summary>
        public static bool IsPvPMap()
        {
            string name = RxMaster.GetMapName();
            return RxProgressionManager.IsPVPMap(name);
        }

        /// <summary>
        /// Maps a file path to a folder key given to RxFileManifest. For example, "abilities.csv"
        /// gives "root", "ui/fonts/x.png" gives "ui", "maps/12/image/a.png" gives "maps/12", and
        /// "items/sword/a.png" gives "items/sword".
        /// </summary>
        private string PathFunction(string path)
        {

            string charPartsJHPath = "ui/fonts/characters/ms_jhenghei"; //Special case for MS JH
            int pathSegmentEnd = String.indexOf(path, "/", 0);

            // Paths with no slash all share the "root" key.
            if(pathSegmentEnd == -1){
                return "root";
            }

            // Support maps/image directories up to maps/1/image
            int specialEnd;
            // Maps
            if (String.indexOf(path, "maps", 0) == 0)
            {
                // For maps and items the key keeps two segments, ending before the second slash.
                specialEnd = String.indexOf(path, "/", pathSegmentEnd + 1);
                return String.substring(path, 0, specialEnd);
            }

            // Items
            if (String.indexOf(path, "items", 0) == 0) {
                specialEnd = String.indexOf(path, "/", pathSegmentEnd + 1);
                return String.substring(path, 0, specialEnd);
            }

            // Characters
            if (String.indexOf(path, charPartsJHPath, 0) == 0) {

                string partfolder;
                int charFolderLength = String.get_length(charPartsJHPath);

                //Get folder name after charFolderLength
                int folderNameStart = charFolderLength + 1;
                // The prefix is 31 characters long, so the folder name starts at index 32. For
                // "ui/fonts/characters/ms_jhenghei/body/x.png" this reads "body", and the method
                // returns "ms_jhenghei-body/".
                int folderNameEnd = String.indexOf(path, "/", folderNameStart);
                partfolder = String.substring(path, folderNameStart, folderNameEnd) + "/";

                return "ms_jhenghei-" + partfolder;
            }

            // Default
            return String.substring(path, 0, pathSegmentEnd);
        }

        // GameParams Android calls this function to alert us about local notification
        protected virtual void HandleReceivedLocalNotification(string id, bool launchedApp)
        {
            // Only notifications that launched the app are logged; the rest are ignored.
            if (launchedApp == true)
            {
                RxLog.Debug("Launched with notification: " + id);
            }
        }

        /// <summary>
        /// Called in both OnUserParametersLoaded and OnTargetParametersReady; it marks the 3D UI
        /// stage as usable.
        /// </summary>
        protected virtual void Initialize3dUI()
        {
            RxUI3DStage.SetUsable();
        }

        public virtual RxSharedObjectFile GetDebugSharedObjectFile()
        {
            return m_debugSharedObjectFile;
        }

        /// <summary>
        /// Deletes the stored debug state and allows CheckDebugStateFromLastSession to run again.
        /// </summary>
        public virtual void ClearDebugSharedObjectFile()
        {
            if (m_debugSharedObjectFile != null)
            {
                m_debugSharedObjectFile.Delete();
            }

            m_checkedDebugInfo = false;
        }

        /// <summary>
        /// Detects a run that did not exit properly by finding the creation key left by the last
        /// launch, logs that state and clears it. It then writes this run's initial values. Called
        /// from OnTargetParametersReady; it runs once unless reset.
        /// </summary>
        public virtual void CheckDebugStateFromLastSession()
        {
            if (m_checkedDebugInfo == false)
            {
                if (m_debugSharedObjectFile == null)
                {
                    m_debugSharedObjectFile = new RxSharedObjectFile("kr_local_debug_state");
                }

                // The existence of 'DEBUG_SO_CREATION_KEY' indicates that the game
                // was not shutdown properly on the last run.
                if (m_debugSharedObjectFile.HasKey(DEBUG_SO_CREATION_KEY))
                {
                    // The previous run's stored data goes with the error, before
                    // ClearDebugSharedObjectFile deletes it.
                    RxLog.Error("RxMain: Application didn't exit properly.", m_debugSharedObjectFile.GetData());
                    ClearDebugSharedObjectFile();
                }
                else
                {
                    RxLog.Debug("RxMain: Clean launch");
                }

                // Set initial values for this current run
                SetInitialDebugValues();
                // Set after ClearDebugSharedObjectFile, which resets it to false, so this run is
                // still counted as checked.
                m_checkedDebugInfo = true;
            }
        }

        // Only called once.
        private void SetInitialDebugValues()
        {
            if (m_debugSharedObjectFile != null)
            {
                // Writing the creation key is what the next launch's
                // CheckDebugStateFromLastSession tests for.
                m_debugSharedObjectFile.SetNumber(DEBUG_SO_CREATION_KEY, RxDate.Now());

                // Log current debug state (which most likely is nothing since it's the inital run)
                RxMaster.UpdateDebugState();

                if (Rx3DDialogManager.instance != null)
                {
                    Rx3DDialogManager.instance.UpdateDebugStateInfo();
                }
            }
        }

        /// <summary>
        /// Shows the not-recommended warning on mobile when the device fails IsDeviceSupported,
        /// unless the user turned the warning off.
        /// </summary>
        private bool CheckIfCurrentDeviceSupported()
        {
            if (RxTarget.IsMobile() && !IsDeviceSupported() && !RxLocalSettings.GetBoolean("disableUnsupportedDeviceWarning"))
            {
                RxClientError.OnAndroidOSNotRecommended();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the Android build version code with the recommendedAndroidOS launch parameter;
        /// equal counts as supported.
        /// </summary>
        public virtual bool IsDeviceSupported()
        {
            // Android Only
            int recommendedAndroidVersion = RxLaunchParameters.GetInt("recommendedAndroidOS");
            int currentVersion = DeviceInfo.AndroidBuildVersionCode;

            return currentVersion >= recommendedAndroidVersion;
        }

        /// <summary>
        /// On devices flagged with a known bug, shows the warning unless it was turned off for this
        /// same OS version. For example, if it was turned off at version 23 and the device now
        /// reports 24, the warning shows again and 24 is stored.
        /// </summary>
        private bool CheckIfKnownOSBugs()
        {
            if (DeviceInfo.AndroidKnownBug)
            {
                int currentVersion = DeviceInfo.AndroidBuildVersionCode;
                bool disableOSKnownBugWarning = RxLocalSettings.GetBoolean("disableOSKnownBugWarning");

                if (disableOSKnownBugWarning == true)
                {
                    int knownBugVersion = RxLocalSettings.GetInt("knownBugVersion");

                    // A stored version of zero means none was recorded, and the user's choice to
                    // turn off the warning stays in effect.
                    if (knownBugVersion != 0 && knownBugVersion != currentVersion)
                    {
                        disableOSKnownBugWarning = false;
                    }
                }

                if (!disableOSKnownBugWarning)
                {
                    RxLocalSettings.SetInt("knownBugVersion", currentVersion);
                    RxClientError.OnAndroidOSKnownBugFixed();

                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// Fails only for a measured rate between 0 and 200 exclusive. A rate of 0 passes, and 150
        /// shows the low-bandwidth error and returns false, which ends OnLocaleDataLoaded early.
        /// </summary>
        public static bool IsBandwidthOk()
        {
            double bandwidthKBPS = RxFileLoader.GetDownloadRate();

            if (bandwidthKBPS > 0 && bandwidthKBPS < 200)
            {
                RxClientError.BandwidthTooLow();
                return false;
            }

            return true;
        }

    }
}
