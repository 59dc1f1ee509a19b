/*
 * Message with no body, recognized only by its message id: binarySize is 0 and both serializers do
 * nothing.
 */
using PlayScript;

namespace game.messages.dailyloginbonus
{
	public class RxDailyLoginBonus_RequestMessage : engine.network.RxNetMessageBase
	{
		public const int messageId = 4232;

		public const int binarySize = 0;

		public const bool fixedSize = true;

		public RxDailyLoginBonus_RequestMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return RxDailyLoginBonus_RequestMessage.binarySize;
		}

		public override int GetId()
		{
			return RxDailyLoginBonus_RequestMessage.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxDailyLoginBonus_RequestMessage.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		/// <summary>
		/// Writes nothing, matching binarySize 0; any field added later would need writing here,
		/// reading in FromBinary and a new size.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
		}
	}
}
