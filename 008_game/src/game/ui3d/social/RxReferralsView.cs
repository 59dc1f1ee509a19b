/*
 * Shows the player's own referral state and the players they referred, and lets them claim a
 * referral code typed into a text field. OnSkinPartAdded stores each skin part and sets its
 * starting text and visibility. OnChildrenCreated and SetupReferralsList bind the sorted referral
 * list to the grid. Whether a referrer is already linked, as read from RxSocial, decides whether
 * the claim input or the referrer's name is shown; this is checked when the list is set up and on
 * each playerReferred event while the view is on stage. Claiming validates the typed code and
 * sends a RxSocial_CreateReferral message to the transaction server.
 */
using System;
using engine.core;
using engine.network;
using engine.social;
using flash.display;
using flash.events;
using flash.system;
using game.core;
using game.messages.playerStats;
using game.messages.social;
using game.mission;
using game.network;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.social{
	public class RxReferralsView : RxXFLElement{
		private RxTextLabel m_linkCodeLabel;
		private RxTextLabel m_linkedCodeLabel;
		private RxTextLabel m_linkedPlayerNameLabel;
		private RxTextInput m_pasteCodeInput;
		private RxBitmap m_pasteTextBkg;
		private RxTextLabel m_infoLabel;
		private RxButton m_claimCodeButton;
		private RxTextLabel m_errorLabel;
		private RxTextLabel m_inviteLabel;
		private RxButton m_inviteFBButton;
		private RxButton m_inviteEmailButton;
		private RxButton m_inviteSMSButton;
		private RxTextLabel m_referredLabel;

		private RxDataGrid m_referredPlayersGrid;
		private RxScrollBarBase m_scrollBar;
		private RxTextLabel m_noreferralLabel;

		/// <summary>
		/// A new collection is built on each SetupReferralsList call. OnChildrenCreated also hands
		/// it to the grid, so a list set before the grid existed is still bound.
		/// </summary>
		private RxArrayCollection m_referralsData;

		/// <summary>
		/// Starts true and is recomputed only when the inviteFacebook part is added.
		/// OnChildrenCreated reads it to move the email button.
		/// </summary>
		private bool showFBButton = true;

		public RxReferralsView() : base(){

		}

		/// <summary>
		/// Called once per named skin part. The claim input, its background, the claim button, and
		/// the info, error, linked-name and no-referrals labels all start hidden; the
		/// referral-state checks reveal them later.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element){
			if (name == "codeInput") {
				m_pasteCodeInput = element as RxTextInput;
				m_pasteCodeInput.text = null;
				m_pasteCodeInput.SetFocusOutCallback(OnTextInputFocusOut);
				m_pasteCodeInput.SetPromptLocaleId("label_claimcode_input_prompt",null);
				m_pasteCodeInput.SetPromptFontColor(0.4,0.4,0.4,1.0);
				m_pasteCodeInput.SetTextChangedCallback(OnTextInputTextChanged);
				m_pasteCodeInput.endFocusOnEnter = true;
				m_pasteCodeInput.visible = false;
				// Codes are player IDs, so input is capped at the length of the current user's own
				// ID. The claim check later requires that exact length.
				m_pasteCodeInput.maxChars = RxUserCredentials.GetID().Length;

			} else if(name == "pasteTextBkg") {
				m_pasteTextBkg = element as RxBitmap;
				m_pasteTextBkg.visible = false;
			} else if (name == "linkCodeLabel") {
				m_linkCodeLabel = element as RxTextLabel;
				m_linkCodeLabel.SetLocaleId("label_linkFriend",null,false);
			} else if (name == "linkCodeLabel2") {
				m_linkedCodeLabel = element as RxTextLabel;
				m_linkedCodeLabel.SetLocaleId("label_linkedTo",null,false);
				m_linkedCodeLabel.visible = false;
			} else if (name == "referredByLabel") {
				m_linkedPlayerNameLabel = element as RxTextLabel;
				m_linkedPlayerNameLabel.visible = false;
			} else if (name == "claimCode") {
				m_claimCodeButton = element as RxButton;
				m_claimCodeButton.SetLocaleId("label_claim",null);
				m_claimCodeButton.SetCallback(OnClaimCodeButtonClicked);
				m_claimCodeButton.visible = false;
			} else if (name == "errorField") {
				m_errorLabel = element as RxTextLabel;
				m_errorLabel.visible = false;
			} else if (name == "infoLabel") {
				m_infoLabel = element as RxTextLabel;
				m_infoLabel.SetLocaleId("label_enter_referCode_help",null,false);
				m_infoLabel.visible = false;
			} else if (name == "shareCodeLabel") {
				m_inviteLabel = element as RxTextLabel;
				m_inviteLabel.SetLocaleId("guild_invite_button",null,false);
			} else if (name == "inviteFacebook") {
				m_inviteFBButton = element as RxButton;
				// The Facebook invite shows on the fb or local channel. On other channels it shows
				// only on mobile when the player is logged in with a facebook account.
				showFBButton = RxUserCredentials.GetChannel() == "fb" 
					|| RxUserCredentials.GetChannel() == "local";

				RxLog.Info("CHANNEL: " + RxUserCredentials.GetChannel());

				if(!showFBButton) {
					showFBButton = RxTarget.IsMobile() 
								   && RxAccountManager.instance.IsLoggedIn() 
								   && RxAccountManager.instance.GetCurrentAccountType() == "facebook";

				}
				m_inviteFBButton.visible = showFBButton;
				m_inviteFBButton.SetCallback(OnInviteFBClicked);
			} else if (name == "inviteEmail") {
				m_inviteEmailButton = element as RxButton;
				m_inviteEmailButton.SetCallback(OnInviteEmailClicked);
			} else if (name == "inviteSMS") {
				m_inviteSMSButton = element as RxButton;
				m_inviteSMSButton.visible = RxTarget.IsPhone();
				m_inviteSMSButton.SetCallback(OnInviteSMSClicked);
			} else if(name == "referredFriendsLabel") {
				m_referredLabel = element as RxTextLabel;
				m_referredLabel.SetLocaleId("label_referredFriends",null,false);
			} else if(name == "grid") {
				m_referredPlayersGrid = element as RxDataGrid;
			} else if(name == "scrollBar") {
				m_scrollBar = element as RxScrollBarBase;
			} else if (name == "noreferrals") {
				m_noreferralLabel = element as RxTextLabel;
				m_noreferralLabel.visible = false;
			}
		}

		protected override void OnChildrenCreated(bool success){
			base.OnChildrenCreated(success);

			if (success) {
				if (m_referredPlayersGrid != null) {
					m_referredPlayersGrid.SetDataProvider(m_referralsData);

					// With the Facebook button hidden, the email button moves to the midpoint of
					// the two x positions. For example, FB at 100 and email at 300 places email at
					// 200.
					if (!showFBButton && m_inviteFBButton != null && m_inviteEmailButton != null) {
						m_inviteEmailButton.x = (m_inviteFBButton.x + m_inviteEmailButton.x) / 2;
					}
				}
			}
		}

		/// <summary>
		/// The grid listener is weak, and both listeners are removed in OnRemovedFromStage. The
		/// playerReferred listener lets a claim made while the view is open swap the input for the
		/// referrer's name.
		/// </summary>
		protected override void OnAddedToStage(){
			base.OnAddedToStage();

			if (m_referredPlayersGrid != null) 
			{
				m_referredPlayersGrid.SetScrollBarComponent(m_scrollBar, false);
				m_referredPlayersGrid.addEventListener("RxBoundsUpdate", RefreshGrid, false, 0, true);
			}
			RxSocial.instance.addEventListener("playerReferred", OnReferredByChange);

		}

		/// <summary>
		/// A null or empty referrer key means no referrer yet, so the claim controls are shown;
		/// otherwise the referrer's screen name replaces them. The claim parts are used without
		/// null checks, so they must already exist.
		/// </summary>
		public virtual void OnReferredByChange(RxSocialEvent e){
			string gukey = RxSocial.instance.GetReferredByGukey();

			if (gukey == null || gukey == string.Empty) {
				m_pasteCodeInput.visible = true;
				m_pasteTextBkg.visible = true;
				m_claimCodeButton.visible = true;
				m_infoLabel.visible = true;

				// A player who has already completed the referral trigger mission cannot be
				// referred. The error replaces the help text, and both the input and the claim
				// button are disabled.
				if(RxMissionManager.instance.HasCompletedReferralTrigger()){
					m_errorLabel.SetLocaleId("label_error_tooHighForReferral",null,false);
					m_errorLabel.visible = true;
					m_infoLabel.visible = false;
					m_claimCodeButton.enabled = false;
					m_pasteCodeInput.SetEnabled(false);
				}
			} else {
				string screenName = RxSocial.instance.GetReferredByScreenName();
				m_linkedPlayerNameLabel.text = screenName;
				m_linkedPlayerNameLabel.visible = true;
				if(m_linkedCodeLabel != null) {
					m_linkedCodeLabel.visible = true;
				}
				m_linkCodeLabel.visible = false;
				m_pasteCodeInput.visible = false;
				m_pasteTextBkg.visible = false;
				m_claimCodeButton.visible = false;
				m_infoLabel.visible = false;
			}
		}

		protected override void OnRemovedFromStage(){
			if (m_scrollBar != null) 
			{
				m_scrollBar.EndScroll();
			}

			if (m_referredPlayersGrid != null) {
				m_referredPlayersGrid.SetSelectedIndex(-1);
				m_referredPlayersGrid.removeEventListener("RxBoundsUpdate", RefreshGrid, false);
			}

			RxSocial.instance.removeEventListener("playerReferred", OnReferredByChange);

			base.OnRemovedFromStage();
		}

		/// <summary>
		/// Replaces the list data, sorted by ascending player level, and rebinds the grid. A null
		/// or empty array shows the no-referrals label. The referral-state display below runs only
		/// when the grid part exists.
		/// </summary>
		public virtual void SetupReferralsList(_root.Array referrals){
			m_referralsData = new RxArrayCollection();
			// sort is only called on a non-null array; a null array is left unsorted and shows the
			// empty label below.
			if(referrals != null) {
				m_referralsData.SetSource(referrals.sort(orderPlayerLevel),true);
			}
			if(referrals == null || referrals.length == 0)
			{
				m_noreferralLabel.visible = true;
			}
			if(m_referredPlayersGrid != null) {
				m_referredPlayersGrid.SetDataProvider(m_referralsData);
				m_referredPlayersGrid.SetTouchScrollingEnabled(true, true);
				if(m_scrollBar != null) 
				{
					m_referredPlayersGrid.SetScrollBarComponent(m_scrollBar, false);
				}


				// Follows the same rules as OnReferredByChange, except that this linked branch
				// does not hide the claim controls.
				string gukey = RxSocial.instance.GetReferredByGukey();

				if (gukey == null || gukey == string.Empty) {
					m_pasteCodeInput.visible = true;
					m_pasteTextBkg.visible = true;
					m_claimCodeButton.visible = true;
					m_infoLabel.visible = true;

					if(RxMissionManager.instance.HasCompletedReferralTrigger()){
						m_errorLabel.SetLocaleId("label_error_tooHighForReferral",null,false);
						m_errorLabel.visible = true;
						m_infoLabel.visible = false;
						m_claimCodeButton.enabled = false;
						m_pasteCodeInput.SetEnabled(false);
					}
				} else {
					string screenName = RxSocial.instance.GetReferredByScreenName();
					RxLog.Info("REFERRED BY " + gukey + " screen name: " + RxSocial.instance.GetReferredByScreenName());
					if(m_linkedCodeLabel != null) {
						m_linkedCodeLabel.visible = true;
					}
					m_linkCodeLabel.visible = false;
					m_linkedPlayerNameLabel.text = screenName;
					m_linkedPlayerNameLabel.visible = true;
				}

			}
		}

		/// <summary>
		/// Sort comparison that reads each entry's rumPlayer stats and counts missing stats as
		/// level 0. For example, levels 5 and 12 return -1, so the level-5 player comes first;
		/// equal levels return 0.
		/// </summary>
		private int orderPlayerLevel(dynamic p1, dynamic p2)
		{
			RxPlayerStats_Data p1Stat = RxPlayerStatsManager.instance.Get(p1.rumPlayer);
			RxPlayerStats_Data p2Stat = RxPlayerStatsManager.instance.Get(p2.rumPlayer);
			int p1level = (p1Stat != null) ? (int)p1Stat.playerLevel : 0;
			int p2level = (p2Stat != null) ? (int)p2Stat.playerLevel : 0;

			if (p1level < p2level) 
			{
				return -1;
			} 
			else if (p1level > p2level) 
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Redraws the grid cells when its bounds change. The default parameter allows a call
		/// without an event.
		/// </summary>
		protected virtual int RefreshGrid(Event event_ = null){
			m_referredPlayersGrid.RefreshCells();
			return 0;
		}

		/*
		 *  INPUT
		 * 
		 */

		private void OnTextInputFocusOut()
		{
			this.UpdateState();
		}
		
		private void OnTextInputTextChanged()
		{
			this.UpdateState();
		}
		
		/// <summary>
		/// While the field has focus, reads the live text from the text input manager; otherwise
		/// reads the control's own text. The claim button is enabled only if the text passes
		/// IsValidScreenName and the referral trigger mission is not complete.
		/// </summary>
		private void UpdateState()
		{
			string newText = null;
			
			if (RxTextInputManager.instance.IsFocused(m_pasteCodeInput))
			{
				newText = RxTextInputManager.instance.GetCurrentText();

				if(m_errorLabel != null) {
				
					// Typing clears any earlier error and brings back the help text.
					m_errorLabel.visible = false;
					m_infoLabel.visible = true;

				}
			}
			else
			{
				newText = m_pasteCodeInput.text;
			}

			bool isValid = RxSocial.IsValidScreenName(newText);
			if (m_claimCodeButton != null)
			{
				m_claimCodeButton.enabled = isValid && !RxMissionManager.instance.HasCompletedReferralTrigger();
			}
		}

		
		/// <summary>
		/// Validation runs only when the error label exists. The code must differ from the player's
		/// own ID, parse with RxGukey.FromString without throwing, match the player's ID in length
		/// and belong to a player known to RxPlayerStatsManager. Each failure shows an error and
		/// returns without sending.
		/// </summary>
		public virtual void OnClaimCodeButtonClicked(){
			RxLog.Debug ("Claim code is clicked with ID " + m_pasteCodeInput.text);

			if (m_errorLabel != null){
				if(m_pasteCodeInput.text == RxUserCredentials.GetID()){
					m_errorLabel.SetLocaleId ("label_error_refer_self",null,false);
					m_errorLabel.visible = true;
					m_infoLabel.visible = false;
					return;
				} else {
					try{
						// The parsed value is not used; parsing only lets the catch below reject
						// malformed codes.
						RxGukey gukey = RxGukey.FromString(m_pasteCodeInput.text);

						if (m_pasteCodeInput.text.Length == RxUserCredentials.GetID().Length && RxPlayerStatsManager.instance.Get (m_pasteCodeInput.text) != null)
						{
							m_errorLabel.visible = false;
						} else {
							m_errorLabel.SetLocaleId ("label_error_refer_invalidGukey",null,false);
							m_errorLabel.visible = true;
							m_infoLabel.visible = false;
							return;
						}
					} catch(Exception e){
						RxLog.Debug("Error caught during gukey from string");
						m_errorLabel.SetLocaleId ("label_error_refer_invalidGukey",null,false);
						m_errorLabel.visible = true;
						m_infoLabel.visible = false;
						return;
					}
				}
			}

			// The typed code is sent as the referrer and the current user as the referred player.
			// The display is not changed here; OnReferredByChange updates it when a playerReferred
			// event arrives.
			RxSocial_CreateReferral rmsg = new RxSocial_CreateReferral();
			rmsg.fromPlayerGukey = m_pasteCodeInput.text;
			rmsg.toPlayerGukey = RxUserCredentials.GetID ();
			RxTransactionServer.instance.SendMessage (rmsg);
		}

		

		private void OnInviteSMSClicked(){

		}

		private void OnInviteEmailClicked(){
			Rx3DDialogManager.instance.ShowInviteFriendToKRDialog("referafriend");
		}

		private void OnInviteFBClicked(){
			Rx3DDialogManager.instance.ShowInviteFriendsPanel("referafriend");
		}
	}
}
