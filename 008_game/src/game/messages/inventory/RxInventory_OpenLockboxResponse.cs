/*
 * Reports the outcome of a lockbox opening under message id 12096: one item description followed
 * by a result byte and a reopen byte. The description is decoded into the object created with the
 * message. result and reopen are then read in the same order ToBinary writes them.
 */
namespace game.messages.inventory
{
	public class RxInventory_OpenLockboxResponse : engine.network.RxNetMessageBase
	{
		public RxInventory_ItemDescription desc = new RxInventory_ItemDescription();
		public System.UInt32 result = 0;
		public System.UInt32 reopen = 0;
		public const System.Int32 messageId = 12096;
		public const System.Boolean fixedSize = false;
		/// <summary>
		/// These result codes have the same values as the chest response's: 0 is success and 1 to 5
		/// are failures. All of them fit the single byte result is sent as.
		/// </summary>
		public const System.UInt32 RESULT_INVENTORY_MAX_REACHED_FOR_ITEM = 5;
		public const System.UInt32 RESULT_INSUFFICIENT_FUNDS = 2;
		public const System.UInt32 RESULT_INVENTORY_FULL = 3;
		public const System.UInt32 RESULT_SUCCESS = 0;
		public const System.UInt32 RESULT_PURCHASE_FAILED = 4;
		public const System.UInt32 RESULT_GENERAL_ERROR = 1;
		
		public RxInventory_OpenLockboxResponse()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// The +2 covers the result and reopen bytes. The description reports its own size.
			return ((desc.GetBinarySize((__referenceDate)) + 2));
		}
		
		public override System.Int32 GetId()
		{
			return RxInventory_OpenLockboxResponse.messageId;
		}
		
		public override System.Boolean IsFixedSize()
		{
			return RxInventory_OpenLockboxResponse.fixedSize;
		}
		
		public override System.Boolean IsCompressed()
		{
			return false;
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.desc.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.result);
			engine.network.RxNetMessageBase.Write_uint8(__data, this.reopen);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.desc.FromBinary(__data, __referenceDate);
			this.result = engine.network.RxNetMessageBase.Read_uint8(__data);
			this.reopen = engine.network.RxNetMessageBase.Read_uint8(__data);
		}
		
		
	}
	
}
