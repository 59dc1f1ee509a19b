/*
 * Telemetry report of an operation on a mission: missionId, a one-byte operation code and mapId.
 * The two strings make its size vary. The operation code sits between the strings on the wire, so
 * both sides must keep that order.
 */
using flash.utils;
using engine.network;

namespace game.messages.telemetry
{
    public class RxTelemetry_MissionOperation : RxNetMessageBase
    {
        // Constants
        public const int messageId = 60327;
        public const bool fixedSize = false;
        /// <summary>
        /// Activation refused (no mission on a bounty map). Nothing fixes its code; it follows the
        /// highest code the client sends elsewhere (4, closing the activate dialog).
        /// </summary>
        public const uint OP_CANNOT_ACTIVATE = 5;

        // Properties
        public string missionId;
        public string mapId;
        /// <summary>
        /// Written with Write_uint8, so it takes one byte; OP_CANNOT_ACTIVATE (5) is a value
        /// defined for it.
        /// </summary>
        public uint operation;

        // Constructors
        public RxTelemetry_MissionOperation()
        {
        }

        // Overrides
        public override int GetBinarySize(double __referenceDate)
        {
            // Trailing 1 is the operation byte.
            return RxNetMessageBase.GetSize_String(missionId) + RxNetMessageBase.GetSize_String(mapId) + 1;
        }

        public override int GetId()
        {
            return RxTelemetry_MissionOperation.messageId;
        }

        public override bool IsFixedSize()
        {
            return RxTelemetry_MissionOperation.fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Order is missionId, operation, mapId; FromBinary reads the same three fields in this
            // order.
            RxNetMessageBase.Write_String(__data, missionId);
            RxNetMessageBase.Write_uint8(__data, operation);
            RxNetMessageBase.Write_String(__data, mapId);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            missionId = RxNetMessageBase.Read_String(__data);
            operation = RxNetMessageBase.Read_uint8(__data);
            mapId = RxNetMessageBase.Read_String(__data);
        }
    }
}
