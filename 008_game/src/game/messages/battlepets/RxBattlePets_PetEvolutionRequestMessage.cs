/*
 * Requests a pet evolution, naming a pet group and an offer id. Both strings are written petGroup
 * first, then offerId, and FromBinary reads them in that order.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetEvolutionRequestMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 25827;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(petGroup);
            // Both strings vary in length, so each call recomputes the size from the current
            // values.
            size += GetSize_String(offerId);
            return (int)size;
        }

        public override int GetId() { return 25827; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_String(__data, petGroup);
            engine.network.RxNetMessageBase.Write_String(__data, offerId);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            petGroup = engine.network.RxNetMessageBase.Read_String(__data);
            offerId = engine.network.RxNetMessageBase.Read_String(__data);
        }

        public string petGroup;
        /// <summary>
        /// Null until assigned or decoded.
        /// </summary>
        public string offerId;
    }
}
