/*
 * Reports the end of a level: status gives the outcome, failedQuest names a quest, and
 * scoreResultsSent is a one-byte value. The size is the string plus 2 for the two single-byte
 * fields. They are written as scoreResultsSent, status, then failedQuest, and FromBinary reads
 * them back in that order.
 */
namespace game.messages.quest {
    public class RxQuest_LevelComplete : engine.network.RxNetMessageBase {
         public uint scoreResultsSent = 0;
         public System.String failedQuest;
         /// <summary>
         /// status travels as one byte while quest states travel as two, so only states up to 255
         /// come back intact through this message.
         /// </summary>
         public uint status = 0;
        public const int messageId = 22840;
        public const bool fixedSize = false;
        /// <summary>
        /// The level's outcome in status, coded as the quest states are (RxQuest_QuestStateChanged).
        /// </summary>
        public const uint STATUS_SUCCESS = RxQuest_QuestStateChanged.STATE_COMPLETE;
        public const uint STATUS_FAILED = RxQuest_QuestStateChanged.STATE_FAILED;
        public RxQuest_LevelComplete() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(failedQuest) + 2;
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
            Write_uint8(__data, scoreResultsSent);
            Write_uint8(__data, status);
            Write_String(__data,failedQuest);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            scoreResultsSent = Read_uint8(__data);
            status = Read_uint8(__data);
            failedQuest = Read_String(__data);
        }
    }
}
