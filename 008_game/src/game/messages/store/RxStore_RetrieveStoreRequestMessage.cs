/*
 * Fixed one-byte request whose only payload is the updatePlayerRecord boolean. Its size is
 * constant at 1 and it is not compressed.
 */
using flash.utils;
using engine.network;

namespace game.messages.store
{
    public class RxStore_RetrieveStoreRequestMessage : RxNetMessageBase
    {
        // Constants
        public const int messageId = 62920;
        public const int binarySize = 1;
        public const bool fixedSize = true;

        // Properties
        public bool updatePlayerRecord;

        // Constructors
        public RxStore_RetrieveStoreRequestMessage()
        {
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            // One byte for the boolean written by Write_boolean, matching binarySize.
            return 1;
        }

        public override int GetId()
        {
            return RxStore_RetrieveStoreRequestMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return RxStore_RetrieveStoreRequestMessage.fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The single field is written and read at the same position; appending another would
            // also need binarySize and GetBinarySize changed.
            RxNetMessageBase.Write_boolean(__data, updatePlayerRecord);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            updatePlayerRecord = RxNetMessageBase.Read_boolean(__data);
        }
    }
}
