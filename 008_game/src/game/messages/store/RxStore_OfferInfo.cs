/*
 * Full description of one store offer: identifying and display strings, limits and counters, three
 * dates, two lists of RxStore_CurrencyInfo prices and a list of inventory item descriptions.
 * GetBinarySize adds up the size of every field, while ToBinary and FromBinary walk the fields in
 * one fixed wire order that differs from the declaration order. The reference date passed in is
 * handed to every date field and to each nested array. An added field needs a size term plus a
 * write and a read placed at the same spot in both methods.
 */
using _root;
using flash.utils;
using engine.network;
using game.messages.inventory;

namespace game.messages.store
{
    public class RxStore_OfferInfo : RxNetMessageBase
    {
		// Constants
		public const uint FLAG_LOCKED = 1u;
		/// <summary>
		/// Currency codes 0 to 18 fit in the single byte that RxStore_CurrencyInfo and
		/// RxStore_DebugGrantCurrency use for their currency field.
		/// </summary>
		public const uint CURRENCY_PVP_RATING = 17u;
		public const uint CURRENCY_GUILD_RAID_ENERGY = 18u;
		public const uint CURRENCY_GUILD_CONTRIBUTION_POINTS = 15u;
		public const uint CURRENCY_SOUL_FINE = 13u;
		public const uint CURRENCY_PET_RAID_MEDALS = 4u;
		/// <summary>
		/// Equal to uint.MaxValue, outside the 0 to 18 range of the other codes.
		/// </summary>
		public const uint CURRENCY_UNKNOWN = 4294967295u;
		public const uint CURRENCY_GOLD = 0u;
		public const uint CURRENCY_BUILDING_RESOURCE_B = 8u;
		public const uint CURRENCY_BUILDING_RESOURCE_C = 9u;
		public const uint CURRENCY_META_EVENT_ENERGY = 3u;
		public const uint CURRENCY_DRAGON_DUST = 14u;
		public const uint CURRENCY_PVP_ENERGY = 16u;
		public const uint CURRENCY_BATTLEPET_CURRENCY_A = 10u;
		public const uint CURRENCY_PLATINUM = 1u;
		public const uint CURRENCY_BATTLEPET_CURRENCY_C = 12u;
		public const uint CURRENCY_BATTLEPET_CURRENCY_B = 11u;
		public const uint CURRENCY_PET_RAID_ENERGY = 5u;
		public const uint CURRENCY_BUILDING_RESOURCE_A = 7u;
		public const uint CURRENCY_DRAGON_RESOURCE = 6u;
		public const uint CURRENCY_ARENA_ENERGY = 2u;
        // Properties
        public string baseTelemetryId;
        public string telemetryId;
        public string originalOfferItem;
        public string offerDisplayId;
        public string offerDescriptionId;
        public string offerImageUrl;
        public string offerId;
        public string testGroupName;
        public string notificationGroup;
        /// <summary>
        /// Written with Write_uint8 like playerClass; these two one-byte fields make up the literal
        /// 2 in GetBinarySize.
        /// </summary>
        public uint flags;
        public uint unlockLevel;
        public uint deliveryTimeSec;
        public uint playerClass;
        public uint numPurchases;
        public uint maxPurchases;
        public string keywords;
        public const bool fixedSize = false;
        public Vector<RxStore_CurrencyInfo> currencies;
        public Vector<RxStore_CurrencyInfo> currencyItems;
        /// <summary>
        /// Dates default to NaN and are sized, written and read relative to the caller's reference
        /// date through the RxDate helpers.
        /// </summary>
        public double newUntilTime = double.NaN;
        public double startTime = double.NaN;
        public double endTime = double.NaN;
        public Vector<RxInventory_ItemDescription> items;
        // End - Properties
 
        // Constructors
        public RxStore_OfferInfo()
        {
            // All three lists are created here because FromBinary fills them in place instead of
            // assigning them.
            currencies = new Vector<RxStore_CurrencyInfo>();
            currencyItems = new Vector<RxStore_CurrencyInfo>();
            items = new Vector<RxInventory_ItemDescription>();
        }

        public override int GetBinarySize(double __referenceDate)
        {
            // Terms follow the declaration order, not the wire order; as a sum the order does not
            // matter, but every field must appear exactly once. The trailing 2 counts playerClass
            // and flags, one byte each.
            return RxNetMessageBase.GetSize_String(baseTelemetryId) +
                RxNetMessageBase.GetSize_String(telemetryId) +
                RxNetMessageBase.GetSize_String(originalOfferItem) +
                RxNetMessageBase.GetSize_String(offerDisplayId) +
                RxNetMessageBase.GetSize_String(offerDescriptionId) +
                RxNetMessageBase.GetSize_String(offerImageUrl) +
                RxNetMessageBase.GetSize_String(offerId) +
                RxNetMessageBase.GetSize_String(testGroupName) +
                RxNetMessageBase.GetSize_String(notificationGroup) +
                RxNetMessageBase.GetSize_object_array(currencies, typeof(RxStore_CurrencyInfo), __referenceDate) +
                RxNetMessageBase.GetSize_object_array(currencyItems, typeof(RxStore_CurrencyInfo), __referenceDate) +
                RxNetMessageBase.GetSize_uintv(unlockLevel) +
                RxNetMessageBase.GetSize_uintv(deliveryTimeSec) +
                RxNetMessageBase.GetSize_RxDate(newUntilTime, __referenceDate) +
                RxNetMessageBase.GetSize_RxDate(startTime, __referenceDate) +
                RxNetMessageBase.GetSize_RxDate(endTime, __referenceDate) +
                RxNetMessageBase.GetSize_uintv(numPurchases) +
                RxNetMessageBase.GetSize_uintv(maxPurchases) +
                RxNetMessageBase.GetSize_String(keywords) +
                RxNetMessageBase.GetSize_object_array(items, typeof(RxInventory_ItemDescription), __referenceDate) +
                2;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Wire order begins with startTime; FromBinary mirrors each of these calls line for
            // line, so reordering one side alone shifts every later field.
            RxNetMessageBase.Write_RxDate(__data, startTime, __referenceDate);
            RxNetMessageBase.Write_String(__data, baseTelemetryId);
            RxNetMessageBase.Write_uintv(__data, unlockLevel);
            RxNetMessageBase.Write_uint8(__data, playerClass);
            RxNetMessageBase.Write_String(__data, originalOfferItem);
            RxNetMessageBase.Write_String(__data, offerId);
            RxNetMessageBase.Write_String(__data, notificationGroup);
            // The two arrays must keep this order: both hold RxStore_CurrencyInfo, so swapped
            // writes would still decode but land in the wrong list.
            RxNetMessageBase.Write_object_array(__data, currencies, typeof(RxStore_CurrencyInfo), __referenceDate);
            RxNetMessageBase.Write_object_array(__data, currencyItems, typeof(RxStore_CurrencyInfo), __referenceDate);
            RxNetMessageBase.Write_String(__data, offerDescriptionId);
            RxNetMessageBase.Write_String(__data, keywords);
            RxNetMessageBase.Write_String(__data, offerImageUrl);
            RxNetMessageBase.Write_String(__data, testGroupName);
            RxNetMessageBase.Write_uintv(__data, maxPurchases);
            RxNetMessageBase.Write_uintv(__data, deliveryTimeSec);
            RxNetMessageBase.Write_RxDate(__data, endTime, __referenceDate);
            RxNetMessageBase.Write_uint8(__data, flags);
            RxNetMessageBase.Write_uintv(__data, numPurchases);
            RxNetMessageBase.Write_String(__data, offerDisplayId);
            RxNetMessageBase.Write_RxDate(__data, newUntilTime, __referenceDate);
            RxNetMessageBase.Write_String(__data, telemetryId);
            RxNetMessageBase.Write_object_array(__data, items, typeof(RxInventory_ItemDescription), __referenceDate);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            // Reads strictly in ToBinary's order; the three lists are filled into the vectors the
            // constructor created.
            startTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            baseTelemetryId = RxNetMessageBase.Read_String(__data);
            unlockLevel = RxNetMessageBase.Read_uintv(__data);
            playerClass = RxNetMessageBase.Read_uint8(__data);
            originalOfferItem = RxNetMessageBase.Read_String(__data);
            offerId = RxNetMessageBase.Read_String(__data);
            notificationGroup = RxNetMessageBase.Read_String(__data);
            RxNetMessageBase.Read_object_array(__data, currencies, typeof(RxStore_CurrencyInfo), __referenceDate);
            RxNetMessageBase.Read_object_array(__data, currencyItems, typeof(RxStore_CurrencyInfo), __referenceDate);
            offerDescriptionId = RxNetMessageBase.Read_String(__data);
            keywords = RxNetMessageBase.Read_String(__data);
            offerImageUrl = RxNetMessageBase.Read_String(__data);
            testGroupName = RxNetMessageBase.Read_String(__data);
            maxPurchases = RxNetMessageBase.Read_uintv(__data);
            deliveryTimeSec = RxNetMessageBase.Read_uintv(__data);
            endTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            // flags, like playerClass above, is read back from a single byte into a uint field.
            flags = RxNetMessageBase.Read_uint8(__data);
            numPurchases = RxNetMessageBase.Read_uintv(__data);
            offerDisplayId = RxNetMessageBase.Read_String(__data);
            newUntilTime = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            telemetryId = RxNetMessageBase.Read_String(__data);
            RxNetMessageBase.Read_object_array(__data, items, typeof(RxInventory_ItemDescription), __referenceDate);
        }
    }
}
