/*
 * A single building entry made of a string instance id and its full record. It has no message id
 * of its own. It is serialized as an element of the building-state vector and inside the
 * building-updated message.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_Building : RxNetMessageBase
	{
		public const bool fixedSize = false;

		public string instanceId;
		public RxBuildings_BuildingRecord buildingRecord = new RxBuildings_BuildingRecord();

		public RxBuildings_Building()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return buildingRecord.GetBinarySize(__referenceDate) + RxNetMessageBase.GetSize_String(instanceId);
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The id is written before the record, and FromBinary reads them in that order.
			// GetBinarySize lists them the other way round, which is harmless for a sum.
			RxNetMessageBase.Write_String(__data, instanceId);
			buildingRecord.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			instanceId = RxNetMessageBase.Read_String(__data);
			buildingRecord.FromBinary(__data, __referenceDate);
		}
	}
}
