/*
 * Builds a friend notification whose text, buttons and behavior all depend on a numeric type fixed
 * at construction. After the skin loads, OnChildrenCreated calls SetFriend, which takes the
 * message string id, button labels and locale parameters from three switch methods keyed on that
 * type, and sets the friend portrait and tooltip. Accept and decline clicks run party actions for
 * the online and party-invite-received types unless the base class holds a custom callback.
 * Showing and hiding are 0.4 second alpha fades.
 */
using System;
using game.messages.party;
using playscript;
using Array = _root.Array;
using flash.events;

using engine.core;
using engine.asset;
using engine.tween;
using engine.tween.easing;
using engine.social;
using game.localization;
using game.ui3d.controls;
using game.ui.core;
using game.ui3d.social;
using game.core;
using game.messages.playerStats;

namespace game.ui3d.hud
{
	/**
	 * @class  RxSocialNotification
	 * @brief  Notification for showing the user which friends are available and which are unavailable
	 */
	public class RxSocialNotification : RxNotification
	{
		/// <summary>
		/// None of the switch methods below handles this value, so it yields no message, no buttons
		/// and no locale parameters.
		/// </summary>
		public const int TYPE_INVALID = -1;
		public const int TYPE_PARTY_INVITE_RECEIVED = 0;
		public const int TYPE_ONLINE = 1;
		public const int TYPE_FRIEND_REQUEST_RECEIVED = 2;
		public const int TYPE_FRIEND_REQUEST_SENT = 3;
		public const int TYPE_FRIEND_REQUEST_ACCEPTED = 4;
		public const int TYPE_FRIEND_REQUEST_DECLINED = 5;
		public const int TYPE_PARTY_INVITE_SENT = 6;
		public const int TYPE_JOIN_REQUEST_SENT = 7;
		public const int TYPE_JOIN_REQUEST_ACCEPTED = 8;
		public const int TYPE_PARTY_INVITE_CANCELED = 9;
		public const int TYPE_FRIEND_DIED = 10;
		public const int TYPE_IN_PARTY = 11;
		public const int TYPE_LEFT_PARTY = 12;
		public const int TYPE_JOIN_REQUEST_FAILED_GONE = 13;
		public const int TYPE_JOIN_REQUEST_FAILED_FULL = 14;
		public const int TYPE_PARTY_INVITE_WRONG_VERSION = 15;
		public const int TYPE_INVITE_FAILED_PLAYER_IN_PVP = 16;
		public const int TYPE_INVITE_FAILED_PLAYER_IN_PET_RAID = 17;
		public const int TYPE_INVITE_FAILED_PLAYER_IN_GUILD_RAID = 18;
		public const int TYPE_INVITE_FAILED_PLAYER_BUSY = 19;
		public const int TYPE_INVITE_FAILED_PLAYER_IN_QUEUE = 20;
		public const int TYPE_INVITE_FAILED_INCOMPATIBLE_SERVER = 21;

		/// <summary>
		/// Both fields are set only by the constructor; SetFriend reads these fields, not its
		/// arguments, for the message and portrait.
		/// </summary>
		private RxFriend m_friend;
		private int m_type;

		public RxSocialNotification(int type, RxFriend friend) : base("globals", "notifications/friendInviteNotification")
		{
			m_type = type;
			m_friend = friend;
			mouseEnabled = true;
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);

			if (success) 
			{
				SetFriend(m_friend, m_type);

				// The level label is filled only for friend-online notifications, and only when
				// stats exist for the friend with a nonzero level; otherwise its visibility stays
				// as the skin set it.
				if (m_levelLabel != null && m_type == TYPE_ONLINE)
				{
					RxPlayerStats_Data playerStats = RxPlayerStatsManager.instance.Get(m_friend.GetRumKey());

					if (playerStats != null && playerStats.playerLevel != 0)
					{
						m_levelLabel.text = RxLocalizationManager.FormatNumber(playerStats.playerLevel);
						m_levelLabel.visible = true;
					}
				}
			}
		}

		public virtual int GetType()
		{
			return m_type;
		}

		public virtual RxFriend GetFriend()
		{
			return m_friend;
		}

		public virtual void SetFriend(RxFriend friend, int type)
		{
			// Does nothing when no friend was given. The friend argument only feeds the tooltip
			// data, and the type argument only decides whether the icon is interactive; everything
			// else comes from m_friend and m_type.
			if(m_friend != null)
			{
				SetNotificationData(GetMessageStringIdForType(), null, GetButtonLabelStringIdsForType(), GetLocaleParamsForType());

				if(m_icon != null)
				{
					m_icon.SetUrlToFriendPortrait(m_friend);

					// Only the two types that have action buttons get a clickable portrait with a
					// friend info tooltip; every other type removes the tooltip and ignores the
					// mouse.
					if (type == TYPE_ONLINE || type == TYPE_PARTY_INVITE_RECEIVED)
					{
						m_icon.mouseEnabled = true;
						m_icon.SetTooltip( _root.Object_fn.Object("friend", friend, "context", 1), "top", null, typeof(RxFriendInfoTooltip), "chat", "friendTooltip", -1, 0, 1u );
					}
					else
					{
						m_icon.mouseEnabled = false;
						m_icon.DeleteTooltip();
					}
				}
				if(m_iconContainer != null) m_iconContainer.visible = true;
			}
		}

		private Array GetButtonLabelStringIdsForType()
		{
			// Friend online gets one invite button, and a received party invite gets accept and
			// decline buttons; every other type returns null.
			switch(m_type)
			{
				case TYPE_ONLINE: return _root.Array_fn.Array("LABEL_INVITE");
				case TYPE_PARTY_INVITE_RECEIVED:
				{
					return _root.Array_fn.Array("label_accept", "LABEL_DECLINE");
				} break;
			}

			return null;
		}
		
		private string GetMessageStringIdForType()
		{
			if(m_friend == null)
				return null;

			switch(m_type)
			{
				case TYPE_PARTY_INVITE_RECEIVED: 
				{
					// The message depends on the pending invite: kind "normal" reads as a party
					// invite, and any other kind reads as a join request. With no pending invite
					// from this friend the result is null.
					RxParty_GotInvite inviteFromFriend = RxPartyManager.instance.GetPartyInviteFromFriend(m_friend.GetRumKey());

					if(inviteFromFriend != null)
					{
						if( inviteFromFriend.kind == "normal" )
						{
							return "message_party_invite_received";
						}
						else
						{
							return "message_join_request_received";
						}
					}

					return null;
				}

				case TYPE_ONLINE: 						return "message_friend_online"; break;
				case TYPE_FRIEND_REQUEST_RECEIVED: 		return "message_friend_request_received"; break;
				case TYPE_FRIEND_REQUEST_SENT: 			return "message_friend_request_sent"; break;
				case TYPE_FRIEND_REQUEST_ACCEPTED: 		return "message_friend_request_accepted"; break;
				case TYPE_FRIEND_REQUEST_DECLINED: 		return "message_friend_request_declined"; break;
				case TYPE_PARTY_INVITE_SENT: 			return "message_party_invite_sent"; break;
				case TYPE_JOIN_REQUEST_SENT: 			return "message_join_request_sent"; break;
				case TYPE_JOIN_REQUEST_ACCEPTED:		return "message_join_request_accepted"; break;
				case TYPE_PARTY_INVITE_CANCELED:		return "message_party_invite_canceled"; break;
				case TYPE_PARTY_INVITE_WRONG_VERSION:	return "message_party_invite_version_old"; break;
				case TYPE_FRIEND_DIED:					return "message_friend_died"; break;
				case TYPE_IN_PARTY:						return "message_friend_join_party"; break;
				case TYPE_LEFT_PARTY:					return "message_friend_leave_party"; break;
				case TYPE_JOIN_REQUEST_FAILED_GONE:		return "message_join_request_failed_gone"; break;
				case TYPE_JOIN_REQUEST_FAILED_FULL:		return "message_join_request_failed_full"; break;
				case TYPE_INVITE_FAILED_PLAYER_BUSY:	return "message_invite_failed_player_busy"; break;
				case TYPE_INVITE_FAILED_PLAYER_IN_GUILD_RAID:	return "message_invite_failed_in_guild_raid"; break;
				case TYPE_INVITE_FAILED_PLAYER_IN_PET_RAID:	return "message_invite_failed_in_pet_raid"; break;
				case TYPE_INVITE_FAILED_PLAYER_IN_PVP:		return "message_invite_failed_in_pvp"; break;
				case TYPE_INVITE_FAILED_PLAYER_IN_QUEUE:	return "message_invite_failed_player_in_queue"; break;
				case TYPE_INVITE_FAILED_INCOMPATIBLE_SERVER:	return "message_invite_failed_server_version"; break;

			}
		
			// Reached for TYPE_INVALID and for any value outside the listed constants.
			return null;
		}

		private Array GetLocaleParamsForType()
		{
			if(m_friend == null) return null;

			// Every type from 0 to 21 gets the same single locale parameter, the friend's UI
			// label; any other value returns null.
			switch(m_type)
			{
				case TYPE_PARTY_INVITE_RECEIVED: 		
				case TYPE_ONLINE: 						
				case TYPE_FRIEND_REQUEST_RECEIVED: 		
				case TYPE_FRIEND_REQUEST_SENT: 			
				case TYPE_FRIEND_REQUEST_ACCEPTED: 		
				case TYPE_FRIEND_REQUEST_DECLINED: 		
				case TYPE_PARTY_INVITE_SENT: 			
				case TYPE_JOIN_REQUEST_SENT: 			
				case TYPE_JOIN_REQUEST_ACCEPTED:		
				case TYPE_PARTY_INVITE_CANCELED:		
				case TYPE_PARTY_INVITE_WRONG_VERSION:
				case TYPE_FRIEND_DIED:					
				case TYPE_IN_PARTY:						
				case TYPE_LEFT_PARTY:
				case TYPE_JOIN_REQUEST_FAILED_GONE:		
				case TYPE_JOIN_REQUEST_FAILED_FULL:		
				case TYPE_INVITE_FAILED_PLAYER_BUSY:	
				case TYPE_INVITE_FAILED_PLAYER_IN_GUILD_RAID:	
				case TYPE_INVITE_FAILED_PLAYER_IN_PET_RAID:	
				case TYPE_INVITE_FAILED_PLAYER_IN_PVP:		
				case TYPE_INVITE_FAILED_PLAYER_IN_QUEUE:
				case TYPE_INVITE_FAILED_INCOMPATIBLE_SERVER:
					return _root.Array_fn.Array(m_friend.GetUILabel(true));	
			}
			
			return null;
		}

		protected override void OnAcceptButtonClicked()
		{
			// Runs the base handler first. The branches below act only without an accept callback:
			// an online notification sends a normal party invite, a received invite is accepted,
			// and any other type does nothing.
			base.OnAcceptButtonClicked();

			// For custom invites, don't add the default behavior.
			if(m_acceptCallback == null)
			{
				if( m_type == TYPE_PARTY_INVITE_RECEIVED ) 
				{
					RxPartyManager.instance.AcceptPartyInvite(m_friend.GetRumKey());
				}
				else if( m_type == TYPE_ONLINE ) 
				{
					RxPartyManager.instance.SendPartyInvite(m_friend.GetRumKey(), "normal"); //We only want to send normal invites from this place
				}
			}
		}

		protected override void OnDeclineButtonClicked()
		{
			base.OnDeclineButtonClicked();

			// For custom invites, don't add the default behavior.
			if(m_declineCallback == null && m_type == TYPE_PARTY_INVITE_RECEIVED)
			{
				// Decline has a default action only for received party invites, and only when no
				// custom decline callback is set.
				RxPartyManager.instance.DeclinePartyInviteFromPlayer(m_friend.GetRumKey());
			}
		}

		protected override void RunShowAnimation()
		{
			// Alpha is reset to 0 so the fade-in always starts fully transparent; the completion
			// callbacks let the base class finish showing or hiding.
			alpha = 0;
			Tween.to(this, 0.4, _root.Object_fn.Object("alpha", 1f, "onComplete", OnShowAnimationComplete, "ease", Sine.easeIn));
		}

		protected override void RunHideAnimation()
		{
			Tween.to(this, 0.4, _root.Object_fn.Object("alpha", 0f, "onComplete", OnHideAnimationComplete, "ease", Sine.easeOut));
		}
	}
}
