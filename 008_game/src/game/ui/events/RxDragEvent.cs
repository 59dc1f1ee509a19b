/*
 * Defines a drag event with begin, end, accepted and canceled type constants. It carries the drag
 * type, the dragged data, the drag target and the drop target in public fields that are set after
 * construction.
 */
using PlayScript;
using _root;
using flash.events;

namespace game.ui.events
{
	public class RxDragEvent : Event
	{
		/*
		/////////////////////////////////////////////////////////////////
		// Public constants
		/////////////////////////////////////////////////////////////////
		*/
		
		public const string DRAG_BEGIN = "dragBegin";
		public const string DRAG_END = "dragEnd";
		public const string DRAG_ACCEPTED = "dragAccepted";
		public const string DRAG_CANCELED = "dragCanceled";
		

		/*
		/////////////////////////////////////////////////////////////////
		// Public members
		/////////////////////////////////////////////////////////////////
		*/

		public string dragType = null;
		public dynamic dragData = null;
		public dynamic dragTarget = null;
		public dynamic dropTarget = null;
		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Constructor
		/////////////////////////////////////////////////////////////////
		*/
		public RxDragEvent (string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
		}
		
		
		public override Event clone ()
		{
			// clone passes over the four drag fields, so a re-dispatched copy reports the same
			// drag type, data and targets.
			RxDragEvent e = new RxDragEvent(type, bubbles, cancelable);
			e.dragType = dragType;
			e.dragData = dragData;
			e.dragTarget = dragTarget;
			e.dropTarget = dropTarget;
			return e;
		}
	}
}
