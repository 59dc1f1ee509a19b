/*
 * A network message with id 1247 that carries no fields. Its size is fixed at zero bytes, and
 * ToBinary and FromBinary return without touching the buffer, so the id alone is what the receiver
 * sees.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_MapLoaded : RxNetMessageBase
    {
        public RxSimulation_MapLoaded() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        public const int messageId = 1247;

        public override bool IsFixedSize() { return fixedSize; }

        /// <summary>
        /// Zero because there are no fields, and GetBinarySize returns this constant unchanged.
        /// </summary>
        public const int binarySize = 0;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate) { return; }

        public override void FromBinary(ByteArray __data, double __referenceDate) { return; }
        
    }
}
