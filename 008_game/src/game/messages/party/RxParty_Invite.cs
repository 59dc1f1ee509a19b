/*
 * Outgoing party invite, id 44301: the invited player's key followed by kind and name strings. The
 * size is the two strings plus 16 for the single gukey.
 */
using engine.network;
using flash.utils;

namespace game.messages.party
{
	public class RxParty_Invite : RxNetMessageBase
	{
		public string name;
		public string kind;
		public string invitedPlayerRumKey;
		public const int messageId = 44301;
		public const bool fixedSize = false;

		public RxParty_Invite()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// Example: kind and name of 8 and 6 bytes give 8 + 6 + 16 = 30.
			return GetSize_String(this.name) + GetSize_String(this.kind) + 16;
		}

		public override int GetId()
		{
			return 44301;
		}

		public override bool IsFixedSize()
		{
			return false;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// Key first, then kind, then name; RxParty_GotInvite instead writes name before kind,
			// so keep the two orders apart.
			Write_RxGukey(__data, this.invitedPlayerRumKey);
			Write_String(__data, this.kind);
			Write_String(__data, this.name);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.invitedPlayerRumKey = Read_RxGukey(__data);
			this.kind = Read_String(__data);
			this.name = Read_String(__data);
		}
	}
}
