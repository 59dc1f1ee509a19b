/*
 * Replies to a summon request by echoing its pet group, followed by a uint response code. ToBinary
 * writes the request first and FromBinary reads it first, so the order matches.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetSummonResponseMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 5592;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += request.GetBinarySize(__referenceDate);
            // The code's size varies with its value.
            size += GetSize_uintv(response);
            return (int)size;
        }

        public override int GetId() { return 5592; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            request.ToBinary(__data, __referenceDate);
            engine.network.RxNetMessageBase.Write_uintv(__data, response);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            // Decodes into the request object created at construction, so request must not be set
            // to null before a read.
            request.FromBinary(__data, __referenceDate);
            response = engine.network.RxNetMessageBase.Read_uintv(__data);
        }

        public RxBattlePets_PetSummonRequestMessage request = new RxBattlePets_PetSummonRequestMessage();
        public uint response;
    }
}
