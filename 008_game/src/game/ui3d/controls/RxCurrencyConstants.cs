using game.messages.store;

namespace game.ui3d.controls
{
	/// <summary>
	/// Store currency ids: soft is gold, hard is platinum.
	/// </summary>
	public class RxCurrencyConstants : _root.Object
	{
		public const uint TYPE_SOFT_CURRENCY = RxStore_OfferInfo.CURRENCY_GOLD;
		public const uint TYPE_HARD_CURRENCY = RxStore_OfferInfo.CURRENCY_PLATINUM;

		public RxCurrencyConstants()
		{
		}
	}
}
