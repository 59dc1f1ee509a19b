/*
 * Sets a named counter on an actor: actorId picks the actor, counterName names the counter and
 * counterValue gives its signed value. The size is the name string plus 8 bytes for the two
 * four-byte ints. The ints go first, then the name, and FromBinary reads them back in the same
 * order.
 */
namespace game.messages.simulation {
    public class RxSimulation_ActorCounterUpdate : engine.network.RxNetMessageBase {
         public int actorId = 0;
         public System.String counterName;
         public int counterValue = 0;
        public const int messageId = 49573;
        public const bool fixedSize = false;
        public RxSimulation_ActorCounterUpdate() { }
        override public int GetBinarySize(double __referenceDate) {
            return GetSize_String(counterName) + 8;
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
            Write_int32(__data, actorId);
            Write_int32(__data, counterValue);
            Write_String(__data,counterName);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            actorId = Read_int32(__data);
            counterValue = Read_int32(__data);
            counterName = Read_String(__data);
        }
    }
}
