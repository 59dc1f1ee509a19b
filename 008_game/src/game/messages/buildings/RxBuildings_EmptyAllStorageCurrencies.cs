/*
 * Message 58207 with an empty body. It reports a fixed size of 0, and ToBinary and FromBinary
 * touch no bytes, so only its id distinguishes it.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_EmptyAllStorageCurrencies : RxNetMessageBase
	{
		public const int messageId = 58207;
		public const bool fixedSize = true;
		public const int binarySize = 0;

		public RxBuildings_EmptyAllStorageCurrencies()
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
			// A literal true that matches the fixedSize constant.
			return true;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
		}
	}
}
