/*
 * Drives a HUD pod of party controls: it binds named skin parts to four buttons, a busy indicator
 * and two bitmaps, then shows, hides or enables them from hub, pet-hub, pet-raid, map and
 * party-manager state. Refresh is the one place that recomputes this state. It runs after the
 * children are created and whenever a party, matchmaking, pet-hub or pet-raid event arrives; those
 * events are subscribed only while the pod is on stage. When asked to check the symbol, Refresh
 * may first rebuild the pod from another XFL symbol and stop. Button clicks go to the party
 * manager, the dialog manager or the pet-hub exit.
 */
using engine.core;
using engine.social;
using flash.display;
using flash.events;
using game.core;
using game.managers;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.hud
{
	public class RxFindPartyPod : RxXFLElement
	{
		/// <summary>
		/// The four symbol names differ only in their final segment; UpdateSymbol picks one by
		/// party layout and by whether the target is mobile.
		/// </summary>
		const string PARTY_POD_SYMBOL_NORMAL = "findPartyPod/(game.ui3d.hud.RxFindPartyPod)findPartyPod";
		const string PARTY_POD_SYMBOL_SPLIT = "findPartyPod/(game.ui3d.hud.RxFindPartyPod)findPartyPodSplit";
		const string PARTY_POD_SYMBOL_NORMAL_MOBILE = "findPartyPod/(game.ui3d.hud.RxFindPartyPod)findPartyPodMobile";
		const string PARTY_POD_SYMBOL_SPLIT_MOBILE = "findPartyPod/(game.ui3d.hud.RxFindPartyPod)findPartyPodSplitMobile";

		RxButton					m_townButton;
		RxButton					m_leavePartyButton;
		RxButton					m_cancelFindPartyButton;
		RxButton					m_findPartyButton;
		RxBusyIndicator				m_findPartyBusyIndicator;
		RxBitmap					m_blackInset;
		RxBitmap					m_frame;

		/// <summary>
		/// When false, Refresh never swaps the symbol, even when a caller asks it to check.
		/// </summary>
		bool m_autoUpdateSymbol		= true;

		public RxFindPartyPod(
			string xflFileName	= null,
			string symbolName	= null,
			bool preloadBitmaps = false,
			uint frame			= 0
		) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override void RegisterSkinParts()
		{
			// Each callback stores its element in a field and, for buttons, sets the label and
			// click handler; a field stays null until its part is delivered, which is why Refresh
			// null-checks each one.
			DefineSkinPart("findPartyButton", true, delegate(RxButton element)
			{
				m_findPartyButton = element;
				m_findPartyButton.SetLocaleId("button_label_find_party");
				m_findPartyButton.SetCallback(OnFindPartyButtonClicked);
			});

			DefineSkinPart("cancelFindPartyButton", true, delegate(RxButton element)
			{
				m_cancelFindPartyButton = element;
				m_cancelFindPartyButton.SetLocaleId("LABEL_CANCEL");
				m_cancelFindPartyButton.SetCallback(OnCancelButtonClicked);
			});
			
			DefineSkinPart("townButton", true, delegate(RxButton element)
			{
				m_townButton = element;
				m_townButton.SetLocaleId("chat_button_label_town");
				m_townButton.SetCallback(OnReturnToTownButtonClicked);
			});

			DefineSkinPart("leavePartyButton", true, delegate(RxButton element)
			{
				m_leavePartyButton = element;
				m_leavePartyButton.SetLocaleId("label_party_button_leave_party");
				m_leavePartyButton.SetCallback(OnLeavePartyButtonClicked);
			});

			DefineSkinPart("findPartyBusyIndicator", true, delegate(RxBusyIndicator element)
			{
				m_findPartyBusyIndicator = element;
				// The indicator starts hidden; Refresh later starts it and shows it only while
				// matchmaking.
				m_findPartyBusyIndicator.visible = false;
				m_findPartyBusyIndicator.SetLabelId("label_searching_for_party");
				m_findPartyBusyIndicator.SetAutoHide(false);
			});

			DefineSkinPart("blackInset", true, delegate(RxBitmap element)
			{
				m_blackInset = element;
			});

			DefineSkinPart("frame", true, delegate(RxBitmap element)
			{
				m_frame = element;
			});
		}

		protected override void CleanUpSkinParts()
		{
			// Only the busy indicator is cleaned up here, and only if that part was ever bound.
			if (m_findPartyBusyIndicator != null)
				m_findPartyBusyIndicator.SetLabelId(null);
		}

		protected override void OnChildrenCreated(bool success)
		{
			// Let base class do heavy lifting
			base.OnChildrenCreated(success);

			// Stop here if we did not load successfully
			if (!success)
				return;

			// Update visibility of things
			Refresh(true);
		}

		public virtual void Refresh(bool checkSymbol = false)
		{
			// Stop here if children are not created
			if (!m_childrenCreated)
				return;

			// Check current state of party
			if (checkSymbol && m_autoUpdateSymbol && UpdateSymbol())
				return;

			// Grab state
			bool inHub = RxMain.InHub();
			bool isPetHub = RxMaster.IsInPetHub();
			bool isMatchmaking = RxPartyManager.instance.IsMatchmaking();
			int partySize = RxPartyManager.instance.GetNumPartyMembers();
			string mapName = RxMaster.GetMapName();
			bool isArena = RxProgressionManager.IsArenaMap(mapName);
			bool isPetRaid = RxMaster.IsInPetRaid();
			bool isPVPMap = RxProgressionManager.IsPVPMap(mapName);

			// Example: in the hub, outside the pet hub, not matchmaking and with one member, the
			// find button shows; a second member or a running search hides it.
			if (m_findPartyButton != null)
				m_findPartyButton.visible = inHub && !isPetHub && !isMatchmaking && partySize <= 1;
            
			if( m_cancelFindPartyButton != null)
				m_cancelFindPartyButton.visible = isMatchmaking && !isPetHub;

			if (m_townButton != null)
			{
				// The button shows anywhere outside the normal hub, including the pet hub, but
				// never during a pet raid; in the hub outside the pet hub it is hidden.
				m_townButton.visible = (!inHub || isPetHub) && !isPetRaid;
				
				string newMissionMapName = RxLaunchParameters.GetString("petHubTutorialMission_new");
				string existingMissionMapName = RxLaunchParameters.GetString("petHubTutorialMission_existing");

				bool isNewMissionCompleted = game.mission.RxMissionManager.instance.IsMissionCompleted(newMissionMapName);
				bool isExistingMissionCompleted = game.mission.RxMissionManager.instance.IsMissionCompleted(existingMissionMapName);

				// The tutorial gate applies only when both launch parameters are present.
				bool isSpecials = newMissionMapName != null && existingMissionMapName != null;

				if (isSpecials)
				{
					// Example: in the pet hub with both parameters set, the button stays disabled
					// until either tutorial mission is completed; outside the pet hub it is always
					// enabled.
					m_townButton.enabled = isPetHub ? (isNewMissionCompleted || isExistingMissionCompleted) : true;
				}
				else
				{
					m_townButton.enabled = true;
				}
			}

			if( m_leavePartyButton != null)
				m_leavePartyButton.visible = partySize > 1 && !isArena && !isPetHub && !isPVPMap;

			if (m_blackInset != null)
				m_blackInset.visible = !isPetRaid;

			if (m_frame != null)
				m_frame.visible = !isPetRaid;

			if (m_findPartyBusyIndicator != null)
			{
				// The indicator's running state and its visibility always change together,
				// following matchmaking.
				if (!isMatchmaking)
				{
					m_findPartyBusyIndicator.Stop();
					m_findPartyBusyIndicator.visible = false;
				}
				else
				{
					m_findPartyBusyIndicator.Start();
					m_findPartyBusyIndicator.visible = true;
				}
			}
		}

		private bool UpdateSymbol()
		{
			// Select symbol based on state
			string symbol = null;
			// Example: outside the hub with three members the split symbol is chosen; in the hub
			// or alone the normal one is, each with a mobile variant.
			if (RxMain.InHub() || RxPartyManager.instance.GetNumPartyMembers() <= 1)
				symbol = RxTarget.IsMobile() ? PARTY_POD_SYMBOL_NORMAL_MOBILE : PARTY_POD_SYMBOL_NORMAL;
			else
				symbol = RxTarget.IsMobile() ? PARTY_POD_SYMBOL_SPLIT_MOBILE : PARTY_POD_SYMBOL_SPLIT;

			// Update UI if symbol does not match
			if (symbol != xflSymbolName)
			{
				CreateFromXFL(xflFileName, symbol, false, 0, true);
				// True tells Refresh to skip its visibility updates for this call.
				return true;
			}

			return false;
		}

		private void OnLeavePartyButtonClicked()
		{
			// Looking the dialog up by name means a click while the confirmation is already open
			// creates no second dialog.
			var confirmDialog = Rx3DDialogManager.instance.GetDialogByName("leavePartyConfirm") as RxAlert;
			if (confirmDialog == null)
			{
				confirmDialog = new RxAlert(-1, null, null);
				confirmDialog.name = "leavePartyConfirm";
				confirmDialog.SetTitleId("dialog_leave_party_title");
				confirmDialog.SetMessageId("dialog_leave_party_message");
				confirmDialog.ConfigureButtonVisiblity(true, true, false, true, 1);
				confirmDialog.SetButtonClickCallback(OnLeaveDialogButtonClicked);
				confirmDialog.ShowModal();
			}
		}

		private void OnLeaveDialogButtonClicked(RxAlert dialog, int result)
		{
			// Leave party if explicit OK was given
			if (result == 0)
			{
				RxPartyManager.instance.LeaveParty(true);
				dialog.SetMessageId("dialog_leave_party_leaving");
				dialog.ToggleBusyIndicator(true);
			}
			else
			{
				dialog.Hide();
			}
		}

		private void OnReturnToTownButtonClicked()
		{
			// If we're currently in the Pet-Hub, exit it
			if (RxMaster.IsInPetHub())
			{
				RxMaster.ExitPetHub();
			}
			// Else, trigger confirmation dialog
			else
			{
				Rx3DDialogManager.instance.ToggleTownConfirmationDialog(true, true, "dialog_message_return_to_town");
			}
		}

		private void OnRaidSurrenderButtonClicked()
		{
			// Opens the surrender variant of the town confirmation only during a pet raid;
			// otherwise the click does nothing.
			if (RxMaster.IsInPetRaid())
			{
				Rx3DDialogManager.instance.ToggleTownConfirmationDialog(true, true, "dialog_message_return_to_town_surrender");
			}
		}

		private void OnFindPartyButtonClicked()
		{

			// Begin matchmaking
			RxPartyManager.instance.BeginMatchmaking();
		}

		private void OnCancelButtonClicked()
		{
			// Cancel matchmaking
			RxPartyManager.instance.CancelMatchmaking();
		}

		/// <summary>
		/// Membership changes call Refresh(true) because party size feeds the symbol choice; the
		/// matchmaking, pet-hub and pet-raid handlers below pass false and only update visibility.
		/// </summary>
		private void OnPartyUpdated(RxPartyManagerEvent @event)
		{
			// Skip joins that carry no party index
			if(@event.type == "playerJoin" && @event.partyIndex == -1)
				return;
			
			// Update visbility of things now
			Refresh(true);
		}

		protected virtual void OnMatchmakingStatusChanged(RxPartyManagerEvent @event)
		{
			// Update visbility of things now
			Refresh(false);
		}

		protected virtual void OnEnterOrExitPetHub(Event @event)
		{
			// Update visbility of things now
			Refresh(false);
		}

		protected virtual void OnEnterOrExitPetRaid(Event @event)
		{
			// Update visbility of things now
			Refresh(false);
		}

		/// <summary>
		/// Party manager listeners pass false as the last, weak-reference argument, while game
		/// event dispatcher listeners pass true; each type and handler pair added here is removed
		/// in OnRemovedFromStage.
		/// </summary>
		protected override void OnAddedToStage()
		{
			// Listen for party status changes
			RxPartyManager.instance.addEventListener("playerJoin", OnPartyUpdated, false, 0, false);
			RxPartyManager.instance.addEventListener("partyMemberLeft", OnPartyUpdated, false, 0, false);
			RxPartyManager.instance.addEventListener("localPlayerLeft", OnPartyUpdated, false, 0, false);
			RxPartyManager.instance.addEventListener("matchmakeStart", OnMatchmakingStatusChanged, false, 0, false);
			RxPartyManager.instance.addEventListener("matchmakeEnd", OnMatchmakingStatusChanged, false, 0, false);

			// Track Pet-Hub start/end
			RxGameEventDispatcher.instance.addEventListener("enterPetHub", OnEnterOrExitPetHub, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("exitPetHub", OnEnterOrExitPetHub, false, 0, true);

			// Track Pet-Raid start/end
			RxGameEventDispatcher.instance.addEventListener("enterPetRaid", OnEnterOrExitPetRaid, false, 0, true);
			RxGameEventDispatcher.instance.addEventListener("exitPetRaid", OnEnterOrExitPetRaid, false, 0, true);
		}

		/// <summary>
		/// Mirrors OnAddedToStage, so the handlers registered there stop receiving events once the
		/// pod leaves the stage.
		/// </summary>
		protected override void OnRemovedFromStage()
		{
			// Stop listening for party status changes
			RxPartyManager.instance.removeEventListener("playerJoin", OnPartyUpdated);
			RxPartyManager.instance.removeEventListener("partyMemberLeft", OnPartyUpdated);
			RxPartyManager.instance.removeEventListener("localPlayerLeft", OnPartyUpdated);
			RxPartyManager.instance.removeEventListener("matchmakeStart", OnMatchmakingStatusChanged);
			RxPartyManager.instance.removeEventListener("matchmakeEnd", OnMatchmakingStatusChanged);

			// Stop listening for event dispatching
			RxGameEventDispatcher.instance.removeEventListener("enterPetHub", OnEnterOrExitPetHub);
			RxGameEventDispatcher.instance.removeEventListener("exitPetHub", OnEnterOrExitPetHub);

			// Stop listening for event dispatching
			RxGameEventDispatcher.instance.removeEventListener("enterPetRaid", OnEnterOrExitPetRaid);
			RxGameEventDispatcher.instance.removeEventListener("exitPetRaid", OnEnterOrExitPetRaid);
		}
	}	
}
