/*
 * Singleton that sends guild invite messages to the transaction server and applies the server's
 * invite replies to the RxGuildInvite cache. Reset must be called with a server before any send
 * method, because it stores the server and registers the two reply handlers. Outgoing paths check
 * permissions and pending state through RxGuildManager and RxGuildInvite before sending.
 * OnInviteInfoResponse rebuilds or trims the cache and raises confirmation and refresh events, and
 * OnInviteError reports errors and feeds removal errors back through the same reply path.
 */
using System;
using System.Linq;
using flash.errors;
using flash.events;
using flash.display;
using flash.text;
using flash.geom;
using flash.filters;
using flash.media;
using flash.net;
using flash.ui;
using PlayScript;
using engine.core;
using engine.network;
using engine.tween;
using engine.resource;
using game.data;
using game.scoring;
using flash.system;
using flash.utils;
using game.messages.guild;
using game.network;
using engine.math;

namespace engine.social
{
	public class RxGuildInviteManager : _root.Object
	{
		private static RxGuildInviteManager s_instance;

		private game.network.RxTransactionServer m_server;

		private RxRequestThrottle m_inviteRequestThrottle;

		public static RxGuildInviteManager instance => s_instance;

		public RxGuildInviteManager()
		{
			// A second instance only logs an error, then replaces the first as the shared
			// instance.
			if (null != s_instance)
			{
				RxLog.Error("Duplicate RxGuildInviteManager was instantiated.");
			}
			s_instance = this;
			// Throttles invite-list requests. The reply handler resets it, so a new request can go
			// out as soon as a reply arrives.
			m_inviteRequestThrottle = new RxRequestThrottle(1000, "Lost Guild Invite Request Response");
		}

		public virtual void Reset(game.network.RxTransactionServer server)
		{
			m_server = server;
			m_server.AddListener(game.messages.guild.RxGuild_InviteInfoResponse.messageId, new Action<game.messages.guild.RxGuild_InviteInfoResponse>(OnInviteInfoResponse));
			m_server.AddListener(game.messages.guild.RxGuild_InviteError.messageId, new Action<game.messages.guild.RxGuild_InviteError>(OnInviteError));
		}

		public virtual void RequestServerUpdate()
		{
			// Sends the INVITES action only when the throttle lets it through; a blocked call
			// sends nothing.
			if (m_inviteRequestThrottle.TryRequest())
			{
				RxGuild_Action rxg = new RxGuild_Action();
				rxg.action = RxGuild_ClientAction.INVITES;
				m_server.SendMessage(rxg);
			}
		}

		public virtual bool IsAllowedInvite()
		{
			RxGuildManager manager = RxGuildManager.instance;
			// Only officers of an existing guild may invite, and never during an emergency
			// shutdown.
			return manager.GetMyGuild() != null && manager.IsGuildOfficer() && !manager.IsEmergencyShutdown();
		}

		public virtual bool IsAllowedToInvite(RxFriend friend)
		{
			string msg = this.GetNotAllowedToInviteMessageId(friend);
			return msg == null;
		}

		/// <summary>
		/// Returns the message id of the first failing check, or null when the invite is allowed.
		/// The order decides which message is shown: a guild member in a full guild gets the
		/// already-in-guild message, not the no-space one. myGuild is dereferenced only after
		/// IsAllowedInvite has confirmed it is not null.
		/// </summary>
		public virtual string GetNotAllowedToInviteMessageId(RxFriend friend)
		{
			string msg = null;
			RxGuildData myGuild = RxGuildManager.instance.GetMyGuild();
			if (friend == null || friend.GetRumKey() == null || (_root.String.get_length(friend.GetRumKey()) <= 0))
			{
				msg = "guild_error_invite_no_player";
			}
			else if (RxGuildManager.instance.IsEmergencyShutdown())
			{
				msg = "guild_shutdown_message";
			}
			else if (!IsAllowedInvite())
			{
				msg = "guild_invite_disabled";
			}
			else if (RxGuildInvite.IsPlayerInvited(friend.GetRumKey()))
			{
				msg = "guild_error_invite_needed";
			}
			else if (RxGuildManager.instance.GetGuildMember(friend.GetRumKey()) != null)
			{
				msg = "guild_error_invite_already_in_guild";
			}
			else if (myGuild.GetCurPlayers() >= myGuild.GetMaxPlayers())
			{
				msg = "guild_error_invite_yours_no_space";
			}
			else
			{
				// The last check uses cached player stats; a non-empty guildId means the friend
				// already belongs to some guild.
				game.messages.playerStats.RxPlayerStats_Data friendStats = game.core.RxPlayerStatsManager.instance.Get(friend.GetRumKey());
				if (friendStats != null && (friendStats.guildId != null && _root.String.get_length(friendStats.guildId) != 0))
				{
					msg = "guild_error_invite_already_in_guild";
				}
			}
			return msg;
		}

		public virtual bool IsAllowedInviteRequest()
		{
			RxGuildManager manager = RxGuildManager.instance;
			// Only a player without a guild may ask to join one.
			return manager.GetMyGuild() == null;
		}

		public virtual void InviteResponse(RxGuildInvite invite, uint response)
		{
			RxGuild_InviteResponse msg = new RxGuild_InviteResponse();
			msg.id = invite.GetRumKey();
			msg.action = response;
			m_server.SendMessage(msg);
		}

		public virtual int InviteToGuild(uint uiOrigin, string playerGukey)
		{
			// Wraps the single key in an array and returns the same code as the multi-player path.
			return InviteToGuildMulti(uiOrigin, _root.Array_fn.Array(new string[] {playerGukey}));
		}

		public virtual int InviteToGuildMulti(uint uiOrigin, _root.Array playerGukeys)
		{
			// 13 is the no-error code used throughout this method; an empty list returns it
			// unchanged.
			int result = 13;
			RxGuildManager manager = RxGuildManager.instance;
			_root.Vector<string> invites = new _root.Vector<string>();
			string player = null;
			uint errorBits = 0U;
			foreach (object currentPlayer in playerGukeys)
			{
				player = PlayScript.DynamicRuntime.PSConverter.ToString(currentPlayer);
				int errorCode = 13;
				RxGuildInvite invite = RxGuildInvite.GetInviteForPlayer(player);
				// Checks run in order: an existing member gives 7, an empty key 12, an already
				// invited player 6. Players passing all three are queued for one batched message.
				if (manager.GetGuildMember(player) != null)
				{
					errorCode = 7;
				}
				else
				{
					if (player == null || _root.String.get_length(player) == 0)
					{
						errorCode = 12;
					}
					else
					{
						if (RxGuildInvite.IsPlayerInvited(player))
						{
							errorCode = 6;
						}
						else
						{
							if (invite != null && invite.GetInviteType() == 0)
							{
								InviteResponse(invite, 0u);
							}
							else
							{
								invites.push(player);
							}
						}
					}
				}
				// Each error code is dispatched at most once per call. Code 7 sets bit 1 << 7 =
				// 128, so a second member in the list raises no second event.
				if (errorCode != 13 && manager.hasEventListener("onGuildInviteError"))
				{
					uint bit = (uint)(1 << errorCode);
					if ((errorBits & bit) == 0)
					{
						manager.dispatchEvent(new RxGuildErrorEvent("onGuildInviteError", errorCode));
						errorBits |= bit;
					}
				}
				// The return value is the code of the last player in the list, not a summary of
				// all of them.
				result = errorCode;
			}
			if (invites.length > 0)
			{
				game.messages.guild.RxGuild_InviteToGuild msg = new game.messages.guild.RxGuild_InviteToGuild();
				msg.players = invites;
				msg.origin = uiOrigin;
				m_server.SendMessage(msg);
				// Only the last key read in the loop is marked as expecting an invite.
				RxGuildInvite.RegisterInviteExpected(player);
			}
			return result;
		}

		// if the invite permissions is just for officers send officers the invite request and show a confirmation to the peasant.
		// if the invite permissions are based on leveling/banks then just send the invite request (pending server approval, of course).
		public virtual void RequestInviteToGuild(uint uiOrigin, string gukey)
		{
			// A null or empty key sends nothing.
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(gukey) && _root.String.get_length(gukey) > 0)
			{
				RxGuildData guildData = RxGuildData.Request(gukey);
				if (guildData != null)
				{
					// Marking the guild lets ReadReceivedInvites request a confirmation when a
					// player-to-guild invite for it arrives later.
					guildData.SetIsExpectingInvite(true);
					game.messages.guild.RxGuild_RequestInvite msg = new game.messages.guild.RxGuild_RequestInvite();
					msg.guild = gukey;
					msg.origin = uiOrigin;
					m_server.SendMessage(msg);
					if (guildData.GetInvitePermissions() == 1u)
					{
						RxGuildManager.instance.dispatchEvent(new RxGuildEvent(guildData, "onGuildRequestInvite"));
					}
				}
			}
		}

		/*
        * guild invite data coming from the server, this is seen when your guild or other guilds invite you to join them from
       */
		private void OnInviteInfoResponse(game.messages.guild.RxGuild_InviteInfoResponse msg)
		{
			// Resetting here lets the next RequestServerUpdate go out at once.
			m_inviteRequestThrottle.Reset();
			_root.Vector<RxGuildInvite> validInvites = ReadReceivedInvites(msg);
			// Type 0 replaces the cache, so any cached invite missing from this reply is removed.
			// Other types keep the cache and remove only the listed ids, the form OnInviteError
			// builds with type 1.
			if (msg.type == 0)
			{
				RxGuildInvite.RetainOnly(validInvites);
			}
			else
			{
				foreach (string id in msg.removed)
				{
					RxGuildInvite invite = RxGuildInvite.GetInvite(id);
					if (invite != null)
					{
						invite.Remove();
					}
				}
			}
			if (RxGuildManager.instance.hasEventListener("guild_invite_event"))
			{
				RxGuildManager.instance.dispatchEvent(new Event("guild_invite_event"));
			}
		}

		private _root.Vector<RxGuildInvite> ReadReceivedInvites(RxGuild_InviteInfoResponse msg)
		{
			_root.Vector<RxGuildInvite> validInvites = new _root.Vector<RxGuildInvite>();
			bool needsConfirmation = false;
			foreach (game.messages.guild.RxGuild_Summary data in msg.guilds)
			{
				// Guild summaries are stored first so the RxGuildData.Request calls below can find
				// the guilds the invites name.
				RxGuildData ignore = RxGuildData.Factory(data);
			}
			foreach (RxGuild_Invite data in msg.invites)
			{
				RxGuildData guildData = RxGuildData.Request(data.guild);
				// A confirmation is needed when a player-to-guild invite names a guild marked as
				// expecting one, or when another invite arrives for a player recorded as pending;
				// that pending record is cleared here.
				if (data.type == RxGuild_InviteType.PLAYER_TO_GUILD)
				{
					needsConfirmation = needsConfirmation || guildData.GetIsExpectingInvite();
				}
				else
				{
					if (RxGuildInvite.IsInvitePendingForPlayer(data.player))
					{
						needsConfirmation = true;
						RxGuildInvite.UnregisterInviteExpected(data.player);
					}
				}
				// Factory returns null for invites that involve neither the local player nor the
				// local guild, and those are left out of the valid list.
				RxGuildInvite invite = RxGuildInvite.Factory(data);
				if (invite != null)
				{
					validInvites.push(invite);
				}
			}
			if (needsConfirmation && RxGuildManager.instance.hasEventListener("guild_invite_confirmation"))
			{
				RxGuildManager.instance.dispatchEvent(new Event("guild_invite_confirmation"));
			}
			return validInvites;
		}

		private void OnInviteError(game.messages.guild.RxGuild_InviteError msg)
		{
			RxGuildManager manager = RxGuildManager.instance;
			bool anyIds = msg.ids.length != 0;
			// Removal handling applies only when the message lists ids.
			bool removedInviteError = anyIds && IsRemoveInviteError((int)msg.error);
			if (RxGuildManager.instance.hasEventListener("onGuildInviteError"))
			{
				RxGuildErrorEvent errorEvent = new RxGuildErrorEvent("onGuildInviteError", (int)msg.error);
				// Ids are attached to the event only for non-removal errors; for removal errors
				// they are used below instead.
				if (removedInviteError == false)
				{
					if (anyIds)
					{
						foreach (string i in msg.ids)
						{
							errorEvent.AddIds((new object[] {i}));
						}
					}
				}
				RxGuildManager.instance.dispatchEvent(errorEvent);
			}
			if (removedInviteError)
			{
				_root.Vector<string> badInvites = msg.ids;
				// The id type says what the ids are. Invite ids are removed from the cache, guild
				// keys lose their expecting-invite mark, and player keys lose their pending flag.
				if (msg.idType == RxGuild_InviteResponseIdType.INVITE)
				{
					RxGuild_InviteInfoResponse removedIds = new RxGuild_InviteInfoResponse();
					removedIds.type = 1u;
					removedIds.removed = badInvites;
					// Going through the reply handler also resets the request throttle and raises
					// guild_invite_event.
					OnInviteInfoResponse(removedIds);
				}
				else
				{
					if (msg.idType == RxGuild_InviteResponseIdType.GUILD)
					{
						foreach (string guildGukey in badInvites)
						{
							RxGuildData guildData = RxGuildData.Request(guildGukey);
							guildData.SetIsExpectingInvite(false);
						}
					}
					else
					{
						if (msg.idType == RxGuild_InviteResponseIdType.PLAYER)
						{
							foreach (string userGukey in badInvites)
							{
								RxGuildInvite.UnregisterInviteExpected(userGukey);
							}
						}
					}
				}
			}
			else
			{
				// NO_INVITE_GUILDLESS without removal ids asks the manager for fresh guild info.
				if (msg.error == RxGuild_InviteErrorType.NO_INVITE_GUILDLESS)
				{
					manager.InfoGuild();
				}
			}
		}

		private bool IsRemoveInviteError(int error)
		{
			// Every code except 0 and 2 counts as a removal error.
			bool should_ignore = false;
			switch (error)
			{
				case 0:
				case 2:
				{
					should_ignore = false;
					break;
				}
				default:
				{
					should_ignore = true;
					break;
				}
			}
			return should_ignore;
		}

		private int OrderInviteByDate(RxGuildInvite left, RxGuildInvite right)
		{
			// Earlier creation times sort first; equal times fall back to Compare, whose type and
			// id rules then decide.
			int leftDate = left.GetDateCreated();
			int rightDate = right.GetDateCreated();
			int sortDiff = leftDate - rightDate;
			if (sortDiff == 0)
			{
				sortDiff = left.Compare(right);
			}
			return sortDiff;
		}
	}
}
