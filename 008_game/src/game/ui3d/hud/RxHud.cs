/*
 * Builds and runs the in-game heads-up display: currency displays, mission icons, quest tracker,
 * drawers, pet-hub buttons, the autoplay options panel, the target health bar and the party
 * arrows. RegisterSkinParts binds named parts from the skin into fields as each part is created,
 * and OnChildrenCreated finishes setup once every child exists. OnAddedToStage and
 * OnRemovedFromStage add and remove matching listeners on the mission, quest, hero, game-event and
 * pet managers. Those handlers switch element visibility by context: first map, hub, pet hub, pet
 * raid and PvP match. LayoutChildren then places everything against the HUD's width and height,
 * and the caller drives UpdateUIWithHero every frame for revive state, low-health effects,
 * tutorials, the target bar and party arrows.
 */
using System;
using PlayScript;
using flash.geom;
using game.mission;
using game.store;
using game.ui3d.controls;
using flash.utils;
using flash.events;
using flash.system;
using System.Diagnostics;
using _root;
using engine.core;
using engine.tween;
using game.core;
using game.network;
using game.telemetry;
using game.pvp;
using game.messages.inventory;
using game.messages.store;
using game.actor;
using game.events;
using game.localization;
using game.ui.events;
using engine.social;
using game.ui.core;
using game.ui3d.core;
using game.ui3d.quest;
using game.ui3d.store;
using game.quest;
using flash.display;
using game.ui3d.layouts;
using game.ui3d.skills;
using System.Runtime.CompilerServices;
using game.building;
using game.messages.inAppPurchasing;
using engine.mobile;
using ANE;
using game.battlepets;
using game.ui3d.battlepets;
using game.ui3d.arena;
using game.messages.specialevents;
using game.managers;
using game.messages.petraiding;
using game.specialevents;
using game.asset;
using game.ui3d.pvp;
using game.ui3d.guilds;
using game.ui3d.building;
using game.ui3d.inventory;
using _AS3_RxHud_1391;
using Array = _root.Array;
using Math = _root.Math;

namespace game.ui3d.hud
{
	/// <summary>
	/// A skin-driven element, so every part field stays null until the skin creates that part.
	/// Every method that touches a part checks for null first.
	/// </summary>
	public class RxHud : RxXFLElement
	{
		/// <summary>
		/// Offsets are added to the action bar's top, or to the HUD height when there is no action
		/// bar, when LayoutChildren places the toaster container. The default and phone values are
		/// equal, and the launch parameters hudToasterOffsetY and hudToasterOffsetYMinimized
		/// replace them in the constructor.
		/// </summary>
		private const int TOASTER_OFFSET_Y_DEFAULT = -110;

		private const int TOASTER_OFFSET_Y_MINIMIZED_DEFAULT = -20;

		/// <summary>
		/// Inset from the right edge: 5 px on non-phone targets, 0 on phones. It is evaluated once,
		/// when the class is first initialized.
		/// </summary>
		private static double RIGHT_MARGIN = (!RxTarget.IsPhone()) ? 5 : 0;

		/// <summary>
		/// Inset from the top edge, chosen the same way as RIGHT_MARGIN. The top-right currency
		/// strip uses it as its y.
		/// </summary>
		private static double TOP_MARGIN = (!RxTarget.IsPhone()) ? 5 : 0;

		private const int TOASTER_OFFSET_Y_PHONE = -110;

		private const int TOASTER_OFFSET_Y_MINIMIZED_PHONE = -20;

		/// <summary>
		/// Vertical gap between the bottom of the autoplay button and the top of the action bar.
		/// </summary>
		private static double AUTOPLAY_Y_OFFSET = 20 + 0;

		/// <summary>
		/// The promotional cash bundle button sits this far left of the action bar's right edge and
		/// this far below the action bar's top minus its own height.
		/// </summary>
		private static double CASHBUNDLE_OFFSET = 20 + 0;

		/// <summary>
		/// Length of the fixed-size m_missionIcons vector. The skin parts missionIcon0,
		/// missionIcon1 and missionIcon2 fill slots 0 to 2.
		/// </summary>
		private const int NUM_MISSION_ICONS = 3;

		/// <summary>
		/// The health bar type constants are indexes into m_healthBars, and -1 means no target bar.
		/// OnHeroTargetChanged and OnChildrenCreated use the matching literal values rather than
		/// these names.
		/// </summary>
		private const int HEALTH_BAR_NONE = -1;

		private const int HEALTH_BAR_NPC = 0;

		private const int HEALTH_BAR_BARREL = 1;

		private const int HEALTH_BAR_ENEMY = 2;

		private const int HEALTH_BAR_BOSS = 3;

		private const int HEALTH_BAR_UBER_BOSS = 4;

		private const int HEALTH_BAR_CHAMPION = 5;

		/// <summary>
		/// Length of m_healthBars. Every index below this must hold a bar before the SetMode loop
		/// in OnChildrenCreated runs.
		/// </summary>
		private const int NUM_HEALTH_BARS = 6;

		/// <summary>
		/// The easing function passed to every tween of the autoplay options panel, for both
		/// opening and closing.
		/// </summary>
		private static readonly Func<double, double, double, double, double> s_easeInOut = engine.tween.easing.Sine.easeInOut;

		/// <summary>
		/// This HUD's own button controller, created in the constructor and fed buttons through
		/// OnSkinPartAdded. A few skin parts register with RxHudButtonController.instance instead.
		/// </summary>
		private RxHudButtonController m_hudButtonController;

		/// <summary>
		/// Set by OnHeroDeath for the local hero, and cleared by UpdateUIWithHero once health is
		/// above zero again. The summon button is disabled and re-enabled only when this flag
		/// changes.
		/// </summary>
		private bool m_heroDead;

		/// <summary>
		/// While true, UpdateUIWithHero skips the energy tutorial start check. OnMapLoaded sets it
		/// on every map load.
		/// </summary>
		private bool m_disableEnergyTutorial;

		/// <summary>
		/// The health counterpart of m_disableEnergyTutorial, with the same lifecycle.
		/// </summary>
		private bool m_disableHealthTutorial;

		/// <summary>
		/// Assigned only when HUD toasters are disabled, while m_hudToasterContainer is assigned
		/// only when they are enabled. So at most one of the two notification mechanisms is held.
		/// </summary>
		private RxHudIconNotificationBox m_hudIcons;

		private RxHudToasterContainer m_hudToasterContainer;

		/// <summary>
		/// Offset from the baseline when the toaster container is not minimized. It is resolved
		/// once in the constructor.
		/// </summary>
		private int m_hudToasterContainerOffsetY;

		private int m_hudToasterContainerOffsetYMinimized;

		/// <summary>
		/// Right and bottom insets for the pet-hub button group, read from launch parameters when
		/// that part is registered.
		/// </summary>
		private int m_battlePetHubButtonsBorderRight;

		private int m_battlePetHubButtonsBorderBottom;

		/// <summary>
		/// Its length is the party manager's maximum party size. Slot i holds the arrow for party
		/// index i + 1, and the skin parts partyArrow1 to partyArrow3 fill slots 0 to 2.
		/// </summary>
		private Vector<RxBitmap> m_partyArrows;

		private RxArenaInGameScore m_arenaScorePod;

		private RxBattlePetsRaidTimer m_petRaidTimer;

		private RxPvPTimer m_pvpTimer;

		private RxActionBar m_actionBar;

		private RxSettingsControlBar m_settingsBar;

		private Vector<RxMissionIcon> m_missionIcons;

		private RxCurrencyDisplay m_goldCurrencyDisplay;

		private RxCurrencyDisplay m_gemCurrencyDisplay;

		private RxCurrencyDisplay m_eventCurrencyDisplay;

		private RxFindPartyPod m_findPartyPod;

		private RxPartyPortraitContainer m_portraitContainer;

		private RxPVPPortraitContainer m_pvpPortraitContainer;

		private RxUIElementContainer m_missionIconContainer;

		private RxQuestTracker m_questTracker;

		private RxToggleButton m_questTrackerButton;

		private RxHudButtonDrawer m_leftDrawer;

		private RxHudButtonDrawer m_rightDrawer;

		private RxBuffPanel m_buffPanel;

		private RxUI3DElement m_hudButtons;

		private RxButton m_buyGemsButton;

		private RxUI3DElement m_buyGemsBanner;

		private RxTextLabel m_buyGemsBannerText;

		private RxButton m_battlePetRaidButton;

		private RxButton m_battlePetDefenseButton;

		private RxButton m_battlePetListButton;

		private RxButton m_battlePetShopButton;

		private RxUI3DElement m_battlePetHubButtons;

		private RxButton m_autoplayButton;

		private RxButton m_autoplayOptionsButton;

		private RxUI3DElement m_autoplayOptionsPanel;

		private RxUI3DElement m_autoplayOptionsPanelBg;

		private RxUI3DElement m_autoplayOptionsPanelHighlight;

		private RxTextLabel m_autoplayOptionsLabel;

		private RxCheckbox m_autoplayConsumablesButton;

		private RxCheckbox m_autoplayEquipmentButton;

		private RxCheckbox m_autoplayMaterialsButton;

		/// <summary>
		/// Non-null only while a one-shot autoclose timer is pending. Open, close and the timer
		/// handler all stop the timer and clear this field.
		/// </summary>
		private Timer m_autoplayOptionsAutocloseTimer;

		/// <summary>
		/// The logical open state. It is switched as soon as the open or close call runs, even
		/// while the tweens are still moving, and LayoutChildren and ToggleAutoplayOptionsPanel
		/// both read it.
		/// </summary>
		private bool m_autoplayOptionsPanelOpen;

		private const double AUTOPLAY_OPTIONS_ANIM_DURATION = 0.25;

		/// <summary>
		/// The full width of the panel background, captured when that part is created. Both the
		/// open x position and the open background width come from it, and it stays -1 until that
		/// part exists.
		/// </summary>
		private double m_autoplayOptionsWidth = -1f;

		private RxButton m_googlePlayAchievementsButton;

		private RxHudCashBundleButton m_promotionalCashBundleButton;

		private RxCurrencyDisplay m_dragonResourceCurrencyDisplay;

		private RxCurrencyDisplay m_buildingResourceACurrencyDisplay;

		private RxCurrencyDisplay m_buildingResourceBCurrencyDisplay;

		private RxCurrencyDisplay m_buildingResourceCCurrencyDisplay;

		private RxUIElementContainer m_debugPod;

		private RxButton m_debugButton;

		private RxButton m_consoleButton;

		/// <summary>
		/// Debug buttons reused by index, so repeated refreshes move and relabel the existing
		/// buttons instead of adding new ones.
		/// </summary>
		private Vector<RxButton> m_cashBundleDebugButtons = new Vector<RxButton>(0u);

		/// <summary>
		/// Built in OnChildrenCreated and indexed by the health bar type. OnHeroTargetChanged
		/// selects from it.
		/// </summary>
		private Vector<RxProgressBar> m_healthBars;

		/// <summary>
		/// The bar currently shown on stage layer 3, or null when the target has no bar type.
		/// </summary>
		private RxProgressBar m_targetHealthBar;

		/// <summary>
		/// The type of the bar currently shown. OnHeroTargetChanged swaps bars only when the newly
		/// computed type differs from this.
		/// </summary>
		private int m_targetHealthBarType = -1;

		/// <summary>
		/// Exists only between an interactive fullscreen change and the next display state change.
		/// PositionFullScreenTooltip returns early while it is null.
		/// </summary>
		private RxTutorialTooltip m_fullscreenTooltip;

		private RxGuildNotifications m_guildNotifications;

		private RxNetworkStatusDisplay m_networkStatusDisplay;

		public RxHud(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u)
			: base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// Built before any skin part is created, because OnSkinPartAdded forwards buttons to
			// it as soon as they appear.
			m_hudButtonController = new RxHudButtonController(true, RxLaunchParameters.GetBoolean("hideLockedHudButtons"));
			m_missionIcons = new Vector<RxMissionIcon>(NUM_MISSION_ICONS, true);
			// Priority order: the hudToasterOffsetY launch parameter if present, otherwise the
			// phone or default constant.
			m_hudToasterContainerOffsetY = (!RxLaunchParameters.Exists("hudToasterOffsetY")) ? ((!RxTarget.IsPhone()) ? TOASTER_OFFSET_Y_DEFAULT : TOASTER_OFFSET_Y_PHONE) : RxLaunchParameters.GetInt("hudToasterOffsetY");
			m_hudToasterContainerOffsetYMinimized = (!RxLaunchParameters.Exists("hudToasterOffsetYMinimized")) ? ((!RxTarget.IsPhone()) ? TOASTER_OFFSET_Y_MINIMIZED_DEFAULT : TOASTER_OFFSET_Y_MINIMIZED_PHONE) : RxLaunchParameters.GetInt("hudToasterOffsetYMinimized");
			// Creates the vector with one empty slot per possible party member. The partyArrow
			// skin parts then write into indexes 0 to 2.
			m_partyArrows = new Vector<RxBitmap>((uint)RxPartyManager.instance.GetMaxPartyMembers());
		}

		/// <summary>
		/// Each DefineSkinPart pairs a part name in the skin with a delegate that stores and
		/// configures that part when it is created. A part the skin lacks leaves its field null.
		/// </summary>
		protected override void RegisterSkinParts()
		{
			// Gold is shown without its limit in the text.
			DefineSkinPart<RxCurrencyDisplay>("goldCurrencyDisplay", true, delegate (RxCurrencyDisplay element)
			{
				m_goldCurrencyDisplay = element;
				m_goldCurrencyDisplay.SetCurrencyItemName("gold");
				m_goldCurrencyDisplay.SetShowsLimitInText(false);
			});
			// The dragon resource and the three building resource displays follow one pattern: a
			// building-resource tooltip, no purchase, and no limit in the text.
			// InitializeHudWithHero later binds them to the hero and to the building manager's
			// limit function, and RefreshPetHubSpecificElements shows them only in the pet hub.
			DefineSkinPart<RxCurrencyDisplay>("dragonResourceDisplay", true, delegate (RxCurrencyDisplay element)
			{
				m_dragonResourceCurrencyDisplay = element;
				m_dragonResourceCurrencyDisplay.SetTooltipClass(typeof(RxBuildingResourceCurrencyTooltip));
				m_dragonResourceCurrencyDisplay.SetCurrencyItemName("dragonResource");
				m_dragonResourceCurrencyDisplay.SetCanPurchase(false);
				m_dragonResourceCurrencyDisplay.SetShowsLimitInText(false);
			});
			DefineSkinPart<RxCurrencyDisplay>("buildingResourceADisplay", true, delegate (RxCurrencyDisplay element)
			{
				m_buildingResourceACurrencyDisplay = element;
				m_buildingResourceACurrencyDisplay.SetTooltipClass(typeof(RxBuildingResourceCurrencyTooltip));
				m_buildingResourceACurrencyDisplay.SetCurrencyItemName("buildingResourceA");
				m_buildingResourceACurrencyDisplay.SetCanPurchase(false);
				m_buildingResourceACurrencyDisplay.SetShowsLimitInText(false);
			});
			DefineSkinPart<RxCurrencyDisplay>("buildingResourceBDisplay", true, delegate (RxCurrencyDisplay element)
			{
				m_buildingResourceBCurrencyDisplay = element;
				m_buildingResourceBCurrencyDisplay.SetTooltipClass(typeof(RxBuildingResourceCurrencyTooltip));
				m_buildingResourceBCurrencyDisplay.SetCurrencyItemName("buildingResourceB");
				m_buildingResourceBCurrencyDisplay.SetCanPurchase(false);
				m_buildingResourceBCurrencyDisplay.SetShowsLimitInText(false);
			});
			DefineSkinPart<RxCurrencyDisplay>("buildingResourceCDisplay", true, delegate (RxCurrencyDisplay element)
			{
				m_buildingResourceCCurrencyDisplay = element;
				m_buildingResourceCCurrencyDisplay.SetTooltipClass(typeof(RxBuildingResourceCurrencyTooltip));
				m_buildingResourceCCurrencyDisplay.SetCurrencyItemName("buildingResourceC");
				m_buildingResourceCCurrencyDisplay.SetCanPurchase(false);
				m_buildingResourceCCurrencyDisplay.SetShowsLimitInText(false);
			});
			// The gem display shows the item named "platinum", and OnBuyGemsButtonClicked opens
			// the platinum purchase dialog.
			DefineSkinPart<RxCurrencyDisplay>("gemCurrencyDisplay", true, delegate (RxCurrencyDisplay element)
			{
				m_gemCurrencyDisplay = element;
				m_gemCurrencyDisplay.SetCurrencyItemName("platinum");
			});
			// Starts hidden. InitializeEventCurrencyDisplay shows it once an active event currency
			// and a completed prerequisite mission are both present.
			DefineSkinPart<RxCurrencyDisplay>("eventCurrencyDisplay", true, delegate (RxCurrencyDisplay element)
			{
				m_eventCurrencyDisplay = element;
				m_eventCurrencyDisplay.SetCanPurchase(false);
				m_eventCurrencyDisplay.visible = false;
			});
			DefineSkinPart<RxButton>("buyGemsButton", false, delegate (RxButton element)
			{
				m_buyGemsButton = element;
				m_buyGemsButton.SetLocaleId("hud_buy_gems");
				m_buyGemsButton.SetCallback(OnBuyGemsButtonClicked);
			});
			// Starts hidden until OnSpecialEventScheduleUpdate finds a gemSaleEvent.
			// LayoutCurrencyDisplays pins it to the buy-gems button.
			DefineSkinPart<RxUI3DElement>("buyGemsBanner", false, delegate (RxUI3DElement element)
			{
				m_buyGemsBanner = element;
				m_buyGemsBanner.visible = false;
			});
			DefineSkinPart<RxTextLabel>("buyGemsBannerText", false, delegate (RxTextLabel element)
			{
				m_buyGemsBannerText = element;
			});
			DefineSkinPart<RxFindPartyPod>("findPartyPod", true, delegate (RxFindPartyPod element)
			{
				m_findPartyPod = element;
			});
			// Mission icons pass their slot index to AddMissionIcon, which stores the icon, wires
			// the click and sets its first visibility.
			DefineSkinPart<RxMissionIcon>("missionIcon0", true, delegate (RxMissionIcon element)
			{
				AddMissionIcon(element, 0);
			});
			DefineSkinPart<RxMissionIcon>("missionIcon1", true, delegate (RxMissionIcon element)
			{
				AddMissionIcon(element, 1);
			});
			DefineSkinPart<RxMissionIcon>("missionIcon2", true, delegate (RxMissionIcon element)
			{
				AddMissionIcon(element, 2);
			});
			DefineSkinPart<RxUIElementContainer>("missionIconContainer", true, delegate (RxUIElementContainer element)
			{
				m_missionIconContainer = element;
			});
			// Exactly one of the two portrait containers is made visible, chosen by the current
			// PvP mode. OnMapLoaded recomputes both on each map load.
			DefineSkinPart<RxPartyPortraitContainer>("portraitContainer", true, delegate (RxPartyPortraitContainer element)
			{
				m_portraitContainer = element;
				m_portraitContainer.visible = RxPartyManager.instance.GetPvPMode() != EnumPvPMode.PVM_PVP;
			});
			DefineSkinPart<RxPVPPortraitContainer>("pvpPartyPod", true, delegate (RxPVPPortraitContainer element)
			{
				m_pvpPortraitContainer = element;
				m_pvpPortraitContainer.visible = (RxPartyManager.instance.GetPvPMode() == EnumPvPMode.PVM_PVP);
			});
			DefineSkinPart<RxQuestTracker>("questTracker", true, delegate (RxQuestTracker element)
			{
				m_questTracker = element;
				m_questTracker.visible = false;
				m_questTracker.includeInBounds = false;
			});
			// The hudIcons part is kept only when toasters are off. With toasters on, it is hidden
			// and dropped so the toaster container replaces it.
			DefineSkinPart<RxHudIconNotificationBox>("hudIcons", false, delegate (RxHudIconNotificationBox element)
			{
				if (!IsHudToastersEnabled())
				{
					m_hudIcons = element;
				}
				else
				{
					element.visible = false;
				}
			});
			// The toaster container always starts hidden. UpdateHudNotificationVisiblity later
			// decides whether it shows.
			DefineSkinPart<RxHudToasterContainer>("hudToasterContainer", false, delegate (RxHudToasterContainer element)
			{
				element.visible = false;
				if (IsHudToastersEnabled())
				{
					m_hudToasterContainer = element;
				}
			});
			// The toggle button drives the quest tracker's show and hide behavior through
			// OnQuestTrackerToggleClicked.
			DefineSkinPart<RxToggleButton>("questTrackerButton", true, delegate (RxToggleButton element)
			{
				m_questTrackerButton = element;
				m_questTrackerButton.SetCallback(OnQuestTrackerToggleClicked);
			});
			DefineSkinPart<RxSettingsControlBar>("topControlBar", true, delegate (RxSettingsControlBar element)
			{
				m_settingsBar = element;
			});
			DefineSkinPart<RxActionBar>("actionBar", true, delegate (RxActionBar element)
			{
				m_actionBar = element;
			});
			DefineSkinPart<RxSettingsControlBar>("settingsBar", true, delegate (RxSettingsControlBar element)
			{
				m_settingsBar = element;
			});
			// Resizes of the debug pod trigger a fresh layout through OnDebugPodResized. On mobile
			// its children are laid out in a row instead of a column.
			DefineSkinPart<RxUIElementContainer>("debugPod", true, delegate (RxUIElementContainer element)
			{
				m_debugPod = element;
				m_debugPod.addEventListener("resize", OnDebugPodResized, false, 0, true);
				if (RxTarget.IsMobile())
				{
					RxLinearLayout rxLinearLayout = new RxLinearLayout();
					rxLinearLayout.SetVerticalLayout(false);
					m_debugPod.SetLayout(rxLinearLayout);
				}
			});
			// The debug and console buttons get fixed labels here. UpdateMobileDebugUI decides
			// whether each is visible.
			DefineSkinPart<RxButton>("debugButton", true, delegate (RxButton element)
			{
				m_debugButton = element;
				m_debugButton.SetLabel("DEBUG");
				m_debugButton.SetCallback(OnDebugButtonClicked);
			});
			DefineSkinPart<RxButton>("consoleButton", true, delegate (RxButton element)
			{
				m_consoleButton = element;
				m_consoleButton.SetLabel("CONSOLE");
				m_consoleButton.SetCallback(OnConsoleButtonClicked);
			});
			// Both drawers start closed without animation, and each slides open toward the
			// screen's center. Opening either one hides the game panels through OnDrawerOpen.
			DefineSkinPart<RxHudButtonDrawer>("leftDrawer", true, delegate (RxHudButtonDrawer element)
			{
				m_leftDrawer = element;
				m_leftDrawer.SetOpenSlideDirection("right");
				m_leftDrawer.Hide(animate: false);
				m_leftDrawer.addEventListener("panelOpen", OnLeftDrawerOpen, false, 0, true);
			});
			DefineSkinPart<RxHudButtonDrawer>("rightDrawer", true, delegate (RxHudButtonDrawer element)
			{
				m_rightDrawer = element;
				m_rightDrawer.SetOpenSlideDirection("left");
				m_rightDrawer.Hide(animate: false);
				m_rightDrawer.addEventListener("panelOpen", OnRightDrawerOpen, false, 0, true);
			});
			DefineSkinPart<RxUI3DElement>("hudButtons", true, delegate (RxUI3DElement element)
			{
				m_hudButtons = element;
			});
			// The arena score pod, raid timer and PvP timer all start hidden. Map-load and quest
			// handlers make them visible only on matching maps.
			DefineSkinPart<RxArenaInGameScore>("arenaScorePod", true, delegate (RxArenaInGameScore element)
			{
				m_arenaScorePod = element;
				m_arenaScorePod.visible = false;
			});
			DefineSkinPart<RxBattlePetsRaidTimer>("petRaidTimer", true, delegate (RxBattlePetsRaidTimer element)
			{
				m_petRaidTimer = element;
				m_petRaidTimer.visible = false;
			});
			DefineSkinPart<RxPvPTimer>("pvpTimer", true, delegate (RxPvPTimer element)
			{
				m_pvpTimer = element;
				m_pvpTimer.visible = false;
			});
			// Arrows start hidden. UpdatePartyArrows shows an arrow only for a party member who is
			// off screen.
			DefineSkinPart<RxBitmap>("partyArrow1", true, delegate (RxBitmap element)
			{
				element.visible = false;
				m_partyArrows[0] = element;
			});
			DefineSkinPart<RxBitmap>("partyArrow2", true, delegate (RxBitmap element)
			{
				element.visible = false;
				m_partyArrows[1] = element;
			});
			DefineSkinPart<RxBitmap>("partyArrow3", true, delegate (RxBitmap element)
			{
				element.visible = false;
				m_partyArrows[2] = element;
			});
			// Read once and captured by the delegates below, so these buttons use the server value
			// from registration time. RefreshPetHubSpecificElements later rereads the value.
			uint battlePetsEnabled = RxServerVars.instance.GetServerVars().battlePetsEnabled;
			// The raid button starts hidden no matter what the server variable says. Its enabled
			// state follows whether raids are enabled at creation time.
			DefineSkinPart<RxButton>("raidButton", true, delegate (RxButton element)
			{
				element.visible = false;
				m_battlePetRaidButton = element;
				m_battlePetRaidButton.SetLocaleId("battlepet_hud_raid_button");
				m_battlePetRaidButton.SetAutoLayoutLabel(autoLayout: false);
				m_battlePetRaidButton.SetCallback(OnBattlePetRaidButtonClicked);
				m_battlePetRaidButton.SetEnabled(RxBattlePetsManager.instance.IsRaidEnabled());
			});
			DefineSkinPart<RxButton>("defenseButton", true, delegate (RxButton element)
			{
				element.visible = (battlePetsEnabled != 0);
				m_battlePetDefenseButton = element;
				m_battlePetDefenseButton.SetLocaleId("battlepet_hud_defense_button");
				m_battlePetDefenseButton.SetAutoLayoutLabel(autoLayout: false);
				m_battlePetDefenseButton.SetCallback(OnBattlePetDefenseButtonClicked);
				m_battlePetDefenseButton.SetEnabled(RxBattlePetsManager.instance.IsRaidEnabled());
			});
			DefineSkinPart<RxButton>("petListButton", true, delegate (RxButton element)
			{
				element.visible = (battlePetsEnabled != 0);
				m_battlePetListButton = element;
				m_battlePetListButton.SetLocaleId("battlepet_hud_list_button");
				m_battlePetListButton.SetAutoLayoutLabel(autoLayout: false);
				m_battlePetListButton.SetCallback(OnBattlePetListButtonClicked);
				// Removing the listener before adding it keeps at most one upgradeSkillResponse
				// registration, however often this runs. RefreshPetHubSpecificElements uses the
				// same pattern.
				if (m_battlePetListButton.visible)
				{
					RxBattlePetsManager.instance.removeEventListener("upgradeSkillResponse", OnUpgradeSkillResponseEvent);
					RxBattlePetsManager.instance.addEventListener("upgradeSkillResponse", OnUpgradeSkillResponseEvent);
				}
				else
				{
					RxBattlePetsManager.instance.removeEventListener("upgradeSkillResponse", OnUpgradeSkillResponseEvent);
				}
			});
			// The shop button is registered with the shared controller instance rather than
			// m_hudButtonController.
			DefineSkinPart<RxButton>("petHubShopButton", true, delegate (RxButton element)
			{
				m_battlePetShopButton = element;
				m_battlePetShopButton.visible = (battlePetsEnabled != 0);
				m_battlePetShopButton.SetAutoLayoutLabel(autoLayout: false);
				RxHudButtonController.instance.OnButtonAdded("petHubShopButton", element);
			});
			DefineSkinPart<RxUI3DElement>("petHubButtons", true, delegate (RxUI3DElement element)
			{
				m_battlePetHubButtons = element;
				m_battlePetHubButtonsBorderRight = RxLaunchParameters.GetInt("petHubButtonsBorderRight");
				m_battlePetHubButtonsBorderBottom = RxLaunchParameters.GetInt("petHubButtonsBorderBottom");
			});
			DefineSkinPart<RxButton>("autoPlayButton", true, delegate (RxButton element)
			{
				m_autoplayButton = element;
				m_autoplayButton.SetLabel("AUTO");
				RxHudButtonController.instance.OnButtonAdded("autoPlayButton", element);
			});
			// The autoplay options button, panel and checkboxes are all kept out of the HUD's
			// bounds. The open and close methods slide them in and out.
			DefineSkinPart<RxButton>("autoplayOptionsButton", true, delegate (RxButton element)
			{
				m_autoplayOptionsButton = element;
				m_autoplayOptionsButton.SetCallback(ToggleAutoplayOptionsPanel);
				m_autoplayOptionsButton.includeInBounds = false;
			});
			DefineSkinPart<RxUI3DElement>("autoplayOptionsPanel", true, delegate (RxUI3DElement element)
			{
				m_autoplayOptionsPanel = element;
				m_autoplayOptionsPanel.includeInBounds = false;
			});
			DefineSkinPart<RxTextLabel>("autoplayOptionsLabel", true, delegate (RxTextLabel element)
			{
				m_autoplayOptionsLabel = element;
				m_autoplayOptionsLabel.SetLocaleId("autoplay_option_label");
			});
			// The background's width at creation is stored as the open width, and
			// CloseAutoplayOptionsPanel later shrinks it.
			DefineSkinPart<RxUI3DElement>("autoplayOptionsPanelBackground", true, delegate (RxUI3DElement element)
			{
				m_autoplayOptionsPanelBg = element;
				m_autoplayOptionsWidth = m_autoplayOptionsPanelBg.width;
			});
			DefineSkinPart<RxUI3DElement>("autoplayGradient", true, delegate (RxUI3DElement element)
			{
				m_autoplayOptionsPanelHighlight = element;
			});
			// The three checkboxes start from the stored local settings. Their callbacks flip the
			// stored setting directly instead of reading the checkbox state.
			DefineSkinPart<RxCheckbox>("autoplayConsumablesButton", true, delegate (RxCheckbox element)
			{
				m_autoplayConsumablesButton = element;
				m_autoplayConsumablesButton.SetToggled(RxLocalSettings.GetBoolean("autoplayCollectConsumables"));
				m_autoplayConsumablesButton.SetLocaleId("autoplay_consumables_option_label");
				m_autoplayConsumablesButton.SetCallback(ToggleAutoplayConsumablesOption);
				m_autoplayConsumablesButton.includeInBounds = false;
			});
			DefineSkinPart<RxCheckbox>("autoplayEquipmentButton", true, delegate (RxCheckbox element)
			{
				m_autoplayEquipmentButton = element;
				m_autoplayEquipmentButton.SetToggled(RxLocalSettings.GetBoolean("autoplayCollectEquipment"));
				m_autoplayEquipmentButton.SetLocaleId("autoplay_equipment_option_label");
				m_autoplayEquipmentButton.SetCallback(ToggleAutoplayEquipmentOption);
				m_autoplayEquipmentButton.includeInBounds = false;
			});
			DefineSkinPart<RxCheckbox>("autoplayMaterialsButton", true, delegate (RxCheckbox element)
			{
				m_autoplayMaterialsButton = element;
				m_autoplayMaterialsButton.SetToggled(RxLocalSettings.GetBoolean("autoplayCollectMaterials"));
				m_autoplayMaterialsButton.SetLocaleId("autoplay_materials_option_label");
				m_autoplayMaterialsButton.SetCallback(ToggleAutoplayMaterialsOption);
				m_autoplayMaterialsButton.includeInBounds = false;
			});
			DefineSkinPart<RxButton>("googlePlayAchievementsButton", true, delegate (RxButton element)
			{
				m_googlePlayAchievementsButton = element;
				m_googlePlayAchievementsButton.visible = false;
				m_googlePlayAchievementsButton.visible = true;
				// The click goes straight to the achievements screen of the Google Play services.
				m_googlePlayAchievementsButton.SetCallback(GooglePlayServices.instance.OpenAchievements);
			});
			// The promotional button's visibility is taken once, from the dialog manager, when the
			// part is created.
			DefineSkinPart<RxHudCashBundleButton>("cashBundleButton", true, delegate (RxHudCashBundleButton element)
			{
				m_promotionalCashBundleButton = element;
				m_promotionalCashBundleButton.SetAutoLayoutLabel(autoLayout: false);
				m_promotionalCashBundleButton.visible = Rx3DDialogManager.instance.ShouldShowCashBundlePromotionButton();
				m_promotionalCashBundleButton.SetCallback(OnPromotionalCashBundleButtonClicked);
			});
		}

		/// <summary>
		/// This also receives parts that RegisterSkinParts never declares. The listed button names
		/// are passed to the button controller.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "friendsButton" || name == "chatButton" || name == "inboxButton" || name == "guildButton" || name == "leaderboardButton" || name == "dailyLoginButton" || name == "dailyAchievementsButton" || name == "achievementsButton" || name == "optionsButton" || name == "notificationButton")
			{
				m_hudButtonController.OnButtonAdded(name, element);
			}
			if (name == "networkPod")
			{
				// The part is cast with as, so a networkPod of another type leaves the field null
				// and it is skipped in layout.
				m_networkStatusDisplay = (element as RxNetworkStatusDisplay);
			}
		}

		/// <summary>
		/// Returns true if the enableHudToasters launch flag is set. Otherwise it returns true if
		/// the player is in any A/B test group listed in hudToasterTestGroups, for example groups
		/// ["a","b"] with the player in "b". Both skin-part registration and OnChildrenCreated call
		/// it.
		/// </summary>
		private bool IsHudToastersEnabled()
		{
			if (RxLaunchParameters.GetBoolean("enableHudToasters"))
			{
				return true;
			}
			Array testGroups = RxLaunchParameters.GetArray("hudToasterTestGroups");
			if (testGroups != null)
			{
				string value = default(string);
				foreach (object item in testGroups)
				{
					value = Convert.ToString(item);
					if (RxABTestManager.instance.IsInTestGroup(value))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Finishes setup after every skin part exists; the success flag reports whether the
		/// children were built. The order matters: the fallback icon box is created before it is
		/// handed to the controller, and the debug pod is positioned before any tester button is
		/// placed relative to it.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// Toasters are off but the skin had no hudIcons part, so a notification box is
				// built from the globals skin instead.
				if (m_hudIcons == null && !IsHudToastersEnabled())
				{
					m_hudIcons = new RxHudIconNotificationBox("globals", "reminders/iconNotifications");
					m_hudIcons.name = "hudIcons";
				}
				m_hudButtonController.SetHudIconComponent(m_hudIcons);
				m_hudButtonController.SetHudToasterContainer(m_hudToasterContainer);
				RxSpecialEventsManager.instance.addEventListener("scheduleUpdate", OnSpecialEventScheduleUpdate);
				// If the local hero already exists, the HUD binds to it now. Otherwise
				// OnHeroInitialized binds it when the hero initializes.
				RxHeroLocal rxHeroLocal = RxHeroLocal.FindPlayer();
				if (rxHeroLocal != null)
				{
					InitializeHudWithHero(rxHeroLocal);
				}
				CreateGuildNotifications();
				Rx3DDialogManager.instance.addEventListener("dialogShow", OnShowDialog, false, 0, true);
				RxBattlePetsManager.instance.addEventListener("raidStateReceived", OnPetRaidStateReceived);
				// On mobile the action bar and toaster container are taken out of the HUD and put
				// on stage layers 5 and 6.
				if (RxTarget.IsMobile())
				{
					if (m_actionBar != null)
					{
						m_actionBar.parent.removeChild(m_actionBar);
						RxUI3DStage.instance.AddElementToLayer(m_actionBar, 5);
						// Out of the HUD its resize no longer reaches the HUD's bounds: the HUD lays out again on it, as on the buff panel's.
						m_actionBar.addEventListener("resize", OnBuffPanelResized, false, 0, true);
					}
					if (m_hudToasterContainer != null)
					{
						m_hudToasterContainer.parent.removeChild(m_hudToasterContainer);
						RxUI3DStage.instance.AddElementToLayer(m_hudToasterContainer, 6);
					}
				}
				UpdateMobileDebugUI();
				if (m_debugPod != null)
				{
					// The debug pod is also put on stage layer 1, while its position is still
					// computed by this HUD's layout.
					RxUI3DStage.instance.AddElementToLayer(m_debugPod, 1);
				}
				// All six bars are created before the SetMode loop, which touches every index.
				m_healthBars = new Vector<RxProgressBar>(NUM_HEALTH_BARS, true);
				m_healthBars[0] = new RxProgressBar("globals", "healthbars/npcBar");
				m_healthBars[1] = new RxProgressBar("globals", "healthbars/barrelBar");
				m_healthBars[3] = new RxProgressBar("globals", "healthbars/bossBar");
				m_healthBars[4] = new RxProgressBar("globals", "healthbars/bossBarLg");
				m_healthBars[2] = new RxProgressBar("globals", "healthbars/enemyBar");
				m_healthBars[5] = new RxProgressBar("globals", "healthbars/championBar");
				for (int i = 0; i < NUM_HEALTH_BARS; i++)
				{
					m_healthBars[i].SetMode(RxProgressBar.BAR_MODE_CLIP);
				}
				// Forces the autoplay panel into its closed position and fades with no animation,
				// so the first frame matches m_autoplayOptionsPanelOpen being false.
				CloseAutoplayOptionsPanel(animate: false);
				// Tester-only path: adds a Flash Sale button 120 px above the debug pod and lays
				// out the cash bundle debug buttons. The offer id falls back to
				// "new_player_flash_sale" when flashSaleTestId is missing.
				if (RxLaunchParameters.GetBoolean("flashSaleTester"))
				{
					string flashSaleId = RxLaunchParameters.GetString("flashSaleTestId");
					if (flashSaleId == null)
					{
						flashSaleId = "new_player_flash_sale";
					}
					RxButton rxButton = new RxButton("3d_hud", "misc/(button)debugButton", true);
					rxButton.SetLabel("Flash Sale");
					rxButton.x = m_debugPod.x;
					rxButton.y = m_debugPod.y - 120;
					rxButton.SetCallback(delegate ()
					{
						// The offer is looked up on each click, so the button does nothing if the
						// timed dialogs manager has no offer with that id.
						RxInAppPurchasingOffer iAPOffer = Rx3DDialogManager.instance.GetTimedDialogsManager().GetIAPOffer(flashSaleId);
						if (iAPOffer != null)
						{
							Rx3DDialogManager.instance.ShowFlashSaleDialog(iAPOffer);
						}
					});
					addChild(rxButton);
					RefreshCashBundleDebugButtons();
				}
				RefreshPetHubSpecificElements();
			}
			else
			{
				// When child creation fails, a UI panel load error is reported and none of the
				// setup above runs.
				RxClientError.OnUIPanelLoadError(true, "uiCreationFailed_hud");
			}
		}

		private void OnBuyGemsButtonClicked()
		{
			RxPurchaseManager3D.ShowBuyPlatinumDialog();
		}

		private void OnLeftDrawerOpen(RxUIEvent @event)
		{
			OnDrawerOpen();
		}

		private void OnRightDrawerOpen(RxUIEvent @event)
		{
			OnDrawerOpen();
		}

		/// <summary>
		/// Both drawers share this handler. Opening either one hides the game panels at once,
		/// without animation.
		/// </summary>
		private void OnDrawerOpen()
		{
			Rx3DDialogManager.instance.HideGamePanels(animate: false);
		}

		/// <summary>
		/// The index goes into the callback's arguments, so OnMissionIconClicked receives the slot
		/// number. The initial visibility is then computed from the mission manager.
		/// </summary>
		private void AddMissionIcon(RxMissionIcon missionIcon, int index)
		{
			m_missionIcons[index] = missionIcon;
			missionIcon.SetMissionIndex(index, true);
			missionIcon.SetCallback(OnMissionIconClicked, new int[1] { index });
			UpdateVisiblityOfMissionIcon(index);
		}

		/// <summary>
		/// Runs for every hero that raises the global RxInitialized event. The local hero binds the
		/// currency displays and buff listeners, which OnChangingMap removes again. Other heroes
		/// become clickable only in PvM mode.
		/// </summary>
		private void OnHeroInitialized(Event e)
		{
			RxHeroEvent rxHeroEvent = e as RxHeroEvent;
			RxHero hero = rxHeroEvent.hero;
			if (hero != null)
			{
				if (hero.IsLocalHero())
				{
					InitializeHudWithHero(hero);
					hero.addEventListener("RxBuffAdded", OnBuffAddedOrRemoved);
					hero.addEventListener("RxBuffRemoved", OnBuffAddedOrRemoved);
				}
				else if (RxPartyManager.instance.GetPvPMode() == EnumPvPMode.PVM_PvM)
				{
					hero.AddMouseInteractCallback(new RxCallback(OnHeroClicked, hero));
				}
			}
		}

		/// <summary>
		/// The hero inspector opens only on the map named b01mhub. Clicks elsewhere, or with no
		/// hero in the callback data, are ignored.
		/// </summary>
		private void OnHeroClicked(RxCallback callback)
		{
			RxHero rxHero = callback.m_data as RxHero;
			if (rxHero != null && RxMaster.GetMapName() == "b01mhub")
			{
				Rx3DDialogManager.instance.ShowHeroInspector(rxHero);
			}
		}

		/// <summary>
		/// Binds each existing currency display to the hero. The four resource displays also take
		/// their limit from the building manager.
		/// </summary>
		private void InitializeHudWithHero(RxHero hero)
		{
			if (hero != null)
			{
				if (m_goldCurrencyDisplay != null)
				{
					m_goldCurrencyDisplay.SetHero(hero);
				}
				if (m_gemCurrencyDisplay != null)
				{
					m_gemCurrencyDisplay.SetHero(hero);
				}
				if (m_eventCurrencyDisplay != null)
				{
					m_eventCurrencyDisplay.SetHero(hero);
				}
				if (m_dragonResourceCurrencyDisplay != null)
				{
					m_dragonResourceCurrencyDisplay.SetHero(hero);
					m_dragonResourceCurrencyDisplay.SetCustomItemLimitFunction(RxBuildingManager.instance.GetResourceLimit);
				}
				if (m_buildingResourceACurrencyDisplay != null)
				{
					m_buildingResourceACurrencyDisplay.SetHero(hero);
					m_buildingResourceACurrencyDisplay.SetCustomItemLimitFunction(RxBuildingManager.instance.GetResourceLimit);
				}
				if (m_buildingResourceBCurrencyDisplay != null)
				{
					m_buildingResourceBCurrencyDisplay.SetHero(hero);
					m_buildingResourceBCurrencyDisplay.SetCustomItemLimitFunction(RxBuildingManager.instance.GetResourceLimit);
				}
				if (m_buildingResourceCCurrencyDisplay != null)
				{
					m_buildingResourceCCurrencyDisplay.SetHero(hero);
					m_buildingResourceCCurrencyDisplay.SetCustomItemLimitFunction(RxBuildingManager.instance.GetResourceLimit);
				}
			}
		}

		private void OnDebugButtonClicked()
		{
			Rx3DDialogManager.instance.ShowDebugPanel();
		}

		/// <summary>
		/// Toggles the command console and resets the profiler state to PROFILE_NONE.
		/// </summary>
		private void OnConsoleButtonClicked()
		{
			RxGameCommandConsole.instance.Toggle();
			RxProfilerState.instance.SetState(RxProfilerState.PROFILE_NONE, null);
		}

		/// <summary>
		/// When toggled on, the tracker is shown with NaN as its auto-hide duration. When toggled
		/// off, it gets a 3-second auto-hide and is hidden with animation.
		/// </summary>
		private void OnQuestTrackerToggleClicked()
		{
			if (m_questTrackerButton.IsToggled())
			{
				m_questTracker.SetAutoHideDuration(double.NaN);
				m_questTracker.Show(animate: true);
			}
			else
			{
				m_questTracker.SetAutoHideDuration(3.0);
				m_questTracker.Hide(animate: true);
			}
		}

		protected virtual void OnMissionIconClicked(int index)
		{
			Rx3DDialogManager.instance.ShowMissionUIForSlot(index);
		}

		/// <summary>
		/// Shows the display only when at least one active event currency exists and the mission
		/// main_090_beat_b01m03b is complete. Only the first active currency is used.
		/// </summary>
		private void InitializeEventCurrencyDisplay()
		{
			if (m_eventCurrencyDisplay != null)
			{
				Vector<string> activeCurrencies = RxSpecialEventsManager.instance.GetActiveCurrencies();
				if (activeCurrencies != null && activeCurrencies.length > 0 && RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b"))
				{
					m_eventCurrencyDisplay.SetHero(RxHeroLocal.FindPlayer());
					// These two event currency ids are shown as the special_event_currency_reward
					// item and cannot be purchased. Any other id is shown under its own name and
					// can be purchased.
					if (activeCurrencies[0] == "special_event_currency_entry" || activeCurrencies[0] == "special_event_currency_ice4")
					{
						m_eventCurrencyDisplay.SetCurrencyItemName("special_event_currency_reward");
						m_eventCurrencyDisplay.SetCanPurchase(false);
					}
					else
					{
						m_eventCurrencyDisplay.SetCurrencyItemName(activeCurrencies[0]);
						m_eventCurrencyDisplay.SetCanPurchase(true);
					}
					m_eventCurrencyDisplay.visible = true;
				}
				else
				{
					// The hero is detached as well as hidden, so a hidden display no longer tracks
					// an amount.
					m_eventCurrencyDisplay.SetHero(null);
					m_eventCurrencyDisplay.visible = false;
				}
			}
		}

		/// <summary>
		/// Reruns the event currency check, then shows the gem-sale banner while a gemSaleEvent is
		/// scheduled and the player is not in a pet raid.
		/// </summary>
		protected virtual void OnSpecialEventScheduleUpdate(Event @event)
		{
			InitializeEventCurrencyDisplay();
			if (m_buyGemsBanner != null)
			{
				RxSpecialEvent_EventScheduleData eventDataForTag = RxSpecialEventsManager.instance.GetEventDataForTag("gemSaleEvent");
				m_buyGemsBanner.visible = (eventDataForTag != null && !RxMaster.IsInPetRaid());
				if (m_buyGemsBannerText != null && eventDataForTag != null)
				{
					// The tag value is treated as a fraction, so 0.25 passes 25 to the
					// label_percent_off text.
					double eventTagValueNumber = RxSpecialEventsManager.instance.GetEventTagValueNumber(eventDataForTag.eventId);
					m_buyGemsBannerText.SetLocaleId("label_percent_off", new double[1]
					{
						eventTagValueNumber * 100.0
					});
				}
			}
		}

		/// <summary>
		/// Bounty state is checked only on the icon box, but the toasters are refreshed in every
		/// case.
		/// </summary>
		public virtual void OnMissionScheduleUpdate(RxMissionEvent @event = null)
		{
			if (m_hudIcons != null)
			{
				m_hudIcons.CheckBountyState();
			}
			m_hudButtonController.RefreshHudToasters();
		}

		/// <summary>
		/// Escrow changes follow the same split: the icon box if present, then the toasters.
		/// </summary>
		public virtual void OnEscrowStatusUpdated(uint escrowType)
		{
			if (m_hudIcons != null)
			{
				m_hudIcons.OnEscrowStatusUpdated(escrowType);
			}
			m_hudButtonController.RefreshHudToasters();
		}

		/// <summary>
		/// Places the tracker 30 px below the toggle button's y. Without the button it uses a
		/// quarter of the stage height, but never less than 55: a 600 px stage gives 150, and a 200
		/// px stage gives 55.
		/// </summary>
		public virtual double GetQuestTrackerYPosition()
		{
			if (m_questTrackerButton != null)
			{
				return m_questTrackerButton.y + 30.0;
			}
			return Math.max(RxUI3DStage.instance.height * 0.25, 55.0);
		}

		protected virtual void OnDebugPodResized(Event @event)
		{
			InvalidateDisplayState();
		}

		/// <summary>
		/// The single layout pass, run from UpdateDisplayState, UpdateBounds and stage resizes. The
		/// currency strip is laid out first because the right-hand stack below starts from the
		/// event display's bottom.
		/// </summary>
		private void LayoutChildren()
		{
			LayoutCurrencyDisplays();
			double stackGap = 15.0;
			// The stack starts 15 px under the event display, whether or not it is visible. For
			// example, a bottom of 40 gives 55, and a visible achievements button 50 px tall then
			// moves the stack to 111.
			double stackY = (m_eventCurrencyDisplay == null) ? TOP_MARGIN : (m_eventCurrencyDisplay.bottom + stackGap);
			if (RxTarget.IsWeb())
			{
				RxButton dailyLoginButton = m_hudButtonController.GetDailyLoginButton();
				if (dailyLoginButton != null && dailyLoginButton.visible)
				{
					dailyLoginButton.x = width - dailyLoginButton.width - RIGHT_MARGIN - 9.0;
					dailyLoginButton.y = stackY;
					stackY += dailyLoginButton.height + 6.0;
				}
			}
			RxButton dailyAchievementsButton = m_hudButtonController.GetDailyAchievementsButton();
			if (dailyAchievementsButton != null && dailyAchievementsButton.visible)
			{
				dailyAchievementsButton.x = width - dailyAchievementsButton.width - RIGHT_MARGIN - 9.0;
				dailyAchievementsButton.y = stackY;
				stackY += dailyAchievementsButton.height + 6.0;
			}
			if (m_missionIconContainer != null)
			{
				// Mission icons and the quest tracker button share the same y at the bottom of the
				// stack. The icons are placed 90 px plus the margin from the right edge.
				m_missionIconContainer.x = width - 90.0 - RIGHT_MARGIN;
				m_missionIconContainer.y = stackY;
			}
			if (m_questTrackerButton != null)
			{
				m_questTrackerButton.x = width - m_questTrackerButton.width - 5.0;
				m_questTrackerButton.y = stackY;
			}
			// The action bar is centered and bottom-aligned. The timers and the arena pod are
			// positioned only when the action bar exists.
			if (m_actionBar != null)
			{
				m_actionBar.x = (width - m_actionBar.width) * 0.5;
				m_actionBar.y = height - m_actionBar.height;
				if (m_arenaScorePod != null)
				{
					// The arena pod's x is the HUD's horizontal center, not offset by the pod's
					// width. Its y sits 15 px plus half its height above the action bar.
					m_arenaScorePod.x = width / 2;
					m_arenaScorePod.y = m_actionBar.y - m_arenaScorePod.height / 2.0 - 15.0;
				}
				if (m_petRaidTimer != null)
				{
					m_petRaidTimer.x = (width - m_petRaidTimer.width) / 2;
					m_petRaidTimer.y = 15.0;
				}
				if (m_pvpTimer != null)
				{
					m_pvpTimer.x = (width - m_pvpTimer.width) / 2;
					m_pvpTimer.y = 15.0;
				}
			}
			if (m_actionBar != null)
			{
				if (m_autoplayButton != null)
				{
					m_autoplayButton.x = width - m_autoplayButton.width - RIGHT_MARGIN;
					m_autoplayButton.y = m_actionBar.y - m_autoplayButton.height - AUTOPLAY_Y_OFFSET;
				}
				if (RxTarget.IsWeb() && m_promotionalCashBundleButton != null)
				{
					m_promotionalCashBundleButton.x = m_actionBar.x + m_actionBar.width - m_promotionalCashBundleButton.width - CASHBUNDLE_OFFSET;
					m_promotionalCashBundleButton.y = m_actionBar.y - m_promotionalCashBundleButton.height + CASHBUNDLE_OFFSET;
				}
			}
			// Open: the panel's right edge reaches the center of the autoplay button. Closed: the
			// panel starts at the button's x. The options button always sits just left of the
			// panel. With the button at x 900, 80 px wide, and a 200 px open width, the panel sits
			// at 740 when open and 900 when closed.
			if (m_autoplayOptionsPanel != null && m_autoplayButton != null && m_autoplayOptionsButton != null)
			{
				if (m_autoplayOptionsPanelOpen)
				{
					m_autoplayOptionsPanel.x = m_autoplayButton.x + m_autoplayButton.width / 2.0 - m_autoplayOptionsWidth;
					m_autoplayOptionsPanel.y = m_autoplayButton.y + (m_autoplayButton.height - m_autoplayOptionsPanel.height) / 2.0;
					m_autoplayOptionsButton.x = m_autoplayOptionsPanel.x - m_autoplayOptionsButton.width;
					m_autoplayOptionsButton.y = m_autoplayOptionsPanel.y;
				}
				else
				{
					m_autoplayOptionsPanel.x = m_autoplayButton.x;
					m_autoplayOptionsPanel.y = m_autoplayButton.y + (m_autoplayButton.height - m_autoplayOptionsPanel.height) / 2.0;
					m_autoplayOptionsButton.x = m_autoplayOptionsPanel.x - m_autoplayOptionsButton.width;
					m_autoplayOptionsButton.y = m_autoplayOptionsPanel.y;
				}
			}
			// The debug pod is placed 40 px from the right edge. If that x lies more than 20 px
			// right of the action bar's right edge minus 20, the pod drops to the bottom;
			// otherwise it sits 80 px above the action bar.
			if (m_debugPod != null)
			{
				m_debugPod.x = width - m_debugPod.width - 40.0;
				if (m_actionBar != null)
				{
					if (m_debugPod.x > m_actionBar.right - 20.0)
					{
						m_debugPod.y = height - m_debugPod.height;
					}
					else
					{
						m_debugPod.y = m_actionBar.y - m_debugPod.height - 80.0;
					}
				}
			}
			if (m_leftDrawer != null)
			{
				m_leftDrawer.x = 0.0;
			}
			// The right drawer is anchored at the HUD's right edge and opens by sliding left.
			if (m_rightDrawer != null)
			{
				m_rightDrawer.x = width;
			}
			PositionBuffPanel();
			PositionTargetHealthBar();
			// Baseline for the notifications: the action bar's top, or the HUD height when there
			// is no action bar. For example, a bar at 620 puts the icon box at 545.
			int y = (int)((m_actionBar == null) ? height : m_actionBar.y);
			if (m_hudIcons != null)
			{
				m_hudIcons.x = (int)((width - m_hudIcons.width) * 0.5) + 10;
				m_hudIcons.y = y - 75;
			}
			if (m_hudToasterContainer != null)
			{
				// Centered with a 7 px nudge. The minimized state picks which of the two
				// constructor-resolved offsets is added to the baseline.
				m_hudToasterContainer.x = (int)((width - m_hudToasterContainer.width) * 0.5) + 7;
				m_hudToasterContainer.y = y + (m_hudToasterContainer.IsMinimized() ? m_hudToasterContainerOffsetYMinimized : m_hudToasterContainerOffsetY);
			}
			// The pet-hub group is pinned to the bottom-right corner, inset by the
			// launch-parameter borders.
			if (m_battlePetHubButtons != null)
			{
				m_battlePetHubButtons.x = width - m_battlePetHubButtons.width - m_battlePetHubButtonsBorderRight;
				m_battlePetHubButtons.y = height - m_battlePetHubButtons.height - m_battlePetHubButtonsBorderBottom;
			}
			PositionFullScreenTooltip();
		}

		/// <summary>
		/// Packs the top-right strip from right to left. stripLeft is the running left edge, and each
		/// placed element becomes the new edge for the next. The order is: notifications and
		/// options buttons (mobile), settings bar, buy-gems button, gems, gold, event currency, the
		/// Google Play button, and the network status. The pet hub resource displays form a
		/// separate column at the stage's right edge, stacked downward from the bottom of the gem
		/// display.
		/// </summary>
		private void LayoutCurrencyDisplays()
		{
			// Nothing is laid out until the children exist and both the gold and gem displays are
			// present.
			if (!m_childrenCreated || m_goldCurrencyDisplay == null || m_gemCurrencyDisplay == null)
			{
				return;
			}
			// The strip starts from the stage's width, not the HUD's. With a 1000 px stage and a 5
			// px margin, a 200 px settings bar lands at 795 and a 60 px buy-gems button at 735.
			double stripLeft = stage.width - RIGHT_MARGIN;
			if (RxTarget.IsMobile() && m_hudButtonController != null)
			{
				RxButton notificationsButton = m_hudButtonController.GetNotificationsButton();
				if (notificationsButton != null)
				{
					notificationsButton.x = stripLeft - m_hudButtonController.GetNotificationsButton().width;
					notificationsButton.y = TOP_MARGIN;
					stripLeft = notificationsButton.x;
				}
				RxButton optionsButton = m_hudButtonController.GetOptionsButton();
				if (optionsButton != null)
				{
					optionsButton.x = stripLeft - m_hudButtonController.GetOptionsButton().width;
					optionsButton.y = TOP_MARGIN;
					stripLeft = optionsButton.x;
				}
			}
			if (m_settingsBar != null)
			{
				m_settingsBar.x = stripLeft - m_settingsBar.width;
				stripLeft = m_settingsBar.x;
				m_settingsBar.y = TOP_MARGIN;
			}
			if (m_buyGemsButton != null)
			{
				m_buyGemsButton.x = stripLeft - m_buyGemsButton.width;
				if (m_buyGemsBanner != null)
				{
					// The banner sits 6 px right of and 2 px below the buy-gems button, so it
					// moves with that button.
					m_buyGemsBanner.x = m_buyGemsButton.x + 6.0;
					m_buyGemsBanner.y = m_buyGemsButton.y + 2.0;
				}
				stripLeft = m_buyGemsButton.x;
			}
			double columnRight = stage.width - RIGHT_MARGIN;
			double columnY = stage.height + TOP_MARGIN;
			if (m_gemCurrencyDisplay != null)
			{
				m_gemCurrencyDisplay.x = stripLeft - m_gemCurrencyDisplay.width;
				stripLeft = m_gemCurrencyDisplay.x;
				// The resource column begins where the gem display ends vertically, using the gem
				// display's y from the skin, which this method does not set.
				columnY = m_gemCurrencyDisplay.y + m_gemCurrencyDisplay.height;
			}
			if (m_dragonResourceCurrencyDisplay != null)
			{
				m_dragonResourceCurrencyDisplay.x = columnRight - m_dragonResourceCurrencyDisplay.width;
				m_dragonResourceCurrencyDisplay.y = columnY;
				columnY += m_dragonResourceCurrencyDisplay.height;
			}
			if (m_buildingResourceACurrencyDisplay != null)
			{
				m_buildingResourceACurrencyDisplay.x = columnRight - m_buildingResourceACurrencyDisplay.width;
				m_buildingResourceACurrencyDisplay.y = columnY;
				columnY += m_buildingResourceACurrencyDisplay.height;
			}
			if (m_buildingResourceBCurrencyDisplay != null)
			{
				m_buildingResourceBCurrencyDisplay.x = columnRight - m_buildingResourceBCurrencyDisplay.width;
				m_buildingResourceBCurrencyDisplay.y = columnY;
				columnY += m_buildingResourceBCurrencyDisplay.height;
			}
			if (m_buildingResourceCCurrencyDisplay != null)
			{
				m_buildingResourceCCurrencyDisplay.x = columnRight - m_buildingResourceCCurrencyDisplay.width;
				m_buildingResourceCCurrencyDisplay.y = columnY;
				columnY += m_buildingResourceCCurrencyDisplay.height;
			}
			if (m_goldCurrencyDisplay != null)
			{
				m_goldCurrencyDisplay.x = stripLeft - m_goldCurrencyDisplay.width;
				stripLeft = m_goldCurrencyDisplay.x;
			}
			if (m_eventCurrencyDisplay != null)
			{
				// On stages 900 px wide or narrower, a visible event display drops below the gold
				// display, right-aligned to it, and does not take space in the strip. A hidden
				// display is still positioned in the strip but does not move stripLeft.
				if (stage.width > 900.0 || !m_eventCurrencyDisplay.visible)
				{
					m_eventCurrencyDisplay.x = stripLeft - m_eventCurrencyDisplay.width;
					m_eventCurrencyDisplay.y = TOP_MARGIN;
				}
				else if (m_goldCurrencyDisplay != null)
				{
					m_eventCurrencyDisplay.x = m_goldCurrencyDisplay.right - m_eventCurrencyDisplay.width;
					m_eventCurrencyDisplay.y = m_goldCurrencyDisplay.bottom;
				}
				if (m_eventCurrencyDisplay.visible)
				{
					stripLeft = m_eventCurrencyDisplay.x;
				}
			}
			if (m_googlePlayAchievementsButton != null)
			{
				// The button is always positioned, but it moves stripLeft only while visible, so a
				// hidden button leaves no gap.
				m_googlePlayAchievementsButton.x = stripLeft - m_googlePlayAchievementsButton.width;
				if (m_googlePlayAchievementsButton.visible)
				{
					stripLeft = m_googlePlayAchievementsButton.x;
				}
			}
			if (m_networkStatusDisplay != null)
			{
				// The network status is placed last and does not move stripLeft.
				m_networkStatusDisplay.x = stripLeft - m_networkStatusDisplay.width;
				m_networkStatusDisplay.y = TOP_MARGIN;
			}
		}

		/// <summary>
		/// The debug button needs a mobile target, server permission and the mobileDebugUi local
		/// setting. The console button also needs command-console permission.
		/// </summary>
		public virtual void UpdateMobileDebugUI()
		{
			bool debugAllowed = RxTarget.IsMobile() && RxTransactionServer.instance.AllowDebugPanelDisplay() && RxLocalSettings.GetBoolean("mobileDebugUi");
			if (m_debugButton != null)
			{
				m_debugButton.visible = debugAllowed;
			}
			if (!RxTransactionServer.instance.AllowCommandConsoleDisplay())
			{
				debugAllowed = false;
			}
			if (m_consoleButton != null)
			{
				m_consoleButton.visible = debugAllowed;
			}
			// debugAllowed is false here, so the console is hidden. Nothing forces it visible when it is
			// allowed.
			if (!debugAllowed)
			{
				RxGameCommandConsole.instance.SetVisible(debugAllowed);
			}
		}

		/// <summary>
		/// Returns the right drawer's child index, or -1 when there is no right drawer.
		/// </summary>
		public virtual int GetChildIndexForServerStatusMessage()
		{
			if (m_rightDrawer == null)
			{
				return -1;
			}
			return getChildIndex(m_rightDrawer);
		}

		/// <summary>
		/// Returns the left drawer's child index in the same way, with -1 when it is absent.
		/// </summary>
		public virtual int GetChildIndexForChatWindow()
		{
			if (m_leftDrawer == null)
			{
				return -1;
			}
			return getChildIndex(m_leftDrawer);
		}

		public virtual RxActionBar GetActionBar()
		{
			return m_actionBar;
		}

		public virtual RxFindPartyPod GetFindPartyPod()
		{
			return m_findPartyPod;
		}

		/// <summary>
		/// Returns null when there is no action bar. OnHeroDeath and UpdateUIWithHero both depend
		/// on this null to skip the summon button.
		/// </summary>
		public virtual RxButton GetBattlePetSummonButton()
		{
			if (m_actionBar != null)
			{
				return m_actionBar.GetBattlePetSummonButton();
			}
			return null;
		}

		/// <summary>
		/// Clears per-map state before the next map loads: the tracker is reset, the arena pod
		/// hidden, the raid data listener removed and the selected ability cleared with -1.
		/// OnMapLoaded adds the raid listener back on raid maps.
		/// </summary>
		private void OnChangingMap(RxGameEvent @event)
		{
			if (m_questTracker != null)
			{
				m_questTracker.Reset();
			}
			if (m_arenaScorePod != null)
			{
				m_arenaScorePod.visible = false;
			}
			RxBattlePetsManager.instance.removeEventListener("raidMatchDataReceived", OnPetRaidDataReceived);
			if (m_petRaidTimer != null)
			{
				m_petRaidTimer.visible = false;
			}
			if (m_actionBar != null)
			{
				m_actionBar.SetSelectedAbilityIndex(-1);
			}
			RxHeroLocal rxHeroLocal = RxHeroLocal.FindPlayer();
			if (rxHeroLocal != null)
			{
				// The buff listeners come off the local hero here, and OnHeroInitialized adds them
				// back when the hero initializes on the new map.
				rxHeroLocal.removeEventListener("RxBuffAdded", OnBuffAddedOrRemoved);
				rxHeroLocal.removeEventListener("RxBuffRemoved", OnBuffAddedOrRemoved);
			}
		}

		/// <summary>
		/// Recomputes visibility for the newly loaded map. It is ignored until the children exist.
		/// </summary>
		private void OnMapLoaded(Event e)
		{
			if (!m_childrenCreated)
			{
				return;
			}
			string mapName = RxMaster.GetMapName();
			// On the map named b01m001, the drawers, party pod, HUD buttons and both portrait
			// containers stay hidden.
			bool isFirstMap = mapName == "b01m001";
			UpdateDrawerVisibility();
			HideHudToasters(hide: false);
			UpdateHudNotificationVisiblity(reset: true);
			CloseDrawers(animate: false);
			if (m_arenaScorePod != null)
			{
				// The arena pod is only turned on here. OnChangingMap and OnLevelComplete hide it.
				bool isArenaMap = RxProgressionManager.IsArenaMap(mapName);
				if (isArenaMap)
				{
					m_arenaScorePod.visible = true;
				}
			}
			if (RxProgressionManager.IsMapAPetRaidMap(mapName))
			{
				RxBattlePetsManager.instance.addEventListener("raidMatchDataReceived", OnPetRaidDataReceived);
				if (m_petRaidTimer != null)
				{
					m_petRaidTimer.visible = true;
				}
			}
			// Outside PvP maps, the PvP timer is hidden and the gold and gem displays are restored
			// through OnEnterOrExitPVPMatch.
			if (!RxProgressionManager.IsPVPMap(mapName) && m_pvpTimer != null)
			{
				m_pvpTimer.visible = false;
				OnEnterOrExitPVPMatch(isInPVPMatch: false);
			}
			if (m_findPartyPod != null)
			{
				m_findPartyPod.visible = !isFirstMap;
				m_findPartyPod.Refresh(true);
			}
			if (m_hudButtons != null)
			{
				m_hudButtons.visible = !isFirstMap;
			}
			if (m_portraitContainer != null)
			{
				m_portraitContainer.visible = (!isFirstMap && RxPartyManager.instance.GetPvPMode() != EnumPvPMode.PVM_PVP);
				m_portraitContainer.UpdateLifeCount();
			}
			if (m_pvpPortraitContainer != null)
			{
				m_pvpPortraitContainer.visible = (!isFirstMap && RxPartyManager.instance.GetPvPMode() == EnumPvPMode.PVM_PVP);
				m_pvpPortraitContainer.UpdateLifeCount();
			}
			if (m_hudButtonController != null)
			{
				m_hudButtonController.RefreshAll();
			}
			if (m_missionIconContainer != null)
			{
				m_missionIconContainer.visible = RxMain.InHub();
			}
			// The tracker shows only outside the hub, on a real map (not "none"), and when the
			// levels table's showQuestTracker value for the map is above zero.
			bool showsQuestTracker = !RxMain.InHub() && "none" != mapName && RxGlobalAssets.s_levelsCSV.GetMappedInt("showQuestTracker", mapName) > 0;
			if (m_questTracker != null)
			{
				m_questTracker.visible = showsQuestTracker;
				m_questTracker.SetMapId(mapName);
			}
			if (m_questTrackerButton != null)
			{
				m_questTrackerButton.visible = showsQuestTracker;
			}
			ConsiderShowBuffPanel();
			// Both tutorial checks are suppressed at each map load. UpdateUIWithHero lifts them
			// only after the ratio rises above 0.9.
			m_disableEnergyTutorial = true;
			m_disableHealthTutorial = true;
			// The pet list and raid buttons are hidden on every load.
			// RefreshPetHubSpecificElements shows them again when a pet-hub or pet event arrives.
			if (m_battlePetListButton != null)
			{
				m_battlePetListButton.visible = false;
				RxBattlePetsManager.instance.removeEventListener("upgradeSkillResponse", OnUpgradeSkillResponseEvent);
			}
			if (m_battlePetRaidButton != null)
			{
				m_battlePetRaidButton.visible = false;
			}
			if (m_googlePlayAchievementsButton != null)
			{
				m_googlePlayAchievementsButton.visible = RxMain.InHub();
			}
		}

		private void OnPetRaidStateReceived(RxBattlePetsEvent @event)
		{
			RefreshPetHubSpecificElements();
		}

		/// <summary>
		/// Hides the raid timer unless a current match exists with a matchState of 3.
		/// </summary>
		private void OnPetRaidDataReceived(RxBattlePetsEvent @event)
		{
			RxPetRaiding_MatchData currentRaidMatch = RxBattlePetsManager.instance.GetCurrentRaidMatch();
			if (currentRaidMatch == null || currentRaidMatch.matchState != 3)
			{
				if (m_petRaidTimer != null)
				{
					m_petRaidTimer.visible = false;
				}
			}
		}

		public virtual void OnLoadingScreenHidden()
		{
			if (RxMaster.IsInHub() && m_hudIcons != null)
			{
				m_hudIcons.CheckEscrowSlots();
			}
		}

		/// <summary>
		/// Decides whether the buff panel should appear on the current map. With no map it logs the
		/// game state and store status and returns.
		/// </summary>
		private void ConsiderShowBuffPanel()
		{
			string mapName = RxMaster.GetMapName();
			if (mapName == "none")
			{
				RxLog.Error("show buff panel with no map", new
				{
					gameState = RxMaster.GetGameState(),
					isStoreUpdating = RxStore.instance.IsUpdating(),
					isStoreUpdatePending = RxStore.instance.IsStoreUpdatePending()
				});
				return;
			}
			RxDialog dialogByName = Rx3DDialogManager.instance.GetDialogByName("revive");
			RxDialog dialogByName2 = Rx3DDialogManager.instance.GetDialogByName("levelcompletedialog");
			// In the hub, on arena, pet raid or PvP maps, or while a revive or level-complete
			// dialog exists, only the reference is dropped; the panel itself is not closed here.
			if (RxMain.InHub() || RxProgressionManager.IsArenaMap(mapName) || RxProgressionManager.IsMapAPetRaidMap(mapName) || RxProgressionManager.IsPVPMap(mapName) || dialogByName != null || dialogByName2 != null)
			{
				m_buffPanel = null;
			}
			else if (RxLaunchParameters.GetBoolean("allowBuffPanel"))
			{
				// The unlock mission id comes from the vendors table's unlockMissionComplete entry
				// for queensBlessing. The unlockReturnBonus launch flag skips that check.
				string mappedString = RxGlobalAssets.s_vendorsCSV.GetMappedString("unlockMissionComplete", "queensBlessing");
				if (RxLaunchParameters.GetBoolean("unlockReturnBonus") || RxMissionManager.instance.IsMissionCompleted(mappedString))
				{
					bool showsBuffPanel = false;
					if (RxLaunchParameters.GetBoolean("allowBuffPanelReturnBonusUnavailable"))
					{
						showsBuffPanel = true;
					}
					// With a return bonus state of 2, the panel shows only if the speed-up cost is
					// zero or less. The allowBuffPanelReturnBonusUnavailable flag forces it to
					// show.
					if (!showsBuffPanel && RxReturnBonusManager.GetState() == 2)
					{
						int speedUpCost = RxReturnBonusManager.ComputeSpeedUpCost();
						if (0 >= speedUpCost)
						{
							showsBuffPanel = true;
						}
					}
					if (showsBuffPanel)
					{
						ShowBuffPanel();
					}
				}
			}
		}

		/// <summary>
		/// The dialog manager creates the panel. The HUD listens for its resizes to re-lay out, and
		/// for its removal to drop the reference. Invalidating the bounds leads to a layout pass
		/// that positions the panel.
		/// </summary>
		private void ShowBuffPanel()
		{
			m_buffPanel = Rx3DDialogManager.instance.ShowBuffPanel();
			m_buffPanel.addEventListener("resize", OnBuffPanelResized, false, 0, true);
			m_buffPanel.addEventListener("removedFromStage", OnBuffPanelRemovedFromStage, false, 0, true);
			InvalidateBounds();
		}

		protected virtual void OnBuffPanelResized(Event e)
		{
			InvalidateBounds();
		}

		/// <summary>
		/// Dropping the reference stops PositionBuffPanel and the buff forwarding from touching a
		/// panel that has left the stage.
		/// </summary>
		private void OnBuffPanelRemovedFromStage(Event e)
		{
			m_buffPanel = null;
		}

		/// <summary>
		/// Centers the panel with a floored x and rests its bottom on the action bar's top, or on
		/// the HUD's bottom without one.
		/// </summary>
		private void PositionBuffPanel()
		{
			if (m_buffPanel != null)
			{
				m_buffPanel.x = Math.floor((width - m_buffPanel.width) * 0.5);
				int y = (int)((m_actionBar == null) ? height : m_actionBar.y);
				m_buffPanel.y = y - m_buffPanel.height;
			}
		}

		/// <summary>
		/// Ignores buffs from sequence events, the two base regeneration buffs, and ids that
		/// RxString.BeginsWith matches against "guild*". The remaining adds and removes go to the
		/// buff panel.
		/// </summary>
		private void OnBuffAddedOrRemoved(Event e)
		{
			RxBuffEvent rxBuffEvent = e as RxBuffEvent;
			string buffGroupId = rxBuffEvent.buffGroupId;
			if (!rxBuffEvent.fromSequenceEvent && !(buffGroupId == "playerBaseRegen") && !(buffGroupId == "playerBaseEnergyRegen") && !RxString.BeginsWith(buffGroupId, "guild*"))
			{
				if (rxBuffEvent.type == "RxBuffAdded")
				{
					if (m_buffPanel != null)
					{
						m_buffPanel.OnBuffAdded(buffGroupId);
					}
				}
				else
				{
					// Any qualifying buff removal in the hub also shows the queued hub dialogs,
					// even when there is no buff panel.
					if (RxMain.InHub())
					{
						Rx3DDialogManager.instance.ShowQueuedHubDialogs();
					}
					if (m_buffPanel != null)
					{
						m_buffPanel.OnBuffRemoved(buffGroupId);
					}
				}
			}
		}

		public virtual void OnInventoryUpdateMessage(RxInventory_InventoryUpdateMessage msg)
		{
			// Forwards only messages with a non-negative player index and an inventory type below
			// 5, and only while a buff panel exists.
			if (msg != null && msg.playerIndex >= 0 && msg.inventoryType < 5 && m_buffPanel != null)
			{
				m_buffPanel.OnInventoryUpdateMessage(msg);
			}
		}

		/// <summary>
		/// Sets the toaster container's hidden flag, then lets UpdateHudNotificationVisiblity apply
		/// it. Without a toaster container it does nothing.
		/// </summary>
		public virtual void HideHudToasters(bool hide)
		{
			if (m_hudToasterContainer != null)
			{
				m_hudToasterContainer.SetHidden(hide);
				UpdateHudNotificationVisiblity(reset: false);
			}
		}

		public virtual void UpdateHudNotificationVisiblity(bool reset)
		{
			// Reminders unlock with the mission named by the showHudReminderIconsPrereq launch
			// parameter. Both the icon box and the toasters need the hub and that unlock.
			bool remindersUnlocked = RxMissionManager.instance.IsMissionCompleted(RxLaunchParameters.GetString("showHudReminderIconsPrereq"));
			ToggleHudIcons((RxMain.InHub() && remindersUnlocked) ? true : false);
			if (m_hudToasterContainer != null)
			{
				// A toaster container marked hidden stays invisible even in the hub with reminders
				// unlocked.
				m_hudToasterContainer.visible = (!m_hudToasterContainer.IsHidden() && (RxMain.InHub() && remindersUnlocked));
				if (reset)
				{
					m_hudToasterContainer.Reset();
				}
			}
		}

		public virtual void UpdateActionBarVisiblity()
		{
			if (m_actionBar != null)
			{
				// The action bar is hidden in the pet hub and on pet raid maps. The friend and
				// chat windows are re-laid out after every change.
				m_actionBar.visible = (!RxMaster.IsInPetHub() && !RxProgressionManager.IsInPetRaidMap());
				Rx3DDialogManager.instance.LayoutFriendAndChatWindow();
			}
		}

		private void ToggleHudIcons(bool value)
		{
			// Acts only with the autoHideHudIconsInMap launch flag: the icon box is put on stage
			// layer 0 or taken off it.
			if (m_hudIcons != null && RxLaunchParameters.GetBoolean("autoHideHudIconsInMap"))
			{
				if (value)
				{
					RxUI3DStage.instance.AddElementToLayer(m_hudIcons, 0);
				}
				else
				{
					RxUI3DStage.instance.RemoveElementFromLayer(m_hudIcons);
				}
			}
		}

		private void UpdateDrawerVisibility()
		{
			// Hides both drawers on the map named b01m001 and shows them on any other map.
			bool showsDrawers = RxMaster.GetMapName() != "b01m001";
			if (m_leftDrawer != null)
			{
				m_leftDrawer.visible = showsDrawers;
			}
			if (m_rightDrawer != null)
			{
				m_rightDrawer.visible = showsDrawers;
			}
		}

		public virtual void CloseDrawers(bool animate)
		{
			if (m_leftDrawer != null)
			{
				m_leftDrawer.Hide(animate);
			}
			if (m_rightDrawer != null)
			{
				m_rightDrawer.Hide(animate);
			}
		}

		public virtual void CloseLeftDrawer(bool animate)
		{
			if (m_leftDrawer != null)
			{
				m_leftDrawer.Hide(animate);
			}
		}

		public virtual void CloseRightDrawer(bool animate)
		{
			if (m_rightDrawer != null)
			{
				m_rightDrawer.Hide(animate);
			}
		}

		/// <summary>
		/// Events without a mission id are ignored. The slot state and task count are read from the
		/// mission manager rather than the event.
		/// </summary>
		protected virtual void OnMissionStateUpdated(RxMissionEvent @event)
		{
			if (@event.missionId == null || @event.missionId == string.Empty)
			{
				return;
			}
			int slotState = (int)RxMissionManager.instance.GetSlotState(@event.slotIndex);
			int taskCount = RxMissionManager.instance.GetMissionTaskCount(@event.slotIndex);
			if (m_hudButtonController != null)
			{
				m_hudButtonController.RefreshAchievementsButton();
			}
			// Slot indexes beyond the three icons still refresh the achievements button and the
			// party pod, but no icon.
			if (@event.slotIndex < m_missionIcons.length)
			{
				RxMissionIcon rxMissionIcon = m_missionIcons[@event.slotIndex];
				if (rxMissionIcon != null)
				{
					UpdateVisiblityOfMissionIcon(@event.slotIndex);
					rxMissionIcon.UpdateMissionState(@event.missionId, (uint)slotState, @event.initialUpdate, (uint)taskCount);
				}
			}
			if (m_findPartyPod != null)
			{
				m_findPartyPod.Refresh();
			}
			if (RxMaster.IsInPetHub())
			{
				RefreshPetHubSpecificElements();
			}
		}

		/// <summary>
		/// An icon shows only outside the pet hub, for a slot with a nonzero state and a mission
		/// id, when the mission table's hideMissionSummaryDialog value for that mission is 0.
		/// </summary>
		protected virtual void UpdateVisiblityOfMissionIcon(int index)
		{
			RxMissionIcon rxMissionIcon = m_missionIcons[index];
			if (rxMissionIcon != null)
			{
				bool visible = false;
				int slotState = (int)RxMissionManager.instance.GetSlotState(index);
				if (!RxMaster.IsInPetHub() && slotState != 0)
				{
					string slotMissionId = RxMissionManager.instance.GetSlotMissionId(index);
					if (slotMissionId != null && slotMissionId.Length > 0)
					{
						visible = (0 == RxGlobalAssets.s_missionCSV.GetMappedInt("hideMissionSummaryDialog", slotMissionId));
					}
				}
				rxMissionIcon.visible = visible;
			}
		}

		protected virtual void OnStageResized(RxUIEvent @event)
		{
			LayoutChildren();
			if (m_settingsBar != null)
			{
				m_settingsBar.UpdateFullScreenButton();
			}
		}

		protected override void UpdateDisplayState()
		{
			LayoutChildren();
		}

		/// <summary>
		/// Lays out first so the base bounds computation sees the updated positions.
		/// </summary>
		public override bool UpdateBounds()
		{
			LayoutChildren();
			return base.UpdateBounds();
		}

		public override void InvalidateBounds(bool invalidateParent = false)
		{
			base.InvalidateBounds(invalidateParent);
		}

		/// <summary>
		/// Every listener added here has a matching removal in OnRemovedFromStage. The map-load,
		/// map-change, stage-resize and pet hub or raid event listeners are weak.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxMissionManager.instance.addEventListener("stateUpdate", OnMissionStateUpdated);
			RxGameEventDispatcher.instance.addEventListener("gameLoadComplete", OnMapLoaded, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("changingMap", OnChangingMap, false, 0, true);
			RxHero.AddGlobalEventListener("RxInitialized", OnHeroInitialized);
			stage.addEventListener("resize", OnStageResized, false, 0, true);
			RxQuestManager.addEventListener("questStateChanged", OnQuestStateChanged);
			RxQuestManager.addEventListener("levelComplete", OnLevelComplete);
			RxQuestManager.addEventListener("levelContinued", OnLevelContinue);
			RxMissionManager.instance.addEventListener("scheduleUpdate", OnMissionScheduleUpdate);
			RxSocial.instance.addEventListener("onlineStatusChanged", OnOnlineStatusChangedForFriend);
			RxGameEventDispatcher.instance.addEventListener("enterPetHub", OnEnterOrExitPetHub, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("exitPetHub", OnEnterOrExitPetHub, false, 0, true);
			RxBuildingManager.instance.addEventListener("buildingStateUpdated", OnPetHubBuildingUpdated);
			RxBattlePetsManager.instance.addEventListener("fusionResponse", OnPetsStateUpdated);
			RxBattlePetsManager.instance.addEventListener("evolutionResponse", OnPetsStateUpdated);
			RxBattlePetsManager.instance.addEventListener("stateReceived", OnPetsStateUpdated);
			RxBattlePetsManager.instance.addEventListener("summonResponse", OnPetsStateUpdated);
			RxBattlePetsManager.instance.addEventListener("raidMatchDataReceived", OnPetRaidStateUpdated);
			RxBattlePetsManager.instance.addEventListener("raidEnergyUpdate", OnPetRaidStateUpdated);
			RxGameEventDispatcher.instance.addEventListener("enterPetRaid", OnEnterOrExitPetRaid, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("exitPetRaid", OnEnterOrExitPetRaid, false, 0, true);
		}

		/// <summary>
		/// Mirrors OnAddedToStage, removing each listener added there.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxMissionManager.instance.removeEventListener("stateUpdate", OnMissionStateUpdated);
			RxGameEventDispatcher.instance.removeEventListener("changingMap", OnChangingMap);
			RxGameEventDispatcher.instance.removeEventListener("gameLoadComplete", OnMapLoaded);
			RxHero.RemoveGlobalEventListener("RxInitialized", OnHeroInitialized);
			stage.removeEventListener("resize", OnStageResized);
			RxQuestManager.removeEventListener("questStateChanged", OnQuestStateChanged);
			RxQuestManager.removeEventListener("levelComplete", OnLevelComplete);
			RxQuestManager.removeEventListener("levelContinued", OnLevelContinue);
			RxMissionManager.instance.removeEventListener("scheduleUpdate", OnMissionScheduleUpdate);
			RxSocial.instance.removeEventListener("onlineStatusChanged", OnOnlineStatusChangedForFriend);
			RxGameEventDispatcher.instance.removeEventListener("enterPetHub", OnEnterOrExitPetHub);
			RxGameEventDispatcher.instance.removeEventListener("exitPetHub", OnEnterOrExitPetHub);
			RxBuildingManager.instance.removeEventListener("buildingStateUpdated", OnPetHubBuildingUpdated);
			RxBattlePetsManager.instance.removeEventListener("fusionResponse", OnPetsStateUpdated);
			RxBattlePetsManager.instance.removeEventListener("evolutionResponse", OnPetsStateUpdated);
			RxBattlePetsManager.instance.removeEventListener("stateReceived", OnPetsStateUpdated);
			RxBattlePetsManager.instance.removeEventListener("summonResponse", OnPetsStateUpdated);
			RxBattlePetsManager.instance.removeEventListener("raidMatchDataReceived", OnPetRaidStateUpdated);
			RxBattlePetsManager.instance.removeEventListener("raidEnergyUpdate", OnPetRaidStateUpdated);
			RxGameEventDispatcher.instance.removeEventListener("enterPetRaid", OnEnterOrExitPetRaid);
			RxGameEventDispatcher.instance.removeEventListener("exitPetRaid", OnEnterOrExitPetRaid);
		}

		/// <summary>
		/// Building, pet, raid and pet-hub events all funnel into RefreshPetHubSpecificElements,
		/// which recomputes everything from the current state.
		/// </summary>
		private void OnPetHubBuildingUpdated(Event @event)
		{
			RefreshPetHubSpecificElements();
		}

		private void OnPetsStateUpdated(Event @event)
		{
			RefreshPetHubSpecificElements();
		}

		private void OnPetRaidStateUpdated(Event @event)
		{
			RefreshPetHubSpecificElements();
		}

		private void OnEnterOrExitPetHub(Event @event)
		{
			RefreshPetHubSpecificElements();
		}

		/// <summary>
		/// Entering a raid hides the mission icons, toasters, gold, gems, event currency, HUD
		/// buttons, portraits, buy-gems button and achievements button. Exiting shows them again,
		/// and the action bar and notification visibility are then recomputed.
		/// </summary>
		private void OnEnterOrExitPetRaid(Event @event)
		{
			bool enteringRaid = @event.type == "enterPetRaid";
			if (m_missionIconContainer != null)
			{
				m_missionIconContainer.visible = !enteringRaid;
			}
			if (m_hudToasterContainer != null)
			{
				m_hudToasterContainer.SetHidden(enteringRaid);
			}
			if (m_eventCurrencyDisplay != null)
			{
				m_eventCurrencyDisplay.visible = !enteringRaid;
			}
			if (m_gemCurrencyDisplay != null)
			{
				m_gemCurrencyDisplay.visible = !enteringRaid;
			}
			if (m_goldCurrencyDisplay != null)
			{
				m_goldCurrencyDisplay.visible = !enteringRaid;
			}
			if (m_hudButtons != null)
			{
				m_hudButtons.visible = !enteringRaid;
			}
			if (m_portraitContainer != null)
			{
				m_portraitContainer.visible = !enteringRaid;
			}
			if (m_buyGemsButton != null)
			{
				m_buyGemsButton.visible = !enteringRaid;
			}
			if (m_hudButtonController != null)
			{
				if (m_hudButtonController.GetAchievementsButton() != null)
				{
					m_hudButtonController.GetAchievementsButton().visible = !enteringRaid;
				}
				m_hudButtonController.RefreshDailyLoginButton();
			}
			UpdateActionBarVisiblity();
			UpdateHudNotificationVisiblity(reset: false);
		}

		/// <summary>
		/// Recomputes every element that depends on being in the pet hub. It is called on pet-hub
		/// entry and exit, pet and building updates, mission updates in the pet hub, and raid state
		/// changes.
		/// </summary>
		private void RefreshPetHubSpecificElements()
		{
			bool inPetHub = RxMaster.IsInPetHub();
			if (m_dragonResourceCurrencyDisplay != null)
			{
				m_dragonResourceCurrencyDisplay.visible = inPetHub;
			}
			if (m_buildingResourceACurrencyDisplay != null)
			{
				m_buildingResourceACurrencyDisplay.visible = inPetHub;
			}
			if (m_buildingResourceBCurrencyDisplay != null)
			{
				m_buildingResourceBCurrencyDisplay.visible = inPetHub;
			}
			if (m_buildingResourceCCurrencyDisplay != null)
			{
				m_buildingResourceCCurrencyDisplay.visible = inPetHub;
			}
			UpdateActionBarVisiblity();
			if (m_hudButtonController != null)
			{
				m_hudButtonController.RefreshDailyLoginButton();
				m_hudButtonController.RefreshDailyAchievementsButton();
				m_hudButtonController.RefreshAchievementsButton();
				m_hudButtonController.RefreshShopButton();
				m_hudButtonController.RefreshNotificationsButton();
			}
			if (m_missionIconContainer != null)
			{
				m_missionIconContainer.visible = !inPetHub;
			}
			if (m_hudToasterContainer != null)
			{
				// Toasters are marked hidden in the pet hub. UpdateHudNotificationVisiblity then
				// applies the flag.
				m_hudToasterContainer.SetHidden(inPetHub);
				UpdateHudNotificationVisiblity(reset: false);
			}
			// Unlike RegisterSkinParts, this rereads the server variable, so the pet buttons
			// follow its current value.
			uint battlePetsEnabled = RxServerVars.instance.GetServerVars().battlePetsEnabled;
			if (m_battlePetHubButtons != null)
			{
				m_battlePetHubButtons.visible = (battlePetsEnabled > 0 && inPetHub);
			}
			if (m_battlePetListButton != null)
			{
				if (battlePetsEnabled > 0 && inPetHub)
				{
					m_battlePetListButton.visible = true;
					m_battlePetListButton.SetTooltip("battlepet_hud_bestiary_button_tooltip", "top", null, null, null, null, 5, 0.0, RxTarget.IsMobile() ? 1u : 0u);
					RxBattlePetsManager.instance.removeEventListener("upgradeSkillResponse", OnUpgradeSkillResponseEvent);
					RxBattlePetsManager.instance.addEventListener("upgradeSkillResponse", OnUpgradeSkillResponseEvent);
					// The list button's counter shows 1 when any pet can fuse, evolve or upgrade a
					// skill, and 0 otherwise.
					if (RxBattlePetsManager.instance.AnyPetsCanFuse() || RxBattlePetsManager.instance.AnyPetsCanEvolve() || RxBattlePetsManager.instance.AnyPetsCanUpgradeAnySkill())
					{
						m_battlePetListButton.SetCounterValue(1, true);
					}
					else
					{
						m_battlePetListButton.SetCounterValue(0, true);
					}
				}
				else
				{
					m_battlePetListButton.visible = false;
					RxBattlePetsManager.instance.removeEventListener("upgradeSkillResponse", OnUpgradeSkillResponseEvent);
				}
			}
			if (m_battlePetRaidButton != null)
			{
				m_battlePetRaidButton.visible = (battlePetsEnabled > 0 && inPetHub);
				m_battlePetRaidButton.SetEnabled(RxBattlePetsManager.instance.IsRaidEnabled());
				if (!m_battlePetRaidButton.enabled)
				{
					m_battlePetRaidButton.SetTooltip("battlepet_hud_raid_locked_button_tooltip", "top", null, null, null, null, -1, 0.0, RxTarget.IsMobile() ? 1u : 0u);
				}
				else
				{
					m_battlePetRaidButton.SetTooltip("battlepet_hud_raid_button_tooltip", "top");
					RxPetRaiding_MatchData currentRaidMatch = RxBattlePetsManager.instance.GetCurrentRaidMatch();
					string missionId = "pet_raid";
					// With no reroll cost configured, the reroll counts as affordable.
					bool canAffordReroll = true;
					RxStore_CurrencyInfo raidRerollCost = RxBattlePetsManager.instance.GetRaidRerollCost();
					if (raidRerollCost != null)
					{
						string currencyItem = raidRerollCost.currencyItem;
						int rerollPrice = (int)raidRerollCost.price;
						if (RxBuildingManager.instance.GetCurrentResourceAmount(currencyItem) < rerollPrice)
						{
							canAffordReroll = false;
						}
					}
					Vector<RxItemRecord> playCostForScheduledMission = RxMissionManager.instance.GetPlayCostForScheduledMission(missionId);
					bool canPayPlayCost = RxPurchaseManager3D.CheckPurchaseRequirementsForItems(playCostForScheduledMission);
					// The counter shows 1 when there is no match or the match state is 0 and the
					// reroll is affordable, or when the match state is 1 and the pet_raid play
					// cost can be paid. Otherwise it shows 0.
					if ((currentRaidMatch == null || currentRaidMatch.matchState == 0) && canAffordReroll)
					{
						m_battlePetRaidButton.SetCounterValue(1, true);
					}
					else if (currentRaidMatch != null && currentRaidMatch.matchState == 1 && canPayPlayCost)
					{
						m_battlePetRaidButton.SetCounterValue(1, true);
					}
					else
					{
						m_battlePetRaidButton.SetCounterValue(0, true);
					}
				}
			}
			if (m_battlePetDefenseButton != null)
			{
				m_battlePetDefenseButton.visible = (battlePetsEnabled > 0 && inPetHub);
				m_battlePetDefenseButton.SetEnabled(RxBattlePetsManager.instance.IsRaidEnabled());
				if (!m_battlePetDefenseButton.enabled)
				{
					m_battlePetDefenseButton.SetTooltip("battlepet_hud_raid_locked_button_tooltip", "top", null, null, null, null, -1, 0.0, RxTarget.IsMobile() ? 1u : 0u);
				}
				else
				{
					m_battlePetDefenseButton.SetTooltip("battlepet_hud_defense_button_tooltip", "top");
				}
			}
			if (m_findPartyPod != null)
			{
				m_findPartyPod.Refresh();
			}
		}

		/// <summary>
		/// The tracker gets the change only on maps whose levels table enables it.
		/// </summary>
		private void OnQuestStateChanged(RxQuestEvent @event)
		{
			if (RxGlobalAssets.s_levelsCSV.GetMappedInt("showQuestTracker", RxMaster.GetMapName()) > 0 && m_questTracker != null)
			{
				m_questTracker.OnQuestStateChanged(@event.questId, (int)@event.oldState, (int)@event.newState, @event.taskProgressChanged);
			}
			// On PvP maps, a state change of a timer-type quest drives the match: a new state of 1
			// shows the PvP timer, hides the currencies and starts the death match. Any other new
			// state hides the timer.
			if (@event.oldState != @event.newState && RxProgressionManager.IsPVPMap(RxMaster.GetMapName()) && RxQuestManager.GetQuestType(@event.questId) == "timer")
			{
				if (m_pvpTimer != null)
				{
					m_pvpTimer.visible = (@event.newState == 1);
					OnEnterOrExitPVPMatch(@event.newState == 1);
				}
				if (@event.newState == 1)
				{
					RxPvPManager.instance.DeathMatchStarted(@event.questId);
				}
			}
		}

		/// <summary>
		/// Entering a match hides the event currency, but leaving one does not show it again. Gold
		/// and gems follow the match state both ways.
		/// </summary>
		private void OnEnterOrExitPVPMatch(bool isInPVPMatch)
		{
			if (m_eventCurrencyDisplay != null && isInPVPMatch)
			{
				m_eventCurrencyDisplay.visible = false;
			}
			if (m_gemCurrencyDisplay != null)
			{
				m_gemCurrencyDisplay.visible = !isInPVPMatch;
			}
			if (m_goldCurrencyDisplay != null)
			{
				m_goldCurrencyDisplay.visible = !isInPVPMatch;
			}
		}

		public virtual void OnLevelComplete(RxQuestEvent @event)
		{
			if (m_arenaScorePod != null)
			{
				m_arenaScorePod.visible = false;
			}
			if (m_petRaidTimer != null)
			{
				m_petRaidTimer.visible = false;
			}
		}

		public virtual void OnLevelContinue(RxQuestEvent @event)
		{
			if (m_questTracker != null)
			{
				m_questTracker.OnLevelContinue();
			}
			Rx3DDialogManager.instance.OnLevelContinue(@event.levelContinueData);
		}

		/// <summary>
		/// Picks a bar type for the new target and swaps the bar only when that type changes. It
		/// then refreshes the bar's title, info text and values for any non-null target.
		/// </summary>
		public virtual void OnHeroTargetChanged(RxActor actor)
		{
			int barType = -1;
			if (actor != null)
			{
				int team = actor.GetTeam();
				int entityType = actor.GetEntityType();
				// Team 0 actors are classified in this order: barrel 1, boss 4, champion 5,
				// lieutenant 3, and any other 2. Buildings on other teams get no bar, and entity
				// type 2 or a health-bar override gets the NPC bar.
				if (team == 0)
				{
					string @class = actor.GetClass();
					if (RxActor.IsBarrelClass(@class))
					{
						barType = 1;
					}
					else if (RxActor.IsBossClass(@class))
					{
						barType = 4;
					}
					else if (RxActor.IsChampionClass(@class))
					{
						barType = 5;
					}
					else if (RxActor.IsLieutenantClass(@class))
					{
						barType = 3;
					}
					else
					{
						barType = 2;
					}
				}
				else if (actor is RxBuildingActor)
				{
					barType = -1;
				}
				else if (entityType == 2)
				{
					barType = 0;
				}
				else if (actor is RxActorState && (actor as RxActorState).healthBarOverride)
				{
					barType = 0;
				}
			}
			if (barType != m_targetHealthBarType)
			{
				m_targetHealthBarType = barType;
				if (m_targetHealthBar != null)
				{
					// The old bar is removed from its layer only if it is on stage, then released
					// before the new one is picked.
					if (m_targetHealthBar.stage != null)
					{
						RxUI3DStage.instance.RemoveElementFromLayer(m_targetHealthBar);
					}
					m_targetHealthBar = null;
				}
				if (barType != -1 && m_healthBars != null && m_healthBars.length > 0)
				{
					m_targetHealthBar = m_healthBars[m_targetHealthBarType];
					m_targetHealthBar.visible = true;
					RxUI3DStage.instance.AddElementToLayer(m_targetHealthBar, 3);
					// A bar still initializing is positioned when its RxInitialized fires. The
					// hasEventListener check keeps repeated target changes from stacking handlers.
					if (!m_targetHealthBar.IsInitialized())
					{
						if (!m_targetHealthBar.hasEventListener("RxInitialized"))
						{
							m_targetHealthBar.addEventListener<RxUIEvent>("RxInitialized", delegate (RxUIEvent eventType)
							{
								PositionTargetHealthBar();
							});
						}
					}
					else
					{
						PositionTargetHealthBar();
					}
				}
			}
			if (m_targetHealthBar != null && actor != null)
			{
				m_targetHealthBar.SetTitleTextLocaleId(actor.GetDisplayNameLocaleId());
				string mappedString = RxGlobalAssets.s_levelsCSV.GetMappedString("damageProtectionType", RxMaster.GetMapName());
				string healthBarInfoLabelId = actor.GetHealthBarInfoLabelId();
				string infoText = string.Empty;
				int i = 0;
				Array protectionLabelIds = new Array();
				m_targetHealthBar.SetInfoTextLocaleId(string.Empty);
				// Info text is the map's protection label, which barrels never get, then " / " and
				// the actor's own label. For example, a protection value "fire" looks up
				// protection_type_fire.
				if (mappedString != null && mappedString != string.Empty && !RxActor.IsBarrelClass(actor.GetClass()))
				{
					protectionLabelIds.push("protection_type_" + mappedString);
				}
				for (i = 0; i < protectionLabelIds.length; i++)
				{
					if (i > 0)
					{
						infoText += ", ";
					}
					infoText += RxLocalizationManager.GetStringByName(Convert.ToString(protectionLabelIds[i]));
				}
				if (healthBarInfoLabelId != null)
				{
					if (protectionLabelIds.length > 0)
					{
						infoText += " / ";
					}
					infoText += RxLocalizationManager.GetStringByName(healthBarInfoLabelId);
				}
				m_targetHealthBar.SetInfoText(infoText);
				// Both values are rounded up, so a target at 0.4 health still shows 1.
				m_targetHealthBar.maxValue = Math.ceil(actor.GetMaxHealth());
				m_targetHealthBar.value = Math.ceil(actor.GetHealth());
			}
		}

		private void OnOnlineStatusChangedForFriend(Event e)
		{
			RxSocialEvent rxSocialEvent = e as RxSocialEvent;
			// Only online transitions of actual friends raise a notification, and only while the
			// party interface should be visible.
			if (rxSocialEvent != null && RxSocial.ShouldPartyInterfaceBeVisible() && rxSocialEvent.online)
			{
				RxFriend rxFriend = RxSocial.instance.GetFriendWithRumKey(rxSocialEvent.rumKey);
				if (rxFriend != null && rxFriend.IsFriend())
				{
					Rx3DDialogManager.instance.ShowSocialNotification(rxSocialEvent.rumKey, 1);
				}
			}
		}

		/// <summary>
		/// Points an arrow at each off-screen party member. Arrows are hidden for an empty party or
		/// in the pet hub.
		/// </summary>
		public virtual void UpdatePartyArrows()
		{
			if (!RxPartyManager.instance.IsPartyEmpty() && !RxMaster.IsInPetHub())
			{
				// The arrow area spans x from 102 to the width minus 2, and y from 52 to the
				// height minus 148. On a 1000 by 700 stage that is x 102 to 998 and y 52 to 552.
				Rectangle arrowArea = new Rectangle(102.0, 52.0, RxUI3DStage.instance.width - 104.0, RxUI3DStage.instance.height - 200.0);
				Point centre = new Point(RxUI3DStage.instance.width * 0.5, RxUI3DStage.instance.height * 0.5);
				for (int i = 0; i < m_partyArrows.length; i++)
				{
					RxBitmap rxBitmap = m_partyArrows[i];
					if (rxBitmap == null)
					{
						continue;
					}
					rxBitmap.visible = false;
					// Arrow slot i tracks party index i + 1. Each arrow is hidden first, so it
					// stays hidden for a missing, visible or unbounded hero.
					RxHero heroForPartyIndex = RxPartyManager.instance.GetHeroForPartyIndex(i + 1);
					if (heroForPartyIndex == null)
					{
						continue;
					}
					Rectangle heroBounds = heroForPartyIndex.Get2DBounds();
					if (!heroForPartyIndex.isVisible() && heroBounds != null)
					{
						// The line runs from the stage center to the bottom-right corner of the
						// hero's bounds. The arrow is placed where that line leaves the arrow
						// area.
						IntersectionPoint intersectionOnRect = GetIntersectionOnRect(centre, heroBounds.bottomRight, arrowArea);
						if (intersectionOnRect != null)
						{
							double dx = heroBounds.right - centre.x;
							double dy = heroBounds.bottom - centre.y;
							// The angle in radians is converted to degrees for rotation. For
							// example, dx 100 and dy 100 give 45 degrees.
							double angle = Math.atan2(dy, dx);
							rxBitmap.visible = true;
							rxBitmap.x = intersectionOnRect.x;
							rxBitmap.y = intersectionOnRect.y;
							rxBitmap.rotation = angle / Math.PI * 180.0;
						}
					}
				}
			}
			else
			{
				HideAllPartyArrows();
			}
		}

		private void HideAllPartyArrows()
		{
			foreach (RxBitmap item in m_partyArrows)
			{
				if (item != null)
				{
					item.visible = false;
				}
			}
		}

		/// <summary>
		/// The direction's signs decide which edges are tried: right, bottom, left, then top. The
		/// first edge actually crossed wins, its point is truncated to integers and tagged with
		/// that side, and null is returned when none is crossed.
		/// </summary>
		private IntersectionPoint GetIntersectionOnRect(Point p0, Point p1, Rectangle bounds)
		{
			Point arrowWallIntersection = default(Point);
			// p2 is the top-right corner and p3 the bottom-left corner, so each check below passes
			// one edge as its two endpoints.
			Point p2 = new Point(bounds.right, bounds.top);
			Point p3 = new Point(bounds.left, bounds.bottom);
			Point p4 = new Point(p1.x - p0.x, p1.y - p0.y);
			string position = default(string);
			if (p4.x > 0.0)
			{
				arrowWallIntersection = Check2DLineIntersects2DLine(p0, p1, p2, bounds.bottomRight);
				position = "right";
			}
			if (arrowWallIntersection == null && p4.y > 0.0)
			{
				arrowWallIntersection = Check2DLineIntersects2DLine(p0, p1, p3, bounds.bottomRight);
				position = "bottom";
			}
			if (arrowWallIntersection == null && p4.x < 0.0)
			{
				arrowWallIntersection = Check2DLineIntersects2DLine(p0, p1, bounds.topLeft, p3);
				position = "left";
			}
			if (arrowWallIntersection == null && p4.y < 0.0)
			{
				arrowWallIntersection = Check2DLineIntersects2DLine(p0, p1, bounds.topLeft, p2);
				position = "top";
			}
			if (arrowWallIntersection != null)
			{
				return new IntersectionPoint((int)arrowWallIntersection.x, (int)arrowWallIntersection.y, position);
			}
			return null;
		}

		/// <summary>
		/// Solves for where the infinite line through A and B crosses the infinite line through E
		/// and F, using the general form a*x + b*y + c = 0 for each. a1, b1 and c1 are a, b and c
		/// for A→B; a2, b2 and c2 are the same for E→F. When the determinant
		/// is exactly zero the lines are parallel or identical and null is returned. With
		/// segmentCompare set, the crossing must also lie inside both segments' x and y spans; a
		/// positive product (r - A)*(r - B) means r falls outside that span. For example, A=(0,0),
		/// B=(10,10), E=(0,10), F=(10,0) gives the point (5,5).
		/// </summary>
		private Point Check2DLineIntersects2DLine(Point A, Point B, Point E, Point F, bool segmentCompare = true)
		{
			Point result;
			double a1 = B.y - A.y;
			double b1 = A.x - B.x;
			double c1 = B.x * A.y - A.x * B.y;
			double a2 = F.y - E.y;
			double b2 = E.x - F.x;
			double c2 = F.x * E.y - E.x * F.y;
			// For the example in the summary: a1=10, b1=-10, c1=0, a2=-10, b2=-10, c2=100, so the
			// determinant is -200. x = (-1000 - 0) / -200 = 5, and y = (0 - 1000) / -200 = 5.
			double determinant = a1 * b2 - a2 * b1;
			if (determinant == 0.0)
			{
				return null;
			}
			result = new Point(0.0, 0.0);
			result.x = (b1 * c2 - b2 * c1) / determinant;
			result.y = (a2 * c1 - a1 * c2) / determinant;
			if (segmentCompare && ((result.x - A.x) * (result.x - B.x) > 0.0 || (result.y - A.y) * (result.y - B.y) > 0.0 || (result.x - E.x) * (result.x - F.x) > 0.0 || (result.y - E.y) * (result.y - F.y) > 0.0))
			{
				return null;
			}
			return result;
		}

		/// <summary>
		/// Centers the target bar with a floored x, 25 px from the top of the HUD.
		/// </summary>
		private void PositionTargetHealthBar()
		{
			if (m_targetHealthBar != null)
			{
				m_targetHealthBar.x = Math.floor((width - m_targetHealthBar.width) * 0.5);
				m_targetHealthBar.y = 25.0;
			}
		}

		/// <summary>
		/// For the local hero, the summon button is disabled only when the hero first dies. The
		/// revive dialog is requested on every call.
		/// </summary>
		public virtual void OnHeroDeath(RxHero hero)
		{
			if (hero is RxHeroLocal)
			{
				RxLog.Info("hud on hero death");
			}
			if (hero.IsLocalHero())
			{
				if (!m_heroDead)
				{
					RxButton battlePetSummonButton = GetBattlePetSummonButton();
					if (battlePetSummonButton != null)
					{
						battlePetSummonButton.enabled = false;
						battlePetSummonButton.SetTooltip("battlepet_summon_dead_tooltip", "right", null, null, null, null, -1, 0.0, RxTarget.IsMobile() ? 1u : 0u);
					}
				}
				m_heroDead = true;
				Rx3DDialogManager.instance.ShowReviveDialog();
			}
		}

		/// <summary>
		/// Per-frame update. It detects revival, drives the low-health effect and the health and
		/// energy tutorials, refreshes the target bar and updates the party arrows.
		/// </summary>
		public virtual void UpdateUIWithHero(RxHeroLocal hero, double deltaTime)
		{
			double health = hero.GetHealth();
			double maxHealth = Math.ceil(hero.GetMaxHealth());
			double energy = hero.GetEnergy();
			double maxEnergy = hero.GetMaxEnergy();
			// Revival is detected as health above zero while still flagged dead. The summon button
			// is then re-enabled with no tooltip text, and the revive dialog is closed.
			if (health > 0.0 && m_heroDead)
			{
				if (m_heroDead)
				{
					RxButton battlePetSummonButton = GetBattlePetSummonButton();
					if (battlePetSummonButton != null)
					{
						battlePetSummonButton.enabled = true;
						battlePetSummonButton.SetTooltip(null, "top");
					}
				}
				m_heroDead = false;
				Rx3DDialogManager.instance.CloseReviveDialog();
			}
			double lowHealthVfxTrigger = RxLaunchParameters.GetNumber("lowHealthVFXTrigger");
			// ratio is first the health ratio, or 0 while dead. With lowHealthVFXTrigger at 0.3 and the
			// hero at 15 percent, the effect strength is 0.15 / 0.3 = 0.5. At or above the
			// trigger, 1.0 is passed.
			double ratio = (!m_heroDead) ? (health / maxHealth) : 0.0;
			if (ratio < lowHealthVfxTrigger && !m_heroDead)
			{
				RxUIUtils.SetLowHealthPostFX(ratio / lowHealthVfxTrigger);
			}
			else
			{
				RxUIUtils.SetLowHealthPostFX(1.0);
			}
			if (!RxMain.InHub() && !m_heroDead)
			{
				ToggleHealthLowCombatText(ratio < RxLaunchParameters.GetNumber("lowHealthTrigger"));
				if (!m_disableHealthTutorial)
				{
					// The tutorial script's result becomes the suppression flag. Once suppressed,
					// the check resumes only after the health ratio rises above 0.9, for example
					// 0.95.
					m_disableHealthTutorial = RxUI.CheckStartTutorialScript("health", ratio, RxCompareTutorialHealthTriggerArguments.instance);
				}
				else
				{
					m_disableHealthTutorial = (ratio <= 0.9);
				}
				// ratio is reused for the energy ratio. With maxEnergy at 0 this is NaN or
				// infinite, so the start check is skipped in that case.
				ratio = energy / maxEnergy;
				if (!m_disableEnergyTutorial)
				{
					if (maxEnergy > 0.0)
					{
						m_disableEnergyTutorial = RxUI.CheckStartTutorialScript("mana", ratio, RxCompareTutorialHealthTriggerArguments.instance);
					}
				}
				else
				{
					m_disableEnergyTutorial = (ratio <= 0.9);
				}
			}
			// The target bar animates toward the current health over 0.3 s. The maximum is
			// refreshed every frame, in case it changes.
			if (m_targetHealthBar != null && m_targetHealthBar.visible)
			{
				RxActor heroTarget = RxUI.GetHeroTarget();
				if (heroTarget != null)
				{
					m_targetHealthBar.maxValue = Math.ceil(heroTarget.GetMaxHealth());
					m_targetHealthBar.AnimateToValue(Math.ceil(heroTarget.GetHealth()), 0.3);
				}
			}
			UpdatePartyArrows();
		}

		private void ToggleHealthLowCombatText(bool value)
		{
		}

		/// <summary>
		/// Returns false when there is no controller or no achievements button.
		/// </summary>
		public virtual bool IsAchievementsButtonVisible()
		{
			if (m_hudButtonController != null)
			{
				return m_hudButtonController.GetAchievementsButton() != null && m_hudButtonController.GetAchievementsButton().visible;
			}
			return false;
		}

		public virtual void RefreshItemsButton()
		{
			if (m_hudButtonController != null)
			{
				m_hudButtonController.RefreshItemsButton();
			}
		}

		public virtual void RefreshChatButton()
		{
			if (m_hudButtonController != null)
			{
				m_hudButtonController.RefreshChatButton();
			}
		}

		/// <summary>
		/// Creates the guild notifications only once, on the first call.
		/// </summary>
		private void CreateGuildNotifications()
		{
			if (m_guildNotifications == null)
			{
				m_guildNotifications = new RxGuildNotifications();
				addChild(m_guildNotifications);
			}
		}

		/// <summary>
		/// Any current fullscreen tooltip is hidden and dropped first. Shortcut hints are hidden in
		/// both fullscreen states and shown in any other state.
		/// </summary>
		public virtual void OnStageDisplayStateChanged(string displayState)
		{
			if (m_fullscreenTooltip != null)
			{
				m_fullscreenTooltip.Hide(animate: false);
				m_fullscreenTooltip = null;
			}
			bool value = false;
			if (displayState == "fullScreen")
			{
				value = false;
			}
			else if (displayState == "fullScreenInteractive")
			{
				// The field was cleared just above, so this branch builds a new tooltip and adds
				// the acceptance listener each time. Nothing is shown when the player type is
				// StandAlone.
				if (Capabilities.playerType != "StandAlone")
				{
					if (m_fullscreenTooltip == null)
					{
						m_fullscreenTooltip = new RxTutorialTooltip("tooltips", "tutorialTooltip/tutorialTooltip");
						m_fullscreenTooltip.SetData("dialog_message_fullscreen_tooltip");
						RxStage.stage.addEventListener("fullScreenInteractiveAccepted", OnFullScreenInteractiveAccepted, false, 0, true);
					}
					m_fullscreenTooltip.SetPlacement("bottom");
					m_fullscreenTooltip.Show(animate: true, 11);
					PositionFullScreenTooltip();
				}
			}
			else
			{
				value = true;
			}
			SetKeyboardShortcutsVisible(value);
		}

		private void SetKeyboardShortcutsVisible(bool value)
		{
			if (m_actionBar != null)
			{
				m_actionBar.SetVisiblityOfKeyShortcuts(value);
			}
		}

		/// <summary>
		/// Accepting interactive fullscreen hides the tooltip, stops listening and shows the key
		/// shortcuts again.
		/// </summary>
		protected virtual void OnFullScreenInteractiveAccepted(Event @event)
		{
			if (m_fullscreenTooltip != null)
			{
				m_fullscreenTooltip.Hide(animate: false);
				RxStage.stage.removeEventListener("fullScreenInteractiveAccepted", OnFullScreenInteractiveAccepted);
			}
			SetKeyboardShortcutsVisible(value: true);
		}

		/// <summary>
		/// Uses the stage's own size, and the first IsAtOrAbove check that passes picks the
		/// placement. On a 1000 by 800 stage, the first branch puts x at 550 minus half the tooltip
		/// width and y at 300.
		/// </summary>
		private void PositionFullScreenTooltip()
		{
			if (m_fullscreenTooltip == null)
			{
				return;
			}
			Stage stage = RxStage.stage;
			double stageWidth = stage.stageWidth;
			double stageHeight = stage.stageHeight;
			if (RxFlashInfo.IsAtOrAbove(15))
			{
				m_fullscreenTooltip.x = (int)(stageWidth * 0.55 - m_fullscreenTooltip.width * 0.5);
				m_fullscreenTooltip.y = (int)(stageHeight * 0.25) + 100;
			}
			else if (RxFlashInfo.IsAtOrAbove(13))
			{
				m_fullscreenTooltip.x = (int)(stageWidth * 0.55 - m_fullscreenTooltip.width * 0.5);
				m_fullscreenTooltip.y = (int)(stageHeight * 0.25);
			}
			else if (RxFlashInfo.IsAtOrAbove(11, 6))
			{
				m_fullscreenTooltip.x = (int)(stageWidth * 0.55 - m_fullscreenTooltip.width * 0.5);
				m_fullscreenTooltip.y = (int)(stageHeight * 0.29) + 200;
			}
			else
			{
				m_fullscreenTooltip.x = (int)(stageWidth * 0.75 - m_fullscreenTooltip.width * 0.5);
				m_fullscreenTooltip.y = (int)(stageHeight * 0.05);
			}
		}

		/// <summary>
		/// Only the skills dialog and the inventory panel hide the toasters. The HUD then stops
		/// watching dialogShow and waits for dialogHide, so exactly one of the two listeners is
		/// active.
		/// </summary>
		public virtual void OnShowDialog(Event e)
		{
			RxUIEvent rxUIEvent = e as RxUIEvent;
			if (rxUIEvent != null && (rxUIEvent.data is RxSkillsDialog || rxUIEvent.data is RxInventoryPanel))
			{
				HideHudToasters(hide: true);
				Rx3DDialogManager.instance.removeEventListener("dialogShow", OnShowDialog);
				Rx3DDialogManager.instance.addEventListener("dialogHide", OnHideDialog, false, 0, true);
			}
		}

		/// <summary>
		/// Hiding either dialog restores the toasters and swaps the listeners back.
		/// </summary>
		public virtual void OnHideDialog(Event e)
		{
			RxUIEvent rxUIEvent = e as RxUIEvent;
			if (rxUIEvent != null && (rxUIEvent.data is RxSkillsDialog || rxUIEvent.data is RxInventoryPanel))
			{
				HideHudToasters(hide: false);
				Rx3DDialogManager.instance.addEventListener("dialogShow", OnShowDialog, false, 0, true);
				Rx3DDialogManager.instance.removeEventListener("dialogHide", OnHideDialog);
			}
		}

		protected virtual void OnBattlePetRaidButtonClicked()
		{
			Rx3DDialogManager.instance.ShowGamePanel("battlepets_raid_panel");
		}

		protected virtual void OnBattlePetDefenseButtonClicked()
		{
			Rx3DDialogManager.instance.ShowGamePanel("battlepets_raid_panel_defense");
		}

		protected virtual void OnBattlePetListButtonClicked()
		{
			RxLog.Debug("RxHud.OnBattlePetListButtonClicked");
			Rx3DDialogManager.instance.ShowGamePanel("battlepets_list");
		}

		/// <summary>
		/// Does nothing when the cash bundle manager has no promotional bundle.
		/// </summary>
		protected virtual void OnPromotionalCashBundleButtonClicked()
		{
			RxCashBundle promotionalCashBundle = RxCashBundleManager.instance.GetPromotionalCashBundle();
			if (promotionalCashBundle != null)
			{
				Rx3DDialogManager.instance.ShowCashBundleOfferDialog(promotionalCashBundle);
			}
		}

		/// <summary>
		/// Returns true when the back key was used to close an open drawer, and false when it was
		/// not handled here.
		/// </summary>
		public virtual bool OnBackKeyPressed()
		{
			if ((m_leftDrawer != null && m_leftDrawer.IsOpen()) || (m_rightDrawer != null && m_rightDrawer.IsOpen()))
			{
				CloseDrawers(animate: true);
				return true;
			}
			return false;
		}

		protected virtual void OnUpgradeSkillResponseEvent(RxBattlePetsEvent @event)
		{
			RxLog.Debug("RxHud.OnUpgradeSkillResponseEvent");
			RefreshPetHubSpecificElements();
		}

		/// <summary>
		/// Only changes visibility. The open state and positions are left as they are.
		/// </summary>
		public virtual void HideAutoplayOptionsPanel()
		{
			if (m_autoplayOptionsPanel != null)
			{
				m_autoplayOptionsPanel.visible = false;
			}
			if (m_autoplayOptionsButton != null)
			{
				m_autoplayOptionsButton.visible = false;
			}
		}

		public virtual void ShowAutoplayOptionsPanel()
		{
			if (m_autoplayOptionsPanel != null)
			{
				m_autoplayOptionsPanel.visible = true;
			}
			if (m_autoplayOptionsButton != null)
			{
				m_autoplayOptionsButton.visible = true;
			}
		}

		private void ToggleAutoplayOptionsPanel()
		{
			if (m_autoplayOptionsPanelOpen)
			{
				CloseAutoplayOptionsPanel();
			}
			else
			{
				OpenAutoplayOptionsPanel();
			}
		}

		/// <summary>
		/// Stops tweens on the panel and button before starting new ones, so a quick toggle does
		/// not fight a running slide. The open flag is set even when the parts are missing.
		/// </summary>
		public virtual void OpenAutoplayOptionsPanel(bool animate = true, bool autoclose = false)
		{
			if (m_autoplayOptionsPanel != null && m_autoplayOptionsButton != null)
			{
				Tween.killTweensOf(m_autoplayOptionsPanel);
				Tween.killTweensOf(m_autoplayOptionsButton);
				m_autoplayOptionsButton.SetSelected(true);
				// For example, with the autoplay button at x 900, 80 px wide, and a 200 px open
				// width, the panel goes to 740 and the options button to 740 minus its own width.
				int panelX = (int)(m_autoplayButton.x + m_autoplayButton.width / 2.0 - m_autoplayOptionsWidth);
				int buttonX = (int)(panelX - m_autoplayOptionsButton.width);
				if (animate)
				{
					Tween.to(m_autoplayOptionsPanel, 0.25, new
					{
						x = panelX,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayOptionsButton, 0.25, new
					{
						x = buttonX,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayOptionsPanelBg, 0.25, new
					{
						width = m_autoplayOptionsWidth,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayOptionsLabel, 0.25, new
					{
						alpha = 1.0,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayOptionsPanelHighlight, 0.25, new
					{
						alpha = 1.0,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayConsumablesButton, 0.25, new
					{
						alpha = 1.0,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayEquipmentButton, 0.25, new
					{
						alpha = 1.0,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayMaterialsButton, 0.25, new
					{
						alpha = 1.0,
						ease = s_easeInOut
					});
				}
				else
				{
					m_autoplayOptionsButton.x = buttonX;
					m_autoplayOptionsPanel.x = panelX;
					m_autoplayOptionsPanelBg.width = m_autoplayOptionsWidth;
					m_autoplayOptionsLabel.alpha = 1.0;
					m_autoplayOptionsPanelHighlight.alpha = 1.0;
					m_autoplayConsumablesButton.alpha = 1.0;
					m_autoplayEquipmentButton.alpha = 1.0;
					m_autoplayMaterialsButton.alpha = 1.0;
				}
			}
			m_autoplayOptionsPanelOpen = true;
			if (m_autoplayOptionsAutocloseTimer != null)
			{
				m_autoplayOptionsAutocloseTimer.stop();
				m_autoplayOptionsAutocloseTimer = null;
			}
			// Any earlier timer was stopped above. A new one-shot timer, with its delay from the
			// autoplay_options_autoclose_timeout launch parameter, closes the panel when it
			// completes.
			if (autoclose)
			{
				int @int = RxLaunchParameters.GetInt("autoplay_options_autoclose_timeout");
				m_autoplayOptionsAutocloseTimer = new Timer(@int, 1);
				m_autoplayOptionsAutocloseTimer.addEventListener("TIMER_COMPLETE", OnAutoplayOptionsAutocloseTimerFire);
				m_autoplayOptionsAutocloseTimer.start();
			}
		}

		/// <summary>
		/// Slides the panel back to the autoplay button's x and shrinks the background to half the
		/// button's width. The contents fade in 0.125 s, half the slide time, and any pending
		/// autoclose timer is cancelled.
		/// </summary>
		public virtual void CloseAutoplayOptionsPanel(bool animate = true)
		{
			if (m_autoplayOptionsPanel != null && m_autoplayOptionsButton != null)
			{
				Tween.killTweensOf(m_autoplayOptionsPanel);
				Tween.killTweensOf(m_autoplayOptionsButton);
				m_autoplayOptionsButton.SetSelected(false);
				int panelX = (int)m_autoplayButton.x;
				int buttonX = (int)(panelX - m_autoplayOptionsButton.width);
				double backgroundWidth = m_autoplayButton.width / 2.0;
				if (animate)
				{
					Tween.to(m_autoplayOptionsPanel, 0.25, new
					{
						x = panelX,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayOptionsButton, 0.25, new
					{
						x = buttonX,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayOptionsPanelBg, 0.25, new
					{
						width = backgroundWidth,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayOptionsLabel, 0.125, new
					{
						alpha = 0.0,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayOptionsPanelHighlight, 0.125, new
					{
						alpha = 0.0,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayConsumablesButton, 0.125, new
					{
						alpha = 0.0,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayEquipmentButton, 0.125, new
					{
						alpha = 0.0,
						ease = s_easeInOut
					});
					Tween.to(m_autoplayMaterialsButton, 0.125, new
					{
						alpha = 0.0,
						ease = s_easeInOut
					});
				}
				else
				{
					m_autoplayOptionsButton.x = buttonX;
					m_autoplayOptionsPanel.x = panelX;
					m_autoplayOptionsPanelBg.width = backgroundWidth;
					m_autoplayOptionsLabel.alpha = 0.0;
					m_autoplayOptionsPanelHighlight.alpha = 0.0;
					m_autoplayConsumablesButton.alpha = 0.0;
					m_autoplayEquipmentButton.alpha = 0.0;
					m_autoplayMaterialsButton.alpha = 0.0;
				}
			}
			m_autoplayOptionsPanelOpen = false;
			if (m_autoplayOptionsAutocloseTimer != null)
			{
				m_autoplayOptionsAutocloseTimer.stop();
				m_autoplayOptionsAutocloseTimer = null;
			}
		}

		/// <summary>
		/// Clears the timer before closing, so the close call finds nothing left to stop. The close
		/// is animated.
		/// </summary>
		private void OnAutoplayOptionsAutocloseTimerFire(TimerEvent evt)
		{
			if (m_autoplayOptionsAutocloseTimer != null)
			{
				m_autoplayOptionsAutocloseTimer.stop();
				m_autoplayOptionsAutocloseTimer = null;
			}
			CloseAutoplayOptionsPanel();
		}

		/// <summary>
		/// Each option toggle flips its stored local setting directly from the stored value.
		/// </summary>
		private void ToggleAutoplayConsumablesOption()
		{
			bool boolean = RxLocalSettings.GetBoolean("autoplayCollectConsumables");
			RxLocalSettings.SetBoolean("autoplayCollectConsumables", !boolean);
		}

		private void ToggleAutoplayEquipmentOption()
		{
			bool boolean = RxLocalSettings.GetBoolean("autoplayCollectEquipment");
			RxLocalSettings.SetBoolean("autoplayCollectEquipment", !boolean);
		}

		private void ToggleAutoplayMaterialsOption()
		{
			bool boolean = RxLocalSettings.GetBoolean("autoplayCollectMaterials");
			RxLocalSettings.SetBoolean("autoplayCollectMaterials", !boolean);
		}

		public virtual RxButton GetAutoplayButton()
		{
			return m_autoplayButton;
		}

		public virtual RxButton GetAutoplayOptionsButton()
		{
			return m_autoplayOptionsButton;
		}

		/// <summary>
		/// Adds a debug button for each id in tester_bundle_ids that the cash bundle manager knows.
		/// The index counts only bundles that were found, so buttons sit 110 px apart leftward from
		/// the debug pod and 120 px above it.
		/// </summary>
		public virtual void RefreshCashBundleDebugButtons()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			Array bundleIds = RxLaunchParameters.GetArray("tester_bundle_ids");
			if (bundleIds == null)
			{
				return;
			}
			int buttonIndex = 0;
			string bundleId = default(string);
			RxCashBundle rxCashBundle = default(RxCashBundle);
			int buttonX = default(int);
			int buttonY = default(int);
			foreach (object item in bundleIds)
			{
				bundleId = Convert.ToString(item);
				rxCashBundle = RxCashBundleManager.instance.GetBundle(bundleId);
				if (rxCashBundle != null)
				{
					// For example, the second found bundle is placed at the debug pod's x minus
					// 110.
					buttonX = (int)(m_debugPod.x - buttonIndex * 110);
					buttonY = (int)(m_debugPod.y - 120.0);
					GenerateCashBundleDebugButton(buttonIndex, buttonX, buttonY, rxCashBundle);
					buttonIndex++;
				}
			}
		}

		/// <summary>
		/// Reuses the button at index i when one exists, or creates, stores and adds a new one. The
		/// label is 1-based, and the callback is replaced so it opens the given bundle.
		/// </summary>
		private void GenerateCashBundleDebugButton(int i, int x, int y, RxCashBundle bundle)
		{
			RxButton rxButton = (m_cashBundleDebugButtons.length <= i) ? null : m_cashBundleDebugButtons[i];
			if (rxButton == null)
			{
				rxButton = new RxButton("3d_hud", "misc/(button)debugButton", true);
				m_cashBundleDebugButtons.push(rxButton);
				addChild(rxButton);
			}
			rxButton.SetLabel("Bundle #" + (i + 1));
			rxButton.x = x;
			rxButton.y = y;
			rxButton.SetCallback(delegate ()
			{
				Rx3DDialogManager.instance.ShowCashBundleOfferDialog(bundle);
			});
		}
	}
}
