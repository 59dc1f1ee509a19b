/*
 * Requests a scroll production speed-up for one building, identified by a single instanceId string
 * that forms the whole body.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_RequestScrollProductionSpeedUpMessage : RxNetMessageBase
	{
		public const int messageId = 61924;

		public string instanceId;

		public const bool fixedSize = false;

		public RxBuildings_RequestScrollProductionSpeedUpMessage()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// This must match ToBinary's output, which is just that string.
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
