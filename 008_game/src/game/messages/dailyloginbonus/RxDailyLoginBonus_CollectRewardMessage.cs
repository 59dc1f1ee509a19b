/*
 * Fixed-size message with two int32 fields, a calendar id and a collected count, for a body of 4 +
 * 4 = 8 bytes.
 */
using PlayScript;

namespace game.messages.dailyloginbonus
{
	public class RxDailyLoginBonus_CollectRewardMessage : engine.network.RxNetMessageBase
	{
		public int calenderId;

		public int numCollected;

		public const int messageId = 43308;

		public const int binarySize = 8;

		public const bool fixedSize = true;

		public RxDailyLoginBonus_CollectRewardMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return RxDailyLoginBonus_CollectRewardMessage.binarySize;
		}

		public override int GetId()
		{
			return RxDailyLoginBonus_CollectRewardMessage.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxDailyLoginBonus_CollectRewardMessage.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			// numCollected goes out before calenderId, though it is declared after it. Both are
			// int32, so reordering only one side would exchange the two values without any error.
			engine.network.RxNetMessageBase.Write_int32(__data, this.numCollected);
			engine.network.RxNetMessageBase.Write_int32(__data, this.calenderId);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.numCollected = engine.network.RxNetMessageBase.Read_int32(__data);
			this.calenderId = engine.network.RxNetMessageBase.Read_int32(__data);
		}
	}
}
