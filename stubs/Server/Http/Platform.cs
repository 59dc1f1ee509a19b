// Stands in for the platform (accounts, players, friends) and its social graph, as the client's
// engine.network.RxPlatform and engine.social.RxSocial call them: form posts to <platform_url><resource> (the verb
// of the v2 calls in the variable _method), GETs to <rumble_graph_url><rumKey>?access_token=..&channel=..; the client
// reads a 200 JSON reply. Answered: rapiGame/rumPlayer/read/<key> and update/<key> (a player: gukey, screenName; a
// screen name another player has is refused), rapiGame/rumPlayer/update (preferred locale, kept for the canvas),
// v2/player/<id>/friends/list (the player's friends), v2/player/<id>/friends/invite (get: the requests received and sent; post:
// a friend request to toPlayer, which makes the two friends when toPlayer had asked first), friends/invite/accept and decline
// (fromPlayer's request), friends/friendship (delete: the friendship with toPlayer ends), v2/player/<id>/pushNotifications,
// rapiGame/rumPlayer/referralList (no referrals), invite/email (a game invite by email, logged), cashin (the paywall:
// Game/Store.cs), and the social graph (no player here has a social-network profile). Players, their
// friends and requests live in memory for the life of the server.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Server.Http
{
	/// <summary>The platform's accounts: one player per device identity (or per key the client names), in memory.</summary>
	public sealed class Accounts
	{
		public sealed class Account
		{
			public string Id;
			public string Token;
			public string ScreenName;
			/// <summary>The locale the player last chose (rumPlayer/update preferredLocale), or null.</summary>
			public string Locale;
			/// <summary>Keys of the player's friends, and of the players whose friend request waits for this player's answer.</summary>
			public readonly HashSet<string> Friends = new HashSet<string>(), InvitesFrom = new HashSet<string>();
		}

		/// <summary>Raised with the two players' keys when a friend request or friendship between them changes.</summary>
		public static Action<string, string> FriendsChanged;

		private readonly object m_lock = new object();
		private readonly Dictionary<string, Account> m_byId = new Dictionary<string, Account>(StringComparer.Ordinal);
		private readonly Dictionary<string, Account> m_byIdentity = new Dictionary<string, Account>(StringComparer.Ordinal);

		/// <summary>The player of a device identity, made on its first launch; its key is a gukey (32 hex digits, as RxGukey reads it).</summary>
		public Account ForIdentity(string channel, string identity)
		{
			lock (m_lock)
			{
				string key = channel + "/" + identity;
				Account account;
				if (!m_byIdentity.TryGetValue(key, out account))
				{
					string id;
					using (SHA1 sha = SHA1.Create())
					{
						id = Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(key))).ToLowerInvariant().Substring(0, 32);
					}
					account = Find(id);
					m_byIdentity[key] = account;
				}
				return account;
			}
		}

		/// <summary>The player whose token is the given session, or null.</summary>
		public Account FindBySession(string session)
		{
			lock (m_lock)
			{
				foreach (Account account in m_byId.Values)
				{
					if (account.Token == session)
					{
						return account;
					}
				}
				return null;
			}
		}

		/// <summary>Whether a player other than account goes by screenName (names differ by more than case).</summary>
		public bool NameTaken(string screenName, Account account)
		{
			lock (m_lock)
			{
				foreach (Account other in m_byId.Values)
				{
					if (other != account && string.Equals(other.ScreenName, screenName, StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>The keys of the players whose screen name begins with prefix (case aside).</summary>
		public List<string> WithScreenName(string prefix)
		{
			lock (m_lock)
			{
				var keys = new List<string>();
				foreach (Account account in m_byId.Values)
				{
					if (account.ScreenName != null && account.ScreenName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
					{
						keys.Add(account.Id);
					}
				}
				return keys;
			}
		}

		/// <summary>
		/// A friendship step between two players: "invite" (from asks to; they become friends if to had asked from), "accept"
		/// (from's request to to), "decline", "wipeout" (the friendship or request ends); false when there is nothing to do.
		/// </summary>
		public bool Befriend(string step, Account from, Account to)
		{
			lock (m_lock)
			{
				switch (step)
				{
					case "invite":
						if (from == to || from.Friends.Contains(to.Id))
						{
							return false;
						}
						return from.InvitesFrom.Contains(to.Id) ? Befriend("accept", to, from) : to.InvitesFrom.Add(from.Id);
					case "accept":
						if (!to.InvitesFrom.Remove(from.Id))
						{
							return false;
						}
						from.Friends.Add(to.Id);
						return to.Friends.Add(from.Id);
					case "decline":
						return to.InvitesFrom.Remove(from.Id);
					default:
						from.InvitesFrom.Remove(to.Id);
						to.InvitesFrom.Remove(from.Id);
						from.Friends.Remove(to.Id);
						return to.Friends.Remove(from.Id);
				}
			}
		}

		/// <summary>The players whose keys are given, and those who wait for an answer from player (the requests it sent).</summary>
		public List<Account> Named(IEnumerable<string> ids, Account waitingOn = null)
		{
			lock (m_lock)
			{
				var list = new List<Account>();
				foreach (Account account in m_byId.Values)
				{
					if ((ids != null && System.Linq.Enumerable.Contains(ids, account.Id)) || (waitingOn != null && account.InvitesFrom.Contains(waitingOn.Id)))
					{
						list.Add(account);
					}
				}
				return list;
			}
		}

		/// <summary>The player with the given key, made on first mention.</summary>
		public Account Find(string id)
		{
			lock (m_lock)
			{
				Account account;
				if (!m_byId.TryGetValue(id, out account))
				{
					account = new Account { Id = id, Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant() };
					m_byId[id] = account;
				}
				return account;
			}
		}
	}

	public sealed class Platform
	{
		private readonly Accounts m_accounts;
		private readonly Action<string> m_log;

		public Platform(Accounts accounts, Action<string> log)
		{
			m_accounts = accounts;
			m_log = log;
		}

		/// <summary>/platform/...</summary>
		public Reply Answer(Request request)
		{
			string[] s = request.Segments;
			string method = (request.Variables["_method"] ?? request.Method).ToLowerInvariant();
			m_log("[platform] " + method + " " + string.Join("/", s, 1, s.Length - 1));

			if (s.Length == 2 && s[1] == "cashin")
			{
				return Game.Store.Paywall(request);
			}
			if (s.Length == 3 && s[1] == "social")
			{
				// The social graph: nobody here has a profile on a social network.
				return Reply.Json("{\"success\":false}");
			}
			if (s.Length >= 4 && s[1] == "rapiGame" && s[2] == "rumPlayer")
			{
				if (s.Length == 5 && s[3] == "read")
				{
					return PlayerReply(m_accounts.Find(s[4]));
				}
				if (s.Length == 5 && s[3] == "update")
				{
					Accounts.Account account = m_accounts.Find(s[4]);
					string screenName = request.Variables["screenName"];
					if (screenName != null && m_accounts.NameTaken(screenName, account))
					{
						m_log("[platform] screen name \"" + screenName + "\" refused: another player has it");
						return Reply.Json("{\"success\":false,\"errorText\":\"screen name taken\"}");
					}
					if (screenName != null)
					{
						account.ScreenName = screenName;
						m_log("[platform] screen name of " + account.Id + " set to \"" + screenName + "\"");
					}
					return PlayerReply(account);
				}
				if (s.Length == 4 && s[3] == "update" && request.Variables["gukey"] != null)
				{
					Accounts.Account account = m_accounts.Find(request.Variables["gukey"]);
					account.Locale = request.Variables["preferredLocale"] ?? account.Locale;
					return PlayerReply(account);
				}
			}
			if (s.Length >= 4 && s[1] == "v2" && s[2] == "player")
			{
				string rest = string.Join("/", s, 4, s.Length - 4);
				Accounts.Account player = m_accounts.Find(s[3]);
				if (rest == "friends/list" && method == "get")
				{
					return FriendsReply("friends", m_accounts.Named(player.Friends), null, null);
				}
				if (rest == "friends/invite" && method == "get")
				{
					return FriendsReply("pendingInvites", m_accounts.Named(player.InvitesFrom), "sentInvites", m_accounts.Named(null, player));
				}
				if (rest == "friends/invite" || rest == "friends/invite/accept" || rest == "friends/invite/decline" || rest == "friends/friendship")
				{
					// A friend request (invite, post), its answer (invite/accept, invite/decline) or the end of a friendship.
					string step = rest == "friends/invite" ? "invite" : rest == "friends/friendship" ? "wipeout" : rest.Substring(15);
					Accounts.Account other = m_accounts.Find(request.Variables["toPlayer"] ?? request.Variables["fromPlayer"] ?? "");
					bool done = step == "invite" || step == "wipeout" ? m_accounts.Befriend(step, player, other) : m_accounts.Befriend(step, other, player);
					m_log("[platform] friends " + step + " " + player.Id + " / " + other.Id + ": " + (done ? "done" : "refused"));
					if (done)
					{
						Accounts.FriendsChanged?.Invoke(player.Id, other.Id);
					}
					return done ? Reply.Json("{\"success\":true}") : Reply.Json("{\"success\":false,\"errorText\":\"no such friend request\"}", 400);
				}
				if (rest == "pushNotifications")
				{
					return Reply.Json("{\"success\":true}");
				}
			}
			if (s.Length == 4 && s[1] == "rapiGame" && s[2] == "rumPlayer" && s[3] == "referralList")
			{
				// Nobody here came through a referral.
				return Reply.Json("{\"success\":true,\"referrals\":[],\"referredBy\":\"\"}");
			}
			if (s.Length == 3 && s[1] == "invite" && s[2] == "email")
			{
				// A game invite by email: no mail leaves this machine, the invite is logged.
				m_log("[platform] invite to the game by email for " + request.Variables["email"]);
				return Reply.Json("{\"success\":true}");
			}
			return Reply.NotFound(request.Path);
		}

		/// <summary>The players as the friend list's entries (gukey, screenName, channel rg), under name (and secondPlayers under secondName).</summary>
		private static Reply FriendsReply(string name, List<Accounts.Account> players, string secondName, List<Accounts.Account> secondPlayers)
		{
			Func<List<Accounts.Account>, object> entries = list => list.ConvertAll(a => new Dictionary<string, object> { { "gukey", a.Id }, { "screenName", a.ScreenName ?? "" }, { "channel", "rg" } });
			var reply = new Dictionary<string, object> { { "success", true }, { name, entries(players) } };
			if (secondName != null)
			{
				reply[secondName] = entries(secondPlayers);
			}
			return Reply.Json(JsonSerializer.Serialize(reply));
		}

		private static Reply PlayerReply(Accounts.Account account)
		{
			var player = new Dictionary<string, object> { { "gukey", account.Id }, { "profiles", new object[0] } };
			if (account.ScreenName != null)
			{
				player["screenName"] = account.ScreenName;
			}
			var reply = new Dictionary<string, object> { { "success", true }, { "object", player } };
			return Reply.Json(JsonSerializer.Serialize(reply));
		}
	}
}
