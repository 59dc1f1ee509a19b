/*
 * Requests a paid continue, giving the expected price and currency and embedding a UI telemetry
 * record. The size is the nested record's own size plus 5 bytes. ToBinary and FromBinary place the
 * record between the price and the currency.
 */
using engine.network;
using flash.utils;
using _root;
using game.messages.telemetry;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerRequestPaidContinue : RxNetMessageBase
    {
        public RxSimulation_PlayerRequestPaidContinue() { }

        public uint expectedCurrency;

        public int expectedPrice;

        /// <summary>
        /// The 5 is 4 for the int32 expectedPrice and 1 for the uint8 expectedCurrency;
        /// __referenceDate is passed on to the nested record.
        /// </summary>
        public override int GetBinarySize(double __referenceDate) { return this.telemetryInfo.GetBinarySize(__referenceDate) + 5; }

        public override int GetId() { return messageId; }

        public const int messageId = 16574;

        public override bool IsFixedSize() { return fixedSize; }

        public const bool fixedSize = false;

        public override bool IsCompressed() { return false; }

        /// <summary>
        /// Created together with the message, so a fresh instance already has a record to size and
        /// serialize; FromBinary decodes into this existing instance.
        /// </summary>
        public RxTelemetry_UIInfo telemetryInfo = new global::game.messages.telemetry.RxTelemetry_UIInfo();

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_int32(__data, this.expectedPrice);
            this.telemetryInfo.ToBinary(__data, __referenceDate);
            Write_uint8(__data, this.expectedCurrency);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.expectedPrice = Read_int32(__data);
            this.telemetryInfo.FromBinary(__data, __referenceDate);
            this.expectedCurrency = Read_uint8(__data);
        }
        
    }
}
