/*
 * Holds one player's social record: identity keys, names, install and friendship flags, online
 * status, per-network profiles and pending friend-request keys. The static factories first ask
 * RxSocial for an existing friend with the same key and reuse it when found, otherwise they create
 * a new one. Either way they then fill it through the initializer that matches the payload shape.
 * Initializers and setters announce changes through INITIALIZED and UPDATE events. Display labels,
 * sort order, staleness and icon URLs are derived from these fields, with the player stats and
 * avatar managers consulted for last-active time and avatar.
 */
using System;
using System.Dynamic;
using flash.geom;
using flash.display;
using flash.events;
using flash.net;
using flash.external;
using flash.text;
using flash.ui;
using flash.utils;

using engine.core;
using engine.resource;
using engine.network;
using game.core;
using game.managers;
using game.messages.playerStats;

namespace engine.social{
	public class RxFriend : EventDispatcher
	{
		public const int STATUS_OFFLINE = 0;
		public const int STATUS_ONLINE = 1;

		private const double PROBE_STALE_THRESHOLD = 30000;
		/// <summary>
		/// Placeholder full name treated as no name: InitializeFromObject will not copy it, and
		/// GetUILabel falls back to the screen name when it sees it.
		/// </summary>
		private const string DEFAULT_NAME = "FullName";

		protected string m_socialId = default(string);
		protected string m_name = default(string);
		protected string m_screenName = default(string);
		protected string m_firstName = default(string);
		protected bool m_installed = default(bool);
		protected int m_playerIndex = default(int);
		protected bool m_isFacebookFriend = default(bool);
		protected bool m_isRumbleFriend = default(bool);
		protected string m_rumKey = default(string);
		protected int m_onlineStatus = default(int);
		/// <summary>
		/// NaN means no probe time was recorded, which IsOnlineStatusStale reports as stale for
		/// anyone who is not a friend.
		/// </summary>
		protected double m_probeTimestamp = Double.NaN;
		/// <summary>
		/// Dynamic object keyed by network name, each value a profile object; created lazily by the
		/// initializers and queried by HasNetworkProfile.
		/// </summary>
		protected dynamic m_profiles = default(dynamic);
		protected bool m_initialized = default(bool);
		protected string m_curClassTitle = default(string);
		protected string m_sentFriendRequestGukey = default(string);
		protected string m_receivedFriendRequestGukey = default(string);
		protected double m_lastActive = Double.NaN;

		public RxFriend() : base()
		{
			m_installed = false;
			m_isFacebookFriend = false;
			m_isRumbleFriend = false;
			m_initialized = false;
			m_onlineStatus = 0;
			// -1 marks last-active as unknown; GetLastActive reports any non-positive value as 0.
			m_lastActive = -1;
			// -1 means no player index; any other value makes IsOnline true whatever the online
			// status is.
			m_playerIndex = -1;
		}

		public virtual string uiLabel
		{
			get
			{
				return this.GetUILabel(true);
			}
		}

		/// <summary>
		/// Returns null for a falsy payload. When rumPlayer is present, its gukey is used to find
		/// an existing friend so the same instance, with its listeners, is updated rather than
		/// duplicated.
		/// </summary>
		static public RxFriend CreateFriendFromObjectFB(dynamic obj, bool installed = default(bool), bool isFacebookFriend = true)
		{
			if (!PS.ToBoolean(obj))
			{
				return null;
			}
			dynamic rumKey = null;
			RxFriend friend = null;
			if (PS.ToBoolean(((dynamic) obj) .rumPlayer))
			{
				rumKey = ((String)((dynamic) ((dynamic) ((dynamic) obj) .rumPlayer) .gukey) );
				friend = RxSocial.instance.GetFriendWithRumKey(rumKey, false, null, null, null);
			}
			if (!PS.ToBoolean(friend))
			{
				friend = new RxFriend();
			}
			friend.InitializeFromObjectFB(obj, installed, isFacebookFriend);
			return friend;
		}


		/// <summary>
		/// fromLocal picks whether the key comes from toPlayer or fromPlayer; InitializeFromObject
		/// makes the matching choice between toPlayerInfo and fromPlayerInfo.
		/// </summary>
		static public RxFriend CreateFriendFromObject(dynamic obj, bool installed = default(bool), bool isFacebookFriend = true, bool fromLocal = true)
		{
			if (!PS.ToBoolean(obj))
			{
				return null;
			}
			RxFriend friend = null;
			var social = engine.social.RxSocial.instance;
			if (fromLocal) {
				friend = social.GetFriendWithRumKey(PlayScript.DynamicRuntime.PSConverter.ToString(((dynamic) obj) .toPlayer), false, null, null, null);
			} else {
				friend = social.GetFriendWithRumKey(PlayScript.DynamicRuntime.PSConverter.ToString(((dynamic) obj) .fromPlayer), false, null, null, null);
			}
			if (!PS.ToBoolean(friend))
			{
				friend = new RxFriend();
			}
			friend.InitializeFromObject(obj, installed, isFacebookFriend, fromLocal);
			return friend;
		}

		/// <summary>
		/// Unlike the other factories, only a null payload is rejected, and gukey is read directly
		/// from the top level of the object.
		/// </summary>
		static public RxFriend CreateFriendFromObjectV2(dynamic obj, bool installed = default(bool))
		{
			if (obj == null)
			{
				return null;
			}
			var rumKey = ((String)((dynamic) ((dynamic) obj) .gukey) );
			RxFriend friend = engine.social.RxSocial.instance.GetFriendWithRumKey(rumKey, false, null, null, null);
			if (!PS.ToBoolean(friend))
			{
				friend = new RxFriend();
			}
			friend.InitializeFromObjectV2(obj, installed);
			return friend;
		}

		public virtual void InitializeFromObjectFB(dynamic obj, bool installed = default(bool), bool isFacebookFriend = true)
		{
			dynamic existing_install = null;
			dynamic rum_player_info = default(dynamic);
			dynamic prof_info = default(dynamic);
			dynamic network = default(dynamic);
			if (!PS.ToBoolean(obj))
			{
				return;
			}
			existing_install = ((dynamic) obj) .installed;
			// A truthy obj.installed wins, otherwise the argument is used; e.g. obj.installed
			// false with installed true gives true, so the payload can never clear a true
			// argument.
			this.m_installed = PS.ToBoolean(!PS.ToBoolean(existing_install) ? installed : existing_install);

			// The flag is only ever set here, never cleared, so a reused friend keeps an earlier
			// true.
			if (isFacebookFriend)
			{
				m_isFacebookFriend = true;
			}
			if (m_profiles == null)
			{
				m_profiles = _root.Object_fn.Object();
			}
			rum_player_info = ((Object)((dynamic) obj) .rumPlayer);
			if (PS.ToBoolean(rum_player_info))
			{
				this.m_rumKey = ((String)(rum_player_info).gukey );
				if (PS.Dynamic.hasOwnProperty(rum_player_info, "screenName"))
				{
					this.m_screenName = ((String)(rum_player_info).screenName );
				}
				if (PS.Dynamic.hasOwnProperty(rum_player_info, "profiles"))
				{
					// Each profile is stored under its own network field; a later profile for the
					// same network overwrites an earlier one.
					var profileValues = PS.Dynamic.GetValueEnumerator(((Object)((dynamic) rum_player_info) .profiles) );
					while (profileValues.MoveNext()){ prof_info = PS.CastUntyped(profileValues.Current);
						m_profiles[((dynamic) prof_info) .network] = prof_info;
					}
				}
			}
			network = ((String)((dynamic) obj) .network );
			// Only the "fb" network supplies the social id, and names are copied only when the
			// useFacebookUsername launch parameter is on.
			if (network=="fb")
			{
				this.m_socialId = ((String)((dynamic) obj) .id );
				if (RxLaunchParameters.GetBoolean("useFacebookUsername")){
					this.m_name = ((String)((dynamic) obj) .name );
					this.m_firstName = ((String)((dynamic) obj) .first_name );
				}
			}
			// Adds a placeholder profile with a null gukey for the payload's network if none
			// exists yet, so HasNetworkProfile for that network becomes true.
			if (PS.ToBoolean(network) && !PS.Dynamic.hasOwnProperty(m_profiles, network))
			{
				m_profiles[network] = new {network= ((dynamic) obj) .network,gukey= (object)null};
			}
			// The flag is set before the events so listeners already see IsLoaded true;
			// INITIALIZED is always sent before UPDATE.
			this.m_initialized = true;
			this.DispatchInitializedEvent();
			this.DispatchUpdateEvent();
		}
		public virtual void InitializeFromObject(dynamic obj, bool installed = default(bool), bool isFacebookFriend = true, bool fromLocal = true)
		{
			dynamic existing_install = default(dynamic);
			dynamic player_prof = default(dynamic);
			dynamic rum_player_info = default(dynamic);
			dynamic prof_info = default(dynamic);
			dynamic network = default(dynamic);
			if (!PS.ToBoolean(obj))
			{
				return;
			}   
			existing_install = ((dynamic) obj) .installed;
			m_installed = PS.ToBoolean(!PS.ToBoolean(existing_install) ? installed : existing_install);

			if (isFacebookFriend)
			{
				m_isFacebookFriend = true;
			}
			if (m_profiles == null)
			{
				m_profiles = _root.Object_fn.Object();
			}

			if (fromLocal) {
				player_prof = ((Object)((dynamic) obj) .toPlayerInfo );
			} else {
				player_prof = ((Object)((dynamic) obj) .fromPlayerInfo );
			}

			rum_player_info = (player_prof);
			if (PS.ToBoolean(rum_player_info))
			{
				this.m_rumKey = ((String)(rum_player_info).gukey );
				if (PS.Dynamic.hasOwnProperty(rum_player_info, "screenName"))
				{
					this.m_screenName = ((String)(rum_player_info).screenName );
				}
				// The full name is copied unless it equals the placeholder; the "fb" branch below
				// may still overwrite it with the Facebook name.
				if (PS.Dynamic.hasOwnProperty(rum_player_info, "fullName") && (DEFAULT_NAME != ((String)(rum_player_info).fullName ) ))
				{
					this.m_name = ((String)(rum_player_info).fullName );
				}
				if (PS.Dynamic.hasOwnProperty(rum_player_info, "profiles"))
				{
					var profileValues = PS.Dynamic.GetValueEnumerator(((Object)((dynamic) rum_player_info) .profiles) );
					while (profileValues.MoveNext()){ prof_info = PS.CastUntyped(profileValues.Current);
						m_profiles[((dynamic) prof_info) .network] = prof_info;
					}
				}
			}
			network = ((String)((dynamic) obj) .network );
			if (network=="fb")
			{
				this.m_socialId = ((String)((dynamic) obj) .id );
				if (RxLaunchParameters.GetBoolean("useFacebookUsername")){
					this.m_name = ((String)((dynamic) obj) .name );
					this.m_firstName = ((String)((dynamic) obj) .first_name );
				}
			}
			if (PS.ToBoolean(network) && !PS.Dynamic.hasOwnProperty(m_profiles, network))
			{
				m_profiles[network] = new {network= ((dynamic) obj) .network,gukey= (object)null};
			}
			this.m_initialized = true;
			this.DispatchInitializedEvent();
			this.DispatchUpdateEvent();
		}

		public virtual void InitializeFromObjectV2(dynamic obj, bool installed = default(bool))
		{
			if (obj == null)
			{
				return;
			}                    
			// The installed argument is ignored here and the friend is always marked installed.
			this.m_installed = true;
			// Both flags are reassigned on every call, so a channel other than "fb" or "rg" clears
			// both.
			this.m_isFacebookFriend = ((String)((dynamic) obj) .channel ) == "fb";
			this.m_isRumbleFriend = ((String)((dynamic) obj) .channel ) == "rg";

			if (m_profiles == null)
			{
				m_profiles = _root.Object_fn.Object();
			}
			this.m_rumKey = ((String)((dynamic) obj) .gukey );
			if (PS.Dynamic.hasOwnProperty(obj, "screenName"))
			{
				this.m_screenName = ((String)((dynamic) obj) .screenName );
			}
			
			var network = ((String)((dynamic) obj) .network );
			if (network=="fb")
			{
				this.m_socialId = ((String)((dynamic) obj) .network_id );
				if (RxLaunchParameters.GetBoolean("useFacebookUsername")){
					this.m_name = ((String)((dynamic) obj) .name );
				}
			}
			if (PS.ToBoolean(network) && !PS.Dynamic.hasOwnProperty(m_profiles, network))
			{
				// Unlike the other initializers, the profile created here carries the real gukey
				// and the network id.
				m_profiles[network] = new {network= ((dynamic) obj) .network,
					gukey= ((dynamic) obj) .gukey,
					id = ((dynamic) obj) .network_id
				};
			}
			this.m_initialized = true;
			this.DispatchInitializedEvent();
			this.DispatchUpdateEvent();
		}
		public virtual bool IsLoaded()
		{
			return m_initialized;
		}
		public virtual bool IsLocalFriend()
		{
			// True when this friend's key equals the current user's credential ID.
			return m_rumKey == RxUserCredentials.GetID();
		}
		public virtual bool IsFacebookFriend()
		{
			return m_isFacebookFriend;
		}
		public virtual void SetIsFacebookFriend(bool value)
		{
			this.m_isFacebookFriend = value;
			this.DispatchUpdateEvent();
		}
		public virtual bool IsRumbleFriend()
		{
			return m_isRumbleFriend;
		}
		public virtual bool IsFriend()
		{
			return m_isRumbleFriend || m_isFacebookFriend;
		}
		public virtual void InviteResponse(bool isAccept)
		{
			if (isAccept)
			{
				RxSocial.instance.AcceptRumbleFriendship(this.GetRumKey(), false);
			}
			else
			{
				RxSocial.instance.DeclineRumbleFriendship(this.GetRumKey());
			}
		}
		/// <summary>
		/// Offline sorts before online (this offline and other online gives -1); otherwise full
		/// labels are compared ordinally, and equal labels give 0. E.g. both online, "Ann" versus
		/// "Bob" gives -1.
		/// </summary>
		public virtual int Compare(RxFriend other)
		{
			if (IsOnline() != other.IsOnline())
			{
				return !IsOnline() ? -1 : 1;
			}
			var leftLabel = this.GetUILabel(true);
			var rightLabel = other.GetUILabel(true);
			if (leftLabel != rightLabel)
			{
				// The labels are known to differ here, so the ordinal result is never 0 and the
				// mapping to 1 or -1 is exact.
				return String.CompareOrdinal(leftLabel, rightLabel) >= 0 ? 1 : -1;
			}
			return 0;
		}

		public virtual void SetIsRumbleFriend(bool value)
		{
			this.m_isRumbleFriend = value;
			this.DispatchUpdateEvent();
		}
		public virtual String GetScreenName()
		{
			return this.m_screenName;
		}
		public virtual void SetScreenName(String value)
		{
			this.m_screenName = value;
			this.DispatchUpdateEvent();
		}
		public virtual String GetCurrentClassTitleID()
		{
			return this.m_curClassTitle;
		}
		public virtual void SetCurrentClassTitle(String value)
		{
			this.m_curClassTitle = value;
			this.DispatchUpdateEvent();
		}
		public virtual String GetUILabel(bool fullName = false)
		{
			// false picks the first name and true the full name; a null or placeholder value falls
			// back to the screen name, then to "". E.g. a null first name with screen name "x"
			// gives "x".
			var label = !PS.ToBoolean( fullName) ? this.m_firstName : this.m_name;
			if (label == null || label == DEFAULT_NAME)
			{
				label = this.m_screenName;
			}
			return (label)!=null ? label : "";
		}
		public virtual void SetName(String fullName, String firstName)
		{
			this.m_name = fullName;
			this.m_firstName = firstName;
			this.DispatchUpdateEvent();
		}
		public virtual void SetPlayerIndex(int index)
		{
			this.m_playerIndex = index;
			this.DispatchUpdateEvent();
		}
		public virtual int GetPlayerIndex()
		{
			return this.m_playerIndex;
		}
		public virtual void SetRumKey(String value)
		{
			this.m_rumKey = value;
			this.DispatchUpdateEvent();
		}
		public virtual String GetRumKey()
		{
			return this.m_rumKey;
		}
		public virtual String GetSocialId()
		{
			return this.m_socialId;
		}
		public virtual void SetOnlineStatus(int status, double probeTimestamp = Double.NaN)
		{
			this.m_onlineStatus = status;
			this.m_probeTimestamp = probeTimestamp;
			// Every status change, including going offline, also stamps last-active with the
			// current time.
			this.SetLastActive( RxDate.Now(false) );
			this.DispatchUpdateEvent();
		}
		/// <summary>
		/// Friends are never stale. Otherwise staleness is the time since the probe compared with
		/// the threshold; e.g. probe at 1000 and now 32000 gives 31000 &gt; 30000, so stale.
		/// </summary>
		public virtual bool IsOnlineStatusStale(double staleThreshold = PROBE_STALE_THRESHOLD)
		{
			if (IsFriend()) {
				return false;
			}
			
			if (Double.IsNaN(m_probeTimestamp))
			{
				return true;
			}
			return RxDate.Now(true) - m_probeTimestamp > staleThreshold;
		}
		public virtual bool IsOnline()
		{
			// Online when the status is 1 or a player index has been assigned.
			return this.m_onlineStatus == 1 || (this.m_playerIndex != -1);
		}
		public virtual int GetOnlineStatus()
		{
			return this.m_onlineStatus;
		}
		public virtual bool HasNetworkProfile(String profileId)
		{
			// Before any initializer has created m_profiles, this returns false; after that it
			// tests whether the key exists.
			return PS.ToBoolean(!PS.ToBoolean(m_profiles) ? m_profiles : PS.Dynamic.hasOwnProperty(this.m_profiles, profileId));
		}
		public virtual String GetPictureUrl(String type = "normal")
		{
			if (!RxLaunchParameters.GetBoolean("useFacebookPortrait"))
			{
				return null;
			}
			// Both the useFacebookPortrait launch parameter and an "fb" profile are required;
			// otherwise callers such as GetIconUrl fall back to the avatar.
			if (this.m_rumKey==null || !this.HasNetworkProfile("fb"))
			{
				return null;
			}
			// Built from the graph base URL and the rum key, with a fixed 100 by 100 size and the
			// current user's token.
			return RxSocial.instance.GetGraphURL() + this.m_rumKey + "/picture?type=" + type + "&width=100&height=100&access_token=" + RxUserCredentials.GetToken();
		}
		public virtual String GetAvatarId()
		{
			String avatarId = null;
			// Looked up by rum key; stays null when the stats manager has no entry for this
			// player.
			RxPlayerStats_Data playerStat = RxPlayerStatsManager.instance.Get(this.m_rumKey);
			if (playerStat != null) {
				avatarId = playerStat.avatarId;
			}
			return avatarId;
		}
		public virtual String GetAvatarUrl()
		{
			return RxAvatarManager.instance.GetUrlForAvatar(this.GetAvatarId());
		}
		public virtual String GetIconUrl(String size = "square")
		{
			var fbUrl = this.GetPictureUrl(size);
			// Falls back to the avatar when no picture URL can be built or the session token is
			// "local".
			if (null == fbUrl || "local" == RxUserCredentials.GetToken())
			{
				return this.GetAvatarUrl();
			}
			return fbUrl;
		}
		public virtual bool GetInstalled()
		{
			return this.m_installed;
		}
		public virtual void SetSentFriendRequestGukey(String value)
		{
			this.m_sentFriendRequestGukey = value;
			this.DispatchUpdateEvent();
		}
		public virtual bool WasInviteSentToFriendable()
		{
			// True once any non-null key has been set; setting null clears it.
			return (m_sentFriendRequestGukey != null);
		}
		public virtual void SetReceivedFriendRequestGukey(String value)
		{
			this.m_receivedFriendRequestGukey = value;
			this.DispatchUpdateEvent();
		}
		public virtual String GetInviteKey()
		{
			return this.m_receivedFriendRequestGukey;
		}
		public virtual String GetReceivedFriendRequestGukey()
		{
			return this.m_receivedFriendRequestGukey;
		}
		public virtual double GetLastActive() {
			// The cached value only moves forward: a newer stats value replaces it and an older
			// one is ignored.
			RxPlayerStats_Data playerStat = RxPlayerStatsManager.instance.Get(this.m_rumKey);
			if (playerStat != null && playerStat.lastActive > this.m_lastActive)
				this.m_lastActive = playerStat.lastActive;
			// Non-positive values, such as the initial -1, are reported as 0.
			return (m_lastActive>0)?  (double)m_lastActive : (double)0;
		}
		public virtual void SetLastActive(double activeTimeStamp) {
			this.m_lastActive = activeTimeStamp;
		}
		public virtual bool WasInviteReceivedFromFriend()
		{
			return (m_receivedFriendRequestGukey != null);
		}
		/// <summary>
		/// Clears only the received request key, so WasInviteReceivedFromFriend becomes false;
		/// unlike the setters, no UPDATE event is sent.
		/// </summary>
		public virtual void Remove()
		{
			m_receivedFriendRequestGukey = null;
		}
		/// <summary>
		/// Only dispatches UPDATE, so listeners re-read stats-derived values such as avatar and
		/// last-active time.
		/// </summary>
		public virtual void RegisterPlayerStatsChange ()
		{
			this.DispatchUpdateEvent();
		}

		private void DispatchUpdateEvent()
		{
			// Both dispatchers create an event only when a listener is registered.
			if (this.hasEventListener(RxFriendEvent.UPDATE))
			{
			    this.dispatchEvent(new RxFriendEvent(this, RxFriendEvent.UPDATE));
			}
		}

		private void DispatchInitializedEvent()
		{
			if (this.hasEventListener(RxFriendEvent.INITIALIZED))
			{
				this.dispatchEvent(new RxFriendEvent(this, RxFriendEvent.INITIALIZED));
			}
		}

		/// <summary>
		/// Comparator for list sorting: nulls go last, online friends before offline ones, and
		/// within each group the more recently active friend comes first. E.g. both online with
		/// left 500 and right 900 gives 1, so right sorts first. It never returns 0: equal times
		/// give -1, and two nulls give 1.
		/// </summary>
		static public int sortOnOnlineStatus(RxFriend leftFriend, RxFriend rightFriend) {
			var retVal = 0;
			if (leftFriend == null) {
				retVal = 1;
			} else if (rightFriend == null) {
				retVal = -1;
			} else if (leftFriend.IsOnline()) {
				if(rightFriend.IsOnline()) {
					retVal = (rightFriend.GetLastActive()-leftFriend.GetLastActive()>0)? 1 : -1;
				} else {
					retVal = -1;
				}
			} else if (rightFriend.IsOnline()) {
				retVal = 1;
			} else {
				retVal = (rightFriend.GetLastActive()-leftFriend.GetLastActive()>0)? 1 :-1;
			}
			return retVal;
		}
	}
}
