/*
 * Reports a player's level-up and what it granted: platinum, gold, skill points, item names and
 * the new level. The size is the item array's encoded size plus 6 fixed bytes. Both directions use
 * the same field order, which differs from the declaration order.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerLevelUpMessage : RxNetMessageBase
    {
        public RxSimulation_PlayerLevelUpMessage() { }

        public int playerIndex;

        public Vector<string> itemsGranted = new Vector<string>(0u, false);

        public uint newLevel;

        public uint goldGranted;

        public uint skillPointsGranted;

        public uint platinumGranted;

        /// <summary>
        /// The 6 is 1 byte each for platinumGranted, playerIndex, newLevel and skillPointsGranted,
        /// plus 2 for the uint16 goldGranted.
        /// </summary>
        public override int GetBinarySize(double __referenceDate) { return GetSize_String_array(this.itemsGranted) + 6; }

        public override int GetId() { return messageId; }

        public const int messageId = 57659;

        public override bool IsFixedSize() { return fixedSize; }

        public const bool fixedSize = false;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_uint8(__data, this.platinumGranted);
            Write_int8(__data, this.playerIndex);
            Write_String_array(__data, this.itemsGranted);
            Write_uint8(__data, this.newLevel);
            Write_uint16(__data, this.goldGranted);
            Write_uint8(__data, this.skillPointsGranted);
        }


        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.platinumGranted = Read_uint8(__data);
            this.playerIndex = Read_int8(__data);
            // The item array sits between fixed fields, so newLevel, goldGranted and
            // skillPointsGranted decode correctly only after the array has been read in full. It
            // fills the existing vector in place.
            Read_String_array(__data, this.itemsGranted);
            this.newLevel = Read_uint8(__data);
            this.goldGranted = Read_uint16(__data);
            this.skillPointsGranted = Read_uint8(__data);
        }
        
    }
}
