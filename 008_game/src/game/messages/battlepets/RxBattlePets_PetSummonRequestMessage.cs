/*
 * Requests a summon for one pet group; the message body is that single string, which the string
 * helpers size, write and read.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetSummonRequestMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 21792;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(petGroup);
            return (int)size;
        }

        /// <summary>
        /// Returns the same literal as messageId, so the two must be kept in step when either
        /// changes.
        /// </summary>
        public override int GetId() { return 21792; }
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
        /// Null until the caller sets it or FromBinary reads it.
        /// </summary>
        public string petGroup;
    }
}
