/*
 * A debug dialog that lists items in a scrollable data grid, narrows them by search text and
 * passes a clicked item to a callback supplied by the caller. Skin parts are wired up by name as
 * they are added. Once all children exist, the scroll bar is attached to the grid. Data that
 * arrives earlier is queued and replayed after creation. Search edits and focus loss send the
 * lowercased text, or null when it is empty, to the stored filter delegate through the grid's
 * collection. The selection and filter delegates are used only once they are set.
 */
using System;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;

using PlayScript.RegExp;
using game.ui3d.core;
using flash.events;
using game.ui3d.events;
using game.ui3d.controls;
using game.ui.data;
namespace game.ui3d.debug
{
	public class RxDebugPanelGridSelector : RxPanel
	{
		///////////////////////////////////////
		// protected properties
		///////////////////////////////////////
		protected Delegate m_selectCallback;
		protected Delegate m_filterFunc;
		
		protected RxDataGrid m_itemGrid;
		protected RxScrollBarBase m_scrollBar;
		protected RxTextInput m_searchInput;
		
		
		///////////////////////////////////////
		// methods
		///////////////////////////////////////
		public RxDebugPanelGridSelector(string xflFileName = "debug_panel", string symbolName = "gridSelectorDialog", bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if(name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback((Action)OnCloseButtonClicked);
			}
			else if(name == "itemGrid")
			{
				m_itemGrid = element as RxDataGrid;
				// Clicks on grid children go to OnItemSelected, which hands the child's data to
				// the selection callback.
				m_itemGrid.addEventListener("childClicked", (Action<RxDataGridEvent>)OnItemSelected);
				// Every new grid cell that is a button gets its label capped at two lines.
				m_itemGrid.addEventListener("childAdded", (Action<Event>)OnGridChildAdded);
			}
			else if(name == "scrollBar")
			{
				m_scrollBar = element as RxScrollBarBase;
				
			}
			else if(name == "searchInput")
			{
				m_searchInput = element as RxTextInput;
				m_searchInput.endFocusOnEnter = true;
				m_searchInput.selectOnFocus = true;
				
				// Both focus loss and every text change refilter, so the grid follows typing and
				// also settles on the final value.
				m_searchInput.SetFocusOutCallback((Action)OnSearchFocusOut);
				m_searchInput.addEventListener("change", (Action<Event>)OnSearchTextChanged);
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		protected virtual void OnSearchFocusOut()
		{
			ExecuteSearchFilter();
		}
		
		protected virtual void OnSearchTextChanged(Event @event)
		{
			ExecuteSearchFilter();
		}
		
		void ExecuteSearchFilter()
		{
			string searchText = m_searchInput.text;
			
			// A null or empty search passes null as the token, which the filter delegate receives
			// as "no filter".
			if(searchText == null || searchText.Length == 0)
			{
				DoFilter(null);
			}
			else
			{
				// The token is lowercased with locale rules, for example "Tank" becomes "tank",
				// before it reaches the filter delegate.
				DoFilter(_root.String.toLocaleLowerCase(searchText));
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// The scroll bar can be linked only once both parts exist. m_scrollBar stays null if
			// the skin has no scrollBar part.
			if(success && m_itemGrid != null)
			{
				m_itemGrid.SetScrollBarComponent(m_scrollBar);
			}
		}
		
		protected virtual void OnGridChildAdded(Event e)
		{
			RxDataGridEvent gridEvent = e as RxDataGridEvent;
			if(gridEvent != null)
			{
				RxButton newButton = gridEvent.child as RxButton;
				if(newButton != null)
				{
					newButton.GetTextLabel().SetMaxLines(2, true);
				}
			}
		}
		
		public virtual void SetDataSource(Vector<object> dataSource)
		{
			// Before children exist there is no grid yet, so the call is queued with its argument
			// and runs again after creation. Each later call replaces the provider with a new
			// RxArrayCollection that wraps the vector.
			if(m_childrenCreated)
			{
				if(m_itemGrid != null)
				{
					m_itemGrid.SetDataProvider(new RxArrayCollection(dataSource));
				}
			}
			else
			{
				AddInternalInitCallback((Action<Vector<object>>)this.SetDataSource, Array_fn.Array((object)dataSource));
			}
		}
		
		public virtual void SetSelectionCallback(Delegate cb)
		{
			m_selectCallback = cb;
		}
		
		public virtual void SetFilterFunc(Delegate func)
		{
			m_filterFunc = func;
		}
		
		protected virtual void DoFilter(object filterToken)
		{
			// Without a filter delegate, searching leaves the grid unchanged.
			if(m_filterFunc != null)
			{
				// Filtering works only when the provider is an RxArrayCollection, which
				// SetDataSource installs.
				RxArrayCollection collection = m_itemGrid.GetDataProvider() as RxArrayCollection;
				if(collection != null)
				{
					collection.Filter(filterToken, m_filterFunc);
				}
			}
		}
		
		
		///////////////////////////////////////
		// protected methods
		///////////////////////////////////////
		protected virtual void OnItemSelected(RxDataGridEvent @event)
		{
			if(m_selectCallback != null)
			{
				// The invoke site is created on first use and then shared by every instance
				// through the static field. It calls the callback with two arguments: this panel
				// and the clicked child's data.
				SelectCallbackSite.Site0 = SelectCallbackSite.Site0 ?? new PSInvoke(2);
				SelectCallbackSite.Site0.InvokeAction2(m_selectCallback, this, @event.child.GetData());
			}
		}
		
		protected virtual void OnCloseButtonClicked()
		{
			Hide(false);
		}
	}
	
	/// <summary>
	/// Holds the single dynamic invoke site that OnItemSelected reuses for the selection callback.
	/// </summary>
	internal static class SelectCallbackSite
{
public static PlayScript.DynamicRuntime.PSInvoke Site0;
}
}
