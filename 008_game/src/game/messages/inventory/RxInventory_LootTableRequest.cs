/*
 * Asks for a loot table by name under message id 26120. The payload is only the tableName string,
 * so the encoded size is that string's size and nothing else.
 */
namespace game.messages.inventory
{
	public class RxInventory_LootTableRequest : engine.network.RxNetMessageBase
	{
		public string tableName = null;
		public const System.Int32 messageId = 26120;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_LootTableRequest()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			return ((engine.network.RxNetMessageBase.GetSize_String(tableName)));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_LootTableRequest.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_LootTableRequest.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		/// <summary>
		/// With a single field there is no ordering to keep, but the write and the read must still
		/// use the same string helpers.
		/// </summary>
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_String(__data, this.tableName);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.tableName = engine.network.RxNetMessageBase.Read_String(__data);
		}
		
		
	}
	
}
