/*
 * Payload-free message: GetBinarySize returns 0 and ToBinary and FromBinary touch no bytes, so the
 * receiver tells it apart only by the id from GetId. It is fixed-size and uncompressed.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.store
{
    public class RxStore_DebugClearPurchaseHistory : RxNetMessageBase
    {
        // Constants
        public const int messageId = 44596;
        public const int binarySize = 0;
        public const bool fixedSize = true;
 
        // Constructors
        public RxStore_DebugClearPurchaseHistory()
        {
        }
        
        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            return 0;
        }

        public override int GetId()
        {
            return RxStore_DebugClearPurchaseHistory.messageId;
        }

        public override bool IsFixedSize()
        {
            return RxStore_DebugClearPurchaseHistory.fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        /// <summary>
        /// Nothing to write; an empty body keeps the zero size reported by GetBinarySize true.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
        }
    }
}
