/*
 * Wraps one escrow slot's full data together with the escrow type and slot index that identify it,
 * and converts the whole to and from the byte stream. The nested slot data goes first, then the
 * two one-byte identifiers, and FromBinary reads in that same order into the existing slotData
 * object.
 */
using engine.network;
using flash.utils;

namespace game.messages.inventoryEscrow
{
	public class RxInventoryEscrow_SlotStatus : RxNetMessageBase
	{
		public uint escrowType;
		
		public uint slotIndex;
		
		public RxInventoryEscrow_SlotData slotData = new RxInventoryEscrow_SlotData();
		
		public const int messageId = 4207;
		
		public const bool fixedSize = false;
		
		public RxInventoryEscrow_SlotStatus()
		{
		}
		
		public override int GetBinarySize(double __referenceDate)
		{
			// Nested slot-data size plus one byte each for escrowType and slotIndex.
			return this.slotData.GetBinarySize(__referenceDate) + 1 + 1;
		}
		
		public override int GetId()
		{
			return messageId;
		}
		
		public override bool IsFixedSize()
		{
			return RxInventoryEscrow_SlotStatus.fixedSize;
		}
		
		public override bool IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			this.slotData.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_uint8(__data, this.escrowType);
			RxNetMessageBase.Write_uint8(__data, this.slotIndex);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			this.slotData.FromBinary(__data, __referenceDate);
			this.escrowType = RxNetMessageBase.Read_uint8(__data);
			this.slotIndex = RxNetMessageBase.Read_uint8(__data);
		}
	}
}
