using game.ui.events;

namespace game.ui3d.events
{
	/// <summary>
	/// Names the notification an XFL element sends once its children are created. The event
	/// itself is the RxUIEvent the element dispatches.
	/// </summary>
	public class RxChildrenCreatedEvent : _root.Object
	{
		public const string EVENT = RxUIEvent.CHILDREN_CREATED;

		public RxChildrenCreatedEvent()
		{
		}
	}
}
