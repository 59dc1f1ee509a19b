/*
 * Holds a skill id and its int32 level as an embedded record with no message id. It writes the id
 * string and then the level, and reads them back in that order.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetRecordSkillData : engine.network.RxNetMessageBase
    {
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(id);
            // Four bytes for skillLevel; for example, an id costing 6 bytes gives a total of 10.
            size += 4;
            return (int)size;
        }

        public const bool fixedSize = false;
        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_String(__data, id);
            engine.network.RxNetMessageBase.Write_int32(__data, skillLevel);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            id = engine.network.RxNetMessageBase.Read_String(__data);
            skillLevel = engine.network.RxNetMessageBase.Read_int32(__data);
        }

        public string id;
        public int skillLevel;
    }
}
