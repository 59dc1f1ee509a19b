/*
 * Sets whether the model of the item with the given id is shown, under message id 5366. The id
 * goes first as a variable-length unsigned number and visible follows as a single byte. So
 * GetBinarySize is the id's size plus 1.
 */
namespace game.messages.inventory
{
	public class RxInventory_SetItemModelVisibility : engine.network.RxNetMessageBase
	{
		public System.UInt32 id = 0;
		public System.UInt32 visible = 0;
		public const System.Int32 messageId = 5366;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_SetItemModelVisibility()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			return ((engine.network.RxNetMessageBase.GetSize_uintv(id) + 1));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_SetItemModelVisibility.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_SetItemModelVisibility.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_uintv(__data, this.id);
			// visible is an unsigned byte with default 0. The code does not restrict it to 0 or 1.
			engine.network.RxNetMessageBase.Write_uint8(__data, this.visible);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.id = engine.network.RxNetMessageBase.Read_uintv(__data);
			this.visible = engine.network.RxNetMessageBase.Read_uint8(__data);
		}
		
		
	}
	
}
