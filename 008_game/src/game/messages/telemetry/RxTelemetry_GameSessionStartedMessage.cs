/*
 * Fixed one-byte telemetry message carrying only the isFirstTime flag; size, write and read all
 * deal with that single boolean.
 */
using flash.utils;
using engine.network;

namespace game.messages.telemetry
{
    public class RxTelemetry_GameSessionStartedMessage : RxNetMessageBase
    {
        // Constants
        public const int messageId = 26891;
        public const int binarySize = 1;
        public const bool fixedSize = true;

        // Properties        
        public bool isFirstTime;

        // Constructors
        public RxTelemetry_GameSessionStartedMessage()
        {
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            // Matches binarySize: one byte for isFirstTime.
            return 1;
        }

        public override int GetId()
        {
            return RxTelemetry_GameSessionStartedMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return RxTelemetry_GameSessionStartedMessage.fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Written with Write_boolean and read back with Read_boolean at the same position.
            RxNetMessageBase.Write_boolean(__data, isFirstTime);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            isFirstTime = RxNetMessageBase.Read_boolean(__data);
        }
    }
}
