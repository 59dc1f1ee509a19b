/*
 * Reports a quest's state with its task progress. state is a two-byte code from the STATE
 * constants, taskProgess is a signed four-byte count and questId is a string, so the size is the
 * string plus 6. They are written as state, taskProgess, questId and read back in that order.
 */
namespace game.messages.quest {
    public class RxQuest_QuestStateChanged : engine.network.RxNetMessageBase {
         /// <summary>
         /// The codes are 0, 1, 2 and 4, with no 3 defined; RxQuest_LevelComplete reuses 2 and 4
         /// for its status.
         /// </summary>
         public const uint STATE_COMPLETE = 2;
         public const uint STATE_IN_PROGRESS = 1;
         public const uint STATE_HIDDEN = 0;
         public const uint STATE_FAILED = 4;
         public System.String questId;
         public int taskProgess = 0;
         public uint state = 0;
        public const int messageId = 47676;
        public const bool fixedSize = false;
        public RxQuest_QuestStateChanged() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(questId) + 6;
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
            Write_uint16(__data, state);
            Write_int32(__data, taskProgess);
            Write_String(__data,questId);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            state = Read_uint16(__data);
            taskProgess = Read_int32(__data);
            questId = Read_String(__data);
        }
    }
}
