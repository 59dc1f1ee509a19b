/*
 * Drives the party dialog that lets members vote on a map change proposed by one of them. A vote
 * request from the party manager sets the dialog's mode. Mode 0 means this player still has to
 * vote, 1 means waiting, 2 means declined and 3 means accepted. SetMode rebuilds all the texts and
 * button states for that mode. While the request has an end time, the per-frame Update shows the
 * time remaining and starts a pulsing tween near the end of voting. The accept and decline buttons
 * send the response to the party manager and move the dialog to its next mode. Hiding or leaving
 * the stage clears the state, the update queue entry and the pulse.
 */
using _root;
using engine.core;
using engine.localization;
using engine.network;
using engine.social;
using engine.tween;
using engine.tween.easing;
using game.managers;
using game.messages.party;
using game.quest;
using game.ui.core;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using game.localization;

namespace game.ui3d.hud
{
	public class RxPartyVoteDialog : RxDialog
	{
		/// <summary>
		/// Compared with the end time minus RxDate.Now() in Update. Below this, the pulse starts.
		/// </summary>
		private const int TIME_REMAINING_PULSE_THRESHOLD = 10000;

		public const int MODE_VOTING = 0;

		public const int MODE_WAITING = 1;

		public const int MODE_DECLINED = 2;

		public const int MODE_ACCEPTED = 3;

		protected int m_mode = -1;

		protected bool m_isVoteInitiator;

		protected RxParty_ServerVoteRequest m_voteRequest;

		protected Tween m_pulseAnimation;

		protected RxTextLabel m_titleField;

		protected RxTextLabel m_mapNameField;

		protected RxTextLabel m_difficultyField;

		protected RxTextLabel m_statusField;

		protected RxTextLabel m_travelingField;

		protected RxTextLabel m_timeRemainingField;

		protected RxBusyIndicator m_busyIndicator;

		protected RxUI3DElement m_buttonContainer;

		protected RxButton m_acceptButton;

		protected RxButton m_declineButton;

		protected RxUIElementContainer m_content;

		public RxPartyVoteDialog(string xflFile = "party_vote_dialog", string xflSymbol = null)
			: base(xflFile, xflSymbol, false, 0u)
		{
			// Turns off the back key for this dialog.
			SetBackKeyEnabled(false);
		}

		/// <summary>
		/// Binds known skin parts by name and configures each one. Names not listed here are
		/// neither stored nor passed to the base class.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				return;
			}
			if (name == "mapNameField")
			{
				m_mapNameField = element as RxTextLabel;
				return;
			}
			if (name == "difficultyField")
			{
				m_difficultyField = element as RxTextLabel;
				return;
			}
			if (name == "statusField")
			{
				m_statusField = element as RxTextLabel;
				// The status text is HTML and limited to three lines.
				m_statusField.useHTMLText = true;
				m_statusField.SetMaxLines(3, true);
				return;
			}
			if (name == "travelingField")
			{
				m_travelingField = element as RxTextLabel;
				return;
			}
			if (name == "timeRemainingField")
			{
				m_timeRemainingField = element as RxTextLabel;
				return;
			}
			if (name == "acceptButton")
			{
				m_acceptButton = element as RxButton;
				m_acceptButton.SetAutoLayoutLabel(autoLayout: false);
				m_acceptButton.SetCallback((System.Action)OnAcceptButtonClicked);
				m_acceptButton.SetLocaleId("label_accept");
				return;
			}
			if (name == "declineButton")
			{
				m_declineButton = element as RxButton;
				m_declineButton.SetCallback((System.Action)OnDeclineButtonClicked);
				m_declineButton.SetLocaleId("LABEL_NO");
				m_declineButton.SetAutoLayoutLabel(autoLayout: false);
				return;
			}
			if (name == "buttonContainer")
			{
				m_buttonContainer = element;
				return;
			}
			if (name == "busyIndicator")
			{
				m_busyIndicator = element as RxBusyIndicator;
				// The spinner icon is sized to the indicator's own width and height.
				m_busyIndicator.SetIconSize(PSConverter.ToInt(m_busyIndicator.width), PSConverter.ToInt(m_busyIndicator.height));
			}
			else
			{
				if (name == "closeButton")
				{
					m_closeButton = element as RxButton;
					m_closeButton.SetLocaleId("LABEL_CLOSE");
					m_closeButton.SetCallback((System.Action<bool>)Hide);
					return;
				}
				if (name == "content")
				{
					m_content = element as RxUIElementContainer;
					m_content.GetLayout().SetHorizontalGap(5.0);
				}
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// The dialog reads the current voting session itself once its parts exist. If
				// there is no session, it hides at once.
				RxParty_ServerVoteRequest rxParty_ServerVoteRequest = RxPartyManager.instance.GetCurrentVotingSession();
				if (rxParty_ServerVoteRequest != null)
				{
					SetVoteRequest(rxParty_ServerVoteRequest);
				}
				else
				{
					Hide(false);
				}
			}
		}

		/// <summary>
		/// The request is stored even before the parts exist, but the mode is only applied once
		/// they do. The player who started the vote goes straight to waiting mode, and everyone
		/// else starts in voting mode.
		/// </summary>
		public virtual void SetVoteRequest(RxParty_ServerVoteRequest request)
		{
			m_voteRequest = request;
			if (!m_childrenCreated || m_voteRequest == null)
			{
				return;
			}
			// A NaN end time means there is no countdown, so the dialog never joins the update
			// queue.
			if (!isNaN_fn.isNaN(request.endTime))
			{
				RxUI.AddElementToUpdateQueue(this);
			}
			if (RxUserCredentials.GetID() == request.playerId)
			{
				m_isVoteInitiator = true;
				SetMode(1);
			}
			else
			{
				m_isVoteInitiator = false;
				SetMode(0);
			}
			InvalidateBounds();
		}

		public virtual void ShowResult(RxParty_ServerVoteResult result)
		{
			// A missing result counts as declined.
			if (result == null || result.allAccepted == 0)
			{
				SetMode(2);
			}
			else
			{
				SetMode(3);
			}
		}

		public virtual void SetMode(int mode)
		{
			// Repeating the same mode is a no-op. Hide resets m_mode to -1 so the next request is
			// always applied.
			if (m_mode == mode)
			{
				return;
			}
			if (m_voteRequest == null)
			{
				RxLog.Warning("RxPartyVoteDialog.SetMode failed because the vote data is invalid. Mode: " + PSConverter.ImplicitToString(mode));
				return;
			}
			string voteParams = m_voteRequest.voteParams;
			string mapDisplayNameStringId = RxUI.GetMapDisplayNameStringId(voteParams);
			int difficultyForMap = RxProgressionManager.GetDifficultyForMap(voteParams);
			string stringIdForDifficultyLabel = RxStringUtils.GetStringIdForDifficultyLabel(difficultyForMap);
			m_mode = mode;
			if (m_difficultyField != null)
			{
				// Difficulty is hidden for the "b01mhub" map and for difficulty 3.
				if (voteParams != "b01mhub" && difficultyForMap != 3)
				{
					m_difficultyField.visible = true;
					m_difficultyField.SetLocaleId("label_vote_dialog_difficulty", _root.Array_fn.Array(RxStringUtils.GetStringIdForDifficultyLabel(difficultyForMap)));
				}
				else
				{
					m_difficultyField.SetLocaleId(null);
					m_difficultyField.visible = false;
				}
			}
			if (m_mapNameField != null)
			{
				// With no separate difficulty field, the difficulty is folded into the map name
				// instead.
				if (m_difficultyField == null && voteParams != "b01mhub" && difficultyForMap != 3)
				{
					m_mapNameField.SetLocaleId("label_map_name_with_difficulty", _root.Array_fn.Array(mapDisplayNameStringId, stringIdForDifficultyLabel));
				}
				else
				{
					m_mapNameField.SetLocaleId(mapDisplayNameStringId);
				}
			}
			string playerLabel = null;
			_root.Array messageArgs = null;
			string messageId = null;
			string titleId = null;
			if (m_isVoteInitiator)
			{
				playerLabel = RxLocalizationManager.GetStringByName("label_you");
			}
			else
			{
				RxFriend friendWithRumKey = RxSocial.instance.GetFriendWithRumKey(m_voteRequest.playerId);
				if (friendWithRumKey != null)
				{
					playerLabel = friendWithRumKey.GetUILabel();
				}
				if (playerLabel == null || _root.String.get_length(playerLabel) == 0)
				{
					playerLabel = RxLocalizationManager.GetStringByName("dialog_a_party_member");
				}
			}
			if (m_mode == 0)
			{
				// The voting message includes the difficulty only for difficulties 0 to 2 on a map
				// other than "b01mhub".
				if (voteParams == "b01mhub" || (difficultyForMap != 0 && difficultyForMap != 1 && difficultyForMap != 2))
				{
					messageId = "dialog_message_change_map_request";
					messageArgs = _root.Array_fn.Array(playerLabel, mapDisplayNameStringId);
				}
				else
				{
					messageId = "dialog_message_change_map_request_with_difficulty";
					messageArgs = _root.Array_fn.Array(playerLabel, mapDisplayNameStringId, stringIdForDifficultyLabel);
				}
				titleId = "dialog_title_change_map_request";
			}
			else if (m_mode == 1)
			{
				// In waiting mode, the initiator sees the proposal text, while other members see a
				// waiting message that names the proposer.
				if (m_isVoteInitiator)
				{
					messageId = "dialog_message_propose_map_change";
				}
				else
				{
					messageId = "dialog_message_change_map_waiting";
					messageArgs = _root.Array_fn.Array(playerLabel);
				}
				titleId = "dialog_title_change_map_request";
			}
			else if (m_mode == 2)
			{
				messageId = "dialog_message_change_map_request_declined";
				titleId = "dialog_title_change_map_declined";
			}
			else if (m_mode == 3)
			{
				messageId = "dialog_message_change_map_request_accepted";
				titleId = "dialog_title_change_map_approved";
			}
			// Leaving voting mode stops the end-of-vote pulse.
			if (m_mode != 0)
			{
				EndPulse();
			}
			if (m_acceptButton != null)
			{
				m_acceptButton.visible = m_mode == 0;
			}
			if (m_declineButton != null)
			{
				// Decline doubles as cancel for the initiator while waiting. It is hidden when the
				// level is complete and the vote is for "b01mhub".
				if ((m_isVoteInitiator && m_mode == 1) || m_mode == 0)
				{
					m_declineButton.visible = !(RxQuestManager.IsLevelComplete() && voteParams == "b01mhub");
				}
				else
				{
					m_declineButton.visible = false;
				}
				if (m_isVoteInitiator)
				{
					m_declineButton.SetLocaleId("LABEL_CANCEL");
				}
				else
				{
					m_declineButton.SetLocaleId("LABEL_DECLINE");
				}
			}
			// A finished vote needs no countdown, so updates stop and the timer text is cleared.
			if (m_mode == 3 || m_mode == 2)
			{
				RxUI.RemoveElementFromUpdateQueue(this);
				if (m_timeRemainingField != null)
				{
					m_timeRemainingField.text = string.Empty;
				}
			}
			if (m_titleField != null && titleId != null)
			{
				m_titleField.SetLocaleId(titleId);
			}
			if (m_travelingField != null)
			{
				// An accepted vote shows its message in the traveling field and runs the busy
				// indicator. Every other mode shows its message in the status field.
				if (m_mode == 3)
				{
					m_travelingField.SetLocaleId(messageId);
					m_travelingField.visible = true;
				}
				else
				{
					m_travelingField.visible = false;
				}
			}
			if (m_statusField != null)
			{
				if (m_mode != 3)
				{
					m_statusField.SetLocaleId(messageId, messageArgs);
					m_statusField.visible = true;
				}
				else
				{
					m_statusField.visible = false;
				}
			}
			if (m_closeButton != null)
			{
				m_closeButton.visible = m_mode == 2;
			}
			if (m_busyIndicator != null)
			{
				if (m_mode == 3)
				{
					m_busyIndicator.Start();
				}
				else
				{
					m_busyIndicator.Stop();
				}
			}
			InvalidateBounds();
		}

		public override void Update(double deltaTime)
		{
			if (m_voteRequest == null || isNaN_fn.isNaN(m_voteRequest.endTime))
			{
				return;
			}
			if (m_timeRemainingField != null)
			{
				double now = RxDate.Now();
				double time = m_voteRequest.endTime - now;
				string dateString = null;
				// Once the end time has passed, dateString stays null and the field is emptied.
				if (m_voteRequest.endTime > now)
				{
					dateString = RxLocalizedDate.GetDateString(m_voteRequest.endTime, now);
				}
				// The pulse starts only once, only while voting, and only under the threshold. It
				// repeats forever (repeat -1) with yoyo, switching brightness and contrast to 1.4
				// every 0.5.
				if (m_mode == 0 && m_pulseAnimation == null && time < 10000.0)
				{
					object colorMatrixFilter = Object_fn.Object(new string[2] { "brightness", "contrast" }, new object[2] { 1.4, 1.4 });
					object ease = new System.Func<double, double, double, double, double>(Linear.easeNone);
					string[] names = new string[5] { "repeat", "yoyo", "colorMatrixFilter", "ease", "immediateRender" };
					object[] values = new object[5] { -1, true, colorMatrixFilter, ease, false };
					m_pulseAnimation = Tween.to(this, 0.5, Object_fn.Object(names, values));
				}
				m_timeRemainingField.text = dateString;
			}
			InvalidateBounds();
		}

		protected override void UpdateDisplayState()
		{
			// Without a request there is nothing to show, so the base display-state update is
			// skipped.
			if (m_voteRequest != null)
			{
				base.UpdateDisplayState();
			}
		}

		protected override void PositionDialog()
		{
			base.PositionDialog();
			if (!m_centerAligned)
			{
				// When not center aligned, the dialog is pushed down to y 40 on non-mobile targets
				// whose stage is narrower than 1280. Otherwise it sits at y 0.
				if (!RxTarget.IsMobile() && RxUI.stageWidth < 1280)
				{
					y = 40.0;
				}
				else
				{
					y = 0.0;
				}
			}
		}

		protected virtual void OnAcceptButtonClicked()
		{
			// Votes are sent only from voting mode. The dialog then waits for the result.
			if (m_mode == 0)
			{
				RxPartyManager.instance.SendVoteResponse(true, m_voteRequest.voteId);
				SetMode(1);
			}
		}

		protected virtual void OnDeclineButtonClicked()
		{
			if (m_mode == 0)
			{
				RxPartyManager.instance.SendVoteResponse(false, m_voteRequest.voteId);
				SetMode(2);
			}
			else if (m_isVoteInitiator && m_mode == 1)
			{
				RxPartyManager.instance.SendVoteCancel();
			}
		}

		/// <summary>
		/// Clears the vote state, then always hides without animation.
		/// </summary>
		public override void Hide(bool animate = true)
		{
			m_isVoteInitiator = false;
			m_voteRequest = null;
			m_mode = -1;
			base.Hide(false);
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// Stops Update from running while the dialog is off stage and kills any running pulse.
			RxUI.RemoveElementFromUpdateQueue(this);
			if (m_pulseAnimation != null)
			{
				EndPulse();
			}
		}

		private void EndPulse()
		{
			if (m_pulseAnimation != null)
			{
				m_pulseAnimation.kill();
				m_pulseAnimation = null;
			}
		}
	}
}
