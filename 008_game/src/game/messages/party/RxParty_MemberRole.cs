/*
 * Three party role strings; INVITE here is "invite", unlike RxParty_InviteKind.INVITE.
 */
using engine.network;

namespace game.messages.party
{
	public class RxParty_MemberRole : RxNetMessageBase
	{
		public const string MEMBER = "member";
		public const string OWNER = "owner";
		public const string INVITE = "invite";

		public RxParty_MemberRole()
		{
		}
	}
}
