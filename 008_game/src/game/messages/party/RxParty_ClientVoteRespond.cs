/*
 * Vote response, id 8999: a voteId string followed by a single accept byte, read back in the same
 * order.
 */
using engine.network;
using flash.utils;

namespace game.messages.party
{
	public class RxParty_ClientVoteRespond : RxNetMessageBase
	{
		public string voteId;
		/// <summary>
		/// Sent as one byte, so values must stay within 0–255.
		/// </summary>
		public uint accept;
		public const int messageId = 8999;
		public const bool fixedSize = false;

		public RxParty_ClientVoteRespond()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The +1 is the accept byte; a voteId that encodes to 6 bytes gives 7.
			return GetSize_String(this.voteId) + 1;
		}

		public override int GetId()
		{
			return 8999;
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
			Write_String(__data, this.voteId);
			Write_uint8(__data, this.accept);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.voteId = Read_String(__data);
			this.accept = Read_uint8(__data);
		}
	}
}
