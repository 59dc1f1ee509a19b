/*
 * Describes one loot table entry: an item name, a featured marker and a drop chance, encoded as
 * isFeatured, itemName, chance. It has message id 17684 and serves as the element type of the loot
 * table response's row array.
 */
namespace game.messages.inventory
{
	public class RxInventory_LootTableRow : engine.network.RxNetMessageBase
	{
		public string itemName = null;
		public System.UInt32 isFeatured = 0;
		/// <summary>
		/// NaN until set or decoded. It travels as a float through Write_float and Read_float.
		/// </summary>
		public System.Double chance = System.Double.NaN;
		public const System.Int32 messageId = 17684;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_LootTableRow()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// The constant 5 is 1 byte for the uint8 isFeatured plus 4 bytes the code counts for
			// the float chance.
			return (((engine.network.RxNetMessageBase.GetSize_String(itemName)) + 5));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_LootTableRow.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_LootTableRow.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_uint8(__data, this.isFeatured);
			engine.network.RxNetMessageBase.Write_String(__data, this.itemName);
			engine.network.RxNetMessageBase.Write_float(__data, this.chance);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.isFeatured = engine.network.RxNetMessageBase.Read_uint8(__data);
			this.itemName = engine.network.RxNetMessageBase.Read_String(__data);
			this.chance = engine.network.RxNetMessageBase.Read_float(__data);
		}
		
		
	}
	
}
