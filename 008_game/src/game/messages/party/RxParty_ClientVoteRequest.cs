/*
 * Party vote request, id 278: a parameter string, a four-byte time limit, a two-byte portal id and
 * a one-byte vote type, in that wire order. Only the string varies in length, so the size is the
 * string's size plus 7.
 */
using engine.network;
using flash.utils;

namespace game.messages.party
{
	public class RxParty_ClientVoteRequest : RxNetMessageBase
	{
		public uint voteType;
		public string voteParams;
		public uint portalId;
		public int timeLimitMillisecs;
		public const int messageId = 278;
		public const bool fixedSize = false;

		public RxParty_ClientVoteRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// 7 = 4 (timeLimitMillisecs) + 2 (portalId) + 1 (voteType). Example: a string that
			// encodes to 5 bytes gives 12.
			return GetSize_String(this.voteParams) + 7;
		}

		public override int GetId()
		{
			return 278;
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
			Write_String(__data, this.voteParams);
			Write_int32(__data, this.timeLimitMillisecs);
			// portalId must fit in 16 bits and voteType in 8, because that is all the space they
			// get on the wire.
			Write_uint16(__data, this.portalId);
			Write_uint8(__data, this.voteType);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.voteParams = Read_String(__data);
			this.timeLimitMillisecs = Read_int32(__data);
			this.portalId = Read_uint16(__data);
			this.voteType = Read_uint8(__data);
		}
	}
}
