/*
 * Drives the arena hub panel: it binds named skin parts as they arrive, then fills them with
 * energy, score, rank, milestone and reward data once all children exist. OnChildrenCreated and
 * Show both run InitializeArenaElements, which picks the default tab, mirrors the party manager's
 * matchmaking state into the play, cancel and busy controls, loads the milestone grid and sets the
 * two lockbox rewards. While the panel sits in the UI update queue, Update refreshes the energy
 * timer, the player's rank and the time-remaining text every frame. The play button starts
 * matchmaking and sends mission operation 4 only for a solo party with enough arena energy; it
 * otherwise opens a leave-party alert or the energy purchase dialog. Tab handlers swap paired
 * selected and unselected buttons and the panes they control, and m_askingLeaveParty blocks
 * further play clicks while the alert is open.
 */
namespace game.ui3d.arena
{
	using System;
	using _root;
	using PlayScript.DynamicRuntime;
	using engine.core;
	using engine.localization;
	using engine.social;
	using engine.tween;
	using engine.tween.easing;
	using flash.events;
	using game.actor;
	using game.arena;
	using game.asset;
	using game.inventory;
	using game.localization;
	using game.messages.guild;
	using game.messages.inventory;
	using game.messages.mission;
	using game.messages.specialevents;
	using game.messages.telemetry;
	using game.mission;
	using game.network;
	using game.scene;
	using game.specialevents;
	using game.telemetry;
	using game.ui.core;
	using game.ui.data;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.ui3d.events;
	using game.ui3d.layouts;
	using game.ui3d.store;

	/// <summary>
	/// Skin parts reach OnSkinPartAdded one at a time before OnChildrenCreated, so each field stays
	/// null until its named part arrives. Most later code null-checks the fields, but the tab
	/// handlers, the play flow and InitializeArenaElements also dereference some parts directly and
	/// therefore need the skin to provide them.
	/// </summary>
	public class RxArenaView : RxPanel
	{
		private RxButton m_playButton = null;
		private RxButton m_goToStoreButton = null;
		private RxButton m_cancelFindPartyButton = null;
		private RxUI3DElement m_findPartyBusyContainer = null;
		private RxTextLabel m_findPartyStatusLabel = null;
		private RxBusyIndicator m_findPartyBusyIndicator = null;
		private RxButton m_leaderboardButton = null;
        private RxButton m_faqButton = null;
        private RxButton m_achievementsButton = null;
        private RxTextLabel m_yourRankLabel = null;

        /// <summary>
        /// Each tab is drawn as two overlapping buttons, one selected and one unselected, and the
        /// handlers keep exactly one of each pair visible. The selected button's callback receives
        /// true and the unselected one's receives false, and the handlers act only on false.
        /// Clicking the tab that is already shown therefore changes nothing.
        /// </summary>
        private RxArenaTabButton m_arenaHomeSelectedButton = null;
        private RxArenaTabButton m_arenaHomeUnselectedButton = null;
        private RxArenaTabButton m_arenaMilestonesSelectedButton = null;
        private RxArenaTabButton m_arenaMilestonesUnselectedButton = null;
        private RxArenaTabButton m_arenaRewardsSelectedButton = null;
        private RxArenaTabButton m_arenaRewardsUnselectedButton = null;
        private RxTextLabel m_titleField = null;
        private RxTextLabel m_arenaRewardsLabel = null;
        private RxTextLabel m_arenaDescriptionTitleLabel = null;
        private RxTextLabel m_arenaDescriptionDetailsLabel = null;
        private RxTextLabel m_timeRemainingField = null;
        private RxArenaCurrencyDisplay m_arenaEnergyDisplay = null;
        private RxBitmap m_frameIcon = null;
        private RxBitmap m_localLeaderboardPortrait;
        private RxTextLabel m_rankNumber = null;
        private RxTextLabel m_rankLabel = null;
        private RxTextLabel m_yourScoreLabel = null;
        private RxTextLabel m_countLabel = null;
        /// <summary>
        /// Filled by InitializeArenaElements with the winner lockbox (reward1) and the consolation
        /// lockbox (reward2), each with a quantity of one.
        /// </summary>
        private RxEquipmentSlot m_reward1 = null;
        private RxEquipmentSlot m_reward2 = null;
        private RxTextLabel m_rewardLabel1 = null;
        private RxTextLabel m_rewardLabel2 = null;
        /// <summary>
        /// Six fixed slots for the current milestone's reward items. UpdateMilestoneRewardView
        /// hides all six, then shows one slot per reward item in order.
        /// </summary>
        private RxEquipmentSlot m_nextreward1 = null;
        private RxEquipmentSlot m_nextreward2 = null;
        private RxEquipmentSlot m_nextreward3 = null;
        private RxEquipmentSlot m_nextreward4 = null;
        private RxEquipmentSlot m_nextreward5 = null;
        private RxEquipmentSlot m_nextreward6 = null;
        private RxUI3DElement m_rightArrowButton;
        private RxUI3DElement m_leftArrowButton;

        /// <summary>
        /// Content panes switched by the tabs. The home tab shows detailedTopLeaderboard and
        /// featuredTabDisplay; the milestones tab shows arenaAwardsDisplay and milestoneRewards;
        /// both tabs hide leaderboardRewards.
        /// </summary>
        private RxUI3DElement m_detailedTopLeaderboard = null;
        private RxUI3DElement m_featuredTabDisplay = null;
        private RxUI3DElement m_arenaAwardsDisplay = null;
        private RxUI3DElement m_milestoneRewards = null;
        private RxUI3DElement m_leaderboardRewards = null;
        private RxBitmap m_frame_reward1a = null;
        private RxBitmap m_frame_reward1b = null;
        private RxBitmap m_arenaBackgroundImage;
        private RxTextLabel m_leaderRewardsHeader = null;
        protected string m_faqTitle;
        protected string m_faqDescription;
        protected RxTextLabel m_leadersLabel = null;


        /// <summary>
        /// Given ranks 1 to 3 when their skin parts arrive, then filled by RefreshMiniLeaderboardUI
        /// from entries 0 to 2 of the active arena leaderboard.
        /// </summary>
        protected RxArenaMiniLeaderboardElement m_miniLeaderboardPlace1 = null;
        protected RxArenaMiniLeaderboardElement m_miniLeaderboardPlace2 = null;
        protected RxArenaMiniLeaderboardElement m_miniLeaderboardPlace3 = null;


        private RxDataGrid m_milestoneGrid = null;
        private RxTextLabel m_completedMilestonesLabel = null;
        private RxTextLabel m_nextMilestoneLabel = null;
        private RxButton m_nextPageButton = null;
        private RxButton m_prevPageButton = null;
		/// <summary>
		/// Invoked once with no arguments through DynamicInvoke, only after the children were
		/// created successfully, and before the panel joins the update queue and initializes its
		/// elements.
		/// </summary>
		private Delegate m_childrenCreatedCallback;
		/// <summary>
		/// The last rank written to m_rankNumber. It starts at -1, so the first positive rank
		/// Update reads always counts as a change and is shown.
		/// </summary>
		private int m_currentLeaderboardRank;
		/// <summary>
		/// True while the leave-party alert is open; OnPlayButtonClicked returns at once while it
		/// is set, and OnLeaveDialogButtonClicked clears it whichever button is pressed.
		/// </summary>
		private bool m_askingLeaveParty = false;

		/// <summary>
		/// The skin defaults to the "arenas" file. The callback is only stored here and is not run
		/// until OnChildrenCreated reports success.
		/// </summary>
		public RxArenaView(string xflFileName = "arenas", string symbolName = null, bool preloadBitmaps = true, Delegate callback = null) : base(xflFileName, symbolName, preloadBitmaps, 0u)
		{
			this.m_childrenCreatedCallback = callback;
			this.m_currentLeaderboardRank = -1;
            this.transformCenter = "center";
            this.m_askingLeaveParty = false;
        }

		/// <summary>
		/// Each branch matches one skin part name, stores the element cast with as, configures it
		/// and returns; a name with no branch is ignored after the base call. The configuration
		/// calls right after each cast expect the skin to give each name the matching element type,
		/// since as yields null on a mismatch.
		/// </summary>
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "closeButton")
			{
				this.m_closeButton = element as RxButton;
				this.m_closeButton.SetCallback(new Action(this.OnCloseButtonClicked), null);
				return;
			}
			if (name == "playButton")
			{
				this.m_playButton = element as RxButton;
				this.m_playButton.SetCallback(new Action(this.OnPlayButtonClicked), null);
				// The displayed price of 10 arenaEnergy matches the energy threshold tested in
				// OnPlayButtonClicked, so the two values must change together.
				this.m_playButton.SetPriceValue(10, 0, true, RxItemPackageAsset.GetInventoryImageUrl("arenaEnergy", false, 3u), true, true);
				this.m_playButton.SetLocaleId("button_label_play", null);
				return;
			}
			if (name == "goToStoreButton")
			{
				this.m_goToStoreButton = element as RxButton;
				this.m_goToStoreButton.SetLocaleId("label_store", null);
				this.m_goToStoreButton.SetCallback(new Action(this.OnShopButtonClicked), null);
				// The store button is hidden only when the launch parameter exists and reads
				// false; when the parameter is absent the button stays visible.
				if (RxLaunchParameters.Exists("inventory_store_mode_enabled") && !RxLaunchParameters.GetBoolean("inventory_store_mode_enabled"))
				{
					this.m_goToStoreButton.visible = false;
				}
				return;
			}
			if (name == "cancelFindPartyButton")
			{
				this.m_cancelFindPartyButton = element as RxButton;
				// It starts hidden; InitializeArenaElements later shows it only while the party
				// manager reports matchmaking in progress.
				this.m_cancelFindPartyButton.visible = false;
				this.m_cancelFindPartyButton.SetLocaleId("LABEL_CANCEL", null);
				this.m_cancelFindPartyButton.SetCallback(new Action(this.OnCancelButtonClicked), null);
				return;
			}
			if (name == "arenaBackgroundImage")
			{
			    // The background URL comes from the "background" column of the arena configuration
			    // row chosen by the active arena event (see GetArenaRowNumber).
			    int rowNum = this.GetArenaRowNumber();
                this.m_arenaBackgroundImage = element as RxBitmap;
			    this.m_arenaBackgroundImage.url = RxGlobalAssets.s_arenaconfigurationCSV.GetColString("background", rowNum);
				return;
			}
			if (name == "findPartyBusyContainer")
			{
				this.m_findPartyBusyContainer = element;
				this.m_findPartyBusyContainer.visible = false;
				return;
			}
			if (name == "findPartyStatusLabel")
			{
				this.m_findPartyStatusLabel = element as RxTextLabel;
				this.m_findPartyStatusLabel.SetLocaleId("label_searching_for_party", null, false);
				return;
			}
			if (name == "findPartyBusyIndicator")
			{
                this.m_findPartyBusyIndicator = element as RxBusyIndicator;
				// The busy icon is sized to the skin element's own width and height, converted to
				// integers.
				this.m_findPartyBusyIndicator.SetIconSize(PSConverter.ToInt(element.width), PSConverter.ToInt(element.height));
				return;
			}
			if (name == "leaderboardButton")
			{
				this.m_leaderboardButton = element as RxButton;
				this.m_leaderboardButton.SetCallback(new Action(this.OnLeaderboardButtonClicked), null);
				return;
			}
            if (name == "faqButton")
            {
                this.m_faqButton = element as RxButton;
                this.m_faqButton.SetCallback(new Action(this.OnFAQButtonClicked), null);
                return;
            }
            if (name == "achievementsButton")
            {
                this.m_achievementsButton = element as RxButton;
                this.m_achievementsButton.SetCallback(new Action(this.OnAchievementsButtonClicked), null);
                this.m_achievementsButton.SetLocaleId("label_achievements", null);
                this.m_achievementsButton.SetCounterValue(0, true);
                return;
            }
            if (name == "arenaHomeSelectedButton")
			{
                this.m_arenaHomeSelectedButton = element as RxArenaTabButton;
                // The bound argument array carries true, so clicks on the already selected home
                // button reach ArenaHomeButtonClicked and do nothing.
                this.m_arenaHomeSelectedButton.SetCallback(new Action<bool>(ArenaHomeButtonClicked), _root.Array_fn.Array((object)new bool[] { true }));
				this.m_arenaHomeSelectedButton.SetCounterValue(0, true);
                this.m_arenaHomeSelectedButton.SetArenaIconVisibility(true);
                this.m_arenaHomeSelectedButton.SetTooltip(_root.Object_fn.Object(new string[] { "useHtmlText", "localeId" }, new object[] { true, "tooltip_arena_home" }), "top", null, null, null, null, 11, 0.0, 0u);
                return;
			}
			if (name == "arenaHomeUnselectedButton")
			{
                this.m_arenaHomeUnselectedButton = element as RxArenaTabButton;
                // The unselected home button passes false, which is the only value that makes
                // ArenaHomeButtonClicked switch the panes.
                this.m_arenaHomeUnselectedButton.SetCallback(new Action<bool>(ArenaHomeButtonClicked), _root.Array_fn.Array((object)new bool[] { false }));
				this.m_arenaHomeUnselectedButton.SetCounterValue(0, true);
                this.m_arenaHomeUnselectedButton.SetArenaIconVisibility(true);
                this.m_arenaHomeUnselectedButton.SetTooltip(_root.Object_fn.Object(new string[] { "useHtmlText", "localeId" }, new object[] { true, "tooltip_arena_home" }), "top", null, null, null, null, 11, 0.0, 0u);
                return;
			}
			if (name == "arenaMilestonesSelectedButton")
			{
				this.m_arenaMilestonesSelectedButton = element as RxArenaTabButton;
				// Same pairing as the home tab: true from the selected milestone button makes the
				// handler a no-op.
				this.m_arenaMilestonesSelectedButton.SetCallback(new Action<bool>(ArenaMilestonesButtonClicked), _root.Array_fn.Array((object)new bool[] { true }));
				this.m_arenaMilestonesSelectedButton.SetCounterValue(0, true);
                this.m_arenaMilestonesSelectedButton.SetMilestoneIconVisibility(true);
                this.m_arenaMilestonesSelectedButton.SetTooltip(_root.Object_fn.Object(new string[] { "useHtmlText", "localeId" }, new object[] { true, "tooltip_arena_milestone" }), "top", null, null, null, null, 11, 0.0, 0u);
                return;
			}
			if (name == "arenaMilestonesUnselectedButton")
			{
				this.m_arenaMilestonesUnselectedButton = element as RxArenaTabButton;
				// The unselected milestone button passes false, which switches to the milestones
				// tab and refreshes its reward slots.
				this.m_arenaMilestonesUnselectedButton.SetCallback(new Action<bool>(ArenaMilestonesButtonClicked), _root.Array_fn.Array((object)new bool[] { false }));
				this.m_arenaMilestonesUnselectedButton.SetCounterValue(0, true);
                this.m_arenaMilestonesUnselectedButton.SetMilestoneIconVisibility(true);
                this.m_arenaMilestonesUnselectedButton.SetTooltip(_root.Object_fn.Object(new string[] { "useHtmlText", "localeId" }, new object[] { true, "tooltip_arena_milestone" }), "top", null, null, null, null, 11, 0.0, 0u);
                return;
			}
			if (name == "arenaRewardsSelectedButton")
			{
			    this.m_arenaRewardsSelectedButton = element as RxArenaTabButton;
			    // The rewards tab buttons get only a counter, an icon and a tooltip here; the home
			    // and milestone handlers set their visibility.
			    this.m_arenaRewardsSelectedButton.SetCounterValue(0, true);
                this.m_arenaRewardsSelectedButton.SetRewardsIconVisibility(true);
                this.m_arenaRewardsSelectedButton.SetTooltip(_root.Object_fn.Object(new string[] { "useHtmlText", "localeId" }, new object[] { true, "tooltip_arena_leaderboard_rewards" }), "top", null, null, null, null, 11, 0.0, 0u);
                return;
			}
			if (name == "arenaRewardsUnselectedButton")
			{
                this.m_arenaRewardsUnselectedButton = element as RxArenaTabButton;
				this.m_arenaRewardsUnselectedButton.SetCounterValue(0, true);
                this.m_arenaRewardsUnselectedButton.SetRewardsIconVisibility(true);
                this.m_arenaRewardsUnselectedButton.SetTooltip(_root.Object_fn.Object(new string[] { "useHtmlText", "localeId" }, new object[] { true, "tooltip_arena_leaderboard_rewards" }), "top", null, null, null, null, 11, 0.0, 0u);
                return;
			}
			if (name == "vendorIcon")
			{
			    this.m_frameIcon = element as RxBitmap;
                this.m_frameIcon.url = "portraits/vendors/portrait_vendor_guild.jxr";
				return;
			}
			if (name == "portrait")
			{
				this.m_localLeaderboardPortrait = (element as RxBitmap);
                // The portrait shows the local player's friend record from the social layer.
                this.m_localLeaderboardPortrait.SetUrlToFriendPortrait(RxSocial.instance.GetLocalFriend());
                return;
			}
			if (name == "yourScoreLabel")
			{
				this.m_yourScoreLabel = element as RxTextLabel;
				// Placeholder until InitializeArenaElements writes the crown count.
				this.m_yourScoreLabel.text = "-";
				return;
			}
			if (name == "rankNumber")
			{
				this.m_rankNumber = element as RxTextLabel;
				// Hidden until Update reads a positive leaderboard rank.
				this.m_rankNumber.visible = false;
				return;
			}
			if (name == "rankLabel")
			{
				this.m_rankLabel = element as RxTextLabel;
				this.m_rankLabel.SetLocaleId("arena_you_label", null, false);
				return;
			}
			if (name == "countLabel")
			{
				this.m_countLabel = element as RxTextLabel;
				// Placeholder until UpdateMilestoneRewardView writes the current milestone's task
				// count target.
				this.m_countLabel.text = "1";
				return;
			}
			if (name == "reward1")
			{
				this.m_reward1 = element as RxEquipmentSlot;
				// The same flag value is applied to every reward slot in this panel, including
				// those set up in UpdateRewardEquipmentSlot.
				this.m_reward1.ConfigureFlags(16933u);
				this.m_reward1.SetUseLargeItemIcons(true);
			    this.m_reward1.SetAutoLayout(true);
                return;
			}
			if (name == "reward2")
			{
				this.m_reward2 = element as RxEquipmentSlot;
				this.m_reward2.ConfigureFlags(16933u);
				this.m_reward2.SetUseLargeItemIcons(true);
			    this.m_reward2.SetAutoLayout(true);
                return;
			}
			if (name == "rewardLabel1")
			{
				this.m_rewardLabel1 = element as RxTextLabel;
				this.m_rewardLabel1.SetLocaleId("arena_winner_label", null, false);
				return;
			}
			if (name == "rewardLabel2")
			{
				this.m_rewardLabel2 = element as RxTextLabel;
				this.m_rewardLabel2.SetLocaleId("arena_consolation_label", null, false);
				return;
			}
			if (name == "nextreward1")
			{
				this.m_nextreward1 = element as RxEquipmentSlot;
			    this.m_nextreward1.ConfigureFlags(16933u);
                return;
			}
			if (name == "nextreward2")
			{
				this.m_nextreward2 = element as RxEquipmentSlot;
				this.m_nextreward2.ConfigureFlags(16933u);
				return;
			}
			if (name == "nextreward3")
			{
				this.m_nextreward3 = element as RxEquipmentSlot;
				this.m_nextreward3.ConfigureFlags(16933u);
				return;
			}
			if (name == "nextreward4")
			{
				this.m_nextreward4 = element as RxEquipmentSlot;
				this.m_nextreward4.ConfigureFlags(16933u);
				return;
			}
			if (name == "nextreward5")
			{
				this.m_nextreward5 = element as RxEquipmentSlot;
				this.m_nextreward5.ConfigureFlags(16933u);
				return;
			}
			if (name == "nextreward6")
			{
				this.m_nextreward6 = element as RxEquipmentSlot;
				this.m_nextreward6.ConfigureFlags(16933u);
				return;
			}
			if (name == "leftArrowButton")
			{
			    this.m_leftArrowButton = element;
			    this.m_leftArrowButton.visible = false;
                return;
			}
			if (name == "rightArrowButton")
			{
				this.m_rightArrowButton = element;
				this.m_rightArrowButton.visible = false;
                return;
			}
            if (name == "detailedTopLeaderboard")
			{
				this.m_detailedTopLeaderboard = element;
                return;
			}
			if (name == "featuredTabDisplay")
			{
				this.m_featuredTabDisplay = element;
				return;
			}
            if (name == "arenaAwardsDisplay")
			{
				this.m_arenaAwardsDisplay = element;
                return;
			}
			if (name == "milestoneRewards")
			{
				this.m_milestoneRewards = element;				
				return;
			}
            if (name == "milestoneGrid")
			{
				this.m_milestoneGrid = element as RxDataGrid;
				this.m_milestoneGrid.SetClippingEnabled(true);
				// Only on phones is the grid's scroll bar component cleared; other targets keep
				// whatever scroll bar the skin supplies.
				if (RxTarget.IsPhone())
				{
					this.m_milestoneGrid.SetScrollBarComponent(null, false);
				}
				// Every scroll position change reruns OnScrollEnd to set page-button visibility;
				// the final true argument registers the listener with a weak reference.
				this.m_milestoneGrid.addEventListener("scrollPositionChanged", new Action<RxDataGridEvent>(this.OnScrollEnd), false, 0, true);				
				return;
			}
			if (name == "completedMilestonesLabel")
			{
				this.m_completedMilestonesLabel = element as RxTextLabel;				
				return;
			}
			if (name == "nextMilestoneLabel")
			{
				this.m_nextMilestoneLabel = element as RxTextLabel;
				// Unlike completedMilestonesLabel, whose text is set in UpdateArenaMissions, this
				// label gets a fixed locale id once.
				this.m_nextMilestoneLabel.SetLocaleId("label_arenaNextMilestone", null, false);
				return;
			}
			if (name == "nextPageButton")
			{
			    this.m_nextPageButton = element as RxButton;
                this.m_nextPageButton.SetCallback(new Action(this.OnNextPageClicked), null);
				return;
			}
            if (name == "prevPageButton")
			{
                this.m_prevPageButton = element as RxButton;
                this.m_prevPageButton.SetCallback(new Action(this.OnPrevPageClicked), null);
                return;
			}
			if (name == "leaderboardRewards")
			{
				this.m_leaderboardRewards = element;
				return;
			}
			if (name == "leaderRewardsHeader")
			{
				this.m_leaderRewardsHeader = element as RxTextLabel;
				// This header starts with the leaderboard-rewards text;
				// ArenaMilestonesButtonClicked replaces it with the milestone-rewards text, and
				// ArenaHomeButtonClicked leaves it unchanged.
				this.m_leaderRewardsHeader.SetLocaleId("label_arenaLeaderboardRewardsDescription", null, false);
				return;
			}
		    if (name == "leadersLabel")
		    {
		        this.m_leadersLabel = element as RxTextLabel;
		        this.m_leadersLabel.SetLocaleId("label_arenaLeaders", null, false);
                return;
		    }
		    if (name == "miniLeaderboardPlace1")
		    {
		        this.m_miniLeaderboardPlace1 = element as RxArenaMiniLeaderboardElement;
		        // The fixed ranks 1, 2 and 3 correspond to leaderboard entries 0, 1 and 2 read in
		        // RefreshMiniLeaderboardUI.
		        this.m_miniLeaderboardPlace1.SetRank(1);
                return;
		    }
		    if (name == "miniLeaderboardPlace2")
		    {
		        this.m_miniLeaderboardPlace2 = element as RxArenaMiniLeaderboardElement;
		        this.m_miniLeaderboardPlace2.SetRank(2);
                return;
		    }
		    if (name == "miniLeaderboardPlace3")
		    {
		        this.m_miniLeaderboardPlace3 = element as RxArenaMiniLeaderboardElement;
		        this.m_miniLeaderboardPlace3.SetRank(3);
                return;
		    }
            if (name == "titleField")
            {
                this.m_titleField = element as RxTextLabel;
                this.m_titleField.SetLocaleId("panel_header_arena", null, false);
                return;
            }
            if (name == "arenaRewardsLabel")
            {
                this.m_arenaRewardsLabel = element as RxTextLabel;
                this.m_arenaRewardsLabel.SetLocaleId("arena_rewards_today_title", null, false);
                return;
            }
            if (name == "arenaDescriptionTitleLabel")
            {
                this.m_arenaDescriptionTitleLabel = element as RxTextLabel;
                int rowNum = this.GetArenaRowNumber();
                // The value read from the "title" cell is used as a locale id, not as display
                // text.
                string columnName = RxGlobalAssets.s_arenaconfigurationCSV.GetColString("title", rowNum);
                this.m_arenaDescriptionTitleLabel.SetLocaleId(columnName, null, false);
                return;
            }
            if (name == "arenaDescriptionDetailsLabel")
            {
                this.m_arenaDescriptionDetailsLabel = element as RxTextLabel;
                int rowNum = this.GetArenaRowNumber();
                // The "description" cell of the same configuration row is likewise used as a
                // locale id.
                string columnName = RxGlobalAssets.s_arenaconfigurationCSV.GetColString("description", rowNum);
                this.m_arenaDescriptionDetailsLabel.SetLocaleId(columnName, null, false);
                return;
            }
            if (name == "timeRemainingField")
            {
                this.m_timeRemainingField = element as RxTextLabel;

                return;
            }
            if (name == "arenaEnergyCounter")
            {
                this.m_arenaEnergyDisplay = element as RxArenaCurrencyDisplay;
                // Starts at -1; Update overwrites it every frame with the arena manager's time
                // until the next energy.
                this.m_arenaEnergyDisplay.SetEnergyUpdateTime(-1);
                return;
            }
            if (name == "frame_reward1a")
            {
                this.m_frame_reward1a = element as RxBitmap;
                return;
            }
            if (name == "frame_reward1b")
            {
                this.m_frame_reward1b = element as RxBitmap;
                return;
            }
            if (name == "yourRankLabel")
            {
                this.m_yourRankLabel = element as RxTextLabel;
                this.m_yourRankLabel.SetLocaleId("label_arenaYourRank", null, false);
                return;
            }
        }

        private void OnPrevPageClicked()
		{
			if (this.m_milestoneGrid != null)
			{
				// Moves the milestone grid back one page, and does nothing if the grid part was
				// never added.
				this.m_milestoneGrid.ScrollToPreviousPage(0.5);
			}
		}

		private void OnNextPageClicked()
		{
			if (this.m_milestoneGrid != null)
			{
				// Moves the milestone grid forward one page, and does nothing if the grid part was
				// never added.
				this.m_milestoneGrid.ScrollToNextPage(0.5);
			}
		}

        /// <summary>
        /// Looks up the row for the active arena event in the arena configuration CSV. The key is
        /// the eventId of the event tagged "arenaActive", or "arena_prototype" when no such event
        /// exists. The background, title, description, FAQ and UpdatePlaceLabel all read from this
        /// row.
        /// </summary>
        private int GetArenaRowNumber()
        {
            string arenaEventId = "arena_prototype";
            RxSpecialEvent_EventScheduleData arenaEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaActive");
            if (arenaEvent != null)
            {
                arenaEventId = arenaEvent.eventId;
            }
            int row = RxGlobalAssets.s_arenaconfigurationCSV.GetRowNumberFromFirstColumnMapping(arenaEventId);
            return row;
        }

        /// <summary>
        /// Uses the same event key as GetArenaRowNumber but looks it up in the leaderboard rewards
        /// CSV, so the two tables are matched through their first columns.
        /// </summary>
        private int GetArenaLeaderboardRowNumber()
        {
            string arenaEventId = "arena_prototype";
            RxSpecialEvent_EventScheduleData arenaEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaActive");
            if (arenaEvent != null)
            {
                arenaEventId = arenaEvent.eventId;
            }
            int row = RxGlobalAssets.s_leaderboardRewardsCSV.GetRowNumberFromFirstColumnMapping(arenaEventId);
            return row;
        }

        /// <summary>
        /// Reads one column of the active arena configuration row and uses the cell as the label's
        /// locale id.
        /// </summary>
        private void UpdatePlaceLabel(RxTextLabel textLabel, string columnName)
        {
            int row = GetArenaRowNumber();
            string key = RxGlobalAssets.s_arenaconfigurationCSV.GetColString(columnName, row);
            textLabel.SetLocaleId(key, null, false);
        }

        /// <summary>
        /// Reads a comma-separated reward list from one leaderboard rewards cell, picks the entry
        /// at rewardIndex and splits it on spaces. A single token is an item id with quantity 1;
        /// two or more tokens are read as quantity then item id. For example, a cell "2
        /// itemA,itemB" with index 0 gives quantity 2 of itemA, and with index 1 gives quantity 1
        /// of itemB.
        /// </summary>
        private void UpdateRewardEquipmentSlot(RxEquipmentSlot rewardSlot, string columnName, int rewardIndex)
        {
            int row = GetArenaLeaderboardRowNumber();
            string rewardString = RxGlobalAssets.s_leaderboardRewardsCSV.GetColString(columnName, row);
            _root.Array rewards = _root.String.split(rewardString, ",", int.MaxValue);
            string singleRewardString = PSConverter.ImplicitToString(rewards[rewardIndex]);
            _root.Array parsedString = _root.String.split(singleRewardString, " ", int.MaxValue);
            string itemId = "";
            int quantity = 1;
            if (parsedString.length == 1)
            {
                itemId = PSConverter.ImplicitToString(parsedString[0]);
            }
            else
            {
                quantity = PSConverter.ToInt(parsedString[0]);
                itemId = PSConverter.ImplicitToString(parsedString[1]);
            }

            RxItemRecord itemRecord = RxItemRecord.CreateFromObject((object)itemId);
            // The parsed int is cast to uint for the item record's quantity.
            itemRecord.SetQuantity((uint)quantity);

            rewardSlot.SetAutoLayout(true);
            rewardSlot.SetHasPreviewInfo(false);
            rewardSlot.SetData(itemRecord);
            rewardSlot.SetTooltip(null, "right", null, null, null, null, -1, 0.0, 0u);
            rewardSlot.SetTryToUsePreviewItemForTooltip(true);
            rewardSlot.ConfigureFlags(16933u);
        }

		override protected void OnChildrenCreated(bool success)
		{
			// The base call runs first; on failure nothing else happens, so the panel stays out of
			// the update queue and its elements stay uninitialized.
			base.OnChildrenCreated(success);
			if (success)
			{
				if (this.m_childrenCreatedCallback != null)
				{
					this.m_childrenCreatedCallback.DynamicInvoke();
				}
				// Joining the update queue is what makes Update run each frame;
				// OnCloseButtonClicked removes the panel again.
				RxUI.AddElementToUpdateQueue(this);
                this.InitializeArenaElements();
			}
		}

        /// <summary>
        /// Fills the three mini leaderboard places from the first three entries of the active arena
        /// leaderboard. It returns early if children are missing, any of the three singletons is
        /// absent, or there is no active leaderboard id or cached vector. Each entry's guild key is
        /// resolved to a friend, and a place is written only when that friend is available right
        /// away. With a vector of length 2, places 1 and 2 update and place 3 keeps its earlier
        /// contents, since nothing is cleared.
        /// </summary>
        private void RefreshMiniLeaderboardUI(Event e = null)
        {
            if (!m_childrenCreated || RxSpecialEventsManager.instance == null || RxGuildLeaderboardManager.instance == null || RxSocial.instance == null)
                return;
            var currentActiveLeaderboard = RxSpecialEventsManager.instance.GetActiveLeaderboardOfType("arena");
            string lbId = currentActiveLeaderboard == null ? null : currentActiveLeaderboard.platformLeaderboardId;
            var currentLeaderboardVector = lbId == null? null : RxGuildLeaderboardManager.instance.GetLeaderboard(lbId, true);
            if(currentLeaderboardVector != null)
            {
                RxGuild_LeaderboardRecord firstRank;
                if(currentLeaderboardVector.length > 0)
                {
                    firstRank = currentLeaderboardVector[0];
                    if(firstRank != null)
                    {
                        // OnFriendLoaded is handed to the lookup so that, whenever the lookup
                        // invokes it, this whole method reruns and can fill places whose friend
                        // was not yet available.
                        RxFriend rankOneFriend = RxSocial.instance.GetFriendWithRumKey(firstRank.guild, true, new Action<RxFriend>(OnFriendLoaded));
                        if(rankOneFriend != null && m_miniLeaderboardPlace1 != null)
                        {
                            m_miniLeaderboardPlace1.SetPlayerName(rankOneFriend.GetUILabel(true));
                            m_miniLeaderboardPlace1.SetPlayerScore(firstRank.score);
                            m_miniLeaderboardPlace1.SetPlayerImage(rankOneFriend);
                        }
                    }
                }

                if (currentLeaderboardVector.length > 1)
                {
                    // The variable firstRank is reused here for the second entry, and again below
                    // for the third.
                    firstRank = currentLeaderboardVector[1];
                    if (firstRank != null)
                    {
                        RxFriend rankTwoFriend = RxSocial.instance.GetFriendWithRumKey(firstRank.guild, true, new Action<RxFriend>(OnFriendLoaded));
                        if (rankTwoFriend != null && m_miniLeaderboardPlace2 != null)
                        {
                            m_miniLeaderboardPlace2.SetPlayerName(rankTwoFriend.GetUILabel(true));
                            m_miniLeaderboardPlace2.SetPlayerScore(firstRank.score);
                            m_miniLeaderboardPlace2.SetPlayerImage(rankTwoFriend);
                        }
                    }
                }

                if (currentLeaderboardVector.length > 2)
                {
                    firstRank = currentLeaderboardVector[2];
                    if (firstRank != null)
                    {
                        RxFriend rankThreeFriend = RxSocial.instance.GetFriendWithRumKey(firstRank.guild, true, new Action<RxFriend>(OnFriendLoaded));
                        if (rankThreeFriend != null && m_miniLeaderboardPlace3 != null)
                        {
                            m_miniLeaderboardPlace3.SetPlayerName(rankThreeFriend.GetUILabel(true));
                            m_miniLeaderboardPlace3.SetPlayerScore(firstRank.score);
                            m_miniLeaderboardPlace3.SetPlayerImage(rankThreeFriend);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The loaded friend is ignored; the method simply rebuilds all three places from the
        /// current leaderboard data.
        /// </summary>
        private void OnFriendLoaded(RxFriend friend)
        {
            RefreshMiniLeaderboardUI();
        }

        /// <summary>
        /// Switches to the milestones tab only when called with false, either from the unselected
        /// milestone button or from InitializeArenaElements. It swaps both button pairs and the
        /// panes, refreshes the six reward slots, switches the header to the milestone description
        /// and hides leaderboardRewards. The home, milestone and pane fields are dereferenced
        /// without checks, so those skin parts must exist.
        /// </summary>
        private void ArenaMilestonesButtonClicked(bool buttonCurrentlySelected)
        {
            if (!buttonCurrentlySelected)
		    {
                this.m_arenaHomeSelectedButton.visible = false;
                this.m_arenaHomeUnselectedButton.visible = true;
                this.m_detailedTopLeaderboard.visible = false;
                this.m_featuredTabDisplay.visible = false;
                this.m_arenaAwardsDisplay.visible = true;
                this.m_arenaMilestonesSelectedButton.visible = true;
                this.m_arenaMilestonesUnselectedButton.visible = false;
                if(this.m_arenaRewardsSelectedButton != null)
                    this.m_arenaRewardsSelectedButton.visible = false;
                if(this.m_arenaRewardsUnselectedButton != null)
                    this.m_arenaRewardsUnselectedButton.visible = true;
                this.m_milestoneRewards.visible = true;
                // The reward slots are rebuilt every time this tab opens, so they follow the
                // currently active milestone mission.
                UpdateMilestoneRewardView();
                if (this.m_leaderRewardsHeader != null)
					this.m_leaderRewardsHeader.SetLocaleId("label_milestoneRewardsDescription", null, false);
				if (this.m_leaderboardRewards != null)
					this.m_leaderboardRewards.visible = false;
			}
		}

        /// <summary>
        /// Shows the reward items of the first active arena milestone mission. If the mission list
        /// is null, nothing changes. Otherwise all six slots are hidden first, then each reward
        /// item from the mission CSV's "rewardItems" string is rebuilt as a new item record and
        /// placed in the slot at its index. With three items, slots 1 to 3 are shown and 4 to 6
        /// stay hidden. Only six slots exist: at index 6 and above no branch matches, so a seventh
        /// item is written into slot six, replacing the sixth.
        /// </summary>
        private void UpdateMilestoneRewardView()
        {
            Vector<string> missions = RxMissionManager.instance.GetArenaMilestoneMissions(true);
            if (missions != null)
            {
                RxMission_SlotStateUpdateMessage missionData = GetCurrentMissionData(missions);
                m_nextreward1.visible = false;
                m_nextreward2.visible = false;
                m_nextreward3.visible = false;
                m_nextreward4.visible = false;
                m_nextreward5.visible = false;
                m_nextreward6.visible = false;
                if (missionData != null)
                {
                    string currentMissionId = missionData.missionId;
                    // The task count target is read from the mission CSV by mission id and shown
                    // as-is in the count label.
                    string taskCountString =  RxGlobalAssets.s_missionCSV.GetMappedString("taskCountTarget", currentMissionId);
                    m_countLabel.text = taskCountString;

                    string rewards = RxGlobalAssets.s_missionCSV.GetMappedString("rewardItems", currentMissionId);
                    Vector<RxItemRecord> rewardItems = null;
                    // A null or empty reward string leaves rewardItems null, so the loop does not
                    // run and every slot stays hidden.
                    if (rewards != null && rewards.Length > 0)
                        rewardItems = RxInventoryUtils.ParseRewardString(rewards, currentMissionId);

                    RxEquipmentSlot rewardSlot = m_nextreward1;
                    for (int index = 0; rewardItems != null && index < rewardItems.length; ++index)
                    {
                        var itemDescription = rewardItems[index].GetInventoryItemDescription();
                        RxItemRecord itemRecord = RxItemRecord.CreateFromObject(itemDescription.summaryInfo.fullName);
                        itemRecord.SetQuantity(itemDescription.dynamicInfo.quantity);

                        if(index == 0)
                        {
                            rewardSlot = m_nextreward1;
                        }
                        else if(index == 1)
                        {
                            rewardSlot = m_nextreward2;
                        }
                        else if(index == 2)
                        {
                            rewardSlot = m_nextreward3;
                        }
                        else if(index == 3)
                        {
                            rewardSlot = m_nextreward4;
                        }
                        else if(index == 4)
                        {
                            rewardSlot = m_nextreward5;
                        }
                        else if(index == 5)
                        {
                            rewardSlot = m_nextreward6;
                        }
                        rewardSlot.SetHasPreviewInfo(false);
                        rewardSlot.SetTooltipPlacement("right");
                        rewardSlot.SetData(itemRecord);
                        rewardSlot.SetTryToUsePreviewItemForTooltip(true);
                        rewardSlot.visible = true;
                    }
                }
                else
                {
                    // When no milestone mission is active, the count label is hidden instead of
                    // showing a stale target.
                    m_countLabel.visible = false;
                }
            }
        }

        /// <summary>
        /// Mirror of ArenaMilestonesButtonClicked: on false it shows the home panes, hides the
        /// milestone panes and leaderboardRewards, and sets both button pairs so the home tab
        /// appears selected. The rewards buttons are null-checked, while the other parts are
        /// required.
        /// </summary>
        private void ArenaHomeButtonClicked(bool buttonCurrentlySelected)
		{
			if (!buttonCurrentlySelected)
			{
				this.m_arenaHomeSelectedButton.visible = true;
				this.m_arenaHomeUnselectedButton.visible = false;
				this.m_detailedTopLeaderboard.visible = true;
				this.m_featuredTabDisplay.visible = true;
				this.m_arenaAwardsDisplay.visible = false;
				this.m_arenaMilestonesSelectedButton.visible = false;
				this.m_arenaMilestonesUnselectedButton.visible = true;
                if(this.m_arenaRewardsSelectedButton != null)
                    this.m_arenaRewardsSelectedButton.visible = false;
                if (this.m_arenaRewardsUnselectedButton != null)
                    this.m_arenaRewardsUnselectedButton.visible = true;
                this.m_milestoneRewards.visible = false;
				if (this.m_leaderboardRewards != null)
					this.m_leaderboardRewards.visible = false;
			}
		}

		private void OnCloseButtonClicked()
		{
			// Hide also cancels matchmaking; the panel then leaves the update queue, so Update
			// stops running.
			this.Hide(true);
			RxUI.RemoveElementFromUpdateQueue(this);
		}

		/// <summary>
		/// Every path that hides the panel (close, shop, FAQ and achievements) passes through here,
		/// so leaving the panel always cancels any matchmaking in progress.
		/// </summary>
		override public void Hide(bool animate = true)
		{
			base.Hide(animate);
			RxPartyManager.instance.CancelMatchmaking();
		}

		/// <summary>
		/// Undoes the search state set by OnPlayButtonClicked: it hides the cancel button and busy
		/// container, stops the indicator, shows play again and cancels matchmaking.
		/// </summary>
		private void OnCancelButtonClicked()
		{
			this.m_cancelFindPartyButton.visible = false;
			this.m_findPartyBusyContainer.visible = false;
			this.m_findPartyBusyIndicator.Stop();
			this.m_playButton.visible = true;
			RxPartyManager.instance.CancelMatchmaking();
		}

        /// <summary>
        /// Checks, in order, the leave-dialog guard, a local player, at least 10 arena energy, and
        /// a solo party with a local friend. For example, with 12 energy and a party of 2 the
        /// leave-party alert opens; with 12 energy, party size 1 and no local friend the alert also
        /// opens; with 8 energy the buy-energy dialog opens. With no local player, the click does
        /// nothing.
        /// </summary>
        private void OnPlayButtonClicked()
		{
			if (this.m_askingLeaveParty)
				return;

			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null )
			{
                if (player.arenaEnergy >= 10)//the cost of a match
				{
					int curPartySize = RxPartyManager.instance.GetNumPartyMembers();
					var myFriend = RxSocial.instance.GetLocalFriend();
					if (curPartySize == 1 && myFriend != null)
					{
						//find a match
						RxPartyManager.instance.BeginMatchmakingForArenas();
						// The controls switch to the searching state right after matchmaking
						// begins; OnCancelButtonClicked and InitializeArenaElements reverse or
						// restore this state.
						this.m_cancelFindPartyButton.visible = true;
						this.m_findPartyBusyContainer.visible = true;
						this.m_findPartyBusyIndicator.Start();
						this.m_playButton.visible = false;

						RxArenaManager.instance.NewArenaPrep();

						//request allocation of mission slot
					    var arenaEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaActive");
					    // The mission slot key is the active event's tag value string, not its
					    // eventId as used for the CSV row lookups, and falls back to
					    // "arena_prototype".
					    var eventId = "arena_prototype";
					    if (arenaEvent != null)
					    {
					        eventId = RxSpecialEventsManager.instance.GetEventTagValueString(arenaEvent.eventId);
					    }

					    var missionSlot = RxMissionManager.instance.GetSlotForMission(eventId);//assumes one mission per slot

                        // Operation code 4 is the same code OnMissionResultReceived filters on, so
                        // results for this request are routed to its error handling.
                        RxMissionManager.SendMissionOperationRequest(4u, missionSlot);//start arena mission
					}
					else
					{
						var dialog = new RxAlert(1, null, null);
						dialog.SetTitleId("dialog_arena_leave_party_title", null);
						dialog.SetMessageId("dialog_arena_leave_party_message", null, false, null);
						dialog.ConfigureButtonVisiblity(true, true, false, false, 1);
						dialog.SetButtonClickCallback(new Action<RxAlert, int>(OnLeaveDialogButtonClicked));
						dialog.Show(false, 6, false, -1);
						// The flag is set only after the alert is shown, and it stays set until
						// one of the alert's buttons is handled.
						this.m_askingLeaveParty = true;
					}
				}
				else
				{
					RxPurchaseManager3D.ShowBuyArenaEnergyDialog(false);
				}
			}
		}

		private void OnShopButtonClicked()
		{
			// The shop panel is opened with "arena" as its context, arena is recorded as the last
			// panel seen, and hiding this panel then cancels matchmaking.
			Rx3DDialogManager.instance.ShowGamePanel("shop", "arena", null, -1, true);
			Rx3DDialogManager.instance.SetLastPanelSeen("arena", string.Empty);
			this.Hide(true);
		}

		private void OnLeaveDialogButtonClicked(RxAlert dialog, int buttonIndex)
		{
			// Button 0 leaves the party and keeps the alert open with a busy indicator and a
			// "leaving" message; any other button simply closes the alert.
			if (buttonIndex == 0)
			{
				RxPartyManager.instance.LeaveParty(true);
				var buffer = dialog.height;
				dialog.height = buffer;
				dialog.SetMessageId("dialog_leave_party_leaving", null, false, null);
				dialog.ToggleBusyIndicator(true, null, null);
			}
			else
			{
				dialog.Hide(false);
			}
			// Cleared in both cases, so the next play click runs its checks again against the new
			// party size.
			this.m_askingLeaveParty = false;
		}

		private void OnLeaderboardButtonClicked()
		{
		    // Unlike the shop, FAQ and achievements buttons, this opens the leaderboard panel
		    // without hiding the arena panel.
		    Rx3DDialogManager.instance.ShowLeaderboardPanel("arena", "arena");
            Rx3DDialogManager.instance.SetLastPanelSeen("arena", string.Empty);
		}

		private void OnFAQButtonClicked()
		{
		    // The FAQ title and description are cells from the active arena configuration row,
		    // passed to the FAQ dialog under a fixed dialog id.
		    int rowNum = this.GetArenaRowNumber();
		    string faqTitle = RxGlobalAssets.s_arenaconfigurationCSV.GetColString("faqTitle", rowNum);
		    string faqDescription = RxGlobalAssets.s_arenaconfigurationCSV.GetColString("faqDescription", rowNum);
		    Rx3DDialogManager.instance.SetLastPanelSeen("arena", string.Empty);
            Rx3DDialogManager.instance.ShowFAQDialog("solsticeEventFAQ", faqTitle, faqDescription);
            this.Hide(true);
        }

        private void OnAchievementsButtonClicked()
        {
            Rx3DDialogManager.instance.SetLastPanelSeen("arena", string.Empty);
            // Opens the achievements panel at the arena achievements section, after recording
            // arena as the last panel seen.
            Rx3DDialogManager.instance.ShowGamePanel("achievements", "achievements_05_arenas", null, -1, true);
            this.Hide(true);
        }

        override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
            // The mission result listener is registered with a weak reference and is not removed
            // in OnRemovedFromStage.
            RxMissionManager.instance.addEventListener("operationResult", new Action<RxMissionEvent>(this.OnMissionResultReceived), false, 0, true);
			// The guild listener is strongly referenced, so OnRemovedFromStage removes it again;
			// this event is the only trigger for RefreshMiniLeaderboardUI besides OnFriendLoaded.
			RxGuildManager.instance.addEventListener("playerLeaderboardUpdate", new Action<Event>(RefreshMiniLeaderboardUI), false, 0, false);
			Rx3DDialogManager.instance.HideFriendsPanel();
			Rx3DDialogManager.instance.HideSocialNotifications();
			RxTelemetry_UIInfo uiInfo = RxUITelemetry.CreateUITelemetryDataObject2("arena", "hub_arenamaster", null, null);
			// A UI show-offer telemetry event is sent each time the panel is added to the stage.
			RxTelemetry.SendUIShowOfferTelemetryEvent(uiInfo, null);
		}

		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// A new delegate over the same method and instance is passed for removal; C# delegates
			// with the same target and method compare equal.
			RxGuildManager.instance.removeEventListener("playerLeaderboardUpdate", new Action<Event>(RefreshMiniLeaderboardUI), false);
            RxBitmap.ClearTemporaryAssetReferences();
        }

        /// <summary>
        /// Shows the previous-page button whenever the scroll position is past zero, and the
        /// next-page button while a later page exists. For example, with totalPages 3, currentPage
        /// 1 shows next, and currentPage 2 hides it. The event argument is not read, so
        /// UpdateArenaMissions can call this with null.
        /// </summary>
        private void OnScrollEnd(RxDataGridEvent @event)
		{
			RxLayoutBase layout = this.m_milestoneGrid.GetLayout();
			if (m_prevPageButton != null)
			{
				this.m_prevPageButton.visible = layout.scrollPosition > 0.0;
			}
			if (m_nextPageButton != null)
			{
				this.m_nextPageButton.visible = layout.currentPage < layout.totalPages - 1.0;
			}
		}

        private void OnMissionResultReceived(RxMissionEvent @event)
        {
            // Only results for operation 4, the arena start sent by OnPlayButtonClicked, are
            // handled here.
            if (@event.operation == 4)
            {
                // Results 0 and 8 return silently; any other result for this operation opens an
                // error dialog.
                if (@event.result == 0 || @event.result == 8)
                {
                    return;
                }
                
                Rx3DDialogManager.ShowErrorDialogForMissionResult(@event.operation, @event.result, @event.missionId);
            }
        }

		/// <summary>
		/// Runs from OnChildrenCreated and from every Show, and does nothing until children exist,
		/// so a Show before the skin loads is covered by the later OnChildrenCreated call. In
		/// order, it sets up energy, score and hero, picks the default tab, syncs the matchmaking
		/// controls, loads the milestone grid, requests the player's leaderboard position and fills
		/// the two lockbox rewards.
		/// </summary>
		private void InitializeArenaElements()
		{
			if (m_childrenCreated)
			{
				if (this.m_arenaEnergyDisplay != null)
				{
					this.m_arenaEnergyDisplay.SetCurrencyItemName("arenaEnergy");
				}
				if (this.m_yourScoreLabel != null)
				{
					// The crown count is turned into text by prefixing an empty string to the
					// converted value.
					this.m_yourScoreLabel.text = string.Empty + PSConverter.ImplicitToString((object)RxArenaManager.instance.GetNumberOfCrowns());
				}
				if (this.m_arenaEnergyDisplay != null)
				{
					RxHeroLocal player = RxHeroLocal.FindPlayer();
					if (player != null)
					{
						this.m_arenaEnergyDisplay.SetHero(player);
					}
				}
                // A current milestone mission in state 3 makes the milestones tab the default;
                // otherwise the home tab is shown.
                bool hasDefaultOverride = false;
                Vector<string> missions = RxMissionManager.instance.GetArenaMilestoneMissions(true);
                if (missions != null)
                {
                    RxMission_SlotStateUpdateMessage currentMissionData = GetCurrentMissionData(missions);
                    if (currentMissionData != null && currentMissionData.state == 3u)
                    {
                        hasDefaultOverride = true;
                    }
                }
                
                if (!hasDefaultOverride)
                {
                    if (this.m_arenaHomeSelectedButton != null)
                    {
                        this.m_arenaHomeSelectedButton.visible = true;
                    }
                    if (this.m_arenaHomeUnselectedButton != null)
                    {
                        this.m_arenaHomeUnselectedButton.visible = false;
                    }
                    if (this.m_detailedTopLeaderboard != null)
                    {
                        this.m_detailedTopLeaderboard.visible = true;
                    }
                    if (this.m_featuredTabDisplay != null)
                    {
                        this.m_featuredTabDisplay.visible = true;
                    }
                    if (this.m_arenaAwardsDisplay != null)
                    {
                        this.m_arenaAwardsDisplay.visible = false;
                    }
                    if (this.m_arenaMilestonesSelectedButton != null)
                    {
                        this.m_arenaMilestonesSelectedButton.visible = false;
                    }
                    if (this.m_arenaMilestonesUnselectedButton != null)
                    {
                        this.m_arenaMilestonesUnselectedButton.visible = true;
                    }
                    if(this.m_arenaRewardsSelectedButton != null)
                    {
                        this.m_arenaRewardsSelectedButton.visible = false;
                    }
                    if (this.m_arenaRewardsUnselectedButton != null)
                    {
                        this.m_arenaRewardsUnselectedButton.visible = true;
                    }
                    if (this.m_milestoneRewards != null)
                    {
                        this.m_milestoneRewards.visible = false;
                    }
                    if (this.m_leaderboardRewards != null)
                    {
                        this.m_leaderboardRewards.visible = false;
                    }
                }
                else
                {
                    // Passing false runs the full switch to the milestones tab, including the
                    // reward slot refresh.
                    this.ArenaMilestonesButtonClicked(false);
                }
				// Reopening the panel during a search restores the searching UI from the party
				// manager, instead of relying on the state from before it was hidden.
				if (this.m_cancelFindPartyButton != null)
				{
					this.m_cancelFindPartyButton.visible = RxPartyManager.instance.IsMatchmaking();
				}
				if (this.m_findPartyBusyContainer != null)
				{
					this.m_findPartyBusyContainer.visible = RxPartyManager.instance.IsMatchmaking();
				}
				// The busy indicator is started or stopped without a null check, so the
				// findPartyBusyIndicator part must exist.
				if (RxPartyManager.instance.IsMatchmaking())
				{
					this.m_findPartyBusyIndicator.Start();
				}
				else
				{
					this.m_findPartyBusyIndicator.Stop();
				}
				if (this.m_playButton != null)
				{
					this.m_playButton.visible = !RxPartyManager.instance.IsMatchmaking();
				}
			
				this.UpdateArenaMissions();
                var currentActiveLeaderboard = RxSpecialEventsManager.instance.GetActiveLeaderboardOfType("arena");
                string lbId = currentActiveLeaderboard == null ? null : currentActiveLeaderboard.platformLeaderboardId;
                if (lbId != null)
                {
                    // The player position is requested only when the local friend is available.
                    RxFriend localFriend = RxSocial.instance.GetLocalFriend();
                    if (localFriend != null)
                        RxGuildLeaderboardManager.instance.RequestPlayerLeaderboardPosition(localFriend.GetRumKey(), lbId);
                }

				RxHeroLocal hero = RxJoin.GetLocalHero();
			    if (hero != null)
			    {
			        uint playerClass = hero.GetPlayerClass();
			        if (this.m_reward1 != null)
			        {
			        	// The winner lockbox starts with a default id. An active
			        	// "arenaWinnerLockboxGeneral" event overrides it; otherwise the
			        	// class-specific tag for player class 0, 1 or 2 is tried. For example,
			        	// with no general event, class 1 and an active "arenaWinnerLockboxArcher"
			        	// event, that event's tag value is used; for any class other than 0 to 2,
			        	// the default stays.
			        	string rewardItem1String = "lockbox_arena_winner";
			            //These are new strings here, and may not exist in the string file. check for a live event with those strings
			            RxSpecialEvent_EventScheduleData arenaRewardLockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaWinnerLockboxGeneral");
			            if (arenaRewardLockboxEvent != null)
			            {
			                rewardItem1String = RxSpecialEventsManager.instance.GetEventTagValueString(arenaRewardLockboxEvent.eventId);
			            }
				        else
				        {
				            if (playerClass == 0u)
				            {
								arenaRewardLockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaWinnerLockboxKnight");
							}
				            else if (playerClass == 1u)
				            {
									arenaRewardLockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaWinnerLockboxArcher");
							}
				            else if (playerClass == 2u)
				            {
									arenaRewardLockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaWinnerLockboxWizard");
							}

				            if (arenaRewardLockboxEvent != null)
				            {
				                rewardItem1String = RxSpecialEventsManager.instance.GetEventTagValueString(arenaRewardLockboxEvent.eventId);
				            }
				        }

			            // The chosen id becomes a single item record with quantity 1, and its
			            // tooltip is placed to the right.
			            RxItemRecord itemRecord = RxItemRecord.CreateFromObject((object)rewardItem1String);
			            itemRecord.SetQuantity(1u);

                        this.m_reward1.SetHasPreviewInfo(false);
                        this.m_reward1.SetData(itemRecord);
			            this.m_reward1.SetTooltip(null, "right", null, null, null, null, -1, 0.0, 0u);
                        this.m_reward1.SetTryToUsePreviewItemForTooltip(true);
			        }

                    if (this.m_reward2 != null)
                    {
						// Same selection as the winner slot, using the consolation tags and
						// default id.
						string rewardItem2String = "lockbox_arena_consolation";
                        //These are new strings here, and may not exist in the string file. check for a live event with those strings
                        RxSpecialEvent_EventScheduleData arenaRewardLockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaConsolationLockboxGeneral");
                        if (arenaRewardLockboxEvent != null)
                        {
                            rewardItem2String = RxSpecialEventsManager.instance.GetEventTagValueString(arenaRewardLockboxEvent.eventId);
                        }
                        else
                        {
                            if (playerClass == 0u)
                            {
                                arenaRewardLockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaConsolationLockboxKnight");
                            }
                            else if (playerClass == 1u)
                            {
                                arenaRewardLockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaConsolationLockboxArcher");
                            }
                            else if (playerClass == 2u)
                            {
                                arenaRewardLockboxEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaConsolationLockboxWizard");
                            }

                            if (arenaRewardLockboxEvent != null)
                            {
                                rewardItem2String = RxSpecialEventsManager.instance.GetEventTagValueString(arenaRewardLockboxEvent.eventId);
                            }
                        }

                        RxItemRecord itemRecord = RxItemRecord.CreateFromObject((object)rewardItem2String);
                        itemRecord.SetQuantity(1u);

                        this.m_reward2.SetHasPreviewInfo(false);
                        this.m_reward2.SetData(itemRecord);
						this.m_reward2.SetTooltip(null, "right", null, null, null, null, -1, 0.0, 0u);
                        this.m_reward2.SetTryToUsePreviewItemForTooltip(true);
					}
                }
			}
		}

        /// <summary>
        /// Sets the completed-milestones text from the completed count and the list length, for
        /// example 2 of 5. It then feeds the mission ids to the grid and scrolls the current
        /// mission into view. Nothing changes when the mission list is null.
        /// </summary>
        public virtual void UpdateArenaMissions()
        {
            Vector<string> missions = RxMissionManager.instance.GetArenaMilestoneMissions(true);

            if (missions != null)
            {
                if (this.m_completedMilestonesLabel != null)
                {
                    int completedMissions = RxMissionManager.instance.GetNumberOfCompletedArenaMilestoneMissions();
                    m_completedMilestonesLabel.SetLocaleId("label_arena_completed_milestones", _root.Array_fn.Array((object)new object[]
                        { completedMissions, missions.length }), false);
                }
                int currentMissionIndex = this.GetCurrentMissionIndex(missions);
                if (m_milestoneGrid != null)
                {
                    m_milestoneGrid.SetDataProvider(new RxArrayCollection(missions));
                    this.m_milestoneGrid.ScrollIndexIntoView(currentMissionIndex, true, 0.25);
                    // Called directly so the page buttons match the new data at once, without
                    // waiting for a scroll event from the grid.
                    this.OnScrollEnd(null);
                }
            }
        }

        /// <summary>
        /// Returns the index of the first mission id that has an active mission. If none has one,
        /// it returns the last index, or 0 for an empty list. For example, five missions with only
        /// the second active give 1, and five with none active give 4.
        /// </summary>
        private int GetCurrentMissionIndex(Vector<string> missions)
        {
            int currentMissionIndex = 0;
            for (currentMissionIndex = 0; currentMissionIndex < missions.length; ++currentMissionIndex)
            {
                string missionId = (string)missions[currentMissionIndex];
                var challengeMission = RxMissionManager.instance.GetActiveMission(missionId);
                if (challengeMission != null)
                {
                    break;
                }
            }
            if (currentMissionIndex == missions.length)
            {
                currentMissionIndex = PSConverter.ToInt(missions.length <= 0 ? (object)0 : (object)(missions.length - 1));
            }
            return currentMissionIndex;
        }

        /// <summary>
        /// Uses the same first-active scan as GetCurrentMissionIndex but returns that mission's
        /// slot state message, or null when no listed mission is active, so the two stay in
        /// agreement.
        /// </summary>
        private RxMission_SlotStateUpdateMessage GetCurrentMissionData(Vector<string> missions)
        {
            RxMission_SlotStateUpdateMessage currentMissionData = null;
            for (var currentMissionIndex = 0; currentMissionIndex < missions.length; ++currentMissionIndex)
            {
                string missionId = (string)missions[currentMissionIndex];
                var challengeMission = RxMissionManager.instance.GetActiveMission(missionId);
                if (challengeMission != null)
                {
                    currentMissionData = challengeMission;
                    break;
                }
            }

            return currentMissionData;
        }

		override public void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			// The panel joins the update queue on every Show, in addition to joining it in
			// OnChildrenCreated.
			base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);
			RxUI.AddElementToUpdateQueue(this);
            //request new info, don't bother with loading animation because it should be fast hopefully.
            var currentActiveLeaderboard = RxSpecialEventsManager.instance.GetActiveLeaderboardOfType("arena");
            string lbId = currentActiveLeaderboard == null ? null : currentActiveLeaderboard.platformLeaderboardId;

            if (lbId != null)
            {
                // Asks for the top players of the active arena leaderboard from position 0;
                // nothing is requested when no arena leaderboard is active.
                RxGuildLeaderboardManager.instance.RequestTopPlayers(0, lbId);
            }
            InitializeArenaElements();
        }

        /// <summary>
        /// Runs each frame while the panel is in the update queue. The energy timer is always
        /// pushed, and the rank label is rewritten only when the rank is positive and differs from
        /// the last one shown. For example, rank 0 leaves the label hidden, and rank 12 read twice
        /// is formatted only once.
        /// </summary>
        override public void Update(double deltaTime)
		{
			if (this.m_arenaEnergyDisplay != null)
			{
				//force update
				this.m_arenaEnergyDisplay.SetEnergyUpdateTime(RxArenaManager.instance.GetTimeUntilNextEnergy());
			}
			if (this.m_rankNumber != null)
			{
				int rank = RxArenaManager.instance.GetArenaLeaderboardRank();
				if (rank > 0 && rank != this.m_currentLeaderboardRank)
				{
					this.m_currentLeaderboardRank = rank;
					this.m_rankNumber.text = RxLocalizationManager.FormatNumber(this.m_currentLeaderboardRank, 0, false);
					this.m_rankNumber.visible = true;
				}
			}
            var arenaEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaActive");
            if (arenaEvent != null)
            {
                // The time-remaining text is written only when an arena event is active, the field
                // exists and its end date is positive. It combines the localized prefix, a space
                // and the localized date difference between the end date and now.
                double endData = arenaEvent.endDate;
                if (m_timeRemainingField != null && endData > 0)
                {
                    double currentTime = RxDate.Now(true);
                    m_timeRemainingField.text = "" + RxLocalizationManager.GetStringByName("dialog_arena_time_remaining") + " " + RxLocalizedDate.GetDateString(endData, currentTime, 105, false);
                }
            }
        }

		override protected void RunShowAnimation()
		{
			// Skipped until the children exist. The panel then starts fully transparent at 70%
			// scale and tweens over 0.4 seconds to full size and opacity with a Back ease-out.
			if (!m_childrenCreated) return;
			this.alpha = 0.0;
			this.scaleX = 0.7;
			this.scaleY = 0.7;

			Tween.to(this, 0.4, _root.Object_fn.Object(new string[] { "autoAlpha", "scaleX", "scaleY", "ease", "onComplete" }, new object[] { 1, 1, 1, new Func<double, double, double, double, double, double>(Back.easeOut), new Action(OnShowAnimationComplete) }));
		}

		override protected void RunHideAnimation()
		{
			// Shrinks to 60% scale and fades out over 0.4 seconds with a Back ease-in, then calls
			// OnHideAnimationComplete.
			Tween.to(this, 0.4, _root.Object_fn.Object(new string[] { "scaleX", "scaleY", "alpha", "ease", "onComplete" }, new object[] { 0.6, 0.6, 0, new Func<double, double, double, double, double, double>(Back.easeIn), new Action(OnHideAnimationComplete) }));
		}
	}
}
