using flash.events;

namespace game.events
{
	/// <summary>
	/// Sent by RxTimedBonusManager when the timed bonus state changes.
	/// </summary>
	public class RxTimedBonusEvent : Event
	{
		public const string BONUS_UPDATE = "BONUS_UPDATE";

		public RxTimedBonusEvent(string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
		}

		public override Event clone()
		{
			return new RxTimedBonusEvent(type, bubbles, cancelable);
		}
	}
}
