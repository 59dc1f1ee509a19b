/*
 * Row renderer for a guild member list that adds a place number and a context menu of social
 * actions. UpdateMenu builds menu ids from the viewer's relation to the member, and
 * OnMenuItemSelected maps a chosen id back to guild, chat, party or friendship calls. The place
 * label needs both the member data and the guild, so it is refreshed from SetGuild and from
 * UpdateFromData.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using _root;

namespace game.ui3d.guilds.controls
{
	public class RxGuildInspectMemberListRenderer : RxGuildMemberListRendererBase
	{
		private  engine.social.RxGuildData m_guild;

		/// <summary>
		/// Locale ids that double as menu item ids; OnMenuItemSelected compares the chosen item
		/// against them.
		/// </summary>
		private  const string              CHAT = "label_guildmember_chat";

		private  const string              INVITE = "label_guildmember_invite_guild";

		private  const string              INVITE_TO_PARTY = "label_guildmember_inviteparty";

		private  const string              JOIN_PARTY = "label_guildmember_joinparty";

		private  const string              MAKE_FRIEND = "label_guildmember_makefriend";

		public RxGuildInspectMemberListRenderer()
		{
		}

		virtual public void SetGuild(engine.social.RxGuildData guild)
		{
			m_guild = guild;
			UpdatePlace();
		}

		/// <summary>
		/// data is the chosen item id. The menu is hidden after any selection, even a null one, as
		/// long as the row holds a member; chat and party actions need the friend online, and
		/// friendship is only offered to someone not already a friend.
		/// </summary>
		override protected void OnMenuItemSelected(object data)
		{
			game.messages.guild.RxGuild_Member member = this.GetData() as game.messages.guild.RxGuild_Member;
			if (member != null)
			{
				if (data != null)
				{
					engine.social.RxFriend friend = engine.social.RxSocial.instance.GetFriendWithRumKey(member.player, false, null, null, null);
					string itemId = PSConverter.ImplicitToString(data);
					if (itemId == INVITE)
					{
						engine.social.RxGuildInviteManager.instance.InviteToGuild(3u, member.player);
					}
					else if (itemId == CHAT)
					{
						if (friend != null && friend.IsOnline())
						{
							game.ui3d.core.Rx3DDialogManager.instance.StartChatConversation(member.player);
						}
					}
					else if (itemId == INVITE_TO_PARTY)
					{
						if (friend != null && friend.IsOnline())
						{
							engine.social.RxPartyManager.instance.SendPartyInvite(friend.GetRumKey(), "normal");
						}
					}
					else if (itemId == JOIN_PARTY)
					{
						if (friend != null && friend.IsOnline())
						{
							engine.social.RxPartyManager.instance.SendPartyInvite(friend.GetRumKey(), "request");
						}
					}
					else if (itemId == MAKE_FRIEND)
					{
						if (friend != null && !friend.IsRumbleFriend())
						{
							engine.social.RxSocial.instance.OfferRumbleFriendship(friend.GetRumKey(), null, "recently_played", false);
						}
					}
				}
				HideMenu(null);
			}
		}

		/// <summary>
		/// The viewer's own row gets no items; other rows get party items only while the friend is
		/// online and the party manager allows them, plus friendship when not yet friends. An empty
		/// list clears the roll-over cursor and leaves the menu's previous items in place.
		/// </summary>
		override protected void UpdateMenu(game.messages.guild.RxGuild_Member member, bool isCreateMenu)
		{
			_root.Array menuIds = _root.Array_fn.Array();
			if (engine.network.RxUserCredentials.GetID() != member.player)
			{
				engine.social.RxFriend friend = engine.social.RxSocial.instance.GetFriendWithRumKey(member.player, false, null, null, null);
				if (friend != null && friend != null)
				{
					if (friend.IsOnline())
					{
						engine.social.RxPartyManager partying = engine.social.RxPartyManager.instance;
						if (partying.IsInvitable(friend))
						{
							menuIds.push(INVITE_TO_PARTY);
						}
						if (partying.IsJoinable(friend))
						{
							menuIds.push(JOIN_PARTY);
						}
					}
					if (!friend.IsRumbleFriend())
					{
						menuIds.push(MAKE_FRIEND);
					}
				}
			}
			if (menuIds.length > 0)
			{
				m_menu.SetMenuItems(menuIds);
				SetRollOverCursor("interactive");
			}
			else
			{
				SetRollOverCursor(null);
			}
		}

		override protected void UpdateFromData(bool createMenu = false)
		{
			base.UpdateFromData(createMenu);
			UpdatePlace();
		}

		/// <summary>
		/// Shows the member's 1-based position in the guild's member list, e.g. index 4 displays
		/// "5"; nothing changes until data, label and guild are all present.
		/// </summary>
		virtual protected void UpdatePlace()
		{
			game.messages.guild.RxGuild_Member member = this.GetData() as game.messages.guild.RxGuild_Member;
			if (member != null && m_placeLabel != null && m_guild != null)
			{
				int index = m_guild.GetMembers().indexOf(member);
				m_placeLabel.text = string.Empty + PSConverter.ImplicitToString((object)(index + 1));
			}
		}
	}
}
