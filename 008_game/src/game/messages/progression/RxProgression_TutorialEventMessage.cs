/*
 * Reports a tutorial event: tutorialId names the tutorial, @event is a one-byte code from the
 * EVENT constants, and eventName is a free string. The size is the two strings plus 1 byte for the
 * code. ToBinary writes tutorialId, then the code, then eventName, and FromBinary reads them back
 * in exactly that order.
 */
namespace game.messages.progression {
    public class RxProgression_TutorialEventMessage : engine.network.RxNetMessageBase {
        public const System.String EVENT_NAME_STARTED = "started";
         public const uint EVENT_DEBUG_CLEAR_STATUS = 3;
         public const uint EVENT_STARTED = 0;
        public const System.String EVENT_NAME_COMPLETED = "completed";
         public const uint EVENT_COMPLETED = 1;
         public const uint EVENT_TELEMETRY = 2;
         /// <summary>
         /// Prefixed with @ because event is a C# keyword.
         /// </summary>
         public uint @event = 0;
         public System.String tutorialId;
         public System.String eventName;
        public const int messageId = 32224;
        public const bool fixedSize = false;
        public RxProgression_TutorialEventMessage() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(tutorialId) + GetSize_String(eventName) + 1;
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
            Write_String(__data,tutorialId);
            Write_uint8(__data, @event);
            Write_String(__data,eventName);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            tutorialId = Read_String(__data);
            @event = Read_uint8(__data);
            eventName = Read_String(__data);
        }
    }
}
