/*
 * Carries a single byte, foo, so the payload is fixed at 1 byte. ToBinary writes that byte and
 * FromBinary reads it back, and the message holds nothing else.
 */
namespace game.messages.progression {
    public class RxProgression_NotifyWelcomeScreenReady : engine.network.RxNetMessageBase {
         /// <summary>
         /// Read back as one byte, so it holds 0 to 255.
         /// </summary>
         public uint foo = 0;
        public const int messageId = 24825;
        public const int binarySize = 1;
        public const bool fixedSize = true;
        public RxProgression_NotifyWelcomeScreenReady() { }
        override public int GetBinarySize(double __referenceDate) {
            return 1;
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
            Write_uint8(__data, foo);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            foo = Read_uint8(__data);
        }
    }
}
