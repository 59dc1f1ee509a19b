/*
 * Carries two strings, mapName and then mapExtra, as a variable-size message. GetBinarySize adds
 * up the encoded size of each string, and ToBinary and FromBinary walk the same two fields in the
 * same order.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_MapSelected : RxNetMessageBase
    {
        public RxSimulation_MapSelected() { }

        public override int GetBinarySize(double __referenceDate) { return GetSize_String(this.mapName) + GetSize_String(this.mapExtra); }

        public override int GetId() { return messageId; }

        public string mapName;

        public string mapExtra;

        public const int messageId = 55034;

        public override bool IsFixedSize() { return fixedSize; }

        public const bool fixedSize = false;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Order matters here: FromBinary reads mapName first, so swapping these two writes
            // would swap the two values on the receiving side.
            Write_String(__data, this.mapName);
            Write_String(__data, this.mapExtra);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.mapName = Read_String(__data);
            this.mapExtra = Read_String(__data);
        }
        
    }
}
