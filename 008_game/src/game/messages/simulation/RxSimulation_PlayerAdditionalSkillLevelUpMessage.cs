/*
 * Reports what one player was granted: gold, skill points and a list of item names. The size is
 * the string array's encoded size plus 4 fixed bytes. FromBinary reads the fields in exactly the
 * order ToBinary writes them, and that order differs from the declaration order.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerAdditionalSkillLevelUpMessage : RxNetMessageBase
    {
        public RxSimulation_PlayerAdditionalSkillLevelUpMessage() { }

        public int playerIndex;

        public uint skillPointsGranted;

        public uint goldGranted;

        public Vector<string> itemsGranted = new Vector<string>(0u, false);

        /// <summary>
        /// The 4 is 2 bytes for goldGranted (uint16), 1 for skillPointsGranted (uint8) and 1 for
        /// playerIndex (int8).
        /// </summary>
        public override int GetBinarySize(double __referenceDate) { return GetSize_String_array(this.itemsGranted) + 4; }

        public override int GetId() { return messageId; }

        public const int messageId = 48283;

        public override bool IsFixedSize() { return fixedSize; }

        public const bool fixedSize = false;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_uint16(__data, this.goldGranted);
            Write_String_array(__data, this.itemsGranted);
            Write_uint8(__data, this.skillPointsGranted);
            Write_int8(__data, this.playerIndex);
        }


        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.goldGranted = Read_uint16(__data);
            // Passes the existing itemsGranted vector to the reader instead of assigning a new
            // one; the skill points and player index follow it on the wire.
            Read_String_array(__data, this.itemsGranted);
            this.skillPointsGranted = Read_uint8(__data);
            this.playerIndex = Read_int8(__data);
        }
        
    }
}
