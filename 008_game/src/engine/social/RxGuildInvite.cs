/*
 * Wraps one server guild invite, links it to its friend and guild objects, and re-dispatches
 * CHANGE whenever either of them updates. A static map keyed by invite id caches the live invites.
 * Factory creates or refreshes entries from server data, drops invites that involve neither the
 * local player nor the local guild, and raises create events on the guild manager. Remove undoes
 * the links and raises the destroy event. A second static map records players for whom an invite
 * is expected but not yet reported, so they already count as invited.
 */
using System;
using System.Collections;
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
	public class RxGuildInvite : EventDispatcher
	{
		public const string CHANGE = "GuildInviteChangeEvent";

		/// <summary>
		/// Maps invite id to RxGuildInvite. Entries are added by Factory and deleted by Remove.
		/// </summary>
		private static object m_allSeenInvites = _root.Object_fn.Object();

		/// <summary>
		/// Maps player key to true for invites the client expects but the server has not yet
		/// reported. UnregisterInviteExpected clears entries.
		/// </summary>
		private static object m_pendingInvitesByPlayer = _root.Object_fn.Object();

		private static readonly PlayScript.DynamicRuntime.PSGetIndex s_getIndex = new PlayScript.DynamicRuntime.PSGetIndex();

		private static readonly PlayScript.DynamicRuntime.PSSetIndex s_setIndex = new PlayScript.DynamicRuntime.PSSetIndex();

		private game.messages.guild.RxGuild_Invite m_invite;

		private RxGuildData m_guild;

		private RxFriend m_friend;

		/// <summary>
		/// Creation time taken from dateCreated. It is NaN until the constructor sets it, and each
		/// Factory call refreshes it.
		/// </summary>
		private double m_created = Double.NaN;

		/// <summary>
		/// Throws when data is null or when the player or guild it names cannot be resolved. The
		/// guild is linked through SetInvite before the update listeners are attached, and Remove
		/// reverses both.
		/// </summary>
		public RxGuildInvite(game.messages.guild.RxGuild_Invite data)
		{
			if (null == data)
			{
				throw new _root.ArgumentError("data required");
			}
			m_invite = data;
			m_friend = RxSocial.instance.GetFriendWithRumKey(data.player);
			m_guild = RxGuildData.Request(data.guild);
			if (null == m_friend)
			{
				throw new _root.ArgumentError("guild invite null friend");
			}
			if (m_guild == null)
			{
				throw new _root.ArgumentError("guild invite null guild");
			}
			m_guild.SetInvite(this, true);
			m_created = (double)data.dateCreated;
			m_friend.addEventListener("RxFriend_update", new Action<Event>(OnUpdate));
			m_guild.addEventListener("guild_update", new Action<Event>(OnUpdate));
		}

		public static RxGuildInvite GetInvite(string gukey)
		{
			// A null or unknown id gives null instead of throwing.
			return gukey != null && PlayScript.Dynamic.hasOwnProperty(m_allSeenInvites, gukey) ? s_getIndex.GetIndexToUntyped(m_allSeenInvites, gukey) as RxGuildInvite : null;
		}

		public static bool IsInvitePendingForPlayer(string player)
		{
			return PlayScript.Dynamic.hasOwnProperty(m_pendingInvitesByPlayer, player) && PlayScript.DynamicRuntime.PSConverter.ToBoolean(s_getIndex.GetIndexToUntyped(m_pendingInvitesByPlayer, player));
		}

		public static void RegisterInviteExpected(string player)
		{
			// Records nothing when an invite for this player is already cached or when the player
			// is the local user.
			if (GetInviteForPlayer(player) == null && RxUserCredentials.GetID() != player)
			{
				s_setIndex.SetIndexToBoolean(m_pendingInvitesByPlayer, player, true);
			}
		}

		/// <summary>
		/// Counts cached invites by walking the map's values one by one.
		/// </summary>
		public static int GetNInvites()
		{
			int result = 0;
			IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(m_allSeenInvites);
			while (values.MoveNext())
			{
				++result;
			}
			return result;
		}

		public static int GetNGuildInvites()
		{
			int result = 0;
			IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(m_allSeenInvites);
			while (values.MoveNext())
			{
				RxGuildInvite i = PlayScript.DynamicRuntime.PSConverter.UntypedToObject(values.Current) as RxGuildInvite;
				// Counts only invites that involve the local guild and whose player is someone
				// other than the local user.
				if (i != null && i.IsMyGuild() && !i.IsMe())
				{
					++result;
				}
			}
			return result;
		}

		public static _root.Vector<RxGuildInvite> GetInvitesAsVector(int type)
		{
			_root.Vector<RxGuildInvite> result = new _root.Vector<RxGuildInvite>();
			IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(m_allSeenInvites);
			while (values.MoveNext())
			{
				RxGuildInvite invite = (RxGuildInvite)PlayScript.DynamicRuntime.PSConverter.UntypedToObject(values.Current);
				// A negative type returns every invite; otherwise the value must equal
				// GetInviteType, which is 1 for guild-to-player and 2 for the other direction.
				if (type < 0 || type == invite.GetInviteType())
				{
					result.push(invite);
				}
			}
			return result;
		}

		public static bool HasInvites()
		{
			IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(m_allSeenInvites);
			while (values.MoveNext())
			{
				// Returns on the first value found, so the map is never walked in full.
				return true;
			}
			return false;
		}

		public static void UnregisterInviteExpected(string player)
		{
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(PlayScript.Dynamic.hasOwnProperty(m_pendingInvitesByPlayer, player)))
			{
				PlayScript.Support.Delete(m_pendingInvitesByPlayer, player);
			}
		}

		public static bool IsPlayerInvited(string player)
		{
			RxGuildInvite invite = GetInviteForPlayer(player);
			// A player counts as invited while a pending flag is set, even before any server
			// invite exists, or once a guild-to-player invite for them is cached; a cached
			// player-to-guild invite alone does not count.
			return IsInvitePendingForPlayer(player) || (invite != null && invite.m_invite.type == RxGuild_InviteType.GUILD_TO_PLAYER);
		}

		public static RxGuildInvite GetInviteForPlayer(string player)
		{
			// Linear scan that returns the first invite whose player key matches. When one player
			// has several invites, the map's enumeration order decides which is found.
			IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(m_allSeenInvites);
			while (values.MoveNext())
			{
				RxGuildInvite i = PlayScript.DynamicRuntime.PSConverter.UntypedToObject(values.Current) as RxGuildInvite;
				if (i != null && i.GetPlayer().GetRumKey() == player)
				{
					return i;
				}
			}
			return null;
		}

		public static void RetainOnly(_root.Vector<RxGuildInvite> toRetain)
		{
			// Walks every cached id and removes each invite not in toRetain; each Remove also
			// raises a destroy event.
			foreach (string v in RxUtilities.GetKeys(m_allSeenInvites))
			{
				RxGuildInvite id = s_getIndex.GetIndexToReference<RxGuildInvite>(m_allSeenInvites, v);
				if (id != null && toRetain.indexOf(id) < 0)
				{
					id.Remove();
				}
			}
		}

		public static RxGuildInvite Factory(game.messages.guild.RxGuild_Invite data)
		{
			// Looks up an existing invite by id first. A new one is built, cleared of an older
			// invite for the same player in the local guild, and stored only when none exists.
			RxGuildInvite result = GetInvite(data.id);
			bool isNewOrUpdate = false;
			if (result == null && null != data)
			{
				result = new RxGuildInvite(data);
				// Runs before the new invite is stored, so the lookup inside finds an older invite
				// for the same player, not this one.
				RemoveInviteForPlayerHack(result);
				s_setIndex.SetIndexToReference<RxGuildInvite>(m_allSeenInvites, data.id, result);
				isNewOrUpdate = true;
			}
			if (result != null)
			{
				// An existing invite also sets the flag when its stored type equals the incoming
				// type.
				isNewOrUpdate = isNewOrUpdate || (result.m_invite != null && result.m_invite.type == data.type);
				result.m_created = (double)data.dateCreated;
				result.m_invite = data;
				// An invite whose player is not the local user and whose guild is not the local
				// guild is removed at once, so Factory returns null for it.
				if (IsIrrelevantInvite(result))
				{
					result.Remove();
					result = null;
					isNewOrUpdate = false;
				}
				else
				{
					result.OnUpdate();
				}
			}
			// The player key is passed, matching how RegisterInviteExpected stores pending entries.
			UnregisterInviteExpected(data.player);
			// When result is null the flag is false, so the short-circuit keeps result from being
			// dereferenced. Create events also wait until the guild reports it is initialized.
			if (isNewOrUpdate && result.GetGuild().IsInitialized() && RxGuildManager.instance.hasEventListener("GuildInviteCreated"))
			{
				result.NotifyUIOfInviteCreate();
			}
			return result;
		}

		/// <summary>
		/// Raises RxGuildInviteEvent.CREATE on the guild manager, but only when something listens
		/// for it.
		/// </summary>
		public virtual void NotifyUIOfInviteCreate()
		{
			if (RxGuildManager.instance.hasEventListener("GuildInviteCreated"))
			{
				RxGuildManager.instance.dispatchEvent(new RxGuildInviteEvent(this, RxGuildInviteEvent.CREATE));
			}
		}

		private static void RemoveInviteForPlayerHack(RxGuildInvite newInvite)
		{
			// Only a new invite that involves the local guild clears an older one, found by the
			// new invite's player key.
			if (null != newInvite && newInvite.IsMyGuild())
			{
				RemoveInviteForPlayerFromMyGuild(newInvite.m_friend.GetRumKey());
			}
		}

		/**
		* @param playerGukey The GUKEY of the Person that I'm inviting
		*/
		public static bool RemoveInviteForPlayerFromMyGuild(string playerGukey)
		{
			// Removes the invite only when it is tied to the local guild. Returns false when the
			// player has no cached invite or it belongs to another guild.
			RxGuildInvite fromFriendToGuild = GetInviteForPlayer(playerGukey);
			if (fromFriendToGuild != null && fromFriendToGuild.IsMyGuild())
			{
				fromFriendToGuild.Remove();
				return true;
			}
			return false;
		}

		private static bool IsIrrelevantInvite(RxGuildInvite invite)
		{
			return null == invite || (!invite.IsMe() && !invite.IsMyGuild());
		}

		public virtual int GetInviteType()
		{
			// Gives 1 for guild-to-player invites and 2 for every other type.
			return IsGuildToPlayer() ? 1 : 2;
		}

		/// <summary>
		/// Orders by type first, so guild-to-player invites sort first (1 - 2 = -1). The same
		/// invite id gives 0. Then the older creation time comes first, with the difference
		/// truncated to int (5000 vs 3000 gives 2000, so this one sorts after). Remaining ties fall
		/// back to ordinal id order, which never yields 0. A null other gives -1.
		/// </summary>
		public virtual int Compare(RxGuildInvite other)
		{
			if (other != null)
			{
				int result = GetInviteType() - other.GetInviteType();
				if (result != 0)
				{
					return result;
				}
				if (GetRumKey() == other.GetRumKey())
				{
					return 0;
				}
				result = PlayScript.DynamicRuntime.PSConverter.ToInt(m_created - other.m_created);
				if (result != 0)
				{
					return result;
				}
				return string.CompareOrdinal(GetRumKey(), other.GetRumKey()) < 0 ? -1 : 1;
			}
			return -1;
		}

		public virtual bool IsMe()
		{
			return RxUserCredentials.GetID() == m_friend.GetRumKey();
		}

		public virtual bool IsMyGuild()
		{
			RxGuildData myGuild = RxGuildManager.instance.GetMyGuild();
			// False when the local player has no guild; otherwise compares guild keys.
			return myGuild != null && myGuild.GetRumKey() == m_guild.GetRumKey();
		}

		public virtual string GetUILabel(bool fullName)
		{
			// Shows the player's label when a guild invited someone other than the local user, or
			// when a player asked to join the local guild; otherwise shows the guild name.
			return (IsGuildToPlayer() && !IsMe()) || (!IsGuildToPlayer() && IsMyGuild()) ? m_friend.GetUILabel(fullName) : m_guild.GetName();
		}

		/*
        * The invite response argument takes a uint, not a bool.
        */
		public virtual void InviteResponse(bool isAccept)
		{
			// Accept is sent as 0 and decline as 1.
			RxGuildInviteManager.instance.InviteResponse(this, isAccept ? 0u : 1u);
		}

		public virtual RxGuildData GetGuild()
		{
			return m_guild;
		}

		public virtual RxFriend GetPlayer()
		{
			return m_friend;
		}

		public virtual int GetDateCreated()
		{
			// Truncates the stored creation time to int.
			return PlayScript.DynamicRuntime.PSConverter.ToInt(m_created);
		}

		public virtual string GetDateCreatedString()
		{
			_root.Date date = new _root.Date(m_created);
			return ((_root.Object)date).toString();
		}

		public virtual bool IsGuildToPlayer()
		{
			return m_invite.type == RxGuild_InviteType.GUILD_TO_PLAYER;
		}

		public virtual bool WasInviteSentToFriendable()
		{
			// For guild-to-player invites, true when the inviting guild is the local guild. For
			// any other type, true when the invite's player is the local user.
			if (m_invite.type == RxGuild_InviteType.GUILD_TO_PLAYER)
			{
				return RxGuildManager.instance.GetMyGuild() != null && RxGuildManager.instance.GetMyGuild().GetRumKey() == m_guild.GetRumKey();
			}
			return RxUserCredentials.GetID() == m_friend.GetRumKey();
		}

		public virtual string GetRumKey()
		{
			return m_invite.id;
		}

		public virtual string GetPictureUrl(string type = "square")
		{
			return m_guild.GetPictureUrl(type, "square");
		}

		/// <summary>
		/// Every invite leaving the cache should go through here. It unlinks the guild, deletes the
		/// map entry, detaches the update listeners added in the constructor, and raises DESTROY on
		/// the guild manager when something listens.
		/// </summary>
		public virtual void Remove()
		{
			m_guild.SetInvite(null, true);
			PlayScript.Support.Delete(m_allSeenInvites, m_invite.id);
			m_friend.removeEventListener("RxFriend_update", new Action<Event>(OnUpdate));
			m_guild.removeEventListener("guild_update", new Action<Event>(OnUpdate));
			if (RxGuildManager.instance.hasEventListener("GuildInviteDestroyed"))
			{
				RxGuildManager.instance.dispatchEvent(new RxGuildInviteEvent(this, RxGuildInviteEvent.DESTROY));
			}
		}

		/// <summary>
		/// Forwards friend and guild updates, and refreshes from Factory, as one CHANGE event. No
		/// event object is built when nobody listens.
		/// </summary>
		private void OnUpdate(Event e = null)
		{
			if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(hasEventListener(CHANGE)))
			{
				dispatchEvent(new Event(CHANGE));
			}
		}

		public override string toString()
		{
			// The arrow points to the guild for player-to-guild invites and back to the player for
			// any other type.
			return "{id: " + GetRumKey() + " player: " + m_friend.GetUILabel(true) + " " + (m_invite.type == RxGuild_InviteType.PLAYER_TO_GUILD ? "-->" : "<--") + " guild: " + m_guild.GetName() + "}";
		}
	}
}
