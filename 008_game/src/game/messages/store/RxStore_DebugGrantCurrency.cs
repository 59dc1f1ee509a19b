/*
 * Fixed-size message holding a one-byte currency code and a signed 32-bit amount. Its size of 5 is
 * the sum of those two fields, 1 + 4.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.store
{
    public class RxStore_DebugGrantCurrency : RxNetMessageBase
    {
        // Constants
        public const int messageId = 58148;
        public const int binarySize = 5;
        public const bool fixedSize = true;

        // Properties
        public uint currency;
        /// <summary>
        /// Signed, so the int32 on the wire can carry negative amounts as well as positive ones.
        /// </summary>
        public int amount;
 
        // Constructors
        public RxStore_DebugGrantCurrency()
        {
        }
        
        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            // Hard-coded to match binarySize; it must change together with the fields written in
            // ToBinary.
            return 5;
        }

        public override int GetId()
        {
            return RxStore_DebugGrantCurrency.messageId;
        }

        public override bool IsFixedSize()
        {
            return RxStore_DebugGrantCurrency.fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // currency first, then amount; FromBinary reads them back in this order.
            RxNetMessageBase.Write_uint8(__data, currency);
            RxNetMessageBase.Write_int32(__data, amount);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            currency = RxNetMessageBase.Read_uint8(__data);
            amount = RxNetMessageBase.Read_int32(__data);
        }
    }
}
