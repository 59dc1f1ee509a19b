/*
 * Carries an item name and a context string as an inventory preview request, under message id
 * 37539. ToBinary and FromBinary must handle the fields in the same order: context first, then
 * itemName. This differs from the order the fields are declared in.
 */
namespace game.messages.inventory
{
	public class RxInventory_ItemPreviewRequest : engine.network.RxNetMessageBase
	{
		public string itemName = null;
		public string context = null;
		public const System.Int32 messageId = 37539;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_ItemPreviewRequest()
		: base()
		{
		}
		
		/// <summary>
		/// The size is just the two encoded string lengths. There is no fixed part because the
		/// message has no numeric fields.
		/// </summary>
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			return ((engine.network.RxNetMessageBase.GetSize_String(itemName) + engine.network.RxNetMessageBase.GetSize_String(context)));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_ItemPreviewRequest.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_ItemPreviewRequest.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			// Wire order is context then itemName, and FromBinary reads in exactly this order.
			// Swapping these two lines without swapping the reads would put each value into the
			// other field.
			engine.network.RxNetMessageBase.Write_String(__data, this.context);
			engine.network.RxNetMessageBase.Write_String(__data, this.itemName);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.context = engine.network.RxNetMessageBase.Read_String(__data);
			this.itemName = engine.network.RxNetMessageBase.Read_String(__data);
		}
		
		
	}
	
}
