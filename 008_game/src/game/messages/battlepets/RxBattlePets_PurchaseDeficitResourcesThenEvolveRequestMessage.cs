/*
 * Client request 63491 to buy missing resources for a pet group and then evolve it. It names an
 * offer and attaches a UI telemetry record. The wire order is petGroup, offerId, then telemetry,
 * which is not the declaration order. FromBinary reads in exactly that order, so ToBinary and
 * FromBinary must be changed together.
 */
using flash.utils;
using game.messages.telemetry;
using engine.network;

namespace game.messages.battlepets
{
	public class RxBattlePets_PurchaseDeficitResourcesThenEvolveRequestMessage : RxNetMessageBase
	{
		public const int messageId = 63491;
		public const bool fixedSize = false;

		public string petGroup;
		/// <summary>
		/// Allocated up front because ToBinary, FromBinary and GetBinarySize all call into it
		/// directly.
		/// </summary>
		public RxTelemetry_UIInfo telemetryInfo = new RxTelemetry_UIInfo();
		public string offerId;

		public RxBattlePets_PurchaseDeficitResourcesThenEvolveRequestMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return RxNetMessageBase.GetSize_String(petGroup) + RxNetMessageBase.GetSize_String(offerId) + telemetryInfo.GetBinarySize(__referenceDate);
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

		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			RxNetMessageBase.Write_String(__data, petGroup);
			RxNetMessageBase.Write_String(__data, offerId);
			telemetryInfo.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			petGroup = RxNetMessageBase.Read_String(__data);
			offerId = RxNetMessageBase.Read_String(__data);
			telemetryInfo.FromBinary(__data, __referenceDate);
		}
	}
}
