/*
 * Response message for an evolution material purchase: a base type code, 16-bit failure flags and
 * a purchase result code. The size is two variable-length uintv values plus 2 bytes for
 * failureFlags. Both serializers use the order baseType, failureFlags, purchaseResult.
 */
using PlayScript;

namespace game.messages.crafting
{
	public class RxCrafting_PurchaseEvoMaterialResponse : engine.network.RxNetMessageBase
	{
		public uint baseType;

		/// <summary>
		/// Sent as a uint16, so only the low 16 bits of this uint have room on the wire.
		/// </summary>
		public uint failureFlags;

		public uint purchaseResult;

		public const int messageId = 1111;

		public const bool fixedSize = false;

		public RxCrafting_PurchaseEvoMaterialResponse()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return engine.network.RxNetMessageBase.GetSize_uintv(this.baseType) + engine.network.RxNetMessageBase.GetSize_uintv(this.purchaseResult) + 2;
		}

		public override int GetId()
		{
			return RxCrafting_PurchaseEvoMaterialResponse.messageId;
		}

		public override bool IsFixedSize()
		{
			return RxCrafting_PurchaseEvoMaterialResponse.fixedSize;
		}

		public override bool IsCompressed()
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_uintv(__data, this.baseType);
			engine.network.RxNetMessageBase.Write_uint16(__data, this.failureFlags);
			engine.network.RxNetMessageBase.Write_uintv(__data, this.purchaseResult);
		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
		{
			this.baseType = engine.network.RxNetMessageBase.Read_uintv(__data);
			this.failureFlags = engine.network.RxNetMessageBase.Read_uint16(__data);
			this.purchaseResult = engine.network.RxNetMessageBase.Read_uintv(__data);
		}
	}
}
