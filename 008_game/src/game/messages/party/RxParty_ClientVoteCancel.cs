/*
 * Vote cancellation, id 38392, whose body is a single string, voteId. Size and layout come
 * entirely from the string helpers, so the message is variable-sized.
 */
using engine.network;
using flash.utils;

namespace game.messages.party
{
	public class RxParty_ClientVoteCancel : RxNetMessageBase
	{
		public string voteId;
		public const int messageId = 38392;
		public const bool fixedSize = false;

		public RxParty_ClientVoteCancel()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return GetSize_String(this.voteId);
		}

		public override int GetId()
		{
			return 38392;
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
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Mirrors ToBinary: the one string written there is the one string read here.
			this.voteId = Read_String(__data);
		}
	}
}
