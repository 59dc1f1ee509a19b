/*
 * Defines an event for changes to a data provider, with type constants for added, removed,
 * replaced, cleared, changed and filtered sources. Listeners read the affected item and its
 * position from data and index, and the previous item and position from oldData and oldIndex.
 */
using PlayScript;
using _root;
using flash.events;

namespace game.ui.events
{
	public class RxDataProviderEvent : Event
	{
		/*
		/////////////////////////////////////////////////////////////////
		// Public constants
		/////////////////////////////////////////////////////////////////
		*/
		public const string ITEM_ADDED = "itemAdded";
		public const string ITEM_REMOVED = "itemRemoved";
		public const string ITEM_REPLACED = "itemReplaced";
		public const string ALL_ITEMS_REMOVED = "allItemsRemoved";
		public const string SOURCE_CHANGED = "sourceChanged";
		public const string SOURCE_FILTERED = "sourceFiltered";
		

		/*
		/////////////////////////////////////////////////////////////////
		// Public members
		/////////////////////////////////////////////////////////////////
		*/

		public dynamic data = null;
		/// <summary>
		/// All four payload fields are public and are set by the dispatcher after construction;
		/// until then they hold null and 0.
		/// </summary>
		public int index = 0;
		public dynamic oldData = null;
		public int oldIndex = 0;
		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Constructor
		/////////////////////////////////////////////////////////////////
		*/
		public RxDataProviderEvent (string type, bool bubbles = false, bool cancelable = false) : base(type, bubbles, cancelable)
		{
		}
		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Public methods
		/////////////////////////////////////////////////////////////////
		*/
		public override Event clone ()
		{
			// clone copies all four payload fields, so a re-dispatched copy reports the same items
			// and indexes.
			var e = new RxDataProviderEvent(type, bubbles, cancelable);
			e.data = this.data;
			e.index = index;
			e.oldData = oldData;
			e.oldIndex = oldIndex;
			return e;
		}
	}
}
