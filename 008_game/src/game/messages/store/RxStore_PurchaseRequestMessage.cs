/*
 * Request naming an offer by offerId, paired with an RxTelemetry_UIInfo whose bytes come first on
 * the wire. Size, write and read all delegate the telemetry part to that object and handle only
 * the string themselves.
 */
using flash.utils;
using engine.network;
using game.messages.telemetry;

namespace game.messages.store
{
    public class RxStore_PurchaseRequestMessage : RxNetMessageBase
    {
        // Constants
        public const int messageId = 45377;
        public const bool fixedSize = false;

        // Properties
        public string offerId;
        /// <summary>
        /// Built along with the message because GetBinarySize, ToBinary and FromBinary all call
        /// into it directly.
        /// </summary>
        public RxTelemetry_UIInfo telemetryInfo = new RxTelemetry_UIInfo();

        // Constructors
        public RxStore_PurchaseRequestMessage()
        {

        }

        // Overrides
        public override int GetBinarySize (double __referenceDate)
		{
			return RxNetMessageBase.GetSize_String(offerId) + this.telemetryInfo.GetBinarySize(__referenceDate);
		}
		
		public override int GetId ()
		{
			return messageId;
        }

        public override bool IsFixedSize ()
		{
			return fixedSize;
        }
		
		public override bool IsCompressed ()
		{
			return false;
        }
		
		public override void ToBinary (ByteArray __data, double __referenceDate)
		{
			// Telemetry bytes precede offerId; FromBinary reads them in the same order.
			telemetryInfo.ToBinary(__data, __referenceDate);
			RxNetMessageBase.Write_String(__data, offerId);
        }
		
		public override void FromBinary (ByteArray __data, double __referenceDate)
		{
			telemetryInfo.FromBinary(__data, __referenceDate);
			offerId = RxNetMessageBase.Read_String(__data);
        }
    }
}
