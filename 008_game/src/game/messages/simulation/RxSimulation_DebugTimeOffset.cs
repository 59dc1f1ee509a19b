/*
 * Debug request that carries a signed time offset in timeOffsetInMinutes as one int32.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_DebugTimeOffset : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// Signed, so negative offsets can be sent as well as positive ones.
        /// </summary>
        public int timeOffsetInMinutes;
        public const int messageId = 28982;
        /// <summary>
        /// Four bytes for the single int32, matching GetBinarySize and IsFixedSize returning true.
        /// </summary>
        public const int binarySize = 4;
        public const bool fixedSize = true;

        public RxSimulation_DebugTimeOffset()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 4;
        }

        public override int GetId()
        {
            return RxSimulation_DebugTimeOffset.messageId;
        }

        public override bool IsFixedSize()
        {
            return true;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        /// <summary>
        /// The only write, so the whole payload is this value.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_int32(__data, this.timeOffsetInMinutes);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.timeOffsetInMinutes = engine.network.RxNetMessageBase.Read_int32(__data);
        }
    }
}
