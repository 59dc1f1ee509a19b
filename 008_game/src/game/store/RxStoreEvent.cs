using flash.events;

namespace game.store
{
	/// <summary>
	/// Store notification with no payload: "RxStoreUpdateInitiated", "RxStoreUpdated" or
	/// "RxStorePurchaseComplete".
	/// </summary>
	public class RxStoreEvent : Event
	{
		public RxStoreEvent(string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
		}

		public override Event clone()
		{
			return new RxStoreEvent(type, bubbles, cancelable);
		}
	}
}
