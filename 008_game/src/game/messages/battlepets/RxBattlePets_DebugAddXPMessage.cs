/*
 * Carries a pet group name and an xp amount. The string goes on the wire before the 32-bit integer
 * in both ToBinary and FromBinary, so the two methods must keep the same order.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_DebugAddXPMessage : engine.network.RxNetMessageBase
    {
        public const int messageId = 48784;
        public override int GetBinarySize(double __referenceDate)
        {
            float size = 0;
            size += GetSize_String(petGroup);
            // Four bytes for the int32 xp value.
            size += 4;
            return (int)size;
        }

        /// <summary>
        /// Must keep returning the same value as messageId above, because the two are separate
        /// literals.
        /// </summary>
        public override int GetId() { return 48784; }
        public const bool fixedSize = false;
        public override bool IsFixedSize() { return false; }

        public override bool IsCompressed() { return false; }

        public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_String(__data, petGroup);
            engine.network.RxNetMessageBase.Write_int32(__data, xp);
        }

        public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate)
        {
            petGroup = engine.network.RxNetMessageBase.Read_String(__data);
            xp = engine.network.RxNetMessageBase.Read_int32(__data);
        }

        public string petGroup;
        public int xp;
    }
}
