/*
 * Message 52861 returning a building instance id together with a set of failure flags. The flags
 * are written first and the id second, and FromBinary reads in the same order.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_PurchaseResourceProductionMaterialsResponse : RxNetMessageBase
	{
		public const int messageId = 52861;
		public const bool fixedSize = false;

		public uint failureFlags;
		public string instanceId;

		public RxBuildings_PurchaseResourceProductionMaterialsResponse()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The + 2 is the 16-bit failureFlags field, so only values 0 to 65535 fit on the wire
			// even though the field is a uint.
			return RxNetMessageBase.GetSize_String(instanceId) + 2;
		}

		public override int GetId()
		{
			return messageId;
		}

		public override bool IsFixedSize()
		{
			return fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_uint16(__data, failureFlags);
			RxNetMessageBase.Write_String(__data, instanceId);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			failureFlags = RxNetMessageBase.Read_uint16(__data);
			instanceId = RxNetMessageBase.Read_String(__data);
		}
	}
}
