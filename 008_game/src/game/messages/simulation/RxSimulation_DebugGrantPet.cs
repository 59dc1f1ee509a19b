/*
 * Debug request that names one pet by its petId string; the payload is that string alone.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_DebugGrantPet : engine.network.RxNetMessageBase
    {
        public string petId;
        public const int messageId = 55419;
        /// <summary>
        /// fixedSize is false because the message length follows the length of petId.
        /// </summary>
        public const bool fixedSize = false;

        public RxSimulation_DebugGrantPet()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            // No fixed part is added, because petId is the only field; the size is whatever
            // GetSize_String reports for it.
            return engine.network.RxNetMessageBase.GetSize_String(this.petId);
        }

        public override int GetId()
        {
            return RxSimulation_DebugGrantPet.messageId;
        }

        public override bool IsFixedSize()
        {
            return false;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_String(__data, this.petId);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.petId = engine.network.RxNetMessageBase.Read_String(__data);
        }
    }
}
