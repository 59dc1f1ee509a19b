/*
 * Describes one contribution offer and its purchase counters as an element type, which
 * RxGuild_ContributionListMessage serializes inside its object array. It overrides no message id.
 * The wire order is count, offerId, lastResetAt, lastPurchaseAt, numPerDay, type, cooldownDelay,
 * and the two dates are encoded against the reference date.
 */
using PlayScript;
using System.Runtime.CompilerServices;
using engine.network;
using flash.utils;
namespace game.messages.guild{
	public class RxGuild_ContributionData : RxNetMessageBase
	{
		public const bool fixedSize = false;

		public string offerId;
		public string type = "offer";
		public int numPerDay;
		/// <summary>
		/// The dates start as NaN rather than 0 until FromBinary or a caller sets them.
		/// </summary>
		public double lastPurchaseAt = double.NaN;
		public double lastResetAt = double.NaN;
		public int count;
		public int cooldownDelay = -1;

		public RxGuild_ContributionData() { }

		public override int GetBinarySize(double __referenceDate)
		{
			// The trailing 4 + 4 + 4 covers count, numPerDay and cooldownDelay, each written as a
			// 4-byte int32.
			return 0
				+ RxNetMessageBase.GetSize_String(offerId)
				+ RxNetMessageBase.GetSize_String(type)
				+ RxNetMessageBase.GetSize_RxDate(lastPurchaseAt, __referenceDate)
				+ RxNetMessageBase.GetSize_RxDate(lastResetAt, __referenceDate)
				+ 4
				+ 4
				+ 4
				;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_int32(__data, count);
			RxNetMessageBase.Write_String(__data, offerId);
			RxNetMessageBase.Write_RxDate(__data, lastResetAt, __referenceDate);
			RxNetMessageBase.Write_RxDate(__data, lastPurchaseAt, __referenceDate);
			RxNetMessageBase.Write_int32(__data, numPerDay);
			RxNetMessageBase.Write_String(__data, type);
			RxNetMessageBase.Write_int32(__data, cooldownDelay);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			count = RxNetMessageBase.Read_int32(__data);
			offerId = RxNetMessageBase.Read_String(__data);
			lastResetAt = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			lastPurchaseAt = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			numPerDay = RxNetMessageBase.Read_int32(__data);
			type = RxNetMessageBase.Read_String(__data);
			cooldownDelay = RxNetMessageBase.Read_int32(__data);
		}
	}
}
