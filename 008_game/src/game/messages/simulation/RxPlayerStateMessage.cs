/*
 * Carries one player's experience: playerIndex as a signed byte, and experience and
 * additionalExperience as signed four-byte ints, for a fixed 4 + 1 + 4 = 9 bytes. The wire order
 * is additionalExperience, playerIndex, experience, unlike the declaration order, and FromBinary
 * reads in exactly that order.
 */
namespace game.messages.simulation {
    public class RxPlayerStateMessage : engine.network.RxNetMessageBase {
         /// <summary>
         /// As a signed byte, this reads back in the range -128 to 127.
         /// </summary>
         public int playerIndex = 0;
         public int experience = 0;
         public int additionalExperience = 0;
        public const int messageId = 64356;
        public const int binarySize = 9;
        public const bool fixedSize = true;
        public RxPlayerStateMessage() { }
        override public int GetBinarySize(double __referenceDate) {
            return 9;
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
            Write_int32(__data, additionalExperience);
            Write_int8(__data, playerIndex);
            Write_int32(__data, experience);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            additionalExperience = Read_int32(__data);
            playerIndex = Read_int8(__data);
            experience = Read_int32(__data);
        }
    }
}
