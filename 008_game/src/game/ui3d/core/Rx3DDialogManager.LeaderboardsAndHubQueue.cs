/*
 * Opens, reuses, toggles and hides the game's leaderboard, FAQ, offer, match-ready, notification
 * and inspector dialogs, and drives the queue of dialogs shown on entering a hub. Most Show
 * methods look up an existing dialog by name, in m_dialogs or through GetDialogByName, and build
 * and name a new one only when none is found. ShowQueuedHubDialogs shows at most one queued dialog
 * per call and calls OnAllQueuedHudDialogsShown only when nothing is left to show, or right away
 * outside the hub. That finishing step turns on notifications, runs one-shot flags set elsewhere
 * (map banner, mission tutorials, chat window) and clears them. Back-key handling depends on a
 * disable counter shared by EnableBackKey, DisableBackKey and HandleKey, which OnChangingMap
 * resets with the rest of the per-map state.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.core;
using engine.mobile;
using engine.social;
using flash.@events;
using game.actor;
using game.asset;
using game.battlepets;
using game.building;
using game.core;
using game.events;
using game.localization;
using game.managers;
using game.messages.gamedata;
using game.messages.inventory;
using game.messages.petraiding;
using game.messages.specialevents;
using game.messages.store;
using game.mission;
using game.network;
using game.quest;
using game.specialevents;
using game.telemetry;
using game.ui.core;
using game.ui3d.arena;
using game.ui3d.battlepets;
using game.ui3d.controls;
using game.ui3d.dialogs;
using game.ui3d.hud;
using game.ui3d.leaderboards;
using game.ui3d.panels;
using game.ui3d.pvp;
using game.ui3d.quest;
using _AS3_Rx3DDialogManager_1237;

namespace game.ui3d.core
{
	public partial class Rx3DDialogManager : EventDispatcher
	{
		public virtual RxDialog ShowCrossPromoDialog(object csvData, RxStore_OfferInfo offer, string aisleName, object dialogTextIdOverrides = null)
		{
			// Nothing is shown, and null is returned, on mobile targets or when the
			// "iPadCrossPromoVisible" launch parameter is false; callers must handle a null
			// result.
			if (RxTarget.IsMobile() || !RxLaunchParameters.GetBoolean("iPadCrossPromoVisible"))
			{
				return null;
			}
			if (RxUI3DStage.IsSpotlightVisible())
			{
				return null;
			}
			// An existing cross-promo dialog is never reused. It is hidden and replaced by a fresh
			// instance, so the dialog always shows the latest CSV data, text overrides and offer.
			RxBundleOfferDialog bundleOfferDialog = this.m_dialogs["crossPromo"] as RxBundleOfferDialog;
			if (bundleOfferDialog != null)
			{
				bundleOfferDialog.Hide(false);
			}
			bundleOfferDialog = new RxBundleOfferDialog("tablet_cross_promo", null);
			bundleOfferDialog.name = "crossPromo";
			bundleOfferDialog.SetCSVData(csvData);
			bundleOfferDialog.SetTextOverrides(dialogTextIdOverrides);
			bundleOfferDialog.SetOffer(offer, aisleName);
			// A null offer still gets telemetry, with a null offer id.
			bundleOfferDialog.SetTelemetryData(RxUITelemetry.CreateUITelemetryDataObject2("crossPromoDialog", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), offer != null ? offer.offerId : null, null));
			// While the welcome screen is up, the dialog is shown non-modally on layer 11 instead
			// of through ShowModal.
			if (RxUI.IsWelcomeScreenVisible())
			{
				bundleOfferDialog.Show(true, 11, false, -1);
			}
			else
			{
				bundleOfferDialog.ShowModal(true, false, -1, false);
			}
			return bundleOfferDialog;
		}
		public virtual RxDialog ShowLeaderboardPanel(string leaderboardType = null, string fromPanelId = null)
		{
			// Telemetry is sent only when the caller names the panel it came from. The HUD toggle
			// path passes null and sends none here.
			if (fromPanelId != null)
			{
				RxTelemetry.SendUIPanelActionTelemetryEvent(fromPanelId, "show_leaderboard", this.m_activePanelVendorSpawnerName);
			}
			// Other game panels are hidden first so that only the leaderboard is open, and
			// m_activePanelId is then set to it.
			this.HideGamePanels(false);
			var combinedLeaderboardPanel = this.m_dialogs["combinedLeaderboard"] as RxCombinedLeaderboardPanel;
			if (combinedLeaderboardPanel == null)
			{
				combinedLeaderboardPanel = new RxCombinedLeaderboardPanel();
				combinedLeaderboardPanel.name = "combinedLeaderboard";
			}
			// A null leaderboardType is passed through unchanged to the panel.
			combinedLeaderboardPanel.ShowLeaderboardForType(leaderboardType);
			combinedLeaderboardPanel.ShowModal(true, false, -1, false);
			this.m_activePanelId = "combinedLeaderboard";
			return combinedLeaderboardPanel;
		}
		public virtual void ToggleCombinedLeaderboardPanel(string context = null)
		{
			var combinedLeaderboardPanel = this.m_dialogs["combinedLeaderboard"] as RxCombinedLeaderboardPanel;
			Boolean isVisible = false;
			// The panel counts as open only if it exists and is visible. A panel that is
			// registered but hidden is shown again through ShowLeaderboardPanel.
			if (combinedLeaderboardPanel != null && combinedLeaderboardPanel.visible)
			{
				isVisible = true;
			}
			if (!isVisible)
			{
				this.ShowLeaderboardPanel(null, null);
			}
			else
			{
				this.HideCombinedLeaderboardPanel();
			}
		}
		private void HideCombinedLeaderboardPanel()
		{
			var combinedLeaderboardPanel = this.m_dialogs["combinedLeaderboard"] as RxCombinedLeaderboardPanel;
			if (combinedLeaderboardPanel != null)
			{
				combinedLeaderboardPanel.Hide(true);
			}
		}
		/// <summary>
		/// A second way to open the same "combinedLeaderboard" panel. It picks the panel's start
		/// view from context and shows it on layer 6 instead of modally, and it does not set
		/// m_activePanelId.
		/// </summary>
		private RxDialog ShowCombinedLeaderboardPanel(string context = null)
		{
			// Telemetry is skipped when this panel was the last one seen, so reopening it does not
			// count twice. The source falls back to "hud_leaderboard" when no vendor or spawner
			// name is active.
			if (this.m_lastPanelSeenId != "combinedLeaderboard")
			{
				RxTelemetry.SendUIPanelActionTelemetryEvent(null, "show_leaderboard", !String.IsNullOrEmpty(this.GetActivePanelVendorSpawnerName()) ? this.GetActivePanelVendorSpawnerName() : "hud_leaderboard");
			}
			this.HideGamePanels(false);
			var combinedLeaderboardPanel = this.m_dialogs["combinedLeaderboard"] as RxCombinedLeaderboardPanel;
			if (combinedLeaderboardPanel == null)
			{
				combinedLeaderboardPanel = new RxCombinedLeaderboardPanel();
				combinedLeaderboardPanel.name = "combinedLeaderboard";
			}

			// A null context opens the home view and "rewards" opens the rewards view. Any other
			// string is taken as the name of a leaderboard to open.
			if (context == null)
			{
				combinedLeaderboardPanel.ShowHome();
			}
			else if (context == "rewards")
			{
				combinedLeaderboardPanel.ShowRewards();
			}
			else
			{
				String cb = context;
				combinedLeaderboardPanel.ShowLeaderboard(cb);
			}
			combinedLeaderboardPanel.Show(true, 6, true, -1);
			return combinedLeaderboardPanel;
		}
		public virtual RxDialog ShowSpecialEventDialog(RxSpecialEvent_EventScheduleData eventData)
		{
			// A new dialog is built on every call, and all of its text, image, button and time
			// fields come from the schedule entry. A null eventData would fail on the first field
			// access.
			RxSpecialEventDialog specialEventDialog = new RxSpecialEventDialog("special_event_dialog", null);
			specialEventDialog.SetEventText(eventData.announceheader_id, eventData.announcedetail_id);
			specialEventDialog.SetEventImage(eventData.announceimage);
			specialEventDialog.SetEventButtonData(eventData.announceaccept_id, eventData.announceclose_id, eventData.announcedialog_id, eventData.announcedialog_context);
			specialEventDialog.SetEventTimes(eventData.startDate, eventData.endDate);
			specialEventDialog.ShowModal(true, false, -1, false);
			return specialEventDialog;
		}
		private void ShowChampionTournamentPanel()
		{
			// Reused by name if already present; always shown on layer 6.
			var panel = this.m_dialogs["champion_tournament"] as RxChampionTournament;
			if (panel == null)
			{
				panel = new RxChampionTournament();
				panel.name = "champion_tournament";
			}
			panel.Show(true, 6, true, -1);
		}
		private void ShowEventChampionsPanel()
		{
			var panel = this.m_dialogs["event_champions"] as RxEventChampions;
			if (panel == null)
			{
				panel = new RxEventChampions("event_champions", null, true, null);
				panel.name = "event_champions";
			}
			panel.Show(true, 6, true, -1);
		}
		public virtual RxDialog ShowNewFeatureDialog(String featureId, String featureImage, String triggerDialogId, String triggerDialogContext)
		{
			// When featureId is null, nothing is built or shown and the method returns null.
			RxNewFeatureDialog newFeatureDialog = default(RxNewFeatureDialog);
			if (featureId != null)
			{
				newFeatureDialog = new RxNewFeatureDialog();
				newFeatureDialog.SetFeatureId(featureId);
				newFeatureDialog.SetFeatureImage(featureImage);
				newFeatureDialog.SetTriggerDialogId(triggerDialogId);
				newFeatureDialog.SetTriggerDialogContext(triggerDialogContext);
				newFeatureDialog.ShowModal(true, false, -1, false);
			}
			return newFeatureDialog;
		}
		public virtual RxFBPermissionsRequestDialog ShowFBPermissionsRequestDialog(String permissionRequestId, String imageURL = null)
		{
			// Always builds a new dialog. A null imageURL is passed on to SetImageURL as is.
			RxFBPermissionsRequestDialog dialog = new RxFBPermissionsRequestDialog();
			dialog.SetPermissionRequestId(permissionRequestId);
			dialog.SetImageURL(imageURL);
			dialog.ShowModal(true, false, -1, false);
			return dialog;
		}
		public virtual void ToggleLeaderboardFAQ()
		{
			// The FAQ counts as open if the dialog exists at all, whether or not it is visible.
			// Closing hides it and all game panels; opening goes through ShowGamePanel with layer
			// -1.
			RxFAQDialog panel = this.m_dialogs["leaderboard_faq"] as RxFAQDialog;
			if (panel != null)
			{
				panel.Hide(true);
				this.HideGamePanels(false);
			}
			else
			{
				this.ShowGamePanel("leaderboard_faq", null, null, -1, true);
			}
		}
		private void ShowLeaderboardFAQ()
		{
			// Scans every active special event and keeps the one whose leaderboard type is
			// "event". If several match, the last one in the array wins.
			var activeEventsArray = RxSpecialEventsManager.instance.GetActiveEvents();
			RxSpecialEvent_EventScheduleData specialEventData = null;
			
			for (int i = 0; i < activeEventsArray.length; i++)
			{
				RxSpecialEvent_EventScheduleData eventData = RxSpecialEventsManager.instance.GetEventData(activeEventsArray[i]);
				RxSpecialEvent_LeaderboardData leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(activeEventsArray[i]);
				if (leaderboardData != null && leaderboardData.leaderboardType == "event")
				{
					specialEventData = eventData;
				}
			}

			String title = null;
			String body = null;
			// With no matching event, title and body stay null, and ShowFAQDialog keeps whatever
			// text the dialog already has.
			if (specialEventData != null)
			{
				title = specialEventData.faqtitle;
				body = specialEventData.faqdescription;
			}

			this.ShowFAQDialog("leaderboard_faq", title, body);
		}
		private void ShowReferAFriendFAQ()
		{
			ShowFAQDialog("refer_a_friend_faq", "refer_a_friend_faq_title", "refer_a_friend_faq_description");
		}
		public virtual void ShowFAQDialog(String panelId, String faqTitle, String faqDescription)
		{
			// A null panelId returns without showing anything.
			if (panelId == null)
			{
				return;
			}
			RxFAQDialog panel = this.m_dialogs[panelId] as RxFAQDialog;
			if (panel == null)
			{
				// A new dialog is always built from the "refer_a_friend_faq" asset, whatever
				// panelId is; panelId only becomes its name. Title and description are replaced
				// only when non-null.
				panel = new RxFAQDialog("refer_a_friend_faq", null, true);
				panel.name = panelId;
			}
			if (faqTitle != null)
			{
				panel.SetTitleLocaleId(faqTitle, null);
			}
			if (faqDescription != null)
			{
				panel.SetDescriptionLocaleId(faqDescription, null);
			}
			panel.ShowModal(true, false, -1, false);
		}
		public virtual RxDialog ShowDailyLoginBonusDialog()
		{
			// Looked up and named "daily_login_bonus_panel", which is the name given to new
			// instances, so later calls find and reuse the same panel.
			var panel = this.GetDialogByName("daily_login_bonus_panel") as RxDailyLoginBonusPanel;
			if (panel == null)
			{
				panel = new RxDailyLoginBonusPanel("daily_login_bonus", null, true, null);
				panel.name = "daily_login_bonus_panel";
			}
			panel.Show(true, 6, true, -1);
			return panel;
		}
		public virtual RxDialog ShowDailyLoginBonusCollectionDialog()
		{
			var panel = this.GetDialogByName("daily_login_bonus_collection") as RxDailyLoginBonusCollectionDialog;
			if (panel == null)
			{
				panel = new RxDailyLoginBonusCollectionDialog("daily_login_bonus", "collectionDialog", true, null);
				panel.name = "daily_login_bonus_collection";
			}
			// Unlike most dialogs here, the first ShowModal argument is false.
			panel.ShowModal(false, false, -1, false);
			return panel;
		}
		public virtual RxDialog ShowFlashSaleDialog(RxInAppPurchasingOffer offer)
		{
			var dialog = this.GetDialogByName("flashSale") as RxFlashSaleOfferDialog;
			if (dialog == null)
			{
				dialog = new RxFlashSaleOfferDialog("unique_offer_dialog", null);
				dialog.name = "flashSale";
			}
			// A reused dialog has its offer replaced on each call, so only the latest offer is
			// displayed.
			dialog.SetIAPOffer(offer);
			dialog.ShowModal(true, true, -1, false);
			return dialog;
		}
		public virtual void ShowArenaMatchupReady(string sequenceId, string questId)
		{
			// The arena, PvP and pet-raid ready panels all follow the same steps. Each is reused
			// by name, given the quest id, shown on layer 6 with the mouse shield enabled, and
			// given a weak removedFromStage listener that reports its quest id to the quest
			// manager when the panel leaves the stage.
			var panel = this.GetDialogByName("arenaMatchReady") as RxArenaMatchReady;
			if (panel == null)
			{
				panel = new RxArenaMatchReady("arena_match_ready", null, true);
				panel.name = "arenaMatchReady";
			}

			panel.SetQuestId(questId);
			panel.Show(true, 6, false, -1);
			panel.ToggleMouseShield(true, true, false);
			panel.addEventListener("removedFromStage", new Action<Event>(this.OnMatchupReadyClosed), false, 0, true);
		}
		public virtual void ShowPvPMatchupReady(string questId)
		{
			var panel = this.GetDialogByName("pvpMatchReady") as RxPvPMatchReady;
			if (panel == null)
			{
				panel = new RxPvPMatchReady("pvp_match_ready", null, true);
				panel.name = "pvpMatchReady";
			}

			panel.SetQuestId(questId);
			panel.Show(true, 6, false, -1);
			panel.ToggleMouseShield(true, true, false);
			panel.addEventListener("removedFromStage", new Action<Event>(this.OnPvPMatchupReadyClosed), false, 0, true);
		}
		public virtual void ShowPetRaidReadyPanel(string questId)
		{
			var panel = this.GetDialogByName("battlepets_raid_ready") as RxBattlePetsRaidReadyPanel;
			if (panel == null)
			{
				panel = new RxBattlePetsRaidReadyPanel("pet_match_ready", null, true, 0);
				panel.name = "battlepets_raid_ready";
			}

			panel.SetQuestId(questId);
			panel.Show(true, 6, false, -1);
			panel.ToggleMouseShield(true, true, false);
			panel.addEventListener("removedFromStage", new Action<Event>(this.OnPetRaidReadyPanelClosed), false, 0, true);
		}
		private void OnPetRaidReadyPanelClosed(Event @event)
		{
			// The panel is taken from the event target, and its quest id is read at close time.
			// The value set by the last ShowPetRaidReadyPanel call is reported.
			RxBattlePetsRaidReadyPanel panel = @event.target as RxBattlePetsRaidReadyPanel;
			panel.removeEventListener("removedFromStage", new Action<Event>(this.OnPetRaidReadyPanelClosed));
			RxQuestManager.HandleConversationDialogClose(panel.GetQuestId());
		}
		private void OnMatchupReadyClosed(Event @event)
		{
			// Same close handling as the pet-raid panel, for the arena match-ready panel.
			RxArenaMatchReady panel = @event.target as RxArenaMatchReady;
			panel.removeEventListener("removedFromStage", new Action<Event>(this.OnMatchupReadyClosed));
			RxQuestManager.HandleConversationDialogClose(panel.GetQuestId());
		}
		private void OnPvPMatchupReadyClosed(Event @event)
		{
			// Same close handling, for the PvP match-ready panel.
			RxPvPMatchReady panel = @event.target as RxPvPMatchReady;
			panel.removeEventListener("removedFromStage", new Action<Event>(this.OnPvPMatchupReadyClosed));
			RxQuestManager.HandleConversationDialogClose(panel.GetQuestId());
		}
		public virtual void ShowChestOpenDialog(string itemName, _root.Vector<RxInventory_ItemDescription> items)
		{
			// A new chest dialog is built every time, so several "openChest" dialogs can be
			// created by repeated calls.
			RxOpenChestDialog dialog = new RxOpenChestDialog("chest_open", null, false);
			dialog.name = "openChest";
			dialog.SetChestData(itemName, items);
			dialog.ShowModal(true, false, -1, false);
		}
		public virtual void ShowHeroInspector(RxHero hero)
		{
			// A null hero is treated as a request to close the inspector.
			if (hero == null)
			{
				this.HideHeroInspector();
				return;
			}
			// Game panels are left open when the map dialog is visible, so the inspector can
			// appear over the map; otherwise they are hidden first.
			if (!this.IsDialogVisible("map", null))
			{
				this.HideGamePanels(false);
			}
			RxHeroInspector panel = this.GetDialogByName("heroInspector") as RxHeroInspector;
			if (panel == null)
			{
				panel = new RxHeroInspector();
				panel.name = "heroInspector";
			}
			panel.SetHero(hero);
			panel.Show(false, 6, true, -1);
		}
		public virtual void HideHeroInspector()
		{
			RxDialog panel = this.GetDialogByName("heroInspector");
			if (panel != null)
			{
				panel.Hide(false);
			}
		}
		public virtual RxTooltip ShowBasicNotification(object data, int layer = -1, double duration = double.NaN, string horizontalAlign = null, string verticalAlign = null, string dialogName = null, string xflFileName = null, string xflSymbolName = null)
		{
			// Null arguments fall back to centre/bottom alignment and the "tooltips" file's
			// "basicNotification" symbol. A layer of -1 becomes layer 3, and a NaN duration is
			// passed on as the auto-hide time.
			if (horizontalAlign == null)
			{
				horizontalAlign = "center";
			}
			if (verticalAlign == null)
			{
				verticalAlign = "bottom";
			}
			if (xflFileName == null)
			{
				xflFileName = "tooltips";
			}
			if (xflSymbolName == null)
			{
				xflSymbolName = "basicNotification";
			}
			RxTooltip tooltip = new RxTooltip(xflFileName, xflSymbolName, false);
			tooltip.name = dialogName;
			tooltip.SetData(data);
			tooltip.SetPadding(23, 23, 18, 18);
			tooltip.SetAutoHideDuration(duration);
			tooltip.SetAnimationsEnabled(true);
			tooltip.Show(true, (layer != -1) ? layer : 3, false, -1);
			tooltip.AnchorToAlignment(horizontalAlign, verticalAlign);
			tooltip.transformCenter = "center";
			// Only a centre-bottom notification hides the HUD toasters. The weak removedFromStage
			// listener shows them again once the tooltip leaves the stage, and other alignments
			// leave the toasters alone.
			if (horizontalAlign == "center" && verticalAlign == "bottom")
			{
				RxUI3DStage.instance.GetHud().HideHudToasters(true);
				tooltip.addEventListener("removedFromStage", new Action<Event>(this.OnBasicNotificationHidden), false, 0, true);
			}
			return tooltip;
		}
		private void OnBasicNotificationHidden(Event @event = null)
		{
			RxUI3DStage.instance.GetHud().HideHudToasters(false);
		}
		public virtual RxTutorialTooltip ShowTutorialArrowNotification(object data, bool arrowVisible = true, int layer = -1, double duration = double.NaN, string horizontalAlign = "center", string verticalAlign = "bottom")
		{
			// A new tooltip is created on each call. As with basic notifications, a layer of -1
			// becomes layer 3.
			RxTutorialTooltip tooltip = new RxTutorialTooltip("tooltips", "tutorialTooltip/tutorialTooltip", false);
			tooltip.SetData(data);
			tooltip.SetAutoHideDuration(duration);
			tooltip.SetArrowVisible(arrowVisible);
			tooltip.Show(true, (layer != -1) ? layer : 3, false, -1);
			tooltip.AnchorToAlignment(horizontalAlign, verticalAlign);
			return tooltip;
		}
		public virtual void ToggleAchievementPanel()
		{
			RxHud hud = RxUI3DStage.instance.GetHud();
			// The toggle does nothing while the HUD is missing or its achievements button is
			// hidden.
			if (hud == null || !hud.IsAchievementsButtonVisible())
			{
				return;
			}
			Boolean visible = IsDialogVisible("achievements", null);
			if (visible)
			{
				this.HideGamePanels(false);
			}
			else
			{
				this.ShowGamePanel("achievements", null, null, 6, true);
			}
		}
		protected virtual void ShowAchievementPanel(string category = null)
		{
			// A server value of 0 for enableAchievements disables the panel; in that case no
			// telemetry is sent either.
			if (RxServerVars.instance.GetServerVars().enableAchievements == 0)
			{
				return;
			}
			var panel = this.GetDialogByName("achievements") as RxAchievementsPanel;
			if (panel == null)
			{
				panel = new RxAchievementsPanel();
				panel.name = "achievements";
			}
			panel.Show(true, 6, true, -1);
			// The category is applied after Show, so it picks the tab on a panel that is already
			// shown. Null or empty leaves the current selection.
			if (!String.IsNullOrEmpty(category))
			{
				panel.SetSelectedCategory(category);
			}
			RxTelemetry.SendUIShowOfferTelemetryEvent(RxUITelemetry.CreateUITelemetryDataObject(null, "achievements", null, Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null), null);
		}
		public virtual void EnableBackKey()
		{
			// Enable and disable calls nest as a counter. Two DisableBackKey calls followed by one
			// EnableBackKey leave the count at 1, so the back key stays disabled until a second
			// enable.
			this.m_backKeyDisabledCount--;
			if (this.m_backKeyDisabledCount < 0)
			{
				// Extra enables are logged and the count is clamped to 0, so a surplus enable
				// cannot cancel a later DisableBackKey.
				RxLog.Error("Rx3DDialogManager: EnableBackKey() called more times than it should.");
				this.m_backKeyDisabledCount = 0;
			}
		}
		public virtual void DisableBackKey()
		{
			this.m_backKeyDisabledCount++;
		}
		public virtual Boolean IsBackKeyEnabled()
		{
			return (this.m_backKeyDisabledCount == 0);
		}
		public virtual Boolean HandleKey(uint keyCode)
		{
			Boolean keyHandled = false;
			// The top-most dialog is chosen with the back-action flag, before the disabled check.
			Boolean isBackAction = (keyCode == 16777238u);
			RxDialog topDialog = this.GetTopMostDialog(isBackAction);
			// While the back key is disabled, the press is reported as handled, so nothing further
			// reacts to it.
			if (isBackAction && !this.IsBackKeyEnabled())
			{
				return true;
			}
			// The account manager is notified first for the back key; when it consumes the press,
			// the top dialog is not asked, otherwise the dialog's answer decides handling.
			keyHandled = isBackAction && RxAccountManager.instance.OnBackKeyPressed();
			if (!keyHandled && topDialog != null)
			{
				keyHandled = topDialog._HandleKey(keyCode);
			}
			// When nothing has handled the key, the chat shortcut toggles the chat window, but
			// only when the "toggleChatOnEnter" launch parameter is set.
			if (!keyHandled)
			{
				Boolean toggleChatOnEnter = RxLaunchParameters.GetBoolean("toggleChatOnEnter");
				if (toggleChatOnEnter && keyCode == RxKeyboardShortcuts.SHORTCUT_CHAT_WINDOW)
				{
					ToggleChatWindow();
					return true;
				}
			}
			// An unhandled back action passes in turn to the HUD, then the pet hub, and finally to
			// the native exit dialog.
			if (!keyHandled && keyCode == 16777238u)
			{
				RxHud hud = RxUI3DStage.instance.GetHud();
				if (hud != null)
				{
					keyHandled = hud.OnBackKeyPressed();
				}
				// In the pet hub the press is always marked handled, even when the building
				// manager declines it and neither tutorial mission is completed, so the exit
				// dialog is never shown there.
				if (!keyHandled && RxMaster.IsInPetHub())
				{
					if (!RxBuildingManager.instance.OnBackButtonPressed())
					{
						String intialPetHubTutorialMissionId = RxLaunchParameters.GetString("petHubTutorialMission_new");
						String alternatePetHubTutorialMissionId = RxLaunchParameters.GetString("petHubTutorialMission_existing");
						// A launch parameter that is absent counts as a completed mission, so with
						// neither set the pet hub is exited on back.
						Boolean missionCompleted = (intialPetHubTutorialMissionId == null) || RxMissionManager.instance.IsMissionCompleted(intialPetHubTutorialMissionId);
						Boolean alternateMissionCompleted = (alternatePetHubTutorialMissionId == null) || RxMissionManager.instance.IsMissionCompleted(alternatePetHubTutorialMissionId);
						if (missionCompleted || alternateMissionCompleted)
						{
							RxMaster.ExitPetHub();
						}
					}
					keyHandled = true;
				}
				if (!keyHandled)
				{
					_root.RxMainMobile.ShowNativeExitDialog();
				}
			}
			return keyHandled;
		}
		protected virtual void OnChangingMap(RxGameEvent @event)
		{
			// Entering a new map closes every dialog and resets per-map state: the queue is not
			// yet done, the back key is re-enabled by zeroing the counter, notifications stay off
			// until the queue finishes, the shown-mission record and queued quest are cleared, and
			// the chat window is marked to be opened again.
			this.HideAll(null);
			this.m_allQueuedDialogsShown = false;
			this.m_backKeyDisabledCount = 0;
			this.m_notificationsEnabled = false;
			this.m_shownMissionDialogs = _root.Object_fn.Object();
			s_queuedQuest = null;
			this.m_openOrToggleChatWindow = true;
		}
		protected virtual void OnGameLoadComplete(RxGameEvent @event)
		{
			// The banner itself is shown later, by OnAllQueuedHudDialogsShown.
			this.m_mapNameDialogQueued = true;
		}
		public virtual void ShowQueuedHubDialogs()
		{
			// In game state 4 or during a conversation sequence the method returns without showing
			// anything and without finishing the queue, so notifications stay disabled until a
			// later call.
			if ((RxMaster.GetGameState() == 4) || this.IsPlayingCoversationSequence())
			{
				return;
			}
			// Outside the hub there is no queue, so the finishing step runs at once.
			if (!RxMaster.IsInHub())
			{
				this.OnAllQueuedHudDialogsShown();
				return;
			}
			_root.Vector<RxPetRaiding_MatchData> raidResults = RxBattlePetsManager.instance.GetOfflineRaidResults();
			RxPetRaiding_MatchData currentMatch = RxBattlePetsManager.instance.GetCurrentRaidMatch();
			// Only one queued item is shown per call, in this priority: new offline raid results,
			// then a current raid match in any state other than 0 to 3, then pending mission UI,
			// then timed dialogs unless "disableTimedDialogsInHub" is set. The finishing step runs
			// only when none of them shows anything.
			if ((raidResults != null) && (raidResults.length > 0) && RxBattlePetsManager.instance.HasNewOfflineRaidResults())
			{
				// The results panel goes on with the queue when it is removed.
				var resultsPanel = new RxBattlePetsOfflineRaidResultsPanel();
				resultsPanel.name = "battlepets_raid_offline_result";
				resultsPanel.ShowModal(true, false, -1, false);
			}
			else if ((currentMatch != null) && (currentMatch.matchState != 0) && (currentMatch.matchState != 1) && (currentMatch.matchState != 2) && (currentMatch.matchState != 3))
			{
				// Returns without running the finishing step; the queue has to be started again
				// after this dialog.
				this.ShowRaidCompleteDialog(RxBattlePetsManager.instance.GetCurrentRaidMatch());
			}
			else if (this.ShowPendingMissionDialogs())
			{
				return;
			}
			else if (!RxLaunchParameters.GetBoolean("disableTimedDialogsInHub") && this.m_timedDialogsManager.TriggerTimedDialogs())
			{
				return;
			}
			else
			{
				this.OnAllQueuedHudDialogsShown();
			}
		}
		private bool ShowPendingMissionDialogs()
		{
			// Nothing is shown during a conversation sequence, and the caller then goes on to
			// timed dialogs.
			if (this.IsPlayingCoversationSequence())
			{
				return false;
			}
			int numSlots = RxMissionManager.instance.GetNumSlots();
			for (int slotIndex = 0; slotIndex < numSlots; slotIndex++)
			{
				String missionId = RxMissionManager.instance.GetSlotMissionId(slotIndex);
				if (missionId == null || missionId.Length == 0)
				{
					continue;
				}
				// Achievement, refer-a-friend and arena-milestone missions are never shown from
				// the queue.
				if (RxMissionManager.instance.IsAchievementType(missionId) || RxMissionManager.instance.IsReferFriendType(missionId) || RxMissionManager.instance.IsArenaMilestoneType(missionId))
				{
					continue;
				}
				if (this.ShouldShowMissionUIForSlot(slotIndex))
				{
					uint missionState = (uint)RxMissionManager.instance.GetStateForMission(missionId);
					// For missions in state 3, the quantity of each experience reward (plain and
					// scaling) is added to the timed-dialogs manager before the UI opens. Rewards
					// of 50 and 25 experience make two calls, 75 in all. Null rewards are treated
					// as an empty list.
					if (missionState == 3)
					{
						String schedulesId = RxMissionManager.instance.GetSlotScheduleId(slotIndex);
						_root.Vector<RxItemRecord> rewards = RxMissionManager.GetRewardsForMission(missionId, schedulesId);
						foreach (RxItemRecord record in rewards ?? new _root.Vector<RxItemRecord>())
						{
							if (record.GetBaseDefinition() == "special_experience" || record.GetBaseDefinition() == "special_scalingExperience")
							{
								m_timedDialogsManager.IncrementXPGained((int)record.GetQuantity());
							}
						}
					}
					// Only the first qualifying slot is shown; true tells the caller to stop
					// processing the queue.
					this.ShowMissionUIForSlot(slotIndex);
					return true;
				}
			}

			return false;
		}
		private bool ShouldShowMissionUIForSlot(int slotIndex)
		{
			String missionId = RxMissionManager.instance.GetSlotMissionId(slotIndex);
			uint slotState = RxMissionManager.instance.GetSlotState(slotIndex);
			// A slot qualifies if it is pending completion or failure, or if its mission
			// auto-shows UI while the slot is in state 1 and no game panel is active.
			return (RxMissionManager.instance.IsMissionSlotPendingCompleteOrFailed(slotIndex) || (RxMissionManager.AutoShowMissionUI(missionId) && (slotState == 1 && this.m_activePanelId == null)));
		}
		private void OnAllQueuedHudDialogsShown()
		{
			this.m_notificationsEnabled = true;
			this.m_allQueuedDialogsShown = true;
			// Notifications at each priority from 0 to 3 get a chance to show, after the flag that
			// enables them has been set.
			for (int priorityId = 0; priorityId < 4; priorityId++)
			{
				this.ShowNextNotification(priorityId);
			}
			this.CheckForServerStatusMessage();
			// The map banner, mission tutorial check and chat opening are one-shot steps, each
			// cleared once run so a later pass of the queue does not repeat them. The chat window
			// opens on mobile or when a saved window state is non-zero.
			if (this.m_mapNameDialogQueued)
			{
				this.ShowMapNameBanner(RxMaster.GetMapName(), 1);
				this.m_mapNameDialogQueued = false;
			}
			if (this.m_checkForMissionTutorials)
			{
				RxMissionManager.instance.CheckForRequestedMissionTutorials();
				this.m_checkForMissionTutorials = false;
			}
			if (this.m_openOrToggleChatWindow)
			{
				if (RxTarget.IsMobile() || this.m_chatSavedWindowState != 0)
				{
					this.ShowChatWindow(null, true);
				}
				this.m_openOrToggleChatWindow = false;
			}
			RxUI.CheckScheduleUpdateTutorialTriggers();
			RxUI.CheckStartTutorialScript("loadmap", RxMaster.GetMapName(), null, false, false);
			this.CheckForLoadNonHubMapTutorialTrigger();
			this.CheckForPetHubTutorials();
		}
		private void CheckForLoadNonHubMapTutorialTrigger()
		{
			String initialMapName = RxMaster.GetMapName();
			// Only plain non-hub maps qualify; arena and pet-raid maps are excluded. The "stables"
			// building's level is the trigger argument, and no check runs if that building is
			// missing.
			if (!RxMaster.IsInHub() && !RxProgressionManager.IsArenaMap(initialMapName) && !RxProgressionManager.IsMapAPetRaidMap(initialMapName))
			{
				RxBuilding keepBuilding = RxBuildingManager.instance.GetBuildingWithId("stables");
				if (keepBuilding != null)
				{
					RxUI.CheckStartTutorialScript("loadnonhubmapwithkeeplevel", keepBuilding.GetLevel(), RxCompareTutorialLoadNonMapTriggerArguments.instance, false, false);
				}
			}
		}
		private void CheckForPetHubTutorials()
		{
			if (RxMaster.IsInPetHub())
			{
				RxUI.CheckStartTutorialScript("enterpethub", null, RxCompareTutorialPetHubTriggerArguments.instance, false, false);
			}
		}
		public virtual void OnUserLoaded()
		{
			// Forwards the event only when a welcome screen dialog exists.
			RxWelcomeScreen welcomeScreen = this.GetDialogByName("welcomeScreen") as game.ui3d.hud.RxWelcomeScreen;
			if (welcomeScreen != null)
			{
				welcomeScreen.OnUserLoaded();
			}
		}
		private void OnServerVarsUpdated(Event @event)
		{
			// Ignored while the game is loading. Otherwise the status message is re-checked, and
			// on mobile the chat window is shown or hidden to match the chat manager's current
			// setting.
			if (!RxUI.IsGameLoading())
			{
				this.CheckForServerStatusMessage();
				if (RxTarget.IsMobile())
				{
					if (!RxChatManager.instance.IsChatUIEnabled())
					{
						this.HideChatWindow();
					}
					else
					{
						this.ShowChatWindow(null, false);
					}
				}
			}
		}
		public virtual void OnLocaleChanged()
		{
			if (!RxUI.IsGameLoading())
			{
				// The open message is hidden so that the re-check below can show it again with the
				// text for the new locale.
				RxDialog dialog = this.GetDialogByName("serverStatusMessage");
				if (dialog != null)
				{
					dialog.Hide(true);
				}
				this.CheckForServerStatusMessage();
			}
		}
		public virtual void ClearLastServerStatusMessage()
		{
			// Clears the static last-confirmed message shared by all instances.
			Rx3DDialogManager.s_lastConfirmedServerStatusMessage = null;
		}
		public virtual void CheckForServerStatusMessage(Boolean force = false)
		{
			// The check needs the feature to be on and the player to be in the main hub (not the
			// pet hub) with no welcome screen and the unlock mission completed. In any other case
			// nothing changes.
			if (!RxLaunchParameters.GetBoolean("serverStatusMessagesEnabled"))
			{
				return;
			}
			String unlockStatusMessageMission = RxLaunchParameters.GetString("serverStatusMessageUnlockMission");
			if (RxMain.InHub() && (!RxMaster.IsInPetHub()) && !RxUI.IsWelcomeScreenVisible() && RxMissionManager.instance.IsMissionCompleted(unlockStatusMessageMission))
			{
				String serverStatusMessage;
				String locale = RxLocalizationManager.GetLocale();
				// The locales CSV maps the current locale to the name of a server variable. When
				// the server vars have no property of that name, the generic serverStatusMessage
				// is used instead.
				String serverVarName = RxGlobalAssets.s_localesCSV.GetMappedString("statusMessageVarName", locale);
				RxGameData_ServerTuningVariables serverVars = RxServerVars.instance.GetServerVars();
				if (serverVars.hasOwnProperty(serverVarName))
				{
					serverStatusMessage = serverVars[serverVarName];
				}
				else
				{
					serverStatusMessage = serverVars.serverStatusMessage;
				}
				this.SetServerStatusMessage(serverStatusMessage, force);
			}
		}
	}
}
