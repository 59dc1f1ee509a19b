/*
 * Reports the outcome of a contribution purchase as message 38281. It holds a variable-length
 * result code, a 4-byte purchaseCount, an offerId string and a lastPurchaseAt date encoded against
 * the reference date.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_ContributionResponse : RxNetMessageBase
	{
		public const int messageId = 38281;
		public const bool fixedSize = false;

		public uint result;
		public string offerId;
		public int purchaseCount;
		public double lastPurchaseAt = double.NaN;

		public RxGuild_ContributionResponse() { }

		public override int GetBinarySize(double __referenceDate)
		{
			// The trailing 4 is purchaseCount, the one fixed-width int32; the sizes of the other
			// three parts vary with their values.
			return 0
				+ RxNetMessageBase.GetSize_uintv(result)
				+ RxNetMessageBase.GetSize_String(offerId)
				+ RxNetMessageBase.GetSize_RxDate(lastPurchaseAt, __referenceDate)
				+ 4
				;
		}

		public override int GetId()
		{
			return (int)messageId;
		}

		public override bool IsFixedSize()
		{
			return (bool)fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The wire order is result, purchaseCount, offerId, lastPurchaseAt, and FromBinary
			// repeats it exactly. The size sum lists the fields in another order, which does not
			// matter because it only adds them.
			RxNetMessageBase.Write_uintv(__data, result);
			RxNetMessageBase.Write_int32(__data, purchaseCount);
			RxNetMessageBase.Write_String(__data, offerId);
			RxNetMessageBase.Write_RxDate(__data, lastPurchaseAt, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			result = RxNetMessageBase.Read_uintv(__data);
			purchaseCount = RxNetMessageBase.Read_int32(__data);
			offerId = RxNetMessageBase.Read_String(__data);
			lastPurchaseAt = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
		}
	}
}
