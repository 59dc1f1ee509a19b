/*
 * Returns the outcome of a tutorial grant: result holds SUCCESS or one of the FAIL codes, and
 * grantId names the grant. The size is the id string plus 1 byte for the code. result is written
 * first, then grantId, and FromBinary reads them back in that order.
 */
namespace game.messages.progression {
    public class RxProgression_TutorialGrantResponse : engine.network.RxNetMessageBase {
         public const uint FAIL_TUTORIAL_NOT_IN_PROGRESS = 4;
         public const uint FAIL_ALREADY_COLLECTED = 2;
         public const uint FAIL_UNKNOWN = 3;
         public const uint SUCCESS = 0;
         public const uint FAIL_CANT_COLLECT = 1;
         /// <summary>
         /// Read back as one byte; 0 is SUCCESS, so a new message reads as success until result is
         /// set.
         /// </summary>
         public uint result = 0;
         public System.String grantId;
        public const int messageId = 39246;
        public const bool fixedSize = false;
        public RxProgression_TutorialGrantResponse() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(grantId) + 1;
        }
        override public int GetId() {
            return messageId;
        }
        override public bool IsFixedSize() {
            return false;
        }
        override public bool IsCompressed() {
            return false;
        }
        override public void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
            Write_uint8(__data, result);
            Write_String(__data,grantId);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            result = Read_uint8(__data);
            grantId = Read_String(__data);
        }
    }
}
