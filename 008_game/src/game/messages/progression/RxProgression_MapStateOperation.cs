/*
 * Carries one operation on one map's progression state: a two-byte csvRow picks the row and a
 * one-byte action picks the operation from the four ACTION constants. The payload is a fixed 3
 * bytes. ToBinary and FromBinary move the fields in the same order, csvRow then action.
 */
namespace game.messages.progression {
    public class RxProgression_MapStateOperation : engine.network.RxNetMessageBase {
         public const uint ACTION_MARK_NOT_NEW = 0;
         public const uint ACTION_DEBUG_UNLOCK = 2;
         public const uint ACTION_MARK_VIEWED = 1;
         public const uint ACTION_DEBUG_COMPLETE = 3;
         public uint csvRow = 0;
         /// <summary>
         /// action goes on the wire as one byte, so FromBinary can only give back 0 to 255; the
         /// defined codes are 0 to 3.
         /// </summary>
         public uint action = 0;
        public const int messageId = 34485;
        public const int binarySize = 3;
        public const bool fixedSize = true;
        public RxProgression_MapStateOperation() { }
        override public int GetBinarySize(double __referenceDate) {
            return 3;
        }
        override public int GetId() {
            return messageId;
        }
        override public bool IsFixedSize() {
            return true;
        }
        override public bool IsCompressed() {
            return false;
        }
        override public void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
            Write_uint16(__data, csvRow);
            Write_uint8(__data, action);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            csvRow = Read_uint16(__data);
            action = Read_uint8(__data);
        }
    }
}
