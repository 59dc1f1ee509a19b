/*
 * Records a purchase transaction: a transaction key, an offer id, the original item type and name,
 * the original quantity, and the currencies paid as an array of RxInventory_CurrencyInfo. It has
 * no message id of its own. Fields are written and read in the order transactionId, offerId,
 * originalItemType, originalQuantity, originalItemName, currenciesPaid.
 */
namespace game.messages.inventory
{
	public class RxInventory_TransactionInfo : engine.network.RxNetMessageBase
	{
		public _root.Vector<RxInventory_CurrencyInfo> currenciesPaid = new _root.Vector<RxInventory_CurrencyInfo>(0, false);
		/// <summary>
		/// transactionId and originalItemType are strings, but they travel through Write_RxGukey
		/// and Read_RxGukey rather than the string helpers.
		/// </summary>
		public string transactionId = null;
		public string originalItemType = null;
		public string offerId = null;
		public string originalItemName = null;
		public System.Int32 originalQuantity = 0;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_TransactionInfo()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// The constant 36 covers the fixed-width parts: the 4-byte int32 originalQuantity and
			// the two RxGukey fields. By this arithmetic each key counts as 16 bytes (4 + 16 + 16
			// = 36).
			return ((engine.network.RxNetMessageBase.GetSize_String(offerId) + engine.network.RxNetMessageBase.GetSize_String(originalItemName) + engine.network.RxNetMessageBase.GetSize_object_array(currenciesPaid, typeof(RxInventory_CurrencyInfo), __referenceDate)) + 36);
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_RxGukey(__data, this.transactionId);
			engine.network.RxNetMessageBase.Write_String(__data, this.offerId);
			engine.network.RxNetMessageBase.Write_RxGukey(__data, this.originalItemType);
			engine.network.RxNetMessageBase.Write_int32(__data, this.originalQuantity);
			engine.network.RxNetMessageBase.Write_String(__data, this.originalItemName);
			engine.network.RxNetMessageBase.Write_object_array(__data, this.currenciesPaid, typeof(RxInventory_CurrencyInfo), __referenceDate);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.transactionId = engine.network.RxNetMessageBase.Read_RxGukey(__data);
			this.offerId = engine.network.RxNetMessageBase.Read_String(__data);
			this.originalItemType = engine.network.RxNetMessageBase.Read_RxGukey(__data);
			this.originalQuantity = engine.network.RxNetMessageBase.Read_int32(__data);
			this.originalItemName = engine.network.RxNetMessageBase.Read_String(__data);
			engine.network.RxNetMessageBase.Read_object_array(__data, this.currenciesPaid, typeof(RxInventory_CurrencyInfo), __referenceDate);
		}
		
		
	}
	
}
