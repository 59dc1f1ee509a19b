/*
 * Debug request that carries three wing levels packed into four bytes. wingMilestoneLevel goes
 * first as a uint16, followed by wingPowerLevel and wingApperanceLevel as one byte each.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_DebugSetWingLevel : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// Written with Write_uint16, so its range is 0 to 65535.
        /// </summary>
        public uint wingMilestoneLevel;
        /// <summary>
        /// This field and wingApperanceLevel each take one byte, 0 to 255; 2 + 1 + 1 gives the
        /// binarySize of 4.
        /// </summary>
        public uint wingPowerLevel;
        public uint wingApperanceLevel;
        public const int messageId = 29671;
        public const int binarySize = 4;
        public const bool fixedSize = true;

        public RxSimulation_DebugSetWingLevel()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 4;
        }

        public override int GetId()
        {
            return RxSimulation_DebugSetWingLevel.messageId;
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
            engine.network.RxNetMessageBase.Write_uint16(__data, this.wingMilestoneLevel);
            engine.network.RxNetMessageBase.Write_uint8(__data, this.wingPowerLevel);
            engine.network.RxNetMessageBase.Write_uint8(__data, this.wingApperanceLevel);
        }

        /// <summary>
        /// Reads in the same order ToBinary writes. The two one-byte fields have the same width, so
        /// swapping them would exchange their values without any error.
        /// </summary>
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.wingMilestoneLevel = engine.network.RxNetMessageBase.Read_uint16(__data);
            this.wingPowerLevel = engine.network.RxNetMessageBase.Read_uint8(__data);
            this.wingApperanceLevel = engine.network.RxNetMessageBase.Read_uint8(__data);
        }
    }
}
