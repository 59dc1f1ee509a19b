/*
 * Defines the event a data grid dispatches for setup, pointer interaction with a child, child
 * creation and addition, scroll changes and layout validation. Each event carries the child
 * element it concerns and the object under the pointer.
 */
using PlayScript;


using flash.events;

using game.ui3d.core;

namespace game
{
	namespace ui3d
	{
		namespace events
		{
			public class RxDataGridEvent : Event
			{
				public const string SETUP = "setup";
				public const string CHILD_DOWN = "childDown";
				public const string CHILD_CLICKED = "childClicked";
				public const string CHILD_ROLL_OVER = "childRollover";
				public const string CHILD_ROLL_OUT = "childRollout";
				public const string CHILD_ADDED = "childAdded";
				public const string CHILD_CREATED = "childCreated";
				public const string SCROLL_POSITION_CHANGED = "scrollPositionChanged";
				public const string SCROLL_END = "scrollEnd";
				public const string LAYOUT_VALIDATED = "layoutValidated";

				public RxUI3DElement child;
				public object mouseTarget;

				public RxDataGridEvent(string type, bool bubbles = false, bool cancelable = false, RxUI3DElement child = null, object mouseTarget = null) : base(type, bubbles, cancelable) {
					
					this.child = child;
					this.mouseTarget = mouseTarget;
				}
				
				/// <summary>
				/// Copies the type, the flags, the child and the mouse target, so a cloned or
				/// re-dispatched event keeps its payload.
				/// </summary>
				override public Event clone() {
					
					RxDataGridEvent e = new RxDataGridEvent(type, bubbles, cancelable, child, mouseTarget);
					return e;
				}

			} // class RxDataGridEvent
		} // namespace events
	} // namespace ui3d
} // namespace game
