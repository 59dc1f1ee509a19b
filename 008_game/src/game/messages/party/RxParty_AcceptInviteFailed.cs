/*
 * Party invite-accept failure, id 40586: a name string followed by a reason written as a
 * variable-length uint. RxParty_AcceptInviteFailedReason defines codes 0–7 for this kind of value.
 */
using engine.network;
using flash.utils;

namespace game.messages.party
{
	public class RxParty_AcceptInviteFailed : RxNetMessageBase
	{
		public string name;
		public uint reason;
		public const int messageId = 40586;
		public const bool fixedSize = false;

		public RxParty_AcceptInviteFailed()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// Both parts vary in length; the reason's size comes from GetSize_uintv for its actual
			// value.
			return GetSize_String(this.name) + GetSize_uintv(this.reason);
		}

		public override int GetId()
		{
			return 40586;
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
			Write_String(__data, this.name);
			Write_uintv(__data, this.reason);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.name = Read_String(__data);
			// Read in the same order as ToBinary writes: name first, then reason.
			this.reason = Read_uintv(__data);
		}
	}
}
