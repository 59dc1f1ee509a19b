using flash.events;
using game.actor;

namespace game.events
{
	/// <summary>
	/// A hero's notification ("RxLevelUp", "RxDelete", "RxInventoryUpdated", ...), carrying the
	/// hero it is about. Currency updates also carry currencyDeltas, the change per currency name.
	/// This one class serves the callers that name it under game.ui3d.events too.
	/// </summary>
	public class RxHeroEvent : Event
	{
		public const string TOKEN_CURRENCY_UPDATED = "RxTokenCurrencyUpdated";

		public RxHero hero;
		public object currencyDeltas;

		public RxHeroEvent(string type, RxHero hero, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
			this.hero = hero;
		}

		/// <summary>
		/// A redispatched copy keeps the hero and the currency deltas.
		/// </summary>
		public override Event clone()
		{
			RxHeroEvent copy = new RxHeroEvent(type, hero, bubbles, cancelable);
			copy.currencyDeltas = currencyDeltas;
			return copy;
		}
	}
}
