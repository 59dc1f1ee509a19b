/*
 * Reports which character type a given player has selected, in a fixed two-byte message: a signed
 * byte for the player index followed by an unsigned byte for the type.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerCharacterTypeUpdate : RxNetMessageBase
    {
        public RxSimulation_PlayerCharacterTypeUpdate() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        /// <summary>
        /// Written as int8, so only -128 to 127 survive the trip.
        /// </summary>
        public int playerIndex;

        public uint selectedCharacterType;

        public const int messageId = 53321;

        public override bool IsFixedSize() { return fixedSize; }

        public const int binarySize = 2;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_int8(__data, this.playerIndex);
            // Type values above 255 do not fit in the single byte that binarySize 2 leaves for
            // this field.
            Write_uint8(__data, this.selectedCharacterType);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.playerIndex = Read_int8(__data);
            this.selectedCharacterType = Read_uint8(__data);
        }
        
    }
}
