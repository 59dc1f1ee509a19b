/*
 * Requests refinery production for a slot and names the building, the claw item used and its
 * amount. The wire order is slot, clawUsed, instanceId, amount, which is not the order the fields
 * are declared in.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_RequestRefineryProductionMessage : RxNetMessageBase
	{
		public const int messageId = 38921;

		public string instanceId;
		public int slotToProduce;
		public string clawUsed;
		public uint clawAmtUsed;

		public const bool fixedSize = false;

		public RxBuildings_RequestRefineryProductionMessage()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// 3 = 1 byte for slotToProduce + 2 for clawAmtUsed; the two strings add their own
			// encoded lengths.
			return GetSize_String(instanceId) + GetSize_String(clawUsed) + 3;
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
			Write_String(__data, clawUsed);
			Write_String(__data, instanceId);
			Write_uint16(__data, clawAmtUsed);
		}

		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			// These reads must follow exactly the order ToBinary writes in, because nothing on the
			// wire marks which field comes next.
			slotToProduce = Read_int8(__data);
			clawUsed = Read_String(__data);
			instanceId = Read_String(__data);
			clawAmtUsed = Read_uint16(__data);
		}
	}
}
