/*
 * Requests a deficit-resources offer for upgrading an ability of a pet group. On the wire
 * abilityName comes before petGroup, the reverse of the declaration and sizing order, and
 * FromBinary reads them in that wire order.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetUpgradeSkillDeficitResourcesOfferRequestMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 23497;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(petGroup);
            size += GetSize_String(abilityName);
            return (int)size;
        }

        public override int GetId() { return 23497; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_String(__data, abilityName);
            engine.network.RxNetMessageBase.Write_String(__data, petGroup);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            // Must follow ToBinary's order exactly, or the two names would end up in each other's
            // fields.
            abilityName = engine.network.RxNetMessageBase.Read_String(__data);
            petGroup = engine.network.RxNetMessageBase.Read_String(__data);
        }

        public string petGroup;
        public string abilityName;
    }
}
