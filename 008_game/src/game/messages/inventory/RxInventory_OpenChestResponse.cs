/*
 * Reports the result of opening a chest under message id 10282: the item descriptions it produced
 * and one result code. The descriptions are encoded first, as an object array of
 * RxInventory_ItemDescription, followed by the result byte. FromBinary fills the existing descs
 * vector in place before reading the code.
 */
namespace game.messages.inventory
{
	public class RxInventory_OpenChestResponse : engine.network.RxNetMessageBase
	{
		public _root.Vector<RxInventory_ItemDescription> descs = new _root.Vector<RxInventory_ItemDescription>(0, false);
		public System.UInt32 result = 0;
		public const System.Int32 messageId = 10282;
		public const System.Boolean fixedSize = false;
		/// <summary>
		/// Result codes run from 0 to 5, with 0 meaning success, and are declared out of numeric
		/// order. All of them fit the single byte result is sent as.
		/// </summary>
		public const System.UInt32 RESULT_INVENTORY_MAX_REACHED_FOR_ITEM = 5;
		public const System.UInt32 RESULT_INSUFFICIENT_FUNDS = 2;
		public const System.UInt32 RESULT_INVENTORY_FULL = 3;
		public const System.UInt32 RESULT_SUCCESS = 0;
		public const System.UInt32 RESULT_PURCHASE_FAILED = 4;
		public const System.UInt32 RESULT_GENERAL_ERROR = 1;
		
		public RxInventory_OpenChestResponse()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// The +1 is the uint8 result. The array helper measures the descriptions.
			return ((engine.network.RxNetMessageBase.GetSize_object_array(descs, typeof(RxInventory_ItemDescription), __referenceDate) + 1));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_OpenChestResponse.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_OpenChestResponse.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_object_array(__data, this.descs, typeof(RxInventory_ItemDescription), __referenceDate);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.result);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Read_object_array(__data, this.descs, typeof(RxInventory_ItemDescription), __referenceDate);
			this.result = engine.network.RxNetMessageBase.Read_uint8(__data);
		}
		
		
	}
	
}
