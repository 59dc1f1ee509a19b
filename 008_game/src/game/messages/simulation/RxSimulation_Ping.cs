/*
 * Carries only a ping identifier, in a fixed two-byte message that ToBinary and FromBinary write
 * and read as one field.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_Ping : RxNetMessageBase
    {
        public RxSimulation_Ping() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        /// <summary>
        /// Sent as a 16-bit value, so identifiers must stay within 0–65535 to arrive as sent;
        /// binarySize 2 reflects this single field.
        /// </summary>
        public uint pingId;

        public const int messageId = 12796;

        public override bool IsFixedSize() { return fixedSize; }

        public const int binarySize = 2;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_uint16(__data, this.pingId);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.pingId = Read_uint16(__data);
        }
        
    }
}
