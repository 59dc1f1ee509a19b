/*
 * Asks to spawn a named item for a tutorial, under message id 1217, with a quantity and the
 * tutorial's id. Fields go out as quantity, itemName, tutorialId, and FromBinary reads them back
 * in that order.
 */
namespace game.messages.inventory
{
	public class RxInventory_SpawnTutorialItem : engine.network.RxNetMessageBase
	{
		public string tutorialId = null;
		/// <summary>
		/// Defaults to 0 and is sent as a single unsigned byte, which is the fixed 1 counted in
		/// GetBinarySize.
		/// </summary>
		public System.UInt32 quantity = 0;
		public string itemName = null;
		public const System.Int32 messageId = 1217;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_SpawnTutorialItem()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			return (((engine.network.RxNetMessageBase.GetSize_String(tutorialId) + engine.network.RxNetMessageBase.GetSize_String(itemName)) + 1));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_SpawnTutorialItem.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_SpawnTutorialItem.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			// The wire order puts itemName before tutorialId, even though tutorialId is declared
			// first. Writes and reads must stay paired in this order.
			engine.network.RxNetMessageBase.Write_uint8(__data, this.quantity);
			engine.network.RxNetMessageBase.Write_String(__data, this.itemName);
			engine.network.RxNetMessageBase.Write_String(__data, this.tutorialId);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.quantity = engine.network.RxNetMessageBase.Read_uint8(__data);
			this.itemName = engine.network.RxNetMessageBase.Read_String(__data);
			this.tutorialId = engine.network.RxNetMessageBase.Read_String(__data);
		}
		
		
	}
	
}
