/*
 * Replies to a fusion request with a uint response code followed by an echo of all the request's
 * fields. Here the code is written before the request, and FromBinary reads them in the same
 * order.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetFusionResponseMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 8904;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += request.GetBinarySize(__referenceDate);
            // Adds the code's value-dependent size to the nested request's size, which covers its
            // two strings and five fixed bytes through its own GetBinarySize.
            size += GetSize_uintv(response);
            return (int)size;
        }

        public override int GetId() { return 8904; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_uintv(__data, response);
            request.ToBinary(__data, __referenceDate);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            response = engine.network.RxNetMessageBase.Read_uintv(__data);
            request.FromBinary(__data, __referenceDate);
        }

        public RxBattlePets_PetFusionRequestMessage request = new RxBattlePets_PetFusionRequestMessage();
        public uint response;
    }
}
