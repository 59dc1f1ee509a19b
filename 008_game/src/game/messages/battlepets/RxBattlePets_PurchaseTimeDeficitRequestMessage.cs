/*
 * Client request 26572 to buy off a pet group's time deficit. It holds the group name and a UI
 * telemetry record.
 */
using flash.utils;
using game.messages.telemetry;
using engine.network;

namespace game.messages.battlepets
{
	public class RxBattlePets_PurchaseTimeDeficitRequestMessage : RxNetMessageBase
	{
		public const int messageId = 26572;
		public const bool fixedSize = false;

		public string petGroup;
		public RxTelemetry_UIInfo telemetryInfo = new RxTelemetry_UIInfo();

		public RxBattlePets_PurchaseTimeDeficitRequestMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return RxNetMessageBase.GetSize_String(petGroup) + telemetryInfo.GetBinarySize(__referenceDate);
		}

		public override int GetId()
		{
			return messageId;
		}

		public override bool IsFixedSize()
		{
			return fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		/// <summary>
		/// Telemetry is written before petGroup, the reverse of the field order. FromBinary reads
		/// telemetry first as well. GetBinarySize is a plain sum, so its order does not matter.
		/// </summary>
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			telemetryInfo.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_String(__data, petGroup);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			telemetryInfo.FromBinary(__data, __referenceDate);
			petGroup = RxNetMessageBase.Read_String(__data);
		}
	}
}
