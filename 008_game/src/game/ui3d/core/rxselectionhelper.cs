using System;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.events;
using engine.core;
using game.ui.events;
using game.ui3d.layouts;
using game.ui3d.controls;

namespace game.ui3d.core
{	
	/// <summary>
	/// This is a utility class which allows components that display a collection (like lists and accordions) to manage their selection behaviour
	/// </summary>
	public class RxSelectionHelper : _root.Object
	{	
		/// <summary>
		/// Mode values are compared only against NONE and SINGLE_TOGGLE; any other value, including
		/// SINGLE, takes the plain select path.
		/// </summary>
		public const uint SINGLE = 0;
		public const uint SINGLE_TOGGLE = 1;
		public const uint MULTIPLE = 2;
		public const uint NONE = 3;
		/// <summary>
		/// Sentinel index for "nothing selected". Lookups and events pass it through unchanged.
		/// </summary>
		public const int INVALID_SELECTED_INDEX = -1;
		
		protected uint m_mode = 0;					// selection mode
		protected int m_selectedIndex = INVALID_SELECTED_INDEX;		// current selected index
		/// <summary>
		/// When true, an item's cell index equals its position in m_sourceItems, so
		/// GetSelectedElement can index directly instead of scanning.
		/// </summary>
		protected bool m_indicesMatchSource = false;
		protected bool m_selectOnDown;
		protected RxUI3DElement m_owner;
		protected Vector<RxUI3DElement> m_sourceItems;
		protected game.ui3d.layouts.RxILayoutProvider m_source;
		protected RxUI3DElement m_sourceElement;
		
		public RxSelectionHelper(RxUI3DElement owner) : base()
		{
			this.SetOwner(owner);
		}
		
		public virtual void SetOwner(RxUI3DElement owner)
		{
			this.m_owner = owner;
		}
		
		public virtual void SetMode(int mode) {
			m_mode = (uint)mode;
		}
		
		public virtual int GetMode()
		{
			return (int)m_mode;
		}
		
		public virtual void SetSelectOnMouseDown(bool value) {
			m_selectOnDown = value;			
		}
		
		public virtual void SetSourceElement(RxILayoutProvider source)
		{
			m_source = source;
			
			if (m_source != null)
			{
				m_sourceElement = m_source.GetCellContainer();
			}
			
		}	
		
		/// <summary>
		/// Sets the source vector.
		/// </summary>
		/// <param name="items">Items.</param>
		/// <param name="autoSetItemIndex">If set to <c>true</c> then the items's index are automatically set to their position in the vector</param>
		public virtual void SetSourceVector(Vector<RxUI3DElement> items, bool autoSetItemIndex = false)
		{
			// Listeners on the old items are removed first so that a replaced item stops driving
			// this helper's selection.
			if (m_sourceItems != null)
			{
				foreach (RxUI3DElement item in m_sourceItems)
				{
					RemoveListenersFromElement(item);
				}
			}
			
			m_sourceItems = items;
			
			// This is set from the argument on every call, so passing false drops direct indexing
			// even if an earlier call set it.
			m_indicesMatchSource = autoSetItemIndex;
			
			if (m_sourceItems != null)
			{
				for (int i = 0; i < m_sourceItems.length; i++)
				{
					RxUI3DElement item = m_sourceItems[i];
					
					if (item != null)
					{
						AddListenersToElement(item);
						
						if (m_indicesMatchSource)
						{
							item.SetCellIndex(i);
						}
					}
				}
			}
			
		}
		
		public virtual void AddElement(RxUI3DElement element, bool autoSetItemIndex)
		{
			
			if (element == null) return;
			if (m_sourceItems == null) m_sourceItems = new Vector<RxUI3DElement> ();
			if (autoSetItemIndex) 
			{
				// This only ever turns direct indexing on; a later call with false leaves it set,
				// even though that element's cell index is not updated.
				m_indicesMatchSource = autoSetItemIndex;
				// The element receives the position it is about to occupy, because the push comes
				// after this. With three items it gets index 3.
				element.SetCellIndex((int)m_sourceItems.length);
			}
			AddListenersToElement(element);
			m_sourceItems.push (element);
			
		}
		
		/// <summary>
		/// Toggles the index of the selected.
		/// Uses the currently set selection mode
		/// </summary>
		/// <param name="newIndex">New index, INVALID_SELECTED_INDEX for none.</param>
		public virtual void ToggleSelectedIndex(int newIndex, bool sendEvent = true)
		{
			// Mode and toggle rules are applied here so callers can pass a raw index.
			// CommitSelectedIndex also forces NONE to the sentinel.
			if (m_mode == NONE)
			{
				newIndex = INVALID_SELECTED_INDEX;
			}
			else if (m_mode == SINGLE_TOGGLE && newIndex == m_selectedIndex)
			{
				newIndex = INVALID_SELECTED_INDEX;
			}
			
			RxUI3DElement item = null;
			if (newIndex != INVALID_SELECTED_INDEX)
			{
				if (m_sourceItems != null)
				{
					// An index past the end of m_sourceItems leaves item null, but the index
					// itself is still committed.
					if (m_sourceItems.length > newIndex)
					{
						item = m_sourceItems[newIndex];
					}					
				}
				else if (m_source != null)
				{
					item = m_source.GetCellForIndex(newIndex);
				}
			}
			
			if (sendEvent)
			{
				CommitSelectedIndex(newIndex, item);
			}
			else
			{
				SetSelectedIndex(newIndex, false);
			}
		}
		
		/// <summary>
		/// Sets the selected index.
		/// This will bypass any selection logic and directly set the item
		/// </summary>
		/// <param name="value">Value.</param>
		public virtual void SetSelectedIndex(int value, bool sendEvent = true)
		{
			// Re-setting the same index is not a no-op. It takes the repeat branch below and can
			// send "RxSelectionRepeat".
			bool selectionChanged = (value != m_selectedIndex);
			
			
			if (selectionChanged)
			{
				int oldIndex = m_selectedIndex;
				// The old element is looked up before m_selectedIndex changes, so it is the one
				// that gets deselected.
				RxUI3DElement element = GetSelectedElement();
				
				if (element != null) {
					// The false second argument is passed on every SetSelected call here, leaving
					// event dispatch to this method.
					element.SetSelected(false, false);
				}
				
				m_selectedIndex = value;
				element = GetSelectedElement();
				if (element != null)
				{
					element.SetSelected(true, false);
				}
				
				if (sendEvent && m_owner != null && m_owner.hasEventListener("RxSelectionChanged")) 
				{
					// The event carries the newly selected element, which is null when deselecting
					// to the sentinel.
					RxUISelectionEvent @event = new RxUISelectionEvent("RxSelectionChanged", false, false, oldIndex, m_selectedIndex, element);
					m_owner.dispatchEvent (@event);
				}
			}
			else {
				// to handle the case where we want to reselect the same index once it is no longer selected
				
				RxUI3DElement elm = GetSelectedElement();
				if (elm != null && !elm.IsSelected()) {
					elm.SetSelected(true, false);
				}
				
				if (sendEvent && m_owner != null && m_owner.hasEventListener("RxSelectionRepeat")) 
				{
					RxUISelectionEvent event2 = new RxUISelectionEvent("RxSelectionRepeat", false, false, m_selectedIndex, m_selectedIndex, elm);
					m_owner.dispatchEvent (event2);
				}
			}
		}
		
		public virtual int GetSelectedIndex() {
			return m_selectedIndex;
		}
		
		/// <summary>
		/// Pulls the element that is currently selected.
		/// This will work regardless of it's cell index since we cache which element is currently selected and just walk the list to check it.
		/// </summary>
		/// <returns>The selected element.</returns>
		public virtual RxUI3DElement GetSelectedElement() {
			RxUI3DElement ret = null;
			
			if (m_sourceItems != null)
			{
				if (m_indicesMatchSource)
				{
					if (m_selectedIndex >= 0 && m_selectedIndex < m_sourceItems.length)
					{
						ret = m_sourceItems[m_selectedIndex];
					}
				}
				else
				{
					// The scan returns the first item whose cell index matches. Duplicate cell
					// indices make later matches unreachable.
					for (int i = 0; i < m_sourceItems.length; i++)
					{
						RxUI3DElement item = m_sourceItems[i];
						if (item != null && item.GetCellIndex() == m_selectedIndex)
						{
							ret = item;
							break;
						}
					}
				}
			}
			else if (m_source != null)
			{
				ret = m_source.GetCellForIndex(m_selectedIndex);
			}
			
			return ret;
		}
		
		public virtual void _OnChildAdded(RxUI3DElement element, bool updateCellIndex = false) {
			// set default select/highlighted state
			AddListenersToElement(element);
			// A newly added child is marked selected right away if its cell index is already the
			// selected one.
			element.SetSelected(element.GetCellIndex() == m_selectedIndex, false);
		}
		
		public virtual void _OnChildRemoved(RxUI3DElement element) {
			RemoveListenersFromElement(element);
		}
		
		/// <summary>
		/// Commits the selected element using the current selection logic
		/// </summary>
		/// <param name="element">Element.</param>
		private void CommitSelectedElement(RxUI3DElement element) {
			
			int newIndex = INVALID_SELECTED_INDEX;
			
			// Elements that refuse selection are ignored entirely: no events are sent and the
			// selection is unchanged.
			if (element == null || !element.CanSelect()) return;
			
			if (m_mode == NONE)
			{
				newIndex = INVALID_SELECTED_INDEX;
			}
			else if (m_mode == SINGLE_TOGGLE && element.GetCellIndex() == m_selectedIndex)
			{
				newIndex = INVALID_SELECTED_INDEX;
			}
			else
			{
				newIndex = element.GetCellIndex();
				
			}
			
			CommitSelectedIndex(newIndex, element);
		}
		
		/// <summary>
		/// Commits the selected index while sending the appropriate events
		/// </summary>
		/// <param name="index">Index.</param>
		private void CommitSelectedIndex(int index, RxUI3DElement element)
		{
			if (m_mode == NONE)
			{
				index = INVALID_SELECTED_INDEX;
			}
			
			Boolean doChange = true;
			
			// give listeners a chance to override selection
			if (m_owner != null && m_owner.hasEventListener("RxSelectionWillChange"))
			{
				// This event is created cancelable, so a listener that calls preventDefault makes
				// dispatchEvent return false and blocks the change.
				RxUISelectionEvent @event = new RxUISelectionEvent("RxSelectionWillChange", false, true, m_selectedIndex, index, element);
				doChange = m_owner.dispatchEvent (@event);
			}
			
			if (doChange)
			{
				// The change is committed only once the will-change check has passed.
				SetSelectedIndex(index, true);
			}
		}
		
		/// <summary>
		/// mouseDown and click are both listened for on every item; m_selectOnDown decides which of
		/// the two commits a selection.
		/// </summary>
		private void OnElementMouseDown(Event e) {
			
			engine.core.RxMouseEvent me = e as engine.core.RxMouseEvent;
			
			if (m_selectOnDown) {
				CommitSelectedElement(me.target as RxUI3DElement);
			}
		}
		
		private void OnElementClicked(Event e) {
			
			engine.core.RxMouseEvent me = e as engine.core.RxMouseEvent;
			if (!m_selectOnDown) {
				CommitSelectedElement(me.target as RxUI3DElement);
			}
			
		}
		
		private void AddListenersToElement(RxUI3DElement element) {
			if (element != null) {
				// Registered with weak references, priority 0 and the bubble phase. The matching
				// remove calls pass the same capture flag.
				element.addEventListener("mouseDown", new Action<Event>(OnElementMouseDown), false, 0, true);
				element.addEventListener("click", new Action<Event>(OnElementClicked), false, 0, true);
				
				// When selecting on press, a button's own select-on-click behaviour is switched
				// off. This only applies to elements added after the flag is set.
				if (element is RxButton && m_selectOnDown) {
					(element as RxButton).SetSelectOnClick(false);
				}
			}
		}
		
		private void RemoveListenersFromElement(RxUI3DElement element) {
			if (element != null) {
				element.removeEventListener("mouseDown", new Action<Event>(OnElementMouseDown), false);
				element.removeEventListener("click", new Action<Event>(OnElementClicked), false);
			}
		}
		
		#region Public setters
		
		/// <summary>
		/// Same effect as SetSelectOnMouseDown.
		/// </summary>
		public virtual void SetSelectOnDown(bool value) {
			m_selectOnDown = value;
		}
		#endregion
	}
}
