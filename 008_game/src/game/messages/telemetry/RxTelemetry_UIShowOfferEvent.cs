/*
 * Records that an offer was shown, sent as message id 27904 and made of a telemetry id plus an
 * embedded RxTelemetry_UIInfo block. The id string goes first, then the nested block's seven
 * strings, which the nested object writes and reads itself.
 */
using engine.network;
using flash.utils;
namespace game.messages.telemetry
{
    public class RxTelemetry_UIShowOfferEvent : RxNetMessageBase
    {
        public string telemetryId;

        /// <summary>
        /// Allocated at construction so that FromBinary can fill it in place, and the size and
        /// write methods can call into it.
        /// </summary>
        public RxTelemetry_UIInfo telemetryInfo = new RxTelemetry_UIInfo();

        public override int GetBinarySize(double __referenceDate)
        {
            return telemetryInfo.GetBinarySize(__referenceDate) + GetSize_String(telemetryId);
        }

        public const int messageId = 27904;

        public override int GetId()
        {
            return messageId;
        }

        public const bool fixedSize = false;

        public override bool IsFixedSize()
        {
            return fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_String(__data, telemetryId);
            telemetryInfo.ToBinary(__data, __referenceDate);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            telemetryId = Read_String(__data);
            telemetryInfo.FromBinary(__data, __referenceDate);
        }
    }
}
