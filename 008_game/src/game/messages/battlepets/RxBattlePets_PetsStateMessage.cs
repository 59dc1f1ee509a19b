/*
 * Carries the state of several pets as one array of RxBattlePets_PetState entries. Sizing, writing
 * and reading all go through the object-array helpers with the entry type and __referenceDate,
 * which each entry's dates need.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetsStateMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 62401;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_object_array(petsState, typeof(game.messages.battlepets.RxBattlePets_PetState), __referenceDate);
            return (int)size;
        }

        public override int GetId() { return 62401; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_object_array(__data, petsState, typeof(game.messages.battlepets.RxBattlePets_PetState), __referenceDate);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            // Fills the existing petsState vector in place, so the field must not be null; each
            // entry is read as an RxBattlePets_PetState.
            engine.network.RxNetMessageBase.Read_object_array(__data, petsState, typeof(game.messages.battlepets.RxBattlePets_PetState), __referenceDate);
        }

        /// <summary>
        /// Starts empty.
        /// </summary>
        public _root.Vector<RxBattlePets_PetState> petsState = new _root.Vector<RxBattlePets_PetState>(0, false);
    }
}
