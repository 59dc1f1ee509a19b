/*
 * Production timing for a building: start and finish dates plus the index of the slot currently
 * producing. The serialization order is finish date, slot index, then start date, and FromBinary
 * mirrors it with the same __referenceDate.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_ProductionState : RxNetMessageBase
	{
		public const bool fixedSize = false;

		public double lastProductionStartTime = double.NaN;
		public double lastProductionFinishTime = double.NaN;
		/// <summary>
		/// Defaults to -1. It is written as a signed 8-bit value, so only -128 to 127 fit.
		/// </summary>
		public int slotIndexCurrentlyProducing = -1;

		public RxBuildings_ProductionState()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The + 1 is the one-byte slot index. The two date sizes come from GetSize_RxDate with
			// the reference date.
			return RxNetMessageBase.GetSize_RxDate(lastProductionStartTime, __referenceDate) + RxNetMessageBase.GetSize_RxDate(lastProductionFinishTime, __referenceDate) + 1;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_RxDate(__data, lastProductionFinishTime, __referenceDate);
			RxNetMessageBase.Write_int8(__data, slotIndexCurrentlyProducing);
			RxNetMessageBase.Write_RxDate(__data, lastProductionStartTime, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			lastProductionFinishTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			slotIndexCurrentlyProducing = RxNetMessageBase.Read_int8(__data);
			lastProductionStartTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
		}
	}
}
