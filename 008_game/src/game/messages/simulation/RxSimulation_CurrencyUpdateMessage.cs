using flash.utils;

namespace game.messages.simulation
{
    /// <summary>
    /// Carries the purchased platinum count followed by a variable-length list of balances.
    /// </summary>
    public class RxSimulation_CurrencyUpdateMessage : engine.network.RxNetMessageBase
    {
        public int purchasedPlatinum;
        /// <summary>
        /// Filled in place by FromBinary, so it must never be set to null.
        /// </summary>
        public _root.Vector<int> balances = new _root.Vector<int>(0u, false);
        public const int messageId = 19469;
        public const bool fixedSize = false;

        public RxSimulation_CurrencyUpdateMessage()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            // The 4 covers purchasedPlatinum. For example, two balances give the int32 array size
            // plus 4.
            return engine.network.RxNetMessageBase.GetSize_int32_array(this.balances) + 4;
        }

        public override int GetId()
        {
            return RxSimulation_CurrencyUpdateMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return false;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        /// <summary>
        /// The scalar comes before the array, and FromBinary must read them in that order.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_int32(__data, this.purchasedPlatinum);
            engine.network.RxNetMessageBase.Write_int32_array(__data, this.balances);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.purchasedPlatinum = engine.network.RxNetMessageBase.Read_int32(__data);
            engine.network.RxNetMessageBase.Read_int32_array(__data, this.balances);
        }
    }
}
