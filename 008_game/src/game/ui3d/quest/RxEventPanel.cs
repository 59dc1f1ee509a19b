/*
 * Lists scheduled event missions in collapsible categories and shows the selected mission's
 * details, with play, unlock and finish actions. RegisterSkinParts binds each skin element through
 * a callback. When the children are built, OnChildrenCreated attaches the scrollbar and
 * InitializeView fills the category list through UpdateMissionList. Selection events from the
 * category cells set m_selectedMissionData and m_missionIndex. GetSelectedMissionId and
 * GetSelectedMissionScheduleData read that pair, UpdateInfoView redraws every detail part from it,
 * and LayoutChildren then stacks the parts vertically. Pressing play sets the busy state and sends
 * a request; the result event either asks for a map change or shows an error, then clears the busy
 * state. Listeners are added when the panel joins the stage and removed when it leaves, and on
 * leaving the panel records which categories were open.
 */
using flash.events;
using _root;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.layouts;
using game.ui3d.panels;
using game.ui3d.store;
using game.ui.core;
using game.ui.events;
using game.localization;
using game.ui3d.graphics.utils;
using game.ui.data;
using game.ui.utils;
using game.asset;
using game.actor;
using game.events;
using game.managers;
using game.messages.mission;
using game.messages.telemetry;
using game.mission;
using game.network;
using game.scoring;
using game.specialevents;
using game.telemetry;
using engine.core;
using engine.localization;
using engine.social;
using engine.sound;
using game.scene;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using Array = _root.Array;

namespace game.ui3d.quest
{
	public class RxEventPanel : RxPanel
	{
		/// <summary>
		/// Shared by all instances so that the spacing launch parameters are read once, by the
		/// first panel constructed. Until then the literal values below are in effect.
		/// </summary>
		private static bool s_initialized = false;
		/// <summary>
		/// Each spacing value is added to the running y in LayoutChildren before the matching part
		/// is placed. The negative bonus values pull a part up over the previous part's bottom
		/// edge.
		/// </summary>
		private static double s_missionTitleExtraSpacing = 0;
		private static double s_missionPartExtraSpacing = 3;
		private static double s_missionMasteryExtraSpacing = 3;
		private static double s_missionElementalInfoExtraSpacing = 10;
		private static double s_missionDescExtraSpacing = 10;
		private static double s_objectivesListExtraSpacing = 5;
		private static double s_rewardTitleExtraSpacing = 10;
		private static double s_rewardListExtraSpacing = 10;
		private static double s_rewardDividerExtraSpacing = 20;
		private static double s_rewardBonusTitleExtraSpacing = -5;
		private static double s_rewardBonusListExtraSpacing = -5;
		
		protected RxDataGrid m_missionList = null;
		
		protected RxDataGrid m_objectivesList = null;			
		
		protected RxScrollBarBase m_scrollBar = null;
		
		protected RxTextLabel m_missionTitleField = null;
		
		protected RxTextLabel m_missionPartField = null;
		
		protected RxTextLabel m_missionDescriptionField = null;
		
		protected RxTextLabel m_rewardTitleField = null;
		
		protected RxDataGrid m_rewardList = null;
		
		protected RxTextLabel m_masteryLabel = null;
		
		protected RxUI3DElement m_masteryContainer = null;
		
		/// <summary>
		/// A fixed-length vector of five slots, filled by OnSkinPartAdded from parts named
		/// masteryIcon0 to masteryIcon4. A slot with no matching part stays null, and
		/// UpdateInfoView skips it.
		/// </summary>
		protected Vector<RxBitmap> m_masteryIcons = new Vector<RxBitmap>(5, true);
		
		protected RxUI3DElement m_elementalInfo = null;
		protected RxTextLabel m_elementalTypeLabel = null;
		protected RxBitmap m_elementalTypeIcon = null;
		protected RxTextLabel m_elementalWeaknessLabel = null;
		protected RxBitmap m_elementalWeaknessIcon = null;
		protected RxButton m_elementalInfoButton = null;

		protected RxButton m_playButton = null;
		
		protected RxBitmap m_playButtonInset = null;
		
		protected RxUI3DElement m_playButtonInset3 = null;
		
		protected RxBusyIndicator m_busyIndicator = null;
		
		protected RxCurrencyDisplay m_goldCurrencyDisplay = null;
		
		protected RxCurrencyDisplay m_gemCurrencyDisplay = null;

		protected RxBitmap m_rewardDivider = null;
		
		protected RxTextLabel m_rewardBonusTitleField = null;
		
		protected RxDataGrid m_rewardBonusList = null;
		
		protected RxDataGrid m_errorGrid = null;
		
		protected RxButton m_tokenCounter = null;
		
		protected RxTextLabel m_missionExpirationField = null;
		
		protected RxButton m_finishButton = null;
		
		protected RxButton m_unlockButton = null;
		
		protected RxTextLabel m_errorLabel = null;
		
		protected RxButton m_nextButton = null;
		
		protected RxButton m_prevButton = null;
		
		protected RxBitmap m_lockImage = null;
		
		protected RxTextLabel m_lockLabel = null;
		
		protected RxBitmap m_darken = null;

		protected RxTextLabel m_completeLabel = null;
		protected RxUI3DElement m_completeContainer = null;
		protected RxBitmap m_completeLockImage = null;
		
		protected RxCurrencyDisplay m_normalTokenCounter = null;
		protected RxCurrencyDisplay m_goldFarmTokenCounter = null;

		protected RxUI3DElement m_textContainer = null;

		protected RxButton m_goToStoreButton = null;
		
		protected RxButton m_faqButton = null;
		
		protected RxButton m_playerEventLeaderboardButton = null;
		
		protected RxButton m_achievementsButton = null;
		
		/// <summary>
		/// Written only by ToggleBusyIndicator. While it is true, UpdateInfoView hides the play
		/// button, error grid, error label, FAQ, leaderboard and achievements buttons.
		/// </summary>
		protected bool m_busy = false;
		
		/// <summary>
		/// Together with m_selectedRendererIndex, lets OnMissionGroupRendererAdded restore the
		/// highlighted row when the list recreates category cells. -1 means no selection.
		/// </summary>
		protected int m_selectedCategoryIndex = -1;
		
		protected int m_selectedRendererIndex = -1;
		
		/// <summary>
		/// The row whose data is currently selected. UpdateInfoView calls SetData on it whenever a
		/// schedule entry is selected, so it has to be set together with m_selectedMissionData.
		/// </summary>
		protected RxEventListRenderer m_selectedRenderer = null;
		
		/// <summary>
		/// The chapters of the selected mission group. Entry 0 supplies the start and end dates
		/// used by Update and OnMissionSelected, and the unlock price is always looked up on entry
		/// 0.
		/// </summary>
		protected Vector<RxMission_MissionScheduleData> m_selectedMissionData = null;
		
		/// <summary>
		/// Chapter index into m_selectedMissionData. A value of -1, or any value past the end,
		/// makes both selection getters return null.
		/// </summary>
		protected int m_missionIndex = -1;
		
		/// <summary>
		/// m_started and m_expired are latches, so Update raises the start refresh and the expiry
		/// refresh only once per selection. OnMissionSelected recomputes both flags.
		/// </summary>
		protected bool m_started = false;

		protected bool m_expired = false;
		
		/// <summary>
		/// The hero level the list was last built for. The hero init and level-up handlers rebuild
		/// the list only when the level differs from this value.
		/// </summary>
		protected int m_heroLevel = -1;

		/// <summary>
		/// Set after a map change is requested, so UpdateButtonStates keeps play disabled. It is
		/// cleared by the next RxCanChangeMap event or by leaving the stage.
		/// </summary>
		protected bool m_requestedMapChanged = false;
		
		/// <summary>
		/// A dynamic object mapping group names to open flags, written in OnRemovedFromStage.
		/// UpdateMissionList sets it back to null when IsTutorialComplete returns true, which the
		/// base version always does.
		/// </summary>
		protected dynamic m_categoryOpenStates = null;

		private RxUI3DElement m_bonusDrapes = null;
		private RxTextLabel m_eventRewardsTitle = null;


		public RxEventPanel(string xflFileName) : base(xflFileName)
		{
			m_animationsEnabled = false;
			
			transformCenter = "center";
			
			// The first panel copies every spacing value from the launch parameters. Later panels
			// reuse those static values without reading the parameters again.
			if (!s_initialized)
			{
				s_initialized = true;
				
				s_missionTitleExtraSpacing = RxLaunchParameters.GetNumber("missionTitleExtraSpacing");
				
				s_missionPartExtraSpacing = RxLaunchParameters.GetNumber("missionPartExtraSpacing");
				
				s_missionMasteryExtraSpacing = RxLaunchParameters.GetNumber("missionMasteryExtraSpacing");
				
				s_missionElementalInfoExtraSpacing = RxLaunchParameters.GetNumber("missionElementalInfoExtraSpacing");
				
				s_missionDescExtraSpacing = RxLaunchParameters.GetNumber("missionDescExtraSpacing");
				
				s_objectivesListExtraSpacing = RxLaunchParameters.GetNumber("objectivesListExtraSpacing");
				
				s_rewardTitleExtraSpacing = RxLaunchParameters.GetNumber("rewardTitleExtraSpacing");
				
				s_rewardListExtraSpacing = RxLaunchParameters.GetNumber("rewardListExtraSpacing");
				
				s_rewardDividerExtraSpacing = RxLaunchParameters.GetNumber("rewardDividerExtraSpacing");			
				
				s_rewardBonusTitleExtraSpacing = RxLaunchParameters.GetNumber("rewardBonusTitleExtraSpacing");
				
				s_rewardBonusListExtraSpacing = RxLaunchParameters.GetNumber("rewardBonusListExtraSpacing");
			}
		}
		
		override protected void RegisterSkinParts()
		{
			// These locals are assigned inside the leaderboard button callback when that part is
			// bound, and are used only there.
			bool isUnlocked = false;
			bool isLeaderboardEventActive = false;

			// Every DefineSkinPart call passes a part name, a flag (true up to
			// gold/gem/title/label, false from rewardDivider on) and a callback that stores the
			// element and wires it.
			DefineSkinPart("missionList", true, new Action<RxDataGrid>(delegate(RxDataGrid element)
			{
				m_missionList = element;

				RxLinearLayout layout = m_missionList.GetLayout() as RxLinearLayout;
				if (layout != null)
				{
					// The layout is told to create all items and to drop cached sizes.
					// getChildByName, OnMissionSelected and OnRemovedFromStage fetch category
					// cells by index across the whole list.
					layout.SetCreateAllItems(true);
					layout.ClearItemSizes();
				}

				// Each category cell added to the list gets its selection listeners in
				// OnMissionGroupRendererAdded. The final true is Flash's weak-reference flag, so
				// the listener does not keep the panel alive.
				m_missionList.addEventListener("childAdded", OnMissionGroupRendererAdded, false, 0, true);
				// Keeps the scrollbar height equal to the list height.
				m_missionList.addEventListener("resize", OnMissionListResized, false, 0, true);
				
				return;
			}));

			DefineSkinPart("objectivesList", true, new Action<RxDataGrid>(delegate(RxDataGrid element)
			{
				m_objectivesList = element;
				
				// The objectives list is display-only and ignores the mouse.
				m_objectivesList.mouseChildren = false;
				m_objectivesList.mouseEnabled = false;
				
				m_objectivesList.addEventListener("resize", OnMissionInfoResized, false, 0, true);
				
				RxLinearLayout layout = m_objectivesList.GetLayout() as RxLinearLayout;
				if (layout != null)
				{
					// Sizing to content lets the list's bottom grow with the number of objectives.
					// Its resize event then reruns LayoutChildren so the reward block moves down.
					layout.SetSizeToContent(true);
					layout.ClearItemSizes();
				}
				
				return;
			}));

			DefineSkinPart("scrollBar", true, new Action<RxScrollBarBase>(delegate(RxScrollBarBase element)
			{
				m_scrollBar = element;
				
				return;
			}));
			
			DefineSkinPart("closeButton", true, new Action<RxButton>(delegate(RxButton element)
			{
				m_closeButton = element;
				
				// The close button hides the panel. ToggleBusyIndicator disables it while a play
				// request is pending.
				m_closeButton.SetCallback(Hide);

				return;
			}));

			DefineSkinPart("missionTitleField", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_missionTitleField = element;
				
				// A resize of the title, part, description or reward title field reruns
				// LayoutChildren, so text that wraps to a new height restacks the column.
				m_missionTitleField.addEventListener("resize", OnMissionInfoResized, false, 0, true);
				
				return;
			}));
			
			DefineSkinPart("missionPartField", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_missionPartField = element;	

				m_missionPartField.addEventListener("resize", OnMissionInfoResized, false, 0, true);	
				
				return;
			}));
			
			DefineSkinPart("missionDescriptionField", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_missionDescriptionField = element;
				
				m_missionDescriptionField.addEventListener("resize", OnMissionInfoResized, false, 0, true);
				
				return;
			}));
			
			DefineSkinPart("rewardTitleField", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_rewardTitleField = element;
				
				m_rewardTitleField.SetLocaleId("dialog_bounty_rewards");
				
				m_rewardTitleField.addEventListener("resize", OnMissionInfoResized, false, 0, true);
				
				return;
			}));
			
			DefineSkinPart("rewardList", true, new Action<RxDataGrid>(delegate(RxDataGrid element)
			{
				m_rewardList = element;
				
				// Each reward cell is passed through ConfigureEquipmentSlot as it is added.
				m_rewardList.addEventListener("childAdded", ConfigureEquipmentSlot, false, 0, true);
				
				return;
			}));
			
			DefineSkinPart("elementalInfo", true, new Action<RxUI3DElement>(delegate(RxUI3DElement element)
			{
				m_elementalInfo = element;

				// The elemental parts start hidden. UpdateInfoView shows them only when the
				// mission table has an icon URL for the selected mission.
				m_elementalInfo.visible = false;
			}));
			
			DefineSkinPart("elementalTypeLabel", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_elementalTypeLabel = element;
				
				m_elementalTypeLabel.SetLocaleId("dialog_bounty_elemental_type");
				
				m_elementalTypeLabel.visible = false;
			}));
			
			DefineSkinPart("elementalTypeIcon", true, new Action<RxBitmap>(delegate(RxBitmap element)
			{
				m_elementalTypeIcon = element;
				
				m_elementalTypeIcon.visible = false;
			}));
			
			DefineSkinPart("elementalWeaknessLabel", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_elementalWeaknessLabel = element;
				
				m_elementalWeaknessLabel.SetLocaleId("dialog_bounty_elemental_weakness");
				
				m_elementalWeaknessLabel.visible = false;
			}));
			
			DefineSkinPart("elementalWeaknessIcon", true, new Action<RxBitmap>(delegate(RxBitmap element)
			{
				m_elementalWeaknessIcon = element;
				
				m_elementalWeaknessIcon.visible = false;
			}));	
			
			DefineSkinPart("elementalInfoButton", true, new Action<RxButton>(delegate(RxButton element)
			{
				m_elementalInfoButton = element;
				
				m_elementalInfoButton.SetLocaleId("dialog_skills_elemental_info_button_label");
				
				m_elementalInfoButton.SetCallback(OnElementalInfoButtonClicked);

				// This button's visibility comes only from the launch parameter; nothing else in
				// this panel changes it.
				m_elementalInfoButton.visible = RxLaunchParameters.GetBoolean("useElementalInfoButton");
			}));
			
			DefineSkinPart("playButton", true, new Action<RxButton>(delegate(RxButton element)
			{
				m_playButton = element;
				
				m_playButton.SetCallback(OnPlayButtonClicked);
				
				return;
			}));
			
			DefineSkinPart("playButtonInset3", true, new Action<RxUI3DElement>(delegate(RxUI3DElement element)
			{
				m_playButtonInset3 = element;

				return;
			}));
			
			DefineSkinPart("playButtonInset", true, new Action<RxBitmap>(delegate(RxBitmap element)
			{
				m_playButtonInset = element;
				
				return;
			}));
			
			DefineSkinPart("busyIndicator", true, new Action<RxBusyIndicator>(delegate(RxBusyIndicator element)
			{
				m_busyIndicator = element;
				
				// Applies the current busy state to an indicator bound late. The call also reaches
				// UpdateInfoView, which returns early until the children exist.
				ToggleBusyIndicator(m_busy);
				
				return;
			}));

			DefineSkinPart("goldCurrencyDisplay", true, new Action<RxCurrencyDisplay>(delegate(RxCurrencyDisplay element)
			{
				m_goldCurrencyDisplay = element;				

				m_goldCurrencyDisplay.SetCurrencyItemName("gold");

				return;
			}));
			
			DefineSkinPart("gemCurrencyDisplay", true, new Action<RxCurrencyDisplay>(delegate(RxCurrencyDisplay element)
			{
				m_gemCurrencyDisplay = element;
				
				m_gemCurrencyDisplay.SetCurrencyItemName("platinum");
				
				return;
			}));
			
			DefineSkinPart("titleField", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				// titleField and labelField are handed to virtual hooks that do nothing here.
				this.InitializeTitleField(element);
				
				return;
			}));
			
			DefineSkinPart("labelField", true, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				this.InitializeLabelField(element);
				
				return;
			}));
			
			DefineSkinPart("rewardDivider", false, new Action<RxBitmap>(delegate(RxBitmap element)
			{
				m_rewardDivider = element;
				
				return;
			}));
			
			DefineSkinPart("bonusRewardTitleField", false, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_rewardBonusTitleField = element;
				
				m_rewardBonusTitleField.SetLocaleId("dungeon_bonus_title");
				
				return;
			}));
			
			DefineSkinPart("bonusRewardList", false, new Action<RxDataGrid>(delegate(RxDataGrid element)
			{
				m_rewardBonusList = element;
				
				return;
			}));
			
			DefineSkinPart("bonusButton", false, new Action<RxButton>(delegate(RxButton element)
			{
				// This element is not kept in a field. It is hidden on binding and nothing in this
				// panel shows it again.
				element.SetCallback(OnBonusButtonClicked);
				
				element.SetLocaleId("button_label_dungeon_bonus_objectives");

				element.visible = false;
				
				return;
			}));
			
			DefineSkinPart("errorGrid", false, new Action<RxDataGrid>(delegate(RxDataGrid element)
			{
				m_errorGrid = element;
				
				return;
			}));
			
			DefineSkinPart("dungeonTokenCounter", false, new Action<RxButton>(delegate(RxButton element)
			{
				m_tokenCounter = element;
				
				// The tooltip object is built from parallel arrays of property names and values.
				m_tokenCounter.SetTooltip(Object_fn.Object(new string[] {"width", "localeId"}, new object[] {250, "LABEL_BUY_MORE_GOLD"}));
				
				m_tokenCounter.SetCallback(OnBuyGoldButtonClicked);
				
				return;
			}));
			
			DefineSkinPart("missionExpirationField", false, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_missionExpirationField = element;
				
				return;
			}));
			
			DefineSkinPart("finishButton", false, new Action<RxButton>(delegate(RxButton element)
			{
				m_finishButton = element;
				
				// The finish and unlock buttons both go through RequestPurchase, which receives 6
				// and 5 respectively from the callback argument array.
				m_finishButton.SetCallback(RequestPurchase, new Array() {6});
				
				return;
			}));
			
			DefineSkinPart("unlockButton", false, new Action<RxButton>(delegate(RxButton element)
			{
				m_unlockButton = element;
				
				m_unlockButton.SetCallback(RequestPurchase, new Array() {5});
				
				return;
			}));
			
			DefineSkinPart("errorLabel", false, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_errorLabel = element;
				
				m_errorLabel.SetMaxLines(2,true);
				
				return;
			}));
			
			DefineSkinPart("nextButton", false, new Action<RxButton>(delegate(RxButton element)
			{
				m_nextButton = element;
				
				m_nextButton.SetCallback(OnNextButtonClicked);
				
				return;
			}));
			
			DefineSkinPart("prevButton", false, new Action<RxButton>(delegate(RxButton element)
			{
				m_prevButton = element;
				
				m_prevButton.FlipBackgroundImage(true);
				
				m_prevButton.SetCallback(OnPreviousButtonClicked);
				
				return;
			}));
			
			DefineSkinPart("lockImage", false, new Action<RxBitmap>(delegate(RxBitmap element)
			{
				m_lockImage = element;
				
				return;
			}));
			
			DefineSkinPart("lockLabel", false, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_lockLabel = element;
				
				m_lockLabel.SetMaxLines(2, true);
				
				return;
			}));
			
			DefineSkinPart("darken", false, new Action<RxBitmap>(delegate(RxBitmap element)
			{
				m_darken = element;
				
				return;
			}));

			DefineSkinPart("completeLabel", false, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_completeLabel = element;
				
				m_completeLabel.SetMaxLines(2,true);
				
				return;
			}));

			DefineSkinPart("completeContainer", false, new Action<RxUI3DElement>(delegate(RxUI3DElement element)
			{
				m_completeContainer = element;				
				return;
			}));
			
			DefineSkinPart("completeLockImage", false, new Action<RxBitmap>(delegate(RxBitmap element)
			{
				m_completeLockImage = element;				
				return;
			}));
			
			DefineSkinPart("normalTokenCounter", false, new Action<RxCurrencyDisplay>(delegate(RxCurrencyDisplay element)
			{
				m_normalTokenCounter = element;
				
				m_normalTokenCounter.SetCurrencyItemName("special_event_currency_entry");

				// The token counters bind to the local player now and are bound again on every
				// UpdateTokenCounts. They are hidden only when the store-mode parameter exists and
				// is false; if it is absent they stay visible.
				m_normalTokenCounter.SetHero(RxHeroLocal.FindPlayer());
				
				m_normalTokenCounter.SetCallback(OnBuyTokenButtonClicked, new Array() {"special_event_currency_entry"});

				if (RxLaunchParameters.Exists("inventory_store_mode_enabled") && !RxLaunchParameters.GetBoolean("inventory_store_mode_enabled"))
				{
					m_normalTokenCounter.visible = false;
				}

				return;
			}));

			DefineSkinPart("goldTokenCounter", false, new Action<RxCurrencyDisplay>(delegate(RxCurrencyDisplay element)
			{
				m_goldFarmTokenCounter = element;
				
				m_goldFarmTokenCounter.SetCurrencyItemName("special_event_currency_goldbar");

				m_goldFarmTokenCounter.SetHero(RxHeroLocal.FindPlayer());
				
				m_goldFarmTokenCounter.SetCallback(OnBuyTokenButtonClicked, new Array() {"special_event_currency_goldbar"});

				if (RxLaunchParameters.Exists("inventory_store_mode_enabled") && !RxLaunchParameters.GetBoolean("inventory_store_mode_enabled"))
				{
					m_goldFarmTokenCounter.visible = false;
				}

				return;
			}));

			DefineSkinPart("textContainer", false, new Action<RxUI3DElement>(delegate(RxUI3DElement element)
			{
				m_textContainer = element;

				// A resize of the text container invalidates the panel bounds so layout runs
				// again.
				m_textContainer.addEventListener("resize", OnTextContainerResized, false, 0, true);

				return;
			}));			

			DefineSkinPart("goToStoreButton", false, new Action<RxButton>(delegate(RxButton element)
			{
				m_goToStoreButton = element;
				
				m_goToStoreButton.SetTooltip("tooltip_go_to_store");
				
				m_goToStoreButton.SetCallback(OnGoToStoreButtonClicked);
				
				// Like the token counters, the store button and its inset are hidden only when the
				// store-mode launch parameter exists and is false.
				m_goToStoreButton.SetLocaleId("label_event_store");

				m_goToStoreButton.enabled = true;

				if (RxLaunchParameters.Exists("inventory_store_mode_enabled") && !RxLaunchParameters.GetBoolean("inventory_store_mode_enabled"))
				{
					m_goToStoreButton.visible = false;
				}
				
				return;
			}));

			DefineSkinPart("goToStoreButtonInset", false, new Action<RxUI3DElement>(delegate(RxUI3DElement element)
			{		
				if (RxLaunchParameters.Exists("inventory_store_mode_enabled") && !RxLaunchParameters.GetBoolean("inventory_store_mode_enabled"))
				{
					element.visible = false;
				}
				
				return;
			}));			

			DefineSkinPart("faqButton", false, new Action<RxButton>(delegate(RxButton element)
			{
				m_faqButton = element;
				
				m_faqButton.SetCallback(OnFAQButtonClicked);
				
				m_faqButton.SetLocaleId("guild_inspect_tab_info");

				return;
			}));
			
			DefineSkinPart("playerEventLeaderboardButton", false, new Action<RxButton>(delegate(RxButton element)
			{
				bool two = true;
				m_playerEventLeaderboardButton = element;
				
				m_playerEventLeaderboardButton.SetCallback(OnPlayerEventLeaderboardButtonClicked);
				
				m_playerEventLeaderboardButton.SetLocaleId("guild_inspect_tab_info");
				
				m_playerEventLeaderboardButton.SetCounterValue();

				// The leaderboard button is shown only when the guild UI button is shown, that
				// named mission is complete and a leaderboard event is active. UpdateInfoView
				// checks the same conditions again and also requires that the panel is not busy.
				isUnlocked = RxGuildManager.instance.IsShowGuildUIButton() && RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b");
				isLeaderboardEventActive = RxSpecialEventsManager.instance.IsLeaderboardEventActive() == two;
				m_playerEventLeaderboardButton.visible = isUnlocked && (isLeaderboardEventActive != false);
				return;
			}));
			
			DefineSkinPart("achievementsButton", false, new Action<RxButton>(delegate(RxButton element)
			{
				m_achievementsButton = element;
				
				m_achievementsButton.SetCallback(OnAchievementsButtonClicked);
				
				m_achievementsButton.SetLocaleId("label_achievements");
				
				m_achievementsButton.SetCounterValue();
				
				// The unlock check applies only at binding; UpdateInfoView later sets this
				// button's visibility from m_busy alone.
				m_achievementsButton.visible = RxMissionManager.instance.IsAchievementsButtonUnlocked();

				return;
			}));

			DefineSkinPart("bonusDrapes", false, new Action<RxUI3DElement>(delegate(RxUI3DElement element)
			{
				m_bonusDrapes = element;				
				return;
			}));

			DefineSkinPart("eventRewardsTitle", false, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_eventRewardsTitle = element;
				m_eventRewardsTitle.SetLocaleId("dialog_bounty_event_rewards");
				return;
			}));

			DefineSkinPart("starMastery", false, new Action<RxUI3DElement>(delegate(RxUI3DElement element)
			{
				m_masteryContainer = element;
				return;
			}));

			DefineSkinPart("masteryLabel", false, new Action<RxTextLabel>(delegate(RxTextLabel element)
			{
				m_masteryLabel = element;
				m_masteryLabel.SetLocaleId("label_mastery_level_with_colon");
				return;
			}));	

		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);

			// "masteryIcon" is 11 characters long, so substr(11) keeps the suffix. For example
			// masteryIcon3 fills slot 3, and suffixes outside 0 to 4 are ignored.
			if (name.indexOf("masteryIcon") == 0)
			{
				int level = PSConverter.ToInt(name.substr(11));
				if (level >= 0 && level < m_masteryIcons.length)
				{
					m_masteryIcons[level] = element as RxBitmap;
				}
			}
		}

		virtual protected void OnTextContainerResized(Event @event)
		{
			InvalidateBounds();
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			// If children fail to build, nothing is bound to the scrollbar and the view is never
			// filled.
			if (success)
			{
				if (m_missionList != null)
				{
					m_missionList.SetScrollBarComponent(m_scrollBar);
				}
				
				InitializeView();
			}
		}
		
		public override RxUI3DElement getChildByName(string name)
		{
			// A name of the form mission-<id> resolves to the row of the group that contains that
			// id in any chapter. The search walks categories, then groups, then parts. For
			// example, id "m" as the second part of group 2 in category 1 returns cell 2 of
			// category cell 1's inner grid. An unmatched id falls through to the base lookup.
			if (name.indexOf("mission-") == 0)
			{
				string missionId = name.substr("mission-".Length);
				
				if (null != missionId)
				{
					RxIDataCollection categoryDataCollection = m_missionList.GetDataProvider();
					
					if (null != categoryDataCollection)
					{
						for (int catIndex = 0; catIndex < categoryDataCollection.GetLength(); catIndex++)
						{
							RxBountyListGroupData groupData = categoryDataCollection.GetItemAt(catIndex) as RxBountyListGroupData;

							for (int viewIndex = 0; viewIndex < groupData.viewData.GetLength(); viewIndex++)
							{
								Vector<RxMission_MissionScheduleData> missionParts = groupData.viewData.GetItemAt(viewIndex) as Vector<RxMission_MissionScheduleData>;

								foreach (RxMission_MissionScheduleData missionData in missionParts)
								{
									if (missionData.missionId == missionId)
									{
										RxEventListCollapsibleView collapsibleView = m_missionList.GetCellForIndex(catIndex) as RxEventListCollapsibleView;
										return collapsibleView.dataGrid.GetCellForIndex(viewIndex);
									}
								}
							}
						}
					}
				}
			}
			
			return base.getChildByName(name);
		}
		
		virtual protected void InitializeTitleField(RxTextLabel element)
		{
		}
		
		virtual protected void InitializeLabelField(RxTextLabel element)
		{
		}
		
		private void OnBonusButtonClicked()
		{
			// Opens the bonus panel for the selected chapter's mission id, which is null when
			// nothing is selected.
			var dungeonBonusObjectivesPanel = new RxDungeonBonusPanel(GetSelectedMissionId());
			dungeonBonusObjectivesPanel.Show();
		}
		
		private void OnBuyGoldButtonClicked()
		{
			RxPurchaseManager3D.ShowBuyGoldDialog();
		}
		
		private void ConfigureEquipmentSlot(RxDataGridEvent @event)
		{
			var equipmentSlot = @event.child as RxEquipmentSlot;
			if (equipmentSlot != null)
			{
				// The same fixed flag value is applied to every reward slot.
				equipmentSlot.ConfigureFlags(49957u);
			}
		}
		
		private void RequestPurchase(int operation)
		{
			if (null == m_selectedMissionData)
			{
				return;
			}
			
			// Operation 5 always prices the group's first part; any other operation prices the
			// selected chapter.
			string missionId = (operation == 5) ? m_selectedMissionData[0].missionId : GetSelectedMissionId();
			
			var priceInfo = RxMissionManager.GetCostForMissionOperation(operation, missionId);
			
			if (null != priceInfo)
			{
				string logContext = null;
				
				// Operation 6 on mission "m1" logs with context "completeMission_m1". Any other
				// operation value leaves the prefix null, and C# concatenation turns that into
				// just the mission id.
				switch(operation)
				{
				case 5:
				{
					logContext = "unlockMission_";
					break;
				}
				
				case 6:
				{
					logContext = "completeMission_";
					break;
				}
				}
				
				RxTelemetry_UIInfo logUIInfo = new RxTelemetry_UIInfo();
				logUIInfo.contextId = logContext + missionId;
				
				// The confirmation dialog opens only if the purchase requirement check passes. The
				// dialog is passed to its own hide callback so OnConfirmDialogClosed can read the
				// result.
				if (RxPurchaseManager3D.CheckPurchaseRequirements((uint)priceInfo.currency, (uint)priceInfo.price, logUIInfo))
				{
					var confirmDialog = new RxBountyConfirmDialog();
					
					confirmDialog.SetOperation(operation, missionId);
					
					confirmDialog.SetHideCallback(OnConfirmDialogClosed, new Array() {confirmDialog});
					
					confirmDialog.ShowModal();
				}
			}
		}
		
		private void OnNextButtonClicked()
		{
			// SetSelectedChapter bounds-checks the index, so these two buttons do nothing at the
			// first or last chapter.
			SetSelectedChapter(m_missionIndex + 1);
		}
		
		private void OnPreviousButtonClicked()
		{
			SetSelectedChapter(m_missionIndex - 1);
		}

		private void OnBuyTokenButtonClicked(string tokenName)
		{
			int currentlyVisibleDialogsCount = Rx3DDialogManager.instance.GetNumModalDialogs();
			int keepDarken = currentlyVisibleDialogsCount == 0 ? -1 : 9;
			
			//prevent destroy of bounty panel since vendor spawner already created in case we're coming from bounty panel,
			//we still want to keep dimmer in this case
			RxShopPanel.ToggleShop(false, "events", "hud_event_currency", keepDarken, "bounty");
		}
		
		private void OnFAQButtonClicked()
		{
			// The FAQ, achievements and store buttons record "bounty" as the last panel seen
			// before opening another panel.
			Rx3DDialogManager.instance.SetLastPanelSeen("bounty", string.Empty);
			
			Rx3DDialogManager.instance.ToggleLeaderboardFAQ();
		}

		private void OnPlayerEventLeaderboardButtonClicked()
		{
			Rx3DDialogManager.instance.ShowLeaderboardPanel("event", "bounty");
		}
		
		private void OnAchievementsButtonClicked()
		{
			Rx3DDialogManager.instance.SetLastPanelSeen("bounty", string.Empty);
			
			Rx3DDialogManager.instance.ShowGamePanel("achievements", "achievements_02_events");
		}
		
		private void OnGoToStoreButtonClicked()
		{
			Rx3DDialogManager.instance.SetLastPanelSeen("bounty", string.Empty);
			
			Rx3DDialogManager.instance.ShowGamePanel("shop", "events", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
		}
		
		private void OnConfirmDialogClosed(RxBountyConfirmDialog dialog)
		{
			// After a confirmed purchase, operation 6 closes the panel and the list cells refresh
			// to show the new state. The detail view refreshes even when the dialog was cancelled.
			if (dialog.WasPurchasedClicked())
			{
				if (dialog.GetOperation() == 6)
				{
					Hide();
				}
				
				if (m_missionList != null)
				{
					m_missionList.RefreshCells();
				}
			}

			UpdateInfoView();
		}
		
		private void InitializeView()
		{
			if (!m_childrenCreated)
			{
				return;
			}
			
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (null != hero)
			{
				// Recording the level here lets later hero events tell whether the list needs
				// rebuilding.
				m_heroLevel = hero.GetLevel();
			}
			
			UpdateMissionList();
		}
		
		virtual protected void UpdateMissionList()
		{
			string subType;
			RxMission_MissionScheduleData missionData;
			
			dynamic missionSubTypes = Object_fn.Object();
			double now = RxDate.Now();
			
			// Sort mission groups by their sort order
			Vector<RxEventListGroupData> missionCategories = new Vector<RxEventListGroupData>();
			// concat returns a new vector, so sorting it leaves the manager's group order
			// untouched. Groups are ordered by EventSortFunc.
			Vector<Vector<RxMission_MissionScheduleData>> sortedPartsByCategory = RxMissionManager.instance.GetMissionScheduleGroupData().concat();
			sortedPartsByCategory.sort(EventSortFunc);
			
			if (IsTutorialComplete())
			{
				// With the base hook always returning true, saved open states are discarded before
				// every rebuild.
				m_categoryOpenStates = null;
			}

			foreach (Vector<RxMission_MissionScheduleData> missionParts in sortedPartsByCategory)
			{
				// A group's first part decides its category through the mission table's subType
				// column. Groups with a null or empty subtype, or rejected by IsMissionDataValid,
				// are skipped.
				missionData = missionParts[0];
				subType = RxGlobalAssets.s_missionCSV.GetMappedString("subType", missionData.missionId);
				if (subType == null || string.Empty == subType || !IsMissionDataValid(missionData, subType))
				{
					continue;
				}
				
				// missionSubTypes maps each subtype to its index in missionCategories, so
				// categories appear in the order their first group is met.
				if (!missionSubTypes.hasOwnProperty(subType))
				{
					RxEventListGroupData newGroupData = new RxEventListGroupData();
					newGroupData.groupName = subType;
					newGroupData.headerData = subType;
					newGroupData.viewData = new RxArrayCollection(null);
					
					missionSubTypes[subType] = missionCategories.length;
					missionCategories.push(newGroupData);
				}
				
				// Set open/closed status of category
				bool openStatus = IsOpenCategory(missionData, subType);
				// The flag works as a logical OR: one open-eligible group keeps its category open.
				missionCategories[missionSubTypes[subType]].open = missionCategories[missionSubTypes[subType]].open ? missionCategories[missionSubTypes[subType]].open : openStatus;
				missionCategories[missionSubTypes[subType]].viewData.AddItem(missionParts);
			}
			
			if (m_missionList != null)
			{
				if (missionCategories != null)
				{
					missionCategories.sort(EventGroupSortFunc);
					
					// Keeps only the open category with the highest index after sorting. For
					// example, flags [true, false, true] become [false, false, true]. If none are
					// open, the first category is opened, so [false, false] becomes [true, false].
					int numOpened = -1;
					for (int i = (int)(missionCategories.length - 1); i >= 0; i--)
					{
						RxEventListGroupData currData = missionCategories[i];
						
						if (currData.open)
						{
							if (numOpened == -1)
							{
								numOpened = i;
							}
							else
							{
								currData.open = false;
							}
						}
					}
					
					if (missionCategories.length > 0 && numOpened == -1)
					{
						missionCategories[0].open = true;
					}
					
					// A new collection replaces the old one, so category cells are recreated.
					// OnMissionGroupRendererAdded restores the selection from the saved indices.
					m_missionList.SetDataProvider(new RxArrayCollection(missionCategories));
				}
				
				// SelectCurrentMission does nothing here. The detail view is redrawn from whatever
				// selection remains.
				SelectCurrentMission();
				UpdateInfoView();
			}
		}
		
		virtual protected bool IsTutorialComplete()
		{
			return true;
		}
		
		virtual protected bool IsMissionDataValid(RxMission_MissionScheduleData missionData, string subType)
		{
			return true;
		}
		
		virtual protected bool IsOpenCategory(RxMission_MissionScheduleData missionData, string subType)
		{
			return true;
		}
		
		/// <summary>
		/// Compares the first part of each group by bountySortOrder, where a missing value counts
		/// as 0. Ties fall back to missionRow. After that, a 0 sorts last. For example, orders 0
		/// and 4 return 1, so A goes after B. Orders 2 and 4 return -1. Equal orders of 3 with rows
		/// 7 and 5 return 1.
		/// </summary>
		virtual protected double EventSortFunc(object a, object b)
		{
			RxMission_MissionScheduleData missionA = ((dynamic)a)[0];
			RxMission_MissionScheduleData missionB = ((dynamic)b)[0];
			
			int sortOrderA = RxGlobalAssets.s_missionCSV.GetMappedInt("bountySortOrder", missionA.missionId, 0);
			int sortOrderB = RxGlobalAssets.s_missionCSV.GetMappedInt("bountySortOrder", missionB.missionId, 0);
			
			if (sortOrderA == sortOrderB)
			{
				sortOrderA = missionA.missionRow;
				sortOrderB = missionB.missionRow;
			}
			
			
			if (sortOrderA == sortOrderB)
			{
				return 0;
			}
			
			// Whenever dealing with unset sort orders, push them to end of list
			if (sortOrderA == 0)
			{
				return 1;
			}
			
			if (sortOrderB == 0)
			{
				return -1;
			}
			
			return sortOrderA >= sortOrderB ? 1 : -1;
		}
		
		virtual protected double EventGroupSortFunc(object a, object b)
		{
			// Returning 0 for every pair leaves the category order to the sort itself.
			return 0;
		}
		
		virtual protected void SelectCurrentMission()
		{
		}
		
		private void OnLocaleChange(Event @event)
		{
			UpdateInfoView();
		}
		
		virtual protected void UpdateInfoView()
		{
			// Returns until skin parts exist and the list is bound, so the early calls made during
			// construction and binding are harmless.
			if (!m_childrenCreated || null == m_missionList)
			{
				return;
			}
			
			// canPlayRes is a bit set from the mission manager, tested bit by bit in the error
			// text helpers. 0 and 16 are the only values that show the play button.
			var canPlayRes = RxMissionManager.instance.CanPlayMission(GetSelectedMissionId());
			RxMission_MissionScheduleData missionScheduleData = GetSelectedMissionScheduleData();
			
			if (null != missionScheduleData)
			{
				string missionId = missionScheduleData.missionId;
				string scheduleId = missionScheduleData.scheduleId;
				
				var completed = RxMissionManager.instance.IsGroupContainingMissionComplete(missionId);
				// Description and objectives show when the group is complete, when this is chapter
				// 0, or when the chapter is not past the group's active index. For example, with
				// active index 1, choosing chapter 2 hides the text, darkens the view and, unless
				// the group is complete, shows the lock.
				var showText = completed || m_missionIndex == 0 || !(m_missionIndex > RxMissionManager.instance.GetActiveMissionIndexForGroupContainingMission(missionId));
				
				// The mission is marked viewed, and the row gets its own data back so its
				// view-dependent look refreshes.
				RxMissionManager.instance.MarkMissionAsViewed(missionId);
				m_selectedRenderer.SetData(m_selectedRenderer.GetData());
				
				var eventReward = RxMissionManager.IsMissionRewardEventActive(missionId, missionScheduleData.scheduleId);

				if (m_bonusDrapes != null)
				{
					m_bonusDrapes.visible = eventReward;
				}
				
				if (null != m_missionTitleField)
				{
					string title_id = GetMissionTitleFieldId(missionId);
					m_missionTitleField.SetLocaleId(title_id);
				}
				
				if (null != m_missionPartField)
				{
					SetMissionPartFieldId(missionId);
				}
				
				if (null != m_masteryContainer)
				{
					string levelId = RxMissionManager.GetMapNameForMission(missionId);
					
					bool hasScore = RxGlobalAssets.s_levelScoringCSV.RowExists(levelId);
					if (hasScore)
					{
						m_masteryContainer.visible = true;
						
						// Icons below the mastery level show in color and the rest in grayscale.
						// For example, level 3 colors icons 0 to 2 and grays icons 3 and 4.
						int masteryLevel = RxSimulationScoreboard.GetMasteryLevel(levelId);
						for (int masteryLevelIndex = 0; masteryLevelIndex < m_masteryIcons.length; masteryLevelIndex++)
						{
							var masteryLevelIcon = m_masteryIcons[masteryLevelIndex];
							if (masteryLevelIcon != null)
							{
								if (masteryLevel > masteryLevelIndex)
								{
									masteryLevelIcon.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
								}
								else
								{
									masteryLevelIcon.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
								}
							}
						}
					}
					else
					{
						m_masteryContainer.visible = false;
					}
				}
				
				if (null != m_missionDescriptionField)
				{
					string description_id = RxGlobalAssets.s_missionCSV.GetMappedString("uiDescription", missionId);
					m_missionDescriptionField.SetLocaleId(description_id);
					m_missionDescriptionField.visible = showText;
				}
				
				// The elemental block shows when either the type icon or the weakness icon has a
				// URL.
				bool hasElementalInfo = false;
				if (null != m_elementalTypeIcon)
				{
					string typeIcon = RxGlobalAssets.s_missionCSV.GetMappedString("elementalTypeIcon", missionId);
					m_elementalTypeIcon.SetUrl(typeIcon);
					m_elementalTypeIcon.visible = (typeIcon != null);
					
					if (null != m_elementalTypeLabel)
					{
						m_elementalTypeLabel.visible = (typeIcon != null);
					}
					
					hasElementalInfo = (hasElementalInfo || typeIcon != null);
				}
				
				if (null != m_elementalWeaknessIcon)
				{
					string weaknessIcon = RxGlobalAssets.s_missionCSV.GetMappedString("elementalWeaknessIcon", missionId);
					m_elementalWeaknessIcon.SetUrl(weaknessIcon);
					m_elementalWeaknessIcon.visible = (weaknessIcon != null);
					
					if (null != m_elementalWeaknessLabel)
					{
						m_elementalWeaknessLabel.visible = (weaknessIcon != null);
					}
					
					hasElementalInfo = (hasElementalInfo || weaknessIcon != null);
				}
				
				if (null != m_elementalInfo)
				{
					m_elementalInfo.visible = hasElementalInfo;
				}
				
				if (null != m_objectivesList)
				{
					Array objectives = RxMissionManager.instance.GetObjectivesArrayForMission(missionId);
					
					// A new collection is built for each refresh, so the grids always show the
					// latest objectives and rewards.
					m_objectivesList.SetDataProvider(new RxArrayCollection(objectives));
					
					m_objectivesList.visible = showText;
				}
				
				if (null != m_rewardList)
				{
					Vector<RxItemRecord> rewards = RxMissionManager.GetRewardsForMission(missionId, missionScheduleData.scheduleId);

					if (rewards != null)
					{
						m_rewardList.SetDataProvider(new RxArrayCollection(rewards));
					}
					else
					{
						RxLog.Warning("no rewards found for mission", Object_fn.Object(new string[] {"missionId", "scheduledId"}, new object[] {missionId, missionScheduleData.scheduleId}));
					}
				}

				if (null != m_rewardTitleField && null != m_eventRewardsTitle)
				{
					m_eventRewardsTitle.visible = eventReward;
					m_rewardTitleField.visible = !eventReward;
				}
				
				
				// While not busy, the play button and the error grid/label are complementary:
				// results 0 and 16 show play, and every other result shows the error parts.
				var showPlayButton = !m_busy && (canPlayRes == 0 || canPlayRes == 16);
				
				if (null != m_playButton)
				{
					int numPlayItems = 0;
					string playCostImageUrl = string.Empty;
					
					Vector<RxItemRecord> playCostArray = RxMissionManager.instance.GetPlayCostForScheduledMission(scheduleId, false);
					
					// Only the first play cost item is shown; more than one item is logged as an
					// error. A positive quantity switches to the label with a colon.
					if (playCostArray != null && playCostArray.length > 0)
					{
						if (1 < playCostArray.length)
						{
							RxLog.Error("multiple play costs for mission schedule id", Object_fn.Object(new string[] {"scheduleId"}, new object[] {scheduleId}));
						}
						
						playCostImageUrl = RxItemPackageAsset.GetInventoryImageUrl(playCostArray[0].GetBaseDefinition(), true, 3);
						numPlayItems = (int)playCostArray[0].GetQuantity();
					}
					
					m_playButton.SetLocaleId(numPlayItems <= 0 ? "button_label_play" : "button_label_play_with_colon");					
					m_playButton.SetPriceValue(numPlayItems, 0, true, playCostImageUrl, false, true);
					m_playButton.visible = showPlayButton;

					if (null != m_playButtonInset3)
					{
						m_playButtonInset3.visible = m_playButton.visible;
					}
				}

				if (null != m_playButtonInset)
				{
					m_playButtonInset.visible = showPlayButton;					
				}
				
				if (null != m_rewardBonusList)
				{
					Array bonusObjectives = RxMissionManager.instance.GetBonusObjectivesArrayForMission(missionId);
					
					m_rewardBonusList.SetDataProvider(new RxArrayCollection(bonusObjectives));
					
					if (null != m_rewardDivider)
					{
						// The divider and the bonus title follow whether the bonus array is
						// non-null, even when it is empty.
						m_rewardDivider.visible = (bonusObjectives != null);
					}
					
					if (null != m_rewardBonusTitleField)
					{
						m_rewardBonusTitleField.visible = (bonusObjectives != null);
					}
				}
				
				if (null != m_errorGrid)
				{
					m_errorGrid.visible = !m_busy && (canPlayRes != 0 && canPlayRes != 16);

					var errorStringIdArray = GetTextIdsForErrorLabel(canPlayRes);

					m_errorGrid.SetDataProvider(new RxArrayCollection(errorStringIdArray));
				}
				
				if (null != m_lockImage)
				{
					m_lockImage.visible = !showText && !completed;
				}
				
				if (null != m_lockLabel)
				{
					m_lockLabel.visible = !showText && !completed;
					m_lockLabel.text = GetTextForErrorLabel(canPlayRes);
				}
				
				if (null != m_darken)
				{
					m_darken.visible = !showText;
				}

				if (null != m_completeLabel)
				{
					m_completeLabel.text = GetTextForErrorLabel(canPlayRes);
				}
				
				if (null != m_prevButton)
				{
					m_prevButton.visible = m_missionIndex != 0 && m_selectedMissionData.length > 1;
				}
				
				if (null != m_nextButton)
				{
					m_nextButton.visible = m_selectedMissionData.length > 1 && m_missionIndex < m_selectedMissionData.length - 1;
				}
				
				if (m_faqButton != null)
				{
					m_faqButton.visible = !m_busy;
				}

				if (m_playerEventLeaderboardButton != null)
				{
					m_playerEventLeaderboardButton.visible = !m_busy && RxGuildManager.instance.IsShowGuildUIButton() && RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b") && RxSpecialEventsManager.instance.IsLeaderboardEventActive() == true;
				}

				if (m_achievementsButton != null)
				{
					m_achievementsButton.visible = !m_busy;
				}
				
				// The unlock price always comes from the group's first part. The unlock button
				// shows only when the group is complete and the result is exactly 16.
				var priceInfo = RxMissionManager.GetCostForMissionOperation(5, m_selectedMissionData[0].missionId);
				
				if (null != m_unlockButton)
				{
					if (null != priceInfo)
					{
						m_unlockButton.SetPriceValue(priceInfo.price, priceInfo.currency);
						m_unlockButton.visible = completed && canPlayRes == 16;
					}
					
					else
					{
						m_unlockButton.visible = false;
					}
				}
				
				if (m_errorLabel != null)
				{
					m_errorLabel.visible = !m_busy && (canPlayRes != 0 && canPlayRes != 16);
					m_errorLabel.text = GetTextForErrorLabel(canPlayRes);
				}

				if (null != m_finishButton)
				{
					priceInfo = RxMissionManager.GetCostForMissionOperation(6, missionScheduleData.missionId);
					
					if (null != priceInfo)
					{
						m_finishButton.SetPriceValue(priceInfo.price, priceInfo.currency);
						// The finish button shows only when the result is exactly 0 and a finish
						// price exists.
						m_finishButton.visible = canPlayRes == 0;
					}
					
					else
					{
						m_finishButton.visible = false;
					}
				}
				
				if (m_completeContainer != null)
				{
					m_completeContainer.visible = false;
				}
				
				if (m_completeLockImage != null)
				{
					m_completeLockImage.visible = false;
				}

				// The refresh ends with button enable states, currency bindings, an Update(0) that
				// refreshes the date texts, and a bounds invalidation that reruns layout.
				UpdateButtonStates();
				
				UpdateTokenCounts();
				
				Update(0);
				
				InvalidateBounds();
			}
		}
		
		private Vector<object> GetTextIdsForErrorLabel(uint playResult)
		{
			// Builds one {localeId, localeParams} object per recognised result bit, in the order
			// 2, 64, 4, then power score. For example, a result of 6 (bits 2 and 4) yields a
			// prerequisite-mission entry and a level entry. With no selected chapter, the only
			// entry is the unavailable message.
			var stringIdArray = new Vector<object>();
			dynamic countObj = null;
			
			string secondParam = null;
			
			RxMission_MissionScheduleData missionScheduleData = GetSelectedMissionScheduleData();
			if (null != missionScheduleData)
			{
				if ((2 & playResult) != 0)
				{
					Array missionPrereqs = RxMissionManager.GetMissionPrereqsForMission(missionScheduleData.missionId);
					if (null != missionPrereqs)
					{
						// Only the first prerequisite mission is named. Its difficulty label is
						// added unless the difficulty equals 3.
						string missionId = missionPrereqs[0];
						secondParam = RxMissionManager.GetTitleIdForMission(missionId);
						
						if (null != secondParam)
						{
							int difficulty = RxProgressionManager.GetDifficultyForMission(missionId);
							
							if (difficulty != 3)
							{
								countObj = Object_fn.Object();
								countObj.localeId = "dungeon_play_error_mission_with_difficulty_prereq";
								countObj.localeParams = new Array() {secondParam, RxStringUtils.GetStringIdForDifficultyLabel(difficulty, false)};
								
								stringIdArray.push(countObj);
							}
							else 
							{
								countObj = Object_fn.Object();
								countObj.localeId = "dungeon_play_error_mission_prereq";
								countObj.localeParams = new Array() {secondParam};
								
								stringIdArray.push(countObj);
							}
						}
					}
				}
				
				if ((64 & playResult) != 0)
				{	
					// The previous chapter is looked up in the group that holds the first selected
					// part. Chapter 0 has no previous chapter, so no new title is taken.
					Vector<RxMission_MissionScheduleData> missionData = RxMissionManager.instance.GetScheduleInfoForGroupContainingMission(m_selectedMissionData[0].missionId);
					if (null != missionData)
					{
						int missionIndex = missionData.indexOf(missionScheduleData);
						int prevMissionIndex = missionIndex - 1;
						if (prevMissionIndex >= 0)
						{
							secondParam = RxMissionManager.GetTitleIdForMission(missionData[prevMissionIndex].missionId);
						}
					}
					
					if (null != secondParam)
					{
						countObj = Object_fn.Object();
						countObj.localeId = "dungeon_play_error_group_prereq";
						countObj.localeParams = new Array() {secondParam};
						
						stringIdArray.push(countObj);
					}
				}
				
				if ((4 & playResult) != 0)
				{
					countObj = Object_fn.Object();
					countObj.localeId = "dungeon_play_error_level_prereq";
					countObj.localeParams = new Array() {RxGlobalAssets.s_missionCSV.GetMappedInt("prereqPlayerLevel", missionScheduleData.missionId, 0)};
					
					stringIdArray.push(countObj);
				}
				
				if ((RxGlobalDefines.QUEST_CAN_PLAY_ERROR_POWER_SCORE_PREREQUESITE & playResult) != 0)
				{
					countObj = Object_fn.Object();
					countObj.localeId = "dungeon_play_error_power_prereq";
					countObj.localeParams = new Array() {RxGlobalAssets.s_missionCSV.GetMappedInt("prereqPlayerPowerScore", missionScheduleData.missionId, 0)};
					
					stringIdArray.push(countObj);
				}
			}
			
			else
			{
				countObj = Object_fn.Object();
				countObj.localeId = "dungeon_play_error_unavailable";
				
				stringIdArray.push(countObj);
			}
			
			return stringIdArray;
		}
		
		private string GetTextForErrorLabel(uint playResult)
		{
			// Returns a single string, chosen by priority. Bit 2 wins only when prerequisites
			// exist; otherwise bit 64 is tried. After that come bit 4, power score, 8, 128 and 16,
			// and the unavailable text is the fallback. For example, a result of 6 yields only the
			// prerequisite-mission text.
			RxMission_MissionScheduleData missionData = GetSelectedMissionScheduleData();

			if (null != missionData)
			{
				string secondParam;
				
				if ((2 & playResult) != 0)
				{
					Array missionPrereqs = RxMissionManager.GetMissionPrereqsForMission(missionData.missionId);
					if (null != missionPrereqs)
					{
						string missionId = missionPrereqs[0];
						
						int difficulty = RxProgressionManager.GetDifficultyForMission(missionId);
						
						secondParam = RxMissionManager.GetTitleForMission(missionId);
						
						if (difficulty != 0)
						{
							return RxLocalizationManager.GetStringByName("bounty_play_error_mission_with_difficulty_prereq", new Array() {secondParam, RxStringUtils.GetStringIdForDifficultyLabel(difficulty, false)});
						}
						else
						{	
							return RxLocalizationManager.GetStringByName("bounty_play_error_mission_prereq", new Array() {secondParam});
						}
					}
				}
				
				else if ((64 & playResult) != 0)
				{					
					// The message shows the previous chapter as a 1-based number. For example,
					// selected index 2 gives previous index 1, shown as "2".
					int prevMissionIndex = m_missionIndex - 1;
					
					RxMission_MissionScheduleData prevMissionData = m_selectedMissionData[prevMissionIndex];
					secondParam = RxMissionManager.GetTitleForMission(prevMissionData.missionId);
					
					return RxLocalizationManager.GetStringByName("bounty_play_error_bounty_group_prereq", new Array() {secondParam, prevMissionIndex + 1});
				}
				
				if ((4 & playResult) != 0)
				{
					return RxLocalizationManager.GetStringByName("bounty_play_error_level_prereq", new Array() {RxGlobalAssets.s_missionCSV.GetMappedInt("prereqPlayerLevel", missionData.missionId, 0)});
				}
				else if ((RxGlobalDefines.QUEST_CAN_PLAY_ERROR_POWER_SCORE_PREREQUESITE & playResult) != 0)
				{
					return RxLocalizationManager.GetStringByName("bounty_play_error_power_score_prereq", new Array() {RxGlobalAssets.s_missionCSV.GetMappedInt("prereqPlayerPowerScore", missionData.missionId, 0)});
				}
				
				else if ((8 & playResult) != 0)
				{
					// The start date is formatted relative to now for the "available in" message;
					// Update reuses this branch every frame before the mission starts.
					return RxLocalizationManager.GetStringByName("bounty_play_error_bounty_available_in", new Array() {RxLocalizedDate.GetDateString(missionData.startDate, RxDate.Now(), 103, false)});
				}
				else if ((128 & playResult) != 0)
				{
					return RxLocalizationManager.GetStringByName("bounty_play_error_bounty_expired", null);
				}
				else if ((16 & playResult) != 0)
				{
					return RxLocalizationManager.GetStringByName("bounty_play_error_bounty_completed", null);
				}
			}
			
			return RxLocalizationManager.GetStringByName("bounty_play_error_bounty_unavailable", null);
		}
		
		virtual protected string GetMissionTitleFieldId(string missionId)
		{
			return null;
		}
		
		virtual protected void SetMissionPartFieldId(string missionId)
		{
		}
		
		override protected void LayoutChildren()
		{
			if (!m_childrenCreated || null == m_missionList)
			{
				return;
			}
			
			// Stacks the detail parts downward. Each visible part is placed at the running y plus
			// its spacing, and the running y becomes the part's bottom, truncated to an int. For
			// example, a title bottom of 40 with part spacing 3 puts the part field at 43. The
			// title and the reward title are placed even when hidden.
			int currY = 0;
			
			if (m_missionTitleField != null)
			{
				m_missionTitleField.y = currY + s_missionTitleExtraSpacing;
				currY = (int)m_missionTitleField.bottom;
			}
			
			if (m_missionPartField != null && m_missionPartField.visible)
			{
				m_missionPartField.y = currY + s_missionPartExtraSpacing;
				currY = (int)m_missionPartField.bottom;
			}
			
			if (m_masteryContainer != null && m_masteryContainer.visible)
			{
				m_masteryContainer.y = currY + s_missionMasteryExtraSpacing;
				currY = (int)m_masteryContainer.bottom;
			}
			
			if (m_elementalInfo != null && m_elementalInfo.visible)
			{
				m_elementalInfo.y = currY + s_missionElementalInfoExtraSpacing;
				currY = (int)m_elementalInfo.bottom;
			}
			
			if (m_missionExpirationField != null && m_missionExpirationField.visible)
			{
				// The expiration field is pulled 12 units above the running y instead of using a
				// spacing setting.
				m_missionExpirationField.y = currY - 12;
				currY = (int)m_missionExpirationField.bottom;
			}
			
			if (m_missionDescriptionField != null && m_missionDescriptionField.visible)
			{
				m_missionDescriptionField.y = currY + s_missionDescExtraSpacing;
				currY = (int)m_missionDescriptionField.bottom;
			}
			
			if (m_objectivesList != null && m_objectivesList.visible)
			{
				m_objectivesList.y = currY + s_objectivesListExtraSpacing;
				currY = (int)m_objectivesList.bottom;
			}
			
			if (m_textContainer != null && m_textContainer.visible)
			{
				// When visible, the text container's bottom replaces the running y, so the rewards
				// start below it whatever the parts above did.
				currY = (int)m_textContainer.bottom;
			}

			// Both reward titles are anchored to this saved y, so only one of them, the one
			// UpdateInfoView made visible, appears there.
			int y = currY;

			if (m_rewardTitleField != null)
			{
				m_rewardTitleField.y = currY + s_rewardTitleExtraSpacing;
				currY = (int)m_rewardTitleField.bottom;
			}

			if (m_eventRewardsTitle != null)
			{
				m_eventRewardsTitle.y = y + s_rewardTitleExtraSpacing;
				currY = (int)m_rewardTitleField.bottom;
			}

			if (m_rewardList != null && m_rewardList.visible)
			{
				// Centers the reward list under the reward title. For example, a title at x 100
				// with width 300 and a list of width 200 gives x = 100 + 50 = 150.
				m_rewardList.x = m_rewardTitleField.x + (int)((m_rewardTitleField.width - m_rewardList.width) * 0.5); 
				m_rewardList.y = currY + s_rewardListExtraSpacing;
				currY = (int)m_rewardList.bottom;
			}
			
			if (m_rewardDivider != null && m_rewardDivider.visible)
			{
				m_rewardDivider.y = currY + s_rewardDividerExtraSpacing;
				currY = (int)m_rewardDivider.bottom;
			}
			
			if (m_rewardBonusTitleField != null && m_rewardBonusTitleField.visible)
			{
				m_rewardBonusTitleField.y = currY + s_rewardBonusTitleExtraSpacing;
				currY = (int)m_rewardBonusTitleField.bottom;
			}
			
			if (m_rewardBonusList != null && m_rewardBonusList.visible)
			{
				m_rewardBonusList.y = currY + s_rewardBonusListExtraSpacing;
				currY = (int)m_rewardBonusList.bottom;
			}
		}
		
		override public void Update(double deltaTime)
		{
			// Runs every frame through the UI update queue, and with 0 from UpdateInfoView. Only
			// entry 0's dates are checked.
			if (null != m_selectedMissionData)
			{
				RxMission_MissionScheduleData currentMission = m_selectedMissionData[0];
				double now = RxDate.Now();
				
				bool bStarted = currentMission.startDate < now;
				if (!m_started)
				{
					if (bStarted)
					{
						// Each latch is set before the refresh runs, so the nested Update(0)
						// inside UpdateInfoView does not fire the same transition again.
						m_started = bStarted;
						OnSelectedMissionStarted();
					}
				}
				
				if (!m_expired && (currentMission.endDate < now))
				{
					m_expired = true;
					UpdateInfoView();
				}
				
				if (m_started)
				{
					if (null != m_missionExpirationField)
					{
						// Once started, the expiry countdown is rewritten on every update so it
						// stays current.
						m_missionExpirationField.SetLocaleId("mission_quest_expires_in", new Array() {RxLocalizedDate.GetDateString(currentMission.endDate, now, 104, false)});
					}
				}
				else
				{		
					if (null != m_errorLabel)
					{
						// Before the start date, the error label is overwritten each frame with
						// the "available in" text from flag 8.
						m_errorLabel.text = GetTextForErrorLabel(8);
					}
				}
			}
		}
		
		private void UpdateButtonStates()
		{
			RxMission_MissionScheduleData missionScheduleData = GetSelectedMissionScheduleData();
			if (null != missionScheduleData)
			{
				bool inParty = RxPartyManager.instance.IsPartyLoaded();
				// Play is enabled only when the UI can change map, the party is loaded, no map
				// change is pending and the result is exactly 0. Result 16 can show the button but
				// leaves it disabled.
				bool hideTooltipAndEnableButton = RxUI.CanUIChangeMap() && inParty;
				uint canPlayResult = RxMissionManager.instance.CanPlayMission(GetSelectedMissionId());
				
				if (null != m_playButton)
				{
					if (hideTooltipAndEnableButton)
					{
						m_playButton.SetEnabled(!m_requestedMapChanged && canPlayResult == 0);
						m_playButton.SetTooltip(null);
					}
					else
					{
						m_playButton.SetEnabled(false);
						m_playButton.SetTooltip(Object_fn.Object(new string[] {"localeId", "width"}, new object[] {"bounty_play_button_cant_play_tooltip", 250}));
					}
				} 
			}
			
			else
			{
				// With no selected chapter, every purchase and play control is hidden.
				HideButtons();
			}
		}
		
		virtual protected void HideButtons()
		{
			if (null != m_playButton)
			{
				m_playButton.visible = false;		
			}

			if (null != m_playButtonInset)
			{
				m_playButtonInset.visible = false;
			}
			
			if (null != m_finishButton)
			{
				m_finishButton.visible = false;
			}
			
			if (null != m_unlockButton)
			{
				m_unlockButton.visible = false;
			}

			if (null != m_playButtonInset3)
			{
				m_playButtonInset3.visible = false;
			}
		}
		
		virtual protected void UpdateTokenCounts()
		{
			// Binds every currency display to the current local player, which may be null.
			var hero = RxHeroLocal.FindPlayer();
			
			if (null != m_normalTokenCounter)
			{
				m_normalTokenCounter.SetHero(hero);
			}

			if (null != m_goldFarmTokenCounter)
			{
				m_goldFarmTokenCounter.SetHero(hero);
			}
			
			if (m_goldCurrencyDisplay != null)
			{				
				m_goldCurrencyDisplay.SetHero(hero);
			}
			
			if (m_gemCurrencyDisplay != null)
			{
				m_gemCurrencyDisplay.SetHero(hero);
			}			
		}
		
		virtual protected string GetSelectedMissionId()
		{
			// Both getters return null unless the chapter index lies inside the selected group.
			if (m_selectedMissionData != null && m_missionIndex >= 0 && m_missionIndex < m_selectedMissionData.length)
			{
				return m_selectedMissionData[m_missionIndex].missionId;
			}
			
			return null;
		}
		
		virtual protected RxMission_MissionScheduleData GetSelectedMissionScheduleData()
		{
			if (m_selectedMissionData != null && m_missionIndex >= 0 && m_missionIndex < m_selectedMissionData.length)
			{
				return m_selectedMissionData[m_missionIndex];
			}
			
			return null;
		}
		
		private void OnMissionDataLoaded(string nameSpace, string name)
		{
			UpdateInfoView();
		}
		
		virtual protected void OnMissionGroupRendererAdded(RxDataGridEvent @event)
		{
			if (@event.currentTarget == m_missionList)
			{
				var renderer = @event.child as RxEventListCollapsibleView;
				if (renderer != null)
				{
					// Recreated category cells restore the saved row in the category that held the
					// selection. Every other category is cleared.
					if (renderer.GetCellIndex() != m_selectedCategoryIndex)
					{
						renderer.dataGrid.SetSelectedIndex(-1, true);
					}
					else
					{
						renderer.dataGrid.SetSelectedIndex(m_selectedRendererIndex, true);
					}
					
					renderer.addEventListener("change", OnMissionQuestPartSelected, false, 0, true);
					renderer.dataGrid.addEventListener("RxSelectionChanged", OnMissionSelected, false, 0, true);
					renderer.addEventListener("RxMissionPartSelected", OnMissionPartSelected, false, 0, true);
				}
			}
		}
		
		private void OnMissionInfoResized(Event @event)
		{
			LayoutChildren();
		}
		
		private void OnMissionListResized(Event @event)
		{
			if (m_scrollBar != null)
			{
				m_scrollBar.height = m_missionList.height;
			}
		}
		
		private void OnMissionQuestPartSelected(RxUIEvent @event)
		{
			// Stopping propagation keeps parent listeners from also handling this cell's change
			// event.
			@event.stopImmediatePropagation();
			UpdateInfoView();
		}
		
		private void OnMissionSelected(RxUISelectionEvent @event)
		{
			// Deselection events with index -1 are ignored, including any raised when the loop
			// below clears other categories.
			if (@event.newIndex == -1)
			{
				return;
			}
			
			m_selectedRenderer = @event.selectionTarget as RxEventListRenderer;
			if (null != m_selectedRenderer)
			{
				m_selectedRendererIndex = m_selectedRenderer.GetCellIndex();
				
				m_selectedMissionData = m_selectedRenderer.GetData() as Vector<RxMission_MissionScheduleData>;
				
				if (null != m_selectedMissionData && m_selectedMissionData.length > 0)
				{
					var now = RxDate.Now();
					// The chapter comes from the row's own selected chapter. The start and expiry
					// latches are computed from entry 0's dates.
					m_missionIndex = m_selectedRenderer.GetSelectedChapter();
					m_started = m_selectedMissionData[0].startDate <= now;
					m_expired = m_selectedMissionData[0].endDate < now;
				}
				
				RxSoundTable.Play("ui", "uiBountySelect");
			}

			// A missing row or empty data resets the selection so the getters return null.
			if (null == m_selectedRenderer || null == m_selectedMissionData || m_selectedMissionData.length == 0)
			{
				m_selectedMissionData = null;
				m_missionIndex = -1;
				m_started = false;
				m_expired = false;
			}			
			
			RxEventListCollapsibleView rendererCategory = null;
			// Clears the selection in every other category so only one row stays highlighted, and
			// finds the category cell that holds this grid.
			for (int childIndex = 0; childIndex < m_missionList.GetNumItems(); childIndex++)
			{
				var child = m_missionList.GetCellForIndex(childIndex) as RxEventListCollapsibleView;
				if (child != null)
				{
					if (child.dataGrid != @event.currentTarget)
					{
						child.dataGrid.SetSelectedIndex(-1, false);
					}
					else
					{
						rendererCategory = child;
					}
				}
			}
			
			// The detail view refreshes before the category index is stored, and the category
			// header is then redrawn.
			UpdateInfoView();
			
			if (rendererCategory != null)
			{
				m_selectedCategoryIndex = rendererCategory.GetCellIndex();
				rendererCategory.UpdateHeader();
			}
			else
			{
				m_selectedCategoryIndex = -1;
				m_selectedRendererIndex = -1;
			}
		}
		
		private void OnSelectedMissionStarted()
		{
			UpdateInfoView();
		}
		
		private void OnPlayButtonClicked()
		{
			string missionId = GetSelectedMissionId();
			if (missionId != null && missionId.Length > 0)
			{
				RxMission_MissionScheduleData missionScheduleData = GetSelectedMissionScheduleData();
				Vector<RxItemRecord> playCostArray = RxMissionManager.instance.GetPlayCostForScheduledMission(missionScheduleData.scheduleId, false);
				
				int missionSlot = RxMissionManager.instance.GetSlotForMission(missionId);
				// Slot -1 shows an error dialog and logs. A met play cost sets the busy state and
				// sends operation 4, whose result arrives in OnMissionResultReceived. Otherwise
				// the cost dialog opens. The sound plays in all three cases.
				if (missionSlot == -1)
				{
					Rx3DDialogManager.ShowErrorDialogForMissionResult(4, 3, missionId);
					RxLog.Error("Bounty play button clicked but mission is not available.", missionId != null && missionId.Length != 0 ? missionId : "null");
				}
				else if (RxPurchaseManager3D.CheckPurchaseRequirementsForItems(playCostArray))
				{
					ToggleBusyIndicator(true, "bounty_busy_indicator_label", new Array(){ RxMissionManager.GetTitleForMission(missionId) });
					RxMissionManager.SendMissionOperationRequest(4, missionSlot, missionId);
				}
				else
				{
					ShowPlayCostDialog(playCostArray);
				}
				
				RxSoundTable.Play("ui", "uiBountyPlay");
			}
		}

		virtual protected void ShowPlayCostDialog(Vector<RxItemRecord> playCostArray)
		{
			RxPurchaseManager3D.ShowBuyBountyCostItemDialog(playCostArray);
		}
		
		private void ToggleBusyIndicator(bool value, string label = null, Array localParams = null)
		{
			// Busy also disables the close button, and the info view refresh hides play and the
			// side buttons.
			m_busy = value;
			
			if (null != m_busyIndicator)
			{
				if (value)
				{
					m_busyIndicator.Start();
					m_busyIndicator.SetLabelId(label);
				}
				else
				{
					m_busyIndicator.Stop();
				}
			}
			
			if (null != m_closeButton)
			{
				m_closeButton.enabled = !value;
			}
			
			UpdateInfoView();
		}
		
		private void OnUIStateChanged(RxUIEvent @event)
		{
			// The button refresh runs before the flag is cleared, so it still sees any pending map
			// request; the cleared flag takes effect from the next refresh.
			UpdateButtonStates();
			
			m_requestedMapChanged = false;
		}
		
		private void OnTokenCurrencyUpdated(RxHeroEvent @event)
		{
			UpdateTokenCounts();
		}

		virtual public void OnPlayerClassChanged(RxUIEvent @event)
		{
			UpdateInfoView();
		}
		
		private void OnPartyUpdated(RxUIEvent @event)
		{
			UpdateButtonStates();
		}
		
		virtual public void OnHeroInitialized(RxHeroEvent @event)
		{
			int heroLevel = @event.hero.GetLevel();
			
			// The list is rebuilt only when the level differs from the one it was built for.
			if (heroLevel != m_heroLevel)
			{
				m_heroLevel = heroLevel;
				
				UpdateMissionList();
			}
		}
		
		virtual public void OnHeroLevelUp(RxHeroEvent @event)
		{
			// Level-ups of non-local heroes are ignored. Buttons and details always refresh, and
			// the list is rebuilt only on a real level change.
			if (!@event.hero.IsLocalHero())
			{
				return;
			}
			
			UpdateButtonStates();
			UpdateInfoView();
			
			if (@event.hero.GetLevel() != m_heroLevel)
			{
				m_heroLevel = @event.hero.GetLevel();
				UpdateMissionList();
			}
		}
		
		private void OnMissionScheduleUpdated(RxMissionEvent @event)
		{
			UpdateMissionList();
		}
		
		private void OnMissionResultReceived(RxMissionEvent @event)
		{
			// Only operation 4 results are handled. Results 0 and 8 request the mission's map when
			// it has a name and the party size check passes. Any other result shows an error
			// dialog. The busy state is cleared in every case.
			if (@event.operation == 4)
			{
				if (@event.result == 0 || @event.result == 8)
				{
					string mapName = RxMissionManager.GetMapNameForMission(@event.missionId);
					
					if (mapName != null && RxProgressionManager.CheckPartySizeForMap(mapName))
					{
						RxSimulation.RequestMapChange(mapName);
						m_requestedMapChanged = true;
					}
				}
				else
				{
					Rx3DDialogManager.ShowErrorDialogForMissionResult(@event.operation, @event.result, @event.missionId);
				}				
				
				ToggleBusyIndicator(false);
			}			
		}
		
		virtual protected void OnMissionPartSelected(RxUISelectionEvent @event)
		{
			SetSelectedChapter(@event.newIndex);
		}
		
		virtual protected void SetSelectedChapter(int missionIndex)
		{
			// Out-of-range indices and an empty selection are ignored. A valid index also updates
			// the row's shown chapter.
			if (null != m_selectedMissionData && missionIndex >= 0 && missionIndex < m_selectedMissionData.length)
			{
				m_missionIndex = missionIndex;
				
				if (null != m_selectedRenderer)
				{
					m_selectedRenderer.SetSelectedChapter(m_missionIndex);
				}
				
				UpdateInfoView();
			}
		}
		
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			// The view is refreshed and the panel joins the update queue so Update runs every
			// frame while it is shown. The mission manager listeners are weak; the others are
			// strong, and all are removed in OnRemovedFromStage.
			UpdateInfoView();
			
			RxUI.AddElementToUpdateQueue(this);			
			
			RxUI.addEventListener("RxCanChangeMap", OnUIStateChanged);
			RxUI.addEventListener("partyUpdated", OnPartyUpdated);
			RxUI.addEventListener("PlayerClassChanged", OnPlayerClassChanged);
			RxHero.AddGlobalEventListener("RxLocalInitialized", OnHeroInitialized);
			
			RxMissionManager.instance.addEventListener("operationResult", OnMissionResultReceived, false, 0, true);
			RxMissionManager.instance.addEventListener("scheduleUpdate", OnMissionScheduleUpdated, false, 0, true);
			
			RxHeroLocal hero = RxHeroLocal.FindPlayer();			
			if (null != hero)
			{
				hero.addEventListener("RxTokenCurrencyUpdated", OnTokenCurrencyUpdated);
				hero.addEventListener("RxLevelUp", OnHeroLevelUp);
			}
			
			// A UI show telemetry event is sent each time the panel is added to the stage.
			RxTelemetry_UIInfo uiInfo = RxUITelemetry.CreateUITelemetryDataObject2(name, Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
			RxTelemetry.SendUIShowOfferTelemetryEvent(uiInfo);

			RxLocalizationManager.AddLocaleChangeCallback(this, OnLocaleChange);

		}
		
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			
			m_requestedMapChanged = false;			
			
			RxUI.RemoveElementFromUpdateQueue(this);
			
			RxUI.removeEventListener("RxCanChangeMap", OnUIStateChanged);
			RxUI.removeEventListener("partyUpdated", OnPartyUpdated);
			RxUI.removeEventListener("PlayerClassChanged", OnPlayerClassChanged);
			RxHero.RemoveGlobalEventListener("RxLocalInitialized", OnHeroInitialized);
			
			RxMissionManager.instance.removeEventListener("operationResult", OnMissionResultReceived);
			RxMissionManager.instance.removeEventListener("scheduleUpdate", OnMissionScheduleUpdated);
			
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (null != hero)
			{
				hero.removeEventListener("RxTokenCurrencyUpdated", OnTokenCurrencyUpdated);
				hero.removeEventListener("RxLevelUp", OnHeroLevelUp);
			}

			// Before leaving, records each category's open flag keyed by group name.
			if (m_missionList != null)
			{
				m_categoryOpenStates = Object_fn.Object();

				for (int childIndex = 0, count = m_missionList.GetNumItems(); childIndex < count; ++childIndex)
				{
					var child = m_missionList.GetCellForIndex(childIndex) as RxEventListCollapsibleView;
					if (child != null)
					{
						var missionData = child.GetData() as RxEventListGroupData;

						if (missionData != null)
						{
							m_categoryOpenStates[missionData.groupName] = missionData.open;
						}
					}
				}
			}

			RxLocalizationManager.RemoveLocaleChangeCallback(this, OnLocaleChange);
		}

		virtual protected void OnElementalInfoButtonClicked()
		{
            Rx3DDialogManager.instance.ShowElementalInfoPanel();
		}
		
	}
}
