/*
 * String codes for invite kinds; INVITE's value is "normal", not the "invite" used in
 * RxParty_MemberRole.
 */
using engine.network;

namespace game.messages.party
{
	public class RxParty_InviteKind : RxNetMessageBase
	{
		public const string ALLOW_JOIN = "allow";
		public const string JOIN_REQUEST = "request";
		public const string DECLINE_OLD = "declineOld";
		public const string INVITE = "normal";

		public RxParty_InviteKind()
		{
		}
	}
}
