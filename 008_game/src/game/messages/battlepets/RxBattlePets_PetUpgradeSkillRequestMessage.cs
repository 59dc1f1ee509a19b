/*
 * Requests numUpgrades upgrades of an ability on a pet group. ToBinary writes the int32 count,
 * then petGroup, then abilityName, and FromBinary reads them in that order.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetUpgradeSkillRequestMessage : engine.network.RxNetMessageBase
    {
        /// <summary>
        /// Defaults to 1, so it is sent as 1 unless set; FromBinary overwrites it.
        /// </summary>
        public int numUpgrades = 1;
        public const int messageId = 20912;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(petGroup);
            size += GetSize_String(abilityName);
            // Four bytes for numUpgrades; for example, strings costing 7 and 9 bytes give a total
            // of 20.
            size += 4;
            return (int)size;
        }

        public override int GetId() { return 20912; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_int32(__data, numUpgrades);
            engine.network.RxNetMessageBase.Write_String(__data, petGroup);
            engine.network.RxNetMessageBase.Write_String(__data, abilityName);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            // The count comes first on the wire even though GetBinarySize adds it last.
            numUpgrades = engine.network.RxNetMessageBase.Read_int32(__data);
            petGroup = engine.network.RxNetMessageBase.Read_String(__data);
            abilityName = engine.network.RxNetMessageBase.Read_String(__data);
        }

        public string petGroup;
        public string abilityName;
    }
}
