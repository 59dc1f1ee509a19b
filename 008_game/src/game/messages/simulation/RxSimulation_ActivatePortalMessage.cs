/*
 * Carries the actorId of an actor for a portal activation as a signed four-byte int, so the
 * payload is fixed at 4 bytes. ToBinary writes that id and FromBinary reads it back.
 */
namespace game.messages.simulation {
    public class RxSimulation_ActivatePortalMessage : engine.network.RxNetMessageBase {
         public int actorId = 0;
        public const int messageId = 13988;
        public const int binarySize = 4;
        public const bool fixedSize = true;
        public RxSimulation_ActivatePortalMessage() { }
        override public int GetBinarySize(double __referenceDate) {
            return 4;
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
            Write_int32(__data, actorId);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            actorId = Read_int32(__data);
        }
    }
}
