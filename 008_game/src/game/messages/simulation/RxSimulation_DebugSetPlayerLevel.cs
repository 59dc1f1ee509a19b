/*
 * Debug request that sets the player's level to the value in level, sent as a single byte.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_DebugSetPlayerLevel : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// Held as a uint but written with Write_uint8, so only 0 to 255 can be carried; that
        /// single byte is why binarySize is 1.
        /// </summary>
        public uint level;
        public const int messageId = 48085;
        public const int binarySize = 1;
        public const bool fixedSize = true;

        public RxSimulation_DebugSetPlayerLevel()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 1;
        }

        public override int GetId()
        {
            return RxSimulation_DebugSetPlayerLevel.messageId;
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
            engine.network.RxNetMessageBase.Write_uint8(__data, this.level);
        }

        /// <summary>
        /// Read_uint8 supplies the value, so a level read back here never exceeds 255.
        /// </summary>
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.level = engine.network.RxNetMessageBase.Read_uint8(__data);
        }
    }
}
