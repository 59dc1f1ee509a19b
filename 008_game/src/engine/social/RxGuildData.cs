/*
 * Client-side state of one guild: identity, texts, scores, ranks, XP, levels, raid fields, member
 * list and any pending invite, with UPDATE sent to listeners when shown state changes. Instances
 * are shared through the object from RxGuildManager.instance.GetAllGuildsObject(), keyed by guild
 * key. Request returns the cached entry or stores a blank placeholder and asks the manager for
 * info. Factory builds a fresh object from an RxGuild_Summary and merges it into any cached entry
 * through Update, so callers hold one object per key. Several setters only move upward or ignore
 * negatives, so a merge never lowers XP, level or skill level, nor clears a known rank.
 */
using System;
using _root;
using engine.core;
using flash.events;
using game.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using game.messages.guild;
using System.Linq;
namespace engine.social
{
	public class RxGuildData : EventDispatcher
	{
		/// <summary>
		/// Values returned by GetJoinState, which tests them in this order: own guild, invite held,
		/// request sent, open invite permissions, else closed.
		/// </summary>
		public  const int JOIN_STATE_MY_GUILD = -1;
		
		public  const int JOIN_STATE_INVITE_REQUESTED = 0;
		
		public  const int JOIN_STATE_INVITE_REQUEST_SENT = 1;
		
		public  const int JOIN_STATE_ACCEPTING_INVITES = 2;
		
		public  const int JOIN_STATE_NOT_ACCEPTING_INVITES = 3;
		
		public  const string UPDATE = "guild_update";
		
		/// <summary>
		/// Filled only by SetMembers, which copies a non-empty list into it and sorts it by score.
		/// </summary>
		private Vector<RxGuild_Member> m_members = new Vector<RxGuild_Member>( 0, false);
		
		private string m_gukey;
		private  string m_name;
		private string m_motto;
		private string m_motd;
		private int m_score;
		private int m_activityScore;
		private int m_previousScore;
		private int m_previousActivityScore;
		private int m_xp;
		private int m_level;
		private int m_skillXp;
		private int m_skillLevel;
		private int m_raidCurrency;
		private string m_raidId;
		private string m_raidLeaderboardId;
		private int m_rank;
		private int m_activityRank;
		private int m_previousRank;
		private int m_previousActivityRank;
		private string m_iconName;
		private uint m_maxPlayers;
		private uint m_curPlayers;
		
		private RxGuildInvite m_invite;
		/// <summary>
		/// Set when an invite request or response goes out, and cleared by SetInvite.
		/// SetIsExpectingInvite cannot set it while an invite is held.
		/// </summary>
		private bool m_isExpectingInvite;
		/// <summary>
		/// Static, so one throttle serves every guild: when its TryRequest returns false,
		/// RequestMembers sends nothing for any guild. SetMembers resets it.
		/// </summary>
		private static readonly RxRequestThrottle m_membersRequestThrottle = new RxRequestThrottle(10000);

		
		private uint m_invitePermissions;
		
		/// <summary>
		/// Per-instance throttle for RequestRankUpdate, reset through ResetRankRequest.
		/// </summary>
		private RxRequestThrottle m_rankRequest = new RxRequestThrottle( 10000);
		
		/// <summary>
		/// Fields are filled through the setters, so their checks apply: an empty gukey, a null
		/// name, motto or motd, and an out-of-range max players are logged but still stored, and a
		/// null icon leaves the icon unset.
		/// </summary>
		public RxGuildData(string gukey,  string name = "", string motto = "", string motd = "", string iconName = "",  int score = 0, int xp = 0, uint level = 0, int skillXp = 0,  uint skillLevel = 0,  uint raidCurrency = 0,  string raidId = "",  string raidLeaderboardId = "",  uint invitePermissions = RxGuildManager.INVITE_PERMISSION_MODERATOR,  uint curPlayers = 0,  uint maxPlayers = RxGuildMemberManager.GUILD_MEMBER_CAPACITY_CURRENT_MAX)
		{
			// Rank -1 means not known yet; SetRank ignores negative values, so it can never be set
			// back to -1 later. The previous score and rank start unknown the same way, so a merge
			// from a current-period summary keeps the stored ones.
			m_rank = -1;
			m_activityRank = -1;
			m_previousScore = -1;
			m_previousRank = -1;
			SetGukey(gukey);
			SetName(name);
			SetMotto(motto);
			SetMotd(motd);
			SetIcon(iconName);
			SetScore(score);
			// m_xp, m_level and m_skillLevel are still 0 here, so the max-keeping setters store
			// the passed value. A negative xp becomes 0, and a negative level is warned about and
			// left at 0.
			SetXp(xp);
			SetLevel(((int)(level)));
			SetSkillXp(skillXp);
			SetRaidCash(((int)(raidCurrency)));
			SetRaidId(raidId);
			SetRaidLeaderboardId(raidLeaderboardId);
			SetSkillLevel(((int)(skillLevel)));
			SetInvitePermissions(invitePermissions);
			SetCurPlayers(curPlayers);
			SetMaxPlayers(maxPlayers);
			m_isExpectingInvite = false;
		}
		
		/// <summary>
		/// Merges a newer snapshot of the same guild into this cached object. It throws
		/// ArgumentError on null or on a different key, and sends a single UPDATE after all fields
		/// are copied.
		/// </summary>
		public virtual void Update(RxGuildData other)
		{
			if ((other == null))
			{
				throw new ArgumentError( "other required");
			}
			
			if ((other.GetRumKey() != GetRumKey()))
			{
				throw new ArgumentError( "trying to update guild " + GetRumKey() + " with guild " + other.GetRumKey());
			}
			
			// True when this object had no name before the merge, as with a placeholder from
			// Request; only then is the invite's UI told about the invite at the end.
			bool isInitialized = (!IsInitialized());
			
			SetName(other.GetName());
			SetMotto(other.GetMotto());
			SetMotd(other.GetMotd());
			SetIcon(other.GetIcon());
			// A count of 0 in the snapshot keeps the current member count, which SetMembers may
			// have set.
			if ((other.GetCurPlayers() > 0))
			{
				SetCurPlayers(other.GetCurPlayers());
			}
			
			SetMaxPlayers(other.GetMaxPlayers());
			SetScore(other.GetScore());
			// Copies the raw XP. SetXp keeps the larger value, so a snapshot with 300 XP leaves a
			// stored 500 unchanged.
			SetXp(other.GetXp(true));
			// The event is suppressed because one update event follows at the end. The snapshot's
			// -1 for an unknown rank leaves the current rank. Activity score and rank are not
			// copied by this merge.
			SetRank(other.GetRank(), false);
			// The snapshot's level comes clamped to the manager's max, and SetLevel rejects a
			// lower value with a warning.
			SetLevel(other.GetLevel());
			SetSkillXp(other.GetSkillXp());
			SetSkillLevel(other.GetSkillLevel());
			SetRaidCash(other.GetRaidCash());
			SetRaidId(other.GetRaidId());
			SetRaidLeaderboardId(other.GetRaidLeaderboardId());
			SetInvitePermissions(other.GetInvitePermissions());
			SetPreviousScore(other.GetPreviousScore());
			SetPreviousRank(other.GetPreviousRank());
			// The flag is OR-ed, so a pending request on either side survives the merge. SetInvite
			// below then clears it when the snapshot carries an invite.
			m_isExpectingInvite = (m_isExpectingInvite || other.m_isExpectingInvite);
			if ((other.GetInvite() != null))
			{
				SetInvite(other.GetInvite(), false);
			}
			
			if ((other.GetCurPlayers() > 0))
			{
				SetCurPlayers(other.GetCurPlayers());
			}
			
			SendUpdateEvent();
			if ((((isInitialized) && (GetInvite() != null))))
			{
				GetInvite().NotifyUIOfInviteCreate();
			}
		}
		
		/// <summary>
		/// Only when no invite is held: marks a request as sent, so GetJoinState reports
		/// INVITE_REQUEST_SENT to listeners, then asks the invite manager. Returns false and does
		/// nothing if an invite is already held.
		/// </summary>
		public virtual bool RequestInvite(uint uiOrigin)
		{
			if ((m_invite == null))
			{
				m_isExpectingInvite = true;
				SendUpdateEvent();
				RxGuildInviteManager.instance.RequestInviteToGuild(uiOrigin, m_gukey);
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Only with an invite held. The flag is set, but GetJoinState checks the invite first and
		/// so still reports INVITE_REQUESTED until SetInvite replaces the invite.
		/// </summary>
		public virtual bool RespondToInvite(bool isAccept)
		{
			if ((m_invite != null))
			{
				m_isExpectingInvite = true;
				SendUpdateEvent();
				RxGuildInviteManager.instance.InviteResponse(m_invite, ((uint)(((isAccept) ? RxGuild_InviteAction.ACCEPT : RxGuild_InviteAction.DECLINE))));
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Builds the event only when a listener exists. It is a plain, non-bubbling Event, not an
		/// RxGuildEvent.
		/// </summary>
		protected virtual void SendUpdateEvent()
		{
			if ((hasEventListener(UPDATE)))
			{
				dispatchEvent(new flash.events.Event( UPDATE, false, false));
			}
		}
		
		/// <summary>
		/// A null or empty id returns null and leaves the cache alone. A first call for "g1" stores
		/// a nameless placeholder and sends RequestGuildInfo("g1"); later calls return that same
		/// object and send nothing. A cache entry that is not an RxGuildData is replaced.
		/// </summary>
		public static RxGuildData Request(string id)
		{
			dynamic guilds = RxGuildManager.instance.GetAllGuildsObject();
			RxGuildData guild = null;
			if ((((id != null) && (id.Length > 0)) && Dynamic.hasOwnProperty(guilds, id)))
			{
				guild = ThrowHelper.CheckNull ( guilds )[ id ] as RxGuildData;
			}
			
			if ((((guild == null) && ((id != null) && (id.Length > 0)))))
			{
				guild = new RxGuildData( id,  string.Empty,  string.Empty,  string.Empty, string.Empty, 0, 0, 0, 0, 0, 0, string.Empty,  string.Empty, RxGuildManager.INVITE_PERMISSION_MODERATOR, 0, RxGuildMemberManager.GUILD_MEMBER_CAPACITY_CURRENT_MAX);
				ThrowHelper.CheckNull ( guilds )[ id ] = guild;
				RxGuildManager.instance.RequestGuildInfo(id);
			}
			
			return guild;
		}
		
		/// <summary>
		/// Returns null and leaves the cache unchanged unless the summary has a non-empty id and
		/// name. Otherwise it returns the cached object for that key, merged with the summary, or
		/// the new object when none was cached.
		/// </summary>
		public static RxGuildData Factory(RxGuild_Summary info, int rank = -1, bool isPreviousRank = false)
		{
			RxGuildData guild = null;
			dynamic guilds = RxGuildManager.instance.GetAllGuildsObject();
			if (((((info != null)) && ((info.id != null))) && (info.id.Length > 0) && ((info.name != null)) && (info.name.Length > 0)))
			{
				Vector<string> iconList = RxGuildManager.instance.GetIconList();
				string icon = ThrowHelper.CheckNull ( iconList )[0];
				// Out-of-range icon indexes fall back to entry 0: with three icons and info.icon
				// 5, icon is iconList[0].
				if ((ThrowHelper.CheckNull ( iconList ).length > info.icon))
				{
					icon = ThrowHelper.CheckNull ( iconList )[info.icon];
				}
				
				RxGuildData thisGuild = new RxGuildData( info.id,  info.name,  info.motto,  info.motd, icon, info.score, info.xp, info.level, info.skillXp, info.skillLevel, ((uint)(info.raidCurrency)), info.raidId, info.raidLeaderboardId, info.invitePermissions, info.nMembers, info.nMaxMembers);
				if (Dynamic.hasOwnProperty(guilds, thisGuild.m_gukey))
				{
					guild = ThrowHelper.CheckNull ( guilds )[ thisGuild.m_gukey ] as RxGuildData;
				}
				
				// A current-period summary sets the rank and leaves the previous fields at -1; a
				// previous-period one sets the previous fields and leaves the rank at -1. In
				// either case Update keeps the cached object's other set. The fresh object has no
				// listeners yet, so SetRank sends no event.
				if ((!isPreviousRank))
				{
					thisGuild.SetRank(rank);
				}
				 else
				{
					thisGuild.SetPreviousRank(rank);
					thisGuild.SetPreviousScore(info.score);
				}
				
				if ((guild == null))
				{
					guild = thisGuild;
				}
				 else
				{
					guild.Update(thisGuild);
				}
				
				// The cache entry always ends up as the returned object, whether it was merged or
				// newly created.
				ThrowHelper.CheckNull ( guilds )[ thisGuild.m_gukey ] = guild;
			}
			
			return guild;
		}
		
		/// <summary>
		/// The expecting flag is cleared even when the same invite is passed again. UPDATE goes out
		/// only when the reference changes and isUpdateOnChange is true. Passing null drops the
		/// invite.
		/// </summary>
		public virtual void SetInvite(RxGuildInvite invite, bool isUpdateOnChange = true)
		{
			bool isDiff = (!(m_invite == invite));
			m_invite = invite;
			m_isExpectingInvite = false;
			if ((isDiff))
			{
				if ((isUpdateOnChange))
				{
					SendUpdateEvent();
				}
				
			}
			
		}
		
		public virtual RxGuildInvite GetInvite()
		{
			return m_invite;
		}
		
		/// <summary>
		/// An empty key is logged but still stored, so Request and Factory lookups can still use
		/// it.
		/// </summary>
		private void SetGukey(string gukey)
		{
			if ((((gukey == null) || (gukey.Length == 0))))
			{
				RxLog.Error( "gukey missing from guild data");
			}
			
			m_gukey = gukey;
		}
		
		public virtual void SetIsExpectingInvite(bool expecting)
		{
			m_isExpectingInvite = ((GetInvite() != null) ? false : expecting);
		}
		
		public virtual bool GetIsExpectingInvite()
		{
			return m_isExpectingInvite;
		}
		
		public virtual void SetName(string name)
		{
			if ((name == null))
			{
				RxLog.Error( "no name found with guild data");
			}
			
			m_name = name;
		}
		
		public virtual string GetName()
		{
			return m_name;
		}
		
		/// <summary>
		/// Placeholders from Request have an empty name, so they report false here until a summary
		/// is merged in.
		/// </summary>
		public virtual bool IsInitialized()
		{
			return (((m_name != null) && (m_name.Length > 0)));
		}
		
		public virtual void SetScore(int score)
		{
			m_score = score;
		}
		
		public virtual int GetScore()
		{
			return m_score;
		}
		
		public virtual void SetActivityScore(int score)
		{
			m_activityScore = score;
		}
		
		public virtual int GetActivityScore()
		{
			return m_activityScore;
		}
		
		/// <summary>
		/// Never lowers: with m_xp at 500, SetXp(300) leaves 500.
		/// </summary>
		public virtual void SetXp(int xp)
		{
			m_xp = ((int)((_root.Math.max(xp, m_xp))));
		}
		
		/// <summary>
		/// With isRawScore false, it adds for each member the gap between the capped local record
		/// XP and the capped server XP, where server XP counts as 0 when a reset is expected. With
		/// cap 100, record 80 and member.xp 50, the total rises by 30.
		/// </summary>
		public virtual int GetXp(bool isRawScore = true)
		{
			uint totalXp = ((uint)(m_xp));
			if ((!isRawScore))
			{
				RxGuild_Member member = default(RxGuild_Member);
				foreach (RxGuild_Member elem in ThrowHelper.CheckNull ( GetMembers() ).Cast<RxGuild_Member>()) {
					member = elem;
					uint cap = ((uint)(RxGuildManager.instance.GetDailyMemberXpCap()));
					uint memberXp = ((uint)(_root.Math.min(cap, RxGuildPlayerRecord.GetXp(member))));
					uint memberRawXp = ((uint)(_root.Math.min(cap, ((RxGuildManager.instance.IsResetExpected()) ? 0 : member.xp))));
					totalXp = ((uint)((totalXp + (memberXp - memberRawXp))));
				}
				
			}
			
			return ((int)(totalXp));
		}
		
		public virtual void SetSkillXp(int xp)
		{
			m_skillXp = xp;
		}
		
		public virtual int GetSkillXp()
		{
			return m_skillXp;
		}
		
		public virtual void SetSkillLevel(int level)
		{
			m_skillLevel = ((int)((_root.Math.max(level, m_skillLevel))));
		}
		
		public virtual int GetSkillLevel()
		{
			return m_skillLevel;
		}
		
		public virtual int GetPreviousScore()
		{
			return m_previousScore;
		}
		
		/// <summary>
		/// Negative values are ignored here and in the other previous-value setters, so the -1 that
		/// means unknown never overwrites a stored value.
		/// </summary>
		public virtual void SetPreviousScore(int score)
		{
			if ((score >= 0))
			{
				m_previousScore = score;
			}
			
		}
		
		public virtual int GetPreviousRank()
		{
			return m_previousRank;
		}
		
		public virtual void SetPreviousRank(int rank)
		{
			if ((rank >= 0))
			{
				m_previousRank = rank;
			}
			
		}
		
		public virtual int GetPreviousActivityScore()
		{
			return m_previousActivityScore;
		}
		
		public virtual void SetPreviousActivityScore(int score)
		{
			if ((score >= 0))
			{
				m_previousActivityScore = score;
			}
			
		}
		
		public virtual int GetPreviousActivityRank()
		{
			return m_previousActivityRank;
		}
		
		public virtual void SetPreviousActivityRank(int rank)
		{
			if ((rank >= 0))
			{
				m_previousActivityRank = rank;
			}
			
		}
		
		/// <summary>
		/// Sends an event only for a new, non-negative rank. Passing false lets Update send a
		/// single combined event.
		/// </summary>
		public virtual void SetRank(int rank, bool isTriggerEventOnChange = true)
		{
			if ((((rank >= 0) && (m_rank != rank))))
			{
				m_rank = rank;
				if ((isTriggerEventOnChange))
				{
					SendUpdateEvent();
				}
				
			}
			
		}
		
		public virtual int GetRank()
		{
			return m_rank;
		}
		
		public virtual void SetActivityRank(int rank, bool isTriggerEventOnChange = true)
		{
			if ((((rank >= 0) && (m_activityRank != rank))))
			{
				m_activityRank = rank;
				if ((isTriggerEventOnChange))
				{
					SendUpdateEvent();
				}
				
			}
			
		}
		
		public virtual int GetActivityRank()
		{
			return m_activityRank;
		}
		
		/// <summary>
		/// Asks the leaderboard manager for this guild's position only when this instance's
		/// throttle allows; otherwise it only logs at debug level. It does not change m_rank
		/// itself.
		/// </summary>
		public virtual void RequestRankUpdate(string leaderboardId)
		{
			if ((m_rankRequest.TryRequest()))
			{
				RxGuildLeaderboardManager.instance.RequestLeaderboardPosition(m_gukey, leaderboardId);
			}
			 else
			{
				RxLog.Debug( "RxGuildData::RequestRankUpdate - fail");
			}
			
		}
		
		public virtual void ResetRankRequest()
		{
			m_rankRequest.Reset();
		}
		
		/// <summary>
		/// Equal or higher levels are stored; lower ones are rejected with a warning, so the level
		/// never drops.
		/// </summary>
		public virtual void SetLevel(int level)
		{
			if ((level >= m_level))
			{
				m_level = level;
			}
			 else
			{
				RxLog.Warning("Received invalid guild level", new {guildGukey=m_gukey, guildName=m_name, oldLevel=m_level, newLevel=level, maxLevel=RxGuildManager.instance.GetMaxLevel()});
			}
			
		}
		
		public virtual int GetLevel()
		{
			// A stored level above the manager's max is reported as the max: with m_level 12 and
			// max 10, it returns 10.
			return ((int)((_root.Math.min(m_level, RxGuildManager.instance.GetMaxLevel()))));
		}
		
		public virtual void SetRaidId(string raidId)
		{
			m_raidId = raidId;
		}
		
		public virtual string GetRaidId()
		{
			return m_raidId;
		}
		
		public virtual void SetRaidLeaderboardId(string leaderboardId)
		{
			m_raidLeaderboardId = leaderboardId;
		}
		
		public virtual string GetRaidLeaderboardId()
		{
			return m_raidLeaderboardId;
		}
		
		public virtual void SetRaidCash(int raidCash)
		{
			m_raidCurrency = raidCash;
		}
		
		public virtual int GetRaidCash()
		{
			return m_raidCurrency;
		}
		
		public virtual void SetInvitePermissions(uint permissions)
		{
			m_invitePermissions = permissions;
		}
		
		public virtual uint GetInvitePermissions()
		{
			return m_invitePermissions;
		}
		
		public virtual void SetMotto(string motto)
		{
			if ((motto == null))
			{
				RxLog.Error( "no motto found with guild data");
			}
			
			m_motto = motto;
		}
		
		public virtual string GetMotto()
		{
			return m_motto;
		}
		
		public virtual void SetMotd(string motd)
		{
			if ((motd == null))
			{
				RxLog.Error( "no motd found with guild data");
			}
			
			m_motd = motd;
		}
		
		public virtual string GetMotd()
		{
			return m_motd;
		}
		
		/// <summary>
		/// A null icon is ignored, keeping the previous name.
		/// </summary>
		public virtual void SetIcon(string icon)
		{
			if ((icon != null))
			{
				m_iconName = icon;
			}
			
		}
		
		public virtual string GetIcon()
		{
			return m_iconName;
		}
		
		public virtual void SetMaxPlayers(uint max)
		{
			// For a uint, max <= 0 means 0. Out-of-range values are logged but still stored.
			if ((((max <= 0) || (max > RxGuildMemberManager.GUILD_MEMBER_CAPACITY_CURRENT_MAX))))
			{
				RxLog.Error("invalid max players with guild data", new { maxPlayers=max,guildGukey=m_gukey});
			}
			
			m_maxPlayers = max;
		}
		
		public virtual uint GetMaxPlayers()
		{
			return m_maxPlayers;
		}
		
		public virtual void RequestMembers()
		{
			if ((m_membersRequestThrottle.TryRequest()))
			{
				RxGuildManager.instance.RequestMembersForGuild(m_gukey);
			}
			
		}
		
		/// <summary>
		/// The shared members throttle is reset first, even for an empty list. An empty list leaves
		/// the members, the count and listeners untouched. Otherwise the elements are copied into
		/// the existing vector, the count is set to the list length, and the list is sorted before
		/// UPDATE is sent.
		/// </summary>
		public virtual void SetMembers(Vector<RxGuild_Member> members)
		{
			ThrowHelper.CheckNull ( m_membersRequestThrottle ).Reset();
			if ((ThrowHelper.CheckNull ( members ).length > 0))
			{
				SetCurPlayers(ThrowHelper.CheckNull ( members ).length);
				m_members.length = ThrowHelper.CheckNull ( members ).length;
				uint i = 0;
				for (; (i < ThrowHelper.CheckNull ( members ).length); i = i + 1)
				{
					ThrowHelper.CheckNull ( m_members )[i] = ThrowHelper.CheckNull ( members )[i];
				}
				
				SortMembersByOptimisticScore();
				SendUpdateEvent();
			}
			
		}
		
		/// <summary>
		/// Sorts in descending order: by skill score when the server var guildContributionEnabled
		/// is 1, otherwise by score. The server var is read on every comparison.
		/// </summary>
		public virtual void SortMembersByOptimisticScore()
		{
			if ((m_members != null))
			{
				ThrowHelper.CheckNull ( m_members ).sort(new Func<RxGuild_Member, RxGuild_Member, int>(( RxGuild_Member left, RxGuild_Member right) => ((int)((((RxServerVars.instance.GetServerVars ( ).guildContributionEnabled != 1)) ? RxGuildPlayerRecord.GetScore(right) - RxGuildPlayerRecord.GetScore(left) : RxGuildPlayerRecord.GetSkillScore(right) - RxGuildPlayerRecord.GetSkillScore(left))))));
			}
			
		}
		
		public virtual Vector<RxGuild_Member> GetMembers()
		{
			return m_members;
		}
		
		public virtual void SetCurPlayers(uint cur)
		{
			m_curPlayers = cur;
		}
		
		public virtual uint GetCurPlayers()
		{
			return m_curPlayers;
		}
		
		/// <summary>
		/// Returns the guild key; Update checks this value to reject merges across guilds.
		/// </summary>
		public virtual string GetRumKey()
		{
			return m_gukey;
		}
		
		public virtual string GetPictureUrl(string @extension = "jxr",  string type = "square")
		{
			return RxGuildManager.instance.BuildGuildIconUrl(GetIcon(), @extension);
		}
		
		/// <summary>
		/// Orders higher scores first: with this at 100 and other at 150, the result is 50, so this
		/// sorts after. Equal scores fall back to ordinal name order, and 0 only when the names
		/// match.
		/// </summary>
		public virtual int Compare(RxGuildData other)
		{
			int result = other.m_score - m_score;
			if ((result == 0))
			{
				if (string.CompareOrdinal(m_name, other.m_name) < 0)
				{
					return -1;
				}
				
				if ((m_name == other.m_name))
				{
					return 0;
				}
				
				return 1;
			}
			
			return result;
		}
		
		public virtual void Remove()
		{
		}
		
		
		/// <returns>JOIN_STATE_ constant</returns>
		public virtual int GetJoinState()
		{
			// Reference equality works because Request and Factory share one cached object per
			// key.
			if ((ReferenceEquals ( this, RxGuildManager.instance.GetMyGuild ( )) ))
			{
				return JOIN_STATE_MY_GUILD;
			}
			
			if ((GetInvite() != null))
			{
				return JOIN_STATE_INVITE_REQUESTED;
			}
			
			if ((GetIsExpectingInvite()))
			{
				return JOIN_STATE_INVITE_REQUEST_SENT;
			}
			
			if ((GetInvitePermissions() != RxGuildManager.INVITE_PERMISSION_MODERATOR))
			{
				return JOIN_STATE_ACCEPTING_INVITES;
			}
			
			return JOIN_STATE_NOT_ACCEPTING_INVITES;
		}
	}

}
