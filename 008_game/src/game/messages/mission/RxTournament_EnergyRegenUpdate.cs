/*
 * Tournament energy-regeneration update, id 23806: a four-byte regenInterval followed by the
 * lastRegenTime date. The date's encoded length depends on the reference date, which makes the
 * message variable-sized.
 */
using engine.network;
using flash.utils;

namespace game.messages.mission
{
	public class RxTournament_EnergyRegenUpdate : RxNetMessageBase
	{
		public int regenInterval;
		public const int messageId = 23806;
		public const bool fixedSize = false;
		public double lastRegenTime = double.NaN;

		public RxTournament_EnergyRegenUpdate()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// Example: if GetSize_RxDate returns 5 bytes, the total is 5 + 4 = 9, where the 4 is
			// the int32 interval.
			return GetSize_RxDate(this.lastRegenTime, __referenceDate) + 4;
		}

		public override int GetId()
		{
			return 23806;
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
			// Interval goes first and the date second; FromBinary reads in the same order.
			Write_int32(__data, this.regenInterval);
			Write_RxDate(__data, this.lastRegenTime, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.regenInterval = Read_int32(__data);
			this.lastRegenTime = Read_RxDate(__data, __referenceDate);
		}
	}
}
