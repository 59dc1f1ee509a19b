/*
 * Pickup request that names one actor by actorId; the payload is that one int32, 4 bytes in all.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_ItemPickupRequestMessage : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// The only field, so ToBinary and FromBinary each touch exactly this int32.
        /// </summary>
        public int actorId;
        public const int messageId = 29822;
        /// <summary>
        /// Matches GetBinarySize and IsFixedSize returning true; adding a field would break all
        /// three together.
        /// </summary>
        public const int binarySize = 4;
        public const bool fixedSize = true;

        public RxSimulation_ItemPickupRequestMessage()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 4;
        }

        public override int GetId()
        {
            return RxSimulation_ItemPickupRequestMessage.messageId;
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
            engine.network.RxNetMessageBase.Write_int32(__data, this.actorId);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.actorId = engine.network.RxNetMessageBase.Read_int32(__data);
        }
    }
}
