/*
 * Carries one player key, paidByPlayerGukey, written and read with the gukey helpers. The message
 * is fixed size, and GetBinarySize returns binarySize, 16 bytes, as the width of that one key.
 */
namespace game.messages.quest {
    public class RxQuest_LevelContinue : engine.network.RxNetMessageBase {
         /// <summary>
         /// The constructor leaves this null; it gets a value when assigned or read by FromBinary.
         /// </summary>
         public System.String paidByPlayerGukey;
        public const int messageId = 54057;
        public const int binarySize = 16;
        public const bool fixedSize = true;
        public RxQuest_LevelContinue() { }
        override public int GetBinarySize(double __referenceDate) {
            return binarySize;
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
            Write_RxGukey(__data,paidByPlayerGukey);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            paidByPlayerGukey = Read_RxGukey(__data);
        }
    }
}
