/*
 * Asks for an upgrade speed-up tied to an offer, sending the building instanceId and then the
 * offerId as two strings.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_RequestBuildingUpgradeSpeedUpWithOfferMessage : RxNetMessageBase
	{
		public const int messageId = 40918;

		public string instanceId;
		public string offerId;

		public const bool fixedSize = false;

		public RxBuildings_RequestBuildingUpgradeSpeedUpWithOfferMessage()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// Both strings have variable length, so the size is the sum of their encoded sizes
			// with no fixed part.
			return GetSize_String(instanceId) + GetSize_String(offerId);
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
			// FromBinary reads the strings in this same order; swapping them on one side only
			// would exchange the two ids.
			Write_String(__data, offerId);
		}

		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			instanceId = Read_String(__data);
			offerId = Read_String(__data);
		}
	}
}
