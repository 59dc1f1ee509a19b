/*
 * Asks to bypass a building's production cooldown. The body is the single instanceId string,
 * written and read with the matching string helpers.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_RequestProductionCooldownBypassMessage : RxNetMessageBase
	{
		public const int messageId = 18999;

		public string instanceId;

		public const bool fixedSize = false;

		public RxBuildings_RequestProductionCooldownBypassMessage()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// No fixed-width fields exist, so the size is entirely the string's encoded length.
			return GetSize_String(instanceId);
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
		}

		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			instanceId = Read_String(__data);
		}
	}
}
