/*
 * The paid-continue success response carries no fields. Its size is fixed at zero, and ToBinary
 * and FromBinary leave the buffer untouched, so the message id 51531 is its only content.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerPaidContinueSuccessResponse : RxNetMessageBase
    {
        public RxSimulation_PlayerPaidContinueSuccessResponse() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        public const int messageId = 51531;

        public override bool IsFixedSize() { return fixedSize; }

        /// <summary>
        /// Zero bytes; IsFixedSize reports true, so every instance has this same size.
        /// </summary>
        public const int binarySize = 0;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate) { return; }

        public override void FromBinary(ByteArray __data, double __referenceDate) { return; }
        
    }
}
