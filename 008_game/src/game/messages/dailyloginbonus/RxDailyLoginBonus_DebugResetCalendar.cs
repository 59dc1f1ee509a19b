/*
 * Message with an empty body: binarySize is 0, and ToBinary and FromBinary write and read nothing,
 * so only its message id distinguishes it.
 */
using PlayScript;

namespace game.messages.dailyloginbonus
{
	public class RxDailyLoginBonus_DebugResetCalendar : engine.network.RxNetMessageBase
	{
		public const int messageId = 56168;

		public const int binarySize = 0;

		public const bool fixedSize = true;

		public RxDailyLoginBonus_DebugResetCalendar()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return RxDailyLoginBonus_DebugResetCalendar.binarySize;
		}

		public override int GetId()
		{
			return RxDailyLoginBonus_DebugResetCalendar.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxDailyLoginBonus_DebugResetCalendar.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		/// <summary>
		/// Empty because the message has no fields; adding one would also require updating
		/// binarySize and fixedSize.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
		}
	}
}
