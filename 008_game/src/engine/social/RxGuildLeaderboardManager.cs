/*
 * Caches guild and player leaderboard pages from the transaction server and turns its search
 * responses into score and rank updates on seen guilds, plus events on RxGuildManager. The request
 * methods build RxGuild_Search messages and send them through the server passed to Reset. Top-list
 * requests are throttled per leaderboard by LeaderboardData.TryRequest. Every response comes back
 * through OnSearchResponse, which routes it by entity type and search type; the handlers write
 * into two dynamic maps keyed by leaderboard id, one for page zero and one for the single paged
 * window kept for any other page. Reset has to run before any request, because m_server stays null
 * until then.
 */
using _root;
using PlayScript;
using PlayScript.Expando;
using flash.display;
using flash.events;
using flash.text;
using flash.utils;
using game.network;
using game.core;
using game.data;
using engine.core;
using game.messages.guild;
using game.specialevents;
using engine.social;
using _AS3_RxGuildLeaderboardManager_226;

namespace engine.social
{
	public class RxGuildLeaderboardManager : Object
	{
		/// <summary>
		/// Holds the most recently constructed instance and stays null until the constructor first
		/// runs.
		/// </summary>
		private static RxGuildLeaderboardManager s_instance;
		private RxTransactionServer m_server;
		public static RxGuildLeaderboardManager instance
		{
			get
			{
				return s_instance;
			}
		}
		/// <summary>
		/// Paged windows keyed by leaderboard id, each value a LeaderboardData for a request or
		/// response whose offset is not zero; a later page overwrites the one window kept per id.
		/// </summary>
		private dynamic m_leaderboards = Object_fn.Object();
		/// <summary>
		/// Page-zero (offset 0) entries keyed by leaderboard id, kept apart so that browsing other
		/// pages never replaces the top list.
		/// </summary>
		private dynamic m_topLeaderboards = Object_fn.Object();
		/// <summary>
		/// A second construction logs an error but still takes over s_instance, so the static
		/// accessor always returns the newest object.
		/// </summary>
		public RxGuildLeaderboardManager()
		{
			if (s_instance != null)
			{
				RxLog.Error("Duplicate RxGuildLeaderboardManager was instantiated.");
			}
			s_instance = this;
		}
		/// <summary>
		/// Registers OnSearchResponse as the single route for all search responses, so this must
		/// run before any Request method; those send through m_server without checking it.
		/// </summary>
		virtual public void Reset(RxTransactionServer server)
		{
			if (server == null)
			{
				throw new ArgumentError("server required");
			}
			m_server = server;
			m_server.AddListener(RxGuild_SearchResponse.messageId, OnSearchResponse);
		}
		/// <summary>
		/// The global server flag wins outright. Otherwise, with the per-key flag set, the local
		/// friend's rum key is tested as a substring of the gukeys string, a containment test
		/// rather than a parsed list. A null or empty gukeys string yields false.
		/// </summary>
		public static bool GetShowSeparateGuildAndEventLeaderboards()
		{
			bool showSeparateGuildAndEventLeaderboards = false;
			if (RxServerVars.instance.GetServerVars().guildShowSeparateGuildAndEventLeaderboards != 0)
			{
				showSeparateGuildAndEventLeaderboards = true;
			}
			else if (RxServerVars.instance.GetServerVars().guildShowSeparateGuildAndEventLeaderboardsByGukey != 0)
			{
				string gukeys = RxServerVars.instance.GetServerVars().guildShowSeparateGuildAndEventLeaderboardsGukeys;
				if (gukeys != null && 0 < gukeys.Length)
				{
					var local_friend = RxSocial.instance.GetLocalFriend();
					if (_root.String.indexOf(gukeys, local_friend.GetRumKey(), 0) != -1)
					{
						showSeparateGuildAndEventLeaderboards = true;
					}
				}
			}
			return showSeparateGuildAndEventLeaderboards;
		}
		/// <summary>
		/// Looks in the paged window first and returns the zero-based position plus the window's
		/// entity index. A record at index 3 of a window starting at 40 gives 43. Failing that, the
		/// top board returns a one-based position, so index 3 there gives 4. Records are matched by
		/// their guild field, and 0 is returned when neither cache holds the guild.
		/// </summary>
		virtual public int GetLeaderboardRankForRecord(string leaderboardId, RxGuild_LeaderboardRecord record)
		{
			var rank = 0;
			Vector<RxGuild_LeaderboardRecord> record_datasources;
			LeaderboardData rec_obj;
			RxGuild_LeaderboardRecord rec;
			if (PlayScript.Dynamic.hasOwnProperty(m_leaderboards, leaderboardId))
			{
				rec_obj = m_leaderboards[leaderboardId];
				record_datasources = rec_obj.GetEntityData();
				for (rank = 0; rank < record_datasources.length; rank++)
				{
					rec = record_datasources[rank];
					if (rec.guild == record.guild)
					{
						var rec_datasource_start = rec_obj.GetEntityIndex();
						return rank + rec_datasource_start;
					}
				}
			}
			if (PlayScript.Dynamic.hasOwnProperty(m_topLeaderboards, leaderboardId))
			{
				rec_obj = m_topLeaderboards[leaderboardId];
				record_datasources = rec_obj.GetEntityData();
				for (rank = 0; rank < record_datasources.length; rank++)
				{
					rec = record_datasources[rank];
					if (rec.guild == record.guild)
					{
						return rank + 1;
					}
				}
			}
			return 0;
		}
		/// <summary>
		/// The top flag only picks which cache GetLeaderboardData reads; both paths create an empty
		/// entry for an unknown id.
		/// </summary>
		virtual public Vector<RxGuild_LeaderboardRecord> GetLeaderboard(string leaderboardId, bool top = false)
		{
			if (top == false)
			{
				return GetLeaderboardData(leaderboardId, m_leaderboards);
			}
			else
			{
				return GetLeaderboardData(leaderboardId, m_topLeaderboards);
			}
		}
		/// <summary>
		/// An unknown id gets an empty LeaderboardData, so callers receive an empty vector instead
		/// of null; only a null id returns null. The response handlers later fill this same vector
		/// in place.
		/// </summary>
		virtual public Vector<RxGuild_LeaderboardRecord> GetLeaderboardData(string leaderboardId, dynamic leaderboards)
		{
			if (leaderboardId != null)
			{
				if (PlayScript.Dynamic.hasOwnProperty(leaderboards, leaderboardId) == false)
				{
					leaderboards[leaderboardId] = new LeaderboardData();
				}
				return leaderboards[leaderboardId].GetEntityData();
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// Pages are ceil(total entities / page size) with a floor of 1. For example, 1500 entities
		/// at 50 per page gives 30, and an empty or null board gives 1. Only the paged cache is
		/// read, never the top cache.
		/// </summary>
		virtual public int GetNumPages(string leaderboardId)
		{
			int n = 0;
			if (leaderboardId != null)
			{
				if (PlayScript.Dynamic.hasOwnProperty(m_leaderboards, leaderboardId) == false)
				{
					m_leaderboards[leaderboardId] = new LeaderboardData();
				}
				n = m_leaderboards[leaderboardId].GetNumEntities();
			}
			var guildsNumberToShowOnLeaderboard = RxServerVars.instance.GetServerVars().guildsNumberToShowOnLeaderboard;
			var pg = (double)n / guildsNumberToShowOnLeaderboard;
			return (int)Math.max(1, Math.ceil(pg));
		}
		/// <summary>
		/// The current page is the window's entity index divided by the page size and truncated to
		/// int. An index of 400 at 50 per page gives page 8, and a null id gives page 0.
		/// </summary>
		virtual public int GetPage(string leaderboardId)
		{
			int n = 0;
			if (leaderboardId != null)
			{
				if (PlayScript.Dynamic.hasOwnProperty(m_leaderboards, leaderboardId) == false)
				{
					m_leaderboards[leaderboardId] = new LeaderboardData();
				}
				n = m_leaderboards[leaderboardId].GetEntityIndex();
			}
			var guildsNumberToShowOnLeaderboard = RxServerVars.instance.GetServerVars().guildsNumberToShowOnLeaderboard;
			return (int)(n / guildsNumberToShowOnLeaderboard);
		}
		/// <summary>
		/// Page 0 uses the top cache and any other page uses the paged cache, matching how
		/// OnTopGuildsResponse picks a cache by offset. When TryRequest refuses, nothing is sent;
		/// the throttle is released by ResetThrottle once the response arrives.
		/// </summary>
		virtual public void RequestTopGuilds(uint page, string leaderboardId, bool isCurrentWeek)
		{
			if (page < 0)
			{
				throw new ArgumentError("invalid page: " + page);
			}
			if (leaderboardId != null)
			{
				dynamic leaderboards = page != 0 ? m_leaderboards : m_topLeaderboards;
				if (PlayScript.Dynamic.hasOwnProperty(leaderboards, leaderboardId) == false)
				{
					leaderboards[leaderboardId] = new LeaderboardData();
				}
				var leaderboardData = (LeaderboardData)leaderboards[leaderboardId];
				if (leaderboardData.TryRequest() == true)
				{
					var guildsNumberToShowOnLeaderboard = RxServerVars.instance.GetServerVars().guildsNumberToShowOnLeaderboard;
					RxGuild_Search msg = new RxGuild_Search();
					msg.pageSize = (uint)guildsNumberToShowOnLeaderboard;
					// The offset is the page number times the page size, so page 3 at 50 per page
					// asks for offset 150.
					msg.offset = (int)(page * guildsNumberToShowOnLeaderboard);
					msg.type = (uint)(isCurrentWeek ? RxGuild_SearchType.SEARCH_TOP : RxGuild_SearchType.SEARCH_TOP_PREVIOUS);
					msg.searchLeaderboardId = leaderboardId;
					msg.searchLeaderboardEntityType = RxGuild_LeaderboardEntityType.LEADERBOARD_GUILD;
					m_server.SendMessage(msg);
				}
			}
		}
		/// <summary>
		/// Follows the same caching and throttle path as RequestTopGuilds but asks for player
		/// entities. The page size reuses the guild server variable, and the flag picks raid or
		/// current top rather than current or previous week.
		/// </summary>
		virtual public void RequestTopPlayers(uint page, string leaderboardId, bool isRaidLeaderboard = false)
		{
			if (page < 0)
			{
				throw new ArgumentError("invalid page: " + page);
			}
			if (leaderboardId != null)
			{
				dynamic leaderboards = page != 0 ? m_leaderboards : m_topLeaderboards;
				if (PlayScript.Dynamic.hasOwnProperty(leaderboards, leaderboardId) == false)
				{
					leaderboards[leaderboardId] = new LeaderboardData();
				}
				var leaderboardData = (LeaderboardData)leaderboards[leaderboardId];
				if (leaderboardData.TryRequest() == true)
				{
					var numberToShowOnLeaderboard = RxServerVars.instance.GetServerVars().guildsNumberToShowOnLeaderboard;
					RxGuild_Search msg = new RxGuild_Search();
					msg.pageSize = (uint)numberToShowOnLeaderboard;
					msg.offset = (int)(page * numberToShowOnLeaderboard);
					msg.type = (uint)(isRaidLeaderboard ? RxGuild_SearchType.SEARCH_RAID_LEADERBOARD : RxGuild_SearchType.SEARCH_TOP);
					msg.searchLeaderboardId = leaderboardId;
					msg.searchLeaderboardEntityType = RxGuild_LeaderboardEntityType.LEADERBOARD_PLAYER;
					m_server.SendMessage(msg);
				}
			}
		}
		/// <summary>
		/// A null gukey falls back to the local player's guild, and if there is no guild nothing is
		/// sent. The request is a single-record rank search with no throttle, so repeated calls
		/// each send a message.
		/// </summary>
		virtual public void RequestLeaderboardPosition(string guildGukey, string leaderboardId)
		{
			if (guildGukey == null)
			{
				RxGuildData guildData = RxGuildManager.instance.GetMyGuild();
				guildGukey = guildData != null ? guildData.GetRumKey() : null;
			}
			if (guildGukey != null)
			{
				RxGuild_Search msg = new RxGuild_Search();
				msg.pageSize = 1;
				msg.offset = 0;
				msg.type = RxGuild_SearchType.SEARCH_GUILD_RANK;
				msg.searchGuildGukey = guildGukey;
				msg.searchLeaderboardId = leaderboardId;
				msg.searchLeaderboardEntityType = RxGuild_LeaderboardEntityType.LEADERBOARD_GUILD;
				m_server.SendMessage(msg);
			}
		}
		/// <summary>
		/// Same as RequestLeaderboardPosition, including the guild-key lookup, but the request asks
		/// for the player entity type.
		/// </summary>
		virtual public void RequestPlayerLeaderboardPosition(string guildGukey, string leaderboardId)
		{
			if (guildGukey == null)
			{
				RxGuildData guildData = RxGuildManager.instance.GetMyGuild();
				guildGukey = guildData != null ? guildData.GetRumKey() : null;
			}
			if (guildGukey != null)
			{
				RxGuild_Search msg = new RxGuild_Search();
				msg.pageSize = 1;
				msg.offset = 0;
				msg.type = RxGuild_SearchType.SEARCH_GUILD_RANK;
				msg.searchGuildGukey = guildGukey;
				msg.searchLeaderboardId = leaderboardId;
				msg.searchLeaderboardEntityType = RxGuild_LeaderboardEntityType.LEADERBOARD_PLAYER;
				m_server.SendMessage(msg);
			}
		}
		/// <summary>
		/// Copies the results in response order and also applies side effects per record. On guild
		/// boards that match the special-event score or activity id, it updates the seen guild's
		/// score and its current or previous rank according to the search type. It also fires rank
		/// events for the local player's guild or for player rank searches.
		/// </summary>
		private static Vector<RxGuild_LeaderboardRecord> ReadSearchResponse(RxGuild_SearchResponse message)
		{
			var records = new Vector<RxGuild_LeaderboardRecord>();
			for (var i=0;i<message.results.length;++i)
			{
				// Ranks are zero-based absolute positions: with offset 100, the third result (i =
				// 2) gets rank 102.
				var rank = message.query.offset + i;
				if (rank < 0)
				{
					rank = int.MaxValue;
				}
				var record = message.results[i];
				records.push(record);
				// Both special-event ids are read again for each record, so a change between
				// records is seen right away.
				var score_leaderboard = RxSpecialEventsManager.instance.GetGuildScoreLeaderboardId();
				var activity_leaderboard = RxSpecialEventsManager.instance.GetGuildActivityLeaderboardId();
				if (message.query.searchLeaderboardEntityType == RxGuild_LeaderboardEntityType.LEADERBOARD_GUILD &&
						(score_leaderboard == message.query.searchLeaderboardId || activity_leaderboard == message.query.searchLeaderboardId))
				{
					// Guilds not yet seen by RxGuildManager are skipped, so their scores are not
					// updated from this response.
					var guild = RxGuildManager.instance.GetSeenGuild(record.guild);
					if (guild != null)
					{
						if (score_leaderboard == message.query.searchLeaderboardId)
						{
							if (message.query.type == RxGuild_SearchType.SEARCH_TOP ||
								message.query.type == RxGuild_SearchType.SEARCH_GUILD_RANK)
							{
								guild.SetScore(record.score);
								guild.SetRank(rank, true);
							}
							else if (message.query.type == RxGuild_SearchType.SEARCH_TOP_PREVIOUS)
							{
								guild.SetScore(record.score);
								guild.SetPreviousRank(rank);
							}
						}
						else
						{
							// This is the activity-leaderboard branch. A raid-type search on
							// either event board matches no inner case and updates nothing.
							if (message.query.type == RxGuild_SearchType.SEARCH_TOP ||
								message.query.type == RxGuild_SearchType.SEARCH_GUILD_RANK)
							{
								guild.SetActivityScore(record.score);
								guild.SetActivityRank(rank, true);
							}
							else if (message.query.type == RxGuild_SearchType.SEARCH_TOP_PREVIOUS)
							{
								guild.SetActivityScore(record.score);
								guild.SetPreviousActivityRank(rank);
							}
						}
						// Events fire only when the updated guild is the local player's guild. The
						// first two are dispatched only when a listener exists, and the rank event
						// is always dispatched.
						if (guild != null && guild == RxGuildManager.instance.GetMyGuild())
						{
							if (RxGuildManager.instance.hasEventListener("guild_rank_change"))
							{
								RxGuildManager.instance.dispatchEvent(new Event("guild_rank_change"));
							}
							if (RxGuildManager.instance.hasEventListener("onGuildUpdate"))
							{
								RxGuildManager.instance.dispatchEvent(new RxGuildEvent(guild, "onGuildUpdate"));
							}
							RxGuildManager.instance.dispatchEvent(new RxLeaderboardEvent(rank, record.score, message.query.searchLeaderboardId, "onPlayerLeaderboardRank"));
						}
					}
				}
				else if (message.query.searchLeaderboardEntityType == RxGuild_LeaderboardEntityType.LEADERBOARD_PLAYER)
				{
					if (message.query.type == RxGuild_SearchType.SEARCH_GUILD_RANK)
					{
						RxGuildManager.instance.dispatchEvent(new RxLeaderboardEvent(rank, record.score, message.query.searchLeaderboardId, "onPlayerLeaderboardRank"));
					}
				}
				else if (message.query.type == RxGuild_SearchType.SEARCH_GUILD_RANK)
				{
					var my_guild = RxGuildManager.instance.GetSeenGuild(record.guild);
					if (my_guild == RxGuildManager.instance.GetMyGuild())
					{
						RxGuildManager.instance.dispatchEvent(new RxLeaderboardEvent(rank, record.score, message.query.searchLeaderboardId, "onPlayerLeaderboardRank"));
					}
				}
			}
			return records;
		}
		private void OnTopGuildsResponse(RxGuild_SearchResponse message)
		{
			// Raid searches count as current week, so only SEARCH_TOP_PREVIOUS raises the
			// previous-week event below.
			var isCurrentWeek = message.query.type == RxGuild_SearchType.SEARCH_TOP ||
					message.query.type == RxGuild_SearchType.SEARCH_RAID_LEADERBOARD;
			var records = ReadSearchResponse(message);
			// The cache is chosen by the response offset: page 0 (offset 0) is the top board, as
			// the request caches it; every other offset lands in the paged m_leaderboards cache.
			dynamic leaderboards =  message.query.offset != 0 ? m_leaderboards : m_topLeaderboards;
			if (PlayScript.Dynamic.hasOwnProperty(leaderboards, message.query.searchLeaderboardId) == false)
			{
				leaderboards[message.query.searchLeaderboardId] = new LeaderboardData();
			}
			var leaderboardData = (LeaderboardData)leaderboards[message.query.searchLeaderboardId];
			// Stores the server's total and the response offset, which GetNumPages and GetPage
			// read. Resetting the throttle lets the next TryRequest for this id go through.
			leaderboardData.SetNumEntities(message.totalResults);
			leaderboardData.SetEntityIndex(message.query.offset);
			leaderboardData.ResetThrottle();
			Vector<RxGuild_LeaderboardRecord> entity_data = leaderboardData.GetEntityData();
			// Resizes the cached vector to the response length and edits it in place, so vectors
			// already handed out by GetLeaderboard see the new records.
			entity_data.length = records.length;
			for (var r = 0; r < entity_data.length; ++r)
			{
				if (records[r] != entity_data[r])
				{
					entity_data[r] = records[r];
				}
			}
			// With the fakeLeaderboards launch parameter on, the paged cache is overwritten with
			// 100 entries that cycle through the received records and claim 1500 total at index
			// 400. Three records fill it as r0, r1, r2, r0, and so on, and at 50 per page
			// GetNumPages reports 30 while GetPage reports 8.
			if (RxLaunchParameters.GetBoolean("fakeLeaderboards") && records != null && records.length > 0)
			{
				if (PlayScript.Dynamic.hasOwnProperty(m_leaderboards, message.query.searchLeaderboardId) == false)
				{
					m_leaderboards[message.query.searchLeaderboardId] = new LeaderboardData();
				}
				var leaderboardFakeData = (LeaderboardData)m_leaderboards[message.query.searchLeaderboardId];
				leaderboardFakeData.SetNumEntities(1500);
				leaderboardFakeData.SetEntityIndex(400);
				leaderboardFakeData.ResetThrottle();
				Vector<RxGuild_LeaderboardRecord> fakeData = leaderboardFakeData.GetEntityData();
				fakeData.length = 100;
				var fakeIndex = 0;
				for (var fakeDataIndex = 0; fakeDataIndex < fakeData.length; ++fakeDataIndex)
				{
					if (fakeIndex >= records.length)
					{
						fakeIndex = 0;
					}
					if (records[fakeIndex] != fakeData[fakeDataIndex])
					{
						fakeData[fakeDataIndex] = records[fakeIndex];
					}
					fakeIndex++;
				}
			}
			// The event is dispatched only when RxGuildManager has a listener for that name.
			var leaderboard_update_event_name = isCurrentWeek ? "leaderboardUpdate" : "previousLeaderboardUpdate";
			if (RxGuildManager.instance.hasEventListener(leaderboard_update_event_name))
			{
				RxGuildManager.instance.dispatchEvent(new Event(leaderboard_update_event_name));
			}
		}
		/// <summary>
		/// Fills the cache the same way as OnTopGuildsResponse. In fake mode, though, the 1500
		/// total and index 400 are set even when the response is empty, and the 100-entry fill
		/// happens only when records exist. It always raises the single player event name.
		/// </summary>
		private void OnTopPlayersResponse(RxGuild_SearchResponse message)
		{
			var records = ReadSearchResponse(message);
			dynamic leaderboards =  message.query.offset != 0 ? m_leaderboards : m_topLeaderboards;
			if (PlayScript.Dynamic.hasOwnProperty(leaderboards, message.query.searchLeaderboardId) == false)
			{
				leaderboards[message.query.searchLeaderboardId] = new LeaderboardData();
			}
			var leaderboardData = (LeaderboardData)leaderboards[message.query.searchLeaderboardId];
			leaderboardData.SetNumEntities(message.totalResults);
			leaderboardData.SetEntityIndex(message.query.offset);
			leaderboardData.ResetThrottle();
			Vector<RxGuild_LeaderboardRecord> entity_data = leaderboardData.GetEntityData();
			entity_data.length = records.length;
			for (var r = 0; r < entity_data.length; ++r)
			{
				if (records[r] != entity_data[r])
				{
					entity_data[r] = records[r];
				}
			}
			if (RxLaunchParameters.GetBoolean("fakeLeaderboards"))
			{
				if (PlayScript.Dynamic.hasOwnProperty(m_leaderboards, message.query.searchLeaderboardId) == false)
				{
					m_leaderboards[message.query.searchLeaderboardId] = new LeaderboardData();
				}
				var leaderboardFakeData = (LeaderboardData)m_leaderboards[message.query.searchLeaderboardId];
				leaderboardFakeData.SetNumEntities(1500);
				leaderboardFakeData.SetEntityIndex(400);
				leaderboardFakeData.ResetThrottle();

				if (records.length > 0)
				{
					Vector<RxGuild_LeaderboardRecord> fakeData = leaderboardFakeData.GetEntityData();
					fakeData.length = 100;
					var fakeIndex = 0;
					for (var fakeDataIndex = 0; fakeDataIndex < fakeData.length; ++fakeDataIndex)
					{
						if (fakeIndex >= records.length)
						{
							fakeIndex = 0;
						}
						if (records[fakeIndex] != fakeData[fakeDataIndex])
						{
							fakeData[fakeDataIndex] = records[fakeIndex];
						}
						fakeIndex++;
					}
				}
			}
			var leaderboard_update_event_name = "playerLeaderboardUpdate";
			if (RxGuildManager.instance.hasEventListener(leaderboard_update_event_name))
			{
				RxGuildManager.instance.dispatchEvent(new Event(leaderboard_update_event_name));
			}
		}
		/// <summary>
		/// ReadSearchResponse has already applied ranks and fired events; this then clears the
		/// pending rank-request state on each seen guild named in the results.
		/// </summary>
		private void OnGuildRankResponse(RxGuild_SearchResponse message)
		{
			var records = ReadSearchResponse(message);
			foreach (RxGuild_LeaderboardRecord record in records)
			{
				var guild = RxGuildManager.instance.GetSeenGuild(record.guild);
				if (guild != null)
				{
					guild.ResetRankRequest();
				}
			}
		}
		/// <summary>
		/// Player rank results are still mapped to guilds through record.guild, and each matching
		/// seen guild's rank request is reset.
		/// </summary>
		private void OnPlayerRankResponse(RxGuild_SearchResponse message)
		{
			var records = ReadSearchResponse(message);
			foreach (RxGuild_LeaderboardRecord record in records)
			{
				var guild = RxGuildManager.instance.GetSeenGuild(record.guild);
				if (guild != null)
				{
					guild.ResetRankRequest();
				}
			}
		}
		/// <summary>
		/// Routes by entity type, then by search type; any other combination is ignored. A player
		/// SEARCH_TOP_PREVIOUS response is still handled as a top-players page.
		/// </summary>
		private void OnSearchResponse(RxGuild_SearchResponse msg)
		{
			if (msg.query.searchLeaderboardEntityType == RxGuild_LeaderboardEntityType.LEADERBOARD_GUILD)
			{
				if (msg.query.type == RxGuild_SearchType.SEARCH_TOP ||
						msg.query.type == RxGuild_SearchType.SEARCH_TOP_PREVIOUS ||
						msg.query.type == RxGuild_SearchType.SEARCH_RAID_LEADERBOARD)
				{
					OnTopGuildsResponse(msg);
				}
				else if (msg.query.type == RxGuild_SearchType.SEARCH_GUILD_RANK)
				{
					OnGuildRankResponse(msg);
				}
			}
			else if (msg.query.searchLeaderboardEntityType == RxGuild_LeaderboardEntityType.LEADERBOARD_PLAYER)
			{
				if (msg.query.type == RxGuild_SearchType.SEARCH_TOP ||
						msg.query.type == RxGuild_SearchType.SEARCH_TOP_PREVIOUS ||
						msg.query.type == RxGuild_SearchType.SEARCH_RAID_LEADERBOARD)
				{
					OnTopPlayersResponse(msg);
				}
				else if (msg.query.type == RxGuild_SearchType.SEARCH_GUILD_RANK)
				{
					OnPlayerRankResponse(msg);
				}
			}
		}
	}
}
