using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using System;
using System.Linq;
using _root;
using flash.events;
using game.ui.events;

namespace game.ui.data
{
	/// <summary>
	/// Wraps a dynamic source (Array or Vector) and, while a filter token is set, a filtered copy;
	/// index-based reads then go through the filtered copy.
	/// </summary>
	public class RxArrayCollection : EventDispatcher, RxIDataCollection
	{
		private dynamic m_source;
		private Vector<object> m_filteredArray;
		private object m_filterToken;
		private Delegate m_filterFunc;
		
		public RxArrayCollection (dynamic source = null)
		{
			// Any falsy source, including null, is replaced by a new empty Array, so the
			// collection starts usable.
			if (!PSConverter.ToBoolean(source)) {
				m_source = Array_fn.Array();
			} else {
				m_source = source;
			}
			m_filteredArray = new Vector<object>();
		}
		
		/// Description:	Set this RxIDataCollection's source object.
		///
		/// Inputs:			[source] an interface containing a data source (i.e. Array, Vector).  Optional bool send event.
		///
		/// Return Type:	void.
		public virtual void SetSource (dynamic newSource, bool sendEvent = true)
		{
			var oldSource = m_source;
			m_source = newSource;
			// A changed source leaves the filtered copy stale, so it is rebuilt before listeners
			// hear of the change.
			if (PSConverter.ToBoolean(m_filterToken)) {
				ReapplyFilter();
			}
			if (sendEvent) {
				if (hasEventListener("sourceChanged")) {
					dispatchEvent(new RxDataProviderEvent("sourceChanged") {
						data = PSConverter.UntypedToObject(newSource), 
						oldData = PSConverter.UntypedToObject(oldSource)
					});
				}
			}
		}
		
		/// Description:	Get this RxIDataCollection's source object.
		///
		/// Inputs:			none.
		///
		/// Return Type:	A (object) that contains the collection data.
		public virtual dynamic GetSource ()
		{
			return m_source;
		}
		
		/// Description:	Copy one colleciton to the existing one.  Will attempt to do a sorted insert if possible.
		///
		/// Inputs:			[source] the other collection to sort insert with this one.
		///
		/// Return Type:	void.
		public virtual void UpdateSourceWithNewSource (dynamic newSource, Delegate compareFunc)
		{
			int index1 = 0;
			int index2 = 0;
			dynamic targetItem;
			dynamic newItem;
			// Works on a copy, since the removes and inserts below change m_source while the walk
			// is still reading it.
			dynamic currentSource = m_source.concat();

			//Check for the existence of the passed in function.
			if ( (compareFunc == null) ) {
				engine.core.RxLog.Error("Failed to update array collection because no compareFunc was passed.");
				return;
			}
			
			//Step through each element (one at a time) and do a comparison.
			for( ; index1 < currentSource.length || index2 < newSource.length; )
			{
				// Past the end of a list the item is null, but compResult below never passes that
				// null to compareFunc.
				targetItem = (index1 < currentSource.length)? currentSource[index1] : null;
				newItem = (index2 < newSource.length)? newSource[index2] : null;

				//Determines if we need to add or remove a new item.
				int compResult = (index1 >= currentSource.length)? 1 
								: (index2 >= newSource.length)? -1 
								: PSConverter.ToInt(((dynamic)compareFunc)(targetItem, newItem)); //Objects are the same. Keep going.

				if (compResult == 0) {
					index1++;
					index2++;
				} else if (compResult < 0) { //Remove the item from the old array. Dont' increment the new one.
					// Looks the item up again because earlier removes and inserts have moved it
					// from index1 in the live collection.
					RemoveItemAt(GetIndexOfItem(targetItem));
					index1++;
				} else if (compResult > 0) {
					// indexOf finds the first equal item, so duplicates in newSource all go to the
					// position of the first one.
					AddItemAt(newItem, newSource.indexOf(newItem)); //Insert this item into our new array at the same place it exists in the new source.
					index2++;
				}
			}
			
			//Set our new source.
			SetSource(newSource);
		}
		
		/// Description:	Add another array's contents to the end of this array.
		///
		/// Inputs:			[source] the other collection source to add to this one.
		///
		/// Return Type:	void.
		public virtual void AddItemsFromArray (dynamic source)
		{
			// With no current source the given one becomes the source outright rather than being
			// copied in.
			if (!PSConverter.ToBoolean(m_source)) {
				SetSource(source);
				return;
			}
			
			// Pushes do not raise itemAdded; only the refiltering below follows.
			foreach (object element_loopVar in Dynamic.GetValueEnumerator(source))
			{
				dynamic element = (dynamic)element_loopVar;
				m_source.push(element);
			}
			
			//Apply the filter.
			if (PSConverter.ToBoolean(m_filterToken)) {
				ReapplyFilter();
			}
		}
		
		/// Description:	Get a single item at an index.
		///
		/// Inputs:			[index] the index to get from the collection source.
		///
		/// Return Type:	A (Object) containing the requested data.
		public virtual dynamic GetItemAt (int index)
		{
			// Bounds are checked against the filtered length when a filter is set, so the index is
			// a view index.
			if (index < 0 || index >= GetLength()) {
				return null;
			}
			
			if (PSConverter.ToBoolean(m_filterToken)) {
				return m_filteredArray[index];
			}
			return m_source[index];
		}
		
		/// Description:	Remove an item from the collection.
		///
		/// Inputs:			[object] the object to remove.
		///
		/// Return Type:	null or the removed (object).
		public virtual dynamic RemoveItem (dynamic item)
		{
			int index = GetIndexOfItem(item);
			if (index != -1) {
				return RemoveItemAt(index);
			}
			return null;
		}
		
		/// Description:	Remove an item based on the index of that item.
		///
		/// Inputs:			[index] the index of the item to remove.
		///
		/// Return Type:	null or the removed (object).
		public virtual dynamic RemoveItemAt (int index)
		{
			if (!PSConverter.ToBoolean(m_source)) {
				return null;
			}
			
			if (index >= this.GetLength() || index < 0) {
				return null;
			}
			
			dynamic obj = null;
			// Index is a filtered index, so the item is found in the source by value and removed
			// from both lists.
			if (PSConverter.ToBoolean(m_filterToken)) {
				obj = GetItemAt(index);
				// With duplicates, this removes the first equal item from the source.
				int existingIndex = m_source.indexOf(obj);
				m_source.splice(existingIndex, 1);
				m_filteredArray.splice(index, 1);
			} else {
				// splice returns the removed items as a list, so the lone item is taken from it.
				obj = m_source.splice(index, 1)[0];
			}
			
			if (hasEventListener("itemRemoved")) {
				RxDataProviderEvent @event = new RxDataProviderEvent("itemRemoved");
				@event.data = obj;
				// The reported index is the view index, filtered when a filter is set.
				@event.index = index;
				dispatchEvent(@event);
			}
			
			return obj;
		}
		
		public virtual bool SwapItemsAt (int sourceInvType, int sourceInvIndex, int destInvType, int destInvIndex)
		{
			return false;
		}
		
		/// Description:	Swap two item references in the collection.
		///
		/// Inputs:			[index1] and [index2] the indexs to swap.
		///
		/// Return Type:	void.
		public virtual void SwapItems (int index1, int index2)
		{
			if (!PSConverter.ToBoolean(m_source) || index1 < 0 || index1 > GetLength() || index2 < 0 || index2 > GetLength()) {
				return;
			}
			
			// Indexes reach the source directly, ignoring any filter, and no event is raised.
			dynamic tmp = m_source[index1];
			m_source[index1] = m_source[index2];
			m_source[index2] = tmp;
		}
		
		/// Description:	Replace an item at the index in the source.
		///
		/// Inputs:			[index] the index to replace.  [object] the object to replace with.
		///
		/// Return Type:	void.
		public virtual void ReplaceItemAt (int index, dynamic @object)
		{
			if (!PSConverter.ToBoolean(m_source)) {
				return;
			}
			
			if (index >= GetLength() || index < 0) {
				return;
			}
			
			// Index is a view index, so under a filter the item is found in the source by value.
			int sourceIndex = index;
			if (PSConverter.ToBoolean(m_filterToken)) {
				sourceIndex = m_source.indexOf(m_filteredArray[index]);
			}
			dynamic oldObject = m_source[sourceIndex];
			// Writes to the source, then refilters when a filter is set.
			m_source[sourceIndex] = @object;
			if (PSConverter.ToBoolean(m_filterToken)) {
				ReapplyFilter();
			}
			
			if (hasEventListener("itemReplaced")) {
				RxDataProviderEvent @event = new RxDataProviderEvent("itemReplaced");
				@event.data = @object;
				@event.oldData = oldObject;
				@event.index = index;
				dispatchEvent(@event);
			}
		}
		
		/// Description:	Returns the length of the collection.
		///
		/// Inputs:			none.
		///
		/// Return Type:	(int) the size of the collection.
		public virtual int GetLength ()
		{
			if (!PSConverter.ToBoolean(m_source)) {
				return 0;
			}
			
			if (PSConverter.ToBoolean(m_filterToken)) {
				return (int)m_filteredArray.length;
			}
			
			return (int)m_source.length;
		}
		
		/// Description:	Add an item to the end of the collection.
		///
		/// Inputs:			[value] the item to add.
		///
		/// Return Type:	void.
		public virtual void AddItem (dynamic value)
		{
			if (!PSConverter.ToBoolean(m_source)) {
				return;
			}
			
			m_source.push(value);
			
			if (hasEventListener("itemAdded")) {
				RxDataProviderEvent @event = new RxDataProviderEvent("itemAdded");
				@event.data = value;
				// The index is the source position, even while a filter is set.
				@event.index = (int)(m_source.length - 1);
				dispatchEvent(@event);
			}
			
			if (PSConverter.ToBoolean(m_filterToken)) {
				ReapplyFilter();
			}
		}
		
		/// Description:	Add an item at a specific index.
		///
		/// Inputs:			[value] the item to add, [index] the index to insert it at.
		///
		/// Return Type:	void.
		public virtual void AddItemAt (dynamic value, int index)
		{
			if (!PSConverter.ToBoolean(m_source)) {
				return;
			}

			// A string Vector needs its splice called through its own type, with the value turned
			// into a string.
			if (m_source is Vector<string>) {
				(m_source as Vector<string>).splice(index, 0, PSConverter.ImplicitToString(value));
			} else {
				m_source.splice(index, 0, value);
			}
			
			if (hasEventListener("itemAdded")) {
				RxDataProviderEvent @event = new RxDataProviderEvent("itemAdded");
				@event.data = value;
				@event.index = index;
				dispatchEvent(@event);
			}
			
			if (PSConverter.ToBoolean(m_filterToken)) {
				ReapplyFilter();
			}
		}
		
		/// Description:	Insert an item inside of the collection (sorted).
		///
		/// Inputs:			[value] the item to insert.  [sortFunc] the delegate function to use in sorting on insert.
		///
		/// Return Type:	void.
		public virtual void InsertItemSorted (dynamic value, Delegate sortFunc)
		{
			if (!PSConverter.ToBoolean(m_source)) {
				return;
			}
			
			int index = 0;
			// Inserts before the first item for which sortFunc(value, item) is 0 or less, else
			// appends; on an empty source the index is 0.
			for ( ; index < m_source.length; index++) {
				if (((dynamic)sortFunc)(value, m_source[index]) <= 0) {
					break;
				}
			}
			AddItemAt(value, index);
		}
		
		/// Description:	Remove all items in the collection.
		///
		/// Inputs:			none.
		///
		/// Return Type:	void.
		public virtual void RemoveAll ()
		{
			if (!PSConverter.ToBoolean(m_source)) {
				return;
			}
			
			// An Array is replaced by a new one, while other sources are cut to length 0 in place.
			if (m_source is _root.Array) {
				m_source = Array_fn.Array();
			} else {
				m_source.length = 0;
			}
			m_filteredArray.length = 0;
			
			if (hasEventListener("allItemsRemoved")) {
				RxDataProviderEvent @event = new RxDataProviderEvent("allItemsRemoved");
				dispatchEvent(@event);
			}
		}
		
		/// Description:	Get the index of an item in the collection.
		///
		/// Inputs:			[item] the item to seek.
		///
		/// Return Type:	(int) the index that the item was found at.  -1 indicates its not in the collection.
		public virtual int GetIndexOfItem (dynamic item)
		{
			if (!PSConverter.ToBoolean(m_source)) {
				return -1;
			}
			
			if (PSConverter.ToBoolean(m_filterToken)) {
				return m_filteredArray.indexOf(item);
			}
			return m_source.indexOf(item);
		}
		
		/// Description:	Apply a string based filter to the source that can be removed.
		///
		/// Inputs:			[filterString] the token to filter by, [filterFunc] to use a custom function to filter on.
		///
		/// Return Type:	void.
		public virtual void Filter (dynamic filterString, Delegate filterFunc = null)
		{
			if (!PSConverter.ToBoolean(m_source)) {
				return;
			}
			
			// Setting the same token again does nothing and raises no event; ReapplyFilter clears
			// the token first to get past this.
			if (m_filterToken == filterString) {
				return;
			}
			
			m_filteredArray.length = 0;
			m_filterToken = filterString;
			// Without a custom function, matching is by string prefix.
			m_filterFunc = (filterFunc != null) ? filterFunc : new Func<string, string, bool>(StringFilterFunction);
			
			// A falsy token leaves the filtered copy empty, and reads then go back to the source.
			if (PSConverter.ToBoolean(m_filterToken)) {
				dynamic element;
				int i = m_source.length;
				for (int j = 0; j < i; j++) {
					element = m_source[j];
					if (PSConverter.ToBoolean(((dynamic)m_filterFunc)(element, m_filterToken))) {
						m_filteredArray.push(element);
					}
				}
			}
			
			if (hasEventListener("sourceFiltered")) {
				RxDataProviderEvent @event = new RxDataProviderEvent("sourceFiltered");
				dispatchEvent(@event);
			}
		}
		
		/// Description:	Run the current filter again over the source.
		///
		/// Inputs:			none.
		///
		/// Return Type:	void.
		private void ReapplyFilter ()
		{
			object token = m_filterToken;
			m_filterToken = null;
			Filter(token, m_filterFunc);
		}
		
		/// Description:	Filter an element by string comparison.
		///
		/// Inputs:			[data] the element to check, [token] the filter to check with
		///
		/// Return Type:	(bool) true if matches, false otherwise.
		private bool StringFilterFunction (string data, string token)
		{
			if (data == null) {
				return false;
			}
			
			if (token == null) {
				return true;
			}
			
			// A match needs the token at the start: "sword" passes for token "sw", not for "rd".
			return _root.String.indexOf(data, token, 0.0) == 0;
		}
		
		/// Description:	Sort this collection with a compare function delegate.
		///
		/// Inputs:			[compFn] the compare function.
		///
		/// Return Type:	void
		public virtual void SortWithCompare (Delegate compFn)
		{
			// Sorts the source only; a filtered copy keeps its old order until refiltered.
			m_source.sort(compFn);
		}
	}
}
