/*
 * Keeps the client's view of the local player's guild, its contributions and its raids as one
 * shared instance that listens for guild server messages and announces changes as events. Reset
 * registers one handler per incoming message type; each handler updates fields here or on the
 * player's guild record and then dispatches a named event, in most cases only when a listener
 * exists. Outgoing requests are built as typed messages and sent through the stored server or the
 * global server instance. Replies come back later through the handlers, and some of those handlers
 * call a one-shot callback saved when the request was made. Values read from configuration keep
 * their defaults until ParseConfig runs, and every raid query reads the most recent raid state
 * message.
 */
using System;
using engine.core;
using flash.events;
using game.store;
using PlayScript;
using System.Collections.Generic;
using _root;
using flash.net;
using System.Reflection;
using game.asset;
using flash.utils;
using game.messages.guild;
using game.core;
using game.mission;
using flash.geom;
using System.Linq;
using flash.display;
using engine.network;
using game.data;
using game.ui;
using game.network;
using flash.utils;
using game.asset;

namespace engine.social
{
	public partial class RxGuildManager : EventDispatcher
	{
		/// <summary>
		/// UpdateIsClosedRequest indexes this list by the numeric permission value, so an entry's
		/// position decides which name the server receives for that value.
		/// </summary>
		public static readonly _root.Array s_invitePermissionNames = Array_fn.Array( "PUBLIC", "REQUEST_ONLY", "PRIVATE" );
		/// <summary>
		/// Only moderators invite: the guild takes no join requests (RxGuild_InvitePermissions.PRIVATE).
		/// </summary>
		public const uint INVITE_PERMISSION_MODERATOR = RxGuild_InvitePermissions.PRIVATE;

		public const string GUILD_PANEL_XFL = "guildpanel";

		/// <summary>
		/// Event type names dispatched by the message handlers below; listeners subscribe with
		/// these exact strings.
		/// </summary>
		public const string GRADE_CHANGE = "guild_grade_change";
		public const string LEVEL_CHANGE = "guild_level_change";
		public const string RANK_UPDATE = "guild_rank_change";

		public const string LEADERBOARD_UPDATE = "leaderboardUpdate";
		public const string PREVIOUS_LEADERBOARD_UPDATE = "previousLeaderboardUpdate";
		public const string PLAYER_LEADERBOARD_UPDATE = "playerLeaderboardUpdate";

		/// <summary>
		/// OnMembersResponse dispatches MEMBER_LIST_UPDATE, OnInfoResponse dispatches MOTD_UPDATE,
		/// and OnMembershipChange dispatches JOIN or LEAVE.
		/// </summary>
		public const string MEMBER_LIST_UPDATE = "member_list_update";
		public const string MOTD_UPDATE = "motd_update";
		public const string INVITE_SENT_CONFIRM = "guild_invite_confirmation";
		public const string JOIN = "join_guild";
		public const string LEAVE = "leave_guild";
		public const string INVITE_UPDATE = "guild_invite_event";

		/// <summary>
		/// Dispatched by OnRaidStateMessage only when the raid state moves into the grace period or
		/// into an active raid, not on every state message.
		/// </summary>
		public const string RAID_ACTIVATED = "guild_raid_activated";
		public const string RAID_COMPLETED = "guild_raid_completed";
		public const string RAID_FAILED = "guild_raid_failed";

		/// <summary>
		/// Set by the constructor, so the most recently constructed manager is the one every static
		/// caller reaches.
		/// </summary>
		private static RxGuildManager s_instance;
		public static RxGuildManager instance { get{ return s_instance; } }
		/// <summary>
		/// Default daily XP cap per member, replaced when the dailyMemberCap option is parsed.
		/// </summary>
		private int m_dailyXpCap = 25000; // from game.guild.dailyMemberCap.xp

		private RxTransactionServer m_server;

		/// <summary>
		/// Replaced only when the startingValues option carries a non-empty memberCap.
		/// </summary>
		private int m_startingMembers = 50; // from game.guild.startingValues.memberCap
		/// <summary>
		/// The local player's own guild record. It is adopted only from an info response whose
		/// record reports IsMe(), and it stays null until then, so most getters return null, -1 or
		/// a default while it is null.
		/// </summary>
		private RxGuildPlayerRecord m_record;
		private Vector<string> m_iconNames;
		private Vector<string> m_iconNames3d;
		/// <summary>
		/// Plain dynamic object used as a map from guild key to RxGuildData. GetSeenGuild reads it
		/// and GetAllGuildsObject hands out the same object.
		/// </summary>
		private object m_allSeenGuilds;

		private int m_createCost;
		private string m_createCurrency = "gold"; // from game.guild.cost.currency;

		/// <summary>
		/// Local time at which a member list for the player's own guild last arrived.
		/// IsResetExpected measures a full day from this value, and it is NaN until the first such
		/// list.
		/// </summary>
		private double m_lastDayReset = Double.NaN; // date at which player's guild last reset
		/// <summary>
		/// Server-reported time of the last guild flush. GetNextReset keeps only its time-of-day
		/// offset.
		/// </summary>
		private double m_lastFlush = Double.NaN; // date at which guild last flushed. independent of player's guild record
		private double m_nextLeaderboardReset = Double.NaN; // date of next weekly guild leaderboard reset
		/// <summary>
		/// Bit set tested by HasFlag, where each flag value is a bit index.
		/// </summary>
		private uint m_guildFlags;

		private string m_xpPurchasedCurrency = "gold"; // from game.guild.purchaseXP.currency
		/// <summary>
		/// XP bought per unit of currency. GetXpPurchasedCost divides by this value.
		/// </summary>
		private double m_xpPurchasedPerCurrency = 1.0; // from game.guild.purchaseXP.amountPerCurrency

		private RxGuildInviteManager m_inviteManager;
		private RxGuildLeaderboardManager m_leaderboardManager;

		/// <summary>
		/// Stamped by InfoGuild so that PrintGuildInfo can log the round-trip time of the info
		/// request.
		/// </summary>
		private double m_infoRequestDate = Double.NaN;
		private string m_unlockMissionId;

		/// <summary>
		/// One-shot callback for the next recommendation response, cleared as soon as it has been
		/// invoked.
		/// </summary>
		private Delegate m_recommendationCallback;

		/// <summary>
		/// These flags hold a level or grade change that arrived while no listener existed, until
		/// the UI reads and clears them.
		/// </summary>
		private bool m_isLevelChangePending = false;
		private bool m_isGradeChangePending = false;

		/// <summary>
		/// Last count reported by the server. OnMembershipChange compares it with 1 to detect a
		/// first join.
		/// </summary>
		private uint m_numGuildsJoined = 0;

		/// <summary>
		/// -1 means not computed yet. GetMaxSkillLevel fills it from the contribution levels CSV.
		/// </summary>
		private int m_maxSkillLevel = -1;
		/// <summary>
		/// Set by RequestPrintOnInfoResponse and cleared by the next info response, so each request
		/// prints once.
		/// </summary>
		private bool m_printOnInfoResponse;

		private const double MS_PER_DAY = 24.0 * 60.0 * 60.0 * 1000.0;
		/// <summary>
		/// One day in milliseconds, 86,400,000. GetNextReset steps forward in units of this
		/// interval.
		/// </summary>
		private const double RESET_INTERVAL_MS = MS_PER_DAY;

		// Guild Contribution Properties
		private Vector<RxGuild_ContributionData> m_contributionData;
		/// <summary>
		/// One-shot callback for the next contribution list. It is cleared after each list arrives,
		/// whether or not it was set.
		/// </summary>
		private Delegate m_contributeDataCallback;

		// Guild Raids Properties
		private Vector<RxGuild_RaidData> m_raidData;
		/// <summary>
		/// Maps raid id to raid data and is filled by BuildRaidDataDictionary. Entries are only
		/// added or overwritten per id.
		/// </summary>
		private Dictionary m_raidDataMap = new Dictionary(false);
		private Delegate m_raidDataCallback;

		/// <summary>
		/// Raid energy and its refill time come only from raid energy update messages.
		/// </summary>
		private int m_raidEnergy;
		private double m_raidEnergyRefillAt = Double.NaN;

		/// <summary>
		/// The latest raid state message. Every raid query below reads it, and all of them treat
		/// null as "no raid".
		/// </summary>
		private RxGuild_RaidStateMessage m_activeRaidStateMsg;
		private Vector<RxGuild_RaidRewardData> m_raidRewards;

		/// <summary>
		/// Previous grace-period and active states, used to detect transitions. Because both start
		/// true, a first state message that finds the raid already in grace or already active
		/// dispatches no transition event.
		/// </summary>
		private bool m_inGracePeriod = true;
		private bool m_guildRaidActive = true;

		// Guild Contribution Panel Stats
		private int m_totalXPDuringPanel;

		/// <summary>
		/// Icon path used by BuildGuildIconUrl when a guild has no icon.
		/// </summary>
		private const string s_noneIcon = "emblems/guild_rumble_01a";

		/// <summary>
		/// The sub-managers are created before the singleton check so that Reset can hand the
		/// server to them. Only the first instance runs Reset; a later one logs an error, registers
		/// no listeners and has no server, yet still replaces s_instance.
		/// </summary>
		public RxGuildManager( RxTransactionServer server )
		{
			// Create a manager for invites
			m_inviteManager = new RxGuildInviteManager();
			// Create a manager for leaderboards
			m_leaderboardManager = new RxGuildLeaderboardManager();

			if ( s_instance != null )
			{
				RxLog.Error( "Duplicate RxGuildManager was instantiated!" );
			}
			else
			{
				Reset(server);
			}
			s_instance = this;

			// The icon lists and the seen-guild map are created after Reset, because Reset does
			// not touch them.
			m_iconNames = new Vector<string>(0, false);
			m_iconNames3d = new Vector<string>(0, false);
			m_allSeenGuilds = Object_fn.Object();
		}

		/// <summary>
		/// Returns the string id that explains why the player cannot request to join this guild, or
		/// null when a request is allowed. The checks run in order and the first match wins, so a
		/// player already in another guild gets the in-guild id even when the target guild is
		/// closed.
		/// </summary>
		public virtual string GetGuildInviteRequestFailId( RxGuildData guild )
		{
			if ( (((object)(guild) == null)) )
			{
				return "guild_invite_request_disabled_no_guild";
			}
			RxGuildInvite guildInvite;
			// The guild was checked for null above, so this conditional always takes the GetInvite
			// branch.
			guildInvite = ((object)(guild) == null) ? ((RxGuildInvite)( null)) : ((RxGuildInvite)( guild.GetInvite()));
			if ( (((object)(guild) == (object)(instance.GetMyGuild()))) )
			{
				return "guild_invite_request_disabled_your_guild";
			}
			else if ( (((object)(instance.GetMyGuild()) != null)) )
			{
				return "guild_invite_request_disabled_in_guild";
			}
			else if ( (((object)(guild) != null) && (Convert.ToDouble(guild.GetInvitePermissions()) == Convert.ToDouble(2))) )
			{
				return "guild_invite_request_disabled_closed";
			}
			else if ( (((object)(guildInvite) != null) && Convert.ToBoolean(guildInvite.IsGuildToPlayer())) )
			{
				return "guild_invite_request_disabled_invited";
			}
			else if ( (((object)(guildInvite) != null) || Convert.ToBoolean(guild.GetIsExpectingInvite())) )
			{
				return "guild_invite_request_disabled_outstanding";
			}
			else if ( Convert.ToDouble(guild.GetCurPlayers()) >= Convert.ToDouble(guild.GetMaxPlayers()) )
			{
				return "guild_error_invite_theirs_no_space";
			}
			return null;
		}

		/// <summary>
		/// The flag value is a bit position: flag 3 tests mask 8 (1 &lt;&lt; 3). C# uses only the
		/// low five bits of an int shift count, so values of 32 or more wrap back onto bits 0 to
		/// 31.
		/// </summary>
		public virtual bool HasFlag( uint flag )
		{
			return ( (int)m_guildFlags & ( 1 << (int)flag ) ) != 0;
		}

		public virtual int GetCreateCost()
		{
			return m_createCost;
		}

		public virtual string GetCreateCurrency()
		{
			return m_createCurrency;
		}

		public virtual double GetLastDayReset()
		{
			return m_lastDayReset;
		}

		public virtual double GetNextLeaderboardReset()
		{
			return m_nextLeaderboardReset;
		}

		/// <summary>
		/// Keeps the time-of-day offset of the last server flush, places that offset within the
		/// current day (days counted from zero on RxDate.Now's scale), and moves forward one day
		/// while the result is not after now. Example: a flush offset of 3,600,000 ms and a current
		/// time 20 hours into the day give an offset that is already behind now, so the result is
		/// the next day plus 3,600,000 ms.
		/// </summary>
		public virtual double GetNextReset()
		{
			double lastReset;
			lastReset = m_lastFlush;
			double residue;
			residue = lastReset % RESET_INTERVAL_MS;

			double now;
			now = RxDate.Now(false);
			double next;
			next = ( RESET_INTERVAL_MS * _root.Math.floor(now / RESET_INTERVAL_MS) ) + residue;
			// The starting value and now fall in the same day, so this loop adds at most one
			// interval.
			while ( RxDate.IsAAfterB(now, next) )
			{
				next += RESET_INTERVAL_MS;
			}
			return next;
		}

		/// <summary>
		/// Uses the locally stamped member-list time, not the server flush time, and reports true
		/// once at least 86,400 seconds have passed since it.
		/// </summary>
		public virtual bool IsResetExpected()
		{
			double lastReset;
			lastReset = this.GetLastDayReset();
			double now;
			now = RxDate.Now(false);
			double s;
			s = RxDate.GetSecondsFromAUntilB(lastReset, now);
			bool passedReset;
			passedReset = s >= 24.0d*60.0d*60.0d;
			return passedReset;
		}

		/// <summary>
		/// Returns -1 when the player has no guild.
		/// </summary>
		public virtual int GetMyGuildLeaderboardRank()
		{
			RxGuildData guild;
			guild = GetMyGuild();
			int rank;
			rank = -1;
			if ( (((object)(guild) != null)) )
			{
				rank = guild.GetRank();
			}
			return rank;
		}

		public virtual Vector<RxGuild_Member> GetMyGuildMembers()
		{
			RxGuildData guild;
			guild = this.GetMyGuild();
			if ( (((object)(guild) != null)) )
			{
				return guild.GetMembers();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns only members who also appear in the social friend list under the same key and
		/// are online; members without a friend entry are left out. The result is an empty vector,
		/// never null, when there is no guild.
		/// </summary>
		public virtual Vector<RxFriend> GetOnlineGuildMembers()
		{
			Vector<RxFriend> retVal;
			retVal = new Vector<RxFriend>(0, false);
			Vector<RxGuild_Member> members;
			members = this.GetMyGuildMembers();
			if ( (((object)(members) != null)) )
			{
				RxFriend f;
				foreach ( var member in members )
				{
					f = RxSocial.instance.GetFriendWithRumKey(member.player);
					if ( (((object)(f) != null) && Convert.ToBoolean(f.IsOnline())) )
					{
						retVal.push(f);
					}
				}
			}
			return retVal;
		}

		public virtual uint GetNGuildMembersOnline()
		{
			Vector<RxFriend> members;
			members = GetOnlineGuildMembers();
			return members.length;
		}

		public virtual object GetAllGuildsObject()
		{
			return m_allSeenGuilds;
		}

		/// <summary>
		/// Walks child nodes in document order. Option-like tags are applied directly, and a tag
		/// named after the current target, or "mobile" on a mobile device, is descended into
		/// recursively, so a platform block overrides values that came before it. Any other tags
		/// are ignored, and a null child list is treated as empty.
		/// </summary>
		public virtual void ParseConfig( RxXMLNode configuration )
		{
			if ( (((object)(configuration) != null)) )
			{
				string type;
				foreach ( var item in configuration.GetChildren() ?? new _root.Vector<RxXMLNode>() )
				{
					type = item.GetTag();
					if ( (((string)(type) == "option") || ((string)(type) == "var") || ((string)(type) == "svar") || ((string)(type) == "nvar")) )
					{
						ParseConfigOption(item);
					}
					else if ( (((string)(type) == RxTarget.GetTarget()) || (((string)(type) == "mobile") && Convert.ToBoolean(RxTarget.IsMobile()))) )
					{
						ParseConfig(item);
					}
				}
			}
		}

		/// <summary>
		/// Applies one option, chosen by its name attribute. Any name not listed here falls to the
		/// default branch, where a non-empty missionUnlockId replaces the unlock mission; when
		/// several options carry one, the last one parsed wins.
		/// </summary>
		private void ParseConfigOption( RxXMLNode option )
		{
			dynamic attribs;
			attribs = option.GetAttributes();
			string name;
			name = attribs["name"];
			switch (name)
			{
				case "dailyMemberCap":
				{
					m_dailyXpCap = PlayScript.Number.ToInt32(parseInt_fn.parseInt(attribs["xp"], 0u));
				}
				break;
				case "startingValues":
				{
					string startNum;
					startNum = attribs["memberCap"];
					// A missing or empty memberCap keeps the previous value, which is 50 unless
					// already changed.
					if ( (((object)(startNum) != null) && Convert.ToBoolean(! ((string)(startNum) == (string)(string.Empty)))) )
					{
						m_startingMembers = PlayScript.Number.ToInt32(parseInt_fn.parseInt(startNum, 0u));
					}
				}
				break;
				case "cost":
				{
					m_createCost = PlayScript.Number.ToInt32(parseInt_fn.parseInt(attribs["amount"], 0u));
					// The currency attribute is stored as read, without any check.
					m_createCurrency = attribs["currency"];
				}
				break;
				case "purchaseXP":
				{
					m_xpPurchasedCurrency = attribs["currency"];
					m_xpPurchasedPerCurrency = parseFloat_fn.parseFloat(attribs["amountPerCurrency"]);
				}
				break;
				default:
				{
					string missionId;
					missionId = attribs["missionUnlockId"];
					if ( (((object)(missionId) != null) && Convert.ToBoolean(! ((string)(missionId) == (string)(string.Empty)))) )
					{
						m_unlockMissionId = missionId;
					}
				}
				break;
			}
		}

		/// <summary>
		/// Builds the 3D icon list once, on first use, from the guild icons CSV, starting at row 1
		/// so that list index equals CSV row. Index 0 is left null, so any real icon has an index
		/// of at least 1, which UpdateEmblemRequest relies on when it rejects index 0 or below.
		/// Once the list is non-empty it is never rebuilt.
		/// </summary>
		public virtual Vector<string> GetIconList()
		{
			if ( Convert.ToDouble(m_iconNames3d.length) == Convert.ToDouble(0) )
			{
				m_iconNames3d[0] = null;

				m_iconNames3d[1] = null;

				for (uint i = 1; Convert.ToDouble(i) < Convert.ToDouble(RxGlobalAssets.s_guildIconsCSV.rows); i++)
				{
					string persistId;
					persistId = RxGlobalAssets.s_guildIconsCSV.GetColString("persistId", PlayScript.Number.ToInt32(i));
					if ( (((object)(persistId) != null)) )
					{
						m_iconNames3d[i] = RxGlobalAssets.s_guildIconsCSV.GetColString("icon3d", PlayScript.Number.ToInt32(i));
					}
				}
			}
			return m_iconNames3d;
		}

		public virtual int GetDailyMemberXpCap()
		{
			return m_dailyXpCap;
		}

		/// <summary>
		/// Linear search of the player's own guild members by player key. Returns null when there
		/// is no guild or no match.
		/// </summary>
		public virtual RxGuild_Member GetGuildMember( string gukey )
		{
			Vector<RxGuild_Member> members;
			members = this.GetMyGuildMembers();
			if ( (((object)(members) != null)) )
			{
				foreach ( var member in members )
				{
					if ( (((string)(member.player) == (string)(gukey))) )
					{
						return member;
					}
				}
			}
			return null;
		}

		public virtual RxGuild_Member GetMyGuildMember()
		{
			string gukey;
			gukey = RxUserCredentials.GetID();
			return GetGuildMember(gukey);
		}

		/// <summary>
		/// Null until an info response has delivered the player's own record.
		/// </summary>
		public virtual RxGuildData GetMyGuild()
		{
			return (((object)(m_record) == null)) ? ((RxGuildData)( null)) : ((RxGuildData)( m_record.GetGuild()));
		}

		public virtual string GetMyGuildGuKey()
		{
			RxGuildData guild;
			guild = this.GetMyGuild();
			string gukey;
			gukey = (((object)(guild) == null)) ? ((string)( null)) : ((string)( guild.GetRumKey()));
			return gukey;
		}

		public virtual string GetMyGuildIconUrl()
		{
			RxGuildData guild;
			guild = this.GetMyGuild();
			string path;
			path = (((object)(guild) == null)) ? ((string)( null)) : ((string)( BuildGuildIconUrl(guild.GetIcon())));
			return path;
		}

		/// <summary>
		/// Grade 3 is returned when there is no record. IsGuildOfficer is true only for grades 1
		/// and 2, so grade 2 (owner) counts as an officer as well; grade 0 and the no-record value
		/// 3 do not.
		/// </summary>
		public virtual int GetMyGrade()
		{
			return PlayScript.Number.ToInt32((((object)(m_record) == null)) ? 3 : ((object)( m_record.GetGrade())));
		}

		public virtual bool IsGuildOfficer()
		{
			int grade;
			grade = GetMyGrade();
			return (grade != 0) && (grade < 3);
		}

		public virtual bool IsGuildOwner()
		{
			int grade;
			grade = GetMyGrade();
			return grade == 2;
		}

		/// <summary>
		/// Must run before any request method, because those methods send through m_server. The
		/// invite and leaderboard managers are reset first, then one listener per guild message
		/// type is added to the server.
		/// </summary>
		public virtual void Reset( RxTransactionServer server )
		{
			m_inviteManager.Reset( server );
			m_leaderboardManager.Reset( server );

			m_server = server;
			m_server.AddListener(RxGuild_CreateResponse.messageId, new Action<RxGuild_CreateResponse>(OnCreateResponse));
			m_server.AddListener(RxGuild_InfoResponse.messageId, new Action<RxGuild_InfoResponse>(OnInfoResponse));
			m_server.AddListener(RxGuild_FlagChange.messageId, new Action<RxGuild_FlagChange>(OnFlagChange));
			m_server.AddListener(RxGuild_GuildMemberXpSync.messageId, new Action<RxGuild_GuildMemberXpSync>(OnXpSync));
			m_server.AddListener(RxGuild_MembersResponse.messageId, new Action<RxGuild_MembersResponse>(OnMembersResponse));
			m_server.AddListener(RxGuild_GuildInfoResponse.messageId, new Action<RxGuild_GuildInfoResponse>(OnGuildResponse));
			m_server.AddListener(RxGuild_Levelup.messageId, new Action<RxGuild_Levelup>(OnLevelup));
			m_server.AddListener(RxGuild_GradeChange.messageId, new Action<RxGuild_GradeChange>(OnGradeChange));
			m_server.AddListener(RxGuild_MembershipChange.messageId, new Action<RxGuild_MembershipChange>(OnMembershipChange));
			m_server.AddListener(RxGuild_NumGuildsJoined.messageId, new Action<RxGuild_NumGuildsJoined>(OnNumGuildsJoinedChanged));
			m_server.AddListener(RxGuild_PurchaseXpResponse.messageId, new Action<RxGuild_PurchaseXpResponse>(OnPurchaseXpResponse));
			m_server.AddListener(RxGuild_GuildMembersResponse.messageId, new Action<RxGuild_GuildMembersResponse>(OnRequestMembersForGuildResponse));

			// For Recommendations
			m_server.AddListener(RxGuild_RecommendationResponse.messageId, new Action<RxGuild_RecommendationResponse>(OnReceiveGuildRecommendations));

			// Guild Contribution
			m_server.AddListener(RxGuild_ContributionListMessage.messageId, new Action<RxGuild_ContributionListMessage>(OnContributionListMessage));

			// Guild Raid
			m_server.AddListener(RxGuild_RaidOptionsMessage.messageId, new Action<RxGuild_RaidOptionsMessage>(OnRaidOptionsList));
			m_server.AddListener(RxGuild_RaidStateMessage.messageId, new Action<RxGuild_RaidStateMessage>(OnRaidStateMessage));
			m_server.AddListener(RxGuild_RaidEnergyUpdate.messageId, new Action<RxGuild_RaidEnergyUpdate>(OnRaidEnergyUpdateMessage));
			m_server.AddListener(RxGuild_RaidRewardsMessage.messageId, new Action<RxGuild_RaidRewardsMessage>(OnRaidRewardsMessage));
		}

		/// <summary>
		/// The skill level is applied whether or not anyone is listening. With no listener, the
		/// change is held in a flag until the UI calls GetAndResetPendingLevelChange; the event
		/// carries no data, so listeners read the level from the guild.
		/// </summary>
		public virtual void OnLevelup( RxGuild_Levelup message )
		{
			RxGuildData guild;
			guild = GetMyGuild();
			if ( (((object)(guild) != null)) )
			{
				guild.SetSkillLevel( PlayScript.Number.ToInt32(message.level) );
			}

			if ( hasEventListener(LEVEL_CHANGE) )
			{
				dispatchEvent( new Event(LEVEL_CHANGE) );
			}
			else
			{
				// Hold the update if the UI's not up yet
				m_isLevelChangePending = true;
			}
		}

		/// <summary>
		/// Read-and-clear: only the first caller after a change sees true.
		/// </summary>
		public virtual bool GetAndResetPendingLevelChange()
		{
			bool retVal;
			retVal = m_isLevelChangePending;
			m_isLevelChangePending = false;
			return retVal;
		}

		/// <summary>
		/// SetGrade does nothing without a record, but the event or the pending flag is still
		/// raised.
		/// </summary>
		public virtual void OnGradeChange( RxGuild_GradeChange message )
		{
			this.SetGrade( (int)(message.grade) );
			if ( hasEventListener(GRADE_CHANGE) )
			{
				dispatchEvent( new Event(GRADE_CHANGE) );
			}
			else
			{
				// Hold the update if the UI's not up yet
				m_isGradeChangePending = true;
			}
		}

		public virtual bool GetAndResetPendingGradeChange()
		{
			bool retVal;
			retVal = m_isGradeChangePending;
			m_isGradeChangePending = false;
			return retVal;
		}

		private void SetGrade( int grade )
		{
			if( (((object)(m_record) != null)) )
			{
				m_record.SetGrade( grade );
			}
		}

		public virtual bool IsEmergencyShutdown()
		{
			return this.HasFlag( RxGuild_Flag.EMERGENCY_SHUTDOWN );
		}

		public virtual bool IsUsingNewFlow()
		{
			return this.HasFlag( RxGuild_Flag.FORCE_USE_NEW_FLOW );
		}


		/// <summary>
		/// Converts the configured currency name through the store's currency lookup.
		/// </summary>
		public virtual uint GetXpPurchasedCurrency()
		{
			return (uint)RxStore.GetCurrencyFromString( m_xpPurchasedCurrency );
		}

		/// <summary>
		/// Cap minus the XP the member already has. Without a membership the member XP is taken as
		/// the cap, so the result is 0. Example: cap 25,000 and 18,000 earned gives 7,000; the
		/// result is negative if recorded XP exceeds the cap.
		/// </summary>
		public virtual int GetMyXpAmountUntilCap()
		{
			RxGuild_Member guildMember;
			guildMember = GetMyGuildMember();
			int memberXP;
			memberXP = PlayScript.Number.ToInt32( ( guildMember != null ) ? RxGuildPlayerRecord.GetXp(guildMember) : GetDailyMemberXpCap() );
			int dailyCap;
			dailyCap = GetDailyMemberXpCap();

			int topUpAmount;
			topUpAmount = dailyCap - memberXP;
			return topUpAmount;
		}

		/// <summary>
		/// Rounds up so that a fraction of a currency unit still costs a whole unit. Example: 7,000
		/// XP at 3 XP per unit gives ceil(2333.33) = 2,334.
		/// </summary>
		public virtual int GetXpPurchasedCost()
		{
			int xpAmountUntilCap;
			xpAmountUntilCap = GetMyXpAmountUntilCap();
			int cost;
			cost = PlayScript.Number.ToInt32(_root.Math.ceil( xpAmountUntilCap / m_xpPurchasedPerCurrency ));
			return cost;
		}

		/// <summary>
		/// The button shows only when the launch parameter is on, the party interface is visible,
		/// and either the player already has a guild or the unlock mission is unset, empty or
		/// completed.
		/// </summary>
		public virtual bool IsShowGuildUIButton()
		{
			// We need to wait for one of our missions to complete, because we can leave a guild if we don't like it.
			bool unlocked;
			unlocked = ( m_unlockMissionId == null ) || ( (m_unlockMissionId == string.Empty ) || RxMissionManager.instance.IsMissionCompleted( m_unlockMissionId ) );
			return RxLaunchParameters.GetBoolean("showGuildButton") &&
				   (RxSocial.ShouldPartyInterfaceBeVisible()) &&
				   (unlocked || GetMyGuild() != null);
		}

		/// <summary>
		/// While a guild exists, incoming bits are OR-ed in and never cleared. Without a guild, the
		/// server's flags replace the stored value entirely.
		/// </summary>
		private void UpdateFlags( uint flags )
		{
			if ( GetMyGuild() != null )
			{
				// The server is sending us the most up-to-date flag info *besides* when we create a guild
				// the guild manager needs to know about flags from the server, but we need to keep ourselves up-to-date (since we changed flags) when we have the guild optimistically client-side.
				m_guildFlags |= flags;
			}
			else
			{
				m_guildFlags = flags;
			}
		}

		/// <summary>
		/// The update event carries the player's guild, or null when there is no record.
		/// </summary>
		private void OnFlagChange( RxGuild_FlagChange msg )
		{
			UpdateFlags( msg.flags );

			if(hasEventListener("onGuildUpdate"))	{
				dispatchEvent(new RxGuildEvent((m_record==null)?null:m_record.GetGuild(), "onGuildUpdate", false, false));
			}
		}

		/// <summary>
		/// Synchronises XP on the record for the player named in the message, which need not be the
		/// local player.
		/// </summary>
		private void OnXpSync( RxGuild_GuildMemberXpSync msg )
		{
			RxGuildPlayerRecord record;
			record = RxGuildPlayerRecord.GetRecord( msg.playerGukey, true );
			record.SynchronizeXp( msg.guildGukey, (uint)msg.playerExperience, (uint)msg.memberExperience );
		}

		/// <summary>
		/// Captures the old message of the day before RxGuildPlayerRecord.Update runs, because the
		/// update can change the guild data the record holds. Only a record for the local player is
		/// adopted; the flags, flush time, leaderboard reset, update event and optional print all
		/// follow only in that case.
		/// </summary>
		private void OnInfoResponse( RxGuild_InfoResponse msg )
		{
			if ( msg.player == null )
			{
				RxLog.Error("missing rumPlayerGukey");
				return;
			}

			// Update the record before comparing against the other stuff
			RxGuildData oldGuild;
			oldGuild = ( (((object)(m_record) == null)) ? ((RxGuildData)( null)) : ((RxGuildData)( m_record.GetGuild())) );
			string oldMotd;
			oldMotd = ( (((object)(oldGuild) == null)) ? ((string)( null)) : ((string)( oldGuild.GetMotd())) );
			RxGuildPlayerRecord receivedRecord;
			receivedRecord = RxGuildPlayerRecord.Update( msg );

			if ( (((object)(receivedRecord) != null) && Convert.ToBoolean(receivedRecord.IsMe())) )
			{
				m_record = receivedRecord;

				// Is it even possible for there to be a guild record but not have the guild populated?
				if( (((object)(m_record.GetGuild()) != null)) )
				{
					// This device level announcement lives in the guild manager.
					// Works fine but probably should be somewhere else.

					string newMotd;
					newMotd = m_record.GetGuild().GetMotd();
					// Fires only when both the old and new messages are non-null and differ, so
					// the first load and a cleared message raise no event.
					if( Convert.ToBoolean(
						hasEventListener(MOTD_UPDATE) &&
						oldMotd != null &&
						newMotd != null &&
						oldMotd != newMotd ))
					{
						dispatchEvent(new Event(MOTD_UPDATE));
					}
				}

				UpdateFlags( msg.flags );

				// The server's last day reset goes into m_lastFlush, while m_lastDayReset is
				// stamped locally when a member list arrives.
				m_lastFlush = msg.lastDayReset;
				m_nextLeaderboardReset = msg.nextWeekReset;

				if(hasEventListener("onGuildUpdate"))	{
					dispatchEvent(new RxGuildEvent(m_record.GetGuild(), "onGuildUpdate", false, false));
				}

				if ( m_printOnInfoResponse )
				{
					m_printOnInfoResponse = false;
					PrintGuildInfo();
				}
			}
		}

		/// <summary>
		/// Dispatches JOIN or LEAVE without checking for listeners. Ad tracking uses the count last
		/// set by a NumGuildsJoined message, so that message has to arrive before this one for a
		/// first join to be tracked.
		/// </summary>
		private void OnMembershipChange( RxGuild_MembershipChange msg )
		{
			dispatchEvent( new Event( (Convert.ToDouble(msg.isJoin) == Convert.ToDouble(0) ) ? LEAVE : JOIN) );

			if ( Convert.ToDouble(msg.isJoin) != Convert.ToDouble(0) && Convert.ToDouble(m_numGuildsJoined) == Convert.ToDouble(1))
			{
				RxAdTracking.TrackJoinedGuild();
			}
		}

		private void OnNumGuildsJoinedChanged( RxGuild_NumGuildsJoined msg )
		{
			m_numGuildsJoined = msg.nGuildsJoined;
		}

		/// <summary>
		/// Requests the XP needed to reach today's cap at the price computed now, sent through the
		/// global server instance. The reply only produces an event when it carries an error.
		/// </summary>
		public virtual void PurchaseXP()
		{
			RxGuild_PurchaseXpRequest purchaseMsg;
			purchaseMsg = new RxGuild_PurchaseXpRequest();
			purchaseMsg.xpAmount = GetMyXpAmountUntilCap();
			purchaseMsg.cost = GetXpPurchasedCost();
			RxTransactionServer.instance.SendMessage( purchaseMsg );
		}

		private void OnPurchaseXpResponse( RxGuild_PurchaseXpResponse msg )
		{
			// A response of zero dispatches nothing; any other value is forwarded as the error
			// code.
			if ( Convert.ToDouble(msg.response) != Convert.ToDouble(0) )
			{
				dispatchEvent( new RxGuildErrorEvent( "onGuildPurchaseXpError", PlayScript.Number.ToInt32(msg.response) ) );
			}
		}

		/// <summary>
		/// Every create result goes out as onGuildCreateError carrying the result code, so
		/// listeners must use the code to tell success from failure.
		/// </summary>
		private void OnCreateResponse( RxGuild_CreateResponse msg )
		{
			if( hasEventListener("onGuildCreateError"))  {
				dispatchEvent(new RxGuildErrorEvent("onGuildCreateError", PlayScript.Number.ToInt32(msg.result)));
			}
		}

		/// <summary>
		/// Example: icon "emblems/x" with the default extension gives "guilds/emblems/x.jxr". A
		/// null or empty icon uses the default icon path instead.
		/// </summary>
		public virtual string BuildGuildIconUrl(string icon, string extension="jxr")
		{
			if ( icon==null || _root.String.get_length( icon ) == 0 )
			{
				icon = s_noneIcon;
			}
			string path;
			path = string.Concat("guilds/", icon, ".", extension);
			return path;
		}

		/// <summary>
		/// A caller of grade 0 cannot change grades, and a caller of grade 1 may only request grade
		/// 1. The grade constant is then mapped to a member-action code, and an unrecognised grade
		/// sends action 0.
		/// </summary>
		public virtual void ChangeGrade( string rumPlayerKey, int grade )
		{
			int updatedGrade;
			int myGrade = GetMyGrade();
			if ( (Convert.ToDouble(myGrade) == Convert.ToDouble(0)) || ((Convert.ToDouble(myGrade) == Convert.ToDouble(1)) && Convert.ToDouble(grade) != Convert.ToDouble(1)) )
			{
				RxLog.Error( "Trying to change inappropriate guild grade", grade );
				return;
			}

			// We can meaningfully change grades for others if we are in a position of power.
			switch ( grade )
			{
				case RxGuild_Grade.OWNER:
					updatedGrade = RxGuild_ClientMemberAction.MAKE_OWNER;
					break;
				case RxGuild_Grade.OFFICER:
					updatedGrade = RxGuild_ClientMemberAction.MAKE_OFFICER;
					break;
				case RxGuild_Grade.MEMBER:
					updatedGrade = RxGuild_ClientMemberAction.MAKE_MEMBER;
					break;
				default:
					updatedGrade = 0;
					break;
			}

			DoMemberAction( rumPlayerKey, updatedGrade );
		}

		/// <summary>
		/// Maps a grade to a localisation string id, falling back to the unknown-rank id.
		/// </summary>
		public virtual string GetStringIdForGrade( int grade )
		{
			string stringId;
			switch ( grade )
			{
				case RxGuild_Grade.MEMBER :
					stringId = "guild_rank_member";
					break;
				case RxGuild_Grade.OFFICER :
					stringId = "guild_rank_officer";
					break;
				case RxGuild_Grade.OWNER :
					stringId = "guild_rank_owner";
					break;
				default :
					stringId = "guild_rank_unknown";
					break;
			}

			return stringId;
		}

		/// <summary>
		/// The event carries no guild, so listeners have to look up the guild data themselves.
		/// </summary>
		private void OnGuildResponse( RxGuild_GuildInfoResponse msg )
		{
			RxGuildData.Factory( msg.guild );
			dispatchEvent(new RxGuildEvent(null, "onGuildInfoResponse"));
		}

		/// <summary>
		/// Rebuilds the player's own member list from the server. Each listed player loses any
		/// pending invite from this guild, and the local player's grade is taken from their own
		/// entry. A member list for the player's own guild also marks the local daily reset time.
		/// </summary>
		private void OnMembersResponse( RxGuild_MembersResponse msg )
		{
			RxGuildData guild;
			guild = GetMyGuild();

			// Apply new info from server
			if( (((object)(guild) != null)) )
			{
				Vector<RxGuild_Member> members;
				members = guild.GetMembers();
				// Truncates the guild's existing vector in place and refills it, so anyone holding
				// that vector sees the new list.
				members.length = 0;

				foreach ( var guild_Member in msg.members )
				{
					members.push( guild_Member );
					RxGuildInvite.RemoveInviteForPlayerFromMyGuild( guild_Member.player );

					if ( (((string)(guild_Member.player) == (string)(RxUserCredentials.GetID()))) )
					{
						SetGrade( PlayScript.Number.ToInt32(guild_Member.grade) );
					}
				}

				guild.SetMembers( members );
				guild.SetXp( msg.guildXp );

				// We consider the guild fully reset by the time we receive the members message.
				// We can't see this flushing behavior anywhere on the client unless you're part of the guild that got flushed.
				if ( GetMyGuild() == guild )
				{
					m_lastDayReset = RxDate.Now(false);
				}

				if( hasEventListener(MEMBER_LIST_UPDATE) )
				{
					dispatchEvent( new Event( MEMBER_LIST_UPDATE ) );
				}
			}
			else
			{
				RxLog.Error( "received member update without a guild.");
			}
		}

		/// <summary>
		/// Uses an own-property check, so a null key or an unseen key gives null. The `as` cast
		/// also gives null for a stored value that is not RxGuildData.
		/// </summary>
		public virtual RxGuildData GetSeenGuild( string gukey )
		{
			if ( (((object)(gukey) != null) && PlayScript.Dynamic.hasOwnProperty( m_allSeenGuilds, gukey )) )
			{
				return ( ((dynamic)m_allSeenGuilds)[gukey] as RxGuildData );
			}
			return null;
		}

		/// <summary>
		/// The result comes back through OnCreateResponse as onGuildCreateError.
		/// </summary>
		public virtual void CreateGuild( string name, string motto, string motd, int icon, uint invitePermissions )
		{
			RxGuild_Create create;
			create = new RxGuild_Create();
			create.name = name;
			create.motto = motto;
			create.motd = motd;
			create.icon = PlayScript.Number.ToUInt32(icon);
			create.invitePermissions = invitePermissions;
			m_server.SendMessage(create);
		}

		/// <summary>
		/// Shared sender for the plain guild actions: leave, delete, member request and info.
		/// </summary>
		private void DoAction( int action )
		{
			RxGuild_Action msg;
			msg = new RxGuild_Action();
			msg.action = PlayScript.Number.ToUInt32(action);
			m_server.SendMessage(msg);
		}

		public virtual void LeaveGuild()
		{
			DoAction(RxGuild_ActionType.LEAVE);
		}

		public virtual void DeleteGuild()
		{
			DoAction(RxGuild_ActionType.DELETE);
		}

		public virtual void RequestGuildInfo(string guildGukey)
		{
			RxGuild_GuildInfoRequest req;
			req = new RxGuild_GuildInfoRequest();
			req.guildGukey = guildGukey;
			m_server.SendMessage(req);
		}

		public virtual void RequestMembersForGuild(string guildGukey)
		{
			RxGuild_GuildMembersRequest req;
			req = new RxGuild_GuildMembersRequest();
			req.guildGukey = guildGukey;
			m_server.SendMessage(req);
		}

		/// <summary>
		/// A null callback clears any pending callback and sends nothing. A new call replaces an
		/// earlier pending callback, so only the latest caller is answered.
		/// </summary>
		public virtual void RequestGuildRecommendations(Delegate callback)
		{
			m_recommendationCallback = callback;
			if ( (((object)(callback) != null)) )
			{
				RxGuild_Search request;
				request = new RxGuild_Search();
				request.pageSize = 1u; // Replaced 0 for 1 to fix a bug where Guild names were missing.
				request.offset = 0;
				request.type = RxGuild_SearchType.SEARCH_RECOMMENDATION;
				request.searchGuildGukey = null;
				request.searchLeaderboardId = null;
				m_server.SendMessage(request);
			}
		}

		/// <summary>
		/// The callback fires once and is then cleared; a response that arrives with no callback
		/// waiting is dropped.
		/// </summary>
		public virtual void OnReceiveGuildRecommendations(RxGuild_RecommendationResponse message)
		{
			if ( (((object)(m_recommendationCallback) != null)) )
			{
				m_recommendationCallback.DynamicInvoke(message);
				m_recommendationCallback = null;
			}
		}

		// This method now only supports guilds, where our inviteManager supports event invites
		private void OnRequestMembersForGuildResponse(RxGuild_GuildMembersResponse message)
		{
			RxGuildData guild;
			guild = GetSeenGuild( message.guildGukey );
			if ( (((object)(guild) != null)) )
			{
				guild.SetMembers( message.members );
			}
		}

		public virtual void KickPlayer( string playerGukey )
		{
			DoMemberAction( playerGukey, RxGuild_ClientMemberAction.KICK );
		}

		/// <summary>
		/// The action code is converted to unsigned for the message.
		/// </summary>
		public virtual void DoMemberAction( string playerGukey, int action )
		{
			RxGuild_MemberAction typedMsg;
			typedMsg = new RxGuild_MemberAction();
			typedMsg.player = playerGukey;
			typedMsg.action = PlayScript.Number.ToUInt32(action);
			m_server.SendMessage(typedMsg);
		}

		public virtual void MemberRequest()
		{
			DoAction(RxGuild_ActionType.MEMBER_REQUEST);
		}

		/// <summary>
		/// Every guild info edit goes to the server as a field id plus a string value.
		/// </summary>
		private void UpdateGuild( uint field, string value )
		{
			RxGuild_InfoUpdate msg;
			msg = new RxGuild_InfoUpdate();
			msg.field = PlayScript.Number.ToUInt32(field);
			msg.value = value;
			m_server.SendMessage(msg);
		}

		/// <summary>
		/// Sends only when there is a guild and the motto is non-null and different. The return
		/// value says whether a request was sent, not whether the server accepted it.
		/// </summary>
		public virtual bool UpdateMottoRequest( string motto )
		{
			RxGuildData guild;
			guild = GetMyGuild();
			if ( (((object)(guild) != null) && Convert.ToBoolean(((object)( motto) != (object)(null)) && ! ((string)(motto) == (string)(guild.GetMotto())))) )
			{
				UpdateGuild(RxGuild_Info.MOTTO, motto);
				return true;
			}
			return false;
		}

		public virtual bool UpdateMotdRequest( string motd )
		{

			RxGuildData guild;
			guild = GetMyGuild();
			if ( (((object)(guild) != null) && Convert.ToBoolean(((object)( motd) != (object)(null)) && ! ((string)(motd) == (string)(guild.GetMotd())))) )
			{
				UpdateGuild(RxGuild_Info.MOTD, motd);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The emblem is translated to its icon-list index, which must be above 0 and belong to a
		/// different emblem. The index is sent as a decimal string, for example 7 becomes "7"; an
		/// unknown emblem gives -1 and is rejected.
		/// </summary>
		public virtual bool UpdateEmblemRequest( string emblem )
		{
			RxGuildData guild;
			guild = GetMyGuild();
			int iconIdx;
			iconIdx = TranslateIconToListIdx(emblem);
			if ( (((object)(guild) != null) && Convert.ToDouble(iconIdx) > Convert.ToDouble(0) && Convert.ToBoolean(! ((string)(emblem) == (string)(guild.GetIcon())))) )
			{
				UpdateGuild(RxGuild_Info.ICON, string.Empty + iconIdx);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sends only when the value differs from the current setting and lies below the permission
		/// count. The server receives the matching name from s_invitePermissionNames, not the
		/// number.
		/// </summary>
		public virtual bool UpdateIsClosedRequest( uint invitePermissions )
		{
			RxGuildData guild;
			guild = GetMyGuild();
			if ( (((object)(guild) != null) && Convert.ToDouble(invitePermissions) != Convert.ToDouble(guild.GetInvitePermissions()) && Convert.ToDouble(invitePermissions) < Convert.ToDouble(RxGuild_InvitePermissions.__ENUM_MEMBER_COUNT)) )
			{
				UpdateGuild(RxGuild_Info.INVITE_PERMISSIONS, s_invitePermissionNames[invitePermissions]);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The send time is stamped for PrintGuildInfo's response-time log.
		/// </summary>
		public virtual void InfoGuild()
		{
			DoAction(RxGuild_ActionType.INFO);
			m_infoRequestDate = RxDate.Now(false);
		}

		public virtual void RequestPrintOnInfoResponse()
		{
			m_printOnInfoResponse = true;
		}

		/// <summary>
		/// True when the message of the day or the motto differs, or when the summary's icon is
		/// non-zero and does not match the current icon's list index. An icon of 0 is never counted
		/// as a change.
		/// </summary>
		public virtual bool IsInfoChanged( RxGuild_Summary info )
		{
			RxGuildData guild;
			guild = GetMyGuild();
			if ( (((object)(guild) == null)) )
			{
				return false;
			}

			return ( ( guild.GetMotd() != info.motd ) || ( ( guild.GetMotto() != info.motto ) || ( ( (Convert.ToDouble(info.icon) != Convert.ToDouble(0) ) && !((Convert.ToDouble(info.icon) == Convert.ToDouble(TranslateIconToListIdx(guild.GetIcon())) ) ) ) ) ) );
		}

		/// <summary>
		/// Returns -1 when the icon is not in the list.
		/// </summary>
		public virtual int TranslateIconToListIdx(string icon)
		{
			Vector<string> icons;
			icons = GetIconList();
			return icons.indexOf(icon);
		}

		/// <summary>
		/// An index at or past the list length falls back to index 0, which GetIconList leaves
		/// null.
		/// </summary>
		public virtual string TranslateListIdxToIcon(int idx)
		{
			Vector<string> icons;
			icons = GetIconList();
			if ( Convert.ToDouble(icons.length) <= idx )
			{
				idx = 0;
			}
			return icons[idx];
		}

		public virtual int GetMaxLevel()
		{
			var serverVars = RxServerVars.instance.GetServerVars();
			return PlayScript.Number.ToInt32(serverVars.guildMaxLevel);
		}

		/// <summary>
		/// Returns an empty vector before contribution data arrives. Entries with a null or empty
		/// type are skipped.
		/// </summary>
		public virtual Vector<RxGuildContributionOption> GetGuildContributionOptions()
		{
			Vector<RxGuildContributionOption> result;
			result = new Vector<RxGuildContributionOption>(0, false);

			if ( (((object)(m_contributionData) != null)) )
			{
				string offerId;
				string contType;
				int contribNumPerDay;
				int contribCdd;
				for ( int i = 0; Convert.ToDouble(i) < Convert.ToDouble(m_contributionData.length); ++i )
				{
					offerId = m_contributionData[i].offerId;
					contType = m_contributionData[i].type;
					contribNumPerDay = m_contributionData[i].numPerDay;
					contribCdd = m_contributionData[i].cooldownDelay;

					if ( (((object)(contType) != null) && Convert.ToBoolean(! ((string)(contType) == (string)(string.Empty)))) )
					{
						RxGuildContributionOption option;
						option = new RxGuildContributionOption( offerId, contType, contribNumPerDay, contribCdd );
						result.push( option );
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Scans the "level" column of the contribution levels CSV, from row 1, for values with
		/// exactly one underscore, and keeps the largest number after it; for example "level_12"
		/// gives 12. The result is cached once it is positive, while a scan that finds nothing
		/// leaves -1 and repeats on the next call.
		/// </summary>
		public virtual int GetMaxSkillLevel()
		{
			if ( Convert.ToDouble(m_maxSkillLevel) <= 0 )
			{
				// Default to what's in the csv. Our designers might adjust this based on difficulty curves.
				for ( int r = 1; r < RxGlobalAssets.s_guildContributionLevelsCSV.rows; r++ )
				{
					string levelInfo;
					levelInfo = RxGlobalAssets.s_guildContributionLevelsCSV.GetColString( "level", r );
					if ( (((object)(levelInfo) != null)) )
					{
						_root.Array arr;
						arr = _root.String.split( levelInfo, "_" );
						if ( Convert.ToDouble(arr.length) == Convert.ToDouble(2) )
						{
							int skillLevel;
							skillLevel = PlayScript.Number.ToInt32(arr[1]);
							if ( Convert.ToDouble(skillLevel) > Convert.ToDouble(m_maxSkillLevel) )
							{
								m_maxSkillLevel = skillLevel;
							}
						}
					}
				}
			}
			return m_maxSkillLevel;
		}

		/// <summary>
		/// Looks up xpToNext under a key such as "level_3" for level 3. Returns -1 when the row is
		/// missing.
		/// </summary>
		public virtual int GetSkillXpToNextLevel( int level )
		{
			string levelId;
			levelId = "level_" + PlayScript.Number.ToString(level);
			int ret;
			ret = RxGlobalAssets.s_guildContributionLevelsCSV.GetMappedInt("xpToNext", levelId, -1);

			return ret;
		}

		/// <summary>
		/// With no contribution data yet, this starts a fetch and returns false, so early calls
		/// report false until the list arrives. The free offer is otherwise unavailable while on
		/// cooldown or once today's count reaches numPerDay.
		/// </summary>
		public virtual bool IsFreeContributionAvailable()
		{
			if ( (((object)(m_contributionData) != null)) )
			{
				RxGuild_ContributionData freeContData;
				freeContData = this.GetContributionData("guild_contribution_free");
				if ( (((object)(freeContData) != null)) )
				{
					// Check for CD
					if ( Convert.ToDouble(freeContData.cooldownDelay) > Convert.ToDouble(0) )
					{
						double endDate;
						// The cooldown is in seconds and the purchase time in milliseconds.
						// Example: a purchase at T with a 3,600-second cooldown ends at T +
						// 3,600,000.
						endDate = freeContData.lastPurchaseAt + ( (Convert.ToDouble(freeContData.cooldownDelay) * Convert.ToDouble(1000)));
						if ( RxDate.IsAAfterB( endDate, RxDate.Now(true) ) )
						{
							// Still on CD if CD expiration date is later than current date.
							return false;
						}
					}

					// Check for remaining uses
					if ( Convert.ToDouble(freeContData.count) >= Convert.ToDouble(freeContData.numPerDay) )
					{
						return false;
					}

					// If we get past the check, it's available to be used
					return true;
				}
				else
				{
					RxLog.Debug("freeContData is null");
				}
			}
			else
			{
				UpdateContributionsData();
			}
			return false;
		}

		/// <summary>
		/// By the time this callback runs, OnContributionListMessage has already stored the list;
		/// the callback then announces it as onGuildContribute. Calling this replaces any pending
		/// contribution callback.
		/// </summary>
		public virtual void UpdateContributionsData()
		{
			instance.RequestGuildContributionData( new Action<RxGuild_ContributionListMessage>( delegate(RxGuild_ContributionListMessage msg)
			{
				m_contributionData = msg.contributions;

				if ( hasEventListener("onGuildContribute") )
				{
					dispatchEvent( new RxGuildEvent( null, "onGuildContribute") );
				}
				return;
			}
			) );
		}

		public virtual Vector<RxGuild_ContributionData> GetGuildContributions()
		{
			return m_contributionData;
		}

		public virtual RxGuild_ContributionData GetContributionData( string id )
		{
			RxGuild_ContributionData contributionData;
			contributionData = null;

			if ( (((object)(m_contributionData) != null)) )
			{
				foreach ( var guild_ContributionData in m_contributionData )
				{
					if ( (((string)(guild_ContributionData.offerId) == (string)(id))) )
					{
						contributionData = guild_ContributionData;
						break;
					}
				}
			}

			return contributionData;
		}

		/// <summary>
		/// Stores a one-shot callback; a second request before the reply replaces the first
		/// callback.
		/// </summary>
		public virtual void RequestGuildContributionData(Delegate callback=null)
		{
			m_contributeDataCallback = callback;
			RxGuild_ContributionListRequest msg;
			msg = new RxGuild_ContributionListRequest();
			RxTransactionServer.instance.SendMessage(msg);
		}

		/// <summary>
		/// The data is stored before the callback runs, so the callback can read it through the
		/// getters. The callback is cleared afterwards even when none was set.
		/// </summary>
		private void OnContributionListMessage(RxGuild_ContributionListMessage msg)
		{
			m_contributionData = msg.contributions;

			if ( (((object)(m_contributeDataCallback) != null)) )
			{
				m_contributeDataCallback.DynamicInvoke(msg);
			}
			m_contributeDataCallback = null;
		}

		/// <summary>
		/// Sends a purchase request for the given offer id through the global server instance.
		/// </summary>
		public virtual void PurchaseGuildContribution( string offerTelemetryId, Delegate callback=null )
		{
			RxGuild_ContributionRequest msg;
			msg = new RxGuild_ContributionRequest();
			msg.offerId = offerTelemetryId;
			RxTransactionServer.instance.SendMessage(msg);
		}

		public virtual void ResetContributionXPCount()
		{
			m_totalXPDuringPanel = 0; // reset to 0
		}

		/// <summary>
		/// Posts the accumulated XP to guild chat only when the launch parameter is on, the player
		/// has a guild and the total is positive. The total is zeroed in every case.
		/// </summary>
		public virtual void SendTotalContributionChatMessage()
		{
			bool sendMessage;
			sendMessage = RxLaunchParameters.GetBoolean("showguildcontributionchat");
			if ( sendMessage && (this.GetMyGuild() != null && m_totalXPDuringPanel > 0) )
			{
				RxChatManager.instance.SendGuildContributionMessage( "guild_contribute|0|", m_totalXPDuringPanel );
			}
			m_totalXPDuringPanel = 0; // reset to 0
		}

		/// <summary>
		/// Only adds to the running panel total; SendTotalContributionChatMessage does the sending.
		/// </summary>
		public virtual void SendContributionMessage( int xpCount, string msgType )
		{
			m_totalXPDuringPanel += xpCount;
		}

		//--- RAIDS ---/

		private void OnRaidOptionsList(RxGuild_RaidOptionsMessage msg)
		{
			RxLog.Info("Guild Raid Options:");

			RxGuild_RaidData raidData;
			foreach ( var raidOption in msg.raidOptions )
			{
				raidData = raidOption;
				RxLog.Info("    " + raidData.raidId);
				RxLog.Info("        img: " + raidData.image);
				RxLog.Info("        title: " + raidData.titleId);
				RxLog.Info("        desc: " + raidData.descriptionId);

				RxLog.Info("        dmgPerPt: " + raidData.dmgPerPoint);
				RxLog.Info("        timeLimitMin: " + raidData.timeLimitMin);

				RxLog.Info("        next: " + raidData.nextRaid);
				RxLog.Info("        unlocked: " + raidData.unlocked);
			}

			m_raidData = msg.raidOptions;
			BuildRaidDataDictionary();

			if ( m_raidDataCallback != null )
			{
				m_raidDataCallback.DynamicInvoke(msg);
			}
			m_raidDataCallback = null;
		}

		/// <summary>
		/// Keys each raid by its id; a later raid with the same id overwrites the earlier entry.
		/// </summary>
		private void BuildRaidDataDictionary()
		{
			for( int i = 0; (long)(i) < (long)(m_raidData.length); i++ )
			{
				m_raidDataMap[m_raidData[i].raidId] = m_raidData[i];
			}
		}

		/// <summary>
		/// Both values are replaced whole from the message, and the UI is then told through
		/// onGuildUpdate.
		/// </summary>
		private void OnRaidEnergyUpdateMessage(RxGuild_RaidEnergyUpdate msg)
		{
			m_raidEnergy = msg.guildRaidEnergy;
			m_raidEnergyRefillAt = msg.refillAt;

			if ( hasEventListener("onGuildUpdate") )
			{
				dispatchEvent( new RxGuildEvent( ( m_record == null ) ? null : m_record.GetGuild(), "onGuildUpdate" ) );
			}
		}

		/// <summary>
		/// Stores the message first, then compares the grace-period and active states before and
		/// after it. Entering the grace period reports the raid as completed or failed; otherwise a
		/// raid that has just become active reports activation. The raid state event is sent
		/// afterwards in either case.
		/// </summary>
		private void OnRaidStateMessage(RxGuild_RaidStateMessage msg)
		{
			RxLog.Info("Guild Raid State:");
			RxLog.Info("    " + msg.raidInfo.raidId);
			RxLog.Info("      -startedAt: " + RxDate.toUTCString(msg.startedAt));
			RxLog.Info("      -expiresAt: " + RxDate.toUTCString(msg.expiresAt));
			RxLog.Info("      -completedAt: " + RxDate.toUTCString(msg.completedAt));
			RxLog.Info("      -nextRaidReadyAt: " + RxDate.toUTCString(msg.nextRaidReadyAt));
			RxLog.Info("      -totalDamage: " + msg.totalDamage);
			RxLog.Info("      -currency: " + msg.raidCurrency);

			RxLog.Info("    --------RAID DATA------");
			RxLog.Info("        img: " + msg.raidInfo.image);
			RxLog.Info("        title: " + msg.raidInfo.titleId);
			RxLog.Info("        desc: " + msg.raidInfo.descriptionId);

			RxLog.Info("        dmgPerPt: " + msg.raidInfo.dmgPerPoint);
			RxLog.Info("        timeLimitMin: " + msg.raidInfo.timeLimitMin);

			RxLog.Info("        next: " + msg.raidInfo.nextRaid);

			RxLog.Info("\t\tplayEligibility: " + msg.playEligibility);
			RxLog.Info("\t\teligibilityMsg: " + msg.eligibilityMsg);

			// Must be set before the two calls below, because both read this message.
			m_activeRaidStateMsg = msg;

			bool wasGracePeriod;
			wasGracePeriod = m_inGracePeriod;

			bool wasRaidActive;
			wasRaidActive = m_guildRaidActive;

			m_inGracePeriod = IsActiveRaidInGracePeriod();
			m_guildRaidActive = IsARaidActive();

			// Check completion or failure
			if ( m_inGracePeriod && !wasGracePeriod )
			{
				double startDate = msg.startedAt;
				double completeDate = msg.completedAt;
				// Completion means completedAt is later than startedAt. Example: started 1000 and
				// completed 0 reports failure, while completed 5000 reports completion.
				bool hasCompleted = completeDate > startDate;

				if ( hasCompleted )
				{
					if( hasEventListener( RAID_COMPLETED ) )
					{
						dispatchEvent( new Event( RAID_COMPLETED ) );
					}
				}
				else
				{
					if( hasEventListener( RAID_FAILED ) )
					{
						dispatchEvent( new Event( RAID_FAILED ) );
					}
				}

			}
			else if ( m_guildRaidActive && !wasRaidActive  ) // Check new raid activation
			{
				// Unlike the other raid events, this one is dispatched without checking for
				// listeners.
				dispatchEvent( new Event( RAID_ACTIVATED ) );
			}

			// Update UI
			if ( hasEventListener("onGuildRaidState") )
			{
				dispatchEvent( new RxGuildEvent( ( m_record == null ) ? null : m_record.GetGuild(), "onGuildRaidState" ) );
			}
		}

		private void OnRaidRewardsMessage(RxGuild_RaidRewardsMessage msg)
		{
			RxLog.Info("Guild Raid Rewards:");

			RxGuild_RaidRewardData rewardData;
			foreach ( var guild_RaidRewardData in msg.rewards )
			{
				rewardData = guild_RaidRewardData;
				RxLog.Info("    " + rewardData.leaderboardId);
				RxLog.Info("        -raidId: " + rewardData.raidId);
				RxLog.Info("        -place: " + rewardData.place);
				RxLog.Info("        -expiresAt: " + rewardData.expiresAt);
				RxLog.Info("        -raidImagePath: " + rewardData.raidImagePath);
				RxLog.Info("        -rewards: " + rewardData.rewards);
			}

			// The reward list is replaced whole by each rewards message.
			m_raidRewards = msg.rewards;

			if ( hasEventListener("onGuildRaidRewards") )
			{
				dispatchEvent( new RxGuildEvent( ( m_record == null ) ? null : m_record.GetGuild(), "onGuildRaidRewards" ) );
			}
		}

		public virtual Vector<RxGuild_RaidRewardData> GetRaidRewards()
		{
			return m_raidRewards;
		}

		/// <summary>
		/// True only for the raid named in the current state message, and only when that state
		/// marks it as play-eligible.
		/// </summary>
		public virtual bool GetPlayEligibility(string raidId)
		{
			return ( m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo != null && raidId == m_activeRaidStateMsg.raidInfo.raidId && m_activeRaidStateMsg.playEligibility == RxGuild_RaidPlayEligibility.PLAY_ELIGIBLE );
		}

		public virtual string GetEligibilityMsg(string raidId)
		{
			if ( m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo != null && raidId == m_activeRaidStateMsg.raidInfo.raidId )
			{
				return m_activeRaidStateMsg.eligibilityMsg;
			}
			return null;
		}

		/// <summary>
		/// This and the following time getters return -1 for any raid other than the one in the
		/// current state message.
		/// </summary>
		public virtual double GetExpirationTime(string raidId)
		{
			if ( m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo != null && raidId == m_activeRaidStateMsg.raidInfo.raidId )
			{
				return m_activeRaidStateMsg.expiresAt;
			}
			return -1.0;
		}

		public virtual double GetStartTime(string raidId)
		{
			if ( m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo != null && raidId == m_activeRaidStateMsg.raidInfo.raidId )
			{
				return m_activeRaidStateMsg.startedAt;
			}
			return -1.0;
		}

		public virtual double GetNextRaidReadyTime(string raidId)
		{
			if ( m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo != null && raidId == m_activeRaidStateMsg.raidInfo.raidId )
			{
				return m_activeRaidStateMsg.nextRaidReadyAt;
			}
			return -1.0;
		}

		public virtual double GetCompletionTime(string raidId)
		{
			if ( m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo != null && raidId == m_activeRaidStateMsg.raidInfo.raidId )
			{
				return m_activeRaidStateMsg.completedAt;
			}
			return -1.0;
		}

		/// <summary>
		/// Returns the same next-raid-ready time as GetNextRaidReadyTime.
		/// </summary>
		public virtual double GetRewardsReadyTime(string raidId)
		{
			if ( m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo != null && raidId == m_activeRaidStateMsg.raidInfo.raidId )
			{
				return m_activeRaidStateMsg.nextRaidReadyAt;
			}
			return -1.0;
		}

		public virtual void RequestGuildState()
		{
			RxGuild_RaidStateRequest msg;
			msg = new RxGuild_RaidStateRequest();
			RxTransactionServer.instance.SendMessage(msg);
		}

		public virtual void RequestGuildRaidData(Delegate callback=null)
		{
			m_raidDataCallback = callback;
			RxGuild_RaidOptionsRequest msg;
			msg = new RxGuild_RaidOptionsRequest();
			RxTransactionServer.instance.SendMessage(msg);
		}

		public virtual Vector<RxGuild_RaidData> GetRaidList()
		{
			return m_raidData;
		}

		/// <summary>
		/// Needs both the raid options and a state message. With no raid in the current state, the
		/// raid's unlocked flag decides; otherwise the raid is purchasable if it is unlocked or the
		/// next-raid-ready time has already passed.
		/// </summary>
		public virtual bool CanRaidBePurchased(string raidId)
		{
			// Check if it's available
			if ( m_raidDataMap[raidId] != null && m_activeRaidStateMsg != null ) // Need to wait for state response too
			{
				if ( m_activeRaidStateMsg.raidInfo.raidId == null || _root.String.get_length(m_activeRaidStateMsg.raidInfo.raidId) == 0 )
				{
					return m_raidDataMap[raidId].unlocked != 0;
				}
				else
				{
					bool unlocked = m_raidDataMap[raidId].unlocked != 0;
					return ( unlocked || RxDate.IsABeforeB(m_activeRaidStateMsg.nextRaidReadyAt, RxDate.Now(true) ));
				}
			}
			return false;
		}

		/// <summary>
		/// True when the state names a different raid and that raid is still playable; for the same
		/// raid, or when no raid is named, it is false.
		/// </summary>
		public virtual bool IsAnotherRaidActive(string raidId)
		{
			if ( m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo.raidId != null && _root.String.get_length(m_activeRaidStateMsg.raidInfo.raidId) > 0 )
			{
				if ( m_activeRaidStateMsg.raidInfo.raidId == raidId )
				{
					return false;
				}

				return this.CanRaidBePlayed(m_activeRaidStateMsg.raidInfo.raidId);
			}
			return false;
		}

		/// <summary>
		/// The grace period runs from completion, or from expiry if the raid never completed, until
		/// nextRaidReadyAt. Example: started 0, completed 0, expires 100, ready 200 and now 150
		/// gives the expired branch and returns true.
		/// </summary>
		public virtual bool IsActiveRaidInGracePeriod()
		{
			if ( m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo.raidId != null && _root.String.get_length(m_activeRaidStateMsg.raidInfo.raidId) > 0 )
			{
				// If a raid completed
				if ( RxDate.IsAAfterB( m_activeRaidStateMsg.completedAt, m_activeRaidStateMsg.startedAt ) )
				{
					return RxDate.IsAAfterB( RxDate.Now(true), m_activeRaidStateMsg.completedAt ) && RxDate.IsAAfterB( m_activeRaidStateMsg.nextRaidReadyAt, RxDate.Now(true) );
				}
				else // if raid expired
				{
					return RxDate.IsAAfterB( RxDate.Now(true), m_activeRaidStateMsg.expiresAt ) && RxDate.IsAAfterB( m_activeRaidStateMsg.nextRaidReadyAt, RxDate.Now(true) );
				}
			}
			return false;
		}

		/// <summary>
		/// Requires a named raid that is both playable by time and marked play-eligible.
		/// </summary>
		public virtual bool CanActiveRaidBePlayed()
		{
			if ( m_activeRaidStateMsg == null || m_activeRaidStateMsg.raidInfo == null || m_activeRaidStateMsg.raidInfo.raidId == null || _root.String.get_length(m_activeRaidStateMsg.raidInfo.raidId) == 0 )
			{
				return false;
			}

			return CanRaidBePlayed(m_activeRaidStateMsg.raidInfo.raidId) && GetPlayEligibility(m_activeRaidStateMsg.raidInfo.raidId);
		}

		/// <summary>
		/// Requires a guild, no active or grace-period raid, officer or owner rank, a loaded raid
		/// list, and at least one purchasable raid whose activation cost fits within the guild's
		/// raid cash.
		/// </summary>
		public virtual bool CanActivateNewRaid()
		{
			RxGuildData guild;
			guild = GetMyGuild();
			if ( guild == null )
			{
				return false;
			}

			if ( IsARaidActive() || IsActiveRaidInGracePeriod() )
			{
				return false;
			}

			if ( !IsGuildOfficer() && !IsGuildOwner() )
			{
				return false;
			}

			int cash;
			cash = guild.GetRaidCash();
			bool hasRaidPlayable;
			hasRaidPlayable = false;
			if ( m_raidData == null )
			{
				return false;
			}
			RxGuild_RaidData raidData;
			foreach ( var raidDatum in m_raidData )
			{
				raidData = raidDatum;
				if ( CanRaidBePurchased(raidData.raidId) && Convert.ToDouble(raidData.activateCost) <= cash )
				{
					hasRaidPlayable = true;
					break;
				}
			}

			if ( !hasRaidPlayable )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Playable means the raid is known, is the raid in the current state, has a ready time
		/// after its start, has a completion time earlier than its start (not completed), and has
		/// not yet expired. Example: started 1000, completed 0, ready 9000 and expiry in the future
		/// gives true.
		/// </summary>
		public virtual bool CanRaidBePlayed(string raidId)
		{
			if ( m_raidDataMap[raidId] != null && m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo.raidId == raidId && RxDate.IsAAfterB(m_activeRaidStateMsg.nextRaidReadyAt, m_activeRaidStateMsg.startedAt) && RxDate.IsABeforeB(m_activeRaidStateMsg.completedAt, m_activeRaidStateMsg.startedAt) && RxDate.IsAAfterB(m_activeRaidStateMsg.expiresAt, RxDate.Now(true)) )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The same timing test as CanRaidBePlayed, applied to whichever raid the state names.
		/// </summary>
		public virtual bool IsARaidActive()
		{
			if ( m_activeRaidStateMsg == null || m_activeRaidStateMsg.raidInfo == null || (m_activeRaidStateMsg.raidInfo.raidId == null || _root.String.get_length(m_activeRaidStateMsg.raidInfo.raidId) == 0) )
			{
				return false;
			}

			if ( RxDate.IsAAfterB(m_activeRaidStateMsg.nextRaidReadyAt, m_activeRaidStateMsg.startedAt) && RxDate.IsABeforeB(m_activeRaidStateMsg.completedAt, m_activeRaidStateMsg.startedAt) && RxDate.IsAAfterB(m_activeRaidStateMsg.expiresAt, RxDate.Now(true)) )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Compares the id with the raid id stored on the guild, not with the raid state message.
		/// </summary>
		public virtual bool IsRaidActivated( string raidId )
		{
			RxGuildData guild;
			guild = GetMyGuild();

			if ( guild == null || raidId == null || raidId == string.Empty )
			{
				return false;
			}

			return raidId == guild.GetRaidId();
		}

		/// <summary>
		/// Completed means the current state names this raid and its completion time is after its
		/// start.
		/// </summary>
		public virtual bool IsRaidCompleted(string raidId)
		{
			bool isCompleted = false;
			if ( m_activeRaidStateMsg != null && m_activeRaidStateMsg.raidInfo != null && !string.IsNullOrEmpty(m_activeRaidStateMsg.raidInfo.raidId) && m_activeRaidStateMsg.raidInfo.raidId == raidId && RxDate.IsAAfterB( m_activeRaidStateMsg.completedAt, m_activeRaidStateMsg.startedAt ) )
			{
				isCompleted = true;
			}
			return isCompleted;
		}

		/// <summary>
		/// Returns the boss's remaining health as a percentage. Example: 250 damage on 1,000 health
		/// gives 75; with no state or zero health it gives 100.
		/// </summary>
		public virtual double GetRaidProgress()
		{
			double progression;
			progression = 1.0d;
			if ( m_activeRaidStateMsg != null && Convert.ToDouble(m_activeRaidStateMsg.totalBossHealth) != Convert.ToDouble(0))
			{
				progression = 1.0d - ( m_activeRaidStateMsg.totalDamage / m_activeRaidStateMsg.totalBossHealth );
			}

			return 100.0d * progression;
		}

		public virtual int GetMyRaidEnergy()
		{
			return m_raidEnergy;
		}

		public virtual double GetRaidEnergyRefillAt()
		{
			return m_raidEnergyRefillAt;
		}

		/// <summary>
		/// The response time is measured from the InfoGuild stamp, so it is NaN if InfoGuild was
		/// never called. The method then logs the record, the guild and the guild-related server
		/// variables.
		/// </summary>
		private void PrintGuildInfo()
		{
			RxLog.Info("response time: " + PlayScript.Number.ToString((RxDate.Now(false) - m_infoRequestDate)) + " ms");

			if ( (((object)(m_record) != null)) )
			{
				RxLog.Info("guild member:");
				RxLog.Info("  current score delta: " + PlayScript.Number.ToString(m_record.GetCurrentScoreDelta()));
				RxLog.Info("  grade: " + RxGuild_Grade.toString(PlayScript.Number.ToInt32(m_record.GetGrade())) + " ( " + PlayScript.Number.ToString(m_record.GetGrade()) + " )");

				RxGuildData guild;
				guild = m_record.GetGuild();
				if ( (((object)(guild) != null)) )
				{
					RxLog.Info("guild:");
					RxLog.Info("  name: '" + guild.GetName() + "'");
					RxLog.Info("  score: " + PlayScript.Number.ToString(guild.GetScore()));
					RxLog.Info("  raw xp: " + PlayScript.Number.ToString(guild.GetXp(true)));
					RxLog.Info("  xp: " + PlayScript.Number.ToString(guild.GetXp(false)));
					RxLog.Info("  prev score: " + PlayScript.Number.ToString(guild.GetPreviousScore()));
					RxLog.Info("  rank: " + PlayScript.Number.ToString(guild.GetRank()));
					RxLog.Info("  prev rank: " + PlayScript.Number.ToString(guild.GetPreviousRank()));
					RxLog.Info("  level: " + PlayScript.Number.ToString(guild.GetLevel()));
					RxLog.Info("  invite permission: " + RxGuild_InvitePermissions.toString(PlayScript.Number.ToInt32(guild.GetInvitePermissions())) + " ( " + PlayScript.Number.ToString(guild.GetInvitePermissions()) + " )");
					RxLog.Info("  motto: '" + guild.GetMotto() + "'");
					RxLog.Info("  motd: '" + guild.GetMotd() + "'");
					RxLog.Info("  icon: '" + guild.GetIcon() + "'");
					RxLog.Info("  max players: " + PlayScript.Number.ToString(guild.GetMaxPlayers()));
					RxLog.Info("  cur players: " + PlayScript.Number.ToString(guild.GetCurPlayers()));
					RxLog.Info("  rumkey: " + guild.GetRumKey());
				}
				else
				{
					RxLog.Info("no guild data");
				}
			}
			else
			{
				RxLog.Info("no guild record");
			}

			RxLog.Info("guild system:");
			RxLog.Info("  guildMemberLeaderboardTest : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildMemberLeaderboardTest));
			RxLog.Info("  guildWriteMemberLeaderboard : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildWriteMemberLeaderboard));
			RxLog.Info("  guildReadMemberLeaderboard : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildReadMemberLeaderboard));
			RxLog.Info("  guildReadMemberLeaderboardByGukey : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildReadMemberLeaderboardByGukey));
			RxLog.Info("  guildReadMemberLeaderboardGukeys : " + game.core.RxServerVars.instance.GetServerVars().guildReadMemberLeaderboardGukeys);
			RxLog.Info("  guildFlushXPImmediate : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildFlushXPImmediate));
			RxLog.Info("  guildFlushLeaderboardScoreImmediate : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildFlushLeaderboardScoreImmediate));
			RxLog.Info("  guildDeferRegister : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildDeferRegister));
			RxLog.Info("  guildTimeBetweenFlushesSeconds : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildTimeBetweenFlushesSeconds));
			RxLog.Info("  guildVarianceTimeBetweenFlushesSeconds : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildVarianceTimeBetweenFlushesSeconds));
			RxLog.Info("  guildShowSeparateGuildAndEventLeaderboards : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildShowSeparateGuildAndEventLeaderboards));
			RxLog.Info("  guildShowSeparateGuildAndEventLeaderboardsByGukey : " + PlayScript.Number.ToString(game.core.RxServerVars.instance.GetServerVars().guildShowSeparateGuildAndEventLeaderboardsByGukey));
			RxLog.Info("  guildShowSeparateGuildAndEventLeaderboardsGukeys : " + game.core.RxServerVars.instance.GetServerVars().guildShowSeparateGuildAndEventLeaderboardsGukeys);
		}
	}
}
