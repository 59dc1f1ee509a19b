/*
 * Carries a building instanceId and a set of failure flags, written as a string followed by a
 * two-byte value and read back in that same order.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_PurchaseUpgradeMaterialsResponse : RxNetMessageBase
	{
		public const int messageId = 59416;

		public string instanceId;
		public uint failureFlags;

		public const bool fixedSize = false;

		public RxBuildings_PurchaseUpgradeMaterialsResponse()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// The constant 2 accounts for failureFlags, which is sized as two bytes on the wire
			// even though the field is a uint.
			return GetSize_String(instanceId) + 2;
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
			Write_uint16(__data, failureFlags);
		}

		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			instanceId = Read_String(__data);
			failureFlags = Read_uint16(__data);
		}
	}
}
