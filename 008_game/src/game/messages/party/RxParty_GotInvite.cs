/*
 * Incoming party invite, id 21951: name and kind strings, three RxGukey keys (invited, inviting,
 * party) and a timestamp date, in that wire order. The size is the two strings, plus the date's
 * size relative to the reference date, plus 48 for the keys.
 */
using engine.network;
using flash.utils;

namespace game.messages.party
{
	public class RxParty_GotInvite : RxNetMessageBase
	{
		public string name;
		/// <summary>
		/// A free string on the wire; RxParty_InviteKind lists values such as "normal" and
		/// "request".
		/// </summary>
		public string kind;
		public string partyKey;
		public string invitingPlayerRumKey;
		public string invitedPlayerRumKey;
		/// <summary>
		/// Stays NaN until it is assigned or read.
		/// </summary>
		public double timeStamp = double.NaN;
		public const int messageId = 21951;
		public const bool fixedSize = false;

		public RxParty_GotInvite()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// Example: strings of 6 and 8 bytes and a 3-byte date give 6 + 8 + 3 + 48 = 65.
			return GetSize_String(this.name) + GetSize_String(this.kind) + GetSize_RxDate(this.timeStamp, __referenceDate) + 48;
		}

		public override int GetId()
		{
			return 21951;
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
			Write_String(__data, this.kind);
			Write_RxGukey(__data, this.invitedPlayerRumKey);
			Write_RxGukey(__data, this.invitingPlayerRumKey);
			Write_RxGukey(__data, this.partyKey);
			// The date goes last and is written against __referenceDate; FromBinary decodes it
			// with the reference date it is given.
			Write_RxDate(__data, this.timeStamp, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.name = Read_String(__data);
			this.kind = Read_String(__data);
			this.invitedPlayerRumKey = Read_RxGukey(__data);
			this.invitingPlayerRumKey = Read_RxGukey(__data);
			this.partyKey = Read_RxGukey(__data);
			this.timeStamp = Read_RxDate(__data, __referenceDate);
		}
	}
}
