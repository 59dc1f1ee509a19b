/*
 * Sends an RxViewer_LaunchNotification as message 20760. It forwards size, write and read to the
 * nested object, so the payload is exactly that notification's four fields.
 */
using engine.network;
using flash.utils;
namespace game.messages.viewer
{
    public class RxViewer_GamePresentedToPlayerMessage : RxNetMessageBase
    {
        public override int GetBinarySize(double __referenceDate)
        {
            return launchNotification.GetBinarySize(__referenceDate);
        }

        public const int messageId = 20760;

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
            launchNotification.ToBinary(__data, __referenceDate);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            launchNotification.FromBinary(__data, __referenceDate);
        }

        /// <summary>
        /// Allocated at construction so FromBinary can decode into it in place. If it were set to
        /// null, all three forwarding methods would throw.
        /// </summary>
        public RxViewer_LaunchNotification launchNotification = new RxViewer_LaunchNotification();
    }
}
