/*
 * Asks for a tutorial grant named by grantId, the message's only field. The size is therefore that
 * string's encoded size alone. ToBinary writes the id and FromBinary reads it back.
 */
namespace game.messages.progression {
    public class RxProgression_TutorialGrantRequest : engine.network.RxNetMessageBase {
         /// <summary>
         /// Null until it is assigned or read, since the constructor leaves it unset.
         /// </summary>
         public System.String grantId;
        public const int messageId = 39449;
        public const bool fixedSize = false;
        public RxProgression_TutorialGrantRequest() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(grantId);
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
            Write_String(__data,grantId);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            grantId = Read_String(__data);
        }
    }
}
