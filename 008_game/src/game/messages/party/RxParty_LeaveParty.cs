/*
 * Empty fixed-size message with id 34629: GetBinarySize is 0 and both serialization methods do
 * nothing, so the message carries nothing beyond its id.
 */
using engine.network;
using flash.utils;

namespace game.messages.party
{
	public class RxParty_LeaveParty : RxNetMessageBase
	{
		public const int messageId = 34629;
		public const int binarySize = 0;
		public const bool fixedSize = true;

		public RxParty_LeaveParty()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return 0;
		}

		public override int GetId()
		{
			return 34629;
		}

		public override bool IsFixedSize()
		{
			return true;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		/// <summary>
		/// No body; binarySize 0 must change along with any field added here.
		/// </summary>
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}
}
