/*
 * Replies to an evolution request with the offer id, the pet group and a uint response code. On
 * the wire offerId comes first, then petGroup, then the code, which differs from the order the
 * fields are declared in. FromBinary mirrors ToBinary, and GetBinarySize sums the same three
 * parts.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetEvolutionResponseMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 55157;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(petGroup);
            size += GetSize_String(offerId);
            // The code's byte count depends on its value, through GetSize_uintv.
            size += GetSize_uintv(response);
            return (int)size;
        }

        public override int GetId() { return 55157; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_String(__data, offerId);
            engine.network.RxNetMessageBase.Write_String(__data, petGroup);
            engine.network.RxNetMessageBase.Write_uintv(__data, response);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            // Must stay in ToBinary's order; swapping these reads would put each string in the
            // other's field.
            offerId = engine.network.RxNetMessageBase.Read_String(__data);
            petGroup = engine.network.RxNetMessageBase.Read_String(__data);
            response = engine.network.RxNetMessageBase.Read_uintv(__data);
        }

        public string petGroup;
        public string offerId;
        public uint response;
    }
}
