/*
 * A message with no payload: ToBinary and FromBinary touch no bytes, so GetBinarySize returns 0
 * and IsFixedSize returns true.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_DebugClearAllPetState : engine.network.RxNetMessageBase
    {
        public const int messageId = 30251;
        public const int binarySize = 0;
        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        /// <summary>
        /// Kept equal to messageId by hand; since the message carries no fields, this id is all it
        /// conveys.
        /// </summary>
        public override int GetId() { return 30251; }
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
