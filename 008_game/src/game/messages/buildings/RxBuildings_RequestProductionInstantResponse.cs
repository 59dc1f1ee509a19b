/*
 * Serializes one instanceId string under id 16952, with the same single-string layout as the
 * instant production request.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_RequestProductionInstantResponse : RxNetMessageBase
	{
		public const int messageId = 16952;

		public string instanceId;

		public const bool fixedSize = false;

		public RxBuildings_RequestProductionInstantResponse()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			// The size tracks instanceId alone; adding a field means updating this sum along with
			// both serialization methods.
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
