/*
 * Carries only playerIndex as one signed byte, so the payload is a fixed 1 byte.
 * RxPlayerStateMessage sends the same index in the same one-byte form.
 */
namespace game.messages.simulation {
    public class RxRequestPlayerStateMessage : engine.network.RxNetMessageBase {
         /// <summary>
         /// Read back in the range -128 to 127.
         /// </summary>
         public int playerIndex = 0;
        public const int messageId = 53141;
        public const int binarySize = 1;
        public const bool fixedSize = true;
        public RxRequestPlayerStateMessage() { }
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
            Write_int8(__data, playerIndex);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            playerIndex = Read_int8(__data);
        }
    }
}
