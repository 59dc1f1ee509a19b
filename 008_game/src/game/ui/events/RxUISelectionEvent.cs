/*
 * Defines selection events that fire before a selection changes, after it changes and when it is
 * repeated. Each event carries the old and new indexes and the selected object. The constructor
 * also keeps a typed view of the selection target when that target is a 3D UI element.
 */
using PlayScript;
using _root;
using flash.events;

namespace game.ui.events
{
	using RxUI3DElement = game.ui3d.core.RxUI3DElement;

	public class RxUISelectionEvent : Event
	{
		/*
		/////////////////////////////////////////////////////////////////
		// Public constants
		/////////////////////////////////////////////////////////////////
		*/
		public const string SELECTION_WILL_CHANGE = "RxSelectionWillChange";
		public const string SELECTION_CHANGED = "RxSelectionChanged";
		public const string SELECTION_REPEAT = "RxSelectionRepeat";
		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Public members
		/////////////////////////////////////////////////////////////////
		*/
		public int oldIndex = -1;
		public int newIndex = -1;
		public dynamic selectionTarget = null;
		public RxUI3DElement targetElement = null;
		
		/*
		/////////////////////////////////////////////////////////////////
		// Constructor
		/////////////////////////////////////////////////////////////////
		*/
		public RxUISelectionEvent (string type, bool bubbles = false, bool cancelable = false, int oldIndex = -1, int newIndex = -1, dynamic selectionTarget = null) : base(type, bubbles, cancelable)
		{
			this.oldIndex = oldIndex;
			this.newIndex = newIndex;
			this.selectionTarget = selectionTarget;
			// The as cast yields null for any target that is not an RxUI3DElement, so
			// targetElement is null while selectionTarget still holds the object.
			this.targetElement = selectionTarget as RxUI3DElement;
		}
		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Public methods
		/////////////////////////////////////////////////////////////////
		*/
		public override Event clone ()
		{
			// clone passes selectionTarget back through the constructor, which recomputes
			// targetElement, so a targetElement assigned after construction is not copied.
			RxUISelectionEvent clone = new RxUISelectionEvent(type, bubbles, cancelable, oldIndex, newIndex, selectionTarget);
			return clone;
		}
	}
}
