/*
 * Sends loot scaling data for a level: XP and gold scaling amounts, the level number and a
 * difficulty string. The size is the string's encoded size plus 5 fixed bytes.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerLevelLootInformation : RxNetMessageBase
    {
        public RxSimulation_PlayerLevelLootInformation() { }

        /// <summary>
        /// The 5 is 2 for scalingXpAmount and 2 for scalingGoldAmount (both uint16), plus 1 for
        /// level (uint8).
        /// </summary>
        public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.difficulty) + 5; }

        public override int GetId() { return messageId; }

        public string difficulty;

        public uint level;

        public uint scalingGoldAmount;

        public uint scalingXpAmount;

        public const int messageId = 44753;

        public override bool IsFixedSize() { return fixedSize; }

        public const bool fixedSize = false;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_uint16(__data, this.scalingXpAmount);
            Write_uint16(__data, this.scalingGoldAmount);
            Write_uint8(__data, this.level);
            // The variable-length string goes last, after all the fixed-width fields, and
            // FromBinary reads it last as well; level fits only 0–255.
            Write_String(__data, this.difficulty);
        }


        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.scalingXpAmount = Read_uint16(__data);
            this.scalingGoldAmount = Read_uint16(__data);
            this.level = Read_uint8(__data);
            this.difficulty = Read_String(__data);
        }
        
    }
}
