/*
 * Lists quest ids related to a map as a string array. GetBinarySize, ToBinary and FromBinary pass
 * the one relatedQuestIds vector to the string-array helpers, so the message size is that array's
 * encoded size.
 */
namespace game.messages.quest {
    public class RxQuest_MapInitialized : engine.network.RxNetMessageBase {
         public _root.Vector<System.String> relatedQuestIds = new _root.Vector<System.String>();
        public const int messageId = 3136;
        public const bool fixedSize = false;
        public RxQuest_MapInitialized() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String_array(relatedQuestIds);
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
            Write_String_array(__data,relatedQuestIds);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            // Reads into the vector the field already holds instead of assigning a new one.
            Read_String_array(__data,relatedQuestIds);
        }
    }
}
