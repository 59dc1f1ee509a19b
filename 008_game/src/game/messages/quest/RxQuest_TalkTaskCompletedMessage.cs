/*
 * Reports a finished talk task: taskNumber picks the task as one byte and questId names the quest.
 * The size is the id string plus 1. The byte goes first, then the string, and FromBinary reads
 * them back in that order.
 */
namespace game.messages.quest {
    public class RxQuest_TalkTaskCompletedMessage : engine.network.RxNetMessageBase {
         public System.String questId;
         /// <summary>
         /// Read back as one byte, so task numbers run 0 to 255.
         /// </summary>
         public uint taskNumber = 0;
        public const int messageId = 318;
        public const bool fixedSize = false;
        public RxQuest_TalkTaskCompletedMessage() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(questId) + 1;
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
            Write_uint8(__data, taskNumber);
            Write_String(__data,questId);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            taskNumber = Read_uint8(__data);
            questId = Read_String(__data);
        }
    }
}
