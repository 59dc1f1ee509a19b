/*
 * Request message to buy an evolution ingredient for a base item, carrying a base type code, the
 * base item's name, the ingredient name and UI telemetry. Every field is variable-length, so
 * GetBinarySize adds no constant.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_PurchaseEvoMaterialRequest : engine.network.RxNetMessageBase
	{
		public uint baseType;

		public string baseItemName;

		public string ingredientToBuy;

		public game.messages.telemetry.RxTelemetry_UIInfo telemetryInfo = new game.messages.telemetry.RxTelemetry_UIInfo();

		public const int messageId = 7516;

		public const bool fixedSize = false;

		public RxCrafting_PurchaseEvoMaterialRequest()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return engine.network.RxNetMessageBase.GetSize_uintv(this.baseType) + engine.network.RxNetMessageBase.GetSize_String(this.baseItemName) + engine.network.RxNetMessageBase.GetSize_String(this.ingredientToBuy) + this.telemetryInfo.GetBinarySize(__referenceDate);
		}

		public override int GetId()
		{
			return RxCrafting_PurchaseEvoMaterialRequest.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_PurchaseEvoMaterialRequest.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			// Order is telemetry, ingredient name, base type, then base item name. The two strings
			// share one encoding, so swapping them here alone would swap their meaning on the
			// reading side without any error.
			this.telemetryInfo.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_String(__data, this.ingredientToBuy);
			engine.network.RxNetMessageBase.Write_uintv(__data, this.baseType);
			engine.network.RxNetMessageBase.Write_String(__data, this.baseItemName);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.telemetryInfo.FromBinary(__data, __referenceDate);
			this.ingredientToBuy = engine.network.RxNetMessageBase.Read_String(__data);
			this.baseType = engine.network.RxNetMessageBase.Read_uintv(__data);
			this.baseItemName = engine.network.RxNetMessageBase.Read_String(__data);
		}
	}
}
