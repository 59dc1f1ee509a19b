using flash.events;

namespace game.events
{
	/// <summary>
	/// A buff added to or removed from a hero ("RxBuffAdded", "RxBuffRemoved"). fromSequenceEvent
	/// marks buffs that a sequence event raised on the client rather than the server's buff
	/// updates. This one class serves the callers that name it under game.ui3d.events too.
	/// </summary>
	public class RxBuffEvent : Event
	{
		public string buffGroupId;
		public string iconName;
		public string sourceName;
		public bool showIcon;
		public bool fromSequenceEvent;

		public RxBuffEvent(string type, string buffGroupId, string iconName, string sourceName, bool showIcon, bool fromSequenceEvent, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
			this.buffGroupId = buffGroupId;
			this.iconName = iconName;
			this.sourceName = sourceName;
			this.showIcon = showIcon;
			this.fromSequenceEvent = fromSequenceEvent;
		}

		public override Event clone()
		{
			return new RxBuffEvent(type, buffGroupId, iconName, sourceName, showIcon, fromSequenceEvent, bubbles, cancelable);
		}
	}
}
