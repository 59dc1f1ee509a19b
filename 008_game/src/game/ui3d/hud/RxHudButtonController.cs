/*
 * Keeps the HUD's menu buttons in step with game state. OnButtonAdded receives each button by
 * name, stores it in a field, sets its label and click handler, and records the name under its
 * drawer when the button sits inside one. Events from managers and the UI drive the Refresh
 * methods, which read game state to set visibility, enabled state, tooltips and counters. Most
 * counters are also stored by button name in m_counterValues, and every store re-sums the totals
 * of all drawers. Toaster updates are deferred: RefreshHudToasters raises a flag and joins the UI
 * update queue, and Update runs the pending update and then leaves the queue.
 */
using PlayScript;
using System;
using _root;
using flash.utils;
using flash.events;
using engine.core;
using engine.social;
using game.core;
using game.battlepets;
using game.dailyloginbonus;
using game.store;
using game.localization;
using game.messages.gamedata;
using game.messages.mission;
using game.mission;
using game.ui3d.controls;
using game.ui3d.panels;
using game.managers;
using game.ui3d.core;
using game.actor;
using game.ui.core;
using game.ui.events;
using game.npcscripting;
using engine.tween;
using engine.tween.easing;
using game.offlineprogression;
using game.specialevents;
using _AS3_RxHudButtonController_1392;
using game.events;
using game.inventory;
using PlayScript.DynamicRuntime;


namespace game.ui3d.hud
{
	/// <summary>
	/// Joins the UI update queue as an RxIUpdatableElement only while a toaster update is pending,
	/// so Update is not called every frame for nothing.
	/// </summary>
	public class RxHudButtonController :  _root.Object, RxIUpdatableElement
	{
		#region private_fields

		/// <summary>
		/// Set by each constructor call, so it holds the most recently built controller and is read
		/// through the static instance property; it stays null until one is constructed.
		/// </summary>
		private static RxHudButtonController m_instance;

		/// <summary>
		/// Shared dynamic index accessors for the untyped objects m_counterValues and
		/// s_npcScriptPanelData, reused on every call rather than created each time.
		/// </summary>
		private static readonly PSSetIndex s_setIndexSite = new PSSetIndex();

		private static readonly PSGetIndex s_getIndexSite = new PSGetIndex();

		/// <summary>
		/// Member setters that write named fields onto tooltip option objects; RefreshShopButton,
		/// RefreshItemsButton and RefreshAutoplayButton reuse them.
		/// </summary>
		private static readonly PSSetMember s_useHtmlTextSite = new PSSetMember("useHtmlText");

		private static readonly PSSetMember s_titleIdSite = new PSSetMember("titleId");

		private static readonly PSSetMember s_titleParamsSite = new PSSetMember("titleParams");

		private static readonly PSSetMember s_widthSite = new PSSetMember("width");

		private static readonly PSSetMember s_multilineSite = new PSSetMember("multiline");

		/// <summary>
		/// When false, every Refresh method skips its tooltip work; counters and visibility are
		/// still updated, except the shop button counters, which are set only inside the tooltip
		/// branch.
		/// </summary>
		private bool m_tooltipsEnabled = true;

		/// <summary>
		/// When true, locked features hide their buttons; when false, those buttons stay visible
		/// but disabled.
		/// </summary>
		private bool m_hideButtonsWhenLocked = true;

		/// <summary>
		/// Static map from panel id to the NPC script that gates that panel; each constructor
		/// rebuilds it, and IsNPCScriptForPanelValid reads it.
		/// </summary>
		private static object s_npcScriptPanelData;

		private RxHero m_hero;

		private bool m_openOnPanelClose;

		/// <summary>
		/// Untyped object keyed by button name that holds the last counter stored for each button;
		/// ExecuteDrawerUpdate sums entries from it, and names that never had a value stored add
		/// nothing.
		/// </summary>
		private _root.Object m_counterValues = _root.Object_fn.Object();

		/// <summary>
		/// Stays null until SetHudIconComponent runs; every refresh that feeds icon counters checks
		/// it first.
		/// </summary>
		private RxHudIconNotificationBox m_hudIcons;

		/// <summary>
		/// Needed by ExecuteToasterUpdate; while it is null, queued toaster updates do nothing and
		/// the flag stays raised.
		/// </summary>
		private RxHudToasterContainer m_hudToasterContainer;

		private RxTutorialTooltip m_voucherTooltip;

		private bool m_isVoucherTooltipClicked;

		/// <summary>
		/// Raised by RefreshHudToasters and cleared only after the container has actually been
		/// updated, so any number of requests between two frames collapse into one update.
		/// </summary>
		private bool m_toasterUpdateQueued;

		/// <summary>
		/// Each button field stays null until OnButtonAdded receives the matching name; the Refresh
		/// methods check for null before they touch a button.
		/// </summary>
		private RxItemsButton m_itemsButton;

		private RxButton m_shopButton;

		private RxButton m_petHubShopButton;

		private RxButton m_skillsButton;

		private RxAchievementButton m_achievementsButton;

		private RxButton m_guildButton;

		private RxButton m_leaderboardButton;

		private RxButton m_dailyLoginButton;

		private RxButton m_dailyAchievementsButton;

		private RxButton m_apprenticeButton;

		private RxButton m_friendsButton;

		private RxButton m_inboxButton;

		private RxButton m_chatButton;

		private RxButton m_optionsButton;

		private RxToggleButton m_notificationsButton;

		private RxButton m_eventsButton;

		private RxButton m_buffsButton;

		private RxButton m_autoplayButton;

		/// <summary>
		/// Child named "collectSpinner" on the autoplay button; it may be missing. It is visible
		/// and rotating only while autoplay is running.
		/// </summary>
		private RxUI3DElement m_spinner;

		/// <summary>
		/// Read once in the constructor from the server tuning flag autoplayFeatureEnabled, where
		/// any nonzero value means on.
		/// </summary>
		private bool m_autoplayServerVarEnabled;

		/// <summary>
		/// Set only when the launch parameter clientDisableAutoplay is present; otherwise it stays
		/// false and autoplay is not blocked on the client side.
		/// </summary>
		private bool m_autoplayClientVarDisabled;

		/// <summary>
		/// Maps each drawer to a Vector of the button names registered under it; in ActionScript
		/// semantics the false argument makes the keys strong references.
		/// </summary>
		private Dictionary m_drawerMap = new Dictionary(false);

		#endregion

		#region constructor 

		/// <summary>
		/// Order matters: the static instance is set first, then the panel gating data and the
		/// listeners, and the autoplay flags are read last, from server tuning and launch
		/// parameters.
		/// </summary>
		public RxHudButtonController (bool tooltipsEnabled, bool hideButtonsWhenLocked) :base()
		{
			m_instance = this;
			m_tooltipsEnabled = tooltipsEnabled;
			m_hideButtonsWhenLocked = hideButtonsWhenLocked;

			InitializeNPCScriptPanelData();

			AddListeners();

			RxGameData_ServerTuningVariables serverVars = RxServerVars.instance.GetServerVars();
			// Converts the numeric server flag to a bool, so any nonzero value enables autoplay.
			m_autoplayServerVarEnabled = serverVars.autoplayFeatureEnabled != 0;
			// The Exists check keeps an absent parameter from changing the default of false.
			if (RxLaunchParameters.Exists("clientDisableAutoplay"))
			{
				m_autoplayClientVarDisabled = RxLaunchParameters.GetBoolean("clientDisableAutoplay");
			}
		}

		#endregion

		#region methods

		/// <summary>
		/// Rebuilds the static gating map on every construction; "skills" is its only entry, and
		/// panels without an entry always count as valid in IsNPCScriptForPanelValid.
		/// </summary>
		private void InitializeNPCScriptPanelData()
		{
			s_npcScriptPanelData = Object_fn.Object();

			// Skills
			s_setIndexSite.SetIndexToReference<NPCScriptPanelData>(s_npcScriptPanelData, "skills", new NPCScriptPanelData("hub_knight", "hub_knight_interact"));
		}

		/// <summary>
		/// Subscribes each Refresh method to the events that can change its button, then requests
		/// the daily login state so the ready event can arrive later; the listeners registered with
		/// a final argument of true use weak references.
		/// </summary>
		protected virtual void AddListeners ()
		{
			// Guilds
			RxGuildManager.instance.addEventListener("guild_invite_event", new Action<Event>(RefreshGuildButton));
			RxGuildManager.instance.addEventListener("join_guild", new Action<Event>(RefreshGuildButton));
			RxGuildManager.instance.addEventListener("leave_guild", new Action<Event>(RefreshGuildButton));
			RxGuildManager.instance.addEventListener("onGuildUpdate", new Action<Event>(RefreshGuildButton));
			RxGuildManager.instance.addEventListener("onGuildContribute", new Action<Event>(RefreshGuildButton));

			// Inbox
			RxInboxManager.instance.addEventListener("inboxUpdated", new Action<Event>(RefreshInboxButton));
			RxBattlePetsManager.instance.addEventListener("offlineRaidResultsReceived", new Action<Event>(RefreshInboxButton));
			RxBattlePetsManager.instance.addEventListener("offlineRaidResultsSeen", new Action<Event>(RefreshInboxButton));

			// Social (friends)
			RxSocial.instance.addEventListener("invitesChanges", new Action<Event>(OnSocialEvent));
			RxSocial.instance.addEventListener("friendsLoaded", new Action<Event>(OnSocialEvent));

			// Conditions
			Rx3DDialogManager.instance.addEventListener("dialogShow", new Action<Event>(OnDialogToggled), false, 0, true);
			Rx3DDialogManager.instance.addEventListener("dialogHide", new Action<Event>(OnDialogToggled), false, 0, true);

			// Chat
			RxChatManager.instance.addEventListener("chat_message", new Action<Event>(RefreshChatButton));

			// Leaderboard
			RxSpecialEventsManager.instance.addEventListener("participatedLeaderboardsUpdate", new Action<Event>(RefreshEventLeaderboardButton));

			// General 
			RxUI.addEventListener("RxCanChangeMap", RefreshAll);
			RxUI.addEventListener("HeroLevelUp", RefreshAll);
			RxUI.addEventListener("showPanelTimeAdded", RefreshHudToasters);
			RxMissionManager.instance.addEventListener("missionCompleted", new Action<Event>(RefreshAll));
			RxMissionManager.instance.addEventListener("stateUpdate", new Action<Event>(RefreshAll));
			RxOfflineProgressionManager.instance.addEventListener("offlineMissionUpdate", new Action<Event>(RefreshAll));
			RxGameEventDispatcher.instance.addEventListener("gameLoadComplete", new Action<Event>(RefreshAll), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("localHeroInventoryUpdated", new Action<Event>(OnInventoryUpdated), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("localHeroAbilitiesUpdated", new Action<Event>(OnAbilitiesUpdated), false, 0, true);
			// This registration only queues a toaster update; the same event is registered again
			// below to refresh the daily login button itself.
			RxDailyLoginBonusManager.instance.addEventListener("daily_login_ready_for_collection", new Action<Event>(RefreshHudToasters), false, 0, false);
			RxGameEventDispatcher.instance.addEventListener("enterPetHub", new Action<Event>(OnPetHubToggled), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("exitPetHub", new Action<Event>(OnPetHubToggled), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("autoplayChange", new Action<Event>(RefreshAutoplayButton), false, 0, true);
			// These handlers take RxGameEvent and keep the notifications toggle in step with the
			// server status message.
			RxGameEventDispatcher.instance.addEventListener("serverStatusMessageShown", new Action<RxGameEvent>(OnShowServerMessageEvent), false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("serverStatusMessageHidden", new Action<RxGameEvent>(OnHideServerMessageEvent), false, 0, true);

			// Shop
			RxStore.instance.addEventListener("RxStoreUpdated", new Action<Event>(RefreshShopButton));

			// Daily Login
			RxDailyLoginBonusManager.instance.addEventListener("daily_login_ready_for_collection", new Action<Event>(OnDailyLoginUpdated));
			// Asks for the current bonus state, so the ready event above fires once the state is
			// known.
			RxDailyLoginBonusManager.instance.RequestDailyLoginBonusState();

			// A locale change rebuilds every tooltip and label through RefreshAll.
			RxLocalizationManager.AddLocaleChangeCallback(this, RefreshAll);

			// Start/complete
			RxUI.addEventListener("start", RefreshAll);
			RxUI.addEventListener("complete", RefreshAll);

			// Voucher
			m_voucherTooltip = new RxTutorialTooltip("tooltips", "tutorialTooltip/tutorialTooltip");
			m_voucherTooltip.SetData("tooltip_inbox_new_voucher");
		}

		/// <summary>
		/// Returns true when the name is one of the known buttons and false otherwise. Drawer
		/// membership is recorded before the name is checked, so unknown names still join the
		/// drawer, and a name added twice is counted twice. For example, adding "shopButton" and
		/// then "inboxButton" under drawer D gives D the list ["shopButton","inboxButton"].
		/// </summary>
		public virtual bool OnButtonAdded(string name, RxUI3DElement element, RxHudButtonDrawer parentDrawer = null)
		{
			// Create counter mapping
			if (parentDrawer != null)
			{
                // A missing key yields null, and the first button registered for a drawer creates
                // its list.
                var names = (Vector<string>)m_drawerMap[(object)parentDrawer];
				if (names == null)
				{
					names = new Vector<string>();
					m_drawerMap[(object)parentDrawer] = names;
				}
				names.push(name);
			}

			// Configure button.
			if (name == "itemsButton")
			{
				// The element is expected to be an RxItemsButton, because the result of the
				// as-cast is used without a null check; the same holds for each branch below.
				m_itemsButton = element as RxItemsButton;
                m_itemsButton.SetLocaleId("hud_button_label_items");
				m_itemsButton.SetCallback(new Action(OnItemsButtonClicked));
				// Some buttons are refreshed at once so they show the current state on
				// registration; the others wait for the next RefreshAll or event.
				RefreshItemsButton();
			}
			else if (name == "shopButton")
			{
				m_shopButton = element as RxButton;
                m_shopButton.SetLocaleId("LABEL_SHOP");
				m_shopButton.SetCallback(new Action(OnShopButtonClicked));
				RefreshShopButton();
			}
			else if (name == "petHubShopButton")
			{
				m_petHubShopButton = element as RxButton;
                m_petHubShopButton.SetLocaleId("LABEL_SHOP");
				// This button shares RefreshShopButton with the main shop button, which updates
				// both.
				m_petHubShopButton.SetCallback(new Action(OnShopPetButtonClicked));
				RefreshShopButton();
			}
			else if (name == "skillsButton")
			{
				m_skillsButton = element as RxButton;
				m_skillsButton.SetLocaleId("LABEL_SKILLS");
				m_skillsButton.SetCallback(new Action(OnSkillsButtonClicked));
				RefreshSkillsButton();
			}
			else if (name == "achievementsButton")
			{
				m_achievementsButton = element as RxAchievementButton;
                m_achievementsButton.SetLocaleId("label_achievements");
				m_achievementsButton.SetTelemetryId("achievementsButton");
				m_achievementsButton.SetCallback(new Action(OnAchievementButtonClicked));
				// let the m_herodetailspanel handle by itself
				m_achievementsButton.visible = false;
			}
			else if (name == "guildButton")
			{
				m_guildButton = element as RxButton;
                m_guildButton.SetLocaleId("label_guilds");
				m_guildButton.SetCallback(new Action(OnGuildButtonClicked));
				m_guildButton.SetTelemetryId("guildButton");
				// hide by default
				m_guildButton.visible = false;
			}
			else if (name == "leaderboardButton")
			{
				m_leaderboardButton = element as RxButton;
				m_leaderboardButton.SetLocaleId("label_leaderboard_panel");
				m_leaderboardButton.SetCallback(new Action(OnLeaderboardButtonClicked));
				m_leaderboardButton.SetTelemetryId("leaderboardButton");
			}
			else if (name == "dailyLoginButton")
			{
				m_dailyLoginButton = element as RxButton;
				m_dailyLoginButton.SetLocaleId("label_daily_login_button");
				m_dailyLoginButton.SetCallback(new Action(OnDailyLoginButtonClicked));
				m_dailyLoginButton.SetTelemetryId("dailyLoginButton");
			}
			else if (name == "dailyAchievementsButton")
			{
				m_dailyAchievementsButton = element as RxButton;
				m_dailyAchievementsButton.SetLocaleId("label_daily_achievements_button");
				m_dailyAchievementsButton.SetCallback(new Action(OnDailyAchievementsButtonClicked));
				m_dailyAchievementsButton.SetTelemetryId("dailyAchiemenentsButton");
			}
			else if (name == "apprenticeButton")
			{
				m_apprenticeButton = element as RxButton;
				m_apprenticeButton.SetLocaleId("label_apprentice_button");
				m_apprenticeButton.SetCallback(new Action(OnApprenticeButtonClicked));
				m_apprenticeButton.SetTelemetryId("apprenticeButton");
			}
			else if (name == "friendsButton")
			{
				m_friendsButton = element as RxButton;
                m_friendsButton.SetLocaleId("label_friends_uppercase");
				m_friendsButton.SetCallback(new Action(OnFriendsButtonClicked));
			}
			else if (name == "inboxButton")
			{
				m_inboxButton = element as RxButton;
                m_inboxButton.SetLocaleId("label_inbox");
				m_inboxButton.SetCallback(new Action(OnInboxButtonClicked));
			}
			else if (name == "chatButton")
			{
				m_chatButton = element as RxButton;
                m_chatButton.SetLocaleId("label_chat");
				m_chatButton.SetCallback(new Action(Rx3DDialogManager.instance.ToggleChatWindow));
			}
			else if (name == "optionsButton")
			{
				m_optionsButton = element as RxButton;
                m_optionsButton.SetLocaleId("LABEL_OPTIONS_UPPER");
				// Opens the options game panel through the dialog manager, using the array passed
				// along with the callback.
				m_optionsButton.SetCallback(new Action<string, object, string, int, bool>(Rx3DDialogManager.instance.ShowGamePanel), Array_fn.Array("options", null));
				m_optionsButton.SetTooltip("LABEL_OPTIONS", "bottom", null, null, null, null, 11);
			}
			else if (name == "notificationButton")
			{
				m_notificationsButton = element as RxToggleButton;
				// Unlike the other buttons, it has no label and keeps its toggle state, which the
				// server message events and its click handler both drive.
				m_notificationsButton.SetApplyDisabledFilters(true);
				m_notificationsButton.SetCallback(new Action(OnNotificationsButtonClicked));
			}
			else if (name == "eventsButton")
			{
				m_eventsButton = element as RxButton;
				m_eventsButton.SetLocaleId("label_events_panel");
				// The events and buffs buttons get no callback, and nothing in this class enables
				// them again.
				m_eventsButton.SetEnabled(false);
			}
			else if (name == "buffsButton")
			{
				m_buffsButton = element as RxButton;
				m_buffsButton.SetLocaleId("label_buffs_panel");
				m_buffsButton.SetEnabled(false);
			}
			else if (name == "autoPlayButton")
			{
				m_autoplayButton = element as RxButton;
                m_autoplayButton.SetLocaleId("label_autoplay");
                // Stays disabled until RefreshAutoplayButton checks the server and client flags
                // and the map.
                m_autoplayButton.SetEnabled(false);
                m_autoplayButton.SetCallback(new Action(OnAutoplayButtonClicked));

                // The spinner stays hidden until RefreshAutoplayButton sees autoplay running.
                m_spinner = m_autoplayButton.getChildByName("collectSpinner") as RxUI3DElement;
                if(m_spinner != null)
                {
                    m_spinner.visible = false;
                }
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A full refresh pushes the current counters to the newly attached icon component.
		/// </summary>
		public virtual void SetHudIconComponent(RxHudIconNotificationBox hudIcons) 
		{
			m_hudIcons = hudIcons; 
			RefreshAll();
		}

		/// <summary>
		/// A full refresh here queues a toaster update, which can now run because the container is
		/// set.
		/// </summary>
		public virtual void SetHudToasterContainer(RxHudToasterContainer container) 
		{
			m_hudToasterContainer = container; 
			RefreshAll();
		}

		private void OnAchievementButtonClicked()
		{
			// Clears the button's notification label before the panel toggles.
			m_achievementsButton.HideNotificationLabel();
			Rx3DDialogManager.instance.ToggleAchievementPanel();
		}

		private void OnGuildButtonClicked()
		{
			Rx3DDialogManager.instance.ToggleGuildDialog();
		}

		private void OnLeaderboardButtonClicked()
		{
			Rx3DDialogManager.instance.ToggleCombinedLeaderboardPanel(null);
		}

		private void OnDailyLoginButtonClicked()
		{
			Rx3DDialogManager.instance.ToggleDailyLoginBonus();
		}

		private void OnDailyAchievementsButtonClicked()
		{
			Rx3DDialogManager.instance.ShowGamePanel("achievements", "achievements_03_daily", null, -1, true);
		}

		private void OnApprenticeButtonClicked()
		{
			Rx3DDialogManager.instance.ShowGamePanel("offline_progression", null, "hud_apprentice", -1, true);
		}

		private void OnFriendsButtonClicked()
		{
			Rx3DDialogManager.instance.ToggleFriendsPanel();
		}

        /// <summary>
        /// Entering or leaving the pet hub changes whether the pet shop button is shown and whether
        /// notifications are allowed.
        /// </summary>
        private void OnPetHubToggled(Event e)
        {
            RefreshShopButton();
            RefreshNotificationsButton();
        }

		/// <summary>
		/// Opening the inbox also hides the voucher tooltip and records that the inbox was clicked.
		/// </summary>
		private void OnInboxButtonClicked()
		{
			Rx3DDialogManager.instance.ToggleMessageCenter (true);
			m_voucherTooltip.Hide(true);
			m_isVoucherTooltipClicked = true;
		}

		private void OnSkillsButtonClicked()
		{
			Rx3DDialogManager.instance.ToggleSkillsPanel("hud_skills");
		}

		private void OnItemsButtonClicked()
		{
			Rx3DDialogManager.instance.ToggleInventory("items", false, "hud_items");
		}

		private void OnShopButtonClicked()
		{
			RxShopPanel.ToggleShop(false, null, "hud_shop");
		}

		private void OnShopPetButtonClicked()
		{
			RxShopPanel.ToggleShop(false, "pets", "hud_shop");
		}

		
		/// <summary>
		/// Reads the toggle state after the click: toggled shows the server status message and
		/// offers the exit tooltip, and untoggled closes the message and offers the enter tooltip.
		/// </summary>
		private void OnNotificationsButtonClicked ()
		{
			if(m_notificationsButton.IsToggled ())
			{
                Rx3DDialogManager.instance.CheckForServerStatusMessage(true);
				m_notificationsButton.SetTooltip("tooltip_exit_notifications", "bottom", null, null, null, null, 11);
			}
			else
			{
                Rx3DDialogManager.instance.OnServerStatusMessageCloseButtonClicked(true);
				m_notificationsButton.SetTooltip("tooltip_enter_notifications", "bottom", null, null, null, null, 11);
			}
		}

		/// <summary>
		/// Keeps the toggle in step when the message is shown from elsewhere; it does nothing
		/// before the button is registered.
		/// </summary>
		private void OnShowServerMessageEvent(RxGameEvent event_)
		{
            if(m_notificationsButton == null) { return; }

            m_notificationsButton.toggled = true;
		}

		private void OnHideServerMessageEvent(RxGameEvent event_)
		{
            if(m_notificationsButton == null) { return; }

            m_notificationsButton.toggled = false;
        }
		
		/// <summary>
		/// ToggleAutoplay returns the new state, which decides whether the options panel opens or
		/// closes; the button refresh then updates the label and spinner, and an open skill bar is
		/// toggled shut.
		/// </summary>
		public virtual void OnAutoplayButtonClicked()
		{
			bool isAutoplay = RxMaster.ToggleAutoplay();

			if (isAutoplay)
			{
				RxUI3DStage.instance.GetHud().OpenAutoplayOptionsPanel();
			}
			else
			{
				RxUI3DStage.instance.GetHud().CloseAutoplayOptionsPanel();
			}
			
			RefreshAutoplayButton();
			
			// Hide the skillbar also
			RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
			if (abilities != null && abilities.IsSkillBarToggled())
			{
				RxUI3DStage.instance.GetActionBar().ToggleSkills();
			}
		}

		private void UpdateDrawerCounts()
		{
			if (m_drawerMap == null){ return; }

			ExecuteDrawerUpdate();
		}

		/// <summary>
		/// For each drawer, adds the stored counters of its buttons. For example, with shopButton
		/// at 2, inboxButton at 3 and no stored value for chatButton, a drawer holding all three
		/// shows 5.
		/// </summary>
		private void ExecuteDrawerUpdate()
		{
			foreach (RxHudButtonDrawer drawer in m_drawerMap.Keys)
			{
				int sum = 0;
				var names = (Vector<string>)m_drawerMap[(object)drawer];
                foreach(string name in names)
				{
                    // Names with no stored counter yet are skipped instead of being converted.
                    if (PlayScript.Dynamic.hasOwnProperty(m_counterValues, name))
                    {
                        sum += PSConverter.ToInt(s_getIndexSite.GetIndexToUntyped(m_counterValues, name));
                    }
				}
				drawer.SetCounterValue(sum);
			}
		}

		/// <summary>
		/// The free offer count is read even when neither shop button exists, so the drawer total
		/// stays current. The main shop button is visible when unlocked or when locked buttons are
		/// not hidden, and enabled only when unlocked and the PvP mode is not 1. The pet hub shop
		/// button is shown only when battle pets are enabled on the server and the player is in the
		/// pet hub, and it is enabled by its own unlock.
		/// </summary>
		public virtual void RefreshShopButton(Event event_ = null) 
		{
			int numFreeOffers = RxStore.instance.GetNumFreeOffers();

			if (m_shopButton != null || m_petHubShopButton != null)
			{
				bool isShopUnlocked = RxMissionManager.instance.IsShopUnlocked();

                // Shop button
				if (m_shopButton != null)
				{
					m_shopButton.visible = isShopUnlocked || !m_hideButtonsWhenLocked;

					bool isInDuelArena = RxPartyManager.instance.GetPvPMode() == 1;
					m_shopButton.SetEnabled(isShopUnlocked && !isInDuelArena);
				}

                // Pet hub shop button
                if (m_petHubShopButton != null)
				{
					bool isPetHubShopButtonUnlocked = RxMissionManager.instance.IsPetHubShopButtonUnlocked();
					m_petHubShopButton.visible = RxServerVars.instance.GetServerVars().battlePetsEnabled != 0 && RxMaster.IsInPetHub();
					m_petHubShopButton.SetEnabled(isPetHubShopButtonUnlocked);
				}

				// Tooltip
				if (m_tooltipsEnabled)
				{
					// The main shop button's existing tooltip object is reused when there is one,
					// and the same object is then applied to both buttons.
					object options = m_shopButton == null ? null : m_shopButton.GetTooltipData();
					if (options == null) 
					{
						options = Object_fn.Object();
					}
                    s_useHtmlTextSite.SetMemberToBoolean(options, true);
                    s_titleIdSite.SetMemberToString(options, "tooltip_shop_button");
                    s_titleParamsSite.SetMemberToReference<_root.Array>(options, Array_fn.Array(RxLocalizationManager.GetStringForKeyboardShortcut(RxKeyboardShortcuts.SHORTCUT_SHOP)));

					if (m_shopButton != null)
					{
						m_shopButton.SetTooltip(options, "top");

						// Button counters are set only inside the tooltip branch, so with tooltips
						// off they are not updated here, while the drawer value below still is.
						m_shopButton.SetCounterValue(numFreeOffers);
					}

					if (m_petHubShopButton != null)
					{
						// The pet shop counter counts only free offers in the "pets" category.
						int numPetFreeOffers = RxStore.instance.GetNumFreeOffers(Array_fn.Array("pets"));
						m_petHubShopButton.SetTooltip(options, "top");
						m_petHubShopButton.SetCounterValue(numPetFreeOffers);
					}
				}
			}

			// The main shop button's drawer counter takes the general free-offer count.
			StoreCounterValue("shopButton", numFreeOffers);
		}

		/// <summary>
		/// Returns at once when there is no local player, so nothing is stored and no toaster
		/// update is queued. The arrow shows when a better equippable item exists, and the counter
		/// is the number of new items, or 0 when the inventory is missing.
		/// </summary>
		public virtual void RefreshItemsButton(Event event_ = null)  
		{
            var gearUpgradeTooltipKey = default(string);
			int numUpgrades=0;

			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if ((object)player == null)
			{
				return;
			}
			
			if (m_itemsButton != null)
			{
				bool hasNewUpgrades = false;
				RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory(RxInventoryLocation.PLAYER);
				if (inventory != null)
				{
					hasNewUpgrades = RxInventoryManager.LocalPlayerHasBetterEquippableItem();
					m_itemsButton.ShowArrow(hasNewUpgrades);
					
					numUpgrades = RxInventoryManager.GetLocalPlayerInventory(RxInventoryLocation.PLAYER).GetNumNewItems();
					m_itemsButton.SetCounterValue(numUpgrades);
				}
				
				if (m_tooltipsEnabled)
				{
					object options = m_itemsButton.GetTooltipData();
					// A null options object converts to false, so a new object is created.
					if (!PSConverter.ToBoolean(options))
					{
						options = Object_fn.Object();
					}
					
					if (hasNewUpgrades)
					{
						// The tooltip for better gear gets a fixed width of 250 and multiline
						// text.
						gearUpgradeTooltipKey = "tooltip_items_button_better";
						s_widthSite.SetMemberToInt(options, 250);
						s_multilineSite.SetMemberToBoolean(options, true);
					}
					else 
					{
						// NaN replaces a width of 250 left on the reused options object by an
						// earlier call that had upgrades.
						s_widthSite.SetMemberToNumber(options, Double.NaN);
					}

					if (gearUpgradeTooltipKey == null)
					{
						gearUpgradeTooltipKey = "tooltip_items_button";
					}
					s_useHtmlTextSite.SetMemberToBoolean(options, true);
					s_titleIdSite.SetMemberToString(options, gearUpgradeTooltipKey);
					s_titleParamsSite.SetMemberToReference<_root.Array>(options, Array_fn.Array(RxLocalizationManager.GetStringForKeyboardShortcut(RxKeyboardShortcuts.SHORTCUT_INVENTORY)));
					
					m_itemsButton.SetTooltip(options, "top");
				}
			}
			
			if (m_hudIcons != null)
			{
				// The icon shows the same count, which stays 0 when the button or the inventory is
				// missing.
				m_hudIcons.SetItemIconCounterValue(numUpgrades);
			}
			
			RefreshHudToasters();
			StoreCounterValue("itemsButton", numUpgrades);
		}

		/// <summary>
		/// Every store re-sums every drawer, so one refresh updates all drawer totals, including
		/// drawers that do not hold this button.
		/// </summary>
		private void StoreCounterValue(string name, int value)
		{
			// Store counter value for button
			s_setIndexSite.SetIndexToInt(m_counterValues, name, value);
			
			// Update drawer counters
			UpdateDrawerCounts();
		}

		/// <summary>
		/// Counts unspent skill points and adds one more when a skill rune notification is pending.
		/// The text key is chosen before that addition, so with 0 points and a pending rune the
		/// count is 1 and no text is given. With 3 points the plural key is used with parameter
		/// [3]; with 1 point the singular key is used.
		/// </summary>
		public virtual void RefreshSkillsButton(Event event_ = null) 
		{
			int skillPoints = 0;
            string verbageLocId = null;
			_root.Array locParams = null;

			if (m_skillsButton != null)
			{
				RxAbilitiesForPlayer abilities = RxHeroLocal.GetAbilities();
				if (abilities != null)
				{
					skillPoints = abilities.GetAvailablePoints();

					// Don't show count of 0
					if (skillPoints > 0)
					{
						verbageLocId = skillPoints > 1 ? "hud_unspent_skill_points" : "hud_unspent_skill_point";
						locParams = Array_fn.Array(skillPoints);
					}
				}
				
				if (RxAbilities.GetShowSkillRuneNotification())
				{
					skillPoints++;
				}
				
				m_skillsButton.SetCounterValue(skillPoints);
				// Enabled only while the NPC script gating the skills panel is in its success
				// sequence.
				m_skillsButton.SetEnabled(IsNPCScriptForPanelValid("skills"));
			}
			
			if (m_hudIcons != null)
			{
				m_hudIcons.SetSkillIconCounterValue(skillPoints, verbageLocId, locParams);
			}
			
			RefreshHudToasters();
			StoreCounterValue("skillsButton", skillPoints);
		}

		/// <summary>
		/// Only marks the update as pending and joins the update queue; Update performs it on the
		/// next frame.
		/// </summary>
		public virtual void RefreshHudToasters(Event event_ = null) 
		{
			m_toasterUpdateQueued = true;
			RxUI.AddElementToUpdateQueue(this);
		}

		/// <summary>
		/// With no container attached, the flag stays raised, so the next request still leads to an
		/// update.
		/// </summary>
		private void ExecuteToasterUpdate()
		{
			if (m_hudToasterContainer != null)
			{
				m_hudToasterContainer.UpdateAll();
				m_toasterUpdateQueued = false;
			}
		}

		/// <summary>
		/// Counts unseen friends who are online. The HTML tooltip adds a line only when the count
		/// is above 0: the singular key, with no parameters, for 1, and the plural key with the
		/// count otherwise, for example [4]. The button is disabled in PvP, in arena maps and in
		/// guild raid maps.
		/// </summary>
		public virtual void RefreshFriendsButton(Event event_ = null) 
		{
			int onlineFriends = RxSocial.instance.GetNumberOfUnseenFriendsOnline();

			if (m_friendsButton != null)
			{
				m_friendsButton.SetCounterValue(onlineFriends);
				
				if (m_tooltipsEnabled)
				{
					string tooltipText = RxLocalizationManager.GetStringByName("tooltip_friends_button", Array_fn.Array(RxLocalizationManager.GetStringForKeyboardShortcut(RxKeyboardShortcuts.SHORTCUT_FRIENDS)));
					if (onlineFriends > 0)
					{
						tooltipText += "\n";
						tooltipText += onlineFriends != 1 ? RxLocalizationManager.GetStringByName("tooltip_friends_online_info_plural", Array_fn.Array(onlineFriends)) : RxLocalizationManager.GetStringByName("tooltip_friends_online_info");
					}
					m_friendsButton.SetTooltip(Object_fn.Object(new string[]{"htmlText"}, new object[]{tooltipText}), "right");
				}
				
				var pvp = RxMaster.IsPVP();
				var inDuelMap = RxProgressionManager.IsArenaMap(RxMaster.GetMapName());
				var inRaidMap = RxProgressionManager.IsGuildRaidMap(RxMaster.GetMapName());
				m_friendsButton.SetEnabled(!pvp && !inDuelMap && !inRaidMap);
			}
			
			StoreCounterValue("friendsButton", onlineFriends);
		}

		public virtual void RefreshInboxButton(Event event_ = null) 
		{
			// One extra unread item is added when new offline raid results exist, so 2 messages
			// plus results show 3 and use the plural text.
			int unreadMessages = RxInboxManager.instance.GetNumMessages();
			if (RxBattlePetsManager.instance.HasNewOfflineRaidResults())
			{
				unreadMessages++;
			}

			if (m_inboxButton != null)
			{
				m_inboxButton.SetCounterValue(unreadMessages);
				
				if (m_tooltipsEnabled)
				{
					string tooltipText = RxLocalizationManager.GetStringByName("tooltip_inbox_button", Array_fn.Array(RxLocalizationManager.GetStringForKeyboardShortcut(RxKeyboardShortcuts.SHORTCUT_MESSAGES)));
					if (unreadMessages > 0)
					{
						tooltipText += "\n";
						tooltipText += unreadMessages != 1 ? RxLocalizationManager.GetStringByName("tooltip_inbox_new_messages", Array_fn.Array(unreadMessages)) : RxLocalizationManager.GetStringByName("tooltip_inbox_new_message");
					}
					m_inboxButton.SetTooltip(Object_fn.Object(new string[]{"htmlText"}, new object[]{tooltipText}), "right");
				}
			}
			
			StoreCounterValue("inboxButton", unreadMessages);
		}

		/// <summary>
		/// Does nothing without a registered button, and then it stores no counter either. The
		/// button is unlocked only when the launch parameters name an unlock mission and that
		/// mission is completed; otherwise it is disabled, shown or hidden according to
		/// m_hideButtonsWhenLocked, and its counter is stored as 0.
		/// </summary>
		public virtual void RefreshChatButton(Event event_= null)
		{
			if (m_chatButton != null)
			{
				int unreadMessages = RxChatManager.instance.GetNumUnreadMessages();
				
				string unlockMission = RxLaunchParameters.GetString("chatUnlockMission");
				if (PSConverter.ToBoolean(unlockMission) && RxMissionManager.instance.IsMissionCompleted(unlockMission))
				{
					m_chatButton.SetEnabled(true);
					m_chatButton.visible = true;
					
					m_chatButton.SetCounterValue(unreadMessages);
					StoreCounterValue("chatButton", unreadMessages);
					
					if (m_tooltipsEnabled)
					{
						string tooltipText = RxLocalizationManager.GetStringByName("tooltip_chat_button", Array_fn.Array(RxLocalizationManager.GetStringForKeyboardShortcut(RxKeyboardShortcuts.SHORTCUT_CHAT_WINDOW)));
						if (unreadMessages > 0)
						{
							tooltipText += "\n";
							tooltipText += unreadMessages != 1 ? RxLocalizationManager.GetStringByName("tooltip_chat_new_messages", Array_fn.Array(unreadMessages)) : RxLocalizationManager.GetStringByName("tooltip_chat_new_message");
						}
						m_chatButton.SetTooltip(Object_fn.Object(new string[]{"htmlText"}, new object[]{tooltipText}), "right");
					}
				}
				else
				{
					m_chatButton.SetEnabled(false);
					m_chatButton.visible = !m_hideButtonsWhenLocked;
					
					m_chatButton.SetCounterValue(0);
					StoreCounterValue("chatButton", 0);
				}
				
			}
		}

		/// <summary>
		/// The button is shown when the guild manager allows it and the current map is not
		/// "b01m001". It is enabled only when guilds are also not in emergency shutdown and the map
		/// is not a guild raid map. During a shutdown the tooltip becomes the shutdown message key
		/// instead of the HTML tooltip.
		/// </summary>
		public virtual void RefreshGuildButton(Event event_ = null)
		{
			if (m_guildButton != null)
			{
				bool guildsEnabled = !RxGuildManager.instance.IsEmergencyShutdown();
				bool enabled = RxGuildManager.instance.IsShowGuildUIButton() && RxMaster.GetMapName() != "b01m001";
				int unreadMessages = RxGuildInvite.GetNGuildInvites();
				bool inRaidMap = RxProgressionManager.IsGuildRaidMap(RxMaster.GetMapName());
				// One more is added when the player is in a guild and a free contribution is
				// available, so 2 invites and a free contribution show 3.
				if ((RxGuildManager.instance.GetMyGuild() != null) && (RxGuildManager.instance.IsFreeContributionAvailable()))
				{
					unreadMessages += 1;
				}
				string tooltipText = RxLocalizationManager.GetStringByName("tooltip_guild_button", Array_fn.Array(RxLocalizationManager.GetStringForKeyboardShortcut(RxKeyboardShortcuts.SHORTCUT_GUILD)));

				m_guildButton.SetCounterValue(unreadMessages);				
				m_guildButton.visible = enabled || !m_hideButtonsWhenLocked;
				m_guildButton.SetEnabled(enabled && guildsEnabled && !inRaidMap, false);

				if (m_tooltipsEnabled)
				{
				    m_guildButton.SetTooltip(!guildsEnabled ? "guild_shutdown_message" : (object)Object_fn.Object(new string[]{"htmlText"}, new object[]{tooltipText}), "right");
				}
				
				StoreCounterValue("guildButton", unreadMessages);
			}
		}
		public virtual void RefreshEventLeaderboardButton(Event event_= null)
		{
			if (m_leaderboardButton != null)
			{
				bool isLeaderboardEventActive = RxSpecialEventsManager.instance.IsLeaderboardEventActive() == true; 
				var notificationCount = 0;

				// The counter is the number of leaderboards the player takes part in only when
				// leaderboard rewards are enabled on the server; otherwise it is 0.
				if (RxServerVars.instance.GetServerVars().enableLeaderboardRewards != 0)
				{
					notificationCount = RxSpecialEventsManager.instance.GetParticipatingLeaderboards() == null ? 0 : (int)RxSpecialEventsManager.instance.GetParticipatingLeaderboards().length;
				}

				m_leaderboardButton.SetCounterValue(notificationCount);
				m_leaderboardButton.visible = isLeaderboardEventActive || !m_hideButtonsWhenLocked;
				m_leaderboardButton.SetEnabled(isLeaderboardEventActive, false);

				if (m_tooltipsEnabled) 
				{
					m_leaderboardButton.SetTooltip("label_event_leaderboard", "right");
				}
				
				StoreCounterValue("leaderboardButton", notificationCount);
			}
		}

		/// <summary>
		/// Outside the main hub, or inside the pet hub or a pet raid, the button is hidden and the
		/// method returns without queuing a toaster update. Its count is never passed to
		/// StoreCounterValue, so it adds nothing to a drawer total.
		/// </summary>
		public virtual void RefreshDailyAchievementsButton(Event event_ = null) 
		{
			int unreadMessages = 0;
			
			if (m_dailyAchievementsButton != null)
			{
				if (RxMaster.IsInPetHub() || RxMaster.IsInPetRaid() || !RxMaster.IsInHub())
				{
					m_dailyAchievementsButton.visible = false;
					return;
				}
				bool isMagicUnlocked = RxMissionManager.instance.IsAchievementsButtonUnlocked();
				
				bool isInDuelArena = RxPartyManager.instance.GetPvPMode() == 1;
				
				m_dailyAchievementsButton.SetEnabled(isMagicUnlocked && !isInDuelArena);
				
				if (isMagicUnlocked || !m_hideButtonsWhenLocked)
				{
					var achievements = RxMissionManager.instance.GetActiveAchievementsInCategory("achievements_03_daily");
					
					foreach (RxMission_SlotStateUpdateMessage element in achievements)
					{
						// Counts the daily achievements whose slot state is 2 or 3.
						if (element.state == 3 || element.state == 2)
						{
							unreadMessages++;
						}
					}
					
					string tooltipText = RxLocalizationManager.GetStringByName("tooltip_daily_achievements_button");
					if (m_tooltipsEnabled)
					{
					    m_dailyAchievementsButton.SetTooltip(Object_fn.Object(new string[]{"htmlText"}, new object[]{tooltipText}), "right");
					}
				}
				
				// Shown only when the launch parameter allows it, at least one daily achievement
				// has been counted, and either the feature is unlocked outside the duel arena or
				// locked buttons are not hidden.
				m_dailyAchievementsButton.visible = RxLaunchParameters.GetBoolean("showDailyAchievementsButton") && ((isMagicUnlocked && !isInDuelArena || !m_hideButtonsWhenLocked) && unreadMessages > 0);
				
				m_dailyAchievementsButton.SetCounterValue(unreadMessages);
			}
			
			RefreshHudToasters();
		}
                
		/// <summary>
		/// The count comes from the mission manager and reaches the icon and the drawer even when
		/// no button is registered. The button is visible when unlocked outside duel arenas and
		/// guild raids, or whenever locked buttons are not hidden.
		/// </summary>
		public virtual void RefreshAchievementsButton(Event event_= null) 
		{
			int unreadMessages = RxMissionManager.instance.GetNumCollectAchievements();
			
			if (m_achievementsButton != null)
			{
				bool isMagicUnlocked = RxMissionManager.instance.IsAchievementsButtonUnlocked();
				
				bool isInDuelArena = RxPartyManager.instance.GetPvPMode() == 1;
				bool inRaidMap = RxMaster.IsGuildRaid();
				
				m_achievementsButton.visible = isMagicUnlocked && (!isInDuelArena) && (!inRaidMap) || !m_hideButtonsWhenLocked;
				m_achievementsButton.SetEnabled(isMagicUnlocked && !isInDuelArena && !inRaidMap);
				
				if (isMagicUnlocked || !m_hideButtonsWhenLocked)
				{
					m_achievementsButton.Refresh();
				}
				
				if (m_tooltipsEnabled)
				{
					string tooltipText = RxLocalizationManager.GetStringByName("tooltip_achievement_button", Array_fn.Array(RxLocalizationManager.GetStringForKeyboardShortcut(RxKeyboardShortcuts.SHORTCUT_ACHIEVEMENTS)));
					// The tooltip is set only while the button is visible.
					if (m_achievementsButton.visible)
					{
						m_achievementsButton.SetTooltip(Object_fn.Object(new string[]{"htmlText"}, new object[]{tooltipText}), "right");
					}
				}
			}
			
			if (m_hudIcons != null)
			{
				m_hudIcons.SetAchievementIconCounterValue(unreadMessages);
			}
			
			RefreshHudToasters();
			StoreCounterValue("achievementsButton", unreadMessages);
		}

		/// <summary>
		/// Outside the main hub, or inside the pet hub or a pet raid, the button is disabled.
		/// Elsewhere it is enabled once the configured unlock mission is completed and the welcome
		/// screen is not showing.
		/// </summary>
		public virtual void RefreshNotificationsButton(Event event_=null)
		{
            if(m_notificationsButton == null) { return; }

            bool enabled = RxLaunchParameters.GetBoolean("serverStatusMessagesEnabled");
            if(RxMaster.IsInPetHub() || RxMaster.IsInPetRaid() || !RxMaster.IsInHub())
            {
                enabled = false;
            }
            else
            {
                string unlockMission = RxLaunchParameters.GetString("serverStatusMessageUnlockMission");
                enabled = RxMaster.IsInHub() && RxMissionManager.instance.IsMissionCompleted(unlockMission) && !RxUI.IsWelcomeScreenVisible();
            }
			
			m_notificationsButton.SetEnabled(enabled);
		}

		/// <summary>
		/// Without a button, a counter of 0 is stored. On web builds, outside the main hub the
		/// button is hidden and the method returns without storing, so the previous drawer value
		/// remains. The counter is 1 when a reward is ready and the feature is unlocked, and 0
		/// otherwise.
		/// </summary>
		public virtual void RefreshDailyLoginButton(Event event_= null)
		{
			if (m_dailyLoginButton == null)
			{
				StoreCounterValue("dailyLoginButton", 0);
				return;
			}

			if (RxTarget.IsWeb())
			{
				if (RxMaster.IsInPetHub() || RxMaster.IsInPetRaid() || !RxMaster.IsInHub())
				{
					m_dailyLoginButton.visible = false;
					return;
				}
			}
			
			bool isDailyLoginUnlocked = RxMissionManager.instance.IsDailyLoginBonusUnlocked();
			bool isInDuelArena = RxPartyManager.instance.GetPvPMode() == 1;
			
			m_dailyLoginButton.visible = isDailyLoginUnlocked && !isInDuelArena || !m_hideButtonsWhenLocked;
			m_dailyLoginButton.SetEnabled(isDailyLoginUnlocked && !isInDuelArena);
			int dailyGiftsAvailable = !RxDailyLoginBonusManager.instance.GetRewardReadyForCollection() ? 0 : 1;
			if (!isDailyLoginUnlocked)
			{
				dailyGiftsAvailable = 0;
			}
			m_dailyLoginButton.SetCounterValue(dailyGiftsAvailable);

            string tooltipText = RxLocalizationManager.GetStringByName("tooltip_daily_login_button", Array_fn.Array(RxLocalizationManager.GetStringForKeyboardShortcut(RxKeyboardShortcuts.SHORTCUT_DAILY_LOGIN)));
			if (m_tooltipsEnabled)
			{
			    m_dailyLoginButton.SetTooltip(Object_fn.Object(new string[]{"htmlText"}, new object[]{tooltipText}), "right");
			}
			
			StoreCounterValue("dailyLoginButton", dailyGiftsAvailable);
		}

		/// <summary>
		/// The counter is 1 when the apprentice quest is complete or the apprentice is available,
		/// and 0 otherwise or while the feature is locked; without a button, 0 is stored.
		/// </summary>
		public virtual void RefreshApprenticeButton(Event event_ = null)
		{
			if (m_apprenticeButton == null)
			{
				StoreCounterValue("apprenticeButton", 0);
				return;
			}
			
			bool isUnlocked = RxMissionManager.instance.IsApprenticeUnlocked();
			m_apprenticeButton.SetEnabled(isUnlocked);
			
			bool isQuestReady  = RxOfflineProgressionManager.instance.IsApprenticeQuestComplete();
			bool isApprenticeAvailable  = RxOfflineProgressionManager.instance.IsApprenticeAvailable();
			int hasApprenticeActions = !isQuestReady && !isApprenticeAvailable ? 0 : 1;
			if (!isUnlocked)
			{
				hasApprenticeActions = 0;
			}
			m_apprenticeButton.SetCounterValue(hasApprenticeActions);
			
			StoreCounterValue("apprenticeButton", hasApprenticeActions);
		}
		
		/// <summary>
		/// Autoplay is blocked in the main hub, pet hub and pet raids, and it needs the server flag
		/// on and the client flag off. Being enabled depends on GetIsMapAutoplayable, while being
		/// visible depends on IsMapAutoplayEnabled for the map name. The options panel is shown
		/// only when both hold.
		/// </summary>
		public virtual void RefreshAutoplayButton(Event event_ = null)
		{
			if(m_autoplayButton != null)
			{
                bool enabled = true;
                if(RxMaster.IsInHub() || RxMaster.IsInPetRaid() || RxMaster.IsInPetHub())
                {
                    enabled = false;
                }

				bool canShowAutoPlayButton = m_autoplayServerVarEnabled && !m_autoplayClientVarDisabled && enabled && RxMaster.GetIsMapAutoplayable();
				m_autoplayButton.SetEnabled(canShowAutoPlayButton);
				
				bool isAutoPlayEnabled = m_autoplayServerVarEnabled && !m_autoplayClientVarDisabled && enabled && RxProgressionManager.IsMapAutoplayEnabled(RxMaster.GetMapName());
				m_autoplayButton.visible = isAutoPlayEnabled;
				
				if(isAutoPlayEnabled && canShowAutoPlayButton == true)
				{
					if( RxUI3DStage.instance != null &&
						RxUI3DStage.instance.GetHud() != null)
					{
						RxUI3DStage.instance.GetHud().ShowAutoplayOptionsPanel();
					}
				}
				else
				{
					if( RxUI3DStage.instance != null &&
						RxUI3DStage.instance.GetHud() != null)
					{
						RxUI3DStage.instance.GetHud().HideAutoplayOptionsPanel();
					}
				}
				
				if (canShowAutoPlayButton)
				{
					if (RxMaster.GetIsAutoplayEnabled())
					{
						m_autoplayButton.SetLocaleId("label_autoplay_stop");
                        // The visibility check keeps repeated refreshes from starting extra
                        // tweens; the tween turns the spinner to 360 degrees over one second with
                        // repeat set to -1.
                        if (m_spinner != null && !m_spinner.visible)
                        {
                            m_spinner.visible = true;

                            Tween.to(
                                m_spinner,
                                1,
                                Object_fn.Object(
                                    new string[] { "repeat", "rotation", "ease" },
                                    new object[] { -1, 360, new Func<double, double, double, double, double>(Linear.easeNone) })
                            );
                        }
					}
					else
					{
						m_autoplayButton.SetLocaleId("label_autoplay");
                        if (m_spinner != null && m_spinner.visible)
                        {
                            // Stopping kills the tween and resets the rotation to 0, so the next
                            // start begins from upright.
                            m_spinner.visible = false;
                            Tween.killTweensOf(m_spinner);
                            m_spinner.rotation = 0;
                        }
					}
				}
				
				if (m_tooltipsEnabled)
				{
					object tooltipData = m_autoplayButton == null ? null : m_autoplayButton.GetTooltipData();
					if (!PSConverter.ToBoolean(tooltipData))
					{
						tooltipData = Object_fn.Object();
					}
					
                    s_useHtmlTextSite.SetMemberToBoolean(tooltipData, true);
					// The tooltip title reflects whether autoplay can start, can stop, or is
					// unavailable on this map.
					if (canShowAutoPlayButton)
					{
						if (RxMaster.GetIsAutoplayEnabled())
						{
							s_titleIdSite.SetMemberToString(tooltipData, "label_stop_autoplay");
						}
						else
						{
							s_titleIdSite.SetMemberToString(tooltipData, "label_start_autoplay");
						}
					}
					else
					{
						s_titleIdSite.SetMemberToString(tooltipData, "label_autoplay_unavailable");
					}
					
					m_autoplayButton.SetTooltip(tooltipData, "top");
				}
			}
		}

		/// <summary>
		/// Refreshes every button in turn. The refreshes that queue toaster updates within one call
		/// produce a single update on the next frame, because they share the pending flag.
		/// </summary>
		public virtual void RefreshAll(Event event_ = null)
		{
			RefreshItemsButton();
			RefreshShopButton();
			RefreshSkillsButton();
			RefreshAchievementsButton();
			RefreshDailyAchievementsButton();
			RefreshGuildButton();
			RefreshEventLeaderboardButton();
			RefreshFriendsButton();
			RefreshInboxButton();
			RefreshChatButton();
			RefreshDailyLoginButton();
			RefreshApprenticeButton();
			RefreshAutoplayButton();
			RefreshNotificationsButton();
		}

		/// <summary>
		/// These getters return null until the matching button has been registered.
		/// </summary>
		public virtual RxButton GetAchievementsButton()
		{
			return m_achievementsButton;
		}

		public virtual RxButton GetOptionsButton()
		{
			return m_optionsButton;
		}
		
		public virtual RxButton GetNotificationsButton()
		{
			return m_notificationsButton;
		}

		public virtual RxButton GetDailyLoginButton()
		{
			return m_dailyLoginButton;
		}

		public virtual RxButton GetDailyAchievementsButton()
		{
			return m_dailyAchievementsButton;
		}

		protected virtual void OnAbilitiesUpdated(Event event_)
		{
			RefreshSkillsButton();
		}

		protected virtual void OnInventoryUpdated(Event event_)
		{
			RefreshItemsButton();
		}

		/// <summary>
		/// A social event can change both the online friends count and inbox items, so both buttons
		/// refresh.
		/// </summary>
		protected virtual void OnSocialEvent(Event event_)
		{
			RefreshFriendsButton();
			RefreshInboxButton();
		}

		protected virtual void OnDailyLoginUpdated(Event event_)
		{
			RefreshDailyLoginButton();
		}

        /// <summary>
        /// Acts only on RxUIEvent data that is an RxDialog named "friends" or "shop"; every other
        /// dialog is ignored.
        /// </summary>
        protected virtual void OnDialogToggled(Event e)
        {
            RxUIEvent ev = e as RxUIEvent;
            if (ev != null)
            {
                var dialog = ev.data as RxDialog;
                if (dialog != null && dialog.name == "friends")
                {
                    RefreshFriendsButton();
                }
                else if (dialog != null && dialog.name == "shop")
                {
                    RefreshShopButton();
                }
            }
        }
        #endregion

        #region NPC Script Control
        /// <summary>
        /// Returns false only when the panel has an entry, its script exists, and the script's
        /// current interaction sequence differs from the success sequence. A missing entry returns
        /// true, and a missing script logs an error and also returns true.
        /// </summary>
        private bool IsNPCScriptForPanelValid(string panelId)
		{
            var data_ = s_getIndexSite.GetIndexToReference<NPCScriptPanelData>(s_npcScriptPanelData, panelId);

			if(data_ != null)
			{
				RxNPCScript npcScript_ = RxNPCScriptManager.FindScript(data_.scriptName);
				if(npcScript_ != null)
				{
					string sequenceName_ = npcScript_.GetInteractionResponseSequence();

                    if(sequenceName_ != data_.successSequence)
                    {
                        return false;
                    }
				}
				else
				{
					RxLog.Error("RxHudButtonController: Cannot find request npc script name for ui panel", data_);
				}
			}
			
			return true;
		}
		#endregion
		
		#region IRxUI implementation
		/// <summary>
		/// Leaves the update queue after every pending attempt, even when no container was
		/// attached; the next RefreshHudToasters joins the queue again.
		/// </summary>
		public virtual void Update(double delta)
		{
			if(m_toasterUpdateQueued == true)
			{
				ExecuteToasterUpdate();
				
				RxUI.RemoveElementFromUpdateQueue(this);
			}
		}
		#endregion

		#region getters/setters
		/// <summary>
		/// Returns the controller built most recently, or null before any has been built.
		/// </summary>
		public static RxHudButtonController instance
		{
			get { return m_instance; }
		}
	    #endregion
	}
}
