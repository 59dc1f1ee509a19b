/*
 * Sends a single flags byte whose only named bit is FLAG_ENABLE, in a message fixed at 1 byte.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_OnSwfHide : RxNetMessageBase
    {
        public RxSimulation_OnSwfHide() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        /// <summary>
        /// Bit value 1 within flags: flags 1 sets it and flags 0 leaves it clear.
        /// </summary>
        public const uint FLAG_ENABLE = 1u;

        public uint flags;

        public const int messageId = 46566;

        public override bool IsFixedSize() { return fixedSize; }

        public const int binarySize = 1;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The uint field is written as one byte, matching binarySize 1, so bits above the low
            // eight cannot be carried.
            Write_uint8(__data, this.flags);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.flags = Read_uint8(__data);
        }
        
    }
}
