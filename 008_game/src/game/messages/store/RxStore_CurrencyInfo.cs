/*
 * One price entry of an offer: a one-byte currency code, a price, an original price and a currency
 * item string. Price and original price use a variable-length unsigned encoding and the string
 * varies too, so the entry has no fixed size.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.store
{
    public class RxStore_CurrencyInfo : RxNetMessageBase
    {
        // Properties
        public uint currency;
        public string currencyItem;
        public uint originalPrice;
        public uint price;
        public const bool fixedSize = false;

        // Constructors
        public RxStore_CurrencyInfo()
        {
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            // The trailing 1 is the single byte that Write_uint8 writes for currency; the other
            // three terms vary with the values.
            return RxNetMessageBase.GetSize_String(currencyItem) +
                RxNetMessageBase.GetSize_uintv(originalPrice) +
                RxNetMessageBase.GetSize_uintv(price) +
                1;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Wire order is price, currency, originalPrice, currencyItem, and FromBinary reads the
            // fields back in exactly that order.
            RxNetMessageBase.Write_uintv(__data, price);
            RxNetMessageBase.Write_uint8(__data, currency);
            RxNetMessageBase.Write_uintv(__data, originalPrice);
            RxNetMessageBase.Write_String(__data, currencyItem);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            price = RxNetMessageBase.Read_uintv(__data);
            currency = RxNetMessageBase.Read_uint8(__data);
            originalPrice = RxNetMessageBase.Read_uintv(__data);
            currencyItem = RxNetMessageBase.Read_String(__data);
        }
    }
}
