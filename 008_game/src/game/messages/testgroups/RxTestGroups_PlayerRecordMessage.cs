/*
 * Wraps an RxTestGroups_PlayerRecord as network message 24077. It forwards size, write and read
 * calls to the record, so the payload on the wire is just the record's test list.
 */
using engine.network;
using flash.utils;
namespace game.messages.testgroups
{
    public class RxTestGroups_PlayerRecordMessage : RxNetMessageBase
    {
        public override int GetBinarySize(double __referenceDate)
        {
            return playerRecord.GetBinarySize(__referenceDate);
        }

        public const int messageId = 24077;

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
            playerRecord.ToBinary(__data, __referenceDate);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            playerRecord.FromBinary(__data, __referenceDate);
        }

        /// <summary>
        /// Built up front so an incoming message can be decoded straight into it. GetBinarySize and
        /// ToBinary also depend on it being non-null.
        /// </summary>
        public RxTestGroups_PlayerRecord playerRecord = new RxTestGroups_PlayerRecord();
    }
}
