/*
 * A guild management panel for editing the motto, the message of the day (motd) and the emblem,
 * and for leaving the guild. m_grade decides what can be edited: the motto needs a grade above 1,
 * the motd a grade above 0, and otherwise read-only labels show the text. Each text field moves
 * through unchanged, changed (its input differs from the stored guild value), pending (the manager
 * accepted a request) and back again. UpdateData returns a pending field to unchanged, and OnError
 * returns it to changed. Requests go out from the submit buttons, Enter, loss of focus, or a retry
 * timer that Update counts down in m_updateThrottle. The two fields share that timer.
 */
using engine.core;
using engine.social;
using flash.display;
using flash.events;
using game.localization;
using game.ui.core;
using game.ui3d.core;
using PlayScript;
using System;
using game.ui3d.controls;
using game.ui;


namespace game.ui3d.guilds{	public class RxGuildEditPanel : RxGuildBaseEditPanel
	{
		/// <summary>
		/// These are the edit-state values stored in m_mottoEditState and m_motdEditState.
		/// </summary>
		const int EDIT_STATE_UNCHANGED = 0;
		const int EDIT_STATE_CHANGED = 1;
		const int EDIT_STATE_PENDING = 2;

		/// <summary>
		/// The retry delay is measured in the same units as the deltaTime passed to Update.
		/// </summary>
		const double UPDATE_THROTTLE = 5.0;

		private int m_grade;

		private RxUI3DElement m_info;

        private RxUI3DElement m_emblemSelect;

        private RxBitmap m_motdOver;
        
		private RxButton m_leaveButton;
		private RxButton m_backButton;
		private RxButton m_changeEmblemButton;
		private RxButton m_emblemSubmitButton;
		private RxButton m_motdSubmitButton;
		private RxButton m_mottoSubmitButton;

        private bool m_isNewGuild;

		private int m_mottoEditState;
		private int m_motdEditState;

		private double m_updateThrottle;

		private RxTextLabel m_mottoTextLabel;
		private RxTextLabel m_modTextLabel;

		public RxGuildEditPanel(int grade) : base("panels/EditOwnerPanel")
		{
			// NaN means no retry is scheduled. Update cannot start it, because NaN minus deltaTime
			// stays NaN.
			m_updateThrottle = Double.NaN;
			m_grade = grade;
            m_isNewGuild = true;
			this.name = "GuildEditPanel";
			m_autoPosition = false;
		}

		/// <summary>
		/// Visibility is gated by grade. For example, grade 1 shows the motd input and the motto
		/// label but hides the motto input and the motd label. Grade 2 shows both inputs and hides
		/// both labels.
		/// </summary>
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
	
			RxTextLabel tmpTextField = null;
			if (name == "mottoInput") {
				m_mottoInput.visible = (m_grade > 1);
				m_mottoInput.height = 50;
			} 
			if (name == "mottoTextLabel") {
				m_mottoTextLabel = element as RxTextLabel;
				if (m_grade > 1) {
					m_mottoTextLabel.visible = false;
				}
			}
			if (name == "modTextLabel") {
				m_modTextLabel = element as RxTextLabel;
				if (m_grade > 0) {
					m_modTextLabel.visible = false;
				}
			} else if (name == "modBkg") {
				element.visible = (m_grade > 0);
			} else if (name == "mottoBkg") {
				element.visible = (m_grade > 1);
			} else if (name == "motdInput") {
				m_motdInput.visible = (m_grade > 0);
				m_motdInput.height = 50;
			} else if (name == "infoPod") {
				m_info = element;
			} else if (name == "emblemSelect") {
				m_emblemSelect = element;
				m_emblemSelect.visible = false;
			} else if (name == "backButton") {
				m_backButton = element as RxButton;
				// The back button returns to the info pod, and the change-emblem button switches
				// to the emblem selector.
				m_backButton.SetCallback(new Action( ()=> TransitionToInfo(true)));
			} else if (name == "changeEmblemButton") {
				m_changeEmblemButton = element as RxButton;
				m_changeEmblemButton.SetLocaleId("guild_button_change_emblem");
				m_changeEmblemButton.SetCallback(new Action( ()=> TransitionToInfo(false)));
			} else if (name == "motdButton") {
				m_motdSubmitButton = ( element as RxButton );
				m_motdSubmitButton.SetApplyDisabledFilters(true);
				// The busy indicator and the pending state are set only if the manager accepts. A
				// refused request leaves the field in the changed state with the button still
				// visible.
				m_motdSubmitButton.SetCallback(new Action(()=>{
					if (RxGuildManager.instance.UpdateMotdRequest( m_motdInput.text )) {
						m_motdSubmitButton.ToggleBusyIndicator(true);
						m_motdEditState = EDIT_STATE_PENDING;
					}
				}));
				// The button stays hidden until OnMotdChanged finds the text differs from the
				// stored motd.
				m_motdSubmitButton.visible = false;
			} else if (name == "mottoButton") {
				m_mottoSubmitButton = ( element as RxButton );
				m_mottoSubmitButton.SetApplyDisabledFilters(true);
				m_mottoSubmitButton.SetCallback(new Action(()=>{
					if (RxGuildManager.instance.UpdateMottoRequest( m_mottoInput.text )) {
						m_mottoSubmitButton.ToggleBusyIndicator(true);
						m_mottoEditState = EDIT_STATE_PENDING;
					}
					}));
				m_mottoSubmitButton.visible = false;
			} else if (name == "motdOver") {
                m_motdOver = ( element as RxBitmap );
                m_motdOver.visible = false;
            } else if (name == "mottoLabel") {
				tmpTextField = element as RxTextLabel;
				tmpTextField.SetLocaleId("guild_label_motto");
			} else if (name == "motdLabel") {
				tmpTextField = element as RxTextLabel;
				tmpTextField.SetLocaleId("guild_label_motd");
			} else if (name == "membersOnlineLabel") {
				tmpTextField = element as RxTextLabel;
				tmpTextField.SetLocaleId("guild_label_members_online");
            } else if (name == "leaderboardRankLabel") {
                (element as RxTextLabel).SetLocaleId("guild_label_leaderboard_rank");
            } else if (name == "buttonCreate") {
				m_emblemSubmitButton = ( element as RxButton );
				// Returns to the info view only when the emblem request is accepted.
				m_emblemSubmitButton.SetCallback(new Action(()=>{
					if (RxGuildManager.instance.UpdateEmblemRequest(TranslateGridIdxToIcon(m_iconGrid.GetSelectedIndex()))) {
						TransitionToInfo();
					}
				}));
			} else if (name == "leaveButton") {
                m_leaveButton = ( element as RxButton );
				m_leaveButton.SetLocaleId("guild_leave_button");
				m_leaveButton.SetApplyDisabledFilters(true);
				// Leaving needs confirmation. On confirm, the button is disabled and busy until
				// OnGuildUpdate restores it. The dialog closes for either choice.
				m_leaveButton.SetCallback(new Action( ()=>{
                    // confirm leaving with user
                    RxAlert alert = new RxAlert();
                    alert.SetDefaultButton((int)RxAlert.BUTTONS.CONFIRM_CANCEL);
                    alert.SetTitleId("guild_leave_dialog_title");
                    alert.SetMessageId("guild_leave_dialog_message");
                    alert.SetAutoHandleEnterKey(true);
                    alert.SetButtonClickCallback(new Action<RxAlert, int>( (RxAlert dialog, int buttonIndex) => {
                        if (buttonIndex == (int)RxAlert.BUTTONS.CONFIRM) {
                            m_leaveButton.SetEnabled(false);
                            m_leaveButton.ToggleBusyIndicator(true);
                            RxGuildManager.instance.LeaveGuild();
                        }
                        dialog.Hide();
                    }));
                    alert.ShowModal();
                }));
			}
		}
		
		/// <summary>
		/// Focus and Enter callbacks are wired only when the inputs are RxTextInput. Both inputs
		/// share OnEnterPressed, which flushes every changed field. The rollover listeners use weak
		/// references, the last addEventListener argument.
		/// </summary>
		override protected void OnChildrenCreated (bool success)
		{
			base.OnChildrenCreated(success);
			if (success) {
				if (m_mottoInput != null && m_mottoInput is RxTextInput) {
					var rti = (m_mottoInput as RxTextInput);
					rti.SetFocusOutCallback(OnMottoLoseFocus);
					rti.SetEnterCallback(OnEnterPressed);
				}
				if (m_motdInput != null && m_motdInput is RxTextInput) {
                    m_motdInput.addEventListener("rollOver", new Action<RxMouseEvent>(OnMotdRollOver), false, 0, true);
					m_motdInput.addEventListener("rollOut", new Action<RxMouseEvent>(OnMotdRollOut), false, 0, true);
                    var rti = (m_motdInput as RxTextInput);
					rti.SetFocusOutCallback(OnMotdLoseFocus);
					rti.SetEnterCallback(OnEnterPressed);
				}
			}
		}
		
		/// <summary>
		/// A pending field goes back to changed, and its button shows disabled with the error
		/// message as tooltip. A field that was not pending keeps its state, and its button stays
		/// visible only if that state is changed.
		/// </summary>
		override public void OnError (RxGuildErrorEvent e)
		{
			base.OnError(e);
			if (m_mottoSubmitButton != null) {
				if (m_mottoEditState == EDIT_STATE_PENDING) {
					m_mottoEditState = EDIT_STATE_CHANGED;
					m_mottoSubmitButton.SetEnabled(false, false);
					m_mottoSubmitButton.SetTooltip(e.GetMessageId());
				}
                m_mottoSubmitButton.ToggleBusyIndicator(false);
                m_mottoSubmitButton.visible = (m_mottoEditState == EDIT_STATE_CHANGED);
			}
			if (m_motdSubmitButton != null) {
				if (m_motdEditState == EDIT_STATE_PENDING ) {
					m_motdEditState = EDIT_STATE_CHANGED;
					m_motdSubmitButton.SetEnabled(false, false);
					m_motdSubmitButton.SetTooltip(e.GetMessageId());
				}
                m_motdSubmitButton.ToggleBusyIndicator(false);
                m_motdSubmitButton.visible = (m_motdEditState == EDIT_STATE_CHANGED);
			}
		}

        /// <summary>
        /// A forced update discards edits and overwrites both inputs. Otherwise an RxTextInput is
        /// overwritten only when it is unfocused and unchanged, so text being typed or awaiting
        /// submit is kept. For example, a changed, unfocused motto keeps its text and state. Null
        /// data means there is no guild yet, and localized defaults are shown.
        /// </summary>
        override public void UpdateData (RxGuildData data, bool isForce)
		{
			if (isForce) {
				m_mottoEditState = EDIT_STATE_UNCHANGED;
				m_motdEditState = EDIT_STATE_UNCHANGED;
			}
			bool isInvite = (data == null);

			RxTextInput mottoTextInput = m_mottoInput as RxTextInput;
			if (m_mottoInput != null && ( isForce || mottoTextInput== null || (!mottoTextInput.IsFocused() && m_mottoEditState == EDIT_STATE_UNCHANGED) )) {
				m_mottoInput.text = isInvite ? RxLocalizationManager.GetStringByName ("guild_label_motto_default") : data.GetMotto ();
			}
			// Any incoming data counts as the answer to a pending request, so the field returns to
			// unchanged and its button hides.
			if (m_mottoEditState == EDIT_STATE_PENDING) {
				m_mottoEditState = EDIT_STATE_UNCHANGED;//Update was processed - either success or failure
				if (m_mottoSubmitButton != null) {
					m_mottoSubmitButton.ToggleBusyIndicator(false);
					m_mottoSubmitButton.visible = false;
				}
			}

			RxTextInput motdTextInput = m_motdInput as RxTextInput;
			if (m_motdInput != null && ( isForce || motdTextInput== null || (!motdTextInput.IsFocused() && m_motdEditState == EDIT_STATE_UNCHANGED) )) {
				m_motdInput.text = isInvite ? RxLocalizationManager.GetStringByName ("guild_label_motd_default") : data.GetMotd ();
			}
			if (m_motdEditState == EDIT_STATE_PENDING) {
				m_motdEditState = EDIT_STATE_UNCHANGED;//Update was processed - either success or failure
				if (m_motdSubmitButton != null) {
					m_motdSubmitButton.ToggleBusyIndicator(false);
					m_motdSubmitButton.visible = false;
				}
			}

			// The grid selection moves only on a forced update, so a routine refresh does not undo
			// a pick the user has not submitted.
			if (m_iconGrid != null && data != null) {
				if (isForce) {
					int newIndex = TranslateIconToGridIdx (data.GetIcon ());
					if (newIndex < 0) {
						newIndex = 0;//It is ok here to blindly aim for the first item.
					}
					m_iconGrid.SetSelectedIndex (newIndex, true);
				}
			}

			if (m_guildIcon != null && data != null) {
                m_guildIcon.url = RxGuildManager.instance.BuildGuildIconUrl(data.GetIcon(), "jxr");
			}

			if (m_modTextLabel != null) {
				m_modTextLabel.text = isInvite ? RxLocalizationManager.GetStringByName ("guild_label_motd_default") : data.GetMotd ();
			}
			if (m_mottoTextLabel != null) {
				m_mottoTextLabel.text = isInvite ? RxLocalizationManager.GetStringByName ("guild_label_motto_default") : data.GetMotto ();
			}

			m_isNewGuild = isInvite;
		}

		/// <summary>
		/// Restores the leave button that was disabled and made busy when leaving was confirmed.
		/// </summary>
		override public void OnGuildUpdate ()
		{
			if (m_leaveButton != null) {
				m_leaveButton.SetEnabled(true);
				m_leaveButton.ToggleBusyIndicator(false);
			}
		}
		
		/// <summary>
		/// Counts the retry timer down only while a guild exists. For example, after a send sets
		/// 5.0 and deltaTime is 1, five calls bring it to 0 and the sixth call runs
		/// CheckForTextUpdate.
		/// </summary>
		override public void Update (double deltaTime)
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild ();
			if (guild != null) {
				if (!double.IsNaN (m_updateThrottle) && m_updateThrottle <= 0.0) {
					CheckForTextUpdate ();
				} else {
					m_updateThrottle -= deltaTime;
				}				
			} else {
                m_isNewGuild = true;
			}
		}
		
		/// <summary>
		/// Typing the original motto back returns the state to unchanged and hides the button.
		/// Without a guild, the state is always unchanged. Showing the button also re-enables it
		/// and clears any tooltip left by OnError.
		/// </summary>
		override protected void OnMottoChanged()
		{
            RxGuildData guild = RxGuildManager.instance.GetMyGuild();
            bool mottoChanged = (guild != null && m_mottoInput != null && m_mottoInput.text != guild.GetMotto()); 
            m_mottoEditState = (mottoChanged ? EDIT_STATE_CHANGED : EDIT_STATE_UNCHANGED);
            if (m_mottoSubmitButton != null) {
				m_mottoSubmitButton.visible = mottoChanged;
                if (m_mottoSubmitButton.visible) {
                    m_mottoSubmitButton.SetEnabled(true, false);
                    m_mottoSubmitButton.SetTooltip();
                }
            }
		}

		override protected void OnMotdChanged()
		{
            RxGuildData guild = RxGuildManager.instance.GetMyGuild();
            bool motdChanged =  (guild != null && m_motdInput != null && m_motdInput.text != guild.GetMotd()); 
            m_motdEditState = (motdChanged ? EDIT_STATE_CHANGED : EDIT_STATE_UNCHANGED);
			if (m_motdSubmitButton != null) {
                m_motdSubmitButton.visible = motdChanged;
                if (m_motdSubmitButton.visible) {
                    m_motdSubmitButton.SetEnabled(true, false);
                    m_motdSubmitButton.SetTooltip();
                }
			}
		}

        protected virtual void OnMotdRollOver(RxMouseEvent e)
        {
            if (m_motdOver != null) {
                m_motdOver.visible = true;
            }
        }

        protected virtual void OnMotdRollOut(RxMouseEvent e)
        {
            if (m_motdOver != null) {
                m_motdOver.visible = false;
            }
        }

        /// <summary>
        /// Sends only when the field is changed and the shared timer is idle or expired. The timer
        /// restarts even if the manager refuses, so Update retries later. A motd blur within the
        /// delay after a motto send is picked up by that retry.
        /// </summary>
        protected virtual void OnMotdLoseFocus ()
		{
			if (m_motdEditState == EDIT_STATE_CHANGED) {
				if (double.IsNaN (m_updateThrottle) || m_updateThrottle <= 0.0) {
					if (RxGuildManager.instance.UpdateMotdRequest( m_motdInput.text )) {
						m_motdEditState = EDIT_STATE_PENDING;
					}			
					m_updateThrottle = UPDATE_THROTTLE;
				}
				
			}
		}
		
		protected virtual void OnMottoLoseFocus()
		{
			if (m_mottoEditState == EDIT_STATE_CHANGED) {
				if (double.IsNaN (m_updateThrottle) || m_updateThrottle <= 0.0) {
					if (RxGuildManager.instance.UpdateMottoRequest( m_mottoInput.text )) {
						m_mottoEditState = EDIT_STATE_PENDING;
					}			
					m_updateThrottle = UPDATE_THROTTLE;
				}
				
			}
		}
		
		protected virtual void OnEnterPressed ()
		{
			CheckForTextUpdate ();
		}

		/// <summary>
		/// Sends each changed field. requestSent is set even when the manager refuses, which
		/// schedules a retry. When nothing is changed, the timer goes back to NaN and retries stop.
		/// </summary>
		protected virtual void CheckForTextUpdate ()
		{
			bool requestSent = false;
			if (m_motdEditState == EDIT_STATE_CHANGED) {
				if (RxGuildManager.instance.UpdateMotdRequest( m_motdInput.text )) {
					m_motdEditState = EDIT_STATE_PENDING;
				}	
				requestSent = true;
			}
			
			if (m_mottoEditState == EDIT_STATE_CHANGED) {
				if (RxGuildManager.instance.UpdateMottoRequest( m_mottoInput.text )) {
					m_mottoEditState = EDIT_STATE_PENDING;
				}
				requestSent = true;
			}
			if (requestSent) { 
				m_updateThrottle = UPDATE_THROTTLE;
			} else {
				m_updateThrottle = Double.NaN;
			}
		}
		
		public virtual void Reset ()
		{
			TransitionToInfo(true);
		}
		
		/// <summary>
		/// Does nothing unless both the info pod and the emblem selector parts exist.
		/// </summary>
		private void TransitionToInfo(bool isToInfo = true)
		{
			if (m_info != null && m_emblemSelect != null) {
				m_info.visible = isToInfo;
				m_emblemSelect.visible = !isToInfo;
			}
		}
		
		public virtual int GetGrade ()
		{
			return m_grade;
		}
	}
}
