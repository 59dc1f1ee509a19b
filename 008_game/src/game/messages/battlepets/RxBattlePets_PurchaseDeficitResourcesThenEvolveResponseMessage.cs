/*
 * Reply 8314 to the evolve-after-purchase request, holding a variable-length unsigned response
 * code and the echoed request body. Its size is the request size plus whatever GetSize_uintv gives
 * for response, so the total can vary with the code's value.
 */
using flash.utils;
using engine.network;

namespace game.messages.battlepets
{
	public class RxBattlePets_PurchaseDeficitResourcesThenEvolveResponseMessage : RxNetMessageBase
	{
		public const int messageId = 8314;
		public const bool fixedSize = false;

		public uint response;
		/// <summary>
		/// Must stay non-null because FromBinary decodes into this existing instance after reading
		/// the response code.
		/// </summary>
		public RxBattlePets_PurchaseDeficitResourcesThenEvolveRequestMessage request = new RxBattlePets_PurchaseDeficitResourcesThenEvolveRequestMessage();

		public RxBattlePets_PurchaseDeficitResourcesThenEvolveResponseMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			return request.GetBinarySize(__referenceDate) + RxNetMessageBase.GetSize_uintv(response);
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
			RxNetMessageBase.Write_uintv(__data, response);
			request.ToBinary(__data, __referenceDate);
		}

		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			response = RxNetMessageBase.Read_uintv(__data);
			request.FromBinary(__data, __referenceDate);
		}
	}
}
