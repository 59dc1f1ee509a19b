/*
 * Holds a refinery's production snapshot and serializes it as a two-byte dust count, a one-byte
 * slot index, a date and a boolean. Unlike the request and response messages beside it, it
 * declares no messageId or GetId.
 */
using engine.network;
using System;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_RefineryState : RxNetMessageBase
	{
		public bool isRefinery;
		public uint dustProduced;

		public const bool fixedSize = false;

		/// <summary>
		/// -1 stays until FromBinary overwrites it, and it fits the signed int8 used on the wire.
		/// </summary>
		public int slotIndexCurrentlyProducing = -1;
		public double lastProductionStartTime = Double.NaN;

		public RxBuildings_RefineryState()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// 4 = 2 (dustProduced) + 1 (slot) + 1 (boolean); only the date's size varies, and
			// GetSize_RxDate works it out from the time and __referenceDate.
			return GetSize_RxDate(lastProductionStartTime, __referenceDate) + 4;
		}

		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_uint16(__data, dustProduced);
			Write_int8(__data, slotIndexCurrentlyProducing);
			// Both sides must pass the same __referenceDate, because the date helpers take it as
			// input.
			Write_RxDate(__data, lastProductionStartTime, __referenceDate);
			Write_boolean(__data, isRefinery);
		}

		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			dustProduced = Read_uint16(__data);
			slotIndexCurrentlyProducing = Read_int8(__data);
			lastProductionStartTime = Read_RxDate(__data, __referenceDate);
			isRefinery = Read_boolean(__data);
		}
	}
}
