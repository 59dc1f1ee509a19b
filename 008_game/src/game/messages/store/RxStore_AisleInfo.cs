/*
 * Describes one store aisle on the wire: a name plus a list of RxStore_OfferInfo entries, each
 * sized, written and read through the RxNetMessageBase helpers. It has no message id of its own
 * and travels inside RxStore_AisleUpdatedMessage. Writing and reading must walk the fields in the
 * same order, offers first and name second, or every later byte is misread.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.store
{
    public class RxStore_AisleInfo : RxNetMessageBase
    {
        // Constants
        public const string AISLE_DAILY_OVERRIDE = "dailyoverride";
        public const string AISLE_VANITY = "vanity";
        public const string AISLE_ITEM_OFFER = "_itemoffer";
        public const string AISLE_SPECIAL_WING = "_special_wing";
        public const string AISLE_SPECIAL = "_special";
        public const string AISLE_SPECIAL_FORGE = "_special_forge";
        public const string AISLE_ALL = "all";
        public const string AISLE_POTIONS = "potions";
        public const string AISLE_SPECIAL_BUILDING_UPGRADE_SPEEDUP = "_special_buildingUpgradeSpeedup";
        public const string AISLE_DAILY = "daily";
        public const string AISLE_GOLD = "gold";
        public const string AISLE_CHESTS = "chests";
        public const string AISLE_FOOD = "food";
        public const string AISLE_SKIN = "skins";
        public const string AISLE_SPECIAL_ENCHANTING = "_special_enchanting";
        public const string AISLE_SPECIAL_ITEM_FUSION = "_special_itemfusion";
        public const string AISLE_SPECIAL_LOCKBOX_ALTERNATE = "_special_lockbox_alternate";
        public const string AISLE_APPOINTMENT = "appointment";
        public const string AISLE_SPECIAL_PROMOTE = "_special_promote";
        public const string AISLE_SPECIAL_LOCKBOX = "_special_lockbox";
        public const string AISLE_BEST_SELLERS = "bestsellers";
        public const string AISLE_FEATURED = "featured";
        public const string AISLE_SPECIAL_LOCKBOX_ALTERNATE_2 = "_special_lockbox_alternate_2";
        public const string AISLE_BUFF_PANEL = "buffpanel";
        public const string AISLE_VOUCHERS = "_vouchers";
        public const string AISLE_SKILL_RUNES = "skillRunes";
       
        // Properties
        public const bool fixedSize = false;
        public string name;
        public Vector<RxStore_OfferInfo> offers;

        // Constructors
        public RxStore_AisleInfo()
        {
            // FromBinary fills this vector in place instead of assigning a new one, so it has to
            // exist before any read.
            offers = new Vector<RxStore_OfferInfo>();
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            // Sum of the name's encoded size and the offer array's size; the reference date is
            // handed down so each offer can size its own date fields.
            return RxNetMessageBase.GetSize_String(name) + RxNetMessageBase.GetSize_object_array(offers, typeof(RxStore_OfferInfo), __referenceDate);
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Offers go out before the name, even though name is declared first; FromBinary
            // depends on this order.
            RxNetMessageBase.Write_object_array(__data, offers, typeof(RxStore_OfferInfo), __referenceDate);
            RxNetMessageBase.Write_String(__data, name);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            // Reads into the existing offers vector; the name is read straight after the array's
            // bytes.
            RxNetMessageBase.Read_object_array(__data, offers, typeof(RxStore_OfferInfo), __referenceDate);
            name = RxNetMessageBase.Read_String(__data);
        }
    }
}
