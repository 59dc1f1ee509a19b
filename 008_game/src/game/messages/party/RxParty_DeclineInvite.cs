/*
 * Party invite decline, id 65082. It has the same four fields as RxParty_AcceptInvite but a
 * different wire order: name, invited key, party key, inviting key.
 */
using engine.network;
using flash.utils;

namespace game.messages.party
{
	public class RxParty_DeclineInvite : RxNetMessageBase
	{
		public string name;
		public string partyKey;
		public string invitingPlayerRumKey;
		public string invitedPlayerRumKey;
		public const int messageId = 65082;
		public const bool fixedSize = false;

		public RxParty_DeclineInvite()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// Name size plus 48 for three 16-byte gukeys; a 12-byte name gives 60.
			return GetSize_String(this.name) + 48;
		}

		public override int GetId()
		{
			return 65082;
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
			Write_RxGukey(__data, this.invitedPlayerRumKey);
			Write_RxGukey(__data, this.partyKey);
			Write_RxGukey(__data, this.invitingPlayerRumKey);
		}

		/// <summary>
		/// Must read in exactly ToBinary's order; using AcceptInvite's order here would put keys
		/// into the wrong fields.
		/// </summary>
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.name = Read_String(__data);
			this.invitedPlayerRumKey = Read_RxGukey(__data);
			this.partyKey = Read_RxGukey(__data);
			this.invitingPlayerRumKey = Read_RxGukey(__data);
		}
	}
}
