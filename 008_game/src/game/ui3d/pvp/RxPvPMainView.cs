/*
 * Drives the PvP deathmatch hub panel. Named skin parts are bound to fields as they load. Once the
 * panel is on the update queue, each frame re-reads the active or upcoming deathmatch event to set
 * the countdown text, the match title and description, and whether the play button and error label
 * show. Pressing play compares PvP energy with the price cached by SetMatchAvailability, then
 * either starts matchmaking and sends a play-mission request, or first asks the player to leave
 * their party. Two flags block play while a leave-party or cancel question is open, and every Hide
 * cancels matchmaking.
 */
using System;
using engine.core;
using engine.localization;
using engine.social;
using engine.tween;
using game.asset;
using game.core;
using game.localization;
using game.mission;
using game.messages.cheating;
using game.messages.specialevents;
using game.messages.telemetry;
using game.telemetry;
using game.ui;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;
using game.specialevents;
using game.actor;
using game.inventory;
using game.ui3d.store;
using game.messages.mission;
using game.network;
using game.scene;
using game.ui3d;
using game.pvp;
using Number = System.Double;
using Object = _root.Object;
using Array = _root.Array;

namespace game.ui3d.pvp
{
	public class RxPvPMainView : RxPanel
	{
		public RxPvPMainView(String xflFileName = "pvp_main", String symbolName = null, Boolean preloadBitmaps = true) : base(xflFileName, symbolName, preloadBitmaps)
		{
			// Request updated mission pvp info from server
			RxMissionManager.SendMissionOperationRequest(12);

			// Both question flags start cleared, so the first play press is not blocked.
			m_askingLeaveParty = false;
			m_askingCancelMatchmaking = false;
		}
		
		/// <summary>
		/// Runs once per named part as the skin loads. Each known name stores the element in its
		/// field and sets its starting state. Later code null-checks most of these fields, because
		/// a part may never be added.
		/// </summary>
		override protected void OnSkinPartAdded(String name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			
			if (name == "closeButton") {
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(OnCloseButtonClicked);
				return;
			}
			if (name == "playButton") {
				m_playButton = element as RxButton;
				m_playButton.SetCallback(OnPlayButtonClicked);
				// Default label that can change
				m_playButton.SetPriceValue(0, 0, true, null, false, true);
				m_playButton.SetLocaleId("button_label_play");
				
				return;
			}
			if(name == "errorLabel")
			{
				m_errorLabel = element as RxTextLabel;
				// MAX_ERROR_LABEL_LINES caps the error text at 2 lines.
				m_errorLabel.SetMaxLines(MAX_ERROR_LABEL_LINES);
			}

			if (name == "cancelFindPartyButton") {
				m_cancelFindPartyButton = element as RxButton;
				// Stays hidden until matchmaking starts. OnPlayButtonClicked and
				// InitializeElements show it.
				m_cancelFindPartyButton.visible = false;
				m_cancelFindPartyButton.SetLocaleId("LABEL_CANCEL");
				m_cancelFindPartyButton.SetCallback(OnCancelButtonClicked);
				return;
			}
			if (name == "findPartyBusyContainer") {
				m_findPartyBusyContainer = element;
				m_findPartyBusyContainer.visible = false;
				return;
			}
			if (name == "findPartyStatusLabel") {
				m_findPartyStatusLabel = element as RxTextLabel;
				m_findPartyStatusLabel.SetLocaleId("label_searching_for_party", null, false);
				return;
			}
			if (name == "findPartyBusyIndicator") {
				m_findPartyBusyIndicator = element as RxBusyIndicator;
				// Sizes the indicator icon to the element's own width and height, converted to
				// integers.
				m_findPartyBusyIndicator.SetIconSize(PlayScript.DynamicRuntime.PSConverter.ToInt(element.width), PlayScript.DynamicRuntime.PSConverter.ToInt(element.height));
				return;
			}
			if (name == "leaderboardButton") {
				m_leaderboardButton = element as RxButton;
				m_leaderboardButton.SetCallback(OnLeaderboardButtonClicked);
				return;
			}
			if (name == "faqButton") {
				m_faqButton = element as RxButton;
				m_faqButton.SetCallback(OnFAQButtonClicked);
				return;
			}
			if(name == "wingsButton") {
				m_wingsButton = element as RxButton;
				m_wingsButton.SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl("pvpWingSkinToken"));
				m_wingsButton.SetCallback(OnWingsButtonClicked);
				
				// Shown only when the server var wingsFeatureEnabled is nonzero.
				m_wingsButton.visible = RxServerVars.instance.GetServerVars().wingsFeatureEnabled != 0;
				m_wingsButton.SetTooltip("panel_header_battle_wings", "top");
				return;
			}
			if(name == "achievementsButton") {
				m_achievementsButton = element as RxButton;
				m_achievementsButton.SetCallback(OnAchievementsButtonClicked);
				m_achievementsButton.SetLocaleId("label_achievements");
				// Default counter off
				m_achievementsButton.SetCounterValue();
				
				return;
			}

			if (name == "titleField") {
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("panel_header_pvp", null, false);
				return;
			}
			if (name == "descriptionTitleLabel") {
				m_matchTitle = element as RxTextLabel;
				m_matchTitle.SetLocaleId("dialog_pvp_default_desc_title", null, false);
				return;
			}
			if (name == "descriptionDetailsLabel") {
				m_matchDesc = element as RxTextLabel;
				m_matchDesc.SetLocaleId("dialog_pvp_default_desc_details", null, false);
				return;
			}
			if (name == "timeRemainingField") {
				m_timeRemainingField = element as RxTextLabel;
				m_timeRemainingField.visible = false;
				return;
			}
			if (name == "pvpEnergyCounter") {
				m_pvpEnergyDisplay = element as RxArenaCurrencyDisplay;
				
				// hide currency until we know it is supported
				if(RxLaunchParameters.GetBoolean("pvp_show_currency") == false){
					m_pvpEnergyDisplay.visible = false;
				}else {
					// Starts at -1 here. Update overwrites it every frame with the PvP manager's
					// time until the next energy.
					m_pvpEnergyDisplay.SetEnergyUpdateTime(-1);
					m_pvpEnergyDisplay.SetEnergyMaxStringId("label_pvpEnergyMax");
					m_pvpEnergyDisplay.SetEnergyLabelId(RxInventoryUtils.GetItemDisplayNameId("pvpEnergy"));
				}
			}
		}

		/// <summary>
		/// Only a successful skin build puts the panel on the update queue and syncs its controls
		/// with the party state. On failure Update never runs from here.
		/// </summary>
		protected override void OnChildrenCreated(Boolean success)
		{
			base.OnChildrenCreated(success);
			
			if (success) {
				RxUI.AddElementToUpdateQueue(this);
				InitializeElements();
			}
		}

		/// <summary>
		/// Runs every frame while queued, with three cases. An active event shows the time to its
		/// end and event-specific texts. Otherwise an upcoming event shows the time to its start.
		/// Otherwise a no-match message shows. Both inactive cases fall back to the default title
		/// and description.
		/// </summary>
		override public void Update(Number deltaTime)
		{
			eventData = RxSpecialEventsManager.instance.GetEventDataForTag("deathmatchActive");

			Number timeNow = RxDate.Now();
			if(eventData != null)
			{
				// Active: End date is soon
				Number endDate = eventData.endDate;
				// An end date of 0 or less skips the timer, which keeps its previous text and
				// visibility.
				if((m_timeRemainingField != null) && (endDate > 0))
				{
					m_timeRemainingField.SetLocaleId( "dialog_pvp_time_remaining" , new Array(RxLocalizedDate.GetDateString(endDate, timeNow, 105)) , false);
					m_timeRemainingField.visible = true;
					m_timeRemainingField.SetColorFromRGB(TIMER_ACTIVE_MATCH);
				}

				// Update title and description for the active match
				if(m_matchTitle != null)
				{
					// The keys are built from the event id: for event id E the title key is
					// dialog_pvp_E_desc_title.
					m_matchTitle.SetLocaleId( "dialog_pvp_"+eventData.eventId+"_desc_title" , null, false);
				}
				if(m_matchDesc != null)
				{
					m_matchDesc.SetLocaleId( "dialog_pvp_"+eventData.eventId+"_desc_details" , null, false);
				}

				// Re-evaluated every frame, so the button state and cached price follow changes in
				// mission state.
				SetMatchAvailability(true, eventData);
			}
			else
			{
				// Inactive: find next scheduled match if any OR show message no matches
				upcomingEventData = RxSpecialEventsManager.instance.GetUpcomingEventDataForTag("deathmatchActive");
				if(upcomingEventData != null)
				{
					// Upcoming: Show starting soon
					Number startDate = upcomingEventData.startDate;
					if((m_timeRemainingField != null) && (startDate > 0))
					{
						m_timeRemainingField.SetLocaleId( "dialog_pvp_next_match_time_remaining" , new Array(RxLocalizedDate.GetDateString(startDate, timeNow, 105)) , false);
						m_timeRemainingField.visible = true;
						m_timeRemainingField.SetColorFromRGB(TIMER_UPCOMING_MATCH);
					}
				}
				else
				{
					// None: Say no match available
					if(m_timeRemainingField != null)
					{
						m_timeRemainingField.SetLocaleId( "pvp_no_match_available_label" , null, false);
						m_timeRemainingField.visible = true;
						m_timeRemainingField.SetColorFromRGB(TIMER_NO_MATCH);
					}
				}

				// Use default title and description
				if(m_matchTitle != null)
				{
					m_matchTitle.SetLocaleId( "dialog_pvp_default_desc_title" , null, false);
				}
				if(m_matchDesc != null)
				{
					m_matchDesc.SetLocaleId( "dialog_pvp_default_desc_details" , null, false);
				}
				
				// Update play button state
				SetMatchAvailability(false, upcomingEventData);
			}

			// Update pvp Energy
			if(m_pvpEnergyDisplay != null){
				m_pvpEnergyDisplay.SetEnergyUpdateTime(RxPvPManager.instance.GetTimeUntilNextEnergy());
			}
		}

		/// <summary>
		/// When activeEvent is true, eventData must be non-null, because its eventId is read
		/// without a check. In the inactive branch eventData only supplies the schedule id for the
		/// error text.
		/// </summary>
		private void SetMatchAvailability(Boolean activeEvent, RxSpecialEvent_EventScheduleData eventData = null)
		{
			if(activeEvent)
			{
				String missionId = RxMissionManager.instance.GetMissionIdForScheduleId(eventData.eventId);
				UInt32 canPlayResult = RxMissionManager.instance.CanPlayMission(missionId);
				// Any bit set in the result makes the mission unplayable, which disables the
				// button.
				Boolean canPlay = (canPlayResult == RxMissionManager.PLAY_ERROR_NONE);

				if (m_playButton != null)
				{
					m_playButton.enabled = canPlay;
					if (canPlay)
					{
						// While matchmaking runs, the button stays hidden even when playable,
						// because the cancel button and busy indicator stand in its place.
						m_playButton.visible = !RxPartyManager.instance.IsMatchmaking();
						// The price is cached in a field for OnPlayButtonClicked. A negative
						// result (NO_PRICE) leaves the button's price label as it was.
						price = GetPrice(eventData.eventId);
						if (price >= 0)
						{
							m_playButton.SetPriceValue(price, 16, true, RxItemPackageAsset.GetInventoryImageUrl("pvpEnergy", false), false, true);
						}
					}
					else
					{
						// Also hide the button so we don't mislead user if not within level range or missing resources
						m_playButton.visible = canPlay;
					}
				}
				
				// Hide error label if it can be played, otherwise show error and relevant info
				if(m_errorLabel != null)
				{
					// A completed mission is unplayable but shows no error label. The text is
					// still set, so it is ready if the label shows later.
					m_errorLabel.visible = (canPlayResult != RxMissionManager.PLAY_ERROR_NONE) && (canPlayResult != RxMissionManager.PLAY_ERROR_MISSION_COMPLETE);
					m_errorLabel.text = GetTextForErrorLabel(canPlayResult, eventData.eventId);
				}
			}
			else
			{
				// Hide play button
				if (m_playButton != null)
				{
					m_playButton.visible = false;
					m_playButton.enabled = false;
				}
				
				// Give error label a default message
				if(m_errorLabel != null)
				{
					m_errorLabel.visible = true;
					// A result of 0 matches none of the flags in GetTextForErrorLabel, so the
					// label gets the generic unavailable message.
					m_errorLabel.text = GetTextForErrorLabel(0, (eventData == null) ? null : eventData.eventId);
				}
			}
		}

		/// <summary>
		/// Maps a play-result bit mask to a localized message. Flags are checked in fixed priority:
		/// level, power score, start time, expired, complete. A result with both the level and
		/// power-score bits set yields only the level message. If the schedule id maps to no
		/// mission, or none of the checked bits is set, the generic unavailable message is
		/// returned.
		/// </summary>
		private String GetTextForErrorLabel(UInt32 playResult, String scheduleId = null)
		{
			String missionId = RxMissionManager.instance.GetMissionIdForScheduleId(scheduleId);

			if (missionId != null)
			{
				RxMission_MissionScheduleData missionScheduleData = GetMissionScheduleData(missionId);

				if ((playResult & RxMissionManager.PLAY_ERROR_LEVEL_PRE_REQ_NOT_MET) != 0)
				{
					// The required level comes from the mission CSV column prereqPlayerLevel for
					// this mission, defaulting to 0.
					return RxLocalizationManager.GetStringByName("bounty_play_error_level_prereq", new Array(RxGlobalAssets.s_missionCSV.GetMappedInt("prereqPlayerLevel", missionScheduleData.missionId, 0)));
				}
				else if ((playResult & RxMissionManager.PLAY_ERROR_POWER_SCORE_PRE_REQ_NOT_MET) != 0)
				{
					return RxLocalizationManager.GetStringByName("bounty_play_error_power_score_prereq", new Array(RxGlobalAssets.s_missionCSV.GetMappedInt("prereqPlayerPowerScore", missionScheduleData.missionId, 0)));
				}
				else if ((playResult & RxMissionManager.PLAY_ERROR_START_TIME_PRE_REQ_NOT_MET) != 0)
				{
					// The mission schedule's start date is formatted relative to the current time.
					return RxLocalizationManager.GetStringByName("bounty_play_error_bounty_available_in", new Array(RxLocalizedDate.GetDateString(missionScheduleData.startDate, RxDate.Now(), 103)));
				}
				else if ((playResult & RxMissionManager.PLAY_ERROR_MISSION_EXPIRED) != 0)
				{
					return RxLocalizationManager.GetStringByName("bounty_play_error_bounty_expired");
				}
				else if ((playResult & RxMissionManager.PLAY_ERROR_MISSION_COMPLETE) != 0)
				{
					return RxLocalizationManager.GetStringByName("bounty_play_error_bounty_completed");
				}
			}
			
			return RxLocalizationManager.GetStringByName("bounty_play_error_bounty_unavailable");
		}
		
		/// <summary>
		/// Uses the quantity of the first play-cost item as the price, truncated to an int. A null
		/// or empty cost list, or a null first item, yields NO_PRICE (-1).
		/// </summary>
		private Int32 GetPrice(String scheduleId)
		{
			var playCost = RxMissionManager.instance.GetPlayCostForScheduledMission(scheduleId);
			if (playCost == null || playCost.length < 1) 
			{
				return NO_PRICE;
			}
			
			RxItemRecord item = playCost[0];
			if (item == null) 
			{
				return NO_PRICE;
			}
			
			return (int)item.GetQuantity();
		}

		private RxMission_MissionScheduleData GetMissionScheduleData(String missionId)
		{
			RxMission_MissionScheduleData missionScheduleData = RxMissionManager.instance.GetScheduleDataForMission(missionId);
			return missionScheduleData;
		}

		private void OnCloseButtonClicked()
		{
			// While matchmaking runs, closing needs confirmation, because Hide cancels
			// matchmaking. The flag blocks play until the question is answered.
			if(RxPartyManager.instance.IsMatchmaking())
			{
				RxAlert alert = new RxAlert(RxAlert.DEFAULT);
				alert.SetTitleId("dialog_pvp_close_cancel_match_title");
				alert.SetMessageId("dialog_pvp_close_cancel_match_message");
				alert.ConfigureButtonVisiblity(true, true, false, false, RxAlert.UI_CANCEL_BUTTON);
				alert.SetButtonClickCallback(OnCloseConfirmButtonClicked);
				alert.ShowModal();
				m_askingCancelMatchmaking = true;
			}
			else
			{
				// Leaving the update queue stops the per-frame Update once the panel is closed.
				Hide();
				RxUI.RemoveElementFromUpdateQueue(this);
			}
		}
		
		/// <summary>
		/// Accept closes both the dialog and the panel; the Hide override then cancels matchmaking.
		/// The flag is cleared after any button, including an unknown index.
		/// </summary>
		private void OnCloseConfirmButtonClicked(RxAlert dialog, Int32 buttonIndex)
		{
			switch(buttonIndex) {
				case RxAlert.UI_ACCEPT_BUTTON:
					dialog.Hide();
					Hide();
					RxUI.RemoveElementFromUpdateQueue(this);
					break;
				case RxAlert.UI_CANCEL_BUTTON:
					dialog.Hide();
					break;
				default:
					RxLog.Error("invalid dialog button index", new Object { {"buttonIndex", buttonIndex } });
					break;
			}
			m_askingCancelMatchmaking = false;
		}
		
		
		/// <summary>
		/// Registered in OnAddedToStage for cheating responses. Only the accept button shows, and
		/// its callback is OnCancelConfirmButtonClicked. Pressing it therefore hides the search
		/// controls and cancels matchmaking, just as a confirmed cancel would. The flag blocks play
		/// until then.
		/// </summary>
		public virtual void OnGameHackingMsgReceived(RxCheating_Response msg)
		{
			// The server is telling us that we're totally being hacked.
			RxAlert alert = new RxAlert(RxAlert.DEFAULT);
			alert.SetTitleId("dialog_pvp_hacking_title");
			alert.SetMessageId("dialog_pvp_hacking_msg");
			alert.SetAcceptButtonLabel("button_label_okay");
			alert.ConfigureButtonVisiblity(true, false, false, false);
			alert.SetButtonClickCallback(OnCancelConfirmButtonClicked);
			alert.SetAutoCloseOnButtonClick(true);
			alert.SetCloseButtonVisible(false);
			alert.ShowModal();
			m_askingCancelMatchmaking = true;
		}

		/// <summary>
		/// Runs after the base hide on every hide, including FAQ, achievements and wings
		/// navigation, so leaving the panel always cancels matchmaking.
		/// </summary>
		public override void Hide(Boolean animate = true)
		{
			base.Hide(animate);
			
			RxPartyManager.instance.CancelMatchmaking();
		}

		/// <summary>
		/// Asks before cancelling the search. The flag blocks play until the dialog answers.
		/// </summary>
		private void OnCancelButtonClicked() {
			RxAlert alert = new RxAlert(RxAlert.DEFAULT);
			alert.SetTitleId("dialog_pvp_cancel_match_title");
			alert.SetMessageId("dialog_pvp_cancel_match_message");
			alert.ConfigureButtonVisiblity(true, true, false, false, RxAlert.UI_CANCEL_BUTTON);
			alert.SetButtonClickCallback(OnCancelConfirmButtonClicked);
			alert.ShowModal();
			m_askingCancelMatchmaking = true;
		}
		
		/// <summary>
		/// Accept undoes what OnPlayButtonClicked showed: the cancel button and busy container are
		/// hidden, the indicator stops, and the play button returns before matchmaking is
		/// cancelled.
		/// </summary>
		private void OnCancelConfirmButtonClicked(RxAlert dialog, Int32 buttonIndex) {
			switch(buttonIndex) {
				case RxAlert.UI_ACCEPT_BUTTON:
					m_cancelFindPartyButton.visible = false;
					m_findPartyBusyContainer.visible = false;
					m_findPartyBusyIndicator.Stop();
					
					m_playButton.visible = true;
					RxPartyManager.instance.CancelMatchmaking();
					
					dialog.Hide();
					break;
				case RxAlert.UI_CANCEL_BUTTON:
					dialog.Hide();
					break;
				default:
					RxLog.Error("invalid dialog button index", new Object { {"buttonIndex", buttonIndex } });
					break;
			}
			m_askingCancelMatchmaking = false;
		}
		
		/// <summary>
		/// Either open question makes a press do nothing. If no local hero is found, nothing
		/// happens either.
		/// </summary>
		private void OnPlayButtonClicked() 
		{
			if (m_askingLeaveParty) return;
			if (m_askingCancelMatchmaking) return;

			// need to check the users energy before starting the match
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero == null)
				return;

			// The price comes from the last SetMatchAvailability call. While it is still NO_PRICE
			// (-1), any energy of zero or more passes this check.
			if (hero.pvpEnergy >= price)
			{
				// proceed like normal
				// make sure we're not in a party first
				Int32 numPartyMembers = RxPartyManager.instance.GetNumPartyMembers();
				RxFriend localUser = RxSocial.instance.GetLocalFriend();
				
				// Matchmaking starts only when the party count is exactly one and a local friend
				// record exists. Any other count, including zero, leads to the leave-party dialog.
				if (numPartyMembers == 1 && localUser != null) 
				{
					RxPartyManager.instance.BeginMatchmakingForDeathmatch();
					// The PvP manager is reset as matchmaking begins. The controls then switch to
					// the searching state that InitializeElements also restores.
					RxPvPManager.instance.Reset();
					
					m_cancelFindPartyButton.visible = true;
					m_findPartyBusyContainer.visible = true;
					m_findPartyBusyIndicator.Start();
					
					m_playButton.visible = false;
					
					SendMissionMessage();
				}
				else 
				{
					RxAlert alert = new RxAlert(RxAlert.DEFAULT);
					alert.SetTitleId("dialog_pvp_leave_party_title");
					alert.SetMessageId("dialog_pvp_leave_party_message");
					alert.ConfigureButtonVisiblity(true, true, false, false, RxAlert.UI_CANCEL_BUTTON);
					alert.SetButtonClickCallback(OnLeaveDialogButtonClicked);
					alert.ShowModal();
					m_askingLeaveParty = true;
				}
			}
			else
			{
				// With too little energy, the purchase dialog opens instead of a search.
				RxPurchaseManager3D.ShowBuyPvPEnergyDialog();
			}
		}

		/// <summary>
		/// Reads the mission id from the active event's tag value, falling back to pvp_prototype,
		/// then looks up that mission's slot for the play request.
		/// </summary>
		private void SendMissionMessage()
		{
			// The event data is used to get the mission to play if there's a match available
			RxSpecialEvent_EventScheduleData eventData = RxSpecialEventsManager.instance.GetEventDataForTag("deathmatchActive");
			
			// Fall back to the prototype mission when no match is active
			String missionId = "pvp_prototype";
			if (eventData != null)
			{
				missionId = RxSpecialEventsManager.instance.GetEventTagValueString(eventData.eventId);
			}
			
			int slot = RxMissionManager.instance.GetSlotForMission(missionId);
			RxMissionManager.SendMissionOperationRequest(RxMission_MissionOperation.PLAY_MISSION, slot, missionId);
		}
		
		/// <summary>
		/// Other operations and a result of PLAY_ERROR_NONE are ignored.
		/// </summary>
		private void OnMissionResultReceived(RxMissionEvent @event)
		{
			if (@event.operation == RxMission_MissionOperation.PLAY_MISSION 
				&& @event.result != RxMissionManager.PLAY_ERROR_NONE 
				&& @event.result != RxMissionManager.PLAY_ERROR_START_TIME_PRE_REQ_NOT_MET) // show error for all errors except this case because we already have it.
			{
				Rx3DDialogManager.ShowErrorDialogForMissionResult(@event.operation, @event.result, @event.missionId);  // error
			}
		}

		/// <summary>
		/// Accept starts leaving the party and keeps the dialog open with a leaving message and
		/// busy indicator; it is not hidden here. The flag clears after any button, so play works
		/// again afterwards.
		/// </summary>
		private void OnLeaveDialogButtonClicked(RxAlert dialog, Int32 buttonIndex) {
			switch(buttonIndex) {
				case RxAlert.UI_ACCEPT_BUTTON:
					RxPartyManager.instance.LeaveParty(true);
					dialog.height = dialog.height;	// Redraw to make sure we keep our size values.
					dialog.SetMessageId("dialog_leave_party_leaving");
					dialog.ToggleBusyIndicator();
					break;
				case RxAlert.UI_CANCEL_BUTTON:
					dialog.Hide();
					break;
				default:
					RxLog.Error("invalid dialog button index", new Object { {"buttonIndex", buttonIndex } });
					break;
			}
			m_askingLeaveParty = false;
		}

		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			// The cheating listener lives only while the panel is on stage. OnRemovedFromStage
			// removes it before the base removal.
			RxTransactionServer.instance.AddListener(RxCheating_Response.messageId, OnGameHackingMsgReceived);

			// Hides the friends panel and social notifications, then sends a UI-show telemetry
			// event for the PvP hub.
			Rx3DDialogManager.instance.HideFriendsPanel();
			Rx3DDialogManager.instance.HideSocialNotifications();

			RxTelemetry_UIInfo uiInfo = RxUITelemetry.CreateUITelemetryDataObject2(RxUITelemetry.PANEL_NAME_PVP, RxUITelemetry.LOCATION_NAME_HUB_PVP); 
			RxTelemetry.SendUIShowOfferTelemetryEvent(uiInfo);	
		}
		
		override protected void OnRemovedFromStage()
		{
			RxTransactionServer.instance.RemoveListener(RxCheating_Response.messageId, OnGameHackingMsgReceived);
			
			base.OnRemovedFromStage();
		}
		
		private void InitializeElements()
		{
			// Show can run before the children exist. In that case OnChildrenCreated calls this
			// again once they do.
			if(m_childrenCreated)
			{
				// Check for current party status when panel opens
				if(m_cancelFindPartyButton != null)
				{
					// Matches the controls to whether matchmaking is running. Opening the panel
					// during a search shows the cancel button and busy indicator and hides play.
					m_cancelFindPartyButton.visible = RxPartyManager.instance.IsMatchmaking();
				}
				if(m_findPartyBusyContainer != null)
				{
					m_findPartyBusyContainer.visible = RxPartyManager.instance.IsMatchmaking();
				}
				if(RxPartyManager.instance.IsMatchmaking())
				{
					m_findPartyBusyIndicator.Start();
				}
				else
				{
					m_findPartyBusyIndicator.Stop();
				}
				
				if(m_playButton != null)
				{
					m_playButton.visible = !RxPartyManager.instance.IsMatchmaking();
				}

				if (m_pvpEnergyDisplay != null)
				{
					// Ties the currency display to the pvpEnergy item, then to the local hero if
					// one is found.
					m_pvpEnergyDisplay.SetCurrencyItemName("pvpEnergy");
				}
				
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				if (hero != null)
				{
					if (m_pvpEnergyDisplay != null)
						m_pvpEnergyDisplay.SetHero(hero);
				}
			}
		}
		
		/// <summary>
		/// Every show puts the panel back on the update queue and resyncs its controls with the
		/// current party state.
		/// </summary>
		override public void Show(Boolean animate = true, Int32 targetLayer = -1, Boolean checkForEnvironmentClicks = false, Int32 childIndex = -1)
		{
			base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);
			RxUI.AddElementToUpdateQueue(this);
			InitializeElements();
		}
		
		private void OnFAQButtonClicked()
		{
			// Records pvp_main as the last panel seen before opening the FAQ. The Hide that
			// follows also cancels matchmaking.
			Rx3DDialogManager.instance.SetLastPanelSeen("pvp_main", String.Empty);
			Rx3DDialogManager.instance.ShowFAQDialog("pvpFAQ", "pvp_faq_title", "pvp_faq_description");
			Hide();
		}
		
		private void OnLeaderboardButtonClicked()
		{
			// Unlike FAQ, achievements and wings, this does not hide the panel, so matchmaking is
			// not cancelled here.
			Rx3DDialogManager.instance.ShowLeaderboardPanel("pvp_deathmatch", "pvp_main");
			Rx3DDialogManager.instance.SetLastPanelSeen("pvp_main", String.Empty);
		}
		
		private void OnAchievementsButtonClicked()
		{
			Rx3DDialogManager.instance.SetLastPanelSeen("pvp_main", String.Empty);
			// The achievements location comes from the launch parameter pvpAchievementLocation.
			Rx3DDialogManager.instance.ShowGamePanel("achievements", RxLaunchParameters.GetString("pvpAchievementLocation"));
			Hide();
		}
		
		private void OnWingsButtonClicked()
		{
			Rx3DDialogManager.instance.SetLastPanelSeen("pvp_main", String.Empty);
			Rx3DDialogManager.instance.ShowGamePanel("battlewings");
			Hide();
		}
		
		
		private RxTextLabel m_errorLabel;
		
		private RxButton m_playButton;
		
		//party stuff
		private RxButton m_cancelFindPartyButton;
		private RxUI3DElement m_findPartyBusyContainer;
		private RxTextLabel m_findPartyStatusLabel;
		private RxBusyIndicator m_findPartyBusyIndicator;
		
		private RxButton m_faqButton;
		private RxButton m_leaderboardButton;
		private RxButton m_achievementsButton;
		private RxButton m_wingsButton;
		
		private RxTextLabel m_matchTitle;
		private RxTextLabel m_matchDesc;
		
		private RxTextLabel m_timeRemainingField;
		
		RxTextLabel m_titleField;

		/// <summary>
		/// Set while a leave-party or cancel question is open. OnPlayButtonClicked returns early
		/// while either is true.
		/// </summary>
		Boolean m_askingLeaveParty = false;
		Boolean m_askingCancelMatchmaking = false;
		
		private RxArenaCurrencyDisplay m_pvpEnergyDisplay;
		
		/// <summary>
		/// Refreshed every Update. upcomingEventData is only re-read when no event is active.
		/// </summary>
		RxSpecialEvent_EventScheduleData eventData;
		RxSpecialEvent_EventScheduleData upcomingEventData;

		// Error label
		const Byte MAX_ERROR_LABEL_LINES = 2;

		/// <summary>
		/// The last price from GetPrice. It stays NO_PRICE until an active, playable event has been
		/// seen.
		/// </summary>
		int price = NO_PRICE; 
		const Int32 NO_PRICE = -1;

		// Dynamic colors used for play window text
		readonly UInt32 TIMER_ACTIVE_MATCH = 0x00CB0B;
		readonly UInt32 TIMER_UPCOMING_MATCH = 0xFFD46D;
		readonly UInt32 TIMER_NO_MATCH = 0xff0000;
	}
}
