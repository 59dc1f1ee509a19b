/*
 * A grid selector that splits its items across tabs. In per-tab mode it keeps a separate data
 * source for each tab name; in filter mode it shares one collection that is filtered by the
 * selected tab name. m_tabData holds the tab names in order, and m_selectedIndex picks one of
 * them. RefreshGrid pushes the names into the tab bar, shows the bar only when there is more than
 * one tab, and then loads or filters the item grid for the selected tab. Tab selection changes,
 * the refresh button and both data setters all end in RefreshGrid. The base SetDataSource is
 * rejected.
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
using game.ui3d.layouts;
using game.ui.data;
using game.ui.events;
namespace game.ui3d.debug
{
	public class RxDebugPanelTabbedGridSelector : RxDebugPanelGridSelector
	{
		///////////////////////////////////////////////////////
		// static properties
		///////////////////////////////////////////////////////
		private const string DEFAULT_TAB_ID = "_default";
		
		///////////////////////////////////////////////////////
		// properties
		///////////////////////////////////////////////////////
		private int m_selectedIndex;
		
		private Vector<string> m_tabData;
		/// <summary>
		/// A dynamic object keyed by tab name that holds each tab's data source in per-tab mode.
		/// </summary>
		private dynamic m_dataMap;
		
		/// <summary>
		/// When true, the one shared collection is filtered by tab name; when false, each tab's
		/// source comes from m_dataMap.
		/// </summary>
		private bool m_filterMode;
		[AsUntyped] private dynamic m_filterData;
		
		private RxDataGrid m_tabBar;
		private RxButton m_refreshButton;
		
		///////////////////////////////////////////////////////
		// methods
		///////////////////////////////////////////////////////
		
		public RxDebugPanelTabbedGridSelector(bool filteredMode, string xflFileName = "debug_panel", string symbolName = "gridSelectorDialogWithTabs") : base(xflFileName, symbolName)
		{
			// -1 means no tab is selected; RefreshGrid loads nothing until an index is set.
			m_selectedIndex = -1;
			m_tabData = new Vector<string>();
			m_dataMap = Object_fn.Object();
			
			m_filterMode = filteredMode;
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if(name == "tabBar")
			{
				m_tabBar = element as RxDataGrid;
				m_tabBar.SetSelectionMode(0);
				
				m_tabBar.addEventListener("childAdded", (Action<Event>)OnTabBarChildAdded);
				m_tabBar.addEventListener("RxSelectionChanged", (Action<Event>)OnTabBarSelectionChanged);
				
				RxLinearLayout tabLayout = m_tabBar.GetLayout() as RxLinearLayout;
				if(tabLayout != null)
				{
					tabLayout.ClearItemSizes();
				}
			}
			else if(name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback((Action)OnCloseButtonClicked);
			}
			else if(name == "refreshButton")
			{
				m_refreshButton = element as RxButton;
				m_refreshButton.SetCallback((Action)this.RefreshGrid);
				m_refreshButton.GetTextLabel().SetText("Refresh");
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		protected virtual void OnTabBarChildAdded(Event e)
		{
			RxDataGridEvent gridEvent = e as RxDataGridEvent;
			RxButton newButton = gridEvent.child as RxButton;
			
			// Tab buttons get 5 units of padding on each side, are at least 44 wide and are
			// auto-sized.
			newButton.SetPadding(5, 5, 5, 5);
			newButton.SetAutoSizeMinWidth(44);
			newButton.SetAutoSizeEnabled(true, false, true);
		}
		protected virtual void OnTabBarSelectionChanged(Event e)
		{
			RxUISelectionEvent selectionEvent = e as RxUISelectionEvent;
			// The new index chooses the tab that RefreshGrid loads.
			m_selectedIndex = selectionEvent.newIndex;
			
			RefreshGrid();
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if(success)
			{
				if(m_tabBar != null)
				{
					// Selects the first tab on the tab bar. When the skin has no tab bar, the else
					// branch refreshes directly.
					m_tabBar.SetSelectedIndex(0, true);
				}
				else
				{
					RefreshGrid();
				}
			}
		}
		
		public virtual void SetDataSourceForFilteredGrid([AsUntyped] object filterData, Vector<string> filterKeys, Delegate filterFunc)
		{
			// This turns filter mode on whatever the constructor flag was. The filter keys become
			// the tab names, and each one is passed as the filter token when its tab is selected.
			m_filterMode = true;
			m_filterFunc = filterFunc;
			m_filterData = filterData;
			
			m_tabData = filterKeys;
			if(m_childrenCreated)
			{
				if(m_itemGrid != null)
				{
					// The data is wrapped in an RxArrayCollection so that the base DoFilter can
					// filter it.
					m_itemGrid.SetDataProvider(new RxArrayCollection(m_filterData));
				}
			}
			else
			{
				// The call is deferred until children exist, but RefreshGrid below still runs now
				// and runs again on the replay.
				AddInternalInitCallback((Action<object, Vector<string>, Delegate>)SetDataSourceForFilteredGrid, Array_fn.Array(filterData, filterKeys, filterFunc));
			}	
			
			RefreshGrid();
		}
		
		public virtual void SetDataSourceForTab([AsUntyped] object dataSource, string tab = null)
		{
			m_filterMode = false;
			
			if(tab == null)
			{
				tab = DEFAULT_TAB_ID;
			}
			
			int index;
			
			// A null source removes the tab: its map entry is deleted and its name is spliced out.
			// For example, tabs ["a","b"] with SetDataSourceForTab(null, "a") leave ["b"].
			if(dataSource == null)
			{
				if(PlayScript.Dynamic.hasOwnProperty(m_dataMap, tab))
				{
					Support.Delete(m_dataMap,tab);
				}
				
				index = m_tabData.indexOf(tab);
				if(index != -1)
				{
					m_tabData.splice(index, 1);
				}
			}
			else
			{
				// An existing tab name has its source replaced without a duplicate name; a new
				// name is appended at the end.
				m_dataMap[tab] = dataSource;
				if(m_tabData.indexOf(tab) == -1)
				{
					m_tabData.push(tab);
				}
			}
			
			// Any change moves the selection back to the first tab. With no tabs left, the old
			// index stays, and RefreshGrid's length check skips loading.
			if(m_tabData.length > 0)
			{
				m_selectedIndex = 0;
			}
			
			RefreshGrid();
		}
		
		
		
		public override void SetDataSource(Vector<object> dataSource)
		{
			// The tabbed grid needs a tab name or filter keys, so a plain data source is refused.
			throw new Error("SetDataSource is not implemented for RxDebugPanelTabbedGridSelector.  Use SetDataSourceForTab() or SetDataProviderForFilteredGrid() instead");
		}
		
		private void RefreshGrid()
		{
			if(m_tabData == null)
			{
				return;
			}
			
			string selectedTab = DEFAULT_TAB_ID;
			
			if(m_tabBar != null)
			{
				m_tabBar.UpdateDataProviderWithSource(m_tabData);
				// With one tab or none, the bar is hidden because there is nothing to switch
				// between.
				if(m_tabData.length > 1)
				{
					m_tabBar.visible = true;
				}
				else
				{
					m_tabBar.visible = false;
				}
			}
			
			// Example: tabs ["a","b"] with index 1. Filter mode calls DoFilter("b"); otherwise the
			// grid's source becomes m_dataMap["b"].
			if(m_selectedIndex >= 0 && m_itemGrid != null && m_tabData.length > 0)
			{
				selectedTab = m_tabData[m_selectedIndex];
				if(m_filterMode)
				{
					DoFilter(selectedTab);
				}
				else
				{
					m_itemGrid.UpdateDataProviderWithSource(m_dataMap[selectedTab]);
				}
			}
		}
	}
}
