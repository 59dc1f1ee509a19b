/*
 * Fixed two-byte message reporting a paywall event: an event type and an in-app-purchase-disabled
 * value, each sent as one unsigned byte. It is uncompressed and its size never changes.
 */
using flash.utils;
using engine.network;

namespace game.messages.store
{
    public class RxStore_PaywallEventMessage : RxNetMessageBase
    {
        // Constants
        public const uint EVENT_IMPRESSION = 1;
        public const uint EVENT_DISMISSAL = 2;
        public const int messageId = 22362;
        public const int binarySize = 2;
        public const bool fixedSize = true;

        // Properties
        public uint eventType;
        /// <summary>
        /// Kept as a uint but written with Write_uint8, so it takes one byte like eventType.
        /// </summary>
        public uint inAppPurchaseDisabled;

        // Constructors
        public RxStore_PaywallEventMessage()
        {
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            // 2 = one byte for eventType plus one for inAppPurchaseDisabled, matching binarySize.
            return 2;
        }

        public override int GetId()
        {
            return RxStore_PaywallEventMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return RxStore_PaywallEventMessage.fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // eventType goes first; FromBinary reads the two bytes back in the same order.
            RxNetMessageBase.Write_uint8(__data, eventType);
            RxNetMessageBase.Write_uint8(__data, inAppPurchaseDisabled);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            eventType = RxNetMessageBase.Read_uint8(__data);
            inAppPurchaseDisabled = RxNetMessageBase.Read_uint8(__data);
        }
    }
}
