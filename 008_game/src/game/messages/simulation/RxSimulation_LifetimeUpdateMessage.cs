/*
 * Updates the remaining lifetime of one actor. It sends lifetimeRemaining through Write_float and
 * then actorId as an int32, a fixed 8 bytes.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_LifetimeUpdateMessage : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// Held as a double that defaults to NaN, but sent as a float, so FromBinary gets back only
        /// what the four-byte float keeps.
        /// </summary>
        public double lifetimeRemaining = double.NaN;
        public int actorId;
        public const int messageId = 21468;
        /// <summary>
        /// 8 is 4 bytes for the float plus 4 for the int32, which shows Write_float uses four
        /// bytes.
        /// </summary>
        public const int binarySize = 8;
        public const bool fixedSize = true;

        public RxSimulation_LifetimeUpdateMessage()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 8;
        }

        public override int GetId()
        {
            return RxSimulation_LifetimeUpdateMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return true;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_float(__data, this.lifetimeRemaining);
            engine.network.RxNetMessageBase.Write_int32(__data, this.actorId);
        }

        /// <summary>
        /// Reads the float first and then actorId, matching ToBinary; reversing them would misread
        /// both.
        /// </summary>
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.lifetimeRemaining = engine.network.RxNetMessageBase.Read_float(__data);
            this.actorId = engine.network.RxNetMessageBase.Read_int32(__data);
        }
    }
}
