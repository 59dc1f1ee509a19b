/*
 * Builds a tooltip for another player from the chat skin, fills it from an RxFriend, and turns
 * each button press into a party, chat, friendship, report or block request keyed by GetRumKey.
 * Skin parts arrive through OnSkinPartAdded and are kept in fields. UpdateDisplay redraws from
 * m_friend and runs from both SetData and OnChildrenCreated, because the data may be set before or
 * after the skin exists. It does nothing until both are present, and each handler hides the
 * tooltip after acting.
 */
using System;
using PlayScript;
using engine.social;
using game.core;
using game.messages.playerStats;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.social
{
	/// <summary>
	/// Tooltip for another player, shown from a chat line or a social notification: portrait,
	/// name and level, and buttons to invite the player to the party, whisper, befriend, report
	/// or block. The data is an RxFriend, or an object with "friend" (and "context", the panel it
	/// was opened from). Pressing a button acts on the player and closes the tooltip.
	/// </summary>
	public class RxFriendInfoTooltip : RxTooltipBase
	{
		private const string DEFAULT_XFL_FILE_NAME = "chat";
		private const string DEFAULT_XFL_SYMBOL_NAME = "friendTooltip";

		protected RxBitmap m_portrait;
		protected RxTextLabel m_nameLabel;
		protected RxTextLabel m_levelLabel;
		protected RxButton m_inviteButton;
		protected RxButton m_chatButton;
		protected RxButton m_addFriendButton;
		protected RxButton m_reportButton;
		protected RxButton m_blockButton;

		private RxFriend m_friend;

		/// <summary>
		/// The tooltip class given to RxUI3DElement.SetTooltip is created through this constructor.
		/// </summary>
		public RxFriendInfoTooltip() : this(null, null, false)
		{
		}

		public RxFriendInfoTooltip(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
			// Kept apart from xflFileName so that Show can fall back to the chat skin when the
			// constructor got no file, as with the parameterless one.
			m_defaultXFLFileName = DEFAULT_XFL_FILE_NAME;
			m_defaultXFLSymbolName = DEFAULT_XFL_SYMBOL_NAME;
			// Unlike other tooltips this one has buttons.
			mouseChildren = true;
			mouseEnabled = true;
		}

		public override void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			// The skin is requested here rather than in the constructor, so a tooltip built
			// without a file name gets the default chat symbol just before it appears.
			if (xflFileName == null)
			{
				CreateFromXFL(m_defaultXFLFileName, m_defaultXFLSymbolName);
			}
			base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Each button gets its label id and click handler as its part arrives; names not
			// handled here go to the base class.
			switch (name)
			{
				case "portrait":
					m_portrait = element as RxBitmap;
					break;
				case "nameLabel":
					m_nameLabel = element as RxTextLabel;
					break;
				case "levelLabel":
					m_levelLabel = element as RxTextLabel;
					break;
				case "inviteButton":
					m_inviteButton = element as RxButton;
					m_inviteButton.SetLocaleId("friend_menu_label_invite");
					m_inviteButton.SetCallback(new Action(OnInviteButtonClicked));
					break;
				case "chatButton":
					m_chatButton = element as RxButton;
					m_chatButton.SetLocaleId("friend_menu_label_chat");
					m_chatButton.SetCallback(new Action(OnChatButtonClicked));
					break;
				case "addFriendButton":
					m_addFriendButton = element as RxButton;
					m_addFriendButton.SetLocaleId("friend_menu_label_make_friend");
					m_addFriendButton.SetCallback(new Action(OnAddFriendButtonClicked));
					break;
				case "reportButton":
					m_reportButton = element as RxButton;
					m_reportButton.SetLocaleId("dialog_inspector_report_abuse");
					m_reportButton.SetCallback(new Action(OnReportButtonClicked));
					break;
				case "blockButton":
					m_blockButton = element as RxButton;
					m_blockButton.SetLocaleId("dialog_inspector_block");
					m_blockButton.SetCallback(new Action(OnBlockButtonClicked));
					break;
				default:
					base.OnSkinPartAdded(name, element);
					break;
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// Skipped on failure, since the part fields would be missing; on success this catches
			// up with data set earlier, while UpdateDisplay was still returning early.
			if (success)
			{
				UpdateDisplay();
			}
		}

		public override void SetData(object data)
		{
			base.SetData(data);
			RxFriend friend = data as RxFriend;
			// When data is neither an RxFriend nor carries one under friend, m_friend becomes null
			// and UpdateDisplay returns early, so the fields keep what they last showed.
			if (friend == null && data != null && Dynamic.hasOwnProperty(data, "friend"))
			{
				friend = ((dynamic)data).friend as RxFriend;
			}
			m_friend = friend;
			UpdateDisplay();
		}

		protected virtual void UpdateDisplay()
		{
			if (!m_childrenCreated || m_friend == null)
			{
				return;
			}
			string rumKey = m_friend.GetRumKey();
			// Stats may not be loaded for this key yet; then stats is null and the level label is
			// left empty.
			RxPlayerStats_Data stats = RxPlayerStatsManager.instance.Get(rumKey);
			RxPartyManager partyManager = RxPartyManager.instance;
			if (m_portrait != null)
			{
				m_portrait.SetUrlToFriendPortrait(m_friend);
			}
			if (m_nameLabel != null)
			{
				m_nameLabel.text = m_friend.GetUILabel(true);
			}
			if (m_levelLabel != null)
			{
				m_levelLabel.text = stats == null ? string.Empty : RxUtils.UintToString(stats.playerLevel);
			}
			if (m_inviteButton != null)
			{
				// Invite is enabled only for an online player who has no party index (-1), and
				// only when the party manager allows invites; an online friend at party index 2,
				// for example, gets a disabled button.
				m_inviteButton.SetEnabled(m_friend.IsOnline() && partyManager.GetPartyIndexForRumKey(rumKey) == -1 && partyManager.CanInviteFriendsToParty());
			}
			if (m_chatButton != null)
			{
				// Visibility follows whether chat is enabled at all, while being offline only
				// disables the button.
				m_chatButton.visible = RxChatManager.instance.IsChatUIEnabled();
				m_chatButton.SetEnabled(m_friend.IsOnline());
			}
			if (m_addFriendButton != null)
			{
				// Hidden when either of the two friend checks says the player is already a friend.
				m_addFriendButton.visible = !m_friend.IsFacebookFriend() && !m_friend.IsRumbleFriend();
			}
			if (m_reportButton != null)
			{
				m_reportButton.SetEnabled(RxSocial.instance.CanReportPlayer(rumKey));
			}
			if (m_blockButton != null)
			{
				m_blockButton.SetEnabled(!RxSocial.instance.IsPlayerBlocked(rumKey));
			}
			InvalidateBounds();
		}

		/// <summary>
		/// All five handlers check m_friend, pass the key from GetRumKey, and then hide without
		/// animation, even when no friend was set.
		/// </summary>
		private void OnInviteButtonClicked()
		{
			if (m_friend != null)
			{
				RxPartyManager.instance.SendPartyInvite(m_friend.GetRumKey(), "normal");
			}
			Hide(false);
		}

		private void OnChatButtonClicked()
		{
			if (m_friend != null)
			{
				Rx3DDialogManager.instance.StartChatConversation(m_friend.GetRumKey());
			}
			Hide(false);
		}

		private void OnAddFriendButtonClicked()
		{
			if (m_friend != null)
			{
				RxSocial.instance.OfferRumbleFriendship(m_friend.GetRumKey(), null, "chat");
			}
			Hide(false);
		}

		private void OnReportButtonClicked()
		{
			if (m_friend != null)
			{
				RxSocial.instance.ReportPlayer(m_friend.GetRumKey(), "chat");
			}
			Hide(false);
		}

		private void OnBlockButtonClicked()
		{
			if (m_friend != null)
			{
				RxSocial.instance.BlockPlayer(m_friend.GetRumKey(), "chat");
			}
			Hide(false);
		}
	}
}
