/*
 * Reports the hero's currencies: a purchasedPlatinum int32 followed by a vector of balances whose
 * positions are the CURRENCY_* ids below. For example, balances[2] holds the CURRENCY_ARENA
 * amount. ToBinary writes the int32 and then the int32 array, and FromBinary reads them back in
 * that same order.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_CurrencyUpdateMessage : engine.network.RxNetMessageBase
    {
        public int purchasedPlatinum;
        /// <summary>
        /// FromBinary fills this existing vector through Read_int32_array rather than assigning a
        /// new one, which is why it starts as an empty vector.
        /// </summary>
        public _root.Vector<int> balances = new _root.Vector<int>(0u, false);
        public const int messageId = 19469;
        public const bool fixedSize = false;
        /// <summary>
        /// Index of each currency in balances: the currency ids the store and the purchase checks
        /// use (RxStore.GetCurrencyFromString, RxPurchaseManager3D.LocalHeroHasEnoughCurrency).
        /// Meta event, PvP rating and the two pet raid currencies have no id fixed elsewhere and
        /// take the free ids in the order RxHero reads them.
        /// </summary>
        public const int CURRENCY_GOLD = 0;
        public const int CURRENCY_PLATINUM = 1;
        public const int CURRENCY_ARENA = 2;
        public const int CURRENCY_META_EVENT = 3;
        public const int CURRENCY_PVP_RATING = 4;
        public const int CURRENCY_PETRAID_MEDALS = 5;
        public const int CURRENCY_DRAGON_RESOURCE = 6;
        public const int CURRENCY_BUILDING_RESOURCE_A = 7;
        public const int CURRENCY_BUILDING_RESOURCE_B = 8;
        public const int CURRENCY_BUILDING_RESOURCE_C = 9;
        public const int CURRENCY_BATTLEPET_A = 10;
        public const int CURRENCY_BATTLEPET_B = 11;
        public const int CURRENCY_BATTLEPET_C = 12;
        public const int CURRENCY_SOUL_FINE = 13;
        public const int CURRENCY_DRAGON_DUST = 14;
        public const int CURRENCY_GUILD_CONTRIBUTION_POINTS = 15;
        public const int CURRENCY_PVP_ENERGY = 16;
        /// <summary>
        /// The ids run from 0 to 17 with no gaps, so a balances vector that covers every currency
        /// has 18 entries.
        /// </summary>
        public const int CURRENCY_PETRAID_ENERGY = 17;

        public RxSimulation_CurrencyUpdateMessage()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            // Only the array varies; the fixed 4 is the purchasedPlatinum int32. If
            // GetSize_int32_array reported 12, the message would be 16 bytes.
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
