using engine.network;
using flash.utils;
using game.messages.telemetry;

namespace game.messages.inventoryEscrow
{
	public class RxInventoryEscrow_OperationRequest : RxNetMessageBase
	{
		public const uint OP_DEBUG_SPEED_UP = 2;
		
		public const uint OP_PURCHASE_SPEED_UP = 1;
		
		public const uint OP_COLLECT = 0;
		
		public uint operation;
		
		public uint escrowType;
		
		public uint slotIndex;
		
		/// <summary>
		/// Fire&Forget is to provide telemetry about which UI the request came from
		/// </summary>
		public RxTelemetry_UIInfo telemetryInfo = new RxTelemetry_UIInfo();
		
		/// <summary>
		/// It is possible for the currency listed in the slot data to change over time. In the event that the client is showing a stale price (the costs don't match) the request
		/// will be failed asking the client to refresh before attempting another purchase
		/// </summary>
		public int expectedPrice;
		
		public const int messageId = 54991;
		
		public const bool fixedSize = false;
		
		public RxInventoryEscrow_OperationRequest()
		{
		}
		
		/// <summary>
		/// The size is the nested telemetry block plus three one-byte fields (operation,
		/// escrowType, slotIndex) and the four-byte expectedPrice. With a 10-byte telemetry block,
		/// that is 10 + 3 + 4 = 17.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return this.telemetryInfo.GetBinarySize(__referenceDate) + 1 + 1 + 1 + 4;
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxInventoryEscrow_OperationRequest.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The wire order is operation, escrowType, telemetry, slotIndex, expectedPrice, and it
			// is not the declaration order. FromBinary must read in exactly this sequence, or
			// every later field shifts.
			RxNetMessageBase.Write_uint8(__data, this.operation);
			RxNetMessageBase.Write_uint8(__data, this.escrowType);
			this.telemetryInfo.ToBinary(__data, __referenceDate);
			// slotIndex is written as one byte, so only indexes 0 to 255 survive the round trip.
			RxNetMessageBase.Write_uint8(__data, this.slotIndex);
			RxNetMessageBase.Write_int32(__data, this.expectedPrice);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.operation = RxNetMessageBase.Read_uint8(__data);
			this.escrowType = RxNetMessageBase.Read_uint8(__data);
			this.telemetryInfo.FromBinary(__data, __referenceDate);
			this.slotIndex = RxNetMessageBase.Read_uint8(__data);
			this.expectedPrice = RxNetMessageBase.Read_int32(__data);
		}
	}
}
