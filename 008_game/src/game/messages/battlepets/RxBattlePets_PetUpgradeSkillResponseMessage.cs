/*
 * Replies to a skill-upgrade request by echoing the request's count and names, followed by a uint
 * response code. The request goes first in both ToBinary and FromBinary.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetUpgradeSkillResponseMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 4130;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            // Includes the request's four-byte count and both strings, through its own
            // GetBinarySize.
            size += request.GetBinarySize(__referenceDate);
            size += GetSize_uintv(response);
            return (int)size;
        }

        public override int GetId() { return 4130; }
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
            // Reads into the request built at construction; numUpgrades there starts at 1, but
            // this read overwrites it.
            request.FromBinary(__data, __referenceDate);
            response = engine.network.RxNetMessageBase.Read_uintv(__data);
        }

        public RxBattlePets_PetUpgradeSkillRequestMessage request = new RxBattlePets_PetUpgradeSkillRequestMessage();
        public uint response;
    }
}
