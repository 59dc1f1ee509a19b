/*
 * Request message for a retrofit operation with an operation byte, base item keys and UI
 * telemetry, sent in that order. Its size is the key array plus the telemetry block plus 1 byte
 * for operation.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_RetrofitRequest : engine.network.RxNetMessageBase
	{
		public uint operation;

		/// <summary>
		/// Starts as an empty vector that FromBinary fills in place, so it must exist before a
		/// read.
		/// </summary>
		public _root.Vector<uint> baseItemGukeys = new _root.Vector<uint>(0u, false);

		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();

		public const int messageId = 35460;

		public const bool fixedSize = false;

		public RxCrafting_RetrofitRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return engine.network.RxNetMessageBase.GetSize_uintv_array(this.baseItemGukeys) + this.telemetryInfo.GetBinarySize(__referenceDate) + 1;
		}

		public override int GetId()
		{
			return RxCrafting_RetrofitRequest.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_RetrofitRequest.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_uint8(__data, this.operation);
			engine.network.RxNetMessageBase.Write_uintv_array(__data, this.baseItemGukeys);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.operation = engine.network.RxNetMessageBase.Read_uint8(__data);
			engine.network.RxNetMessageBase.Read_uintv_array(__data, this.baseItemGukeys);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
		}
	}
}
