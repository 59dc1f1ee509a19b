/*
 * Message with no fields: size 0, fixed-size, uncompressed, and ToBinary and FromBinary read and
 * write nothing, so only the id returned by GetId distinguishes it on the receiving side.
 */
using flash.utils;
using engine.network;

namespace game.messages.store
{
    public class RxStore_StoreUpdateCompleteMessage : RxNetMessageBase
    {
        // Constants
        public const int messageId = 27826;
        public const int binarySize = 0;
        public const bool fixedSize = true;
 
        // Constructors
        public RxStore_StoreUpdateCompleteMessage()
        {
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            return 0;
        }

        public override int GetId()
        {
            return RxStore_StoreUpdateCompleteMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return RxStore_StoreUpdateCompleteMessage.fixedSize;
        }
        
        public override bool IsCompressed()
        {
            return false;
        }

        /// <summary>
        /// Empty body keeps the written length at the 0 that GetBinarySize reports.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
        }
    }
}
