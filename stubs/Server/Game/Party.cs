// Stands in for the game server's parties (game.messages.party). A platform friend of a player in a map who is not in a
// map of its own is played by the stand-in: a second player it holds in memory, present in the player's zone (a
// RxParty_PlayerJoined with a player index of its own, so the client counts it online), who accepts a party invite or
// join request (both are then sent the party's key: the client's party and its HUD portraits), who is matched by the
// find-party pod's matchmaking (any named platform player the stand-in plays), and who accepts the
// party's map votes (the vote's result a moment after its request; a passed vote sends the player to the voted map).
using System.Collections.Generic;
using game.messages.party;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The key of the player's party, "" when none; its members, the player first.</summary>
		public string PartyKey = "";
		public readonly List<string> Party = new List<string>();
		/// <summary>The zone's player index of each player the stand-in plays for this player (the hero is 0).</summary>
		public readonly Dictionary<string, int> Played = new Dictionary<string, int>();
		/// <summary>The party's running map vote, or null.</summary>
		public RxParty_ServerVoteRequest Vote;
	}

	internal sealed partial class GameSession
	{
		/// <summary>The player's platform friends that the stand-in plays (none of them in a map of its own).</summary>
		private List<string> PlayedFriends()
		{
			var played = new List<string>();
			lock (s_inMap)
				foreach (string key in Accounts.Find(Player.Gukey).Friends)
					if (!s_inMap.ContainsKey(key))
						played.Add(key);
			return played;
		}

		/// <summary>Tells the client that a player the stand-in plays is in its zone (and in its party, if so).</summary>
		private void SendPlayed(string key)
		{
			int index;
			if (!Player.Played.TryGetValue(key, out index))
				Player.Played[key] = index = Player.Played.Count + 1;
			bool member = Player.Party.Contains(key);
			var joined = new RxParty_PlayerJoined { name = key, playerIndex = index, map = Player.Map, partyKey = member ? Player.PartyKey : "",
				leader = member ? Player.Party[0] : "", townKey = "" };
			Send(joined, "name=" + key + " playerIndex=" + index + " partyKey=" + joined.partyKey);
		}

		/// <summary>Puts a player the stand-in plays into the player's party (made on the first one), and sends both joins.</summary>
		private void JoinParty(string key)
		{
			if (Player.Party.Count == 0)
			{
				Player.PartyKey = "party-" + System.Guid.NewGuid().ToString("N");
				Player.Party.Add(Player.Gukey);
			}
			Player.Party.Add(key);
			var joined = new RxParty_PlayerJoined { name = Player.Gukey, playerIndex = PlayerIndex, map = Player.Map, partyKey = Player.PartyKey, leader = Player.Party[0], townKey = "" };
			Send(joined, "name=" + joined.name + " playerIndex=" + PlayerIndex + " partyKey=" + joined.partyKey);
			SendPlayed(key);
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterParty()
		{
			HeroEntered += session =>
			{
				if (session.Player.Map != "none")
					foreach (string key in session.PlayedFriends())
						session.SendPlayed(key);
			};
			Http.Accounts.FriendsChanged += (a, b) =>
			{
				foreach (string key in new[] { a, b })
				{
					GameSession session;
					lock (s_inMap)
						if (!s_inMap.TryGetValue(key, out session))
							continue;
					try
					{
						foreach (string friend in session.PlayedFriends())
							session.SendPlayed(friend);
					}
					catch (System.Exception e) when (e is System.IO.IOException || e is System.ObjectDisposedException)
					{
					}
				}
			};
			On<RxParty_Invite>((session, invite) =>
			{
				Player player = session.Player;
				if (invite.kind != RxParty_InviteKind.DECLINE_OLD && session.PlayedFriends().Contains(invite.name) && !player.Party.Contains(invite.name))
					session.JoinParty(invite.name);
				return "name=" + invite.name + " kind=" + invite.kind;
			});
			// The find-party pod's matchmaking matches the player with a platform player the stand-in plays (named, in no map, not in
			// the party); an arena's is Arena.cs's.
			On<RxParty_FindMatch>((session, find) =>
			{
				string match = null;
				List<string> named = Accounts.WithScreenName("");
				lock (s_inMap)
					if (find.mode == RxParty_MatchMode.GENERAL)
						match = named.Find(key => key != session.Player.Gukey && !s_inMap.ContainsKey(key) && !session.Player.Party.Contains(key));
				if (match != null)
					session.JoinParty(match);
				return "mode=" + find.mode + " match=" + (match ?? "none");
			});
			On<RxParty_CancelMatch>((session, cancel) => "");
			On<RxParty_ClientVoteRequest>((session, request) =>
			{
				Player player = session.Player;
				if (player.Party.Count > 1 && player.Vote == null)
				{
					var vote = player.Vote = new RxParty_ServerVoteRequest { playerId = player.Gukey, voteId = System.Guid.NewGuid().ToString("N"), voteParams = request.voteParams,
						voteType = request.voteType, endTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + request.timeLimitMillisecs };
					session.Send(vote, "playerId=" + vote.playerId + " voteId=" + vote.voteId + " voteParams=" + vote.voteParams);
					// The other members (played by the stand-in) accept after a moment.
					System.Threading.Tasks.Task.Delay(3000).ContinueWith(t =>
					{
						if (player.Vote != vote)
							return;
						player.Vote = null;
						session.Send(new RxParty_ServerVoteResult { voteId = vote.voteId, voteType = vote.voteType, allAccepted = 1 }, "voteId=" + vote.voteId + " allAccepted=1");
						player.Map = vote.voteParams;
						session.Send(new game.messages.progression.RxProgression_NextServer { server = "default", port = (uint)((System.Net.IPEndPoint)session.m_client.Client.LocalEndPoint).Port },
							"server=default (this one), next map " + player.Map);
					});
				}
				return "voteType=" + request.voteType + " voteParams=" + request.voteParams;
			});
			On<RxParty_ClientVoteCancel>((session, cancel) =>
			{
				if (session.Player.Vote != null && session.Player.Vote.voteId == cancel.voteId)
				{
					session.Player.Vote = null;
					session.Send(new RxParty_ServerVoteCancel { voteId = cancel.voteId }, "voteId=" + cancel.voteId);
				}
				return "voteId=" + cancel.voteId;
			});
		}
	}
}
