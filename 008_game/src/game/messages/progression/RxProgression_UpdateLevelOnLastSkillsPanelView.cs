/*
 * Carries no payload: the size is a fixed 0 bytes and ToBinary and FromBinary write and read
 * nothing. The message id returned by GetId is all it conveys.
 */
namespace game.messages.progression {
    public class RxProgression_UpdateLevelOnLastSkillsPanelView : engine.network.RxNetMessageBase {
             public const int messageId = 49312;
        public const int binarySize = 0;
        public const bool fixedSize = true;
        public RxProgression_UpdateLevelOnLastSkillsPanelView() { }
        override public int GetBinarySize(double __referenceDate) {
            return 0;
        }
        override public int GetId() {
            return messageId;
        }
        override public bool IsFixedSize() {
            return true;
        }
        override public bool IsCompressed() {
            return false;
        }
        /// <summary>
        /// Adding a field here would also require binarySize, GetBinarySize and FromBinary to
        /// change to match.
        /// </summary>
        override public void ToBinary(flash.utils.ByteArray __data, double __referenceDate) {
        }
        override public void FromBinary(flash.utils.ByteArray __data, double __referenceDate) {
        }
    }
}
