/*
 * Message 25578 whose entire payload is a single building instance id string. All three
 * serialization methods use the base-class string helpers, so the message size tracks
 * GetSize_String of that id.
 */
using flash.utils;
using engine.network;

namespace game.messages.buildings
{
	public class RxBuildings_PurchaseResourceProductionMaterialsRequest : RxNetMessageBase
	{
		public const int messageId = 25578;
		public const bool fixedSize = false;

		public string instanceId;

		public RxBuildings_PurchaseResourceProductionMaterialsRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The id is the only field, so this is the full message size.
			return RxNetMessageBase.GetSize_String(instanceId);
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
			RxNetMessageBase.Write_String(__data, instanceId);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			instanceId = RxNetMessageBase.Read_String(__data);
		}
	}
}
