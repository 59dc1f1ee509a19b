/*
 * Answers a skill-upgrade deficit-resources offer request by echoing the request and adding a uint
 * response code and an RxStore_OfferInfo offer. Bytes go out as offer, code, request, and
 * FromBinary reads them back in that sequence. GetBinarySize totals the same three parts.
 */
using game.messages.store;

namespace game.messages.battlepets
{
    public class RxBattlePets_PetUpgradeSkillDeficitResourcesOfferResponseMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 22419;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += request.GetBinarySize(__referenceDate);
            size += GetSize_uintv(response);
            // The offer's size comes from RxStore_OfferInfo's own GetBinarySize.
            size += deficitCostOffer.GetBinarySize(__referenceDate);
            return (int)size;
        }

        public override int GetId() { return 22419; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            deficitCostOffer.ToBinary(__data, __referenceDate);
            engine.network.RxNetMessageBase.Write_uintv(__data, response);
            // The nested request writes abilityName before petGroup, following its own ToBinary.
            request.ToBinary(__data, __referenceDate);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            // Both nested objects are decoded in place into the instances created with the
            // message, so neither field may be null.
            deficitCostOffer.FromBinary(__data, __referenceDate);
            response = engine.network.RxNetMessageBase.Read_uintv(__data);
            request.FromBinary(__data, __referenceDate);
        }

        public RxBattlePets_PetUpgradeSkillDeficitResourcesOfferRequestMessage request = new RxBattlePets_PetUpgradeSkillDeficitResourcesOfferRequestMessage();
        public uint response;
        public RxStore_OfferInfo deficitCostOffer = new RxStore_OfferInfo();
    }
}
