/*
 * Fixed-size failure message whose body is a single int32 failure code, hence binarySize 4.
 */
using PlayScript;

namespace game.messages.dailyloginbonus
{
	public class RxDailyLoginBonus_CollectFailure : engine.network.RxNetMessageBase
	{
		public int failureCode;

		public const int messageId = 30138;

		public const int binarySize = 4;

		public const bool fixedSize = true;

		public RxDailyLoginBonus_CollectFailure()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return RxDailyLoginBonus_CollectFailure.binarySize;
		}

		public override int GetId()
		{
			return RxDailyLoginBonus_CollectFailure.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxDailyLoginBonus_CollectFailure.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			// GetBinarySize returns binarySize without measuring anything, so a change to this
			// field's type or any added field must also update binarySize.
			engine.network.RxNetMessageBase.Write_int32(__data, this.failureCode);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.failureCode = engine.network.RxNetMessageBase.Read_int32(__data);
		}
	}
}
