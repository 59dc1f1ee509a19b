/*
 * Holds every building plus a cap on concurrent upgrades. The vector is serialized through the
 * base-class object-array helpers with RxBuildings_Building as the element type, and the cap
 * follows as one unsigned byte.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_BuildingState : RxNetMessageBase
	{
		public const bool fixedSize = false;

		public _root.Vector<RxBuildings_Building> buildings = new _root.Vector<RxBuildings_Building>(0u, false);
		public uint maximumConcurrentUpgrades;

		public RxBuildings_BuildingState()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The + 1 is the byte for maximumConcurrentUpgrades, so its wire range is 0 to 255.
			return RxNetMessageBase.GetSize_object_array(buildings, typeof(RxBuildings_Building), __referenceDate) + 1;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_object_array(__data, buildings, typeof(RxBuildings_Building), __referenceDate);
			RxNetMessageBase.Write_uint8(__data, maximumConcurrentUpgrades);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Reads into the existing vector instead of assigning a new one, so buildings must not
			// be null.
			RxNetMessageBase.Read_object_array(__data, buildings, typeof(RxBuildings_Building), __referenceDate);
			maximumConcurrentUpgrades = RxNetMessageBase.Read_uint8(__data);
		}
	}
}
