/*
 * Reports whether using an inventory item worked, under message id 59420, along with a player
 * index and the item's id. It writes response as an unsigned byte, playerIndex as a signed byte,
 * and itemId as a variable-length number, in that order.
 */
namespace game.messages.inventory
{
	public class RxInventory_UseInventoryItemResponse : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Signed and sent as one byte via Write_int8, making it the only signed field here.
		/// </summary>
		public System.Int32 playerIndex = 0;
		public System.UInt32 response = 0;
		public System.UInt32 itemId = 0;
		public const System.Int32 messageId = 59420;
		public const System.Boolean fixedSize = false;
		public const System.UInt32 RESPONSE_SUCCESS = 0;
		public const System.UInt32 RESPONSE_FAILURE = 1;
		
		public RxInventory_UseInventoryItemResponse()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// The +2 covers the two single-byte fields, response and playerIndex.
			return ((engine.network.RxNetMessageBase.GetSize_uintv(itemId) + 2));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_UseInventoryItemResponse.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_UseInventoryItemResponse.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_uint8(__data, this.response);
			engine.network.RxNetMessageBase.Write_int8(__data, this.playerIndex);
			engine.network.RxNetMessageBase.Write_uintv(__data, this.itemId);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.response = engine.network.RxNetMessageBase.Read_uint8(__data);
			this.playerIndex = engine.network.RxNetMessageBase.Read_int8(__data);
			this.itemId = engine.network.RxNetMessageBase.Read_uintv(__data);
		}
		
		
	}
	
}
