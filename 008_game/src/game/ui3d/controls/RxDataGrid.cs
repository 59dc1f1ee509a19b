/*
 * A virtualized list or grid control that keeps one renderer cell for each data item the layout
 * shows and reuses cells as items scroll out of view. SetDataProvider subscribes to the
 * collection's change events and marks the grid for setup. Each Render call runs UpdateLayout,
 * which rebuilds the cells when needed, updates the layout, resizes the scroll helper's view rect
 * and recycles off-screen cells. The layout asks for cells through CreateCellForIndex, which
 * allocates or pools a renderer and fills it with data. m_indexToCellMap and m_visibleCells must
 * stay consistent with data indices, so every insert or removal shifts both, along with the cells'
 * own indices.
 */
using flash.display;
using flash.events;
using flash.geom;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using System.Runtime.CompilerServices;
using _root;
using engine.core;
using engine.math;
using game.ui.data;
using game.ui.events;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.graphics.utils;
using game.ui3d.layouts;
using Array = _root.Array;

namespace game.ui3d.controls
{
	/// <summary>
	/// RxDataGrid is a set of children placed in a layout container.  The children are dynamically placed into the layout depending upon the data set.
	/// 
	/// For most cases, you can just use RxLayoutBase and it's subclasses that conform to RxILayoutProvider, but creating your own layouts are also
	/// possible by implementing or subclassing RxLayoutBase.  Usually you'd use the static factory method RxLayoutBase.Create rather than
	/// instantiating them directly.
	/// </summary>
	public class RxDataGrid : RxUI3DElement, RxILayoutProvider
	{	
		/// <summary>
		/// Source of item data. A non-null value is one of the three things IsConfigured needs
		/// before any cell is created.
		/// </summary>
		private RxIDataCollection m_dataProvider;
		/// <summary>
		/// Decides positions, visibility and scroll range. SetLayout keeps it paired with this grid
		/// as owner.
		/// </summary>
		private RxLayoutBase m_layout;
		/// <summary>
		/// Pool of released list cells. It is filled only while recycling is on and no cell factory
		/// is set, because factory-built cells are never pooled.
		/// </summary>
		private Vector<RxUI3DElement> m_freeCells = new Vector<RxUI3DElement>();
		/// <summary>
		/// When false, DisposeCell pools nothing and RecycleOffscreenCells leaves off-screen cells
		/// in place.
		/// </summary>
		private bool m_recycleCells = true;
		
		/// <summary>
		/// Type created through Support.DynamicNew when no factory is set and the pool is empty.
		/// </summary>
		private Type m_listCellClass;
		/// <summary>
		/// Called with (cell, index) after each non-separator cell is obtained.
		/// </summary>
		private Delegate m_listCellInitializer;
		
		/// <summary>
		/// When set, it is called with (index, XFL file name, XFL symbol name) and takes priority
		/// over m_listCellClass. It also disables pooling of list cells.
		/// </summary>
		private Delegate m_listCellFactory;
		private string m_listCellXFLFileName;
		private string m_listCellXFLSymbolName;
		
		/// <summary>
		/// A non-null value turns on separator handling everywhere: IsCellIndexSeparator, the index
		/// scan in SetDataProvider and the separator pool.
		/// </summary>
		private Type m_separatorCellClass;
		private string m_separatorCellXFLFileName;
		private string m_separatorCellXFLSymbolName;
		
		/// <summary>
		/// Sorted list of indices that refer to top-level data sections.
		/// </summary>
		private Vector<int> m_separatorIndices;
		
		/// <summary>
		/// Free list of section cells
		/// </summary>
		private Vector<RxUI3DElement> m_freeSeparatorCells;
		
		/// <summary>
		/// Maps data provider indices to renderer instances
		/// </summary>
		private Array m_indexToCellMap;
		
		/// <summary>
		/// Holds the indices of the currently added children (in no particular order)
		/// </summary>
		private Vector<int> m_visibleCells;
		
		/// <summary>
		/// Gates the RecycleOffscreenCells pass in UpdateLayout. No code in this file changes it
		/// from true.
		/// </summary>
		private bool m_enableListVirtualization = true;
		/// <summary>
		/// While false, UpdateLayout returns at once and the scroll helper is disabled.
		/// </summary>
		private bool m_layoutEnabled = true;
		/// <summary>
		/// Tracks the selected index and element. The grid reports added and removed cells to it
		/// and shifts its index when items are inserted or removed.
		/// </summary>
		private RxSelectionHelper m_selectionHelper;
		/// <summary>
		/// Drives scrolling of m_childContainer through a proxy built from this grid. Its callback
		/// raises SCROLL_POSITION_CHANGED.
		/// </summary>
		private RxScrollHelper m_scrollHelper;
		
		//--Clipping Prefs----
		private bool m_clippingEnabled;
		
		//---Container---------------
		private RxUI3DElement m_childContainer;
		
		//--Update Flags--------
		private bool m_needsSetup;
		/// <summary>
		/// Set by InvalidateLayout, Setup and cell creation. UpdateLayout clears it after it
		/// refreshes the scroll view and recycles cells.
		/// </summary>
		private bool m_needsLayoutUpdate;
		/// <summary>
		/// Passed to the scroll helper's SetViewRect on the next layout pass and then cleared.
		/// </summary>
		private bool m_numItemsChanged;

		//-------------------------
		//  Construction
		//-------------------------
		
		public RxDataGrid()
		{
			//---Holds the children---
			m_visibleCells = new Vector<int>();
			// Cells are parented here instead of to the grid itself, so scrolling and clipping act
			// on one container. The container ignores hits itself but lets cells receive mouse
			// events.
			m_childContainer = new RxUI3DElement();
			m_childContainer.name = "dg_container";
			m_childContainer.mouseEnabled = false;
			m_childContainer.mouseChildren = true;
			this.addChild(m_childContainer);
			
			// The scroll helper dispatches through this grid and calls OnScrollPositionChanged on
			// every scroll update.
			m_scrollHelper = new RxScrollHelper(null);
			m_scrollHelper.SetEventDispatcher(this);
			m_scrollHelper.SetScrollUpdateCallback(OnScrollPositionChanged);
			
			// The proxy lets the scroll helper query this grid as a layout provider while it moves
			// the child container.
			RxLayoutProviderScrollProxy proxy = new RxLayoutProviderScrollProxy(this, m_childContainer);
			m_scrollHelper.SetContent(m_childContainer, proxy);

			//---Selection Helper----
			m_selectionHelper = new RxSelectionHelper(this);
			// Mode 0 is the mode in which OnDataItemAdded selects index 0 when nothing is selected
			// yet.
			m_selectionHelper.SetMode(0);
			m_selectionHelper.SetSourceElement(this);
		}

		/// <summary>
		/// Reads 0 when no layout is set. Assigning a value scrolls there at once, because the
		/// duration is 0.
		/// </summary>
		public virtual double scrollPosition
		{
			get { return m_layout == null ? 0.0 : m_layout.scrollPosition; }
			set { ScrollTo(value, 0.0); }
		}

		/// <summary>
		/// Scale from any assigned matrix is dropped, so the grid always keeps a scale of 1 on both
		/// axes.
		/// </summary>
		public override RxMatrix2D matrix
		{
			set
			{
				base.matrix = value;
				//---Disable scaling on Lists---
				this.m_scaleX = 1;
				this.m_scaleY = 1;
			}
		}
		
		public virtual RxScrollHelper GetScrollHelper() { return m_scrollHelper; }
		public virtual RxSelectionHelper GetSelectionHelper() { return m_selectionHelper; }

		public virtual RxIDataCollection GetDataProvider() { return m_dataProvider; }
		/// <summary>
		/// Returns 0 when no provider is set, so callers can use it without a null check.
		/// </summary>
		public virtual int GetNumItems() { return m_dataProvider == null ? 0 : m_dataProvider.GetLength(); }
		/// <summary>
		/// Rebinds the grid to a provider, which may be the same one. It detaches listeners from
		/// the old provider, returns every shown cell, attaches listeners to the new provider and
		/// rebuilds separator indices. Any scroll position is lost because the next UpdateLayout
		/// runs Setup, which scrolls back to 0. Source, filter and clear events all come back
		/// through here.
		/// </summary>
		public virtual void SetDataProvider(RxIDataCollection provider, object context = null, Vector<int> separatorIndices = null)
		{
			// The context is stored before cells are cleared so that later UpdateCellData calls
			// pass it on.
			SetDataContext(context);
			
			//---Remove Previous Listeners---
			if (m_dataProvider != null)
			{
				// These removals mirror the six subscriptions added below, so no handler stays
				// attached to a replaced provider.
				m_dataProvider.removeEventListener(RxDataProviderEvent.ITEM_REMOVED, new Action<RxDataProviderEvent>(OnDataItemRemoved));
				m_dataProvider.removeEventListener(RxDataProviderEvent.ITEM_ADDED, new Action<RxDataProviderEvent>(OnDataItemAdded));
				m_dataProvider.removeEventListener(RxDataProviderEvent.ITEM_REPLACED, new Action<RxDataProviderEvent>(OnDataItemReplaced));
				m_dataProvider.removeEventListener(RxDataProviderEvent.ALL_ITEMS_REMOVED, new Action<RxDataProviderEvent>(OnAllDataItemsRemoved));
				m_dataProvider.removeEventListener(RxDataProviderEvent.SOURCE_FILTERED, new Action<RxDataProviderEvent>(OnDataProviderFiltered));
				m_dataProvider.removeEventListener(RxDataProviderEvent.SOURCE_CHANGED, new Action<RxDataProviderEvent>(OnDataProviderSourceChanged));
			}

			//---Remove any existing renderer instances--
			RemoveAllCells();
			
			//---Add New Provider---
			m_dataProvider = provider;
			
			// A null provider leaves the grid empty: cells are already removed and IsConfigured
			// now fails, so no layout pass creates cells.
			if (m_dataProvider != null)
			{
				//---Listen for Data Changes---
				m_dataProvider.addEventListener(RxDataProviderEvent.ITEM_REMOVED, new Action<RxDataProviderEvent>(OnDataItemRemoved), false, 0, false);
				m_dataProvider.addEventListener(RxDataProviderEvent.ITEM_ADDED, new Action<RxDataProviderEvent>(OnDataItemAdded), false, 0, false);
				m_dataProvider.addEventListener(RxDataProviderEvent.ITEM_REPLACED, new Action<RxDataProviderEvent>(OnDataItemReplaced), false, 0, false);
				m_dataProvider.addEventListener(RxDataProviderEvent.ALL_ITEMS_REMOVED, new Action<RxDataProviderEvent>(OnAllDataItemsRemoved), false, 0, false);
				m_dataProvider.addEventListener(RxDataProviderEvent.SOURCE_FILTERED, new Action<RxDataProviderEvent>(OnDataProviderFiltered), false, 0, false);
				m_dataProvider.addEventListener(RxDataProviderEvent.SOURCE_CHANGED, new Action<RxDataProviderEvent>(OnDataProviderSourceChanged), false, 0, false);
				
				// Separator indices are gathered only here and only if a separator class is
				// already set. SetSeparatorSymbol must come first for the scan to run.
				if (m_separatorCellClass != null)
				{
					// With no index list supplied, every item is scanned. For example, items [sep,
					// a, b, sep, c] give separator indices [0, 3] in ascending order.
					if (separatorIndices == null)
					{
						m_separatorIndices = new Vector<int>();
						int data_length = m_dataProvider.GetLength();
						for (int i = 0; i < data_length; i++)
						{
							if (m_dataProvider.GetItemAt(i) is RxListSeparatorData) m_separatorIndices.push(i);
						}
					}
					else m_separatorIndices = separatorIndices;
				}
			}
			
			// Forces Setup on the next UpdateLayout, which rebuilds cell count and scroll state
			// for the new data.
			m_needsSetup = true;
			
			// Hands the separator indices to the layout so that it can size those rows
			// differently.
			if (m_separatorCellClass != null && m_layout != null) m_layout.SetInitialSeparators(m_separatorIndices);
			
			// Runs the pass now rather than waiting for the next Render. layoutOnly=true passes
			// false to m_layout.Update.
			this.UpdateLayout(true, true);
		}

		//-------------------------
		//  Layouts
		//-------------------------
		
		private void RemoveAllCells()
		{
			//---Return any renderers to the free cell list---
			foreach (int index in m_visibleCells)
			{
				// Cells are found through the index map because m_visibleCells holds data indices,
				// not cells.
				RxUI3DElement cell = m_indexToCellMap[index] as RxUI3DElement;
				if (cell != null) DisposeCell(cell);
			}
			// Both tracking structures are reset, so later index lookups see no cells at all.
			m_visibleCells.length = 0;
			
			m_indexToCellMap = new Array();
			
			//---All children should have been removed---
			if (m_childContainer.numChildren > 0)
			{
				// DisposeCell should have detached every cell. Anything left over is logged with
				// the grid name and then forced out of the container.
				RxLog.Error("Child container has some cells in it after all have been removed.", Object_fn.Object(new string[] { "name" }, new object[] { this.name }));
				m_childContainer.removeAllChildren();
			}
		}
		
		/// <summary>
		/// Replaces the source of the current collection with the new source, or wraps it in a new
		/// RxArrayCollection when no provider exists yet. The replacement path relies on the
		/// provider being an RxArrayCollection.
		/// </summary>
		public virtual void UpdateDataProviderWithSource(object source)
		{
			if (m_dataProvider != null)
			{
				var provider = m_dataProvider as RxArrayCollection;
				provider.SetSource(source, true);
			}
			else
			{
				SetDataProvider(new RxArrayCollection(source));
			}
		}

		public virtual RxLayoutBase GetLayout()
		{
			return m_layout;
		}

		/// <summary>
		/// Only one grid owns a layout at a time here: the old layout is detached before the new
		/// one is attached.
		/// </summary>
		public virtual void SetLayout(RxLayoutBase layout)
		{
			if (m_layout != null) m_layout.SetOwner(null);
			
			this.m_layout = layout;
			
			if (m_layout != null)
			{
				m_layout.SetOwner(this);
				if (m_scrollHelper != null)
				{
					// Scrolling is allowed along a single axis that matches the layout's
					// orientation.
					m_scrollHelper.canScrollHorizontal = !m_layout.IsVerticalLayout();
					m_scrollHelper.canScrollVertical = m_layout.IsVerticalLayout();
				}
				// A layout set after the provider still receives the separator indices already
				// found.
				if (m_dataProvider != null && m_separatorCellClass != null) m_layout.SetInitialSeparators(m_separatorIndices);
			}
			
			// The next UpdateLayout runs Setup with the new layout.
			m_needsSetup = true;
		}

		public virtual void SetLayoutEnabled(bool value)
		{
			// The scroll helper is enabled or disabled together with layout, so a frozen grid also
			// stops responding to scrolling.
			m_layoutEnabled = value;
			if (m_scrollHelper != null) m_scrollHelper.SetEnabled(value);
			InvalidateLayout(false);
		}
		
		/// <summary>
		/// Marks the grid for a layout pass on the next UpdateLayout. When the item count changed,
		/// the layout learns the new length at once, so visibility checks before that pass already
		/// use it.
		/// </summary>
		public virtual void InvalidateLayout(bool numItemsChanged = false)
		{
			m_numItemsChanged = numItemsChanged;

			if (m_numItemsChanged && m_layout != null && m_dataProvider != null) m_layout.SetNumItems(m_dataProvider.GetLength());
			
			m_needsLayoutUpdate = true;
		}
		
		/// <summary>
		/// Affects only cells released from now on. Cells already in the pools stay there.
		/// </summary>
		public virtual void SetRecycleCells(bool value)
		{
			m_recycleCells = value;
		}

		//------------------------
		//   Cell Initialization
		//------------------------
		
		/// <summary>
		/// Defines the class to use for list cell instantiation when using Flash XFL based cells (language:ActionScript)<br/>
		/// <br/>
		/// return { <br/>
		/// 	//---setCellClass--<br/>
		/// 	setCellClass: function( cellClass:Class, initializer:Function = null ):void<br/>
		/// 	{<br/>
		/// 		game.ui3d.controls.RxDataGrid.this.SetListCellClass(cellClass, initializer);<br/>
		/// 	}<br/>
		/// };<br/>
		/// <br/>
		/// class DG_SampleCellClass extends RxUI3DElement<br/>
		/// {<br/>
		/// 	//---IRxDataCell---<br/>
		/// 	public function SetData(val:*):void<br/>
		/// 	{<br/>
		/// 		m_data = val;<br/>
		/// 		//---Initialize XFL Symbol properties here---<br/>
		/// 	}<br/>
		/// }
		/// </summary>
		public virtual void SetListCellClass(Type cellClass, Delegate initializer = null)
		{
			// Changing the cell type forces Setup, which returns all current cells so they are
			// rebuilt with the new type.
			m_needsSetup = true;
			m_listCellClass = cellClass;
			SetCellClassInitializer(initializer);
		}
		
		public virtual Type GetListCellClass() { return m_listCellClass; }
		
		/// <summary>
		/// Defines the class to use for separator instantiation when using Flash XFL based cells (language:ActionScript)<br/>
		/// <br/>
		/// return { <br/>
		/// 	//---setSeparatorSymbol--<br/>
		/// 	setSeparatorSymbol: function( cellClass:Class, xflFile:String, xflSymbol:String ):void<br/>
		/// 	{<br/>
		/// 		game.ui3d.controls.RxDataGrid.this.SetSeparatorSymbol(cellClass, xflFile, xflSymbol);<br/>
		/// 	}<br/>
		/// };<br/>
		/// <br/>
		/// class DG_SampleCellClass extends RxUI3DElement<br/>
		/// {<br/>
		/// 	//---IRxDataCell---<br/>
		/// 	public function SetData(val:*):void<br/>
		/// 	{<br/>
		/// 		m_data = val;<br/>
		/// 		//---Initialize Separator Symbol properties here---<br/>
		/// 	}<br/>
		/// }
		/// </summary>
		public virtual void SetSeparatorSymbol(Type cellClass, string xflFile, string xflSymbol)
		{
			// Separator cells pooled for a previous symbol are dropped so they are not reused with
			// the new one.
			if (m_freeSeparatorCells == null) m_freeSeparatorCells = new Vector<RxUI3DElement>();
			else m_freeSeparatorCells.length = 0;
			
			// Starts with no separator indices. SetDataProvider fills them on its next call.
			m_separatorIndices = new Vector<int>();
			
			m_separatorCellClass = cellClass;
			m_separatorCellXFLFileName = xflFile;
			m_separatorCellXFLSymbolName = xflSymbol;
		}
		
		public virtual bool IsSeparatorSymbolSet() { return m_separatorCellClass != null; }
		
		/// <summary>
		/// True only when a separator class is set and the item at that index is
		/// RxListSeparatorData. Without a separator class, separator data is shown in ordinary list
		/// cells.
		/// </summary>
		public virtual bool IsCellIndexSeparator(int index)
		{
			return IsSeparatorSymbolSet() && 
					m_dataProvider != null && IsCellDataSeparator(m_dataProvider.GetItemAt(index));
		}
		
		public virtual bool IsCellDataSeparator(object data) { return data is RxListSeparatorData; }

		/// <summary>
		/// Use instead of SetCellClass for custom initializer method
		/// For example: SetCellClassInitializer(function(cellData:IRxDataCell):void { cellData.SetData(childrenData["someChild"]); });
		/// </summary>
		public virtual void SetCellClassInitializer(Delegate initializer = null)
		{
			// Stored for AllocateCell, which calls it with the cell and its index after each list
			// cell is obtained. It does not trigger setup by itself.
			m_listCellInitializer = initializer;
		}

		/// <summary>
		/// Defines the library symbol to use for list cell instantiation when using Static Native Extension based cells
		/// </summary>
		public virtual void SetListCellXFLInfo(string xflFileName, string xflSymbolName)
		{
			// These names are passed to the cell factory, or are used for CreateFromXFL on
			// RxXFLElement cells when no factory is set.
			m_listCellXFLFileName = xflFileName;
			m_listCellXFLSymbolName = xflSymbolName;
		}
		
		/// <summary>
		/// Allows you to specify your own renderer factory.  The data grid will pass in three values, index, xflFileName and xflSymbolName<br/>
		/// return { <br/>
		/// 	//---setCellClass--<br/>
		/// 	setCellClass: function( factoryFunc:Function ):void<br/>
		///		{<br/>
		///			cellDataGrid.SetListCellGenerator( factoryFunc );<br/>
		///		}<br/>
		/// <br/>
		/// 	function myCellFactory( index:int, xflFileName:String, xflSymbolName:String ):RxUI3DElement<br/>
		///		{<br/>
		///			var cell = new game.mapmaker.ui.controls.MapConfigureGridItem( xflFileName, xflSymbolName );<br/>
		///			return cell;<br/>
		///		}
		///	};
		/// </summary>
		public virtual void SetListCellGenerator(Delegate cellFactory)
		{
			// A factory takes priority over the cell class and turns off pooling of list cells.
			// Setup is forced so existing cells are replaced.
			m_listCellFactory = cellFactory;
			m_needsSetup = true;
		}

		public virtual void SetClippingEnabled(bool value = true)
		{
			// Turning clipping off clears the clip at once. Turning it on waits for the next
			// layout pass, which sets the clip from the layout's visible size.
			m_clippingEnabled = value;
			if (!value)
			{
				ClearClipRect();
			}
			else
			{
				m_needsLayoutUpdate = true;
			}
		}

		//-----------------------
		// Renderers
		//-----------------------
		
		public virtual Vector<int> GetVisibleRenderers()
		{
			// Returns the live list, not a copy, so it changes whenever cells are added, removed
			// or shifted.
			return m_visibleCells;
		}

		/// <summary>
		/// Rebuilds from scratch. It returns all cells, resets scrolling to 0, gives the layout the
		/// item count and updates it without a full update. It does nothing until layout, provider
		/// and a cell source are all set, and m_needsSetup stays true until then.
		/// </summary>
		private void Setup()
		{
			if (!IsConfigured()) return;
			
			//---Remove any existing renderer instances--
			RemoveAllCells();
			
			//---Defaults---
			m_layout.SetScrollPosition(0);
			
			//---Prepare Layout---
			m_layout.SetNumItems(m_dataProvider.GetLength());
			// Update(false) is the same call that UpdateLayout makes when layoutOnly is true.
			m_layout.Update(false);

			//--Event---
			if (this.hasEventListener(RxDataGridEvent.SETUP)) dispatchEvent(new RxDataGridEvent(RxDataGridEvent.SETUP));
			
			//---Flags---
			m_needsSetup = false;
		}

		public virtual bool IsScrolling() { return m_scrollHelper != null && m_scrollHelper.IsScrolling(); }
		
		/// <summary>
		/// Scrolls to a numeric position, either vertically or horizontally depending upon the layout
		/// </summary>
		public virtual void ScrollTo(double value, double duration = 0.3)
		{
			if (m_scrollHelper != null) m_scrollHelper.ScrollTo(value, duration);
		}
		
		public virtual void ScrollToPage(int pageIndex, double duration = 0.3)
		{
			// The layout turns the page number into a scroll position. This needs a layout to be
			// set.
			if (m_scrollHelper != null) m_scrollHelper.ScrollTo(m_layout.GetScrollPositionForPage(pageIndex), duration);
		}
		
		public virtual void ScrollToNextPage(double duration = 0.3)
		{
			// The page number comes from the layout. The layout resolves pages past either end.
			ScrollToPage(m_layout.currentPage + 1, duration);
		}
		
		public virtual void ScrollToPreviousPage(double duration = 0.3)
		{
			ScrollToPage(m_layout.currentPage - 1, duration);
		}
		
		/// <summary>
		/// Negative indices are ignored. With snapToPage, the grid scrolls to the start of the page
		/// that holds the index. Without it, the grid scrolls to the item's own position. Either
		/// position is converted to an integer first.
		/// </summary>
		public virtual void ScrollIndexIntoView(int index, bool snapToPage, double duration = 0.25)
		{
			if (index < 0) return;		// nothing to do
			
			int position = 0;
			if (snapToPage)
			{
				int pageIndex = m_layout.GetPageForIndex(index);
				position = PSConverter.ToInt(m_layout.GetScrollPositionForPage(pageIndex));
			}
			else
			{
				position = PSConverter.ToInt(m_layout.GetScrollPositionForIndex(index));
			}
			ScrollTo(position, duration);
		}
		
		public virtual void ScrollElementIntoView(RxUI3DElement element, double duration = 0.3)
		{
			// Uses the index stored on the cell, so the element must be a cell of this grid with a
			// current index.
			ScrollIndexIntoView(element.GetCellIndex(), false, duration);
		}
		
		//---IRxDisposeable---
		public virtual void Dispose()
		{
		}

		//---Activation---
		private bool IsConfigured()
		{
			// List cells need either a class or a factory. A separator class alone is not enough.
			return m_layout != null && m_dataProvider != null && (m_listCellClass != null || m_listCellFactory != null);
		}

		/// <summary>
		/// Returns a cell for the index, not yet filled with data. Separators come from the
		/// separator pool or a new instance of m_separatorCellClass. List cells are pooled only
		/// when recycling is on and no factory is set; otherwise the factory builds them, or
		/// failing that the list cell class.
		/// </summary>
		private RxUI3DElement AllocateCell(int index)
		{
			if (!IsConfigured()) return null;
			
			bool isSeparator = IsCellIndexSeparator(index);
			
			RxUI3DElement cell = null;
			
			if ( isSeparator )
			{
				// can we recycle?
				if( ( m_freeSeparatorCells != null ) && ( m_freeSeparatorCells.length > 0 ) )
				{
					cell = m_freeSeparatorCells.pop();
				}
				else
				{
					// allocate
					cell = Support.DynamicNew(m_separatorCellClass, new object[0]) as RxUI3DElement;
				}
			}
			else if( m_recycleCells && m_listCellFactory == null && m_freeCells.length > 0)
			{
				cell = m_freeCells.pop();
			}
			else if (m_listCellFactory != null)
			{
				// The factory receives the index and both XFL names and must return an
				// RxUI3DElement. Any other result counts as a failed allocation.
				cell = m_listCellFactory.DynamicInvoke(index, m_listCellXFLFileName, m_listCellXFLSymbolName) as RxUI3DElement;
			}
			else if (m_listCellClass != null)
			{
				cell = Support.DynamicNew(m_listCellClass, new object[0]) as RxUI3DElement;
			}
			
			if (cell != null)
			{
				//---Prepare new cells---
				if (isSeparator)
				{
					// A separator cell is built from its XFL symbol only when it is an
					// RxXFLElement and a separator file name is set.
					if( ( cell is RxXFLElement ) && !string.IsNullOrEmpty(m_separatorCellXFLFileName) )
					{
						( cell as RxXFLElement ).CreateFromXFL(m_separatorCellXFLFileName, m_separatorCellXFLSymbolName);
					}
				}
				else
				{
					// Factory-built cells are left as the factory made them. Only class-built or
					// pooled RxXFLElement cells are built from the list XFL symbol here.
					if (m_listCellFactory == null && cell is RxXFLElement && !string.IsNullOrEmpty(m_listCellXFLFileName))
					{
						( cell as RxXFLElement ).CreateFromXFL(m_listCellXFLFileName, m_listCellXFLSymbolName);
					}
					
					// The initializer receives the cell first and then the index.
					if (m_listCellInitializer != null) m_listCellInitializer.DynamicInvoke(cell, index);
				}
			}
			else
			{
				RxLog.Error("Failed to allocate renderer for DataGrid", null);
			}
			
			// Listeners are added every time a cell is handed out, including pooled ones.
			// RemoveListenersFromRenderer runs when cells are released, so they are not added
			// twice.
			AddListenersToRenderer(cell);
			
			return cell;
		}
		
		private void AddListenersToRenderer(RxUI3DElement renderer)
		{
			if (renderer != null)
			{
				// These listeners are weak references, so they do not by themselves keep a
				// released renderer alive.
				renderer.addEventListener(RxMouseEvent.MOUSE_DOWN, new Action<RxMouseEvent>(OnRendererDown), false, 0, true);
				renderer.addEventListener(RxMouseEvent.CLICK, new Action<RxMouseEvent>(OnRendererClicked), false, 0, true);
				renderer.addEventListener(Event.RESIZE, new Action<Event>(OnRendererResized), false, 0, true);
			}
		}

		private void RemoveListenersFromRenderer(RxUI3DElement renderer)
		{
			if (renderer != null)
			{
				renderer.removeEventListener(RxMouseEvent.MOUSE_DOWN, new Action<RxMouseEvent>(OnRendererDown));
				renderer.removeEventListener(RxMouseEvent.CLICK, new Action<RxMouseEvent>(OnRendererClicked));
				renderer.removeEventListener(Event.RESIZE, new Action<Event>(OnRendererResized));
			}
		}
		
		/// <summary>
		/// Re-applies data, index and context to shown cells. An index of -1 refreshes all of them;
		/// any other value refreshes only the cell whose stored index matches.
		/// </summary>
		public virtual void RefreshCells(int index = -1)
		{
			//---Reset cells that had their data set before---
			foreach (int i in m_visibleCells)
			{
				var cell = m_indexToCellMap[i] as RxUI3DElement;
				
				if (cell == null) continue;
				if (index != -1 && cell.GetCellIndex() != index) continue;
				
				UpdateCellData(cell, i);
			}
		}
		
		/// <summary>
		/// A renderer that changes size reports its index to the layout, so later items can be
		/// moved. Separator status is passed so the layout treats that row as a separator.
		/// </summary>
		private void OnRendererResized(Event @event)
		{
			if (m_layout != null)
			{
				var renderer = @event.target as RxUI3DElement;
				if (renderer != null)
				{
					var index = renderer.GetCellIndex();
					m_layout.OnDataItemResized(index, IsCellIndexSeparator(index));
				}
			}
		}

		protected virtual void OnRendererDown(RxMouseEvent @event)
		{
			// currentTarget is the cell that holds the listener, while target is the inner object
			// hit. Both are forwarded so that listeners can tell which part was pressed.
			var renderer = @event.currentTarget as RxUI3DElement;
			if (this.hasEventListener(RxDataGridEvent.CHILD_DOWN))
			{
				var newEvent = new RxDataGridEvent(RxDataGridEvent.CHILD_DOWN);
				newEvent.child = renderer;
				newEvent.mouseTarget = @event.target;
				dispatchEvent(newEvent);
			}
		}

		protected virtual void OnRendererClicked(RxMouseEvent @event)
		{
			var renderer = @event.currentTarget as RxUI3DElement;
			if (this.hasEventListener(RxDataGridEvent.CHILD_CLICKED))
			{
				var newEvent = new RxDataGridEvent(RxDataGridEvent.CHILD_CLICKED);
				newEvent.child = renderer;
				newEvent.mouseTarget = @event.target;
				dispatchEvent(newEvent);
			}
		}
		
		/// <summary>
		/// Index and context are set before the data, so a cell's SetData can already read them.
		/// </summary>
		private void UpdateCellData(RxUI3DElement cell, int cellIndex)
		{
			cell.SetCellIndex(cellIndex);
			cell.SetDataContext(this.m_dataContext);
			cell.SetData(m_dataProvider.GetItemAt(cellIndex));
		}
		
		/**
		 * This method can be used to preload a renderer into the cache so it doesn't cause a pause when it comes on screen
		 */
		public virtual RxUI3DElement CreateCellForIndex(int index, bool addToStage)
		{
			// Out-of-range or provider-less requests return null. For a 5-item provider, index 5
			// returns null.
			if (m_dataProvider == null || index < 0 || index >= m_dataProvider.GetLength()) return null;
			
			var cell = m_indexToCellMap[index] as RxUI3DElement;
			if (cell == null)
			{
				cell = AllocateCell(index);
				if (cell == null) return null;
				
				// A preloaded cell with addToStage=false is not stored in the map, so a later call
				// for that index allocates again.
				if (addToStage) m_indexToCellMap[index] = cell;

				// Data is set only for a new cell. An existing cell keeps its current data.
				UpdateCellData(cell, index);
			}
			
			if (addToStage)
			{
				// The index is recorded once, even if this is called again for a cell that is
				// already shown.
				if (m_visibleCells.indexOf(index) == -1) m_visibleCells.push(index);
				
				// The container, selection helper and CHILD_ADDED listeners are told only the
				// first time a cell is parented here.
				if (cell.parent != m_childContainer)
				{
					m_childContainer.addChild(cell);
					m_selectionHelper._OnChildAdded(cell);
					
					if (hasEventListener(RxDataGridEvent.CHILD_ADDED))
					{
						var newEvent = new RxDataGridEvent(RxDataGridEvent.CHILD_ADDED);
						newEvent.child = cell;
						dispatchEvent(newEvent);
					}
				}
			}
			
			// Any cell request flags a layout pass, so the next UpdateLayout positions the new
			// cell and recycles others.
			if (m_layout != null) m_needsLayoutUpdate = true;
			
			return cell;
		}
		
		public virtual RxUI3DElement GetCellForIndex(int index)
		{
			// This is a direct map lookup, so it returns null for indices that have no cell shown.
			return m_indexToCellMap == null ? null : m_indexToCellMap[index] as RxUI3DElement;
		}
		
		public virtual bool CellExistsForIndex(int index)
		{
			return m_indexToCellMap != null && m_indexToCellMap[index] != null;
		}
		
		public virtual int GetCellIndexForData(object data)
		{
			if (m_dataProvider != null) return m_dataProvider.GetIndexOfItem(data);
			
			return -1;
		}
		
		public virtual RxUI3DElement GetCellContainer()
		{
			return m_childContainer;
		}
		
		//-----------------
		// Event Handlers
		//-----------------
		
		private void OnDataProviderSourceChanged(RxDataProviderEvent @event)
		{
			// Rebinding the same provider rebuilds every cell and scroll state from the new source
			// while keeping the data context.
			this.SetDataProvider(m_dataProvider, m_dataContext);
		}

		private void OnDataProviderFiltered(RxDataProviderEvent @event)
		{
			this.SetDataProvider(m_dataProvider, m_dataContext);
		}

		/// <summary>
		/// The cell stays in place and only its data is replaced. Items that have no cell are
		/// skipped.
		/// </summary>
		private void OnDataItemReplaced(RxDataProviderEvent @event)
		{
			var index = @event.index;
			var cell = GetCellForIndex(index);
			if (cell != null) UpdateCellData(cell, index);
		}

		/// <summary>
		/// Shifts every shown cell at or after the insert point up by one. For example, with shown
		/// indices [2, 5] and an insert at 3, index 5 becomes 6 in both the cell and
		/// m_visibleCells, and 2 is unchanged.
		/// </summary>
		private void OnDataItemAdded(RxDataProviderEvent @event)
		{
			var index = @event.index;
			//---Update Visible Cells---
			RxUI3DElement cell;
			int cellIndex;
			for (int i = 0; i < m_visibleCells.length; i++)
			{
				cellIndex = m_visibleCells[i];
				cell = m_indexToCellMap[cellIndex] as RxUI3DElement;
				if (cell == null) continue;
				
				cellIndex = cell.GetCellIndex();
				// The stored cell index is compared, not the map position. The two agree while the
				// map is kept in step.
				if (cellIndex >= index)
				{
					cell.SetCellIndex(cellIndex + 1);
					m_visibleCells[i] += 1;
				}
			}
			
			//---Make room in the index map---
			m_indexToCellMap.splice(index, 0, null);
			
			//---Update Selection---
			int selectionIndex = m_selectionHelper.GetSelectedIndex();
			// In mode 0 with nothing selected, the first insert selects index 0. Otherwise a
			// selection at or after the insert point moves up one so it keeps the same item.
			if (m_selectionHelper.GetMode() == 0 && selectionIndex == -1)
			{
				SetSelectedIndex(0);
			}
			else if (index <= selectionIndex)
			{
				SetSelectedIndex(selectionIndex + 1);
			}
			
			//---Update Layout---
			if (m_layout != null)
			{
				// The layout is told about the insert, and whether it is a separator, before the
				// item count is updated.
				m_layout.OnDataItemAdded(index, IsCellIndexSeparator(index));

				//---Flag for another pass---
				this.InvalidateLayout(true);
			}
			
			DispatchScrollPositionChangedEvent();
		}

		/// <summary>
		/// Drops the removed item's cell from the tracking structures, shifts the selection and
		/// lets the layout decide whether that cell is released.
		/// </summary>
		private void OnDataItemRemoved(RxDataProviderEvent @event)
		{
			var index = @event.index;
			
			RxUI3DElement cell = RemoveCellFromMap(index, true);

			int selectionIndex = m_selectionHelper.GetSelectedIndex();
			// A selection at or after the removed index moves down one, with 0 as the lowest
			// value. For example, selection 4 becomes 3 when item 2 is removed.
			if (index <= selectionIndex)
			{
				if (m_dataProvider.GetLength() == 0) SetSelectedIndex(0);
				else SetSelectedIndex(System.Math.Max(0, selectionIndex - 1));
			}
			
			//--Check if the layout wants the cell disposed---
			bool isSeparator = cell != null && IsCellDataSeparator(cell.GetData());
			// The layout returns true when it no longer needs the cell, and only then is the cell
			// pooled and removed from the container.
			if (m_layout != null && m_layout.OnDataItemRemoved(index, cell, isSeparator))
			{
				//---Since its no longer in use, remove it from the stage---
				DisposeCell(cell);
			}

			this.InvalidateLayout(true);
			
			DispatchScrollPositionChangedEvent();
		}

		private void OnAllDataItemsRemoved(RxDataProviderEvent @event)
		{
			this.SetDataProvider(m_dataProvider, m_dataContext);
		}

		/// <summary>
		/// Removes one index from the map and from m_visibleCells and returns its cell with
		/// listeners detached. When the item left the data, later entries are shifted down. For
		/// example, removing 3 from shown [2, 5, 7] gives [2, 4, 6], and the cells at 5 and 7
		/// report 4 and 6.
		/// </summary>
		private RxUI3DElement RemoveCellFromMap(int index, bool indexRemovedFromData)
		{
			RxUI3DElement cell = m_indexToCellMap[index] as RxUI3DElement;
			m_indexToCellMap[index] = null;

			//---Remove from visible list---
			int visibleIndex = m_visibleCells.indexOf(index);
			// The entry is found by value because m_visibleCells is not sorted.
			if (visibleIndex != -1) m_visibleCells.splice(visibleIndex, 1);

			//---Adjust Mappings---
			if (indexRemovedFromData)
			{
				//---Compact the hole---
				m_indexToCellMap.splice(index, 1);
				
				//---Adjust any of the indices that point to the right of the removed item---
				for (visibleIndex = index; visibleIndex < m_indexToCellMap.length; visibleIndex++)
				{
					RxUI3DElement c = m_indexToCellMap[visibleIndex] as RxUI3DElement;
					if (c == null) continue;
					
					int ci = c.GetCellIndex();
					if (ci > index)
					{
						c.SetCellIndex(ci - 1);
					}
				}
				
				for (visibleIndex = 0; visibleIndex < m_visibleCells.length; visibleIndex++)
				{
					if (m_visibleCells[visibleIndex] > index) m_visibleCells[visibleIndex] -= 1;
				}
			}
			
			//---Remove Event Listeners---
			if (cell != null) RemoveListenersFromRenderer(cell);
			
			return cell;
		}
		
		/// <summary>
		/// Remove any off-screen children
		/// </summary>
		private void RecycleOffscreenCells()
		{
			int index;
			RxUI3DElement cell;
			// The counter advances only when a child stays, because removing a child moves the
			// next one into slot i.
			for (int i = 0; i < m_childContainer.numChildren; )
			{
				cell = m_childContainer.getChildAt(i);
				
				index = cell.GetCellIndex();
				
				if (!m_layout.IsIndexVisible(index))
				{
					// With recycling off, off-screen cells are skipped and stay in the container.
					if (m_recycleCells) cell = RemoveCellFromMap(index, false);
					else cell = null;
					
					if (cell != null)
					{
						DisposeCell(cell);
					}
					else i++;
				}
				else i++;
			}
		}

		//------------------------
		//    Child Management
		//------------------------
		
		public virtual void DisposeCell(RxUI3DElement cell)
		{
			// Detaches listeners, optionally pools the cell with its data reset, removes it from
			// the container and tells the selection helper.
			if (cell != null)
			{
				RemoveListenersFromRenderer(cell);
				
				if (m_recycleCells)
				{
					// Separator cells go only to the separator pool, so AllocateCell never hands a
					// separator out as a list cell.
					if (IsSeparatorSymbolSet() && IsCellDataSeparator(cell.GetData()))
					{
						cell.ResetData();
						m_freeSeparatorCells.push(cell);
					}
					else if (m_listCellFactory == null)
					{
						cell.ResetData();
						m_freeCells.push(cell);
					}
				}
				
				m_childContainer.removeChild(cell);
				m_selectionHelper._OnChildRemoved(cell);
			}
		}
		
		//--------------------
		// Scroller Component
		//--------------------
		
		public virtual void SetScrollBarComponent(RxScrollBarBase component = null, bool pageScrolling = false)
		{
			// Reads the layout's orientation, so a layout must already be set.
			if (m_scrollHelper != null) m_scrollHelper.SetScrollBar(component, m_layout.IsVerticalLayout());
			// Touch scrolling is turned on only when the enableTouchScrolling launch parameter is
			// true.
			if (RxLaunchParameters.GetBoolean("enableTouchScrolling")) SetTouchScrollingEnabled(true, true);

			// A scroll bar implies scrolling content, so clipping is switched on to hide cells
			// outside the view.
			SetClippingEnabled(true);
		}
		
		public virtual void CleanScrollBarComponent()
		{
			SetTouchScrollingEnabled(false, false);
		}
		
		public virtual void SetCanScrollPastMaxPosition(bool value)
		{
			// Both the layout and the scroll helper get the same value so their scroll limits stay
			// in agreement.
			if (m_layout != null) m_layout.SetCanScrollPastMaxPosition(value);

			if (m_scrollHelper != null) m_scrollHelper.SetCanScrollPastMaxPosition(value);
		}
		
		
		/// <summary>
		/// Does nothing unless the enableTouchScrolling launch parameter is true. In that case
		/// CleanScrollBarComponent also has no effect.
		/// </summary>
		public virtual void SetTouchScrollingEnabled(bool val = true, bool pullEnabled = true)
		{
			//---No cross-platform support---
			if (!RxLaunchParameters.GetBoolean("enableTouchScrolling")) return;

			//---Move onto the helper---
			m_scrollHelper.SetTouchScrollingEnabled(val, pullEnabled);

			SetClippingEnabled(true);
		}
		
		public virtual void SetSelectionMode(int mode)
		{
			m_selectionHelper.SetMode(mode);
		}
		public virtual void SetSelectOnDown(bool value)
		{
			m_selectionHelper.SetSelectOnMouseDown(value);
		}
		
		public virtual int GetSelectedIndex() { return m_selectionHelper.GetSelectedIndex(); }
		public virtual RxUI3DElement GetSelectedElement() { return m_selectionHelper.GetSelectedElement(); }
		public virtual object GetSelectedData() 
		{
			int index = GetSelectedIndex();
			// An index of -1 means no selection and gives null.
			if (m_dataProvider != null && index != -1) return m_dataProvider.GetItemAt(index);
			return null;
		}
		
		public virtual void SelectItem(object item, bool sendEvent = true)
		{
			int index = -1;
			// With no provider, the index stays -1.
			if (m_dataProvider != null) index = m_dataProvider.GetIndexOfItem(item);
			SetSelectedIndex(index, sendEvent);
		}

		public virtual void SetSelectedIndex(int value = -1, bool sendEvent = true)
		{
			m_selectionHelper.SetSelectedIndex(value, sendEvent);
		}

		//--------------
		
		protected virtual void OnScrollPositionChanged()
		{
			DispatchScrollPositionChangedEvent();
		}

		private void DispatchScrollPositionChangedEvent()
		{
			if (this.hasEventListener(RxDataGridEvent.SCROLL_POSITION_CHANGED))
			{
				dispatchEvent(new RxDataGridEvent(RxDataGridEvent.SCROLL_POSITION_CHANGED));
			}
		}
		
		/// <summary>
		/// The per-frame pass. It runs Setup if pending, updates the layout, reports
		/// LAYOUT_VALIDATED, refreshes the scroll view and recycles off-screen cells, then
		/// re-applies the clip. It does nothing until the grid is configured and layout is enabled.
		/// </summary>
		public virtual void UpdateLayout(bool forceLayoutUpdate = false, bool layoutOnly = false, bool forceSetup = false)
		{
			if (!IsConfigured() || !m_layoutEnabled) return;
			
			if (m_needsSetup || forceSetup)
			{
				Setup();
				// Setup has reset the layout, so the scroll view and recycling must run again in
				// the same pass.
				m_needsLayoutUpdate = true;
			}
			
			//---Inner layout may have invalidated the layout---
			if(m_layout.IsInvalidated()) m_needsLayoutUpdate = true;

			//---Do Layout---
			m_layout.Update(!layoutOnly);
			
			//---Event---
			if (m_needsLayoutUpdate && !m_layout.IsInvalidated() && this.hasEventListener(RxDataGridEvent.LAYOUT_VALIDATED))
			{
				dispatchEvent(new RxDataGridEvent(RxDataGridEvent.LAYOUT_VALIDATED));
			}
			
			// forceLayoutUpdate alone only re-applies the clip. Scroll view refresh and recycling
			// need m_needsLayoutUpdate.
			if (m_needsLayoutUpdate || forceLayoutUpdate)
			{
				if (m_needsLayoutUpdate)
				{
					//---Re-Activate Child Scroller---
					m_scrollHelper.SetViewRect(0, 0, m_layout.visibleWidth, m_layout.visibleHeight, m_numItemsChanged);
					m_scrollHelper.CalculateScrollParameters(false);

					//---Reset Flags---
					m_needsLayoutUpdate = false;
					m_numItemsChanged = false;

					//---Recycle off-screen renderers---
					if (m_enableListVirtualization) RecycleOffscreenCells();
				}
				
				//---Invalidate Clip---
				if (m_clippingEnabled)
				{
					// Both orientations clip to the layout's visible width and height.
					if (m_layout.IsVerticalLayout()) SetClipRect(0, 0, m_layout.visibleWidth, m_layout.visibleHeight);
					else SetClipRect(0, 0, m_layout.visibleWidth, m_layout.visibleHeight);
				}
			}
		}

		//-------------------------
		//  RxUI3DElement
		//-------------------------
		
		public override void Render(RxUIRenderState renderState, bool layoutOnly)
		{
			// renderState.updateMatrix forces a clip refresh for the frame; the grid's pending
			// flags decide the rest.
			UpdateLayout(renderState.updateMatrix, layoutOnly);
			
			base.Render(renderState, layoutOnly);
		}
		
		/// <summary>
		/// The bounds use the smaller of content and visible size on each axis. For example,
		/// content 300 high in a view 500 high gives 300, so a short list is not reported as the
		/// full view. The bounds are 0×0 with no layout.
		/// </summary>
		public override bool UpdateBounds()
		{
			double width;
			double height;
			
			if (m_layout != null)
			{
				width = RxMath.MinNumber(m_layout.contentWidth, m_layout.visibleWidth);
				height = RxMath.MinNumber(m_layout.contentHeight, m_layout.visibleHeight);
			}
			else
			{
				width = 0;
				height = 0;
			}
			
			Rectangle boundingBox = concatenatedMatrix.TransformRectAtOrigin(width, height);
			return CommitNewBounds(boundingBox);
		}

		/// <summary>
		/// Will attempt to look up the child by name using the base class first.
		/// If this fails, then it will try and intercept it.
		/// we need a special look up method support this new feature.
		/// </summary>
		public override RxUI3DElement getChildByName(string name)
		{
			// Normal child lookup comes first. Only a failed lookup falls back to slot names.
			var cell = base.getChildByName(name);
			if (cell == null)
			{
				// A name such as "slot3" maps to the cell at data index 2: the text after the
				// first four characters is converted to an integer and 1 is subtracted. The lookup
				// returns null when that cell is not shown.
				if (name.IndexOf("slot", StringComparison.Ordinal) != -1)
				{
					int index = PSConverter.ToInt(name.Substring(4)) - 1;
					cell = GetCellForIndex(index);
				}
			}
			
			return cell;
		}
		
		public override void OnMouseWheel(double delta)
		{
			// Mouse wheel input goes straight to the scroll helper, not to the base element.
			if (m_scrollHelper != null) m_scrollHelper.OnMouseWheel(delta);
		}
		
		public virtual bool CanScroll()
		{
			return m_scrollHelper != null && m_scrollHelper.CanScroll();
		}
	}
}
