/*
 * Carries an immunity time and flags for one player in a fixed six-byte message: a 4-byte float
 * time, a flags byte and the player index byte.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerImmunityTimerMessage : RxNetMessageBase
    {
        public RxSimulation_PlayerImmunityTimerMessage() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        /// <summary>
        /// Bit values within flags: FLAG_INITIAL is 1 and FLAG_CLIENT is 2, so setting both gives
        /// flags 3.
        /// </summary>
        public const uint FLAG_INITIAL = 1u;

        public const uint FLAG_CLIENT = 2u;

        public int playerIndex;

        public uint flags;

        public const int messageId = 759;

        public override bool IsFixedSize() { return fixedSize; }

        public const int binarySize = 6;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        /// <summary>
        /// Defaults to NaN and is narrowed to a 4-byte float on the wire, which accounts for 4 of
        /// the 6 bytes.
        /// </summary>
        public double time = double.NaN;

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_float(__data, this.time);
            Write_uint8(__data, this.flags);
            Write_int8(__data, this.playerIndex);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.time = Read_float(__data);
            this.flags = Read_uint8(__data);
            this.playerIndex = Read_int8(__data);
        }
        
    }
}
