/*
 * Asks to open the chest with the given item id under message id 34493. The only payload is that
 * id in variable-length form, so GetBinarySize is just GetSize_uintv of it.
 */
namespace game.messages.inventory
{
	public class RxInventory_OpenChestRequest : engine.network.RxNetMessageBase
	{
		public System.UInt32 id = 0;
		public const System.Int32 messageId = 34493;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_OpenChestRequest()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			return ((engine.network.RxNetMessageBase.GetSize_uintv(id)));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_OpenChestRequest.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_OpenChestRequest.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			// Write_uintv and Read_uintv are the matching pair, so both sides use the same
			// variable-length form that GetBinarySize measures.
			engine.network.RxNetMessageBase.Write_uintv(__data, this.id);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.id = engine.network.RxNetMessageBase.Read_uintv(__data);
		}
		
		
	}
	
}
