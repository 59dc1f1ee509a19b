/*
 * Defines a Flash-style event for party and matchmaking changes: the string constants supply the
 * event type passed to the constructor, and the public fields carry whatever details the
 * dispatcher fills in before dispatching.
 */
using PlayScript;

namespace engine.social {
	public class RxPartyManagerEvent : flash.events.Event
	{
		public RxPartyManagerEvent(string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable) // constructor
		{
		}

		/// <summary>
		/// Type strings for the constructor's type argument; listeners match on these exact values.
		/// </summary>
		public const string MATCHMAKING_STARTED = "matchmakeStart"; // constant RxPartyManagerEvent.MATCHMAKING_STARTED
		public const string MATCHMAKING_ENDED = "matchmakeEnd"; // constant RxPartyManagerEvent.MATCHMAKING_ENDED
		public const string LOCAL_PLAYER_LEFT = "localPlayerLeft"; // constant RxPartyManagerEvent.LOCAL_PLAYER_LEFT
		public const string PARTY_MEMBER_LEFT = "partyMemberLeft"; // constant RxPartyManagerEvent.PARTY_MEMBER_LEFT
		public const string PLAYER_JOINED_SIMULATION = "playerJoin"; // constant RxPartyManagerEvent.PLAYER_JOINED_SIMULATION
		public const string PARTY_INVITE_SENT = "partyInviteSent"; // constant RxPartyManagerEvent.PARTY_INVITE_SENT
		public const string PARTY_INVITE_RECEIVED = "partyInviteReceived"; // constant RxPartyManagerEvent.PARTY_INVITE_RECEIVED
		public const string PARTY_INVITE_CANCELED = "partyInviteCanceled"; // constant RxPartyManagerEvent.PARTY_INVITE_CANCELED

		/// <summary>
		/// Both indexes start at -1 and keep that value unless the dispatcher assigns one.
		/// </summary>
		public int playerIndex  = -1;
		public int partyIndex  = -1;
		public global::game.messages.party.RxParty_Invite invite;
		public string rumKey;
		public bool joinedParty;
	}
}
