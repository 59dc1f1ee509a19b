/*
 * Requests production of one slot in a building, writing the instanceId string followed by the
 * slot as a signed one-byte value.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_RequestProductionMessage : RxNetMessageBase
	{
		public const int messageId = 62489;

		public string instanceId;
		public int slotToProduce;

		public const bool fixedSize = false;

		public RxBuildings_RequestProductionMessage()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// The extra 1 is the int8 slot, so slotToProduce only survives the round trip within
			// -128..127.
			return GetSize_String(instanceId) + 1;
		}

		override public int GetId()
		{
			return messageId;
		}

		override public bool IsFixedSize()
		{
			return false;
		}

		override public bool IsCompressed()
		{
			return false;
		}

		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_String(__data, instanceId);
			Write_int8(__data, slotToProduce);
		}

		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			instanceId = Read_String(__data);
			// Read after the string, mirroring ToBinary's order.
			slotToProduce = Read_int8(__data);
		}
	}
}
