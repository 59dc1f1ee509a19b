/*
 * Sets one UI property: flag picks the property, from constants such as INTRO_SHOWN, and value
 * gives its setting. Both are single bytes, making the payload a fixed 2 bytes. value goes on the
 * wire before flag, and FromBinary reads them in that same order.
 */
namespace game.messages.progression {
    public class RxProgression_SetUIPropertyMessage : engine.network.RxNetMessageBase {
         public const uint ARCHER_BUNDLE_DIALOG_SHOWN = 4;
         public const uint INTRO_SHOWN = 1;
         public uint flag = 0;
         /// <summary>
         /// Read back as one byte, so 0 to 255.
         /// </summary>
         public uint value = 0;
        public const int messageId = 31575;
        public const int binarySize = 2;
        public const bool fixedSize = true;
        public RxProgression_SetUIPropertyMessage() { }
        override public int GetBinarySize(double __referenceDate) {
            return 2;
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
            Write_uint8(__data, value);
            Write_uint8(__data, flag);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            value = Read_uint8(__data);
            flag = Read_uint8(__data);
        }
    }
}
