/*
 * Returns the result of a map selection as a one-byte flags field followed by the map name and a
 * reason string. The size is the two string sizes plus 1 for the flags byte. FromBinary reads the
 * fields in the same order that ToBinary writes them.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_MapSelectedResponse : RxNetMessageBase
    {
        public RxSimulation_MapSelectedResponse() { }

        public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.mapName) + GetSize_String(this.mapReason) + 1; }

        public override int GetId() { return messageId; }

        public string mapName;

        /// <summary>
        /// Bit value 1 within flags; test it with flags &amp; FLAG_PERSISTED_LOCATION.
        /// </summary>
        public const uint FLAG_PERSISTED_LOCATION = 1u;

        public string mapReason;

        public uint flags;

        public const int messageId = 25224;

        public override bool IsFixedSize() { return fixedSize; }

        public const bool fixedSize = false;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Flags go first on the wire even though the field is declared later, and only values
            // 0–255 fit in its single byte.
            Write_uint8(__data, this.flags);
            Write_String(__data, this.mapName);
            Write_String(__data, this.mapReason);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.flags = Read_uint8(__data);
            this.mapName = Read_String(__data);
            this.mapReason = Read_String(__data);
        }
        
    }
}
