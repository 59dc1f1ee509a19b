/*
 * Pairs an item's original name with its full name: two strings encoded with no message id of its
 * own. Both methods handle originalName first, then fullName. GetBinarySize adds them in the
 * reverse order, which has no effect on the sum.
 */
namespace game.messages.inventory
{
	public class RxInventory_ItemSummaryInfo : engine.network.RxNetMessageBase
	{
		public string originalName = null;
		public string fullName = null;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_ItemSummaryInfo()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			return ((engine.network.RxNetMessageBase.GetSize_String(fullName) + engine.network.RxNetMessageBase.GetSize_String(originalName)));
		}
		
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_String(__data, this.originalName);
			engine.network.RxNetMessageBase.Write_String(__data, this.fullName);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.originalName = engine.network.RxNetMessageBase.Read_String(__data);
			this.fullName = engine.network.RxNetMessageBase.Read_String(__data);
		}
		
		
	}
	
}
