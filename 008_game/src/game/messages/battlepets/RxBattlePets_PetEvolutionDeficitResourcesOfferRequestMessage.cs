/*
 * Carries a single pet group name, so its size is just the encoded string size, and ToBinary and
 * FromBinary each handle that one string.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetEvolutionDeficitResourcesOfferRequestMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 16179;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(petGroup);
            return (int)size;
        }

        public override int GetId() { return 16179; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_String(__data, petGroup);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            petGroup = engine.network.RxNetMessageBase.Read_String(__data);
        }

        /// <summary>
        /// Null until the caller sets it or FromBinary fills it; GetBinarySize and ToBinary pass it
        /// straight to the string helpers.
        /// </summary>
        public string petGroup;
    }
}
