/*
 * Asks to swap two inventory slots, each named by an inventory type and an index within it, under
 * message id 14448. The types are variable-length numbers and the indexes are 16-bit, which is why
 * GetBinarySize adds 4 to the two type sizes.
 */
namespace game.messages.inventory
{
	public class RxInventory_SwapInventoryItemsByIndexMessage : engine.network.RxNetMessageBase
	{
		public System.UInt32 sourceInventoryType = 0;
		public System.UInt32 sourceIndex = 0;
		public System.UInt32 destinationInventoryType = 0;
		public System.UInt32 destinationIndex = 0;
		public const System.Int32 messageId = 14448;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_SwapInventoryItemsByIndexMessage()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// Worked number: the constant 4 is 2 bytes for each of the two uint16 index fields.
			return (((engine.network.RxNetMessageBase.GetSize_uintv(sourceInventoryType) + engine.network.RxNetMessageBase.GetSize_uintv(destinationInventoryType)) + 4));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_SwapInventoryItemsByIndexMessage.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_SwapInventoryItemsByIndexMessage.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_uintv(__data, this.sourceInventoryType);
			// The indexes go out destination first, then source, between the two type fields.
			// FromBinary also reads destinationIndex before sourceIndex, so flipping only one side
			// would swap the slots being moved.
			engine.network.RxNetMessageBase.Write_uint16(__data, this.destinationIndex);
			engine.network.RxNetMessageBase.Write_uint16(__data, this.sourceIndex);
			engine.network.RxNetMessageBase.Write_uintv(__data, this.destinationInventoryType);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.sourceInventoryType = engine.network.RxNetMessageBase.Read_uintv(__data);
			this.destinationIndex = engine.network.RxNetMessageBase.Read_uint16(__data);
			this.sourceIndex = engine.network.RxNetMessageBase.Read_uint16(__data);
			this.destinationInventoryType = engine.network.RxNetMessageBase.Read_uintv(__data);
		}
		
		
	}
	
}
