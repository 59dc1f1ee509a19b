/*
 * Tracks the local player's party, the invites sent and received, matchmaking state and party
 * map-change votes, all driven by messages from an RxTransactionServer. Reset registers the
 * incoming-message handlers. Join and leave messages keep two shared maps in step: m_partyMap maps
 * a party key to an ordered vector of join messages, and m_rumKeyToPartyKeyMap maps a player key
 * back to its party key. m_partyKey and m_partyVector point at the local player's own party.
 * Outgoing requests are built as message objects and sent through the same server, and each state
 * change is reported to RxUI and also dispatched as an RxPartyManagerEvent.
 */
using System;
using engine;
using engine.core;
using flash.events;
using game.messages;
using game.messages.party;
using game.ui3d.core;
using game.ui;
using game.ui.core;
using game.actor;
using game.core;
using game.specialevents;
using game.managers;
using game.network;
using System.Collections.Generic;
using game.messages.specialevents;
using flash.utils;
using game;
using engine.network;
using game.messages.gamedata;
using game.asset;
using System.Collections;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;














namespace engine.social{
	/// <summary>
	/// Singleton reached through the static instance property. Party indexes used throughout are
	/// positions in the local party vector, where the local player sits at index 0 once its own
	/// join message has arrived.
	/// </summary>
	public class RxPartyManager : EventDispatcher	{
		/// <summary>
		/// Return values of GetPvPMode, chosen from the current map name.
		/// </summary>
		public const int PVP_MODE_NONE = 0;
		public const int PVP_MODE_DEATHMATCH = 1;
		public const int PVP_MODE_TEAM_DEATHMATCH = 2;
		/// <summary>
		/// Invite providers, as the senders name them to RxUI.OnGameInvitesSent.
		/// </summary>
		public const string PROVIDER_FACEBOOK = "facebook";
		public const string PROVIDER_IOS_FACEBOOK = "ios_facebook";
		/// <summary>
		/// Key that TranslatePartyKey puts in place of a null or empty party key, so players in no
		/// party still share one entry in m_partyMap.
		/// </summary>
		private const string NO_PARTY_IDENTIFIER = "_none_";
		/// <summary>
		/// Returned by every index lookup when nothing matches; the bare -1 comparisons elsewhere
		/// test against the same value.
		/// </summary>
		private const int NO_PARTY_INDEX = -1;
		private static RxPartyManager s_instance;
		/// <summary>
		/// Outgoing invites keyed by the player key given to SendPartyInvite. A later invite to the
		/// same key overwrites the earlier one.
		/// </summary>
		private dynamic m_sentInvites = _root.Object_fn.Object();
		/// <summary>
		/// Incoming invites keyed by sender key. OnPartyInviteReceived ignores a second invite
		/// while one from that sender is stored, so each sender has at most one entry. Entries are
		/// removed on accept, on decline, or when a join request is answered.
		/// </summary>
		private dynamic m_receivedInvitesMap = _root.Object_fn.Object();
		/// <summary>
		/// Last invite accepted through AcceptPartyInvite; cleared when the local player's next
		/// party-change join message arrives.
		/// </summary>
		private RxParty_GotInvite m_acceptedInvite;
		/// <summary>
		/// Party key held before the last Reset. OnPlayerJoinParty compares it with the new key to
		/// decide whether m_partyTracker must be cleared. It is nulled when the local player
		/// leaves.
		/// </summary>
		private string m_lastPartyKey;
		/// <summary>
		/// Local player's translated party key; null until the first join message for the local
		/// player.
		/// </summary>
		private string m_partyKey;
		/// <summary>
		/// Party key to Vector of RxParty_PlayerJoined. Each stored message is the object the
		/// server sent, and later updates change it in place.
		/// </summary>
		private dynamic m_partyMap;
		/// <summary>
		/// Player keys already reported as having joined the local party. It lets
		/// CheckIfPlayerJoinedParty report each join once, and tells OnPlayerLeaveParty whether a
		/// leave is a party member leaving.
		/// </summary>
		private Vector<string> m_partyTracker;
		/// <summary>
		/// Same vector as m_partyMap[m_partyKey] while the local player is in a real party,
		/// otherwise null.
		/// </summary>
		private Vector<RxParty_PlayerJoined> m_partyVector;
		/// <summary>
		/// Reverse of m_partyMap: player key to translated party key.
		/// </summary>
		private dynamic m_rumKeyToPartyKeyMap;
		private Vector<RxFriend> m_recentFriends;
		private Vector<string> m_matches;
		/// <summary>
		/// An RxParty_MatchMode value; RxParty_MatchMode.NONE means no search is running.
		/// </summary>
		private int m_matchContext;
		/// <summary>
		/// Vote session accepted from the server. While it is set, new vote requests are refused
		/// and responses and cancels are allowed.
		/// </summary>
		private RxParty_ServerVoteRequest m_receivedVoteRequest;
		private RxTransactionServer m_server;
		public static RxPartyManager instance
		{
			get { return s_instance; }
		}
		/// <summary>
		/// A second construction logs an error but still replaces the static instance. The tracker
		/// is created here rather than in Reset, so it survives later resets.
		/// </summary>
		public RxPartyManager(RxTransactionServer server)	{
			if (s_instance != null)	{
				RxLog.Error("Duplicate PartyManager was instantiated!");
			}
			s_instance = this;
			m_recentFriends = null;
			m_receivedVoteRequest = null;
			m_partyTracker = new Vector<string>();
			Reset(server);
		}
		/// <summary>
		/// Rebinds to a server and clears the party maps. Invites, match context, tracker and vote
		/// session are kept. The message handlers are added again on every call.
		/// </summary>
		public virtual void Reset(RxTransactionServer server)	{
			m_server = server;
			// Must run before m_partyKey is cleared, or the previous key would be lost.
			m_lastPartyKey = m_partyKey;
			m_partyKey = null;
			m_partyVector = null;
			m_partyMap = _root.Object_fn.Object();
			m_rumKeyToPartyKeyMap = _root.Object_fn.Object();
			m_server.AddListener(RxParty_AcceptInviteFailed.messageId, new Action<RxParty_AcceptInviteFailed>(OnAcceptInviteFailed));
			m_server.AddListener(RxParty_GotInvite.messageId, new Action<RxParty_GotInvite>(OnPartyInviteReceived));
			m_server.AddListener(RxParty_PlayerJoined.messageId, new Action<RxParty_PlayerJoined>(OnPlayerJoinParty));
			m_server.AddListener(RxParty_PlayerLeft.messageId, new Action<RxParty_PlayerLeft>(OnPlayerLeaveParty));
			m_server.AddListener(RxParty_RecentPlayers.messageId, new Action<RxParty_RecentPlayers>(OnPartyRecentPlayers));
			m_server.AddListener(RxParty_ServerVoteRequest.messageId, new Action<RxParty_ServerVoteRequest>(OnReceiveVoteRequest));
			m_server.AddListener(RxParty_ServerVoteCancel.messageId, new Action<RxParty_ServerVoteCancel>(OnReceiveVoteCancel));
			m_server.AddListener(RxParty_ServerVoteResult.messageId, new Action<RxParty_ServerVoteResult>(OnReceiveVoteResult));
		}
		
		/// <summary>
		/// The deathmatch test runs first, so a map matching both tests reports
		/// PVP_MODE_DEATHMATCH.
		/// </summary>
		public virtual int GetPvPMode()
		{
			if (RxProgressionManager.IsDeathmatchMap(RxMaster.GetMapName()))
			{
				return PVP_MODE_DEATHMATCH;
			}
			else if (RxProgressionManager.IsTeamDeathmatchMap(RxMaster.GetMapName()))
			{
				return PVP_MODE_TEAM_DEATHMATCH;
			}
			else
			{
				return PVP_MODE_NONE;
			}
		}
		
		public virtual int GetMatchmakingContext()
		{
			return m_matchContext;
		}
		
		public virtual Boolean IsMatchmaking()
		{
			return ( m_matchContext != RxParty_MatchMode.NONE );
		}
		
		public virtual Boolean IsMatchmakingForArenaOrPVP()
		{
			return (m_matchContext == RxParty_MatchMode.ARENA || m_matchContext == RxParty_MatchMode.DEATHMATCH);
		}
		
		/// <summary>
		/// A friend can be invited when invites are allowed and the friend is online and not
		/// already in the local party. For example, a member at party index 2 is not invitable.
		/// </summary>
		public virtual Boolean IsInvitable(RxFriend friend)
		{
			return CanInviteFriendsToParty() && ((friend != null) && friend.IsOnline() && (GetPartyIndexForRumKey(friend.GetRumKey()) == -1));
		}
		
		/// <summary>
		/// Asking to join a friend needs the local player to be alone: no party, the sentinel
		/// party, or a one-member vector.
		/// </summary>
		public virtual Boolean IsJoinable(RxFriend friend)
		{
			return CanInviteFriendsToParty() && ((friend != null) && friend.IsOnline() && IsPartyEmpty());
		}
		
		public virtual bool IsAutoAcceptJoinRequestsEnabled()
		{
			// Only a launch parameter equal to exactly 1 turns on automatic acceptance of join
			// requests.
			return RxLaunchParameters.GetInt("autoAcceptJoinRequests") == 1;
		}
		
		public virtual Boolean CanInviteFriendsToParty()
		{
			// Invites need a party with room, no search running, and a map that is not an arena,
			// pet raid or guild raid.
			Boolean result = ((!IsPartyFull()) && (!IsMatchmaking()) && (!RxProgressionManager.IsArenaMap(RxMaster.GetMapName())) && (!RxProgressionManager.IsInPetRaidMap())
				&& (!RxProgressionManager.IsInGuildRaidMap()));
			return result;
		}
		
		/// <summary>
		/// The member limit comes from server tuning variables and depends on the current map type.
		/// </summary>
		public virtual int GetMaxPartyMembers()
		{
			RxGameData_ServerTuningVariables vars = RxServerVars.instance.GetServerVars();
			if (RxProgressionManager.IsDeathmatchMap(RxMaster.GetMapName()))
			{
				return (int)(vars.maxPartyMembersDeathmatch);
			}
			else if (RxProgressionManager.IsTeamDeathmatchMap(RxMaster.GetMapName()))
			{
				return (int)(vars.maxPartyMembersTeamDeathmatch);
			}
			return (int)(vars.maxPartyMembers);
		}
		
		public virtual Boolean IsPartyFull()
		{
			return GetNumPartyMembers() >= GetMaxPartyMembers();
		}
		
		/// <summary>
		/// Counts the entries stored under the local party key. With the sentinel key, or with no
		/// vector stored, it returns 1 for the local player alone. For example, three stored join
		/// messages give 3, which IsPartyFull compares with the limit.
		/// </summary>
		public virtual int GetNumPartyMembers()
		{
			if (m_partyKey != NO_PARTY_IDENTIFIER)
			{
				Vector<RxParty_PlayerJoined> playerItemVector  = (Vector<RxParty_PlayerJoined>)m_partyMap[m_partyKey];
				if (playerItemVector != null)
				{
					return (int)(playerItemVector.length);
				}
			}

			return 1;
		}
		
		public virtual Boolean IsPartyEmpty()
		{
			// Also true when the local vector holds only the local player. A real key with a null
			// m_partyVector is not counted as empty.
			return ((m_partyKey == null) || (m_partyKey == NO_PARTY_IDENTIFIER) || ((m_partyVector != null) && (m_partyVector.length == 1)));
		}

		public virtual Boolean IsPlayerInParty(string rumPlayerKey)
		{
			// The existence check comes first so players never seen are not counted. A player
			// mapped to the sentinel is known but not in a party.
			return ( m_rumKeyToPartyKeyMap.hasOwnProperty(rumPlayerKey) && ( m_rumKeyToPartyKeyMap[rumPlayerKey] != NO_PARTY_IDENTIFIER ) );
		}
		
		/// <summary>
		/// Looks only in the local party. Under the sentinel key it returns -1 without scanning the
		/// shared no-party bucket.
		/// </summary>
		public virtual int GetPartyIndexForRumKey(string rumKey)
		{
			if ( m_partyKey == NO_PARTY_IDENTIFIER )
			{
				return NO_PARTY_INDEX;
			}

			return GetIndexInPartyVector( rumKey, m_partyKey );
		}
		
		/// <summary>
		/// Linear scan that matches the player key stored in the message's name field.
		/// </summary>
		private int GetIndexInPartyVector( string rumKey, string partyKey )
		{
			Vector<RxParty_PlayerJoined> playerItemVector  = (Vector<RxParty_PlayerJoined>)m_partyMap[partyKey];
			
			if (playerItemVector != null)
			{
				for (int i = 0; i < playerItemVector.length; i++)
				{
					if ( playerItemVector[i].name == rumKey )
					{
						return i;
					}
				}
			}

			return NO_PARTY_INDEX;
		}

		/// <summary>
		/// Matches on the hero's simulation player index rather than on the player key.
		/// </summary>
		public virtual int GetPartyIndexForHero(RxHero hero)
		{
			if (m_partyVector != null)
			{
				for (int i = 0; i < m_partyVector.length; i++)
				{
					if (m_partyVector[i].playerIndex == hero.GetPlayerIndex())
					{
						return i;
					}
				}
			}

			return NO_PARTY_INDEX;
		}

		/// <summary>
		/// Out-of-range indexes and a missing vector give null. Otherwise the stored player index
		/// is resolved through RxHero.FindPlayerByIndex.
		/// </summary>
		public virtual RxHero GetHeroForPartyIndex(int index)
		{
			if ( ( m_partyVector != null ) && ( index >= 0 ) && ( index < m_partyVector.length ) )
			{
				RxParty_PlayerJoined joinItem = m_partyVector[index];
				if ( joinItem != null )
				{
					return RxHero.FindPlayerByIndex(joinItem.playerIndex);
				}
			}
			return null;
		}
		
		/// <summary>
		/// A party counts as loaded only when every member has a player index other than -1, the
		/// value OnPlayerJoinParty logs as being out of a zone. An empty party is always loaded.
		/// </summary>
		public virtual Boolean IsPartyLoaded()
		{
			if (IsPartyEmpty() == false)
			{
				if (m_partyVector == null)
				{
					return false;
				}

				for (int i = 0; i < m_partyVector.length; i++)
				{
					if (m_partyVector[i].playerIndex == -1)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		
		public virtual int GetPartyIndexForPlayerIndex(int index)
		{
			if (m_partyVector != null)
			{
				for (int i = 0; i < m_partyVector.length; i++)
				{
					if (m_partyVector[i].playerIndex == index)
					{
						return i;
					}
				}
			}

			return NO_PARTY_INDEX;
		}
		
		/// <summary>
		/// Index 0 always returns the local friend, even with no party vector. Other indexes look
		/// up the stored player key through RxSocial and pass createAndLoad and loadCallback
		/// through to it.
		/// </summary>
		public virtual RxFriend GetFriendForPartyIndex(int index, bool createAndLoad = false, Delegate loadCallback  = null)
		{
			if (index == 0)
			{
				return RxSocial.instance.GetLocalFriend();
			}

			if ((m_partyVector == null) || (index < 0) || (index >= m_partyVector.length))
			{
				return null;
			}
			
			return RxSocial.instance.GetFriendWithRumKey(m_partyVector[index].name, createAndLoad, loadCallback );
		}

		/// <summary>
		/// Searches every party in m_partyMap, including the no-party bucket, and returns the first
		/// member whose player index matches.
		/// </summary>
		public virtual RxFriend GetFriendForPlayerIndex(int playerIndex, bool createAndLoad = false, Delegate loadCallback = null)
		{
			IEnumerator partyKeys = PlayScript.Dynamic.GetKeyEnumerator(m_partyMap);
			while (partyKeys.MoveNext())
			{
				string currentPartyKey = partyKeys.Current as string;
				Vector<RxParty_PlayerJoined> playerItemVector = (Vector<RxParty_PlayerJoined>)m_partyMap[currentPartyKey];
				foreach (RxParty_PlayerJoined currentPlayerItem in playerItemVector)
				{
					if (currentPlayerItem.playerIndex == playerIndex)
					{
						string rumKey = currentPlayerItem.name;
						return RxSocial.instance.GetFriendWithRumKey(rumKey, createAndLoad, loadCallback);
					}
				}
			}

			return null;
		}
		
		public virtual Boolean WasPartyInviteSentToFriend(string socialId)
		{
			return m_sentInvites.hasOwnProperty(socialId);
		}
		
		public virtual RxParty_Invite GetPartyInviteSentToFriend(string socialId)
		{
			return m_sentInvites[socialId];
		}
		
		public virtual Boolean WasPartyInviteReceivedFromFriend(string rumKey)
		{
			return m_receivedInvitesMap.hasOwnProperty(rumKey);
		}
		
		public virtual RxParty_GotInvite GetPartyInviteFromFriend(string rumKey)
		{
			return m_receivedInvitesMap[rumKey];
		}

		/// <summary>
		/// Refused with an error log on arena, pet raid and PvP maps. Otherwise the invite is sent,
		/// stored unless it is an auto-accepted join request, and announced to the UI and to
		/// listeners. kind selects a plain invite, a join request or an allow-join answer.
		/// </summary>
		public virtual void SendPartyInvite(string rumKey, string kind = RxParty_InviteKind.INVITE)
		{
			if (RxProgressionManager.IsArenaMap(RxMaster.GetMapName()))
			{
				RxLog.Error( "Invalid party invite attempt.  UI should disable this.", MakeLogData("reason", "arena") );
				return;
			}
			else if (RxProgressionManager.IsInPetRaidMap())
			{
				RxLog.Error( "Invalid party invite attempt.  UI should disable this.", MakeLogData("reason", "pet_raid") );
				return;
			}
			else if (RxProgressionManager.IsPVPMap(RxMaster.GetMapName()))
			{
				RxLog.Error( "Invalid party invite attempt.  UI should disable this.", MakeLogData("reason", "pvp") );
				return;
			}
			RxParty_Invite invite = new RxParty_Invite();
			invite.name = rumKey;
			invite.kind = kind;
			m_server.SendMessage(invite);
			
			// For example, with auto-accept on and kind JOIN_REQUEST the invite is not stored, so
			// WasPartyInviteSentToFriend returns false. Every other combination stores it.
			if ( !IsAutoAcceptJoinRequestsEnabled() || kind != RxParty_InviteKind.JOIN_REQUEST ) 
			{
				m_sentInvites[rumKey] = invite;
			}
			RxUI.OnPartyInviteSent(rumKey, invite);
			DispatchPartyInviteEvent( RxPartyManagerEvent.PARTY_INVITE_SENT, invite );
		}
		
		public virtual void UninvitePlayerFromParty(string rumKey)
		{
		}
		
		/// <summary>
		/// Only a stored invite is declined; otherwise the call just logs an error.
		/// </summary>
		public virtual void DeclinePartyInviteFromPlayer(string rumKey)
		{
			if (m_receivedInvitesMap.hasOwnProperty(rumKey))
			{
				//Decline the invite!
				SendDeclineInviteMessage(rumKey);
				
				//remove the invite from the map.
				RemovePartyInviteFromMap(rumKey, m_receivedInvitesMap);
			}
			else
			{
				RxLog.Error( "Tried to decline party invite that doesn't exist", MakeLogData("rumKey", rumKey) );
			}
		}
		
		/// <summary>
		/// The message is addressed by the inviting player's key. The party fields are copied only
		/// when an invite is stored for that key; otherwise only name is sent.
		/// </summary>
		private void SendDeclineInviteMessage(string invitingPlayerRumKey)
		{
			RxParty_DeclineInvite declineInvite = new RxParty_DeclineInvite();
			declineInvite.name = invitingPlayerRumKey;
			
			//yes, we have the invite in hand right here
			RxParty_GotInvite pInvite = GetPartyInviteFromFriend(invitingPlayerRumKey);
			if (pInvite != null)
			{
				declineInvite.invitingPlayerRumKey = pInvite.invitingPlayerRumKey;
				declineInvite.invitedPlayerRumKey = pInvite.invitedPlayerRumKey;
				declineInvite.partyKey = pInvite.partyKey;
			}
			
			m_server.SendMessage(declineInvite);
			
			RxLog.Debug( "RxPartyManager: Declining party invite from " + invitingPlayerRumKey );
		}
		
		/// <summary>
		/// Answers a join request by sending an ALLOW_JOIN invite back to the requester, then drops
		/// the stored request. A full party stops this unless auto-accept is enabled.
		/// </summary>
		public virtual void AcceptJoinRequest( RxParty_GotInvite invite )
		{
			if ( !IsAutoAcceptJoinRequestsEnabled() && IsPartyFull())
			{
				return;
			}

			if ( invite != null ) 
			{
				instance.SendPartyInvite( invite.name, RxParty_InviteKind.ALLOW_JOIN );
				RemovePartyInviteFromMap( invite.name, m_receivedInvitesMap );
				RxLog.Debug( "RxPartyManager: Accepting join request from " + invite.name );
			}
		}

		/// <summary>
		/// Join requests go to AcceptJoinRequest. Any other kind sends an accept message carrying
		/// the invite's party fields, and moves the invite from the received map into
		/// m_acceptedInvite.
		/// </summary>
		public virtual void AcceptPartyInvite(string invitingPlayerRumKey)
		{
			RxParty_GotInvite invite = GetPartyInviteFromFriend(invitingPlayerRumKey);
			if (invite != null)
			{
				if (invite.kind == RxParty_InviteKind.JOIN_REQUEST)
				{
					AcceptJoinRequest( invite );
					return;
				}

				//accept the invite!
				RxParty_AcceptInvite msg = new RxParty_AcceptInvite();
				msg.name = invite.name;
				msg.invitingPlayerRumKey = invite.invitingPlayerRumKey;
				msg.invitedPlayerRumKey = invite.invitedPlayerRumKey;
				msg.partyKey = invite.partyKey;
				m_server.SendMessage(msg);
				
				//also should remove the invite from the map!
				m_acceptedInvite = RemovePartyInviteFromMap(invitingPlayerRumKey, m_receivedInvitesMap) as RxParty_GotInvite;
								
				RxLog.Debug( "RxPartyManager: Accepting party invite from " + invitingPlayerRumKey );
			}
			else
			{
				RxLog.Error( "Tried to accept party invite that doesn't exist" );
			}
		}
		
		/// <summary>
		/// General matchmaking always targets the hub level.
		/// </summary>
		public virtual void BeginMatchmaking()
		{
			BeginMatchmakingForLevel("b01mhub", RxParty_MatchMode.GENERAL);
		}
		
		/// <summary>
		/// The default arena map is replaced by the mapped map for the active arena event's tag
		/// value when such an event exists.
		/// </summary>
		public virtual void BeginMatchmakingForArenas()
		{
			string mapName = "arena_06_rcastle016";
			RxSpecialEvent_EventScheduleData arenaEvent = RxSpecialEventsManager.instance.GetEventDataForTag("arenaActive");
			if (arenaEvent != null)
			{
				string arenaType = RxSpecialEventsManager.instance.GetEventTagValueString(arenaEvent.eventId);
				mapName = RxGlobalAssets.s_missionCSV.GetMappedString("mapsUnlockedAtStart", arenaType);
			}
			BeginMatchmakingForLevel(mapName, RxParty_MatchMode.ARENA);
		}
		
		/// <summary>
		/// Same as the arena path, but uses the deathmatch event tag and the DEATHMATCH mode.
		/// </summary>
		public virtual void BeginMatchmakingForDeathmatch()
		{
			RxLog.Debug("RxPartyManager.BeginMatchmakingForDeathmatch" );
			string mapName = "pvp_deathmatch001";
			RxSpecialEvent_EventScheduleData deathmatchEvent = RxSpecialEventsManager.instance.GetEventDataForTag("deathmatchActive");
			if (deathmatchEvent != null)
			{
				string deathmatchType = RxSpecialEventsManager.instance.GetEventTagValueString(deathmatchEvent.eventId);
				mapName = RxGlobalAssets.s_missionCSV.GetMappedString("mapsUnlockedAtStart", deathmatchType);
			}
			BeginMatchmakingForLevel(mapName, RxParty_MatchMode.DEATHMATCH);
		}
		
		/// <summary>
		/// Uses the allies search while m_matches is null, otherwise the opponents search.
		/// </summary>
		public virtual void DEBUG_BeginMatchmakingForTeamDeathmatch()
		{
			RxLog.Debug("RxPartyManager.DEBUG_BeginMatchmakingForTeamDeathmatch", MakeLogData("matches", m_matches));
			if (m_matches == null)
			{
				BeginMatchmakingForTeamDeathmatchAllies();
			}
			else
			{
				BeginMatchmakingForTeamDeathmatchOpponents();
			}
		}
		
		public virtual void BeginMatchmakingForTeamDeathmatchAllies()
		{
			RxLog.Debug("RxPartyManager.BeginMatchmakingForTeamDeathmatchAllies" );
			string mapName = "b01mhub";
			BeginMatchmakingForLevel(mapName, RxParty_MatchMode.TEAMDEATHMATCHALLIES);
		}
		
		public virtual void BeginMatchmakingForTeamDeathmatchOpponents()
		{
			RxLog.Debug("RxPartyManager.BeginMatchmakingForTeamDeathmatchOpponents" );
			string mapName = "pvp_teamdeathmatch001";
			BeginMatchmakingForLevel(mapName, RxParty_MatchMode.TEAMDEATHMATCHOPPONENTS);
		}
		
		/// <summary>
		/// Ignored while a search is running. The level name must resolve to a row in the levels
		/// CSV, and that row number becomes the single desired map. For example, row 7 sends
		/// desiredMaps [7] with mode set to matchContext. An unknown level sends nothing and leaves
		/// the context unchanged.
		/// </summary>
		public virtual void BeginMatchmakingForLevel(string levelName, int matchContext)
		{
			if ( IsMatchmaking() ) 
			{
				return;
			}

			int nLevelRowNumber = RxGlobalAssets.s_levelsCSV.GetRowNumberFromFirstColumnMapping(levelName);
			if (nLevelRowNumber != -1)
			{
				Vector<uint> areas = new Vector<uint>();
				areas.push((uint)nLevelRowNumber);
				m_matchContext = matchContext;
				RxParty_FindMatch msg = new RxParty_FindMatch();
				msg.desiredMaps = areas;
				msg.mode = (uint)matchContext; //pve:1 arena:2 pvp:3 tdm:4|5
				m_server.SendMessage(msg);
				RxUI.OnMatchmakingStatusChanged();
				DispatchBasicPartyManagerEvent( RxPartyManagerEvent.MATCHMAKING_STARTED );
			}
		}
		
		/// <summary>
		/// Local state is reset before the cancel message is sent. The message is sent even if no
		/// search was running.
		/// </summary>
		public virtual void CancelMatchmaking()
		{
			EndMatchmaking();
			RxParty_CancelMatch msg = new RxParty_CancelMatch();
			m_server.SendMessage(msg);
		}
		
		/// <summary>
		/// Does nothing when no search is running, so the UI callback and MATCHMAKING_ENDED fire
		/// only on a real change of state.
		/// </summary>
		public virtual void EndMatchmaking()
		{
			if (IsMatchmaking() == true)
			{
				m_matchContext = RxParty_MatchMode.NONE;
				RxUI.OnMatchmakingStatusChanged();
				DispatchBasicPartyManagerEvent( RxPartyManagerEvent.MATCHMAKING_ENDED );
			}
		}
		
		/// <summary>
		/// sendMessage false updates local state without telling the server. The party chat room is
		/// closed either way.
		/// </summary>
		public virtual void LeaveParty(bool sendMessage)
		{
			RxLog.Info("RxPartyManager: Player Leave - Local player left party");
			if (sendMessage)
			{
				RxParty_LeaveParty msg = new RxParty_LeaveParty();
				m_server.SendMessage(msg);
			}
			RxChatManager.instance.EndConversationForRoomId("party");

			// Leaving is applied by replaying the local player's own stored join message with a
			// null key. OnPlayerJoinParty translates that to the sentinel and moves the player
			// into the no-party bucket.
			PartyInfo info = GetPartyInfoForRumKey(RxUserCredentials.GetID());
			if ( info != null )
			{
				// Changes the stored message itself, and that same object is what gets
				// re-inserted.
				info.msg.partyKey = null;
				OnPlayerJoinParty(info.msg);
			}
			RxUI.OnLocalPlayerLeftParty();
			DispatchBasicPartyManagerEvent( RxPartyManagerEvent.LOCAL_PLAYER_LEFT );
		}
		
		/// <summary>
		/// Never returns null: null and empty keys both become NO_PARTY_IDENTIFIER.
		/// </summary>
		private string TranslatePartyKey(string partyKey)
		{
			return (( partyKey == string.Empty) || (partyKey == null)) ? NO_PARTY_IDENTIFIER : partyKey;
		}
		
		/// <summary>
		/// Handles both real party changes and player index updates within the same party. It
		/// updates the friend's player index, moves the player between party vectors when the key
		/// changed, and then always notifies the UI and listeners.
		/// </summary>
		private void OnPlayerJoinParty(RxParty_PlayerJoined msg)
		{
			string rumPlayerKey = msg.name;
			string townKey = msg.townKey;
			bool joinedParty = false;
			RxLog.Info("RxPartyManager: Player Join - rumPlayerKey: " + rumPlayerKey + ", playerIndex: " + msg.playerIndex + ", townKey: " + townKey + ", partyKey: " + msg.partyKey);
			
			// Passes true so a friend record can be created for a player not seen before.
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(rumPlayerKey, true);
			if (friend != null)
			{
				friend.SetPlayerIndex(msg.playerIndex);
			}
			// A player index of -1 only adds a log line here; the party bookkeeping below still
			// runs.
			if (msg.playerIndex == -1)		//not in a zone
			{
				RxLog.Debug("RxPartyManager.OnPlayerJoinParty Leaving - rumPlayerKey: " + rumPlayerKey + ", playerIndex: " + msg.playerIndex + ", townKey: " + townKey + ", partyKey: " + msg.partyKey);
			}
			else if ((townKey != null) && (townKey.Length > 0) && (rumPlayerKey == RxUserCredentials.GetID()))
			{
				RxLog.Debug("RxPartyManager.OnPlayerJoinParty Joining - rumPlayerKey: " + rumPlayerKey + ", playerIndex: " + msg.playerIndex + ", townKey: " + townKey + ", partyKey: " + msg.partyKey);
				RxChatManager.instance.CreateConversation(townKey, "town", true);
			}

			// A player with no mapping reads as null and becomes the sentinel, so a newcomer is
			// treated as coming from the no-party bucket. The comparison below uses the
			// untranslated msg.partyKey, so a null key still counts as a change against the
			// sentinel.
			string oldPartyKey = TranslatePartyKey(m_rumKeyToPartyKeyMap[rumPlayerKey]);
			bool partyChanged = (oldPartyKey == null) || (oldPartyKey != msg.partyKey);
			if (partyChanged)
			{
				if (oldPartyKey != null)
				{
					// Removes the player's old entry by position before adding the new one, so a
					// player appears in only one vector.
					PartyInfo info = GetPartyInfoForRumKey(rumPlayerKey);
					if (info != null)
					{
						info.partyVector.splice(info.index, 1);
					}
				}

				// The variable is reused to hold the new translated key.
				oldPartyKey = TranslatePartyKey(msg.partyKey);
				m_rumKeyToPartyKeyMap[rumPlayerKey] = oldPartyKey;
				if (m_partyMap[oldPartyKey] == null)
				{
					m_partyMap[oldPartyKey] = new Vector<RxParty_PlayerJoined>();
				}
				Vector<RxParty_PlayerJoined> partyVector = m_partyMap[oldPartyKey] as Vector<RxParty_PlayerJoined>;
				
				if (rumPlayerKey == RxUserCredentials.GetID())
				{
					m_partyKey = oldPartyKey;
					if (m_lastPartyKey != m_partyKey)
					{
						// The tracker is cleared only when the new party differs from the one held
						// before the last Reset. Rejoining that same party keeps the earlier join
						// reports, so they are not repeated.
						m_partyTracker.length = 0;
					}

					// Inserting at the front makes the local player party index 0, which
					// GetFriendForPartyIndex relies on.
					partyVector.splice(0, 0, msg);
					// local player is first member in the new party
					if (m_partyKey != NO_PARTY_IDENTIFIER)
					{
						m_partyVector = partyVector;
						RxChatManager.instance.CreateConversation(m_partyKey, "party", true);
						// Joining a real party stops any search and sends the cancel message to
						// the server.
						CancelMatchmaking();
					}
					else
					{
						m_partyVector = null;
					}

					//see if party was joined via common area menus and need to turn off that open menu request
					if (partyVector.length > 0)
					{
						for (int i = 0; i < partyVector.length; i ++)
						{
							RxParty_PlayerJoined otherMsg = partyVector[i];
							CheckIfPlayerJoinedParty(otherMsg.name);
						}
						joinedParty = true;
					}
					
					m_acceptedInvite = null;
				}
				else
				{
					// Other players are appended after the local player, and their stats are
					// requested. joinedParty is true only if this player is in the local party and
					// not yet tracked.
					partyVector.push(msg);
					Vector<string> getStatTags = new Vector<string>();
					getStatTags.push(rumPlayerKey);
					RxPlayerStatsManager.instance.RequestStats( getStatTags, true, false );
					joinedParty = CheckIfPlayerJoinedParty(rumPlayerKey);
				}
			}
			else
			{
				// Same party as before: only the stored message's player index is refreshed.
				PartyInfo info = GetPartyInfoForRumKey(rumPlayerKey);
				if (info != null)
				{
					info.msg.playerIndex = msg.playerIndex;
				}
			}

			RxUI.OnPartyJoinMessageReceived(rumPlayerKey, msg.playerIndex, joinedParty);
			DispatchPlayerJoinedEvent( rumPlayerKey, msg.playerIndex, joinedParty );
		}

		/// <summary>
		/// Returns the vector, the position and the stored message for a player key, or null when
		/// the player is not mapped or not found.
		/// </summary>
		private PartyInfo GetPartyInfoForRumKey(string rumPlayerKey)
		{
			if (rumPlayerKey == null)
			{
				return null;
			}

			string partyKey = TranslatePartyKey(m_rumKeyToPartyKeyMap[rumPlayerKey]);
			if ( partyKey == null)
			{
				return null;
			}

			Vector<RxParty_PlayerJoined> partyVector = m_partyMap[partyKey] as Vector<RxParty_PlayerJoined>;
			if ( partyVector != null)
			{
				for ( int index = 0; index < partyVector.length; index++ )
				{
					if ( (partyVector[index]).name == rumPlayerKey)
					{
						PartyInfo partyInfo = new PartyInfo();
						partyInfo.partyVector = partyVector;
						partyInfo.index = index;
						partyInfo.msg = partyVector[index];
						return partyInfo;
					}
				}
			}
			
			return null;
		}

		/// <summary>
		/// For example, a player at party index 2 and not yet tracked returns true and is tracked;
		/// a second call returns false.
		/// </summary>
		private bool CheckIfPlayerJoinedParty(string rumKey)
		{
			int partyIndex = GetPartyIndexForRumKey(rumKey);
			bool didJoinParty = (partyIndex > -1) && (m_partyTracker.indexOf(rumKey) == -1);
			if (didJoinParty)
			{
				m_partyTracker.push(rumKey);
			}
			
			return didJoinParty;
		}
		
		/// <summary>
		/// The leave counts as a party member leaving only if the player was in the tracker. When
		/// the local player leaves, m_lastPartyKey is cleared so the next join clears the tracker.
		/// </summary>
		public virtual void OnPlayerLeaveParty(RxParty_PlayerLeft msg)
		{
			string rumPlayerKey = msg.name;
			RxLog.Info("RxPartyManager: Player leaving party: " + rumPlayerKey);
			bool didJoinParty = false;
			int trackerIndex = m_partyTracker.indexOf( rumPlayerKey );
			if ( trackerIndex != -1 )
			{
				didJoinParty = true;
				m_partyTracker.splice(trackerIndex, 1);
			}

			if (rumPlayerKey == RxUserCredentials.GetID())
			{
				m_lastPartyKey = null;
			}
			OnPlayerLeave(rumPlayerKey, didJoinParty);
		}
		
		/// <summary>
		/// Used by server leave messages, by OnHeroDeleted (partyMemberLeft false) and by
		/// OnLostPartyMember (true). The mapping is removed when the player is not in the local
		/// party or is a departing member. A local-party member whose hero was only deleted keeps
		/// its slot.
		/// </summary>
		private void OnPlayerLeave(string rumPlayerKey, bool partyMemberLeft)
		{
			// The index is read before removal, so the UI and the event receive the slot the
			// player held.
			int partyIndex = GetPartyIndexForRumKey(rumPlayerKey);
			string oldPartyKey = m_rumKeyToPartyKeyMap[rumPlayerKey];
			Vector<RxParty_PlayerJoined> playerItemVector = m_partyMap[oldPartyKey] as Vector<RxParty_PlayerJoined>;
			RxLog.Info("RxPartyManager: RxHero deleted for rumPlayerKey: " + rumPlayerKey + ", partyIndex: " + partyIndex);
			if ((partyIndex == -1) || partyMemberLeft)
			{
				if (playerItemVector != null)
				{
					int index = GetIndexInPartyVector( rumPlayerKey, oldPartyKey );
					playerItemVector.splice(index, 1);
					// An emptied party entry is deleted from the map.
					if (playerItemVector.length == 0)
					{
						RemovePartyMapping(oldPartyKey);
					}
				}

				RemoveRumKeyToPartyMapping(rumPlayerKey);
			}
			
			RxFriend friend = RxSocial.instance.GetFriendWithRumKey(rumPlayerKey);
			if (friend != null)
			{
				Boolean wasOnline = friend.IsOnline();
				// Setting -1 marks the friend as out of a zone. The online-status event fires only
				// for a non-local friend whose IsOnline went from true to false.
				friend.SetPlayerIndex(-1);
				if (friend.IsLocalFriend() == false)
				{
					if ((wasOnline == true) && (friend.IsOnline() == false))
					{
						RxSocial.instance.DispatchOnlineStatusChangedEvent(rumPlayerKey, false);
					}
				}
			}
			else
			{
				RxLog.Error("Friend for rumKey does not exist when it should", MakeLogData("rumPlayerKey", rumPlayerKey) );
			}

			if (partyMemberLeft)
			{
				RxUI.OnPlayerLeftParty(friend, partyIndex);
				DispatchPartyMemberLeftEvent( friend, partyIndex );
			}
		}
		
		/// <summary>
		/// The local hero resolves to the local friend; other heroes are looked up by player index
		/// across all parties.
		/// </summary>
		public virtual void OnHeroDeleted(RxHero hero)
		{
			RxFriend friend = hero.IsLocalHero()? RxSocial.instance.GetLocalFriend() : GetFriendForPlayerIndex(hero.GetPlayerIndex());
			if (friend != null)
			{
				OnPlayerLeave(friend.GetRumKey(), false);
			}
		}
		
		/// <summary>
		/// Assigns null and then deletes the key, so hasOwnProperty and the key enumerators no
		/// longer see the party.
		/// </summary>
		private void RemovePartyMapping(string partyKey)
		{
			m_partyMap[partyKey] = null;
			PlayScript.Support.Delete(m_partyMap, partyKey);
		}
		
		private void RemoveRumKeyToPartyMapping(string rumPlayerKey)
		{
			m_rumKeyToPartyKeyMap[rumPlayerKey] = null;
			PlayScript.Support.Delete(m_rumKeyToPartyKeyMap, rumPlayerKey);
		}
		
		private void OnPartyRecentPlayers(RxParty_RecentPlayers recentPlayers)
		{
			//put these in your old already met folder.
			RxSocial.instance.OnPartyRecentPlayers(recentPlayers.recentPlayerIDs);
		}
		
		/// <summary>
		/// A DECLINE_OLD message only shows a notification and stores nothing. Invites from blocked
		/// players are declined at once. A repeat invite from a sender already pending is ignored.
		/// </summary>
		private void OnPartyInviteReceived(RxParty_GotInvite invite)
		{
			if (invite.kind == RxParty_InviteKind.DECLINE_OLD)
			{
				RxLog.Debug("RxPartyManager: got decline invite because of older version from " + invite.name );
				Rx3DDialogManager.instance.ShowSocialNotification( invite.name, 15);
				return;
			}
			
			string friendRumKey = invite.name;
			if (RxSocial.instance.IsPlayerBlocked(friendRumKey))
			{
				//just decline the invite.
				SendDeclineInviteMessage(friendRumKey);
			}
			else if (m_receivedInvitesMap.hasOwnProperty(friendRumKey) == false)
			{
				//Set our new received invite
				m_receivedInvitesMap[friendRumKey] = invite;
				
				//Check if we already have a friend for this person
				RxFriend friend = RxSocial.instance.GetFriendWithRumKey(friendRumKey);
				// When the friend is not loaded yet, the UI is notified from LoadFriendData's
				// callback instead.
				if (friend != null)
				{
					NotifyUIOfReceivedInvite(friend);
				}
				else
				{
					//If not, then we have to load the friend data asynchronously
					RxSocial.instance.LoadFriendData(friendRumKey, new Action<RxFriend>(NotifyUIOfReceivedInvite), null, "OnPartyInviteReceived" );
				}
			}
		}
		
		/// <summary>
		/// Replays every stored invite to the UI. Invites whose friend is not loaded are skipped.
		/// </summary>
		public virtual void ShowPendingPartyInvites()
		{
			IEnumerator invites = PlayScript.Dynamic.GetValueEnumerator(m_receivedInvitesMap);
			while (invites.MoveNext())
			{
				RxParty_GotInvite invite = (RxParty_GotInvite)invites.Current;
				RxFriend friend = RxSocial.instance.GetFriendWithRumKey( invite.name);
				if ( friend != null )
				{
					NotifyUIOfReceivedInvite( friend );
				}
			}
		}

		/// <summary>
		/// Also the callback for LoadFriendData. It reads the invite again, so one that was
		/// accepted or declined in the meantime is not shown. With auto-accept on, join requests
		/// are accepted instead of being shown.
		/// </summary>
		private void NotifyUIOfReceivedInvite(RxFriend friend)	{
			if (friend != null)	{
				string friendRumKey = friend.GetRumKey();
				RxParty_GotInvite partyInvite = GetPartyInviteFromFriend(friendRumKey);
				if (partyInvite != null)	{

					if ( IsAutoAcceptJoinRequestsEnabled() && partyInvite.kind == RxParty_InviteKind.JOIN_REQUEST ) 
					{
						AcceptJoinRequest( partyInvite );
					}
					else 
					{
						RxUI.OnPartyInviteReceived( friendRumKey );
						DispatchPartyInviteEvent( RxPartyManagerEvent.PARTY_INVITE_RECEIVED, null, friendRumKey );
					}
				}
			}
		}
		
		private void OnPartyInviteCanceled()
		{
			//For now nothing sure what to do about this. 
			//Perhaps remove the invite if the guy got pulled off the party. But probably the invite could still let them join the party.
			//As the way it works now we just send an invite so if they receive it at some point they can attempt to join again.
		}
		
		private void OnPartyInviteDeclined()
		{
			//For now nothing here. just good info to send them to let us know they declined. We don't have to remove anything since we already know we received a decline notification.
		}
		
		private void OnAcceptInviteFailed(RxParty_AcceptInviteFailed invite)
		{
			Rx3DDialogManager.instance.OnJoinRequestFailed(invite);
		}
		
		/// <summary>
		/// Returns the removed value, or null when the map is null or has no such key.
		/// </summary>
		private dynamic RemovePartyInviteFromMap(string socialId, dynamic map)
		{
			dynamic result = null;
			if (map != null && map.hasOwnProperty(socialId))	{
				//Take the invite out of the map
				result = map[socialId];
				map[socialId] = null;
				PlayScript.Support.Delete(map, socialId);
			}
			return result;
		}
		
		public virtual RxParty_ServerVoteRequest GetCurrentVotingSession()
		{
			return m_receivedVoteRequest;
		}
		
		/// <summary>
		/// Returns false while a session is active. Otherwise it sends the request and returns
		/// true, but the session only begins when the server's vote request arrives. The default
		/// limit of 60000 ms is 60 seconds.
		/// </summary>
		public virtual Boolean SendMapChangeVoteRequest(int type, string mapName, uint portalId, int timeLimitMillisecs = 60000)
		{
			if (m_receivedVoteRequest != null)
			{
				return false;
			}

			RxParty_ClientVoteRequest voteRequest = new RxParty_ClientVoteRequest();
			voteRequest.voteType = (uint)type;
			voteRequest.voteParams = mapName;
			voteRequest.portalId = portalId;
			voteRequest.timeLimitMillisecs = timeLimitMillisecs;
			m_server.SendMessage(voteRequest);
			
			return true;
		}
		
		/// <summary>
		/// Cancels only the active session, by its id.
		/// </summary>
		public virtual void SendVoteCancel()
		{
			if (m_receivedVoteRequest == null)
			{
				return;
			}

			RxParty_ClientVoteCancel voteCancel = new RxParty_ClientVoteCancel();
			voteCancel.voteId = m_receivedVoteRequest.voteId;
			m_server.SendMessage(voteCancel);
		}
		
		/// <summary>
		/// Answers only the active session, and only when voteId matches it. accept is sent as 1 or
		/// 0.
		/// </summary>
		public virtual void SendVoteResponse(Boolean accept, string voteId)
		{
			if ((m_receivedVoteRequest != null) && (m_receivedVoteRequest.voteId == voteId))
			{
				RxParty_ClientVoteRespond voteResponse = new RxParty_ClientVoteRespond();
				voteResponse.voteId = m_receivedVoteRequest.voteId;
				voteResponse.accept = (uint)((accept == true? 1 : 0));
				m_server.SendMessage(voteResponse);
			}
		}
		
		/// <summary>
		/// Only requests started by a player in the local party open a session, and a new one
		/// replaces any existing session.
		/// </summary>
		private void OnReceiveVoteRequest(RxParty_ServerVoteRequest voteRequest)
		{
			if (GetPartyIndexForRumKey(voteRequest.playerId) != -1)
			{
				m_receivedVoteRequest = voteRequest;
				Rx3DDialogManager.instance.ShowPartyVoteDialog(voteRequest);
			}
		}
		
		/// <summary>
		/// A cancel shows the result with null data and ends the session only when its id matches.
		/// </summary>
		private void OnReceiveVoteCancel(RxParty_ServerVoteCancel voteCancel)
		{
			if ((m_receivedVoteRequest != null) && (voteCancel.voteId == m_receivedVoteRequest.voteId))
			{
				RxUI.ShowPartyVoteResult(voteCancel.voteId, null);
				EndVoteSession();
			}
		}
		
		private void OnReceiveVoteResult(RxParty_ServerVoteResult voteResult)
		{
			if ((m_receivedVoteRequest != null) && (voteResult.voteId == m_receivedVoteRequest.voteId))
			{
				RxUI.ShowPartyVoteResult(voteResult.voteId, voteResult);
				EndVoteSession();
			}
		}
		
		private void EndVoteSession()
		{
			m_receivedVoteRequest = null;
		}
		
		public virtual void TeleportToFriend(string socialId)
		{
			RxParty_Teleport teleportMsg = new RxParty_Teleport();
			teleportMsg.name = socialId;
			m_server.SendMessage(teleportMsg);
		}
		
		public virtual void RequestRecentPlayersList()
		{
			RxParty_GetRecentPlayers getRecentPlayers = new RxParty_GetRecentPlayers();
			m_server.SendMessage(getRecentPlayers);
		}
		
		private static void OnPartyInviteDeclined(RxNetMessageBase message)
		{
			//Notification to be sent to UI
		}

		/// <summary>
		/// Goes to the simulation rather than to m_server. Friends are checked with IsOnline again;
		/// guild members are sent as returned.
		/// </summary>
		public static void SendOnlineFriends()	{
			RxParty_OnlinePeeps peeps = new RxParty_OnlinePeeps();
			Vector<RxFriend> onlineFriends = RxSocial.instance.GetOnlineFriends();
			Vector<string> onlineFriendsList = new Vector<string>();
			
			foreach (RxFriend friend in onlineFriends ) {
				if (friend.IsOnline()) {
					onlineFriendsList.push(friend.GetRumKey());
				}
			}
				
			Vector<string> onlineGuildMemberList = new Vector<string>();
			Vector<RxFriend> onlineGuildMembers = RxGuildManager.instance.GetOnlineGuildMembers();
			foreach (RxFriend friend in onlineGuildMembers ) 
			{
				onlineGuildMemberList.push(friend.GetRumKey());
			}
				
			peeps.friends = onlineFriendsList;
			peeps.guildMates = onlineGuildMemberList;
			RxSimulation.SendMessageToSimulation(peeps);
		}
		
		/// <summary>
		/// Each dispatch helper builds an event only when a listener exists for its type.
		/// </summary>
		private void DispatchBasicPartyManagerEvent(string type)
		{
			if (this.hasEventListener(type))
			{
				RxPartyManagerEvent evt = new RxPartyManagerEvent(type);
				dispatchEvent(evt);
			}
		}
		
		private void DispatchPartyInviteEvent(string type, RxParty_Invite invite, string rumKey = null)
		{
			if (this.hasEventListener(type))
			{
				RxPartyManagerEvent evt = new RxPartyManagerEvent(type);
				evt.invite = invite;
				// The key comes from the invite when one is given, otherwise from the rumKey
				// argument.
				evt.rumKey = invite != null? invite.name : rumKey;
				dispatchEvent(evt);
			}
		}
		
		private void DispatchPartyMemberLeftEvent(RxFriend friend, int partyIndex)
		{
			if (hasEventListener(RxPartyManagerEvent.PARTY_MEMBER_LEFT))
			{
				RxPartyManagerEvent evt = new RxPartyManagerEvent(RxPartyManagerEvent.PARTY_MEMBER_LEFT);
				evt.partyIndex = partyIndex;
				evt.rumKey = friend == null? null : friend.GetRumKey();
				dispatchEvent(evt);
			}
		}
		
		private void DispatchPlayerJoinedEvent(string rumKey, int playerIndex, bool joinedParty)
		{
			if (hasEventListener(RxPartyManagerEvent.PLAYER_JOINED_SIMULATION))
			{
				RxPartyManagerEvent evt = new RxPartyManagerEvent(RxPartyManagerEvent.PLAYER_JOINED_SIMULATION );
				evt.rumKey = rumKey;
				evt.playerIndex = playerIndex;
				evt.joinedParty = joinedParty;
				// The party index is computed at dispatch time, after the join has been applied.
				evt.partyIndex = GetPartyIndexForRumKey(rumKey);
				dispatchEvent(evt);
			}
		}
		
		/// <summary>
		/// Given the current heroes, every player in any tracked party, including the no-party
		/// bucket, who has no matching hero is treated as a departing member. For example, parties
		/// holding A, B and C with heroes only for A and B call OnPlayerLeave for C.
		/// </summary>
		public virtual void OnLostPartyMember(Vector<RxEntity> heroes)
		{
			RxLog.Debug("RxPartyManager.OnLostPartyMember");
			flash.utils.Dictionary heroesByRumkey = new flash.utils.Dictionary();
			foreach( RxEntity element in heroes )
			{
				if ( element is RxHero )
				{
					RxHero hero = element as RxHero;
					RxFriend friend = instance.GetFriendForPlayerIndex( hero.GetPlayerIndex() );
					if ( friend != null )
					{
						string key = friend.GetRumKey();
						heroesByRumkey[key] = hero;
					}
				}
			}
			
			// The keys are collected first and removed afterwards, because OnPlayerLeave changes
			// the vectors being enumerated.
			Vector<string> lostRumKeys = new Vector<string>();
			IEnumerator partyVectors = PlayScript.Dynamic.GetValueEnumerator(m_partyMap);
			while (partyVectors.MoveNext())
			{
				Vector<RxParty_PlayerJoined> playerItemVector = (Vector<RxParty_PlayerJoined>)partyVectors.Current;
				foreach (RxParty_PlayerJoined current in playerItemVector)
				{
					string keyName = current.name;
					if (heroesByRumkey.hasOwnProperty(keyName) == false)
					{
						lostRumKeys.push(keyName);
					}
				}
			}
			
			foreach (string currentKey in lostRumKeys)
			{
				OnPlayerLeave(currentKey, true);
			}
		}
		
		
		/// <summary>
		/// Logs each player-to-party mapping, groups the players by party, then logs the local
		/// party's messages.
		/// </summary>
		public virtual void DEBUG_PrintStatus()
		{
			RxLog.Debug("party key " + m_partyKey );
			flash.utils.Dictionary parties = new flash.utils.Dictionary();
			RxLog.Debug("player gukey : party gukey" );
			Vector<string> vect = null;
			IEnumerator rumKeys = PlayScript.Dynamic.GetKeyEnumerator(m_rumKeyToPartyKeyMap);
			while (rumKeys.MoveNext())
			{
				string rumkey = rumKeys.Current as string;
				string partyKey = m_rumKeyToPartyKeyMap[rumkey];
				if (!parties.hasOwnProperty(m_rumKeyToPartyKeyMap[rumkey]))
				{
					parties[partyKey] = new Vector<string>();
				}
				vect = (Vector<string>)parties[partyKey];
				vect.push(rumkey);
				RxLog.Debug(rumkey + " : " + m_rumKeyToPartyKeyMap[rumkey] );
			}

			RxLog.Debug("parties:" );
			var partyKeys = flash.utils.Dictionary.GetKeyEnumerator(parties);
			while (partyKeys.MoveNext())
			{
				string key = partyKeys.Current as string;
				vect = (Vector<string>)parties[key];
				RxLog.Debug( "party " + key, MakeLogData("partyValue", vect));
			}

			
			RxLog.Debug("partyItems:" );
			foreach (RxParty_PlayerJoined current in m_partyVector)
			{
				RxLog.Debug( "partyItem", MakeLogData("partyItem", current) );
			}
		}

		/// <summary>
		/// Builds a one-key object for the extra data of a log call.
		/// </summary>
		private static dynamic MakeLogData(string key, object value)
		{
			return _root.Object_fn.Object(new string[] { key }, new object[] { value });
		}

		/// <summary>
		/// msg is the stored message itself, so changes made through it change the map entry.
		/// </summary>
		private class PartyInfo
		{
			public Vector<RxParty_PlayerJoined> partyVector;
			public int index;
			public RxParty_PlayerJoined msg;
		}
	}
}
