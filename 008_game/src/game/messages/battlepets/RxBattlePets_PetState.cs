/*
 * Carries one pet's full state: its id, XP, evolution resource count, two dates, a quality string
 * and a list of skills. GetBinarySize sums two strings, two dates, the skills array and three
 * int32s. ToBinary writes these in a different fixed order, and FromBinary mirrors that order
 * field for field. Both dates and the skills array are handled with __referenceDate, so the same
 * value must be passed when sizing, writing and reading. RxBattlePets_PetsStateMessage sends a
 * vector of these.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetState : engine.network.RxNetMessageBase
    {
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(id);
            // Date sizes are computed with __referenceDate as well as the value, so sizing must
            // use the same reference date as ToBinary.
            size += GetSize_RxDate(evolutionCompleteDate, __referenceDate);
            size += GetSize_RxDate(raidCooldownDate, __referenceDate);
            size += GetSize_object_array(skills, typeof(game.messages.battlepets.RxBattlePets_PetSkillData), __referenceDate);
            size += GetSize_String(maxQuality);
            // These three int32 fields are numEvolutionResource, csvRow and currentXP, at four
            // bytes each.
            size += 4;
            size += 4;
            size += 4;
            return (int)size;
        }

        public const bool fixedSize = false;
        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_int32(__data, numEvolutionResource);
            engine.network.RxNetMessageBase.Write_int32(__data, csvRow);
            engine.network.RxNetMessageBase.Write_RxDate(__data, evolutionCompleteDate, __referenceDate);
            engine.network.RxNetMessageBase.Write_String(__data, id);
            engine.network.RxNetMessageBase.Write_object_array(__data, skills, typeof(game.messages.battlepets.RxBattlePets_PetSkillData), __referenceDate);
            engine.network.RxNetMessageBase.Write_RxDate(__data, raidCooldownDate, __referenceDate);
            engine.network.RxNetMessageBase.Write_String(__data, maxQuality);
            engine.network.RxNetMessageBase.Write_int32(__data, currentXP);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            numEvolutionResource = engine.network.RxNetMessageBase.Read_int32(__data);
            csvRow = engine.network.RxNetMessageBase.Read_int32(__data);
            evolutionCompleteDate = engine.network.RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            id = engine.network.RxNetMessageBase.Read_String(__data);
            // Fills the existing skills vector in place rather than assigning it, so skills must
            // be non-null when decoding.
            engine.network.RxNetMessageBase.Read_object_array(__data, skills, typeof(game.messages.battlepets.RxBattlePets_PetSkillData), __referenceDate);
            raidCooldownDate = engine.network.RxNetMessageBase.Read_RxDate(__data, __referenceDate);
            maxQuality = engine.network.RxNetMessageBase.Read_String(__data);
            currentXP = engine.network.RxNetMessageBase.Read_int32(__data);
        }

        public string id;
        public int currentXP;
        /// <summary>
        /// NaN until set or decoded, as is raidCooldownDate.
        /// </summary>
        public double evolutionCompleteDate = (System.Double.NaN);
        public int numEvolutionResource;
        public double raidCooldownDate = (System.Double.NaN);
        public _root.Vector<RxBattlePets_PetSkillData> skills = new _root.Vector<RxBattlePets_PetSkillData>(0, false);
        public int csvRow = (-1);
        public string maxQuality;
    }
}
