/*
 * Returns the rows of a named loot table under message id 2163. It encodes the table name first
 * and then the rows as an array of RxInventory_LootTableRow objects. The row vector is created
 * with the message, and FromBinary fills it in place.
 */
namespace game.messages.inventory
{
	public class RxInventory_LootTableResponse : engine.network.RxNetMessageBase
	{
		public _root.Vector<RxInventory_LootTableRow> rows = new _root.Vector<RxInventory_LootTableRow>(0, false);
		public string tableName = null;
		public const System.Int32 messageId = 2163;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_LootTableResponse()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// The row element type is passed to the shared array helpers, so sizing, writing and
			// reading rows all go through RxInventory_LootTableRow's own encoding.
			return ((engine.network.RxNetMessageBase.GetSize_String(tableName) + engine.network.RxNetMessageBase.GetSize_object_array(rows, typeof(RxInventory_LootTableRow), __referenceDate)));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_LootTableResponse.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_LootTableResponse.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_String(__data, this.tableName);
			engine.network.RxNetMessageBase.Write_object_array(__data, this.rows, typeof(RxInventory_LootTableRow), __referenceDate);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.tableName = engine.network.RxNetMessageBase.Read_String(__data);
			engine.network.RxNetMessageBase.Read_object_array(__data, this.rows, typeof(RxInventory_LootTableRow), __referenceDate);
		}
		
		
	}
	
}
