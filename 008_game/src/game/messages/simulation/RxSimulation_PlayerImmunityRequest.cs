/*
 * Requests a change in immunity through a single flags byte whose only named bit is FLAG_ENABLE,
 * in a message fixed at one byte.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerImmunityRequest : RxNetMessageBase
    {
        public RxSimulation_PlayerImmunityRequest() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        /// <summary>
        /// Bit value 1: flags 1 sets it and flags 0 leaves it clear.
        /// </summary>
        public const uint FLAG_ENABLE = 1u;

        public uint flags;

        public const int messageId = 61633;

        public override bool IsFixedSize() { return fixedSize; }

        public const int binarySize = 1;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The uint flags field is sent in one byte, so only its low eight bits fit.
            Write_uint8(__data, this.flags);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.flags = Read_uint8(__data);
        }
        
    }
}
