/*
 * Request message for an instant fusion, carrying an operation byte, base item keys with their
 * socket indices, and UI telemetry. Its body is 1 byte for operation, a uint8 index array, a uintv
 * key array and the telemetry block.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_InstantFusionRequest : engine.network.RxNetMessageBase
	{
		public uint operation;

		public _root.Vector<uint> baseItemGukeys = new _root.Vector<uint>(0u, false);

		public _root.Vector<uint> baseItemSocketIndices = new _root.Vector<uint>(0u, false);

		/// <summary>
		/// Created with the message so that FromBinary can read into it directly.
		/// </summary>
		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();

		public const int messageId = 141;

		public const bool fixedSize = false;

		public RxCrafting_InstantFusionRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return engine.network.RxNetMessageBase.GetSize_uintv_array(this.baseItemGukeys) + engine.network.RxNetMessageBase.GetSize_uint8_array(this.baseItemSocketIndices) + this.telemetryInfo.GetBinarySize(__referenceDate) + 1;
		}

		public override int GetId()
		{
			return RxCrafting_InstantFusionRequest.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_InstantFusionRequest.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			// Order is operation, socket indices, keys, then telemetry. FromBinary must stay in
			// step, since each field's bytes are consumed in sequence.
			engine.network.RxNetMessageBase.Write_uint8(__data, this.operation);
			engine.network.RxNetMessageBase.Write_uint8_array(__data, this.baseItemSocketIndices);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.baseItemGukeys);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.operation = engine.network.RxNetMessageBase.Read_uint8(__data);
			engine.network.RxNetMessageBase.Read_uint8_array(__data, this.baseItemSocketIndices);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.baseItemGukeys);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
		}
	}
}
