/*
 * Answer to a pickup request: the actor's id followed by a one-byte response code, 5 bytes fixed.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_ItemPickupResponseMessage : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// response takes one of these codes, 0 to 3. 0 is success and each nonzero code names a
        /// reason; for example, 1 is a full inventory.
        /// </summary>
        public const uint RESPONSE_REMOTELY_COLLECTED = 3u;
        public const uint RESPONSE_SUCCESS = 0u;
        public const uint RESPONSE_INVALID_ITEM = 2u;
        public const uint RESPONSE_INVENTORY_FULL = 1u;
        public uint response;
        public int actorId;
        public const int messageId = 54776;
        /// <summary>
        /// 5 is 4 bytes for the actorId int32 plus 1 for the response byte.
        /// </summary>
        public const int binarySize = 5;
        public const bool fixedSize = true;

        public RxSimulation_ItemPickupResponseMessage()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            return 5;
        }

        public override int GetId()
        {
            return RxSimulation_ItemPickupResponseMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return true;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        /// <summary>
        /// actorId is written first and response second, and FromBinary reads them in that same
        /// order.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_int32(__data, this.actorId);
            engine.network.RxNetMessageBase.Write_uint8(__data, this.response);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.actorId = engine.network.RxNetMessageBase.Read_int32(__data);
            this.response = engine.network.RxNetMessageBase.Read_uint8(__data);
        }
    }
}
