/*
 * Debug request that carries one signed amount of apprentice XP, xpToAdd, as a single int32.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_DebugAddApprenticeXP : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// Nothing in this class bounds the value, so zero or negative amounts go through
        /// unchanged.
        /// </summary>
        public int xpToAdd;
        public const int messageId = 31941;
        /// <summary>
        /// binarySize, GetBinarySize and IsFixedSize agree: the payload is always exactly the four
        /// bytes of xpToAdd.
        /// </summary>
        public const int binarySize = 4;
        public const bool fixedSize = true;

        public RxSimulation_DebugAddApprenticeXP()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 4;
        }

        public override int GetId()
        {
            return RxSimulation_DebugAddApprenticeXP.messageId;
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
            engine.network.RxNetMessageBase.Write_int32(__data, this.xpToAdd);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.xpToAdd = engine.network.RxNetMessageBase.Read_int32(__data);
        }
    }
}
