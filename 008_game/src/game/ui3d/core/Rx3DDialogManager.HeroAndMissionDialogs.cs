/*
 * Shows, closes and forwards server messages to the game's modal and panel dialogs: level
 * complete, revive and retreat, party vote, class promotion, skills, inventory, lockbox, arena
 * chest and mission dialogs. Most methods look up a dialog by name in m_dialogs or through
 * GetDialogByName, create it and set that same name when the lookup fails, then show it. Revive
 * flow: the revive dialog's buttons lead to a paid revive or a retreat confirmation, and accepting
 * the retreat requests the hub map, which may start a party vote that
 * m_voteInitiatedFromReviveDialog tracks until ShowPartyVoteResult sees it fail. Mission flow:
 * ShowMissionUIForSlot either plays a conversation or calls ShowMissionDialog, which picks a
 * vendor unlock, reward or info dialog, and their removal handlers call HandleMissionDialogClose
 * only when the dialog was confirmed.
 */
using System;
using System.Diagnostics;
using game.actor;
using game.asset;
using game.messages;
using game.messages.party;
using game.messages.simulation;
using game.messages.store;
using game.messages.telemetry;
using game.mission;
using game.network;
using game.store;
using game.ui3d.classpromotion;
using game.ui3d.controls;
using game.ui3d.dialogs;
using game.ui3d.hud;
using game.ui3d.inventory;
using game.ui3d.panels;
using game.ui3d.skills;
using game.ui3d.store;
using game.ui3d.wings;
using game.ui.controls;
using game.ui.core;
using game.ui.tutorial;
using engine.core;
using flash.events;
using engine.loader;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using StringBuilder = System.Text.StringBuilder;

namespace game.ui3d.core
{
	public partial class Rx3DDialogManager : EventDispatcher
	{
		/// <summary>
		/// Only builds a dialog when none is found under "levelcompletedialog"; an existing one is
		/// left untouched, but the buff panel is closed in every case outside the hub.
		/// </summary>
		public virtual void ShowLevelCompleteDialog(string mapId, string failedQuestId)
		{
			// if we're in the hub, there's no level complete dialog
			if (RxMain.InHub())
			{
				RxLog.Info("Rx3DDialogManager.ShowLevelCompleteDialog in hub", Object_fn.Object(new string[] { "mapId", "failedQuestId" }, new object[] { mapId, failedQuestId }));
				return;
			}

			RxLevelCompleteDialog dialog = (RxLevelCompleteDialog)m_dialogs["levelcompletedialog"];
			if (dialog == null)
			{
				dialog = new RxLevelCompleteDialog();
				dialog.name = "levelcompletedialog";
				// A non-null failedQuestId selects the failure screen, and any open revive dialog
				// is hidden first so it is not left up behind it.
				if (failedQuestId != null)
				{
					RxReviveDialog reviveDialog = (RxReviveDialog)m_dialogs["revive"];
					if (reviveDialog != null)
					{
						reviveDialog.Hide(true);
						reviveDialog = null;
					}

					dialog.SetFailureData(mapId, failedQuestId);
				}
				else
				{
					dialog.SetCompleteData(mapId);
				}
				dialog.Show(true, 1, false);
				
				// The last argument makes this a weak-reference listener under the Flash event
				// API; the handler only logs whether the dialog can still be looked up.
				dialog.addEventListener("removedFromStage", new Action<Event>(this.OnLevelCompleteDialogClosed), false, 0, true);
			}

			CloseBuffPanel();
		}
		
		protected virtual void OnLevelCompleteDialogClosed(Event @event)
		{
			RxLog.Debug("Rx3DDialogManager.OnLevelCompleteDialogClosed", Object_fn.Object(new string[] { "dialogExists" }, new object[] { null != m_dialogs["levelcompletedialog"] }));
		}

		public virtual void OnHeroAdditionalSkillLevelUp(RxHeroLocal hero)
		{
			ShowAdditionalSkillLevelUpDialog();
		}

		public virtual void ShowAdditionalSkillLevelUpDialog()
		{
			// Built fresh on every call with no lookup by name, unlike most dialogs here.
			RxAdditionalSkillLevelUpDialog dialog = new RxAdditionalSkillLevelUpDialog();
			// equally important as level-up dialog, push it to the front.
			dialog.Show(true, 1, false);
		}

		public virtual void OnPlayerContinueData(RxSimulation_PlayerContinueDataMessage msg)
		{
			// Continue data is forwarded only while a level complete dialog exists; otherwise the
			// message is dropped.
			RxLevelCompleteDialog dialog = (RxLevelCompleteDialog)m_dialogs["levelcompletedialog"];
			if (dialog != null)
			{
				dialog.OnPlayerContinueData(msg);
			}
		}

		public virtual void OnPaidContinueFailed()
		{
			// Same lookup as OnPlayerContinueData; a failure with no dialog open is ignored.
			RxLevelCompleteDialog dialog = (RxLevelCompleteDialog)m_dialogs["levelcompletedialog"];
			if (dialog != null)
			{
				dialog.OnPaidContinueFailed();
			}
		}

		public virtual void ShowGuildLeaderboardDialog(string leaderboardId)
		{
			// A new leaderboard dialog is constructed on every call.
			game.ui3d.guilds.RxGuildLeaderboardDialog dialog = new game.ui3d.guilds.RxGuildLeaderboardDialog(true, leaderboardId);
			dialog.Show(true, 1, false);
		}

		public virtual void ShowReviveDialog()
		{
			RxLog.Info("dialog manager show revive dialog");

			// if there were multiple targets we'd need to do this for each one
			RxReviveDialog dialog = (RxReviveDialog)m_dialogs["revive"];
			// The revive dialog is shown only when none exists and the level complete dialog is
			// not showing its fail screen; the buff panel is closed either way.
			RxLevelCompleteDialog dialogComplete = (RxLevelCompleteDialog)m_dialogs["levelcompletedialog"];
			if (dialog == null) {
				if (dialogComplete != null && dialogComplete.IsFailScreen()) {
					// do not show revive dialog when player is dead/level complete dialog is showing
				} else {
					dialog = new RxReviveDialog();
					dialog.name = "revive";
					// Each new revive dialog starts with no vote pending, so a flag left from an
					// earlier retreat cannot make ShowPartyVoteResult re-enable the new dialog's
					// buttons.
					m_voteInitiatedFromReviveDialog = false;
					dialog.SetButtonClickCallback(OnReviveDialogButtonClicked);
					dialog.Show(true, 1, false);
				}
			}
			CloseBuffPanel();
		}

		public virtual void CloseReviveDialog()
		{
			RxLog.Info("dialog manager close revive dialog");
			// Hides both the revive dialog and any open retreat confirmation alert.
			RxReviveDialog dialog = (RxReviveDialog)m_dialogs["revive"];
			if (dialog != null) {
				dialog.Hide(true);
			}
			RxAlert alert = (RxAlert)m_dialogs["reviveConfirmation"];
			if (alert != null)
				alert.Hide(false);
		}


		public virtual void ShowPartyVoteDialog(RxParty_ServerVoteRequest voteRequest)
		{
			// Only one vote dialog is kept: an existing one is hidden and replaced by a new dialog
			// for this request.
			if (m_partyVoteDialog != null) {
				m_partyVoteDialog.Hide(false);
				m_partyVoteDialog = null;
			}

			m_partyVoteDialog = new RxPartyVoteDialog("party_vote_dialog", null);
			// The removal listener is attached before Show so OnPartyVoteDialogClosed can clear
			// m_partyVoteDialog and report the vote UI closed.
			m_partyVoteDialog.addEventListener("removedFromStage", new Action<Event>(this.OnPartyVoteDialogClosed), false, 0, true);
			m_partyVoteDialog.SetVoteRequest(voteRequest);
			m_partyVoteDialog.Show(false, 9, false);
			RxUI.OnPartyVoteDialogToggled(true, voteRequest);
		}

		protected virtual void OnPartyVoteDialogClosed(Event @event)
		{
			// Acts only when the removed dialog is the current one, so a replaced dialog's removal
			// cannot clear the field or report the vote UI closed while its successor is up.
			if (m_partyVoteDialog == @event.target) {
				m_partyVoteDialog.removeEventListener("removedFromStage", new Action<Event>(this.OnPartyVoteDialogClosed), false);
				m_partyVoteDialog = null;
				RxUI.OnPartyVoteDialogToggled(false, null);
			}
		}

		public virtual void ShowPartyVoteResult(string voteId, RxParty_ServerVoteResult result)
		{
			if (m_partyVoteDialog != null)
				m_partyVoteDialog.ShowResult(result);

			// if revive dialog is up, re-enable the buttons
			RxReviveDialog reviveDialog = (RxReviveDialog)m_dialogs["revive"];
			// A null result or allAccepted of 0 means the vote did not pass; the revive buttons
			// are re-enabled only if the vote came from the revive dialog's retreat, and the flag
			// is cleared so this happens once.
			if (result == null || result.allAccepted == 0)
			{
				if (reviveDialog != null && m_voteInitiatedFromReviveDialog)
				{
					reviveDialog.SetButtonsEnabled(true);
					m_voteInitiatedFromReviveDialog = false;
				}
			}
		}

		private void ShowClassPromotion()
		{
			// Reuses the registered promotion panel if found; it is shown modal until the
			// select-class mission is complete, and as a normal panel afterwards.
			RxClassPromotionPanel promoDialog = (RxClassPromotionPanel)m_dialogs["classPromo"];
			if (promoDialog == null)
			{
				promoDialog = new RxClassPromotionPanel();
				promoDialog.name = "classPromo";
			}

			if (RxClassSelectionPanel.IsSelectClassMissionComplete() == false)
			{
				promoDialog.ShowModal(true, false);
			}
			else
				promoDialog.Show(true, 6);
		}

		private void ShowClassPromotionCalculation()
		{
			// Always shown modal, reusing the registered panel when present.
			RxPromotionCalculationPanel dialog = (RxPromotionCalculationPanel)m_dialogs["classPromoCalc"];
			if (dialog == null)
			{
				dialog = new RxPromotionCalculationPanel();
				dialog.name = "classPromoCalc";
			}
			
			dialog.ShowModal(true, true);
		}

		private void ShowClassPromotionSuccessResult()
		{
			RxPromotionSuccessPanel dialog = (RxPromotionSuccessPanel)m_dialogs["classPromoSuccess"];
			if (dialog == null)
			{
				dialog = new RxPromotionSuccessPanel();
				dialog.name = "classPromoSuccess";
			}
			
			dialog.ShowModal(true, true);
		}

		private void ShowClassPromotionFailureResult()
		{
			// Same reuse pattern as the success panel, but shown with a different second ShowModal
			// flag.
			RxPromotionFailurePanel dialog = (RxPromotionFailurePanel)m_dialogs["classPromoFailure"];
			if (dialog == null)
			{
				dialog = new RxPromotionFailurePanel();
				dialog.name = "classPromoFailure";
			}

			dialog.ShowModal(true, false);
		}

		public virtual void OnReviveDateMessage()
		{
			// Forwarded only when a revive dialog is open.
			RxReviveDialog dialog = (RxReviveDialog)m_dialogs["revive"];
			//player may be wounded and have a paid revive option in the game
			if (dialog != null)
			{
				dialog.OnReviveDateMessage();
			}
		}

		public virtual void OnPaidReviveFailed()
		{
			// Failure and success replies are forwarded only while the revive dialog exists.
			RxReviveDialog dialog = (RxReviveDialog)m_dialogs["revive"];
			if (dialog != null)
			{
				dialog.OnPaidReviveFailed();
			}
		}

		public virtual void OnPaidReviveSucceeded()
		{
			RxReviveDialog dialog = (RxReviveDialog)m_dialogs["revive"];
			if (dialog != null)
			{
				dialog.OnPaidReviveSucceeded();
			}
		}
		
		private void OnReviveDialogButtonClicked(int buttonIndex)
		{
			RxReviveDialog dialog = (RxReviveDialog)m_dialogs["revive"];
			RxAlert confirmationDialog = (RxAlert)m_dialogs["reviveConfirmation"];
			
			// Button 0 buys a revive and button 1 opens the retreat confirmation; both need the
			// revive dialog and no confirmation alert already open, so a second click while the
			// alert is up does nothing.
			switch (buttonIndex)
			{
				case 0:
				{
					if (dialog != null && confirmationDialog == null)
					{
						RxHeroLocal player = RxHeroLocal.FindPlayer();
						if (player != null)
						{
							// Currency 1 routes through the platinum dialog, whose close callback
							// re-enables the buttons through case 3 of the retreat handler; the
							// buttons stay disabled while it is open.
							int purchaseCurrency = (int)player.GetPaidReviveCurrency();
								
							if (purchaseCurrency == 1)
							{
								RxPurchaseManager3D.ShowPlatinumReviveDialog(player.GetPaidRevivePrice(), OnPlatinumReviveDialogClosed);
								dialog.SetButtonsEnabled(false);
							}
							else
							{
								RxTelemetry_UIInfo telemetryData = RxUITelemetry.CreateUITelemetryDataObject2("reviveDialog");
								// When the store reports the purchase pending (true), the buttons
								// are disabled; false leaves them enabled so the player can try
								// again.
								bool purchasePending = RxStore.instance.RequestRevivePurchase(telemetryData);
								dialog.SetButtonsEnabled(!purchasePending);
							}
						}
					}
					break;
				}

				case 1:
				{
					if (dialog != null && confirmationDialog == null)
					{
						// Registered as "reviveConfirmation" so later clicks and CloseReviveDialog
						// can find it; its accept path is case 0 of
						// OnRetreatConfirmationDialogButtonClicked.
						confirmationDialog = new RxAlert(-1);
						confirmationDialog.name = "reviveConfirmation";
						confirmationDialog.SetTitleId("dialog_retreat_title", null);
						confirmationDialog.SetMessageId("dialog_retreat_message", null, false);
						confirmationDialog.SetAcceptButtonLabel("dialog_retreat_button_label_return_to_town");
						confirmationDialog.SetDeclineButtonLabel("LABEL_CANCEL");
						confirmationDialog.SetButtonClickCallback(OnRetreatConfirmationDialogButtonClicked);
						confirmationDialog.Show(false, -1);
						dialog.SetButtonsEnabled(false);
					}
					break;
				}

				default:
				{
					// Any index other than 0 or 1 is only logged.
					RxLog.Error("Unhandled resurrect dialog case", Object_fn.Object(new string[] { "buttonIndex" }, new object[] { buttonIndex }));
					break;
				}
			}
		}

		private void OnPlatinumReviveDialogClosed()
		{
			// Reuses the retreat handler's case 3, which re-enables the revive buttons and hides
			// any confirmation alert; the handler never reads its dialog argument, so null is
			// passed.
			OnRetreatConfirmationDialogButtonClicked(null, 3);
		}

		private void OnRetreatConfirmationDialogButtonClicked(RxDialog dialog, int buttonIndex)
		{
			RxReviveDialog reviveDialog = (RxReviveDialog)m_dialogs["revive"];
			RxAlert confirmationDialog = (RxAlert)m_dialogs["reviveConfirmation"];
			
			switch (buttonIndex)
			{
				// Buttons are re-enabled first, then disabled again only when the map change
				// returns 1 or 2; any other result leaves them usable.
				case 0:
				{
					if (reviveDialog != null)
					{
						reviveDialog.SetButtonsEnabled(true);
						
						// Result 2 means a party vote was started instead of an immediate change,
						// so the flag lets ShowPartyVoteResult re-enable the buttons if the vote
						// fails.
						int changeMapResult = RxSimulation.RequestMapChange("b01mhub");
						switch (changeMapResult)
						{
							case 1:
							{
								reviveDialog.SetButtonsEnabled(false);
								break;
							}
								
							case 2:
							{
								reviveDialog.SetButtonsEnabled(false);
								// UI for party vote should respond to the party vote dispatched events
								m_voteInitiatedFromReviveDialog = true;
								break;
							}
						}
					}
					break;
				}
					
				case 1:
				{
					// Decline just restores the revive buttons disabled when the alert opened.
					if (reviveDialog != null)
					{
						reviveDialog.SetButtonsEnabled(true);
					}
					break;
				}

				case 3:
				{
					// Case 3 also hides the alert, because the platinum path calls it without the
					// alert's own button handling.
					if (reviveDialog != null) {
						reviveDialog.SetButtonsEnabled(true);
					}
					if (confirmationDialog != null) {
						confirmationDialog.Hide(true);
					}
					break;
				}
			}
		}

		private void ShowClassSelector()
		{
			RxClassSelectionPanel tavernDialog = (RxClassSelectionPanel)m_dialogs["tavern"];
			if (tavernDialog == null)
			{
				tavernDialog = new RxClassSelectionPanel();
				tavernDialog.name = "tavern";
			}

			// The double negation equals IsSelectClassMissionComplete() being false: modal until
			// that mission is complete, a normal panel afterwards.
			if (!RxClassSelectionPanel.IsSelectClassMissionComplete() == true)
			{
				tavernDialog.ShowModal(true, false);
			}
			else
				tavernDialog.Show(true, 6);
		}

		public virtual RxLocalCacheDialog ShowLocalCacheDialog()
		{
			RxLocalCacheDialog dialog = null;
			
			// Returns null when RxFileCache reports no dialog is needed; otherwise the registered
			// dialog is reused or created and shown modal, and the cache closes it through
			// OnFlashCacheDialogClosed.
			if (RxFileCache.instance.ShowDialog(OnFlashCacheDialogClosed))
			{
				dialog = GetDialogByName("localCache") as RxLocalCacheDialog;
				if (dialog == null)
				{
					dialog = new RxLocalCacheDialog("local_cache_dialog");
					dialog.name = "localCache";
				}
				
				dialog.ShowModal();
			}
			else
			{
				RxLog.Debug("Player already has local cache enabled");
			}
			
			return dialog;
		}

		private void OnFlashCacheDialogClosed()
		{
			RxLocalCacheDialog dialog = GetDialogByName("localCache") as RxLocalCacheDialog;
			if (dialog != null)
			{
				dialog.Hide();
			}
		}

		private void ShowSkillsPanel()
		{
			RxSkillsDialog skillsDialog = (RxSkillsDialog)m_dialogs["skills"];
			if (skillsDialog == null)
			{
				// A non-empty launch parameter overrides the skills layout file; a missing or
				// empty value falls back to "skillspanel".
				string xflFileName = RxLaunchParameters.GetString(RxLaunchParameters.K_SKILL_DIALOG_XFL);
				if (xflFileName != null && xflFileName.Length > 0)
				{
					skillsDialog = new RxSkillsDialog(xflFileName);
				}
				else
				{
					skillsDialog = new RxSkillsDialog("skillspanel");
				}
				skillsDialog.name = "skills";
			}

			skillsDialog.Show();
		}

		public virtual void ToggleSkillsPanel(string spawnerName = "hud_skills")
		{
			// When the skills panel is visible, all game panels are hidden, not only the skills
			// one.
			bool dialogIsOpen = IsDialogVisible("skills");
			if (dialogIsOpen)
			{
				HideGamePanels();
			}
			else
			{
				ShowGamePanel("skills", vendorSpawnerName: spawnerName);
			}
		}

		public virtual void ShowSkillsDetailPanel(string contextString = null)
		{
			RxSkillsDetailDialog dialog = GetDialogByName("skillsDetail") as RxSkillsDetailDialog;
			if (dialog == null)
			{
				dialog = new RxSkillsDetailDialog("skillspanel_rune", symbolName:"skillsDetail");
				dialog.name = "skillsDetail";
			}

			// A null contextString leaves whatever context a reused dialog already had.
			if (contextString != null)
			{
				object context = JSON.parse(contextString);
				dialog.SetContext(context);
			}

			dialog.Show();
		}

		public virtual void HideSkillsDetailPanel()
		{
			RxSkillsDetailDialog dialog = GetDialogByName("skillsDetail") as RxSkillsDetailDialog;
			if (dialog != null)
			{
				dialog.Hide();
			}
		}

		public virtual void ShowArenaChestDialog(string missionId, bool isPreview)
		{
			// A reused dialog is given the new mission and preview mode before being shown.
			RxArenaChestDialog dialog = (RxArenaChestDialog)m_dialogs["arenaChestDialog"];
			if (dialog == null)
			{
				dialog = new RxArenaChestDialog("arena_chest_open");
				dialog.name = "arenaChestDialog";
			}

			dialog.SetRewardData(missionId);
			dialog.SetIsPreviewMode(isPreview);

			dialog.ShowModal();
		}

		public virtual void ShowLockboxDialog(RxItemRecord item, bool isPreviewMode, RxStore_OfferInfo offer, RxTelemetry_UIInfo telemetryData)
		{
			// The lockbox takes its data only through its constructor, so an existing one is
			// hidden and a new one always built.
			RxLockboxDialog dialog = (RxLockboxDialog)m_dialogs["lockbox"];
			if (dialog != null)
			{
				// need to hide the existing dialog so that we can re-create it with updated data
				dialog.Hide();
				dialog = null;
			}

			dialog = new RxLockboxDialog(item, isPreviewMode, offer, telemetryData);
			dialog.name = "lockbox";

			dialog.ShowModal();
		}

		private void ShowInventoryPanel(string view, string context = null, RxItemRecord itemRecord = null)
		{
			// Visibility is checked for this view only, so asking for the open view closes all
			// panels while a different view switches the existing panel.
			if (IsDialogVisible("inventory", view)) // if same panel is already open, close it instead
			{
				HideGamePanels();
				return;
			}

			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero == null)
			{
				return;
			}
			RxInventoryPanel dialog = (RxInventoryPanel)m_dialogs["inventory"];
			if (dialog == null)
			{
				dialog = new RxInventoryPanel();
				dialog.name = "inventory";
			}

			dialog.SetView(view, hero, context, itemRecord);
			// Show runs only when the panel is off stage; an open panel just changes view through
			// SetView.
			if (dialog.stage == null)
			{
				dialog.Show();
			}
		}

		public virtual void ToggleInventory(string view, bool isKeyPress = false, string spawnerName = "hud_items")
		{
			// Only the same view counts as open; a different view goes to ShowGamePanel even while
			// the inventory is up.
			bool dialogIsOpen = IsDialogVisible("inventory", view);
			if (dialogIsOpen)
			{
				HideGamePanels();
			}
			else
			{
				ShowGamePanel("inventory", view, vendorSpawnerName: spawnerName);
			}
		}

		public virtual RxActor3DViewport GetInventoryActor3DViewport()
		{
			// Returns the viewport only if the panel, its actor viewer and a visible viewport all
			// exist; otherwise null.
			RxInventoryPanel dialog = GetDialogByName("inventory") as RxInventoryPanel;
			if (dialog != null)
			{
				RxActorViewer actorViewer = dialog.GetActorViewer();
				if (actorViewer != null)
				{
					RxActor3DViewport actorViewport = actorViewer.GetActorViewport();
					if (actorViewport != null && actorViewport.IsVisible()) {
						return actorViewport;
					}
				}
			}
			
			return null;
		}

		public virtual RxActor3DViewport GetWingsActor3DViewport()
		{
			// Same chain as the inventory lookup, for the "battlewings" panel.
			RxWingsPanel dialog = GetDialogByName("battlewings") as RxWingsPanel;
			if (dialog != null)
			{
				RxActorViewer actorViewer = dialog.GetActorViewer();
				if (actorViewer != null)
				{
					RxActor3DViewport actorViewport = actorViewer.GetActorViewport();
					if (actorViewport != null && actorViewport.IsVisible()) {
						return actorViewport;
					}
				}
			}
			
			return null;
		}

		public virtual void ShowMissionUIForSlot(int slotIndex)
		{
			string missionId = RxMissionManager.instance.GetSlotMissionId(slotIndex);
			int missionState = (int)RxMissionManager.instance.GetSlotState(slotIndex);

			if (RxMaster.IsInPetHub())
			{
				// In the pet hub an in-progress mission shows nothing at all.
				if (RxMissionManager.MISSION_STATE_IN_PROGRESS == missionState) // no info pop up for the pet hub
				{
					return;
				}
			}

			// there are certain dialogs that should trigger the fullscreen effect on their associated weapon button.
			// but we don't want to trigger repeatedly for the same weapon, which will occur if the dialog is repeated
			// due to a map reset for example.
			if (RxMissionManager.instance.IsMissionSlotPendingCompleteOrFailed(slotIndex))
			{
				// The mission id is recorded before any dialog is chosen, so a later early return
				// in ShowMissionDialog still counts as shown and the dialog is not retried.
				if (m_shownMissionDialogs.hasOwnProperty(missionId))
				{
					// no more showing mission complete/fail dialogs after the first time.
					return;
				}
				else
				{
					m_shownMissionDialogs[missionId] = true;
				}
			}

			string dialogSequence = null;
			
			// No sequence is looked up while a conversation is already playing, which sends the
			// slot to ShowMissionDialog instead.
			if (!IsPlayingCoversationSequence())
			{
				dialogSequence = RxMissionManager.GetDialogSequenceForMissionAndState(missionId, missionState, RxMaster.IsInHub());
			}
			
			// A non-empty sequence plays as a conversation for this slot; null or empty falls back
			// to the mission dialog.
			if (dialogSequence != null && dialogSequence.Length > 0)
			{
				PlayConversation(dialogSequence, null, slotIndex);
			}
			else
			{
				ShowMissionDialog((uint)slotIndex);
			}
		}

		protected virtual void ShowMissionDialog(uint missionIndex)
		{
			// Only show one mission info dialog at a time.
			if (!CanShowMissionInfoDialog())
				return;
			
			string missionId = RxMissionManager.instance.GetSlotMissionId((int)missionIndex);
			if (missionId == null)
				return;

			// Hub-only checks run first: a hidden summary or an unlocked vendor with a background
			// symbol ends the method before the type dispatch.
			if (RxMaster.IsInHub())
			{
				// A mapped value of 1 hides the summary, and HandleMissionDialogClose is called
				// directly with sharing off, as if the dialog had been confirmed; any other value,
				// such as 0, continues.
				bool hideSummaryDialog = RxGlobalAssets.s_missionCSV.GetMappedInt("hideMissionSummaryDialog", missionId) == 1;
				if (hideSummaryDialog)
				{
					HandleMissionDialogClose((int)missionIndex, false);
					return;
				}

				string unlockedVendorId = RxMissionManager.instance.GetIdOfUnlockedVendorForSlotIndex((int)missionIndex);
				if (unlockedVendorId != null)
				{
					string unlockedVendorSymbol = RxGlobalAssets.s_vendorsCSV.GetMappedString("backgroundSymbol", unlockedVendorId);
					if (unlockedVendorSymbol != null)
					{
						ShowVendorUnlockPanel(unlockedVendorId, missionIndex);
						return;
					}
				}
			}

			if (RxMissionManager.instance.IsDungeonType(missionId))
			{
				ShowDungeonRewardDialog(missionId);
			}
			else if (RxMissionManager.instance.IsArenaType(missionId))
			{
				ShowArenaRewardDialog(missionId);
			}
			else if (RxMissionManager.instance.IsAchievementType(missionId) || RxMissionManager.instance.IsReferFriendType(missionId))
			{
				// do nothing
			}
			else if (RxMissionManager.instance.IsPvPType(missionId))
			{
				ShowPvPRewardDialog(missionId);
			}
			else
			{
				ShowMissionInfoDialog(missionIndex);
			}
		}

		protected virtual RxMissionInfoDialog ShowMissionInfoDialog(uint missionIndex)
		{
			string missionId = RxMissionManager.instance.GetSlotMissionId((int)missionIndex);
			// Both null and empty ids are rejected and logged, returning null with no dialog
			// shown.
			if (missionId == null || missionId == string.Empty)
			{
				dynamic log = Object_fn.Object();
				// In this branch a non-null id can only be the empty string.
				log.missionId = missionId != null ? "empty" : "null";
				log.missionIndex = missionIndex;
				RxLog.Error("show mission info dialog with invalid mission id", log);
				return null;
			}

			RxMissionInfoDialog dialog = new RxMissionInfoDialog("missioninfopanel");
			dialog.name = "missionInfoDialog";
			dialog.SetMissionIndex((int)missionIndex);
			// The removal listener is what drives HandleMissionDialogClose; see
			// OnMissionInfoDialogClosed.
			dialog.addEventListener("removedFromStage", new Action<Event>(this.OnMissionInfoDialogClosed), false, 0, true);
			dialog.ShowModal(true);
			return dialog;
		}

		// Need this handler in case the dialog was closed via the Back button instead of through the Continue button.
		protected virtual void OnMissionInfoDialogClosed(Event @event)
		{
			// HandleMissionDialogClose runs only when the dialog reports WasConfirmed, passing its
			// slot index and share toggle.
			RxMissionInfoDialog dialog = @event.target as RxMissionInfoDialog;
			if (dialog != null && dialog.WasConfirmed())
			{
				HandleMissionDialogClose((int)dialog.GetMissionIndex(), dialog.IsShareButtonToggled());
			}
		}

		public virtual void ShowVendorUnlockPanel(string vendorId, uint missionIndex)
		{
			// If another mission dialog blocks this one, nothing is shown and no close handling
			// runs for the slot.
			if (CanShowMissionInfoDialog())
			{
				RxVendorUnlockDialog dialog = new RxVendorUnlockDialog("vendor_unlock");
				dialog.SetVendorId(vendorId, (int)missionIndex);
				dialog.name = "vendorUnlockDialog";
				dialog.addEventListener("removedFromStage", new Action<Event>(this.OnVendorUnlockDialogClosed), false, 0, true);
				dialog.ShowModal(true);
			}
		}

		// Need this handler in case the dialog was closed via the Back button instead of through the Ok button.
		protected virtual void OnVendorUnlockDialogClosed(Event @event)
		{
			// Same confirmed-only rule as the mission info dialog; the index comes back from the
			// vendor dialog itself.
			RxVendorUnlockDialog dialog = @event.target as RxVendorUnlockDialog;
			if (dialog != null && dialog.WasConfirmed())
			{
				HandleMissionDialogClose(dialog.GetMissionIndex(), dialog.IsShareButtonToggled());
			}
		}
	}
}
