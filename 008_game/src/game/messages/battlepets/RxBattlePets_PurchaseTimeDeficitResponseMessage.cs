/*
 * Reply 32898 to the time-deficit purchase request. It holds a variable-length unsigned response
 * code followed by the echoed request, and FromBinary reads in that same order.
 */
using flash.utils;
using engine.network;

namespace game.messages.battlepets
{
	public class RxBattlePets_PurchaseTimeDeficitResponseMessage : RxNetMessageBase
	{
		public const int messageId = 32898;
		public const bool fixedSize = false;

		public uint response;
		/// <summary>
		/// Allocated at construction so FromBinary can fill it in place; setting it to null breaks
		/// decoding and sizing.
		/// </summary>
		public RxBattlePets_PurchaseTimeDeficitRequestMessage request = new RxBattlePets_PurchaseTimeDeficitRequestMessage();

		public RxBattlePets_PurchaseTimeDeficitResponseMessage()
		{
		}

		public override int GetBinarySize(double __referenceDate)
		{
			// The size depends on the response value, because GetSize_uintv measures a
			// variable-length encoding.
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
