/*
 * Announces that a player joined by sending only the player index, as one signed byte in a fixed
 * one-byte message.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerJoinedMessage : RxNetMessageBase
    {
        public RxSimulation_PlayerJoinedMessage() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        /// <summary>
        /// Written with Write_int8, so it must stay within -128 to 127 to arrive as sent.
        /// </summary>
        public int playerIndex;

        public const int messageId = 3279;

        public override bool IsFixedSize() { return fixedSize; }

        public const int binarySize = 1;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // This is the only field, so the sole rule is that FromBinary reads it back with
            // Read_int8.
            Write_int8(__data, this.playerIndex);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.playerIndex = Read_int8(__data);
        }
        
    }
}
