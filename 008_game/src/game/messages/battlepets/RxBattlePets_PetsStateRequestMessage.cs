/*
 * A message with an empty body: it writes and reads no bytes, reports size 0 and is marked
 * fixed-size, so its id is all that identifies it.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetsStateRequestMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 29550;
        public const int binarySize = 0;
        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        /// <summary>
        /// Must equal messageId; both are plain literals kept in step by hand.
        /// </summary>
        public override int GetId() { return 29550; }
        public const bool fixedSize = true;
        public override bool IsFixedSize() { return true; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
        }
    }
}
