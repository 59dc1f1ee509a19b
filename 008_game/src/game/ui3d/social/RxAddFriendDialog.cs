/*
 * Runs an add-friend dialog. Skin parts are wired up as they arrive, and once children exist
 * UpdateState enables confirm only when the entered screen name passes RxSocial validation; it
 * runs again on every text change and focus loss. Confirm locks the input, close and confirm
 * controls, starts the busy indicator, and either sends a friendship offer or shows an error at
 * once. A successful response fades a success label in and out on a Timeline whose completion
 * calls OnSuccessAnimationComplete. A failed one shows an error. Every outcome ends in
 * OnFriendshipRequestComplete, which unlocks the controls and validates again.
 */
#pragma warning disable 108,162,219,414
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using game.ui3d.controls;
using game.ui3d.core;
using engine.social;
using _root;
using engine.core;
using engine.tween;
using Array = _root.Array;
namespace game.ui3d.social {	
	public class RxAddFriendDialog : RxPanel {
		
		protected RxTextLabel m_titleField;
		
		protected RxTextLabel m_descriptionField;
		
		protected RxTextLabel m_infoField;
		
		protected RxTextLabel m_errorField;
		
		protected RxTextLabel m_successTextLabel;
		
		protected RxTextInput m_screenNameInputField;
		
		protected RxButton m_confirmButton;
		
		protected RxBusyIndicator m_busyIndicator;
		
		public RxAddFriendDialog(string xflFileName = "add_friend_dialog", string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame) {
			transformCenter = "center";
		}
		
		/// <summary>
		/// Parts are matched by their skin name, and names not listed here are ignored.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element) {
			if ( name == "titleField" ) {
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("label_addfriends_title", null, false);
			}
			else {
				if ( name == "descriptionField" ) {
					m_descriptionField = element as RxTextLabel;
					m_descriptionField.SetLocaleId("label_addfriends_desc", null, false);
					m_descriptionField.SetMaxLines(2, true);
				}
				else {
					if ( name == "infoField" ) {
						m_infoField = element as RxTextLabel;
						m_infoField.SetLocaleId("label_addfriends_rumbledesc", null, false);
						m_infoField.SetMaxLines(3, true);
					}
					else {
						if ( name == "errorField" ) {
							m_errorField = element as RxTextLabel;
							// Starts hidden; only SetErrorState shows it.
							m_errorField.visible = false;
							m_errorField.useHTMLText = true;
							m_errorField.SetMaxLines(3, true);
						}
						else {
							if ( name == "screenNameInputField" ) {
								m_screenNameInputField = element as RxTextInput;
								m_screenNameInputField.text = null;
								m_screenNameInputField.SetFocusOutCallback(OnTextInputFocusOut);
								m_screenNameInputField.SetPromptLocaleId("label_addfriends_input_prompt", null);
								m_screenNameInputField.SetPromptFontColor(0.4, 0.4, 0.4, 1);
								m_screenNameInputField.SetTextChangedCallback(OnTextInputTextChanged);
								// Enter ends editing. Input is capped at 20 characters, limited to
								// the characters RxSocial allows in screen names.
								m_screenNameInputField.endFocusOnEnter = true;
								m_screenNameInputField.maxChars = 20;
								m_screenNameInputField.restrict = RxSocial.GetValidScreenNameCharacters();
							}
							else {
								if ( name == "closeButton" ) {
									m_closeButton = element as RxButton;
									// Close stays disabled while a request is pending.
									m_closeButton.SetCallback(new Action<bool>(Hide), null);
								}
								else {
									if ( name == "busyIndicator" ) {
										m_busyIndicator = element as RxBusyIndicator;
										m_busyIndicator.SetLabelId("label_requesting_friendship", null);
									}
									else {
										if ( name == "confirmButton" ) {
											m_confirmButton = element as RxButton;
											m_confirmButton.SetCallback(new Action(OnConfirmButtonClicked), null);
										}
										else {
											if ( name == "successTextLabel" ) {
												m_successTextLabel = element as RxTextLabel;
												m_successTextLabel.visible = false;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Validation waits for a successful child build because UpdateState reads the input field
		/// without a null check.
		/// </summary>
		protected override void OnChildrenCreated(bool success) {
			base.OnChildrenCreated( success );
			if ( success ) {
				this.UpdateState();
			}
		}
		
		private void UpdateState() {
			string screenName = null;
			// While the field is focused, its text comes from RxTextInputManager's current text;
			// otherwise it comes from the field's own text property.
			if ( RxTextInputManager.instance.IsFocused(m_screenNameInputField) ) {
				screenName = RxTextInputManager.instance.GetCurrentText();
			}
			else {
				screenName = m_screenNameInputField.text;
			}
			bool confirmEnabled = RxSocial.IsValidScreenName(screenName);
			if ( m_confirmButton != null ) {
				m_confirmButton.enabled = confirmEnabled;
			}
		}
		
		private void OnTextInputFocusOut() {
			this.UpdateState();
		}
		
		private void OnTextInputTextChanged() {
			this.UpdateState();
		}
		
		private void OnConfirmButtonClicked() {
			string screenName = null;
			// Clears any earlier error before a new attempt; the info line it restores is hidden
			// again just below.
			this.ClearErrorState();
			if ( m_confirmButton != null ) {
				m_confirmButton.enabled = false;
				m_confirmButton.visible = false;
			}
			if ( m_infoField != null ) {
				m_infoField.visible = false;
			}
			if ( m_closeButton != null ) {
				m_closeButton.enabled = false;
			}
			if ( m_screenNameInputField != null ) {
				m_screenNameInputField.mouseEnabled = false;
				screenName = RxTextInputManager.instance.IsFocused(m_screenNameInputField) ? RxTextInputManager.instance.GetCurrentText() : m_screenNameInputField.text;
			}
			if ( m_busyIndicator != null ) {
				m_busyIndicator.Start();
			}
			// The lookup decides whether the name already belongs to a rumble friend.
			RxFriend requestedFriend = RxSocial.instance.GetFriendByScreenName(screenName);
			// A null name gives the generic failure error. A known rumble friend gives the
			// already-friend error with the name. Anything else, including a friend who is not a
			// rumble friend, sends the offer.
			if ( screenName != null && (requestedFriend == null || !requestedFriend.IsRumbleFriend()) ) {
				// The controls stay locked until OnOfferRumbleFriendshipResponse runs.
				RxSocial.instance.OfferRumbleFriendship(screenName, this.OnOfferRumbleFriendshipResponse, "screen_name", false);
			}
			else {
				if ( screenName == null ) {
					this.SetErrorState("label_addfriends_sent_fail_2", null);
					this.OnFriendshipRequestComplete();
				}
				else {
					this.SetErrorState("label_addfriends_already_friend", new Array(screenName));
					this.OnFriendshipRequestComplete();
				}
			}
		}
		
		private void OnOfferRumbleFriendshipResponse(bool success, object data) {
			if ( success ) {
				string name = null;
				// The Timeline's onComplete fires after every tween appended below has played.
				Timeline tl = new Timeline(Object_fn.Object(new string[]{"onComplete"}, new object[]{new Action(OnSuccessAnimationComplete)}));
				if ( m_screenNameInputField != null ) {
					// The name is read before EndFocus and the clear below, because it has to go
					// into the success message.
					name = RxTextInputManager.instance.IsFocused(m_screenNameInputField) ? RxTextInputManager.instance.GetCurrentText() : m_screenNameInputField.text;
					m_screenNameInputField.EndFocus();
					m_screenNameInputField.text = null;
				}
				if ( m_busyIndicator != null ) {
					m_busyIndicator.Stop();
				}
				if ( m_errorField != null ) {
					m_errorField.visible = false;
				}
				if ( m_successTextLabel != null ) {
					m_successTextLabel.SetLocaleId("label_friend_request_sent", new Array(name), false);
					m_successTextLabel.alpha = 0;
					// The label fades in over 0.2 s, then waits 1.2 s and fades out over 0.3 s, so
					// the dialog unlocks about 1.7 s after the response.
					tl.append(Tween.to(m_successTextLabel, 0.2, Object_fn.Object(new string[]{"autoAlpha"}, new object[]{1})));
					tl.append(Tween.to(m_successTextLabel, 0.3, Object_fn.Object(new string[]{"delay", "autoAlpha"}, new object[]{1.2, 0})));
				}
				else {
					// With no success label there is nothing to animate, so the request finishes
					// immediately.
					this.OnSuccessAnimationComplete();
				}
			}
			else {
				this.SetErrorState("label_addfriends_sent_fail_2", null);
				this.OnFriendshipRequestComplete();
			}
		}
		
		private void OnSuccessAnimationComplete() {
			this.ClearErrorState();
			this.OnFriendshipRequestComplete();
		}
		
		/// <summary>
		/// The error text takes the info line's place; ClearErrorState reverses this.
		/// </summary>
		private void SetErrorState(string errorStringId, Array localeParams = null) {
			if ( m_errorField != null ) {
				m_errorField.visible = true;
				m_errorField.SetLocaleId(errorStringId, localeParams, false);
			}
			if ( m_infoField != null ) {
				m_infoField.visible = false;
			}
		}
		
		private void ClearErrorState() {
			if ( m_errorField != null ) {
				m_errorField.visible = false;
			}
			if ( m_infoField != null ) {
				m_infoField.visible = true;
			}
		}
		
		/// <summary>
		/// Undoes every lock that OnConfirmButtonClicked applied.
		/// </summary>
		private void OnFriendshipRequestComplete() {
			if ( m_screenNameInputField != null ) {
				m_screenNameInputField.EndFocus();
			}
			if ( m_confirmButton != null ) {
				m_confirmButton.enabled = true;
				m_confirmButton.visible = true;
			}
			if ( m_closeButton != null ) {
				m_closeButton.enabled = true;
			}
			if ( m_screenNameInputField != null ) {
				m_screenNameInputField.mouseEnabled = true;
			}
			if ( m_busyIndicator != null ) {
				m_busyIndicator.Stop();
			}
			// Runs last so confirm's enabled state follows the current text rather than the
			// blanket true set above; after a success the input has been cleared.
			this.UpdateState();
		}
		
		/// <summary>
		/// Stops the indicator if the dialog leaves the stage mid-request.
		/// </summary>
		protected override void OnRemovedFromStage() {
			base.OnRemovedFromStage();
			if ( m_busyIndicator != null ) {
				m_busyIndicator.Stop();
			}
		}
		
		/// <summary>
		/// Skips base positioning while the dialog is moved for the keyboard. Records a default
		/// position the first time none is set.
		/// </summary>
		protected override void PositionDialog() {
			if ( !movedForKeyboard ) {
				base.PositionDialog();
			}
			if ( defaultPosition == null ) {
				this.SetDefaultPosition();
			}
		}
	}
}
