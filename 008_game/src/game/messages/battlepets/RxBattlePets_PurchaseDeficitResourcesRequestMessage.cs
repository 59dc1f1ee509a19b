/*
 * Requests the purchase of deficit resources for a pet group under an offer id, with UI telemetry
 * attached. ToBinary writes offerId, then petGroup, then the RxTelemetry_UIInfo block, and
 * FromBinary reads the same sequence. GetBinarySize sums both strings and the telemetry object's
 * own size.
 */
using game.messages.telemetry;

namespace game.messages.battlepets
{
    public class RxBattlePets_PurchaseDeficitResourcesRequestMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 48736;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(petGroup);
            size += GetSize_String(offerId);
            size += telemetryInfo.GetBinarySize(__referenceDate);
            return (int)size;
        }

        public override int GetId() { return 48736; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_String(__data, offerId);
            engine.network.RxNetMessageBase.Write_String(__data, petGroup);
            telemetryInfo.ToBinary(__data, __referenceDate);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            // Must match ToBinary's order; reading petGroup first would swap the two strings.
            offerId = engine.network.RxNetMessageBase.Read_String(__data);
            petGroup = engine.network.RxNetMessageBase.Read_String(__data);
            // Decodes into the telemetry object created with the message, so telemetryInfo must
            // not be null.
            telemetryInfo.FromBinary(__data, __referenceDate);
        }

        public string petGroup;
        public string offerId;
        public RxTelemetry_UIInfo telemetryInfo = new RxTelemetry_UIInfo();
    }
}
