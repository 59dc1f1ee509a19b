/*
 * Carries a player complaint report as three strings and serializes them for the network under
 * message id 44410. GetBinarySize sums the encoded sizes of the strings, ToBinary writes them, and
 * FromBinary reads them back in the same order: recipient, type, source.
 */
using engine.network;
using flash.utils;
namespace game.messages.telemetry
{
    public class RxTelemetry_PlayerComplaintEvent : RxNetMessageBase
    {
        public string reportSource;

        public string reportType;

        public string reportRecipient;

        public override int GetBinarySize(double __referenceDate)
        {
            return GetSize_String(reportSource) + GetSize_String(reportType) + GetSize_String(reportRecipient);
        }

        public const int messageId = 44410;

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
            // The write order differs from the field declaration order, and FromBinary must read
            // the same sequence or the values will land in the wrong fields.
            Write_String(__data, reportRecipient);
            Write_String(__data, reportType);
            Write_String(__data, reportSource);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            reportRecipient = Read_String(__data);
            reportType = Read_String(__data);
            reportSource = Read_String(__data);
        }
    }
}
