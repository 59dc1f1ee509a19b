/*
 * Sends one date, enterTime, as message 12420. The encoded length of that date depends on the
 * value and the reference date, so the message is variable-sized. GetBinarySize, ToBinary and
 * FromBinary all need the same __referenceDate.
 */
using engine.network;
using flash.utils;

namespace game.messages.mission
{
	public class RxPvP_ReadyTimeSync : RxNetMessageBase
	{
		public const int messageId = 12420;
		public const bool fixedSize = false;
		/// <summary>
		/// Stays NaN until it is assigned or filled by FromBinary.
		/// </summary>
		public double enterTime = double.NaN;

		public RxPvP_ReadyTimeSync()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return GetSize_RxDate(this.enterTime, __referenceDate);
		}

		public override int GetId()
		{
			return 12420;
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
			Write_RxDate(__data, this.enterTime, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Decoded against the reference date passed in, matching the one used when writing.
			this.enterTime = Read_RxDate(__data, __referenceDate);
		}
	}
}
