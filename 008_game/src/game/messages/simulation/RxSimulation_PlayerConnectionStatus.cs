/*
 * Reports a player's connection and idle timers in a fixed nine-byte message: a 4-byte float, the
 * player index byte, then another 4-byte float.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerConnectionStatus : RxNetMessageBase
    {
        public RxSimulation_PlayerConnectionStatus() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        public int playerIndex;

        public const int messageId = 41894;

        public override bool IsFixedSize() { return fixedSize; }

        public const int binarySize = 9;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        /// <summary>
        /// Defaults to NaN, so a message sent without setting the timers carries NaN rather than
        /// zero.
        /// </summary>
        public double connectionTimer = double.NaN;

        public double idleTimer = double.NaN;

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The timers are held as doubles but written as 4-byte floats, so received values can
            // lose precision; binarySize 9 is 4 + 1 + 4.
            Write_float(__data, this.connectionTimer);
            Write_int8(__data, this.playerIndex);
            Write_float(__data, this.idleTimer);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.connectionTimer = Read_float(__data);
            this.playerIndex = Read_int8(__data);
            this.idleTimer = Read_float(__data);
        }
        
    }
}
