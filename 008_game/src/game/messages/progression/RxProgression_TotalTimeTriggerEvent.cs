/*
 * Names a fired total-time trigger in a single string. The message size is that string's encoded
 * size alone, and ToBinary and FromBinary each move just this one field.
 */
namespace game.messages.progression {
    public class RxProgression_TotalTimeTriggerEvent : engine.network.RxNetMessageBase {
         /// <summary>
         /// The constructor leaves this null until it is assigned or read by FromBinary.
         /// </summary>
         public System.String trigger;
        public const int messageId = 38989;
        public const bool fixedSize = false;
        public RxProgression_TotalTimeTriggerEvent() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(trigger);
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
            Write_String(__data,trigger);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            trigger = Read_String(__data);
        }
    }
}
