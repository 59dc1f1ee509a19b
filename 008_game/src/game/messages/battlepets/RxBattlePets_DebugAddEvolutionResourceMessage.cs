/*
 * Carries a pet group name and an integer quantity as a variable-size, uncompressed message.
 * ToBinary writes the string and then the 32-bit integer, and FromBinary must read them back in
 * that same order. GetBinarySize adds the sizes of both fields.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_DebugAddEvolutionResourceMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 31507;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(petGroup);
            // Four bytes for the int32 quantity; if petGroup cost 10 bytes, the total would be 14.
            size += 4;
            return (int)size;
        }

        public override int GetId() { return 31507; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_String(__data, petGroup);
            engine.network.RxNetMessageBase.Write_int32(__data, quantity);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            petGroup = engine.network.RxNetMessageBase.Read_String(__data);
            quantity = engine.network.RxNetMessageBase.Read_int32(__data);
        }

        public string petGroup;
        public int quantity;
    }
}
