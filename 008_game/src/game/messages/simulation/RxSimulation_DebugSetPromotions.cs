/*
 * Debug request carrying one promotions count, sent as a two-byte unsigned value.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_DebugSetPromotions : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// Held as a uint but written with Write_uint16, so only 0 to 65535 can be carried; hence
        /// the binarySize of 2.
        /// </summary>
        public uint promotions;
        public const int messageId = 3714;
        public const int binarySize = 2;
        public const bool fixedSize = true;

        public RxSimulation_DebugSetPromotions()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 2;
        }

        public override int GetId()
        {
            return RxSimulation_DebugSetPromotions.messageId;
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
            engine.network.RxNetMessageBase.Write_uint16(__data, this.promotions);
        }

        /// <summary>
        /// Reads the same two bytes ToBinary writes; the value comes back within 0 to 65535.
        /// </summary>
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.promotions = engine.network.RxNetMessageBase.Read_uint16(__data);
        }
    }
}
