/*
 * Sends the currency and price of a paid continue in a fixed five-byte message: one unsigned byte
 * for the currency followed by a signed 32-bit price.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerContinueDataMessage : RxNetMessageBase
    {
        public RxSimulation_PlayerContinueDataMessage() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        public uint paidContinueCurrency;

        /// <summary>
        /// Signed 32-bit on the wire, so negative values pass through as they are.
        /// </summary>
        public int paidContinuePrice;

        public const int messageId = 9232;

        public override bool IsFixedSize() { return fixedSize; }

        public const int binarySize = 5;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Currency comes first and FromBinary reads it first too; only values 0–255 fit in its
            // byte.
            Write_uint8(__data, this.paidContinueCurrency);
            Write_int32(__data, this.paidContinuePrice);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.paidContinueCurrency = Read_uint8(__data);
            this.paidContinuePrice = Read_int32(__data);
        }
        
    }
}
