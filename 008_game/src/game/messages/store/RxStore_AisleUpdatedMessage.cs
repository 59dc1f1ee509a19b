/*
 * Network message, identified by messageId, that carries exactly one RxStore_AisleInfo and adds no
 * bytes of its own: size, write and read all delegate to that aisle. Among the store messages
 * shown, it is the only one whose IsCompressed returns true.
 */
using _root;
using flash.utils;
using engine.network;

namespace game.messages.store
{
    public class RxStore_AisleUpdatedMessage : RxNetMessageBase
    {
        // Constants
        public const int messageId = 61053;
        public const bool fixedSize = false;

        // Properties
        public RxStore_AisleInfo aisleInfo;

        // Constructors
        public RxStore_AisleUpdatedMessage()
        {
            // Created up front because FromBinary reads into this object rather than replacing it.
            aisleInfo = new RxStore_AisleInfo();
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            // The payload is the aisle alone, so the message's size equals the aisle's size.
            return aisleInfo.GetBinarySize(__referenceDate);
        }

        public override int GetId()
        {
            return RxStore_AisleUpdatedMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return RxStore_AisleUpdatedMessage.fixedSize;
        }

        public override bool IsCompressed()
        {
            return true;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            aisleInfo.ToBinary(__data, __referenceDate);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            aisleInfo.FromBinary(__data, __referenceDate);
        }
    }
}
