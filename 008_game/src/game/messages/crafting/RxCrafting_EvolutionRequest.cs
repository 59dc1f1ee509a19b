/*
 * Client request message for an evolution operation, holding an operation code, item keys, item
 * slot indices and UI telemetry. The size is the two variable-length arrays plus the telemetry
 * block plus 1 byte for operation. ToBinary and FromBinary share one field order that differs from
 * the declaration order.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_EvolutionRequest : engine.network.RxNetMessageBase
	{
		public uint operation;

		/// <summary>
		/// Both vectors start empty and FromBinary fills them in place, ignoring any return value,
		/// so they must still exist when a message is read.
		/// </summary>
		public _root.Vector<uint> baseItemGukeys = new _root.Vector<uint>(0u, false);

		public _root.Vector<uint> baseItemSlotIndices = new _root.Vector<uint>(0u, false);

		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();

		public const int messageId = 27858;

		public const bool fixedSize = false;

		public RxCrafting_EvolutionRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return engine.network.RxNetMessageBase.GetSize_uintv_array(this.baseItemGukeys) + engine.network.RxNetMessageBase.GetSize_uint8_array(this.baseItemSlotIndices) + this.telemetryInfo.GetBinarySize(__referenceDate) + 1;
		}

		public override int GetId()
		{
			return RxCrafting_EvolutionRequest.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_EvolutionRequest.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			// Wire order is operation, slot indices, telemetry, then keys, and FromBinary reads in
			// this exact sequence.
			engine.network.RxNetMessageBase.Write_uint8(__data, this.operation);
			engine.network.RxNetMessageBase.Write_uint8_array(__data, this.baseItemSlotIndices);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.baseItemGukeys);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.operation = engine.network.RxNetMessageBase.Read_uint8(__data);
			engine.network.RxNetMessageBase.Read_uint8_array(__data, this.baseItemSlotIndices);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.baseItemGukeys);
		}
	}
}
