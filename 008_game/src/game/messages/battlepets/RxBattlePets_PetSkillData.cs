/*
 * Describes one pet skill inside RxBattlePets_PetState's skills array: skillLevel, id and csvRow,
 * written and read in that order. The size counts the string plus two int32s.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetSkillData : engine.network.RxNetMessageBase
    {
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            // Four bytes here and four more below, for skillLevel and csvRow; the sum does not
            // depend on the order of the fields.
            size += 4;
            size += GetSize_String(id);
            size += 4;
            return (int)size;
        }

        public const bool fixedSize = false;
        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_int32(__data, skillLevel);
            engine.network.RxNetMessageBase.Write_String(__data, id);
            engine.network.RxNetMessageBase.Write_int32(__data, csvRow);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            skillLevel = engine.network.RxNetMessageBase.Read_int32(__data);
            id = engine.network.RxNetMessageBase.Read_String(__data);
            csvRow = engine.network.RxNetMessageBase.Read_int32(__data);
        }

        public string id;
        /// <summary>
        /// Starts at -1 and keeps that value unless it is set or FromBinary overwrites it.
        /// </summary>
        public int csvRow = (-1);
        public int skillLevel;
    }
}
