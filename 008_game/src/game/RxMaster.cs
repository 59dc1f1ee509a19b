/*
 * Drives a level load through a chain of asynchronous callbacks, then tracks the client's game
 * state. LoadMap or ChangeMap asks the simulation for a map. The chosen name flows through
 * OnMapSelect or OnMapSelectNext and UI preloading, then into either a short welcome-screen path
 * or an eight-stage map load. That load fetches mapassets.xml, the scene, navmesh, layout, map
 * info, items and spawner models, and each stage advances s_loadStage and the progress bar. After
 * the stages the state becomes waiting-for-loads, and UpdateRender moves it to rendering once the
 * terrain giga texture is ready. All state is static and shared by these callbacks, so Initialize
 * must run first, and ChangeMap clears map data before the next load.
 */
using System;
using System.Collections.Generic;
using PlayScript;
using away3d;
using flash.media;
using flash.utils;
using engine.asset;
using engine.graphics.lighting;
using engine.graphics.material;
using engine.graphics.texture;
using engine.core;
using engine.loader;
using engine.math;
using engine.social;
using engine.mobile;
using engine.sound;
using engine.network;
using game.actor;
using game.asset;
using game.core;
using game.graphics;
using game.graphics.away3d;
using game.graphics.vfx;
using game.scene;
using game.inventory;
using game.pathfinding;
using game.store;
using game.ui.core;
using game.ui3d.building;
using game.ui3d.core;
using game.network;
using game.telemetry;
using game.scoring;
using game.managers;
using game.wings;
using game.dailyloginbonus;
using game.battlepets;
using game.building;
using game.classpromotion;
using game.mission;
using game.graphics.particles;

namespace game
{
	/// <summary>
	/// RxMaster handles loading a level into the client.
	/// This includes basic level objects, like the scene, navigation mesh, layout, terrain, sunlight, camera, music and ambient sounds.
	/// 
	/// While it loads, it queues load requests to the asset manager of the current map.
	/// </summary>
	public class RxMaster : _root.Object
	{
		/// <summary>
		/// Splits the map progress bar into eight equal slices: stage n starts at n / 8, so stage 5
		/// begins at 0.625 and each slice is 0.125 wide.
		/// </summary>
		public const uint NUM_LOAD_STAGES = 8;
		/// <summary>
		/// Entity type of the players' heroes.
		/// </summary>
		public const int PLAYER = RxEntityType.ENTITY_TYPE_HERO;

		/// <summary>
		/// Set by Initialize. StartMapLoad, OnMapAssetsLoaded3 and ChangeMap use the view, camera
		/// and worker without null checks, so Initialize has to run before any load.
		/// </summary>
		private static flash.display.Stage s_stage;
		private static View3D s_view;
		private static RxGameCamera s_camera;
		private static RxTimerWorker s_worker;

		/// <summary>
		/// Zero until OnSpawnersLoaded sets it to 1. Nothing in this class sets it back, so after
		/// the first completed map load it stays 1 across map changes.
		/// </summary>
		private static int s_questing = 0;
		/// <summary>
		/// Reason string delivered with the map selection; null when OnLoginComplete selects the
		/// map itself.
		/// </summary>
		private static string s_mapReason;

		/// <summary>
		/// Parsed mapassets.xml of the current map; OnMapAssetsLoaded3 reads it again to find vfx
		/// entries that should be spawned.
		/// </summary>
		private static RxAssetXML s_mapAssetXML;

		private static RxTextField s_loginStatusDialog;

		/// <summary>
		/// Holds the group built by PreloadVFX; each call replaces it with a fresh group.
		/// </summary>
		private static RxAssetGroup s_vfxAssetGroup;

		private static string s_mapName;
		/// <summary>
		/// Cached by SetMapName from the progression manager. It is left unchanged when the name is
		/// "default", so it keeps the previous map's value.
		/// </summary>
		private static uint s_difficulty = 0;
		/// <summary>
		/// Folder under maps/, taken from the levels table's folder column and falling back to the
		/// map name when that entry is null or empty.
		/// </summary>
		private static string s_mapFolder;
		private static RxAssetGroup s_mapAssetGroup;
		/// <summary>
		/// Map-specific spawner table from mapassets.xml. GetSpawnerCSV prefers it once loaded, and
		/// ChangeMap clears it.
		/// </summary>
		private static RxAssetCSV s_mapSpawner;
		/// <summary>
		/// Normalized paths recorded while parsing mapassets.xml. Example: folder "f" and url
		/// "layout.xml" give maps/f/layout.xml, kept apart from the merged URL used to load the
		/// asset.
		/// </summary>
		private static string s_mapInfoPath;
		private static string s_layoutPath;

		private static RxAssetLayout s_layout;
		private static RxAssetMapInfo s_mapInfo;
		/// <summary>
		/// Incremented once per ChangeMap call and not by LoadMap, so it counts map changes rather
		/// than all loads.
		/// </summary>
		private static uint s_mapLoadCount = 0;

		private static RxAssetScene s_sceneAsset;

		/// <summary>
		/// Default hero built by LoadDefaultHero. It is unloaded and replaced on every map load and
		/// released by ChangeMap.
		/// </summary>
		private static RxAssetCharacter s_heroAssetCharacter = null;
		/// <summary>
		/// Set the first time OnLocalHero queues the shared item group; nothing in this class
		/// clears it.
		/// </summary>
		private static bool s_heroGlobalAssetsLoaded = false;

		/// <summary>
		/// Map navmesh from mapassets.xml, or an empty one on the welcome screen; handed to
		/// RxPathMover and RxActor once ready.
		/// </summary>
		private static RxNavMesh s_navmesh;

		// hub and raids
		private static bool s_inPetHub = false;
		/// <summary>
		/// Set by EnterPetRaid and cleared by ExitPetRaid; ChangeMap exits the raid when it is set.
		/// </summary>
		private static bool s_inPetRaid = false;
		/// <summary>
		/// Recomputed from the progression manager each time the state enters rendering.
		/// </summary>
		private static bool s_isPVP = false;
		private static bool s_showPetHubOnNextLoad = false;

		// autoplay
		private static bool s_mapIsAutoplayable = false;

		/// <summary>
		/// Group of models and animations gathered in OnItemsLoaded. It is non-null only while that
		/// stage runs, which tells UpdateLoadingBarSpawners whether to compute progress.
		/// </summary>
		private static RxAssetGroup s_spawnerAssetGroup = null;
		/// <summary>
		/// getTimer value taken when spawner loads begin; OnSpawnersLoaded resets it to 0.
		/// </summary>
		private static uint s_spawnerLoadStartTime = 0;

		/// <summary>
		/// True when the selected map name is "none", the welcome screen; it sends loading down
		/// StartWelcomeLoad instead of the map stages.
		/// </summary>
		private static bool s_noMap;

		/// <summary>
		/// Index 0 to 7 of the current load stage; GetLoadStageStartPercent divides it by
		/// NUM_LOAD_STAGES.
		/// </summary>
		private static uint s_loadStage = 0;
		/// <summary>
		/// What the current stage waits on (mapassets.xml, the map asset group, the item group or
		/// the spawner group), or null between stages; exposed through GetLoadStageBlockingSignal.
		/// </summary>
		private static RxISignal s_loadStageBlockingSignal = null;

		/// <summary>
		/// SetGameState accepts these four values. Any other value is logged as an error, but it is
		/// still stored in s_gameState.
		/// </summary>
		public const uint GAME_STATE_LOADING = 1;

		public const uint GAME_STATE_WAITING_FOR_LOADS = 2;

		public const uint GAME_STATE_RENDERING = 3;

		public const uint GAME_STATE_HALTED = 4;

		/// <summary>
		/// Current game state; UpdateRender only acts on it while it equals
		/// GAME_STATE_WAITING_FOR_LOADS.
		/// </summary>
		private static uint s_gameState;

		/// automatic movement + targeting for local hero
		private static bool s_autoplayEnabled = false;

		/// Giga Texture Synchronization - Loading Giga Textures can be long, so we need to track the time.
		private const uint c_gigaTextureMaxLoadWaitTime = 15000;
		/// <summary>
		/// getTimer milliseconds at which the terrain load began. 0 means it has not started, which
		/// UpdateWaitingForLoads uses to start the load on the first eligible frame.
		/// </summary>
		private static uint s_gigaTextureLoadStartTime = 0;

		/// When the game is in the halt state, this variable determines the refresh process after the user
		/// retries via dialog input.
		private static bool s_refreshRequested = false;

		/// Telemetry for autoplay (defined here as it's been reset on every zone change), always true if toggled on once
		private static bool s_autoplayTelemetrySent = false;

		public static int questing
		{
			get
			{
				return s_questing;
			}
		}

		public RxMaster()
		{
		}
		
		/// <summary>
		/// Stores the stage, view, camera and worker for later static use; call it before LoadMap
		/// or ChangeMap.
		/// </summary>
		public static void Initialize(flash.display.Stage stage,
										  View3D view,
										  RxGameCamera camera,
										  RxTimerWorker worker)
		{
			s_stage = stage;
			s_view = view;
			s_camera = camera;
			s_worker = worker;
		}
		
		/// <summary>
		/// Returns true only when the name is null or empty and the showWelcomeScreen launch
		/// parameter is set. Example: LoadMap("") with that parameter on returns true and waits for
		/// the server to pick a map, while LoadMap("b01m001") returns false and sends that
		/// selection once login completes.
		/// </summary>
		public static bool LoadMap(string mapname)
		{
			RxLog.Debug("Loading: LoadMap()");
			RxLoaderProgress.Start("LoadingSelectMap");

			bool showWelcomeScreen = RxLaunchParameters.GetBoolean("showWelcomeScreen");
			bool isDefaultMap = mapname == "default";

			// Null, empty and "default" all store "default" and let the server's map selection
			// call OnMapSelect.
			if (mapname == null || mapname == "" || isDefaultMap)
			{
				// An explicit "default" suppresses the welcome screen and clears the
				// first-map-in-session flag before waiting.
				if (isDefaultMap)
				{
					showWelcomeScreen = false;
					RxSimulation.SetFirstMapInSessionFlag(false);
				}

				SetMapName("default");
				RxSimulation.BeginLoading(null, true, true);
				RxSimulation.WaitMapSelected(OnMapSelect);
			}
			else
			{
				showWelcomeScreen = false;
				SetMapName(mapname);
				// A named map continues through OnLoginComplete rather than waiting for a
				// selection.
				RxSimulation.BeginLoading(OnLoginComplete, true, true);
			}

			return showWelcomeScreen;
		}

		/// <summary>
		/// Login callback for an explicitly named map. It reports the stored name to the server and
		/// continues straight into OnMapSelect with a null reason and zero flags, without waiting
		/// for a server reply. Nothing continues from here for "selectable" or "default".
		/// </summary>
		public static void OnLoginComplete()
		{
			RxLog.Debug("Loading: OnLoginComplete()");
			
			// Each callback in the chain rechecks bandwidth and quietly returns when it is not OK;
			// the load then goes no further from this step.
			if (!RxMain.IsBandwidthOk())
			{
				return;
			}

			if (RxTransactionServer.instance.IsLoggedIn())
			{
				//	we requested a map previously, so log into that map
				if (s_mapName != "selectable" && s_mapName != "default")
				{
					RxSimulation.SendMapSelected(s_mapName);
					OnMapSelect(s_mapName, null, 0);
				}
			}
		}

		/// <summary>
		/// Entry point for a new map selection. The name "none" marks the welcome screen: the
		/// welcome UI stays up, and OnUIAssetsLoaded takes StartWelcomeLoad instead of the map
		/// stages.
		/// </summary>
		public static void OnMapSelect(string mapName, string mapReason, uint flags)
		{
			RxLog.Debug("Loading: OnMapSelect()");
			RxLoaderProgress.Finish("LoadingSelectMap");

			if (!RxMain.IsBandwidthOk())
			{
				return;
			}
			
			SetMapName(mapName);
			
			s_noMap = mapName == "none";
			s_mapReason = mapReason;
			
			// determine if we should be on the welcome screen
			if (!s_noMap && RxUI.IsWelcomeScreenVisible())
			{
				RxUI.HideWelcomeScreen(false);
			}
			
			RxUI.OnMapSelectionResponse(mapName, mapReason, flags);

			// The stinger plays on sound channel 2 only when no bootloader is present and that
			// channel is not muted.
			if (!RxMain.instance.IsBootloaderPresent() && !RxSoundChannel.IsMute(2))
				RxSoundTable.Play("music", "valor_stinger_v2", 2);

			RxLoaderProgress.Start("LoadingUIAssets");
			RxAssetGroup uiAssetGroup = RxUI.GetAssetPreloader(s_noMap);
			// A null preloader means no UI assets are pending, so the chain continues
			// synchronously in the same call.
			if (uiAssetGroup != null)
			{
				uiAssetGroup.OnReady(OnUIAssetsLoaded);
			}
			else
			{
				OnUIAssetsLoaded();
			}
		}

		private static void OnUIAssetsLoaded()
		{
			RxLoaderProgress.Finish("LoadingUIAssets");
			RxLog.Debug("Loading: OnUIAssetsLoaded()");
			
			if (!RxMain.IsBandwidthOk())
			{
				return;
			}
			
			RxBootTelemetry.SendEvent();
			// Performance telemetry goes to mode 2 for loading; entering the rendering state
			// switches it to mode 3.
			RxPerformanceTelemetry.SetMode(2);

			if (s_noMap)
			{
				StartWelcomeLoad();
			}
			else
			{
				StartMapLoad();
			}
		}

		/// <summary>
		/// Welcome-screen path. It installs an empty navmesh so path movers and actors have one,
		/// then goes straight to hero creation and skips the asset stages. s_loadStage is not
		/// advanced here, so OnLocalHero sets the first stage on this path.
		/// </summary>
		private static void StartWelcomeLoad() 
		{
			s_navmesh = new RxNavMesh();
			RxPathMover.SetNavMesh(s_navmesh);
			RxActor.SetNavMesh(s_navmesh);

			WaitLocalHero();
		}
		
		/// <summary>
		/// Builds a fixed male knight appearance in the current map's asset manager, unloading any
		/// previous instance first. The given signal fires from the character's load callback, and
		/// StartMapLoad waits on it alongside mapassets.xml.
		/// </summary>
		private static void LoadDefaultHero(RxSignal loaded) 
		{
			RxAssetManager bundleManager = RxMain.instance.GetAssetManagerCurrentMap();
			if (s_heroAssetCharacter != null)
			{
				s_heroAssetCharacter.Unload();
			}
			s_heroAssetCharacter = RxAssetCharacter.Create("", "hero", "worldobject", bundleManager);
			s_heroAssetCharacter.SetSkeleton("c_hero_male_skeleton");
			s_heroAssetCharacter.SetAttachmentScale(1.00);
			s_heroAssetCharacter.AddAnimationName("a_hero_male_knight_suite");
			s_heroAssetCharacter.AddAnimationName("a_hero_male_archer_suite");
			s_heroAssetCharacter.AddAnimationName("a_hero_male_caster_suite");
			s_heroAssetCharacter.AddSlot("head", "c_hero_male_hair_m01_head_base");
			s_heroAssetCharacter.AddSlot("face", "c_hero_male_face_m01_face_base");
			s_heroAssetCharacter.AddSlot("body", "c_knightm_tier01_01b_body_base");
			s_heroAssetCharacter.AddSlot("hands", "c_knightm_tier01_01d_hands_base");
			s_heroAssetCharacter.AddSlot("feet", "c_knightm_tier01_01b_feet_var1");
			s_heroAssetCharacter.AddCallback((RxAssetCharacter character) =>
			{
				loaded.Signal();
			});
			s_heroAssetCharacter.Load();
		}
		
		/// <summary>
		/// Stage 0 of 8. Resets the stage and sets the progress bar to 0, then starts the default
		/// hero and mapassets.xml in parallel. It also applies renderer shader settings: the xray
		/// color from the emissive of the xray material's first pass, and the refraction scale and
		/// xray bias from launch parameters. A semaphore joins both signals, so OnMapAssetsLoaded
		/// runs only after both are done.
		/// </summary>
		private static void StartMapLoad()
		{
			s_loadStage = 0;
			s_loadStageBlockingSignal = null;
			SetMapLoadProgressPercent(GetLoadStageStartPercent());
			RxLog.Debug("LOADING[1/8]: StartMapLoad(): " + s_mapName);
			RxLoaderProgress.Start("LoadingMapInfo");

			RxSignal defaultHeroLoaded = new RxSignal();
			LoadDefaultHero(defaultHeroLoaded);

			RxRenderer renderer = s_view.renderer as RxRenderer;
			
			// xray
			RxAssetMaterial xrayMaterialAsset = RxAssetMaterial.Lookup("materials/xray.xml");
			// Any missing link in the xray lookup (asset, material or pass) leaves the renderer's
			// xray color untouched.
			if (xrayMaterialAsset != null)
			{
				RxMaterial xrayMaterial = xrayMaterialAsset.GetMaterial();
				if (xrayMaterial != null)
				{
					RxMaterialPass xrayMaterialPass = xrayMaterial.GetPass(0);
					if (xrayMaterialPass != null)
					{
						RxVector4 xrayColor = xrayMaterialPass.GetEmissive();
						renderer.SetShaderXrayColorRGBA(xrayColor.x, xrayColor.y, xrayColor.z, xrayColor.w);
					}
				}
			}

			// refraction on immunity
			double refractionScale = RxLaunchParameters.GetNumber("immunityRefractionScale");
			renderer.SetShaderRefractionScale(refractionScale);

			// xray bias
			double xrayBias = RxLaunchParameters.GetNumber("xrayBias");
			renderer.SetShaderXrayBias(xrayBias);

			RxLog.Info("loading map: " + s_mapName);

			// load the map mapassets.xml
			s_mapFolder = RxGlobalAssets.s_levelsCSV.GetMappedString("folder", s_mapName);
			if (s_mapFolder == null || s_mapFolder == "") 
			{
				s_mapFolder = s_mapName;
			}
			
			RxAssetManager bundleManager = RxMain.instance.GetAssetManagerCurrentMap();
			// The URL of this XML later serves as the base that relative url attributes inside it
			// are merged with.
			s_mapAssetXML = RxAssetXML.Load("maps/" + s_mapFolder + "/mapassets.xml", 3);
			bundleManager.AddAssetReference(s_mapAssetXML);
			
			// The XML asset is the blocking signal, but a separate RxSignal feeds the semaphore,
			// so both inputs join the same way.
			s_loadStageBlockingSignal = s_mapAssetXML;
			RxSignal mapAssetsLoaded = new RxSignal();
			s_mapAssetXML.OnReady(() =>
			{
				mapAssetsLoaded.Signal();
			});

			RxSemaphore semaphore = new RxSemaphore();
			semaphore.Add(defaultHeroLoaded);
			semaphore.Add(mapAssetsLoaded);
			semaphore.OnReady(OnMapAssetsLoaded);
		}
		
		/// <summary>
		/// Stage 1. If mapassets.xml did not load, it reports a loading failure and stops.
		/// Otherwise it walks each child element: the tag picks the asset type, the name and url
		/// attributes are read, and the url is resolved against the XML's own URL. Every recognized
		/// asset joins s_mapAssetGroup, whose completion runs OnMapAssetsLoaded3.
		/// </summary>
		private static void OnMapAssetsLoaded()
		{
			RxLoaderProgress.Finish("LoadingMapInfo");

			if (!RxMain.IsBandwidthOk())
			{
				return;
			}

			s_loadStage = 1;
			s_loadStageBlockingSignal = null;
			SetMapLoadProgressPercent(GetLoadStageStartPercent());
			RxLog.Debug("LOADING[2/8]: OnMapAssetsLoaded()");

			if (!s_mapAssetXML.IsLoaded())
			{
				RxLog.Error("RxMaster: Map asset XML failed to load", _root.Object_fn.Object(new string[] { "map" }, new object[] { s_mapName }));
				// IsCorrupt is passed to the error handler along with the failure, and the chain
				// stops here.
				RxClientError.OnLoadingFailed(s_mapAssetXML.IsCorrupt());
				return;
			}

			RxLoaderProgress.Start("LoadingMapAssets");
			s_mapAssetGroup = new RxAssetGroup();
			RxAssetManager bundleManager = RxMain.instance.GetAssetManagerCurrentMap();
			string mapAssetXMLURL = s_mapAssetXML.GetURL();
			dynamic assetXMLAttributes;
			string kind;
			string name;
			string urlSuffix;
			string url;
			// If a tag repeats, a later element overwrites the stored field, but every loaded
			// asset stays in the group.
			foreach (RxXMLNode assetXML in s_mapAssetXML.GetXMLNode().GetChildren())
			{
				assetXMLAttributes = assetXML.GetAttributes();
				kind = assetXML.GetTag();
				name = assetXMLAttributes["name"];
				urlSuffix = assetXMLAttributes["url"];
				url = RxFilePath.MergePath(mapAssetXMLURL, urlSuffix);

				switch (kind)
				{
					case "scene":
						s_sceneAsset = RxAssetScene.Load(url, 3);
						bundleManager.AddAssetReference(s_sceneAsset);
						s_mapAssetGroup.Add(s_sceneAsset);
						break;

					case "navnode":
						// The navmesh is only stored here; OnMapAssetsLoaded3 hands it to
						// RxPathMover and RxActor after the whole group finishes.
						s_navmesh = bundleManager.LoadAsset(typeof(RxNavMesh), url, 3) as RxNavMesh;
						s_mapAssetGroup.Add(s_navmesh);
						break;
						
					case "layout":
						s_layoutPath = RxFilePath.NormalizeURL("maps/" + s_mapFolder + "/" + urlSuffix);
						s_layout = bundleManager.LoadAsset(typeof(RxAssetLayout), url, 3) as RxAssetLayout;
						s_mapAssetGroup.Add(s_layout);
						break;

					case "mapinfo":
						s_mapInfoPath = RxFilePath.NormalizeURL("maps/" + s_mapFolder + "/" + urlSuffix);
						s_mapInfo = bundleManager.LoadAsset(typeof(RxAssetMapInfo), url, 3) as RxAssetMapInfo;
						s_mapAssetGroup.Add(s_mapInfo);
						break;
						
					case "vfx":
						// The name attribute is passed to the load, and OnMapAssetsLoaded3 uses
						// the same names with RxAssetVFX.GetByName to spawn flagged effects.
						RxAssetVFX vfx = bundleManager.LoadAsset(typeof(RxAssetVFX), url, 3, name) as RxAssetVFX;
						s_mapAssetGroup.Add(vfx);
						break;

					case "spawner":
						s_mapSpawner = bundleManager.LoadAsset(typeof(RxAssetCSV), url, 3) as RxAssetCSV;
						s_mapAssetGroup.Add(s_mapSpawner);
						break;
						
					default:
						// An unknown tag is logged and skipped; the rest of the file is still
						// processed.
						RxLog.Error("RxMaster: Unrecognized file type in mapassets.xml", _root.Object_fn.Object(new string[] { "kind" }, new object[] { kind }));
						break;
				}
			}
			
			// Map info and layout are mandatory and throw when absent, instead of going through
			// RxClientError. A missing scene is tolerated because OnMapAssetsLoaded3 checks it for
			// null.
			if (s_mapInfo == null)
			{
				throw _root.Error_fn.Error(new RxException("RxMaster: Map XML is missing mapinfo"));
			}

			if (s_layout == null)
			{
				throw _root.Error_fn.Error(new RxException("RxMaster: Map XML is missing layout"));
			}

			s_loadStageBlockingSignal = s_mapAssetGroup;
			s_mapAssetGroup.OnReady(OnMapAssetsLoaded3);
		}

		/// <summary>
		/// Stages 2 and 3 run back to back here. After confirming every map asset loaded, it
		/// installs the navmesh and sets the camera and sunlight from map info. It then prepares
		/// the giga texture against the map's asset manager, attaches the scene and its post
		/// effects, spawns flagged vfx, builds the HUD and moves on to hero creation.
		/// </summary>
		private static void OnMapAssetsLoaded3()
		{
			RxLoaderProgress.Finish("LoadingMapAssets");

			s_loadStage = 2;
			s_loadStageBlockingSignal = null;
			SetMapLoadProgressPercent(GetLoadStageStartPercent());
			RxLog.Debug("LOADING[3/8]: OnMapAssetsLoaded3()");

			if (!s_mapAssetGroup.IsLoaded())
			{
				// Pending URLs are logged to show which assets had not finished when the group
				// reported ready.
				string urls = s_mapAssetGroup.DumpPendingURLs();
				RxLog.Info("pending loads\n" + urls);
				RxLog.Error("RxMaster: Map asset files failed to load", _root.Object_fn.Object(new string[] { "map" }, new object[] { s_mapName }));
				RxClientError.OnLoadingFailed(s_mapAssetGroup.IsCorrupt());
				return;
			}

			RxPathMover.SetNavMesh(s_navmesh);
			RxActor.SetNavMesh(s_navmesh);

			s_loadStage = 3;
			s_loadStageBlockingSignal = null;
			SetMapLoadProgressPercent(GetLoadStageStartPercent());
			RxLog.Debug("LOADING[4/8]: OnMapAssetsLoaded4()");

			s_camera.ParseFromXML(s_mapInfo.GetCamera());
			RxRenderer renderer = s_view.renderer as RxRenderer;
			RxDirectionalLight sunLight = renderer.GetSunLight();
			sunLight.ParseFromXMLNode(s_mapInfo.GetSunlight());

			RxGigaTextureInfo gigatextureInfo = new RxGigaTextureInfo();
			RxAssetManager bundleManager = RxMain.instance.GetAssetManagerCurrentMap();
			// Giga texture info comes from the map info's URL and slices; UpdateWaitingForLoads
			// starts the actual texture load later.
			gigatextureInfo.ParseFromXML(s_mapInfo.GetURL(), s_mapInfo.GetSlices());
			renderer.SetGigaTexture(gigatextureInfo, bundleManager);

			renderer.SetScene(s_sceneAsset);
			
			RxScene scene = RxMain.instance.GetScene();
			if (s_sceneAsset != null)
			{
				_root.XML sceneXML = s_sceneAsset.GetXML();
				if (sceneXML != null)
				{
					_root.XMLList postfxXMLList = sceneXML.child("postfx");
					// Post effects are parsed only when the scene XML has at least one postfx
					// child.
					if (postfxXMLList != null && postfxXMLList.length() > 0)
					{
						renderer.GetUberPostFX().ParseFromXML(postfxXMLList);
					}
				}
				s_sceneAsset.AddToScene(scene);
			}

			RxPerformanceTelemetry.SetFirstLoad();

			/// Preload user specified vfx
			_root.XML assetXML = s_mapAssetXML.GetXML();
			if (assetXML != null)
			{
				foreach (_root.XML vfxElement in assetXML.child("vfx"))
				{
					// Any value other than the string "0" spawns the effect.
					bool spawn = vfxElement.attribute("spawn").ToString() != "0";
					if (spawn)
					{
						string name = vfxElement.attribute("name").ToString();
						RxAssetVFX vfx = RxAssetVFX.GetByName(name);
						if (vfx != null)
						{
							RxWorldFXSpawnParams spawnParams = new RxWorldFXSpawnParams();
							spawnParams.m_usePool = false; ///< add it to the master (non changing map pool)
							spawnParams.m_ownerType = "mapassets";
							vfx.SpawnChain(null, scene, spawnParams);
						}
					}
				}
			}

			RxUI.CreateHUD();
			RxUI3DStage.instance.InitializeTopLevelUI();
			WaitLocalHero();
		}

		private static void WaitLocalHero() 
		{
			RxLoaderProgress.Start("LoadingLocalHero");
			// OnLocalHero runs once the join layer has created the local hero.
			RxJoin.CreateLocalHero(OnLocalHero);
		}
		
		/// <summary>
		/// Stage 4, reached from both the map path and the welcome path. The first call loads
		/// shared item packages and vfx as one group. s_heroGlobalAssetsLoaded is set right after
		/// OnReady is registered, so later loads go straight to OnItemsLoaded.
		/// </summary>
		private static void OnLocalHero() 
		{
			RxLoaderProgress.Finish("LoadingLocalHero");

			s_loadStage = 4;
			s_loadStageBlockingSignal = null;
			SetMapLoadProgressPercent(GetLoadStageStartPercent());
			RxLog.Debug("LOADING[5/8]: OnLocalHero()");

			/// Load item dependancies
			RxLoaderProgress.Start("LoadingItems");
			if (!s_heroGlobalAssetsLoaded)
			{
				RxAssetGroup itemAssetGroup = new RxAssetGroup();
				RxItemPackageAsset itemPackage;
				// The two projectile packages pass an extra true to Load, unlike gold; each
				// package requests its game data before joining the group.
				itemPackage = RxItemPackageAsset.Load("arrow_projectile", 3, true);
				itemPackage.RequestGameData();
				itemAssetGroup.Add(itemPackage);
				itemPackage = RxItemPackageAsset.Load("empty_projectile", 3, true);
				itemPackage.RequestGameData();
				itemAssetGroup.Add(itemPackage);
				itemPackage = RxItemPackageAsset.Load("gold", 3);
				itemPackage.RequestGameData();
				itemAssetGroup.Add(itemPackage);
				itemAssetGroup.Add(RxAssetVFX.Load("vfx/quest_giver_halo-vfx.xml", 3));
				itemAssetGroup.Add(RxAssetVFX.Load("vfx/death_splatter-vfx.xml", 3));
				itemAssetGroup.Add(RxAssetVFX.Load("vfx/death_splatterspawn-vfx.xml", 3));
				itemAssetGroup.Add(RxAssetVFX.Load("vfx/death_splatter_crit-vfx.xml", 3));
				itemAssetGroup.Add(RxAssetVFX.Load("vfx/tutorial_quest_arrow-vfx.xml", 3));
				itemAssetGroup.Add(RxAssetVFX.Load("vfx/tutorial_quest_arrow_blue-vfx.xml", 3));
				itemAssetGroup.Add(RxAssetVFX.Load("vfx/enter_multiplayer-vfx.xml", 3));
				itemAssetGroup.Add(RxAssetVFX.Load("vfx/character_loading-vfx.xml", 3));

				s_loadStageBlockingSignal = itemAssetGroup;
				itemAssetGroup.OnReady(OnItemsLoaded);
				s_heroGlobalAssetsLoaded = true;
			}
			else
			{
				OnItemsLoaded();
			}
		}

		/// <summary>
		/// Stage 5. Spawner preloading is skipped on the welcome screen or when the
		/// preloadMapSpawners launch parameter is 0. Otherwise the stage needs the spawner,
		/// character and item tables and the layout, and fails the load without any of them. It
		/// collects unique mesh and animation URLs from every triggered and named spawner, then
		/// loads them all through the map's asset manager as one group.
		/// </summary>
		private static void OnItemsLoaded()
		{
			RxLoaderProgress.Finish("LoadingItems");

			s_loadStage = 5;
			s_loadStageBlockingSignal = null;
			SetMapLoadProgressPercent(GetLoadStageStartPercent());
			RxLog.Debug("LOADING[6/8]: OnItemsLoaded()");

			/// Load character/item/model dependencies.  There can be 100s of spawners and each requires many models.
			/// Doing this alphabetically would incur lots of hits with asset loading queue sorting in the bundle.
			/// So instead, figure out front hand what they need and call load in priority order
			RxLoaderProgress.Start("LoadingSpawners");

			if ((GetMapName() == "none" ||
				RxLaunchParameters.GetInt("preloadMapSpawners") == 0))
			{
				OnSpawnersLoaded();
				return;
			}

			RxAssetCSV spawnerCSV = GetSpawnerCSV();
			RxAssetCSV characterCSV = RxGlobalAssets.s_characterCSV;
			RxAssetCSV itemCSV = RxGlobalAssets.s_itemCSV;
			if (spawnerCSV == null ||
				characterCSV == null ||
				itemCSV == null ||
				s_layout == null)
			{
				RxLog.Error("RxMaster: can't proceed without spawner.csv, character.csv, item.csv, and layout.xml", _root.Object_fn.Object(new string[] { "map" }, new object[] { s_mapName }));
				RxClientError.OnLoadingFailed();
				return;
			}
			
			System.Collections.Generic.Dictionary<string, int> modelDependencies = new System.Collections.Generic.Dictionary<string, int>();
			System.Collections.Generic.Dictionary<string, int> animDependencies = new System.Collections.Generic.Dictionary<string, int>();
			string str;
			string row;
			string meshName;
			string meshURL;
			string animName;
			string animURL;
			string[] variants = new string[] { "main", "off" };
			string rowString;
			// Candidate row keys are the layout's triggered entries followed by every spawner name
			// key. A key can appear twice; the dictionaries below collapse duplicate URLs.
			_root.Array arr = s_layout.GetTriggered();
			System.Collections.IEnumerator spawnerNameKeys = PlayScript.Dynamic.GetKeyEnumerator(s_layout.GetSpawnerNames());
			while (spawnerNameKeys.MoveNext())
			{
				rowString = PlayScript.DynamicRuntime.PSConverter.ToString(spawnerNameKeys.Current);
				arr.push(rowString);
			}
			for (int rowIndex = 0; rowIndex < arr.length; rowIndex++)
			{
				rowString = PlayScript.DynamicRuntime.PSConverter.ToString(arr[rowIndex]);

				// row
				str = spawnerCSV.GetMappedString("meta", rowString);
				// Rows with a non-empty meta column are skipped entirely and add no character or
				// item dependencies.
				if (!string.IsNullOrEmpty(str)) continue;

				// There can be duplicate characters...duplicate brute spawners, for example
				row = spawnerCSV.GetMappedString("character", rowString);
				// A character adds its mesh and its anim1 animation, each resolved to a URL by the
				// parts table, and only when the character row exists.
				if (!string.IsNullOrEmpty(row) && characterCSV.RowExists(row))
				{
					// character.mesh
					meshName = characterCSV.GetMappedString("mesh", row);
					if (!string.IsNullOrEmpty(meshName))
					{
						// meshUrl
						meshURL = RxCharacterPartsTable.instance.GetMeshURL(meshName);
						if (!string.IsNullOrEmpty(meshURL))
						{
							// Counts per URL are kept, but only the keys are used below. For
							// example, three brute spawners sharing one mesh lead to a single
							// load.
							if (modelDependencies.ContainsKey(meshURL))
							{
								modelDependencies[meshURL]++;
							}
							else
							{
								modelDependencies[meshURL] = 1;
							}
						}
					}

					// character.anim1
					animName = characterCSV.GetMappedString("anim1", row);
					if (!string.IsNullOrEmpty(animName))
					{
						animURL = RxCharacterPartsTable.instance.GetAnimationURL(animName);
						if (!string.IsNullOrEmpty(animURL))
						{
							if (animDependencies.ContainsKey(animURL))
							{
								animDependencies[animURL]++;
							}
							else
							{
								animDependencies[animURL] = 1;
							}
						}
					}
				}

				// There can be duplicate items...multiple spawners drop arcane energy, for example
				foreach (string variant in variants)
				{
					// item
					row = spawnerCSV.GetMappedString(variant, rowString);
					if (!string.IsNullOrEmpty(row) && itemCSV.RowExists(row))
					{
						// itemModelBaseUrl
						meshName = itemCSV.GetMappedString("model_base", row);
						if (!string.IsNullOrEmpty(meshName))
						{
							meshURL = RxItemPackageAsset.GetItemModelUrl(meshName);
							if (!string.IsNullOrEmpty(meshURL))
							{
								if (modelDependencies.ContainsKey(meshURL))
								{
									modelDependencies[meshURL]++;
								}
								else
								{
									modelDependencies[meshURL] = 1;
								}
							}
						}
					}
				}
			}
			
			RxAssetManager bundleManager = RxMain.instance.GetAssetManagerCurrentMap();
			// Timestamp for the spawner loads; OnSpawnersLoaded resets it together with the group.
			s_spawnerLoadStartTime = (uint)getTimer_fn.getTimer();
			s_spawnerAssetGroup = new RxAssetGroup();
			RxAssetModel model;
			foreach (string modelURL in modelDependencies.Keys)
			{
				// Meshes load with false and "worldobject", and animations below with true and a
				// null category. Each model also updates the progress bar when it becomes ready,
				// and a null result is simply left out of the group.
				model = bundleManager.LoadAsset(typeof(RxAssetModel), modelURL, 3, false, "worldobject") as RxAssetModel;
				if (model != null)
				{
					model.OnReady(UpdateLoadingBarSpawners);
					s_spawnerAssetGroup.Add(model);
				}
			}
			foreach (string animationURL in animDependencies.Keys)
			{
				model = bundleManager.LoadAsset(typeof(RxAssetModel), animationURL, 3, true, null) as RxAssetModel;
				if (model != null)
				{
					model.OnReady(UpdateLoadingBarSpawners);
					s_spawnerAssetGroup.Add(model);
				}
			}
			
			s_loadStageBlockingSignal = s_spawnerAssetGroup;
			s_spawnerAssetGroup.OnReady(OnSpawnersLoaded);
		}

		/// <summary>
		/// Runs as each spawner model becomes ready, and does nothing once OnSpawnersLoaded has
		/// cleared the group.
		/// </summary>
		private static void UpdateLoadingBarSpawners()
		{
			if (s_spawnerAssetGroup != null)
			{
				// Fraction of spawner assets no longer pending, placed inside stage 5's slice.
				// Example: 40 assets with 10 pending gives 30 / 40 = 0.75, so 0.625 + 0.75 * 0.125
				// = 0.71875.
				double percentDone = ((double)s_spawnerAssetGroup.GetNumAssets() - s_spawnerAssetGroup.GetNumPending()) / s_spawnerAssetGroup.GetNumAssets();
				double percent = GetLoadStageStartPercent();
				// use the next portion of the loading bar for spawners
				percent += (percentDone * (1.00 / NUM_LOAD_STAGES));
				SetMapLoadProgressPercent(percent);
			}
		}
		
		/// <summary>
		/// Stages 6 and 7. It clears spawner tracking and marks questing as started. It then runs a
		/// garbage collection and turns major collections off until ChangeMap turns them on again.
		/// Finally it ends the simulation's loading phase and switches to waiting for loads,
		/// leaving the bar at 7/8 for the terrain step.
		/// </summary>
		private static void OnSpawnersLoaded()
		{
			RxLoaderProgress.Finish("LoadingSpawners");

			s_loadStage = 6;
			s_loadStageBlockingSignal = null;
			SetMapLoadProgressPercent(GetLoadStageStartPercent());
			RxLog.Debug("LOADING[7/8]: OnSpawnersLoaded()");

			if (s_spawnerAssetGroup != null)
			{
				s_spawnerLoadStartTime = 0;
				s_spawnerAssetGroup = null;
			}

			s_questing = 1; /// start tracking quests/server is ready

			s_loadStage = 7;
			s_loadStageBlockingSignal = null;
			SetMapLoadProgressPercent(GetLoadStageStartPercent());
			RxLog.Debug("LOADING[8/8]: LoadRequestsComplete()");
			
			RxSystemMemory.Collect();
			RxSystemMemory.EnableMajorCollection(false);

			RxSimulation.EndLoading();
			SetGameState(GAME_STATE_WAITING_FOR_LOADS);
		}

		/// <summary>
		/// Called from the rendering state change. Each music or ambient child of map info triggers
		/// a Play on sound channel 1, and the channel, when one is returned, gets the node's volume
		/// attribute. The UI's own post-load work and the GC moderator's level start follow.
		/// </summary>
		public static void PostLoadAssets()
		{
			RxLog.Debug("POSTLOADING[1/3]: PostLoadAssets()");

			// load anything else related to the map, but not in the level.xml
			if (s_mapInfo != null &&
			    s_mapInfo.GetXMLNode() != null)
			{
				foreach (RxXMLNode node in s_mapInfo.GetXMLNode().GetChildren())
				{
					if (node.GetTag() == "music")
					{
						dynamic attributes = node.GetAttributes();
						string songName = attributes["name"];
						// Attributes are dynamic; the volume is converted to a double on
						// assignment.
						double volume = attributes["volume"];
						
						RxSoundChannel newMusicChannel = RxSoundTable.Play("music", songName, 1);
						if (newMusicChannel != null)
						{
							newMusicChannel.SetVolume(volume);
						}
					}
					else if (node.GetTag() == "ambient")
					{
						dynamic attr = node.GetAttributes();
						string ambientSoundName = attr["name"];
						double ambientVolume = attr["volume"];
						
						RxSoundChannel newAmbientSoundChannel = RxSoundTable.Play("ambient", ambientSoundName, 1);
						if (newAmbientSoundChannel != null)
						{
							newAmbientSoundChannel.SetVolume(ambientVolume);
						}
					}
				}
			}
			
			RxUI.PostLoadAssets();
			RxGcModerator.BeginLevel();
		}
		
		public static bool IsEditorModeActive()
		{
			bool editorMode = RxLaunchParameters.GetBoolean("layoutEditor");
			return editorMode;
		}

		public static void EnterEditorMode()
		{
		}

		/// <summary>
		/// Paths loaded by PreloadVFX with 5 as Load's second argument, where map loads use 3.
		/// </summary>
		private static readonly string[] preloadVFX = new string[]
		{
		 "vfx/click_to_move-vfx.xml",
		 "vfx/loot_coins-vfx.xml",
		 "vfx/loot_inventory_splash-vfx.xml",
		 "vfx/lootsparkleburst-vfx.xml",
		 "vfx/basicglowpulse-vfx.xml",
		 "vfx/goldsprite-vfx.xml",
		 "vfx/goldsprite_itemover-vfx.xml",
		 "vfx/goldsprite_itemout-vfx.xml",
		 "vfx/grain_sack-vfx.xml",
		 "vfx/barrel_smash-vfx.xml",
		 "vfx/level_up-vfx.xml",
		 "vfx/chicken_death-vfx.xml",
		 "vfx/enter_multiplayer-vfx.xml",
		 "vfx/heal-vfx.xml",
		 "vfx/item_swap-vfx.xml",
		 "vfx/valor-vfx.xml",
		 "vfx/treasure_chest_sparkles-vfx.xml",
		 "vfx/runestone_break-vfx.xml",
		 "vfx/fireworks_01-vfx.xml",
		 "vfx/fireworks_02-vfx.xml",
		 "vfx/itembgout-vfx.xml",
		 "vfx/itembgover-vfx.xml",
		 "vfx/itembg-vfx.xml",
		 "vfx/itembg_artifact-vfx.xml",
		 "vfx/itembgout_artifact-vfx.xml",
		 "vfx/itembgover_artifact-vfx.xml",
		 "vfx/itembg_epic-vfx.xml",
		 "vfx/itembgout_epic-vfx.xml",
		 "vfx/itembgover_epic-vfx.xml",
		 "vfx/itembg_normal-vfx.xml",
		 "vfx/itembgout_normal-vfx.xml",
		 "vfx/itembgover_normal-vfx.xml",
		 "vfx/itembg_good-vfx.xml",
		 "vfx/itembgout_good-vfx.xml",
		 "vfx/itembgover_good-vfx.xml",
		 "vfx/itembg_legendary-vfx.xml",
		 "vfx/itembgout_legendary-vfx.xml",
		 "vfx/itembgover_legendary-vfx.xml",
		 "vfx/itembg_superior-vfx.xml",
		 "vfx/itembgout_superior-vfx.xml",
		 "vfx/itembgover_superior-vfx.xml",
		 "vfx/itembg_set_epic-vfx.xml",
		 "vfx/itembgout_set_epic-vfx.xml",
		 "vfx/itembgover_set_epic-vfx.xml",
		 "vfx/itembg_set_good-vfx.xml",
		 "vfx/itembgout_set_good-vfx.xml",
		 "vfx/itembgover_set_good-vfx.xml",
		 "vfx/itembg_set_legendary-vfx.xml",
		 "vfx/itembgout_set_legendary-vfx.xml",
		 "vfx/itembgover_set_legendary-vfx.xml",
		 "vfx/itembg_set_superior-vfx.xml",
		 "vfx/itembgout_set_superior-vfx.xml",
		 "vfx/itembgover_set_superior-vfx.xml",
		 "vfx/itembg_quest-vfx.xml",
		 "vfx/itembgout_quest-vfx.xml",
		 "vfx/itembgover_quest-vfx.xml",
		 "vfx/itemspriteout-vfx.xml",
		 "vfx/itemspriteover-vfx.xml",
		 "vfx/itemsprite-vfx.xml",
		 "vfx/wiz_elite_mimic_shader-vfx.xml",
		 "vfx/wiz_elite_healing_fountain_02-vfx.xml",
		 "vfx/icon_buffcast_cup-vfx.xml",
		 "vfx/icon_buffcast_shield-vfx.xml",
		 "vfx/icon_buffcast_fist-vfx.xml",
		 "vfx/icon_buff_cup-vfx.xml",
		 "vfx/icon_buff_shield-vfx.xml",
		 "vfx/icon_buff_fist-vfx.xml",
		 "vfx/character_light-vfx.xml",
		 "vfx/druid_summon_cast-vfx.xml",
		 "vfx/knight_elite_holy_form-vfx.xml"
		};

		/// <summary>
		/// Only sets a flag; the reconnect happens on the next UpdateRender or UpdateHalted call,
		/// not immediately.
		/// </summary>
		public static void RequestSimpleRefresh() 
		{
			s_simpleRefreshRequested = true;
		}

		private static bool s_simpleRefreshRequested = false;

		/// <summary>
		/// Reconnects to the currently configured server address and port through ChangeMap, with a
		/// new connection and without the warm-refresh flag.
		/// </summary>
		private static void SimpleRefresh() 
		{
			s_simpleRefreshRequested = false;
			string server = RxTransactionServer.instance.GetURL();
			int port = RxTransactionServer.instance.GetPort();
			bool newConnection = true;
			ChangeMap(server, port, newConnection);
		}

		public static void RequestRefresh()
		{
			// Like RequestSimpleRefresh, it only sets a flag that UpdateRender or UpdateHalted
			// acts on.
			s_refreshRequested = true;
		}

		public static void DEBUG_WarmRefresh()
		{
		}

		/// <summary>
		/// Clears the flag and any client error alert, then reloads over a new connection with the
		/// warm-refresh flag. When RxPlatform_Canvas was used, launch parameters are reloaded
		/// first, and the server address comes from server_host and server_port, so ChangeMap runs
		/// only inside that callback.
		/// </summary>
		private static void WarmRefresh() 
		{
			s_refreshRequested = false;
			RxClientError.ClearAlert();
			if (RxPlatform_Canvas.WasUsed())
			{
				RxLog.Info("Canvas: calling gameLaunch from RxMaster.WarmRefresh");

				RxPlatform_Canvas.LoadLaunchParameters(() =>
				{
					string serverHost = RxLaunchParameters.GetString("server_host");
					int serverPort = RxLaunchParameters.GetInt("server_port");
					RxTransactionServer.instance.SetServerAddress(serverHost, serverPort);
					ChangeMap(RxTransactionServer.instance.GetURL(), RxTransactionServer.instance.GetPort(), true, true);
				});
			}
			else
			{
				ChangeMap(RxTransactionServer.instance.GetURL(), RxTransactionServer.instance.GetPort(), true, true);
			}
		}

		/// <summary>
		/// Tears down the current map and starts selecting the next one. Pet hub and raid exits run
		/// before the hero is reset. Simulation shutdown drops events from the old map, and
		/// entities of the listed types are queued for removal and flushed with UpdateAll(0). Sound
		/// and assets are then released, the connection is optionally rebuilt, and subsystems
		/// register with the server again. The next map arrives through OnMapSelectNext.
		/// </summary>
		public static void ChangeMap(string server, int port, bool newConnection, bool warmRefresh = false)
		{
			// Autoplay and its telemetry flag reset on every map change, so ToggleAutoplay can
			// send its event again on the next map.
			s_autoplayEnabled = false;
			s_autoplayTelemetrySent = false;
			s_mapIsAutoplayable = false;
			
			// leaving the pet hub
			if (s_inPetHub)
			{
				ExitPetHub();
			}

			// leaving the pet raid
			if (s_inPetRaid)
			{
				ExitPetRaid();
			}

			// Major collections are turned on for the load; OnSpawnersLoaded turns them off again.
			RxSystemMemory.EnableMajorCollection(true);
			RxPerformanceTelemetry.SetMode(2);
			SetGameState(GAME_STATE_LOADING);

			// right now we want the client to clear out all events (out of order or waiting for clientStateBroadcast)
			// that might come from the previous scene or current scene (server still talking to the client).
			// We could probably store event packets that are inbound and match the map id, but it doesn't seem
			// worth the complexity right now
			RxSimulation.Shutdown();

			RxUI.UndoPreload();
			s_worker.ClearTasks();

			RxScene scene = RxMain.instance.GetScene();
			scene.Empty();
			RxWorldFXManager vfxManager = RxRenderer.GetInstance().GetWorldFXManager();
			vfxManager.DeleteAll();

			// Removals are queued per type, and UpdateAll(0) follows immediately, before the
			// actor, hero and camera resets below.
			RxEntity.QueueRemoveByType(0);
			RxEntity.QueueRemoveByType(1);
			RxEntity.QueueRemoveByType(2);
			RxEntity.QueueRemoveByType(4);
			RxEntity.QueueRemoveByType(7);
			RxEntity.QueueRemoveByType(5);
			RxEntity.QueueRemoveByType(10);
			RxEntity.QueueRemoveByType(8);
			RxEntity.UpdateAll(0);

			RxActor.Reset();
			RxHeroLocal.Reset();
			s_camera.Reset();

			// Channels 0, 1 and 3 are stopped; channel 2 is not stopped here.
			RxSoundChannel.StopAll(0);
			RxSoundChannel.StopAll(1);
			RxSoundChannel.StopAll(3);
			
			if (RxSoundTable.instance != null)
			{
				RxSoundTable.instance.UnloadAllSoundAssets();
			}
			
			SoundChannel.ReleaseSoundPool();

			RxAssetManager bundleManager = RxMain.instance.GetAssetManagerCurrentMap();
			// The default hero is released before the asset manager unloads, and LoadDefaultHero
			// builds a new one on the next map load.
			if (s_heroAssetCharacter != null)
			{
				s_heroAssetCharacter.Unload();
				s_heroAssetCharacter = null;
			}
			RxActorLoad.instance.Reset();
			RxAssetCharacter.Reset();
			RxItemRecord.Reset();

			bundleManager.UnloadAssets();

			// Nulling these fields means the mandatory checks in OnMapAssetsLoaded and the
			// fallback in GetSpawnerCSV only see the next map's data. A zero giga start time makes
			// the next terrain load start again.
			s_mapSpawner = null;
			s_navmesh = null;
			s_mapInfo = null;
			s_layout = null;
			s_sceneAsset = null;
			s_gigaTextureLoadStartTime = 0;

			// With newConnection false, the existing connection and address are kept, but
			// listeners are still cleared and added again below.
			if (newConnection)
			{
				RxTransactionServer.instance.Disconnect();
			}

			RxTransactionServer.instance.ClearListeners();

			// Counted here, between teardown and reconnection, so GetMapLoadCount already reflects
			// the change during the next load.
			s_mapLoadCount++;
			RxSystemMemory.Collect();
			RxFrameUpdate.ResetTimer();

			if (newConnection)
			{
				RxTransactionServer.instance.SetServerAddress(server, port);
			}

			RxPartyManager.instance.Reset(RxTransactionServer.instance);
			RxGuildManager.instance.Reset(RxTransactionServer.instance);
			RxServerHostedTabularGameData.SetServer(RxTransactionServer.instance);
			RxInventoryUtils.SetServer(RxTransactionServer.instance);
			RxStore.instance.Reset();
			RxSimulation.Initialize(RxTransactionServer.instance);
			RxJoin.Initialize();
			RxServerVars.instance.Initialize(RxTransactionServer.instance);
			// No login callback is passed here; the next map comes through WaitMapSelected instead
			// of OnLoginComplete.
			RxSimulation.BeginLoading(null, false, newConnection);
			RxSimulation.SetWarmRefreshFlag(warmRefresh);

			RxSimulation.WaitMapSelected(OnMapSelectNext);

			// These registrations follow ClearListeners above, so each subsystem listens on the
			// transaction server again.
			RxUI.AddTransactionServerListeners();
			RxSocial.instance.AddTransactionServerListeners();
			RxSimulationScoreboard.ResetAndAddTransactionServerListener();
			RxPlayerStatsManager.instance.AddTransactionServerListeners();
			RxProgressionManager.instance.Reset(RxTransactionServer.instance);
			RxInboxManager.instance.Reset(RxTransactionServer.instance);
			RxInAppPurchasing.instance.AddTransactionServerListeners();
			RxGameSessionStartedHandler.Initialize();
			RxDailyLoginBonusManager.instance.AddTransactionServerListeners();
			RxResourceCostManager.instance.Initialize();
			RxBuildingManager.instance.AddTransactionServerListeners();
			RxBattlePetsManager.instance.AddTransactionServerListeners();
			RxClassPromotionManager.instance.AddTransactionServerListeners();
			RxCashBundleManager.instance.AddTransactionServerListeners();
			RxWingManager.instance.AddTransactionServerListeners();
			RxBound.Reset();

			RxParticleEmitter.ResetStats();
			RxLoaderProgress.Start("OnMapSelectNext");
			RxChatManager.instance.OnChangingMap();
		}

		/// <summary>
		/// Selection callback after ChangeMap. Unlike OnMapSelect, it skips the bandwidth check,
		/// welcome-screen hiding and the UI asset preload. Only when the previous map was also
		/// "none" does it wait on the completed preloader group before continuing.
		/// </summary>
		private static void OnMapSelectNext(string mapName, string mapReason, uint flags) 
		{
			RxLoaderProgress.Finish("OnMapSelectNext");

			bool lastMapAlsoNone = s_noMap;
			SetMapName(mapName);
			s_noMap = mapName == "none";
			s_mapReason = mapReason;

			RxUI.OnMapSelectionResponse(mapName, mapReason, flags);
			
			RxAssetGroup uiAssetGroup = null;
			if (lastMapAlsoNone)
			{
				// Preload screen still required to be loaded, but should not require asset loading again
				uiAssetGroup = RxUI.GetAssetPreloaderComplete();
			}

			if (uiAssetGroup != null)
			{
				uiAssetGroup.OnReady(OnUIAssetsLoadedNext);
				return;
			}
			OnUIAssetsLoadedNext();
		}

		/// <summary>
		/// Same branch as OnUIAssetsLoaded, but without its bandwidth check and telemetry.
		/// </summary>
		private static void OnUIAssetsLoadedNext() 
		{
			if (s_noMap)
			{
				StartWelcomeLoad();
			}
			else
			{
				StartMapLoad();
			}
		}

		/// <summary>
		/// Per-frame hook. It advances waiting-for-loads toward rendering, then services at most
		/// one pending refresh, with a warm refresh taking precedence over a simple one.
		/// </summary>
		public static void UpdateRender(RxGameCamera gameCamera, RxRenderer renderer)
		{
			if (s_gameState == GAME_STATE_WAITING_FOR_LOADS) 
			{
				UpdateWaitingForLoads(gameCamera, renderer);
			}

			if (s_refreshRequested)
			{
				WarmRefresh();
			}
			else if (s_simpleRefreshRequested)
			{
				SimpleRefresh();
			}
		}

		/// <summary>
		/// Counterpart for the halted state: besides the requested flag,
		/// RxClientError.CheckWarmRefresh can also trigger the warm refresh.
		/// </summary>
		public static void UpdateHalted()
		{
			if (RxClientError.CheckWarmRefresh() || s_refreshRequested)
			{		
				WarmRefresh();
			}
			else if (s_simpleRefreshRequested)
			{		
				SimpleRefresh();
			}
		}

		/// <summary>
		/// Writes the state, map name and memory figures to the debug shared object when one
		/// exists; SetGameState calls it on every change.
		/// </summary>
		public static void UpdateDebugState()
		{
			RxSharedObjectFile debugSharedObject = RxMain.instance.GetDebugSharedObjectFile();
			if (debugSharedObject != null)
			{
				debugSharedObject.SetString("gameState", GetStringForGameState((int)s_gameState));
				debugSharedObject.SetString("mapName", GetMapName());
				debugSharedObject.SetString("memoryUsed", RxSystemMemory.GetUsed());
				debugSharedObject.SetString("memoryAllocated", RxSystemMemory.GetTotal());
			}
		}

		/// <summary>
		/// Stores the new state and updates the debug object before running the side effects for
		/// that state.
		/// </summary>
		public static void SetGameState(uint gameState)
		{
			s_gameState = gameState;
			UpdateDebugState();

			switch (s_gameState)
			{
				case GAME_STATE_LOADING:
				{
					RxMain.instance.OnGameStateLoading();
					RxGameEventDispatcher.instance.OnChangingMap();
					if (RxUI.GetView3D() != null)
					{
						RxUI.OnChangingMap();
					}
					RxClientError.OnLoading(true);
					// Load queue time is 100 during loading. It goes back to 5 when rendering
					// starts, or when waiting-for-loads begins on the welcome screen.
					Player.MaxLoadQueueTime = 100.00;

					RxLog.Info("GameState = loading (sending load requests)");
					break;
				}

				// On the welcome screen this state is final. IsDoneLoading treats it as done, and
				// the store fetch and load-complete event happen here instead of in the rendering
				// case.
				case GAME_STATE_WAITING_FOR_LOADS:
				{
					if (IsOnWelcomeScreen())
					{
						// Welcome screen will not complete this. Once we get into the map, we do.
						RxStore.instance.RetrieveStoreFromServer(true);
						RxGameEventDispatcher.instance.OnGameLoadComplete();

						Player.MaxLoadQueueTime = 5.00;
					}

					RxLog.Info("GameState = waiting for loads (waiting for the final load completions)");
					break;
				}

				// Recomputes PVP and autoplay eligibility for the map, signals load completion,
				// enters pet raid mode when the map is a raid map, starts rendering and then
				// starts map audio.
				case GAME_STATE_RENDERING:
				{
					RxPerformanceTelemetry.SetMode(3);

					s_mapIsAutoplayable = false;
					s_isPVP = RxProgressionManager.IsPVPMap(GetMapName());
					// Autoplay needs a map enabled for it, a neutral entity whose actor type is
					// 14, and one met unlock requirement. A positive masteryScore1 takes
					// precedence, and the mission requirement is only consulted without one.
					// Example: masteryScore1 3 with player mastery 2 gives false even if the
					// unlock mission is done.
					if (RxProgressionManager.IsMapAutoplayEnabled(GetMapName()))
					{
						// first check nemesis instance is in the map
						_root.Vector<RxEntity> neutralEntities = RxEntity.FindByType(RxEntityType.ENTITY_TYPE_NEUTRAL);
						bool nemesisInstancePresent = false;
						foreach (RxEntity entity in neutralEntities)
						{
							RxActorState actorState = entity as RxActorState;
							if (actorState != null && actorState.GetActorType() == 14)
							{
								nemesisInstancePresent = true;
								break;
							}
						}

						// The scoring table is keyed by the levels table's groupIdentifier, not by
						// the map name itself.
						string missionID = RxGlobalAssets.s_levelsCSV.GetMappedString("groupIdentifier", GetMapName());
						bool hasScoreRequirement = false;
						bool hasScoreRequirementMet = false;
						bool hasMissionRequirement = false;
						bool hasMissionRequirementMet = false;
						if (RxGlobalAssets.s_levelScoringCSV.RowExists(missionID))
						{
							uint mastery = RxGlobalAssets.s_levelScoringCSV.GetMappedUInt("masteryScore1", missionID);
							if (mastery > 0)
							{
								hasScoreRequirement = true;
								uint userScoreOnMission = RxSimulationScoreboard.GetMasteryForMap(missionID);
								hasScoreRequirementMet = userScoreOnMission >= mastery;
							}
						}

						if (!hasScoreRequirement)
						{
							string missionName = RxGlobalAssets.s_levelsCSV.GetMappedString("autoplayUnlockMission", GetMapName());
							if (!string.IsNullOrEmpty(missionName))
							{
								hasMissionRequirement = true;
								hasMissionRequirementMet = RxMissionManager.instance.IsMissionCompleted(missionName);
							}
						}

						s_mapIsAutoplayable = nemesisInstancePresent && 
											((hasScoreRequirement && hasScoreRequirementMet) || 
											(hasMissionRequirement && hasMissionRequirementMet));
					}

					RxGameEventDispatcher.instance.OnGameLoadComplete();
					RxUI.OnGameLoadComplete();

					// Pet raid maps enter raid mode before the simulation begins rendering.
					if (RxProgressionManager.IsMapAPetRaidMap(GetMapName()))
					{
						EnterPetRaid();
					}
					
					RxSimulation.BeginRendering();
					RxMain.instance.OnGameStateRendering();
					RxClientError.OnLoading(false);
					Player.MaxLoadQueueTime = 5.00;

					if (GetMapName() == "b01mhub")
					{
						// Enable this to dump ByteArray usage. This can be seen via the [~] console in game.
						ByteArray.UpdateDebug(true);
					}
					// Map music and ambience start only here, once the map is rendering.
					PostLoadAssets();

					RxFunnelTelemetry.SendEvent("game_load_50_first_map_loaded", null);

					RxLog.Info("GameState = rendering (primary loads completed, so we can render)");
					break;
				}

				case GAME_STATE_HALTED:
				{
					// The halted state only flags loading to the error handler; UpdateHalted then
					// polls for a refresh.
					RxClientError.OnLoading(true);
					RxLog.Info("GameState = halted");
					break;
				}

				// The invalid value has already been stored and written to the debug object.
				default:
				{
					RxLog.Error("RxMaster: Invalid game state specified: " + gameState);
					break;
				}
			}
		}
		
		/// <summary>
		/// Text written to the debug object; any value outside the four states maps to "unknown".
		/// </summary>
		private static string GetStringForGameState(int state)
		{
			switch (state)
			{
				case (int)GAME_STATE_LOADING: return "loading";
				case (int)GAME_STATE_WAITING_FOR_LOADS: return "waitingForLoads";
				case (int)GAME_STATE_RENDERING: return "rendering";
				case (int)GAME_STATE_HALTED: return "halted";
			}

			return "unknown";
		}

		[_root.Inline]
		public static uint GetGameState()
		{
			return s_gameState;
		}

		[_root.Inline]
		public static bool IsGameHalted()
		{
			return s_gameState == GAME_STATE_HALTED;
		}

		/// <summary>
		/// True while rendering, and while waiting for loads only on the welcome screen, where
		/// UpdateWaitingForLoads never moves to rendering. Loading and halted return false.
		/// </summary>
		public static bool IsDoneLoading()
		{
			if (s_gameState == GAME_STATE_RENDERING)
			{
				return true;
			}
			else if (s_gameState != GAME_STATE_WAITING_FOR_LOADS)
			{
				return false;
			}
			else if (IsOnWelcomeScreen())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Runs each frame in waiting-for-loads. Nothing advances until the camera has a target (or
		/// the layoutEditor launch parameter is set) and the renderer has giga texture info. The
		/// first such frame starts the terrain load and asks the store for data. Later frames
		/// finish once all regions are loaded or 15000 ms have passed, provided the store is not
		/// updating.
		/// </summary>
		private static void UpdateWaitingForLoads(RxGameCamera gameCamera, RxRenderer renderer)
		{
			bool finishedLoading = false;

			/// wait until we have a hero on the screen
			uint gigaTextureLoadingPercent = 0; // Percentage (0,100) of total data loaded.
			if (gameCamera.GetTarget() != null || RxLaunchParameters.GetBoolean("layoutEditor"))
			{
				/// When virtual textures are loaded, we can say we are done
				RxVirtualTexture vt = renderer.GetVirtualTexture();
				if (vt != null && vt.GetGigaTextureInfo() != null)
				{
					uint currentTimeMS = (uint)getTimer_fn.getTimer();
					// Wait for texture load at the beginning and notify player that terrain is being loaded.
					if (s_gigaTextureLoadStartTime == 0)
					{
						RxLoaderProgress.Start("LoadingTerrain");
						renderer.LoadGigaTexture();
						s_gigaTextureLoadStartTime = currentTimeMS;

						OnLoadingTerrain();
					}
					else
					{
						gigaTextureLoadingPercent = RxVirtualTexture.PercentageVirtualTextureRegionsLoaded(renderer == null ? null : renderer.GetVirtualTexture());
						// Unsigned millisecond difference. Example: start 20000 and now 35001 give
						// 15001, past the 15000 limit, so loading ends even with only part of the
						// terrain present.
						bool isDoneLoading = (gigaTextureLoadingPercent == 100) || (currentTimeMS - s_gigaTextureLoadStartTime > c_gigaTextureMaxLoadWaitTime);

						if (isDoneLoading && !RxStore.instance.IsUpdating())
						{
							finishedLoading = true;
							s_gigaTextureLoadStartTime = 0;
							RxLoaderProgress.Finish("LoadingTerrain");
						}
					}
				}
			}

			// The welcome screen never changes state or progress here.
			if (!s_noMap)
			{
				if (finishedLoading)
				{
					SetGameState(GAME_STATE_RENDERING);
					SetMapLoadProgressPercent(1.00);
				}
				else if (s_gameState == GAME_STATE_WAITING_FOR_LOADS)
				{
					/// Note that when the UI progress is moving to 100% it has to start at the last stage start location.
					/// This is because the last stage never stops.  It flushes to completion.
					/// We assume that the terrain takes 1/8 of the total load time and scale its 0-100% percentage by .01
					double percent = GetLoadStageStartPercent();
					// Example: stage 7 starts at 0.875, and with 40 percent of the terrain loaded
					// the bar shows 0.875 + 0.4 * 0.125 = 0.925.
					percent += ((gigaTextureLoadingPercent * .01) * (1.00 / NUM_LOAD_STAGES));
					SetMapLoadProgressPercent(percent);
				}
			}
		}

		private static void OnLoadingTerrain()
		{
			// Called once per terrain load, when the giga texture load starts.
			RxStore.instance.RetrieveStoreFromServer(true);
		}

		/// <summary>
		/// Besides storing the name and adding it to the logging context, it refreshes the cached
		/// difficulty for every name except "default".
		/// </summary>
		public static void SetMapName(string name)
		{
			s_mapName = name;
			if (name != "default")
			{
				s_difficulty = (uint)RxProgressionManager.GetDifficultyForMap(s_mapName);
			}
			RxLoggly.AddContext("mapName",name);
		}
		
		// The main interface between MXS and UI for entering hub mode
		public static void EnterPetHub()
		{
			// Only the hub map or the b01mhub05 sandbox qualifies, and only while the UI is not
			// loading and the actor named by petHubCameraPositionActor exists. The camera then
			// moves to that actor, takes the hub projection size from launch parameters and goes
			// free, and the show-on-next-load flag is cleared. The targeted actor is cleared in
			// every case.
			bool mapIsHub = IsInHub();
			bool mapIsHubSandbox = GetMapName() == "b01mhub05";
			if (mapIsHub || mapIsHubSandbox)
			{
				RxLog.Debug("RxMaster.EnterPetHub");
				if (!RxUI.IsGameLoading())
				{
					RxLog.Debug("RxMaster.EnterPetHub RxUI.IsGameLoading() is false");
					RxActor actorForCameraPosition = RxSimulation.GetRxActorWithSpawnerName(RxLaunchParameters.GetString("petHubCameraPositionActor"));
					if (actorForCameraPosition != null)
					{
						RxLog.Debug("RxMaster.EnterPetHub actor is not null");
						RxGameEventDispatcher.instance.OnWillEnterPetHub();
						s_inPetHub = true;
						RxGameCamera.instance.SetPositionFromActor(actorForCameraPosition);
						RxGameCamera.instance.SetWorldCenterCameraToCameraWorldPos();
						RxGameCamera.instance.SetWorldProjWidth(RxLaunchParameters.GetNumber("petHubWorldProjWidth"));
						RxGameCamera.instance.SetWorldProjHeight(RxLaunchParameters.GetNumber("petHubWorldProjHeight"));
						RxGameCamera.instance.SetState("free");
						RxGameEventDispatcher.instance.OnEnterPetHub();
						SetShowPetHubOnNextLoad(false);
					}
					else
					{
						RxLog.Debug("RxMaster.EnterPetHub actor is null");
					}
				}
			}
			else
			{
				RxLog.Debug("RxMaster.EnterPetHub first check failed");
			}
			RxBound.SetTargetedActor(null);
		}
		
		public static void ExitPetHub()
		{
			// Undoes EnterPetHub only when the hub check passes, the UI is not loading and a local
			// hero exists; otherwise s_inPetHub keeps its value. Building buttons close and the
			// targeted actor clears regardless.
			bool mapIsHub = IsInHub();
			bool mapIsHubSandbox = GetMapName() == "b01mhub05";
			if (mapIsHub || mapIsHubSandbox)
			{
				if (!RxUI.IsGameLoading())
				{
					RxActor localHero = RxHeroLocal.FindPlayer();
					if (localHero != null)
					{
						s_inPetHub = false;
						RxGameCamera.instance.ResetWorldProjWidth();
						RxGameCamera.instance.ResetWorldProjHeight();
						RxGameCamera.instance.ResetWorldCenterCamera();
						RxGameCamera.instance.SetTarget(localHero);
						RxGameCamera.instance.SetState("follow");
						RxGameEventDispatcher.instance.OnExitPetHub();
					}
				}
			}
			RxBuildingButtons.Close();
			RxBound.SetTargetedActor(null);
		}
		
		public static void EnterPetRaid()
		{
			// s_inPetRaid is set before the camera data is read, so it is true even when cameraPos
			// has fewer than two values and the camera is left as it was.
			if (RxProgressionManager.IsMapAPetRaidMap(GetMapName()))
			{
				if (!RxUI.IsGameLoading())
				{
					s_inPetRaid = true;
					_root.Array cameraPosParams = RxGlobalAssets.s_levelsCSV.GetMappedStringArray("cameraPos", GetMapName());
					if (cameraPosParams.length >= 2)
					{
						double cameraOrbitRotation = PlayScript.DynamicRuntime.PSConverter.ToNumber(cameraPosParams[0]);
						double cameraElevation = PlayScript.DynamicRuntime.PSConverter.ToNumber(cameraPosParams[1]);
						double cameraZoomScale = 1.0;
						if (cameraPosParams.length >= 3)
						{
							cameraZoomScale = PlayScript.DynamicRuntime.PSConverter.ToNumber(cameraPosParams[2]);
						}
						// A zoom outside 0.5 to 2.0 falls back to 1.0. Example: cameraPos 45,30,3
						// gives rotation 45, elevation 30 and zoom 1.0.
						if (cameraZoomScale < .5 || cameraZoomScale > 2.0)
						{
							cameraZoomScale = 1.0;
						}
						// Orbit rotation goes in x and elevation in z, with y 0 and w 1.
						RxVector4 cameraPos = new RxVector4(cameraOrbitRotation,0,cameraElevation,1);

						RxGameCamera.instance.SetPositionFromModelPos(cameraPos);
						RxGameCamera.instance.SetZoomScale(cameraZoomScale);
						RxGameCamera.instance.SetState("free");
					}

					RxGameEventDispatcher.instance.OnEnterPetRaid();
				}
			}
		}
		
		public static void ExitPetRaid()
		{
			RxLog.Debug("RxMaster.ExitPetRaid");
			// While the UI is not loading, the flag clears even without a local hero; the camera
			// follows the hero again only when one exists.
			if (!RxUI.IsGameLoading())
			{
				RxActor localHero = RxHeroLocal.FindPlayer();
				if (localHero != null)
				{
					RxGameCamera.instance.SetPositionFromActor(localHero);
					RxGameCamera.instance.SetTarget(localHero);
					RxGameCamera.instance.SetState("follow");
					RxGameEventDispatcher.instance.OnExitPetRaid();
				}
				s_inPetRaid = false;
			}
		}

		public static bool IsInPetHub()
		{
			return s_inPetHub;
		}

		public static bool IsInPetRaid()
		{
			return s_inPetRaid;
		}

		public static bool IsPVP()
		{
			return s_isPVP;
		}

		public static bool IsGuildRaid()
		{
			return RxProgressionManager.IsGuildRaidMap(GetMapName());
		}

		public static void SetShowPetHubOnNextLoad(bool val)
		{
			s_showPetHubOnNextLoad = val;
		}

		public static bool ShowPetHubOnNextLoad()
		{
			return s_showPetHubOnNextLoad;
		}

		public static bool AlwaysShowAllRxBuildingActors()
		{
			bool cheatSetting = RxLaunchParameters.GetBoolean("showAllHubBuildings");
			return cheatSetting;
		}

		public static void ToggleShowAllRxBuildingActors() 
		{
			// Always writes "1", so calling it again does not turn the setting off.
			RxLaunchParameters.WriteKey("showAllHubBuildings","1");	
		}

		public static bool IsInHub()
		{
			// Map identity checks compare s_mapName with fixed names; IsOnWelcomeScreen matches
			// the "none" name that also sets s_noMap.
			return s_mapName == "b01mhub";
		}

		public static bool IsInFirstMap()
		{
			return s_mapName == "b01m001";
		}

		public static bool IsOnWelcomeScreen()
		{
			return s_mapName == "none";
		}

		public static void SetAutoplayEnabled(bool enabled)
		{
			s_autoplayEnabled = enabled;
		}

		public static bool GetIsAutoplayEnabled()
		{
			return s_autoplayEnabled;
		}

		public static bool GetIsMapAutoplayable()
		{
			return s_mapIsAutoplayable;
		}

		public static bool ToggleAutoplay()
		{
			s_autoplayEnabled = !s_autoplayEnabled;
			// The telemetry event is sent only on the first enable since the last ChangeMap, which
			// resets s_autoplayTelemetrySent.
			if (s_autoplayEnabled && !s_autoplayTelemetrySent)
			{
				s_autoplayTelemetrySent = true;
				RxTelemetry.SendAutoplayStartedEvent(s_mapName);
			}
			return s_autoplayEnabled;
		}

		public static string GetMapName()
		{
			return s_mapName;
		}

		public static string GetMapReason()
		{
			return s_mapReason;
		}

		public static uint GetDifficulty()
		{
			return s_difficulty;
		}

		public static uint GetMapLoadCount()
		{
			return s_mapLoadCount;
		}

		// We want to always prefer in level spawners, but gracefully revert to a default giant list to
		// keep things running when a map doesn't have the resource.
		public static RxAssetCSV GetSpawnerCSV()
		{
			// The map's table is used only once loaded. Before that, or when the map has none, the
			// global spawner table is returned, and OnItemsLoaded checks the result for null.
			if (s_mapSpawner != null &&
				s_mapSpawner.IsLoaded())
			{
				return s_mapSpawner;
			}

			return RxGlobalAssets.s_spawnerCSV as RxAssetCSV;
		}
		
		public static uint GetLoadStage()
		{
			return s_loadStage;
		}
		
		public static double GetLoadStageStartPercent()
		{
			// Example: stage 3 returns 3 / 8 = 0.375.
			return (double)s_loadStage / NUM_LOAD_STAGES;
		}
		
		private static void SetMapLoadProgressPercent(double percent)
		{
			RxUI3DStage.instance.OnMapLoadProgress(percent);
		}
		
		public static RxISignal GetLoadStageBlockingSignal()
		{
			return s_loadStageBlockingSignal;
		}

		public static RxAssetScene GetSceneAsset() 
		{
			return s_sceneAsset;
		}
		
		public static void PreloadVFX()
		{
			// Each call builds a new group and replaces the previous one; nothing here waits on
			// its completion.
			s_vfxAssetGroup = new RxAssetGroup();
			foreach (string vfxFile in preloadVFX)
			{
				s_vfxAssetGroup.Add(RxAssetVFX.Load(vfxFile, 5));
			}
		}
	}
}
