// The game server stand-in's social side (game.messages.party, game.messages.social): on entering a map the hero joins
// the map's town, which is the town chat room the client joins on its chat server (stubs/jabber); a search by screen name
// (adding a friend by name) is answered with the platform's players whose screen name begins with it; when the platform's
// friendships or friend requests of a player in a map change, the player's client is told (RxPlatform_SocialAONotification),
// and it reports the size of its friend list (RxMission_FriendsListUpdated, noted in the log).
using System.Collections.Generic;
using game.messages.mission;
using game.messages.party;
using game.messages.platform;
using game.messages.social;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		/// <summary>The platform's players (Http/Platform.cs), shared with the game server.</summary>
		public static Http.Accounts Accounts;

		/// <summary>The session of each player whose hero last entered a map, by gukey.</summary>
		private static readonly Dictionary<string, GameSession> s_inMap = new Dictionary<string, GameSession>();

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterSocial()
		{
			HeroEntered += session =>
			{
				if (session.Player.Map == "none")
					return;
				lock (s_inMap)
					s_inMap[session.Player.Gukey] = session;
				var joined = new RxParty_PlayerJoined { name = session.Player.Gukey, playerIndex = 0, map = session.Player.Map, partyKey = session.Player.PartyKey, leader = session.Player.Party.Count > 0 ? session.Player.Party[0] : "", townKey = "town-" + session.Player.Map };
				session.Send(joined, "name=" + joined.name + " playerIndex=0 townKey=" + joined.townKey);
			};
			Http.Accounts.FriendsChanged += (a, b) =>
			{
				lock (s_inMap)
				{
					foreach (string key in new[] { a, b })
					{
						GameSession session;
						if (!s_inMap.TryGetValue(key, out session))
							continue;
						try
						{
							session.Send(new RxPlatform_SocialAONotification(), "friends of " + key + " changed");
						}
						catch (System.Exception e) when (e is System.IO.IOException || e is System.ObjectDisposedException)
						{
							s_inMap.Remove(key);
						}
					}
				}
			};
			On<RxMission_FriendsListUpdated>((session, update) => "numFriends=" + update.numFriends);
			On<RxSocial_GetAccountsByScreenNameRequestMessage>((session, request) =>
			{
				var response = new RxSocial_GetAccountsByScreenNameResponseMessage { request = request };
				var keys = Accounts.WithScreenName(request.screenName ?? "");
				foreach (string key in keys)
					response.accounts.push(key);
				session.Send(response, "accounts=" + string.Join(",", keys));
				return "screenName=\"" + request.screenName + "\"";
			});
		}
	}
}
