/*
 * Serializes a single instanceId string under id 25711 and is paired by name with the cooldown
 * bypass request.
 */
using engine.network;
using flash.utils;

namespace game.messages.buildings
{
	public class RxBuildings_RequestProductionCooldownBypassResponse : RxNetMessageBase
	{
		public const int messageId = 25711;

		public string instanceId;

		/// <summary>
		/// This constant mirrors IsFixedSize; keep the two in step, because the length varies with
		/// instanceId.
		/// </summary>
		public const bool fixedSize = false;

		public RxBuildings_RequestProductionCooldownBypassResponse()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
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
