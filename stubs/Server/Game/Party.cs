// Stands in for the game server's parties (game.messages.party). A platform friend of a player in a map who is not in a
// map of its own is played by the stand-in: a second player it holds in memory, present in the player's zone (a
// RxParty_PlayerJoined with a player index of its own, so the client counts it online), who accepts a party invite or
// join request (both are then sent the party's key: the client's party and its HUD portraits), who is matched by the
// find-party pod's matchmaking (any named platform player the stand-in plays), and who accepts the
// party's map votes (the vote's result a moment after its request; a passed vote sends the player to the voted map), and
// who proposes the return to the town when the level is complete (the player's answer is the vote's result). When
// the player leaves the party, the party ends and its played members stay in the zone in no party.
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
			SendPlayedHero(key, index);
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

		/// <summary>Sends the party's map vote proposed by a member; the played members accept, a moment later when the
		/// player proposed it; else the player's answer ends it.</summary>
		private void ProposeVote(string proposer, uint voteType, string voteParams, int timeLimitMillisecs)
		{
			var vote = Player.Vote = new RxParty_ServerVoteRequest { playerId = proposer, voteId = System.Guid.NewGuid().ToString("N"), voteParams = voteParams,
				voteType = voteType, endTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + timeLimitMillisecs };
			Send(vote, "playerId=" + vote.playerId + " voteId=" + vote.voteId + " voteParams=" + vote.voteParams);
			if (proposer == Player.Gukey)
				System.Threading.Tasks.Task.Delay(3000).ContinueWith(t => EndVote(vote, true));
		}

		/// <summary>Sends the vote's result, if it still runs; a passed vote sends the player to the voted map.</summary>
		private void EndVote(RxParty_ServerVoteRequest vote, bool accepted)
		{
			if (Player.Vote != vote)
				return;
			Player.Vote = null;
			Send(new RxParty_ServerVoteResult { voteId = vote.voteId, voteType = vote.voteType, allAccepted = accepted ? 1u : 0u }, "voteId=" + vote.voteId + " allAccepted=" + (accepted ? 1 : 0));
			if (!accepted)
				return;
			Player.Map = vote.voteParams;
			SendNextServer("next map " + Player.Map);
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
			// The player leaves: the party, holding no other real player, ends; its played members stay in the zone, in no party.
			On<RxParty_LeaveParty>((session, leave) =>
			{
				Player player = session.Player;
				var members = player.Party.FindAll(key => key != player.Gukey);
				player.Party.Clear();
				player.PartyKey = "";
				player.Vote = null;
				foreach (string key in members)
					session.SendPlayed(key);
				return "left=" + string.Join(",", members);
			});
			On<RxParty_ClientVoteRequest>((session, request) =>
			{
				if (session.Player.Party.Count > 1 && session.Player.Vote == null)
					session.ProposeVote(session.Player.Gukey, request.voteType, request.voteParams, request.timeLimitMillisecs);
				return "voteType=" + request.voteType + " voteParams=" + request.voteParams;
			});
			// When the map's last monster dies, a played member proposes the party's return to the town, as the level
			// complete dialog's close does (after it, so that the level complete arrives first); the player answers.
			MonsterKilled += (session, actorId) =>
			{
				Player player = session.Player;
				if (player.Monsters.Count == 0 && player.Party.Count > 1)
					System.Threading.Tasks.Task.Delay(3000).ContinueWith(t =>
					{
						if (player.Vote == null && player.Party.Count > 1)
							session.ProposeVote(player.Party[1], 1, "b01mhub", 20000);
					});
			};
			On<RxParty_ClientVoteRespond>((session, respond) =>
			{
				if (session.Player.Vote != null && session.Player.Vote.voteId == respond.voteId)
					session.EndVote(session.Player.Vote, respond.accept == 1);
				return "voteId=" + respond.voteId + " accept=" + respond.accept;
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
