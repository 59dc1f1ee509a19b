using System;
using engine.network;
using flash.utils;
using _root;

namespace game.messages.inventoryEscrow
{
	/// <summary>
	/// This type has no GetId override and is only sent nested inside other messages, such as
	/// RxInventoryEscrow_SlotStatus.
	/// </summary>
	public class RxInventoryEscrow_SlotData : RxNetMessageBase
	{
		public const uint STATE_IDLE = 0;
		
		public const uint STATE_ACTIVE = 1;
		
		public uint state;
		
		/// <summary>
		/// if the user performs a PURCHASE operation, the items and spoofedDeliveryDate is updated to represent the new deliverable
		/// </summary>
		public double creationDate = Double.NaN;
		
		/// <summary>
		/// if the user performs a PURCHASE operation, the items and spoofedDeliveryDate is updated to represent the new deliverable
		/// </summary>
		public double deliveryDate = Double.NaN;
		
		public string speedUpPriceCurve;
		
		public double speedUpPurchaseDate = Double.NaN;
		
		/// <summary>
		/// A price of -1 is the default before any speed-up purchase data has been read.
		/// </summary>
		public int speedUpPurchasePrice = -1;
		
		public uint speedUpPurchaseCurrency;
		
		/// <summary>
		/// if the RxInventory_Type is 'general' then this will be an array of RxInventory_Item ids, otherwise it will be a single element array of RxEquipment_Item ids
		/// or empty
		/// These are accessed via RxInventoryPresentation_SrvOperationRequest.inventoryIndex and inventoryType
		/// </summary>
		public Vector<uint> items = new Vector<uint>(0, false);
		
		/// <summary>
		/// if a result of the collection is a new equipment, this list describes what items were shown originally (and will subsequently appear in the spoofed results)
		/// we still send the sjelled equipment down so that we can tell which one to actually equip.
		/// </summary>
		public Vector<string> originalOfferItemNames = new Vector<string>(0, false);
		
		public const bool fixedSize = false;
		
		public RxInventoryEscrow_SlotData()
		{
		}
		
		/// <summary>
		/// The trailing 6 covers state (1), speedUpPurchasePrice (4) and speedUpPurchaseCurrency
		/// (1). Dates, strings and arrays have variable sizes measured relative to __referenceDate.
		/// </summary>
		public override int GetBinarySize(double __referenceDate)
		{
			return RxNetMessageBase.GetSize_RxDate(this.creationDate, __referenceDate) + RxNetMessageBase.GetSize_RxDate(this.deliveryDate, __referenceDate) + RxNetMessageBase.GetSize_String(this.speedUpPriceCurve) + RxNetMessageBase.GetSize_RxDate(this.speedUpPurchaseDate, __referenceDate) + RxNetMessageBase.GetSize_uintv_array(this.items) + RxNetMessageBase.GetSize_String_array(this.originalOfferItemNames) + 6;
		}
		
		public override void ToBinary(ByteArray __data, double __referenceDate)
		{
			// The two arrays go first, then the scalars and dates in a fixed order. Any change
			// here must be made in FromBinary as well.
			RxNetMessageBase.Write_String_array(__data, this.originalOfferItemNames);
			RxNetMessageBase.Write_uintv_array(__data, this.items);
			RxNetMessageBase.Write_uint8(__data, this.state);
			RxNetMessageBase.Write_RxDate(__data, this.speedUpPurchaseDate, __referenceDate);
			RxNetMessageBase.Write_int32(__data, this.speedUpPurchasePrice);
			RxNetMessageBase.Write_uint8(__data, this.speedUpPurchaseCurrency);
			RxNetMessageBase.Write_RxDate(__data, this.deliveryDate, __referenceDate);
			RxNetMessageBase.Write_String(__data, this.speedUpPriceCurve);
			RxNetMessageBase.Write_RxDate(__data, this.creationDate, __referenceDate);
		}
		
		public override void FromBinary(ByteArray __data, double __referenceDate)
		{
			// The array reads fill the existing Vector instances instead of assigning new ones, so
			// these fields must never be null before decoding.
			RxNetMessageBase.Read_String_array(__data, this.originalOfferItemNames);
			RxNetMessageBase.Read_uintv_array(__data, this.items);
			this.state = RxNetMessageBase.Read_uint8(__data);
			this.speedUpPurchaseDate = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			this.speedUpPurchasePrice = RxNetMessageBase.Read_int32(__data);
			this.speedUpPurchaseCurrency = RxNetMessageBase.Read_uint8(__data);
			this.deliveryDate = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			this.speedUpPriceCurve = RxNetMessageBase.Read_String(__data);
			this.creationDate = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
		}
	}
}
