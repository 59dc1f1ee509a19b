/*
 * Defines message 17054 with an empty body. Its size is 0, it reports fixed size and no
 * compression, and neither serializer touches the byte array.
 */
using flash.utils;
using engine.network;

namespace game.messages.debug
{
	public class RxDebug_TestExceptionMessage : RxNetMessageBase
	{
		public const int messageId = 17054;
		public const int binarySize = 0;
		public const bool fixedSize = true;

		public RxDebug_TestExceptionMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return 0;
		}

		public override int GetId()
		{
			return messageId;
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
		/// Writing nothing here keeps the stream consistent with GetBinarySize returning 0.
		/// </summary>
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}
}
