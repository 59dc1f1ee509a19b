/*
 * Asks for an inventory of the given type to be sorted, under message id 42696. The only payload
 * is inventoryType as a variable-length unsigned number, which GetBinarySize measures with the
 * matching GetSize_uintv.
 */
namespace game.messages.inventory
{
	public class RxInventory_SortInventoryMessage : engine.network.RxNetMessageBase
	{
		public System.UInt32 inventoryType = 0;
		public const System.Int32 messageId = 42696;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_SortInventoryMessage()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			return ((engine.network.RxNetMessageBase.GetSize_uintv(inventoryType)));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_SortInventoryMessage.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_SortInventoryMessage.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			// The default inventoryType is 0, so a message sent without setting it carries 0.
			engine.network.RxNetMessageBase.Write_uintv(__data, this.inventoryType);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.inventoryType = engine.network.RxNetMessageBase.Read_uintv(__data);
		}
		
		
	}
	
}
