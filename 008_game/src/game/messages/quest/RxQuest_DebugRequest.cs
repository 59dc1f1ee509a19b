/*
 * Asks for a debug operation on a quest. operation is a one-byte code, with OP_INCREMENT_TASK the
 * only one defined; questId names the quest; incrAmount is a signed four-byte amount. The size is
 * the id string plus 5, one byte for operation and four for incrAmount. Fields go out as
 * operation, questId, incrAmount and are read back in that order.
 */
namespace game.messages.quest {
    public class RxQuest_DebugRequest : engine.network.RxNetMessageBase {
         public const uint OP_INCREMENT_TASK = 0;
         public System.String questId;
         public uint operation = 0;
         public int incrAmount = 0;
        public const int messageId = 32647;
        public const bool fixedSize = false;
        public RxQuest_DebugRequest() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(questId) + 5;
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
            Write_uint8(__data, operation);
            Write_String(__data,questId);
            Write_int32(__data, incrAmount);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            operation = Read_uint8(__data);
            questId = Read_String(__data);
            incrAmount = Read_int32(__data);
        }
    }
}
