/*
 * Serializes one instanceId string under id 6679, paired by name with the start-upgrade request.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_StartBuildingUpgradeResponse : RxNetMessageBase
	{
		public const int messageId = 6679;

		public string instanceId;

		public const bool fixedSize = false;

		public RxBuildings_StartBuildingUpgradeResponse()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// There are no fixed-width fields, so the size is only the string's encoded length.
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
