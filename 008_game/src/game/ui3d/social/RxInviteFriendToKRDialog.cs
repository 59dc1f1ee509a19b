/*
 * Runs a dialog where the player types an email address and sends a game invite to it. Each skin
 * part is captured and set up as it is added, and the text-changed and focus-out callbacks of the
 * input field call UpdateState, which enables the confirm button from the current text. Confirming
 * locks the controls, starts the busy indicator and sends the invite through RxSocial. The
 * response either plays a success fade or shows an error, and both paths end in
 * OnInviteFriendRequestComplete, which unlocks the controls. The Facebook sign-in button and its
 * "or" label show only when no account is signed in and HideFacebookButton has not hidden them.
 */
using _root;
using engine.core;
using engine.social;
using engine.tween;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.social
{
	public class RxInviteFriendToKRDialog : RxPanel
	{
		protected RxTextLabel m_titleField = default;
		protected RxTextLabel m_descriptionField = default;
		protected RxTextLabel m_infoField = default;
		protected RxTextLabel m_errorField = default;
		protected RxTextLabel m_successTextLabel = default;
		protected RxTextInput m_emailInputField = default;
		protected RxButton m_confirmButton = default;
		protected RxBusyIndicator m_busyIndicator = default;

		protected RxButton m_fbSignInButton = default;
		protected RxTextLabel m_orLabel = default;

		/// <summary>
		/// Kept so that a HideFacebookButton call made before the skin parts exist still applies
		/// once OnChildrenCreated runs.
		/// </summary>
		private bool m_hideFacebookButton = false;

		public RxInviteFriendToKRDialog(string xflFileName = "invite_friend_email", string symbolName = null, bool preloadBitmaps = false, uint frame = 0)
		      : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			transformCenter = "center";
		}

		protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("label_invitebyemail_title");

			}
			else if (name == "descriptionField")
			{
				m_descriptionField = element as RxTextLabel;
				m_descriptionField.SetLocaleId("label_invitebyemail_description");
				m_descriptionField.SetMaxLines(2);
			}
			else if (name == "infoField")
			{
				m_infoField = element as RxTextLabel;
				m_infoField.SetLocaleId("label_invitebyemail_info");
				m_infoField.SetMaxLines(3);
			}
			else if (name == "errorField")
			{
				m_errorField = element as RxTextLabel;
				m_errorField.visible = false;
				m_errorField.useHTMLText = true;
				m_errorField.SetMaxLines(3);
			}
			else if (name == "emailInputField")
			{
				m_emailInputField = element as RxTextInput;
				// Starts the field empty, so the first UpdateState decides the confirm button from
				// an empty value.
				m_emailInputField.text = null;
				m_emailInputField.SetFocusOutCallback(OnTextInputFocusOut);
				m_emailInputField.SetPromptLocaleId("label_invitebyemail_input_prompt");
				m_emailInputField.SetPromptFontColor(0.4, 0.4, 0.4);
				m_emailInputField.SetTextChangedCallback(OnTextInputTextChanged);
				m_emailInputField.endFocusOnEnter = true;
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;

				m_closeButton.SetCallback(Hide);
			}
			else if (name == "busyIndicator")
			{
				m_busyIndicator = element as RxBusyIndicator;
				m_busyIndicator.SetLabelId("label_sending_email");
			}
			else if (name == "confirmButton")
			{
				m_confirmButton = element as RxButton;
				m_confirmButton.SetCallback(OnConfirmButtonClicked);
			}
			else if (name == "successTextLabel")
			{
				m_successTextLabel = element as RxTextLabel;
				m_successTextLabel.visible = false;
			}
			else if (name == "orLabel")
			{
				m_orLabel = element as RxTextLabel;
				m_orLabel.SetLocaleId("label_or_uppercase");
			}
			else if (name == "fbSignInButton")
			{
				m_fbSignInButton = element as RxButton;
				m_fbSignInButton.SetLocaleId("label_invitebyemail_fb_login");
				m_fbSignInButton.SetCallback(OnFBLoginButtonClicked);
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			if (success)
			{
				// A null account type is taken as "not signed in", which is the only case where
				// the Facebook option is offered.
				bool noAccount = game.core.RxAccountManager.instance.GetCurrentAccountType() == null;

				if (m_fbSignInButton != null)
					m_fbSignInButton.visible = noAccount && !m_hideFacebookButton;
				if ( m_orLabel != null )
					m_orLabel.visible = noAccount && !m_hideFacebookButton;

				UpdateState();
			}
		}

		private void UpdateState()
		{
			string emailString = null;
			// While the field has focus, the text being edited is read from RxTextInputManager.
			// Otherwise it is read from the field itself.
			if (RxTextInputManager.instance.IsFocused(m_emailInputField))
			{
				emailString = RxTextInputManager.instance.GetCurrentText();
			}
			else
			{
				emailString = m_emailInputField.text;
			}

			// This check only sets the confirm button. A separate email-address check runs when
			// confirm is pressed.
			bool emailValid = RxSocial.IsValidScreenName(emailString);

			if (m_confirmButton != null)
				m_confirmButton.enabled = emailValid;
		}

		private void OnTextInputFocusOut()
		{
			UpdateState();
		}

		private void OnTextInputTextChanged()
		{
			UpdateState();
		}

		private void OnFBLoginButtonClicked()
		{
			// The dialog hides right away and does not wait for the login result.
			game.core.RxAccountManager.instance.Login(null, "facebook", null, null);
			Hide( false );
		}

		private void OnConfirmButtonClicked()
		{
			// Locks the dialog for the request. OnInviteFriendRequestComplete undoes each of these
			// steps on every outcome.
			ClearErrorState();

			if (m_confirmButton != null)
			{
				m_confirmButton.enabled = false;
				m_confirmButton.visible = false;
			}

			if (m_infoField != null)
				m_infoField.visible = false;

			if (m_closeButton != null)
				m_closeButton.enabled = false;

			string emailString = null;

			if (m_emailInputField != null)
			{
				m_emailInputField.mouseEnabled = false;
				// The text is captured before EndFocus, using the same focused-or-not rule as
				// UpdateState.
				emailString = RxTextInputManager.instance.IsFocused(m_emailInputField) ? RxTextInputManager.instance.GetCurrentText() : m_emailInputField.text;
				m_emailInputField.EndFocus();
			}

			if (m_busyIndicator != null)
				m_busyIndicator.Start();

			if (game.ui.utils.RxStringUtils.IsValidEmailAddress(emailString))
			{
				RxSocial.instance.SendGameInviteToEmail(emailString, OnEmailGameInviteResponse);
			}
			else
			{
				// No request is sent for an invalid address. The error shows and the controls
				// unlock at once.
				SetErrorState("label_invitebyemail_invalid_email");

				OnInviteFriendRequestComplete();
			}
		}

		private void OnEmailGameInviteResponse(bool success, int status)
		{
			RxLog.Info("OnEmailGameInviteResponse success: " + success + " status: " + status);

			// Read before the field is cleared on success, so the success message and the failure
			// log can name the address.
			string emailString = null;

			if (m_emailInputField != null)
				emailString = m_emailInputField.text;

			if (success)
			{
				// Controls stay locked until this timeline ends. The label fades in over 0.2s,
				// holds for 1.2s and fades out over 0.3s, about 1.7s in all.
				var timeline = new Timeline(new { onComplete = new System.Action(OnSuccessAnimationComplete) });

				if (m_busyIndicator != null)
					m_busyIndicator.Stop();

				if (m_emailInputField != null)
				{
					m_emailInputField.EndFocus();
					m_emailInputField.text = null;
				}

				if (m_errorField != null)
					m_errorField.visible = false;

				if (m_successTextLabel != null)
				{
					m_successTextLabel.SetLocaleId("label_invitebyemail_sent", Array_fn.Array((object)new[] { emailString }));
					m_successTextLabel.alpha = 0;
					timeline.append(Tween.to(m_successTextLabel, 0.2, new { autoAlpha = 1 }));
					timeline.append(Tween.to(m_successTextLabel, 0.3, new { delay = 1.2, autoAlpha = 0 }));
				}
				else
				{
					// With no success label there is nothing to animate, so the controls are
					// restored immediately.
					OnSuccessAnimationComplete();
				}
			}
			else
			{
				// A 400 status gets a message naming the address. Any other failure status gets
				// the generic error.
				if (status == 400)
					SetErrorState("label_invitebyemail_sent_fail", Array_fn.Array((object)new[] { emailString }));
				else
					SetErrorState("label_invitebyemail_unknown_error");
					
				OnInviteFriendRequestComplete();

				RxLog.Error("Failed to email game invite", new { email = emailString, status = status });
			}
		}

		private void OnSuccessAnimationComplete()
		{
			ClearErrorState();
			OnInviteFriendRequestComplete();
		}

		/// <summary>
		/// The error and info fields take turns: showing an error hides the info text, and
		/// ClearErrorState reverses this.
		/// </summary>
		private void SetErrorState(string errorStringId, Array localeParams = null)
		{
			if (m_errorField != null)
			{
				m_errorField.visible = true;
				m_errorField.SetLocaleId(errorStringId, localeParams);
			}

			if (m_infoField != null)
				m_infoField.visible = false;
		}

		private void ClearErrorState()
		{
			if (m_errorField != null)
				m_errorField.visible = false;

			if (m_infoField != null)
				m_infoField.visible = true;
		}

		/// <summary>
		/// Re-runs UpdateState at the end, so the confirm button's enabled state again follows the
		/// field's text.
		/// </summary>
		private void OnInviteFriendRequestComplete()
		{
			if (m_confirmButton != null)
			{
				m_confirmButton.enabled = true;
				m_confirmButton.visible = true;
			}

			if (m_closeButton != null)
				m_closeButton.enabled = true;

			if (m_emailInputField != null)
				m_emailInputField.mouseEnabled = true;

			if (m_busyIndicator != null)
				m_busyIndicator.Stop();

			UpdateState();
		}

		protected override void PositionDialog()
		{
			// While the dialog is moved for the on-screen keyboard, it is not repositioned, so
			// that shift is kept.
			if (movedForKeyboard == false)
			{

				base.PositionDialog();
				SetDefaultPosition();
			}
		}

		/// <summary>
		/// Safe to call before or after the children exist, because the flag is also applied in
		/// OnChildrenCreated.
		/// </summary>
		public virtual void HideFacebookButton(bool hideFBButton = false)
		{
			m_hideFacebookButton = hideFBButton;

			bool noAccount = game.core.RxAccountManager.instance.GetCurrentAccountType() == null;
			if ( m_fbSignInButton != null )
				m_fbSignInButton.visible = noAccount && !m_hideFacebookButton;
			if ( m_orLabel != null )
				m_orLabel.visible = noAccount && !m_hideFacebookButton;
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();

			// Stops the indicator if the dialog leaves the stage while a request is still pending.
			if (m_busyIndicator != null)
				m_busyIndicator.Stop();
		}
	}
}
