/*
 * Debug command without payload; the id 39123 identifies the request, and neither serializer reads
 * or writes any bytes.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_DebugResetApprenticeQuests : engine.network.RxNetMessageBase
    {
        public const int messageId = 39123;
        /// <summary>
        /// A fixed size of 0 bytes, consistent with GetBinarySize and the empty bodies of ToBinary
        /// and FromBinary.
        /// </summary>
        public const int binarySize = 0;
        public const bool fixedSize = true;

        public RxSimulation_DebugResetApprenticeQuests()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 0;
        }

        public override int GetId()
        {
            return RxSimulation_DebugResetApprenticeQuests.messageId;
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
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
        }
    }
}
