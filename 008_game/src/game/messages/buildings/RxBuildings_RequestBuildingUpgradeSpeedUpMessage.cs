/*
 * Requests a speed-up for one building's upgrade, naming the building only by instanceId; that
 * string is the whole body.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_RequestBuildingUpgradeSpeedUpMessage : RxNetMessageBase
	{
		/// <summary>
		/// GetId returns this value, and the receiving side uses it to pick this message type.
		/// </summary>
		public const int messageId = 5970;

		public string instanceId;

		public const bool fixedSize = false;

		public RxBuildings_RequestBuildingUpgradeSpeedUpMessage()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// There are no fixed-width fields, so the size is exactly the string's encoded size.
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
