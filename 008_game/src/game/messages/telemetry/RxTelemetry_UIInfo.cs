/*
 * Bundles seven UI context strings that describe where a telemetry event happened, and has no
 * message id of its own. RxTelemetry_UIShowOfferEvent embeds it and hands size, write and read
 * calls to it. On the wire the strings go in this order: mission, vendor, panel, aisle, element,
 * context, offer.
 */
using engine.network;
using flash.utils;
namespace game.messages.telemetry
{
    public class RxTelemetry_UIInfo : RxNetMessageBase
    {
        public string contextId;

        public string panelId;

        public string elementId;

        public string vendorId;

        public string offerId;

        public string aisleName;

        public string missionId;

        public override int GetBinarySize(double __referenceDate)
        {
            // This is only a sum of per-string sizes, so it stays correct as long as it covers the
            // same seven fields that ToBinary writes.
            return GetSize_String(contextId) + GetSize_String(panelId) + GetSize_String(elementId) + GetSize_String(vendorId) + GetSize_String(offerId) + GetSize_String(aisleName) + GetSize_String(missionId);
        }

        public const bool fixedSize = false;

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_String(__data, missionId);
            Write_String(__data, vendorId);
            Write_String(__data, panelId);
            Write_String(__data, aisleName);
            Write_String(__data, elementId);
            Write_String(__data, contextId);
            Write_String(__data, offerId);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            // Must follow ToBinary's sequence exactly, because the strings carry no field tags.
            missionId = Read_String(__data);
            vendorId = Read_String(__data);
            panelId = Read_String(__data);
            aisleName = Read_String(__data);
            elementId = Read_String(__data);
            contextId = Read_String(__data);
            offerId = Read_String(__data);
        }
    }
}
