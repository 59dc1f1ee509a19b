/*
 * Party invite acceptance, id 24013: three keys sent as RxGukeys plus a name string. Only the name
 * varies in length, so the size is the name's encoded size plus 48.
 */
using engine.network;
using flash.utils;

namespace game.messages.party
{
	public class RxParty_AcceptInvite : RxNetMessageBase
	{
		public string name;
		public string partyKey;
		public string invitingPlayerRumKey;
		public string invitedPlayerRumKey;
		public const int messageId = 24013;
		public const bool fixedSize = false;

		public RxParty_AcceptInvite()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// 48 = three gukeys × 16 bytes, the same 16 that makes RxPvP_StartMatch 17 bytes.
			// Example: a name that encodes to 10 bytes gives 58.
			return GetSize_String(this.name) + 48;
		}

		public override int GetId()
		{
			return 24013;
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
			// Wire order is inviting key, invited key, name, party key. RxParty_DeclineInvite uses
			// a different order, so the two layouts are not interchangeable.
			Write_RxGukey(__data, this.invitingPlayerRumKey);
			Write_RxGukey(__data, this.invitedPlayerRumKey);
			Write_String(__data, this.name);
			Write_RxGukey(__data, this.partyKey);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.invitingPlayerRumKey = Read_RxGukey(__data);
			this.invitedPlayerRumKey = Read_RxGukey(__data);
			this.name = Read_String(__data);
			this.partyKey = Read_RxGukey(__data);
		}
	}
}
