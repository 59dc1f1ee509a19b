/*
 * Requests a pet fusion with a pet group, a maximum quantity of fusion items, a one-byte
 * fusionWithGem value and the fusion item name. ToBinary writes them in that order and FromBinary
 * reads them back the same way. GetBinarySize adds both strings plus five fixed bytes.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetFusionRequestMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 34862;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(petGroup);
            // Four bytes for fusionItemMaxQuantity as an int32.
            size += 4;
            // One byte for fusionWithGem, which is written with Write_uint8; with strings costing
            // 8 and 12 bytes, the total is 8 + 4 + 1 + 12 = 25.
            size += 1;
            size += GetSize_String(fusionItemName);
            return (int)size;
        }

        public override int GetId() { return 34862; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_String(__data, petGroup);
            engine.network.RxNetMessageBase.Write_int32(__data, fusionItemMaxQuantity);
            engine.network.RxNetMessageBase.Write_uint8(__data, fusionWithGem);
            engine.network.RxNetMessageBase.Write_String(__data, fusionItemName);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            petGroup = engine.network.RxNetMessageBase.Read_String(__data);
            fusionItemMaxQuantity = engine.network.RxNetMessageBase.Read_int32(__data);
            fusionWithGem = engine.network.RxNetMessageBase.Read_uint8(__data);
            fusionItemName = engine.network.RxNetMessageBase.Read_String(__data);
        }

        public string petGroup;
        public string fusionItemName;
        public int fusionItemMaxQuantity;
        public uint fusionWithGem;
    }
}
