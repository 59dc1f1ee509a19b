/*
 * Debug request that carries one signed experience amount, experienceToAdd, as a single int32.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_DebugAddExperience : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// No range check happens here; any int32 value, including zero or a negative one, is
        /// written and read back as is.
        /// </summary>
        public int experienceToAdd;
        public const int messageId = 38599;
        /// <summary>
        /// Matches GetBinarySize and the single Write_int32 in ToBinary; a second field would mean
        /// changing all three.
        /// </summary>
        public const int binarySize = 4;
        public const bool fixedSize = true;

        public RxSimulation_DebugAddExperience()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 4;
        }

        public override int GetId()
        {
            return RxSimulation_DebugAddExperience.messageId;
        }

        public override bool IsFixedSize()
        {
            return true;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_int32(__data, this.experienceToAdd);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.experienceToAdd = engine.network.RxNetMessageBase.Read_int32(__data);
        }
    }
}
