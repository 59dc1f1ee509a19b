/*
 * Captures a scroll library's production snapshot as a boolean, a one-byte slot index and a date.
 * Like RxBuildings_RefineryState, it has no message id of its own.
 */
using engine.network;
using System;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_ScrollLibraryState : RxNetMessageBase
	{
		public bool isScrollLibrary;

		public const bool fixedSize = false;

		/// <summary>
		/// -1 and NaN remain the values until FromBinary overwrites them.
		/// </summary>
		public int slotIndexCurrentlyProducing = -1;
		public double lastProductionStartTime = Double.NaN;

		public RxBuildings_ScrollLibraryState()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// 2 = 1 for the boolean + 1 for the int8 slot; GetSize_RxDate computes the date's
			// share from the time and __referenceDate.
			return GetSize_RxDate(lastProductionStartTime, __referenceDate) + 2;
		}

		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_boolean(__data, isScrollLibrary);
			Write_int8(__data, slotIndexCurrentlyProducing);
			// The date comes last, and FromBinary must receive the same __referenceDate used here.
			Write_RxDate(__data, lastProductionStartTime, __referenceDate);
		}

		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			isScrollLibrary = Read_boolean(__data);
			slotIndexCurrentlyProducing = Read_int8(__data);
			lastProductionStartTime = Read_RxDate(__data, __referenceDate);
		}
	}
}
