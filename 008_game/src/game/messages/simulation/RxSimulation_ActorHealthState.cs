/*
 * Holds an actor's health and maximum health as doubles plus a two-byte stateId, a fixed 8 + 8 + 2
 * = 18 bytes. FromBinary reads health, healthMax and stateId in the order ToBinary writes them.
 */
namespace game.messages.simulation {
    public class RxSimulation_ActorHealthState : engine.network.RxNetMessageBase {
         /// <summary>
         /// 65535 is the largest value the two-byte stateId holds; INVALID_STATE_ID, 0, is also the
         /// field's default.
         /// </summary>
         public const uint STATE_ID_MASK = 65535;
         public uint stateId = 0;
         public const uint INVALID_STATE_ID = 0;
         public double health = double.NaN;
         public double healthMax = double.NaN;
        public const int binarySize = 18;
        public const bool fixedSize = true;
         public RxSimulation_ActorHealthState() { }
        override public void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
            Write_double(__data, health);
            Write_double(__data, healthMax);
            Write_uint16(__data, stateId);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            health = Read_double(__data);
            healthMax = Read_double(__data);
            stateId = Read_uint16(__data);
        }
    }
}
