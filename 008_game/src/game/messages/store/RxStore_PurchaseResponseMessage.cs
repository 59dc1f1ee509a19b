/*
 * Reply tying a numeric response code to the offerId it concerns. Both fields vary in length, a
 * string and a variable-length unsigned integer, so the message is not fixed-size.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.store
{
    public class RxStore_PurchaseResponseMessage : RxNetMessageBase
    {
        // Constants
        public const int messageId = 45703;
        public const bool fixedSize = false;

        // Properties
        public string offerId;
        /// <summary>
        /// Result code written with Write_uintv; RxStore_PurchaseResponseResult gives names to the
        /// codes 0 to 9.
        /// </summary>
        public uint response;
        
        // Constructors
        public RxStore_PurchaseResponseMessage()
        {
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            // The size follows both fields' actual values, since neither has a fixed width.
            return RxNetMessageBase.GetSize_String(offerId) + RxNetMessageBase.GetSize_uintv(response);
        }

        public override int GetId()
        {
            return RxStore_PurchaseResponseMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return RxStore_PurchaseResponseMessage.fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // offerId first, then response; FromBinary reads them in the same order.
            RxNetMessageBase.Write_String(__data, offerId);
            RxNetMessageBase.Write_uintv(__data, response);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            offerId = RxNetMessageBase.Read_String(__data);
            response = RxNetMessageBase.Read_uintv(__data);
        }
    }
}
