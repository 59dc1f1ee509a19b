/*
 * Holds a vector of party player-joined messages, an index into it, and one current message.
 */
using _global = PlayScript;
using _root;
using game.messages.party;
namespace _AS3_RxPartyManager_234{
	public class PartyInfo:_root.Object {
		public PartyInfo() {
		}
		public Vector<RxParty_PlayerJoined> partyVector;

		public int index;

		public RxParty_PlayerJoined msg;
	}
}
