/*
 * Full per-building state: level, upgrade progress, last collection time, a pending speed-up flag,
 * and nested scroll-library, production and refinery records. ToBinary writes in its own order:
 * collection time, production, speed-up flag, refinery, scroll library, level, upgrade start,
 * completed flag. FromBinary reads in exactly that order, and every date and nested record
 * receives the same __referenceDate.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_BuildingRecord : RxNetMessageBase
	{
		public const bool fixedSize = false;

		public uint level;
		public bool upgradeCompletedFlag;
		/// <summary>
		/// Both dates default to NaN until they are set or read.
		/// </summary>
		public double upgradeStartTime = double.NaN;
		public double lastCollectionTime = double.NaN;
		public bool hasPendingSpeedUpPurchase;
		/// <summary>
		/// The nested records are created up front because all three serialization methods call
		/// into them directly.
		/// </summary>
		public RxBuildings_ScrollLibraryState scrollLibraryState = new RxBuildings_ScrollLibraryState();
		public RxBuildings_ProductionState productionState = new RxBuildings_ProductionState();
		public RxBuildings_RefineryState refineryState = new RxBuildings_RefineryState();

		public RxBuildings_BuildingRecord()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The constant 4 covers the fixed-width fields: 2 bytes for the 16-bit level and 1 for
			// each of the two boolean flags.
			return RxNetMessageBase.GetSize_RxDate(upgradeStartTime, __referenceDate) + RxNetMessageBase.GetSize_RxDate(lastCollectionTime, __referenceDate) + scrollLibraryState.GetBinarySize(__referenceDate) + productionState.GetBinarySize(__referenceDate) + refineryState.GetBinarySize(__referenceDate) + 4;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_RxDate(__data, lastCollectionTime, __referenceDate);
			productionState.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_boolean(__data, hasPendingSpeedUpPurchase);
			refineryState.ToBinary(__data, __referenceDate);
			scrollLibraryState.ToBinary(__data, __referenceDate);
			// level goes out as 16 bits, so only 0 to 65535 fit on the wire even though the field
			// is a uint.
			RxNetMessageBase.Write_uint16(__data, level);
			RxNetMessageBase.Write_RxDate(__data, upgradeStartTime, __referenceDate);
			RxNetMessageBase.Write_boolean(__data, upgradeCompletedFlag);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			lastCollectionTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			productionState.FromBinary(__data, __referenceDate);
			hasPendingSpeedUpPurchase = RxNetMessageBase.Read_boolean(__data);
			refineryState.FromBinary(__data, __referenceDate);
			scrollLibraryState.FromBinary(__data, __referenceDate);
			level = RxNetMessageBase.Read_uint16(__data);
			upgradeStartTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			upgradeCompletedFlag = RxNetMessageBase.Read_boolean(__data);
		}
	}
}
