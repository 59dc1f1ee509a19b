/*
 * Requests scroll production for a slot. Unlike the general production request, it writes the
 * one-byte slot before the instanceId string.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_RequestScrollProductionMessage : RxNetMessageBase
	{
		public const int messageId = 64793;

		public string instanceId;
		public int slotToProduce;

		public const bool fixedSize = false;

		public RxBuildings_RequestScrollProductionMessage()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// The 1 is the int8 slot, and the rest is the instanceId string's encoded size.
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
			Write_int8(__data, slotToProduce);
			Write_String(__data, instanceId);
		}

		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			// Reading the slot first matches ToBinary here; using the general production message's
			// string-first order would misread both fields.
			slotToProduce = Read_int8(__data);
			instanceId = Read_String(__data);
		}
	}
}
