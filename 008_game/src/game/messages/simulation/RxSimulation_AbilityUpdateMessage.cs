/*
 * Updates an actor's ability slots: actorId picks the actor, the basic and five special slots hold
 * two-byte ids, and simTime gives a time. The size is fixed at 20 bytes: 4 for simTime as a float,
 * 12 for six two-byte slots and 4 for actorId. The wire order is simTime, slot 5, slot 4, basic,
 * slot 2, actorId, slot 1, slot 3, and FromBinary mirrors it exactly, so any change must be made
 * on both sides.
 */
namespace game.messages.simulation {
    public class RxSimulation_AbilityUpdateMessage : engine.network.RxNetMessageBase {
         public int actorId = 0;
         public uint basicAbility = 0;
         public uint specialAbility1 = 0;
         public uint specialAbility2 = 0;
         public uint specialAbility3 = 0;
         public uint specialAbility4 = 0;
         public uint specialAbility5 = 0;
         /// <summary>
         /// Held as a double but written as a float, so it comes back with float precision.
         /// </summary>
         public double simTime = double.NaN;
        public const int messageId = 4053;
        public const int binarySize = 20;
        public const bool fixedSize = true;
        public RxSimulation_AbilityUpdateMessage() { }
        override public int GetBinarySize(double __referenceDate) {
            return binarySize;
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
            Write_float(__data, simTime);
            Write_uint16(__data, specialAbility5);
            Write_uint16(__data, specialAbility4);
            Write_uint16(__data, basicAbility);
            Write_uint16(__data, specialAbility2);
            Write_int32(__data, actorId);
            Write_uint16(__data, specialAbility1);
            Write_uint16(__data, specialAbility3);
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
            simTime = Read_float(__data);
            specialAbility5 = Read_uint16(__data);
            specialAbility4 = Read_uint16(__data);
            basicAbility = Read_uint16(__data);
            specialAbility2 = Read_uint16(__data);
            actorId = Read_int32(__data);
            specialAbility1 = Read_uint16(__data);
            specialAbility3 = Read_uint16(__data);
        }
    }
}
