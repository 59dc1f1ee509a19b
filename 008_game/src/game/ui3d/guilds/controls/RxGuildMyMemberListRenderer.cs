/*
 * Builds and handles the right-click style menu for one row of the player's own guild member list.
 * UpdateMenu collects menu items from the viewer's own grade, the row member's grade and that
 * member's friend, online and party state. OnMenuItemSelected gets the chosen item back and sends
 * it to the guild manager, chat, party or social call it names. Handing over ownership goes
 * through a confirmation alert first. The menu items are the same string constants in both
 * methods, so any item added to the list needs a matching case in the switch.
 */
namespace game.ui3d.guilds.controls
{
	using game.messages.guild;
	using game.ui3d.controls;
	using engine.social;
	using engine.network;
	using game.ui3d.core;
	using PlayScript;
	using PlayScript.DynamicRuntime;
	using flash.events;
	
	public class RxGuildMyMemberListRenderer : RxGuildMemberListRendererBase
	{
		public RxGuildMyMemberListRenderer() : base()
		{
		}
		/// <summary>
		/// Shows a modal caution alert and changes the grade only when button 0 is clicked. Any
		/// button hides the dialog. Nothing is shown if the member is null or the player currently
		/// has no guild.
		/// </summary>
		private void RequestOwnershipChange(RxGuild_Member member)
		{
			var guild = RxGuildManager.instance.GetMyGuild();
			if ((member != null) && (guild != null)) {
				RxAlert alert = new RxAlert(1);
				alert.SetTitleId("guild_caution_dialog_title");
				alert.SetMessageId("guild_ownership_change_dialog_message", new _root.Array(guild.GetName(), guild.GetName()));
				alert.SetAutoHandleEnterKey(true);
				alert.ShowModal();
				alert.SetButtonClickCallback((dialog, buttonIndex) => {
					dialog.Hide();
					if (buttonIndex == 0) {
						RxGuildManager.instance.ChangeGrade(member.player, 2);
					}
				});
			}
		}
		
		/// <summary>
		/// Each constant is both the locale id shown as the menu label and the value the switch in
		/// OnMenuItemSelected matches on.
		/// </summary>
		private const string CHAT = "label_guildmember_chat";
		private const string INVITE_TO_PARTY = "label_guildmember_inviteparty";
		private const string JOIN_PARTY = "label_guildmember_joinparty";
		private const string MAKE_FRIEND = "label_guildmember_makefriend";
		private const string REMOVE = "label_guildmember_remove";
		private const string DEMOTE = "label_guildmember_demote";
		private const string LEADER = "label_guildmember_makeowner";
		private const string OFFICER = "label_guildmember_makeofficer";

		/// <summary>
		/// Works only when the row's data is a guild member; otherwise the call does nothing and
		/// the menu stays open. In every other case the menu is hidden at the end, even when data
		/// is null or no case matches. The friend lookup is done once, before the switch, because
		/// the chat, party and friendship cases all need it. The online and friend checks are run
		/// again here rather than relying on the state seen when the menu was built.
		/// </summary>
		protected override void OnMenuItemSelected(object data)
		{
			RxGuild_Member member = GetData() as RxGuild_Member;
			if (member != null) {
				if (data != null) {
					var friend = RxSocial.instance.GetFriendWithRumKey(member.player);
					switch (PSConverter.ImplicitToString(data)) {
						case REMOVE:
							RxGuildManager.instance.KickPlayer(member.player);
							break;
						case DEMOTE:
							RxGuildManager.instance.ChangeGrade(member.player, (int)RxGuildGrade.MEMBER);
							break;
						case LEADER:
							this.RequestOwnershipChange(member);
							break;
						case OFFICER: 
							RxGuildManager.instance.ChangeGrade(member.player, (int)RxGuildGrade.OFFICER);
							break;
						case CHAT:
							if ((friend != null) && friend.IsOnline()) {
								Rx3DDialogManager.instance.StartChatConversation(member.player);
							}
							break;
						case INVITE_TO_PARTY:
							if ((friend != null) && friend.IsOnline()) {
								RxPartyManager.instance.SendPartyInvite(friend.GetRumKey());
							}

							break;
						// Uses the same invite call as INVITE_TO_PARTY, with an extra "request"
						// argument.
						case JOIN_PARTY: {
							if ((friend != null) && friend.IsOnline()) {
								RxPartyManager.instance.SendPartyInvite(friend.GetRumKey(), "request");
							}
							break;
						}
						case MAKE_FRIEND:
							if ((friend != null) && !(friend.IsRumbleFriend())) {
								// Offer the friendship
								RxSocial.instance.OfferRumbleFriendship(friend.GetRumKey(), null, "recently_played", false);
							}
							break;
					}
				}
				this.HideMenu();
			}
		}
		
		/// <summary>
		/// The player's own row gets no items, so its menu is hidden and it has no rollover cursor.
		/// Only a leader gets remove and make-owner, and demote only for officers. A leader or
		/// officer can promote a plain member. All three grades get the social items, but only for
		/// members found in the friend list. Example: an officer viewing an online friend with chat
		/// enabled who can be invited gets OFFICER, CHAT and INVITE_TO_PARTY, plus MAKE_FRIEND if
		/// they are not yet a rumble friend.
		/// </summary>
		protected override void UpdateMenu(RxGuild_Member member, bool isCreateMenu)
		{
			_root.Array items = new _root.Array();
			if (RxUserCredentials.GetID() != member.player) {
				var selfGrade = RxGuildManager.instance.GetMyGrade();
				if (selfGrade == (int)RxGuildGrade.LEADER) {
					items.push(REMOVE);
					if (member.grade == (uint)RxGuildGrade.OFFICER) {
						items.push(DEMOTE);
					}
					items.push(LEADER);
				}
				
				if ((selfGrade == (int)RxGuildGrade.LEADER) || (selfGrade == (int)RxGuildGrade.OFFICER)) {
					if (member.grade == (uint)RxGuildGrade.MEMBER) {
						items.push(OFFICER);
					}
				}
				
				if ((selfGrade == (int)RxGuildGrade.LEADER) || (selfGrade == (int)RxGuildGrade.OFFICER) || (selfGrade == (int)RxGuildGrade.MEMBER)) {
					var friend = RxSocial.instance.GetFriendWithRumKey(member.player);
					if (friend != null) {
						if (friend.IsOnline()) {
							if (RxChatManager.instance.IsChatUIEnabled()) {
								items.push(CHAT);
							}
							var partyManager = RxPartyManager.instance;
							// Invite and join never both appear; invite is checked first.
							if (partyManager.IsInvitable(friend)) {
								items.push(INVITE_TO_PARTY);
							} else if (partyManager.IsJoinable(friend)) {
								items.push(JOIN_PARTY);
							}
						}
						if (!friend.IsRumbleFriend()) {
							items.push(MAKE_FRIEND);
						}
					}
				}
			}
			// With no items the menu is hidden and the cursor cleared, so the row no longer looks
			// clickable.
			if (items.length > 0) {
				m_menu.SetMenuItems(items);
				this.SetRollOverCursor("interactive");
			} else {
				this.HideMenu();
				this.SetRollOverCursor(null);
			}
		}
	}
}
