/*
 * Row renderer for a pending guild invite or join request, showing the player's portrait, name and
 * state with accept, chat and decline buttons. SetData swaps the tracked invite and its change
 * listener, and UpdateFromData redraws from that invite whenever it changes. The accept and
 * decline callbacks answer through InviteResponse and disable their own button until the next
 * redraw enables it again.
 */
using PlayScript;
using System;
using _root;
using game.ui3d.controls;

namespace game.ui3d.guilds.controls
{
	public class RxGuildInviteListRenderer : RxGuildBaseListRenderer
	{
		private  bool                          m_isSelected;

		private  engine.social.RxGuildInvite   m_invite;

		private  RxBitmap                      m_playerIcon;

		private  RxTextLabel                   m_nameLabel;

		private  RxTextLabel                   m_statusLabel;

		private  RxButton                      m_buttonActionInvite;

		private  RxButton                      m_buttonActionChat;

		private  RxButton                      m_buttonActionDecline;

		/// <summary>
		/// The row itself ignores the mouse while its children still receive it, so the action
		/// buttons stay clickable.
		/// </summary>
		public RxGuildInviteListRenderer() : base()
		{
			mouseEnabled = false;
			mouseChildren = true;
		}

		/// <summary>
		/// Binds skin parts by name and wires each button's tooltip and callback as it arrives;
		/// callbacks read m_invite at click time, so they act on whatever invite the row holds
		/// then.
		/// </summary>
		override protected void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "playerIcon")
			{
				m_playerIcon = element as RxBitmap;
			}
			else
			{
				if (name == "nameLabel")
				{
					m_nameLabel = element as RxTextLabel;
				}
				else
				{
					if (name == "statusLabel")
					{
						m_statusLabel = element as RxTextLabel;
						// The status label starts hidden; UpdateFromData sets its text but nothing
						// here makes it visible.
						m_statusLabel.visible = false;
					}
					else
					{
						if (name == "buttonActionInvite")
						{
							m_buttonActionInvite = element as RxButton;
							m_buttonActionInvite.SetTooltip("guild_invite_accept_tooltip", "top", null, null, null, null, 8, 0d, 0u);
							m_buttonActionInvite.SetCallback((System.Action)delegate() { 
								if (this.m_invite != null)
								{
									m_invite.InviteResponse(true);
									// Disabling after responding stops repeated clicks from
									// sending a second response.
									this.m_buttonActionInvite.SetEnabled(false, true);
								}
							}, null);
						}
						else
						{
							if (name == "buttonActionChat")
							{
								m_buttonActionChat = element as RxButton;
								m_buttonActionChat.SetTooltip("guild_invite_chat_tooltip", "top", null, null, null, null, 8, 0d, 0u);
								m_buttonActionChat.SetCallback((System.Action)delegate() { 
									if (m_invite != null)
									{
										string rumKey = m_invite.GetPlayer().GetRumKey();
										game.ui3d.core.Rx3DDialogManager.instance.StartChatConversation(rumKey);
									}
								}, null);
							}
							else
							{
								if (name == "buttonActionDecline")
								{
									m_buttonActionDecline = element as RxButton;
									m_buttonActionDecline.SetTooltip("guild_invite_cancel_tooltip", "top", null, null, null, null, 8, 0d, 0u);
									m_buttonActionDecline.SetCallback((System.Action)delegate() { 
										if (this.m_invite != null)
										{
											m_invite.InviteResponse(false);
											this.m_buttonActionDecline.SetEnabled(false, true);
										}
									}, null);
								}
							}
						}
					}
				}
			}
		}

		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
		}

		/// <summary>
		/// Returns the tracked invite rather than the base class's stored value, so data that is
		/// not an RxGuildInvite reads back as null.
		/// </summary>
		override public object GetData()
		{
			return m_invite;
		}

		private void UpdateFromData(flash.events.Event e = null)
		{
			if (this.m_invite != null)
			{
				if (m_playerIcon != null)
				{
					m_playerIcon.SetUrlToFriendPortrait(m_invite.GetPlayer());
				}
				if (m_nameLabel != null)
				{
					m_nameLabel.text = m_invite.GetPlayer().GetUILabel(true);
				}
				if (m_statusLabel != null)
				{
					// Guild-to-player invites show guild_invite_state; player-to-guild requests
					// show guild_invite_request_state.
					m_statusLabel.SetLocaleId(!this.m_invite.IsGuildToPlayer() ? "guild_invite_request_state" : "guild_invite_state", null, false);
				}
				if (m_buttonActionInvite != null)
				{
					// Accept is offered only on requests from a player to the guild; both answer
					// buttons are enabled again here after an earlier response disabled them.
					m_buttonActionInvite.visible = !this.m_invite.IsGuildToPlayer();
					this.m_buttonActionInvite.SetEnabled(true, true);
				}
				if (m_buttonActionChat != null)
				{
					m_buttonActionChat.visible = this.m_invite.GetPlayer().IsOnline();
				}
				if (m_buttonActionDecline != null)
				{
					this.m_buttonActionDecline.SetEnabled(true, true);
				}
			}
		}

		override public void SetData(object value)
		{
			base.SetData(value);
			engine.social.RxGuildInvite invite = value as engine.social.RxGuildInvite;
			// Reference comparison: setting the same invite again neither touches listeners nor
			// redraws.
			if ((object)invite != (object)m_invite)
			{
				if (m_invite != null)
				{
					m_invite.removeEventListener("GuildInviteChangeEvent", new System.Action<flash.events.Event>(UpdateFromData), false);
				}
				if (invite != null)
				{
					// Removing before adding leaves exactly one listener on the new invite even if
					// one was already registered.
					invite.removeEventListener("GuildInviteChangeEvent", new System.Action<flash.events.Event>(UpdateFromData), false);
				}
				this.m_invite = invite;
				if (m_invite != null)
				{
					m_invite.addEventListener("GuildInviteChangeEvent", new System.Action<flash.events.Event>(UpdateFromData), false, 0, false);
				}
				// Redraws at once; with a null invite UpdateFromData changes nothing, so the parts
				// keep their previous content.
				UpdateFromData(null);
			}
		}
	}
}
