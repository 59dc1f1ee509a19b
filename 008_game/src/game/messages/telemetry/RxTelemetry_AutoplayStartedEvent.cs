/*
 * Telemetry event carrying a single mapId string. Its size is just that string's encoded size,
 * which varies with the text, so it is not fixed-size; it is not compressed either.
 */
using flash.utils;
using engine.network;

namespace game.messages.telemetry
{
    public class RxTelemetry_AutoplayStartedEvent : RxNetMessageBase
    {
        // Constants
        public const int messageId = 46402;
        public const bool fixedSize = false;

        // Properties
        public string mapId;

        // Constructors
        public RxTelemetry_AutoplayStartedEvent()
        {
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            return RxNetMessageBase.GetSize_String(mapId);
        }

        public override int GetId()
        {
            return RxTelemetry_AutoplayStartedEvent.messageId;
        }

        public override bool IsFixedSize()
        {
            return RxTelemetry_AutoplayStartedEvent.fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // The only field; FromBinary takes it from the same position.
            RxNetMessageBase.Write_String(__data, mapId);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            mapId = RxNetMessageBase.Read_String(__data);
        }
    }
}
