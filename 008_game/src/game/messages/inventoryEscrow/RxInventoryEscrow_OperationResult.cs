using engine.network;
using flash.utils;

namespace game.messages.inventoryEscrow
{
	/// <summary>
	/// This is the reply to an escrow operation. It echoes the whole request, so the client can
	/// match the result to the slot and operation it asked about.
	/// </summary>
	public class RxInventoryEscrow_OperationResult : RxNetMessageBase
	{
		public const uint RESULT_FAILURE_PURCHASE_FAILED = 6;
		
		/// <summary>
		/// Client attempted to collect offer before interval ended
		/// </summary>
		public const uint RESULT_FAILURE_NOT_READY_YET = 2;
		
		public const uint RESULT_FAILURE_INVALID_OPERATION = 1;
		
		public const uint RESULT_SUCCESS = 0;
		
		/// <summary>
		/// the request is based on the inventory page on the client side and the client is pretty out of date
		/// if it thinks that it can not afford an item we should force it to refresh its inventory contents
		/// </summary>
		public const uint RESULT_FAILURE_PRICE_MISMATCH = 4;
		
		/// <summary>
		/// If the receiving vault or inventory is full. Tell the client they must drop something before they can collect the prize
		/// </summary>
		public const uint RESULT_FAILURE_INVENTORY_FULL = 3;
		
		public const uint RESULT_FAILURE_INSUFFICIENT_FUNDS = 5;
		
		/// <summary>
		/// The result defaults to a failure code, so a result that is built but never set does not
		/// read as success.
		/// </summary>
		public uint result = RxInventoryEscrow_OperationResult.RESULT_FAILURE_INVALID_OPERATION;
		
		public RxInventoryEscrow_OperationRequest originalRequest = new RxInventoryEscrow_OperationRequest();
		
		public const int messageId = 45411;
		
		public const bool fixedSize = false;
		
		public RxInventoryEscrow_OperationResult()
		{
		}
		
		/// <summary>
		/// The size is the echoed request plus one byte for the result code.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return this.originalRequest.GetBinarySize(__referenceDate) + 1;
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxInventoryEscrow_OperationResult.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The echoed request comes first and the result byte is last. FromBinary mirrors this
			// order.
			this.originalRequest.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_uint8(__data, this.result);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.originalRequest.FromBinary(__data, __referenceDate);
			this.result = RxNetMessageBase.Read_uint8(__data);
		}
	}
}
