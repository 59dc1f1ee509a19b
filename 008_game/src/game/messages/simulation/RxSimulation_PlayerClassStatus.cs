/*
 * Takes a snapshot of one player's class state: the current class, levels per class, character
 * types, promotion progress, unlocked-class bit flags and four title lists. The size adds each
 * array's encoded size to 3 bytes for the scalar fields. ToBinary and FromBinary visit the eleven
 * fields in one shared order that is unrelated to the declaration order. FromBinary fills the
 * existing vectors in place and assigns the scalars directly.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerClassStatus : RxNetMessageBase
    {
        public RxSimulation_PlayerClassStatus() { }

        public int playerIndex;

        /// <summary>
        /// Sent through the uint8 array writer and sized with GetSize_uint8_array, as is
        /// characterTypes.
        /// </summary>
        public Vector<uint> classLevels = new Vector<uint>(0u, false);

        public uint currentClass;

        public Vector<uint> characterTypes = new Vector<uint>(0u, false);

        public uint unlockedClassFlags;

        /// <summary>
        /// The promotion vectors use the uint16 array writer and size helper, unlike classLevels
        /// and characterTypes.
        /// </summary>
        public Vector<uint> promotionLevels = new Vector<uint>(0u, false);

        public Vector<uint> promotionMaxLevels = new Vector<uint>(0u, false);

        public Vector<string> activeTitles = new Vector<string>(0u, false);

        public Vector<string> knightTitles = new Vector<string>(0u, false);

        public Vector<string> archerTitles = new Vector<string>(0u, false);

        public Vector<string> wizardTitles = new Vector<string>(0u, false);

        /// <summary>
        /// The 3 covers currentClass (uint8), playerIndex (int8) and unlockedClassFlags (uint8).
        /// Each vector contributes through its own size helper, so adding a field means changing
        /// this sum, ToBinary and FromBinary together.
        /// </summary>
        public override int GetBinarySize(double __referenceDate) { return GetSize_uint8_array(this.classLevels) + GetSize_uint8_array(this.characterTypes) + GetSize_uint16_array(this.promotionLevels) + GetSize_uint16_array(this.promotionMaxLevels) + GetSize_String_array(this.activeTitles) + GetSize_String_array(this.knightTitles) + GetSize_String_array(this.archerTitles) + GetSize_String_array(this.wizardTitles) + 3; }

        public override int GetId() { return messageId; }

        public const int messageId = 21344;

        public override bool IsFixedSize() { return fixedSize; }

        public const bool fixedSize = false;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // This sequence is the wire format: FromBinary repeats it call for call, so moving a
            // single line breaks decoding of every field after it.
            Write_uint16_array(__data, this.promotionMaxLevels);
            Write_uint16_array(__data, this.promotionLevels);
            Write_String_array(__data, this.wizardTitles);
            Write_String_array(__data, this.knightTitles);
            Write_String_array(__data, this.activeTitles);
            Write_uint8_array(__data, this.characterTypes);
            Write_String_array(__data, this.archerTitles);
            Write_uint8(__data, this.currentClass);
            Write_uint8_array(__data, this.classLevels);
            Write_int8(__data, this.playerIndex);
            Write_uint8(__data, this.unlockedClassFlags);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            Read_uint16_array(__data, this.promotionMaxLevels);
            Read_uint16_array(__data, this.promotionLevels);
            Read_String_array(__data, this.wizardTitles);
            Read_String_array(__data, this.knightTitles);
            Read_String_array(__data, this.activeTitles);
            Read_uint8_array(__data, this.characterTypes);
            Read_String_array(__data, this.archerTitles);
            this.currentClass = Read_uint8(__data);
            Read_uint8_array(__data, this.classLevels);
            this.playerIndex = Read_int8(__data);
            this.unlockedClassFlags = Read_uint8(__data);
        }
        
    }
}
