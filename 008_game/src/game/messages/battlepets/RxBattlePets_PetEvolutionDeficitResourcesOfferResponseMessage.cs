/*
 * Answers an evolution deficit-resources offer request with an echo of the request's fields, a
 * uint response code and an RxStore_OfferInfo. ToBinary writes the offer, then the code, then the
 * request, and FromBinary reads them in that same order. GetBinarySize sums the same three parts,
 * and the sum does not depend on their order.
 */
using game.messages.store;

namespace game.messages.battlepets
{
    public class RxBattlePets_PetEvolutionDeficitResourcesOfferResponseMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 2261;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += request.GetBinarySize(__referenceDate);
            // The response code's size comes from GetSize_uintv applied to its value, not from a
            // fixed count.
            size += GetSize_uintv(response);
            size += deficitCostOffer.GetBinarySize(__referenceDate);
            return (int)size;
        }

        public override int GetId() { return 2261; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            deficitCostOffer.ToBinary(__data, __referenceDate);
            engine.network.RxNetMessageBase.Write_uintv(__data, response);
            request.ToBinary(__data, __referenceDate);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            // Fills the offer and request objects created with the message in place, so both
            // fields must be non-null before decoding.
            deficitCostOffer.FromBinary(__data, __referenceDate);
            response = engine.network.RxNetMessageBase.Read_uintv(__data);
            request.FromBinary(__data, __referenceDate);
        }

        public RxBattlePets_PetEvolutionDeficitResourcesOfferRequestMessage request = new RxBattlePets_PetEvolutionDeficitResourcesOfferRequestMessage();
        public uint response;
        public RxStore_OfferInfo deficitCostOffer = new RxStore_OfferInfo();
    }
}
