/*
 * Base class for scrolling cell layouts. Setters only record changes as dirty flags: scroll
 * position, visible size, item count and an invalidated layout. Update then applies them and is
 * meant to be called repeatedly. It recomputes the visible index range when something changed,
 * fetches or creates those cells through the owner and positions them. On render passes it passes
 * added cells, removed renderers and all container children to the animator, then moves the cell
 * container against the scroll. Subclasses supply the geometry; the base versions return a -1
 * range, null or 0. Removed renderers are kept until an animation ends or nothing is visible, then
 * disposed through the owner.
 */
using PlayScript;
using PlayScript.Expando;
using _root;

namespace game.ui3d.layouts
{
	public partial class RxLayoutBase : Object
	{		
		protected double m_maxScrollPosition ;
		protected game.ui3d.controls.RxDataGrid m_scroller ;
		protected int m_numItems ;
		protected RxILayoutProvider m_owner ;
		protected bool m_animationsEnabled ;
		protected string m_align ;     
		protected bool m_autoSizeRendererWidth = false;
		protected bool m_autoSizeRendererHeight = false;
		protected double m_visibleWidth ;
		protected double m_visibleHeight ;
		protected bool m_visibleSizeChanged ;
		protected bool m_scrollPositionChanged ;
		protected bool m_layoutInvalidated ;
		/// <summary>
		/// Starts at -1, so a first SetScrollPosition(0) still counts as a change.
		/// CalculateVisibleIndexRange clamps negatives to 0.
		/// </summary>
		protected double m_scrollPosition = -1;
		protected double m_horizontalGap ;
		protected double m_verticalGap ;
		protected RxLayoutAnimator m_animator ;     
		protected bool m_dataItemsChanged ;         
		/// <summary>
		/// Indices of items added since the last render pass. Later inserts at or before an entry
		/// shift it up, and a render pass clears the list.
		/// </summary>
		protected Vector<int> m_addedIndices ;      
		/// <summary>
		/// Renderers of removed items, kept alive for the remove animation until
		/// DisposeRemovedCells hands them to the owner.
		/// </summary>
		protected Vector<game.ui3d.core.RxUI3DElement> m_removedElements ;          
		protected bool m_elementResized ;           
		/// <summary>
		/// Together with m_endIndex this forms the half-open range [start, end) of visible items.
		/// Both are -1 before the first calculation and when there are no items.
		/// </summary>
		protected int m_startIndex = -1;
		protected int m_endIndex = -1;
		/// <summary>
		/// Set by add, remove and resize while animations are on. While it is set and an animator
		/// exists, Update leaves cell positioning to the animator.
		/// </summary>
		protected bool m_animationQueued ;          		
		protected System.Delegate m_contentResizeCallback;
		protected bool m_canScrollPastMaxPosition ;
		protected bool m_createAllItems ;
		protected bool m_sizeToContent ;
		public RxLayoutBase() : base()
		{
			// Every layout starts with an animator attached, so the animator already has its
			// back-reference to this layout.
			this.SetAnimator(new RxLayoutAnimator());
		}
		public virtual double scrollPosition
		{
			get
			{
				return this.GetScrollPosition();
			}
			set
			{
				this.SetScrollPosition(value);
			}
		}
		public virtual double maxScrollPosition
		{
			get
			{
				return this.m_maxScrollPosition;
			}
		}
		public virtual int currentPage
		{
			get
			{
				return (int)(this.GetPageForScrollPosition(this.scrollPosition));
			}
		}
		public virtual string align
		{
			get
			{
				return this.m_align;
			}
			set
			{
				this.m_align = value;
				this.InvalidateLayout();
			}
		}
		public virtual double visibleHeight
		{
			get
			{
				return this.m_visibleHeight;
			}
			// Only the size-changed flag is set here. IsInvalidated and Update still treat that
			// flag as dirty.
			set
			{
				this.m_visibleHeight = value;
				this.m_visibleSizeChanged = true;
			}
		}
		public virtual double visibleWidth
		{
			get
			{
				return this.m_visibleWidth;
			}
			set
			{
				this.m_visibleWidth = value;
				this.m_visibleSizeChanged = true;
			}
		}
		public virtual double contentHeight
		{
			// The base has no content. CalculateVisibleIndexRange falls back to this value when
			// the visible size is 0.
			get
			{
				return 0;
			}
		}
		public virtual double contentWidth
		{
			get
			{
				return 0;
			}
		}
		public virtual int totalPages
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// The owner supplies cells and the container. Update does nothing until an owner is set.
		/// </summary>
		public virtual void SetOwner(game.ui3d.layouts.RxILayoutProvider owner)
		{
			this.m_owner = owner;
			this.InvalidateLayout();
		}
		public virtual void SetCreateAllItems(bool value)
		{
			this.m_createAllItems = value;
		}
		public virtual void InvalidateLayout()
		{
			this.m_layoutInvalidated = true;
		}
		public virtual bool IsInvalidated()
		{
			return this.m_layoutInvalidated || this.m_visibleSizeChanged;
		}
		public virtual void SetAutoSizeRenderers(bool autoSizeWidth, bool autoSizeHeight)
		{
			this.m_autoSizeRendererWidth = autoSizeWidth;
			this.m_autoSizeRendererHeight = autoSizeHeight;
			this.InvalidateLayout();
		}
		public virtual void SetNumItems(int value)
		{
			this.m_numItems = value;
			this.m_dataItemsChanged = true;
			this.InvalidateLayout();
		}
		public virtual void SetInitialSeparators(Vector<int> separatorIndices)
		{
		}
		public virtual int GetNumItems()
		{
			return this.m_numItems;
		}
		public virtual void SetContentResizedCallback(System.Delegate callback)
		{
			this.m_contentResizeCallback = callback;
		}
		public virtual void SetCanScrollPastMaxPosition(bool value)
		{
			this.m_canScrollPastMaxPosition = value;
		}
		/// <summary>
		/// A repeated value is ignored, so it neither triggers a range recalculation nor moves the
		/// container.
		/// </summary>
		public virtual void SetScrollPosition(double position)
		{
			if (position != this.m_scrollPosition)
			{
				this.m_scrollPosition = position;
				this.m_scrollPositionChanged = true;
			}
		}
		public virtual double GetScrollPosition()
		{
			return this.m_scrollPosition;
		}
		public virtual void SetAnimationsEnabled(bool value)
		{
			this.m_animationsEnabled = value;
		}
		/// <summary>
		/// The end is exclusive. For example, with start 3 and end 7, indices 3 to 6 are visible.
		/// </summary>
		public virtual bool IsIndexVisible(int index)
		{
			return index >= this.m_startIndex && index < this.m_endIndex;
		}
		/// <summary>
		/// Static scratch range shared by all instances. CalculateVisibleIndexRange copies its
		/// values out straight away.
		/// </summary>
		protected static engine.math.RxIntegerRange s_tmpRange = new engine.math.RxIntegerRange();
		public virtual bool IsVerticalLayout()
		{
			return true;
		}
		public virtual double GetHorizontalGap()
		{
			return this.m_horizontalGap;
		}
		public virtual void SetHorizontalGap(double value)
		{
			this.m_horizontalGap = value;
			this.InvalidateLayout();
		}
		public virtual double GetVerticalGap()
		{
			return this.m_verticalGap;
		}
		public virtual double GetGapForOrientation()
		{
			if (this.IsVerticalLayout())
			{
				return this.GetVerticalGap();
			}
			return this.GetHorizontalGap();
		}
		public virtual void SetVerticalGap(double value)
		{
			this.m_verticalGap = value;
			this.InvalidateLayout();
		}
		public virtual void SetSizeToContent(bool value)
		{
			this.m_sizeToContent = value;
			this.InvalidateLayout();
		}
		/// <summary>
		/// Null cells and indices outside [0, m_numItems) are ignored. When no position is
		/// returned, the cell stays where it is.
		/// </summary>
		public virtual void LayoutCellForIndex(game.ui3d.core.RxUI3DElement cell, int index)
		{
			if (cell == null || index < 0 || index >= this.m_numItems)
			{
				return;
			}
			flash.geom.Point pt = this.GetLayoutPositionForIndex(index);
			if (pt != null)
			{
				cell.x = pt.x;
				cell.y = pt.y;
			}
		}
		/// <summary>
		/// The previous animator is finished and detached first, so it no longer refers to this
		/// layout.
		/// </summary>
		public virtual void SetAnimator(game.ui3d.layouts.RxLayoutAnimator animator)
		{
			if (this.m_animator != null)
			{
				this.m_animator.EndAnimation();
				this.m_animator.SetLayout(null);
			}
			this.m_animator = animator;
			if (this.m_animator != null)
			{
				this.m_animator.SetLayout(this);
			}
		}
		public virtual void Update(bool isRenderPass)
		{
			if (this.m_owner == null)
			{
				return;
			}

			// CalculateVisibleIndexRange invalidates the layout when the range moves, so the loop
			// below then places the newly visible cells.
			if (this.m_scrollPositionChanged || this.m_dataItemsChanged || this.m_visibleSizeChanged)
			{
				this.CalculateVisibleIndexRange(this.m_scrollPosition);
			}
			
			if (this.m_startIndex != -1 && this.m_endIndex != -1)
			{
				if (this.m_layoutInvalidated)
				{
					for (int i = this.m_startIndex; i < this.m_endIndex; i++)
					{
						// The lookup only tells whether the cell is new. The cell actually used
						// comes from CreateCellForIndex, and OnCellCreated runs only for new ones.
						game.ui3d.core.RxUI3DElement cell = this.m_owner.GetCellForIndex(i);
						bool isNewCell = cell == null;
						cell = this.m_owner.CreateCellForIndex(i, true);
						if (cell == null)
						{
							continue;
						}
						if (isNewCell)
						{
							this.OnCellCreated(cell, i);
						}
						// While an animation is queued, the animator moves cells instead.
						if (cell != null && (this.m_animator == null || !m_animationQueued))
						{
							this.LayoutCellForIndex(cell, i);
						}
					}
				}
				
				if (isRenderPass)
				{
					if (this.m_animator != null && m_animationQueued)
					{
						// Queued indices are resolved to cells that currently exist. Indices with
						// no cell are skipped.
						Vector<game.ui3d.core.RxUI3DElement> addedCells = null;
						if (this.m_addedIndices != null && this.m_addedIndices.length > 0)
						{
							foreach (int index in this.m_addedIndices)
							{
								game.ui3d.core.RxUI3DElement cell = this.m_owner.GetCellForIndex(index);
								if (cell != null)
								{
									if (addedCells == null)
									{
										addedCells = new Vector<game.ui3d.core.RxUI3DElement>(0, false);
									}
									addedCells.push(cell);
								}
							}
						}
						// The callback disposes the removed renderers once the animation finishes.
						// The resize flag is cleared as soon as it has been handed over.
						if (addedCells != null || this.m_removedElements != null || this.m_elementResized)
						{
							this.m_animator.Animate(addedCells, this.m_removedElements, this.m_owner.GetCellContainer().GetChildren(), new System.Action(this.OnAnimationComplete));
							this.m_elementResized = false;
						}
					}			
					// The queue is cleared on every render pass, even when no animator ran.
					this.m_animationQueued = false;
					this.m_addedIndices = null;
				}
				this.UpdateContainerPosition();
			}
			else if (isRenderPass)
			{
				// Nothing is visible, so nothing is animated; renderers kept for a remove
				// animation are disposed now and the queue is cleared.
				this.DisposeRemovedCells();
				this.m_animationQueued = false;
				this.m_addedIndices = null;
			}
			// The scroll flag is not cleared here; UpdateContainerPosition clears it only when a
			// range is visible.
			this.m_visibleSizeChanged = false;
			this.m_dataItemsChanged = false;
			this.m_layoutInvalidated = false;
		}
		/// <summary>
		/// Increments the count through SetNumItems. With animations on, it queues the index for an
		/// add animation.
		/// </summary>
		public virtual void OnDataItemAdded(int index, bool isSeparator = false)
		{
			this.SetNumItems(this.m_numItems + 1);
			this.m_dataItemsChanged = true;
			this.InvalidateLayout();
			if (this.m_animationsEnabled)
			{
				this.m_animationQueued = true;
				if (this.m_addedIndices == null)
				{
					this.m_addedIndices = new Vector<int>(0, false);
				}
				// Earlier queued indices at or after the insert point move up by one. For example,
				// [2, 5] with an insert at 3 becomes [2, 6, 3].
				for (int i = 0; i < this.m_addedIndices.length; i++)
				{
					if (this.m_addedIndices[i] >= index)
					{
						var vector = this.m_addedIndices;
						vector[i] = vector[i] + 1;
					}
				}
				this.m_addedIndices.push(index);
			}
		}
		/// <summary>
		/// Returns true only when animations are off. Otherwise the renderer, if given, is kept for
		/// the remove animation and disposed later through the owner, and the return is false.
		/// </summary>
		public virtual bool OnDataItemRemoved(int index, game.ui3d.core.RxUI3DElement renderer, bool isSeparator = false)
		{
			this.SetNumItems(this.m_numItems - 1);
			this.m_dataItemsChanged = true;
			this.InvalidateLayout();
			if (this.m_animationsEnabled)
			{
				this.m_animationQueued = true;
				if (renderer != null)
				{
					if (this.m_removedElements == null)
					{
						this.m_removedElements = new Vector<game.ui3d.core.RxUI3DElement>(0, false);
					}
					this.m_removedElements.push(renderer);
				}
				return false;
			}
			return true;
		}
		public virtual void OnDataItemResized(int index, bool isSeparator)
		{
			// A resize only invalidates when a cell currently exists for the index.
			game.ui3d.core.RxUI3DElement cell = this.m_owner.GetCellForIndex(index);
			if (cell != null)
			{
				this.InvalidateLayout();
				if (this.m_animationsEnabled)
				{
					this.m_elementResized = true;
					this.m_animationQueued = true;
				}
			}
		}
		protected virtual void OnCellCreated(game.ui3d.core.RxUI3DElement cell, int index)
		{
		}
		/// <summary>
		/// Derives [start, end) from the scroll window. With no items the range is -1 to -1.
		/// Otherwise the window runs from the scroll position to that position plus the visible
		/// size, using the content size when the visible size is 0. For example, scroll 100 and
		/// visibleHeight 300 give a window of 100 to 400. With createAllItems, every item is in
		/// range.
		/// </summary>
		protected virtual void CalculateVisibleIndexRange(double scrollPosition)
		{
			if (this.m_numItems == 0)
			{
				RxLayoutBase.s_tmpRange.start = -1;
				RxLayoutBase.s_tmpRange.end = -1;
			}
			else
			{
				if (scrollPosition < 0)
				{
					scrollPosition = 0;
				}
				
				double bottomPosition ;
				if (this.IsVerticalLayout())
				{
					bottomPosition = scrollPosition + (this.visibleHeight != 0 ? this.visibleHeight : this.contentHeight);
				}
				else
				{
					bottomPosition = scrollPosition + (this.visibleWidth != 0 ? this.visibleWidth : this.contentWidth);
				}
				
				if (this.m_createAllItems)
				{
					RxLayoutBase.s_tmpRange.start = 0;
					RxLayoutBase.s_tmpRange.end = this.m_numItems;
				}
				else
				{
					RxLayoutBase.s_tmpRange = this.GetVisibleIndicesInScrollRange(scrollPosition, bottomPosition);
				}
			}
			// A changed range invalidates the layout, so cells entering view get created and
			// positioned.
			if (this.m_startIndex != RxLayoutBase.s_tmpRange.start || this.m_endIndex != RxLayoutBase.s_tmpRange.end)
			{
				this.InvalidateLayout();
			}
			this.m_startIndex = RxLayoutBase.s_tmpRange.start;
			this.m_endIndex = RxLayoutBase.s_tmpRange.end;
		}
		protected virtual engine.math.RxIntegerRange GetVisibleIndicesInScrollRange(double topPosition, double bottomPosition)
		{
			RxLayoutBase.s_tmpRange.start = -1;
			RxLayoutBase.s_tmpRange.end = -1;
			return RxLayoutBase.s_tmpRange;
		}
		/// <summary>
		/// The container moves opposite to the scroll, on the layout's axis. For example, a scroll
		/// position of 250 sets container.y to -250 in a vertical layout.
		/// </summary>
		protected virtual void UpdateContainerPosition()
		{
			if (this.m_scrollPositionChanged)
			{
				game.ui3d.core.RxUI3DElement container = this.m_owner.GetCellContainer();
				if (container != null)
				{
					if (this.IsVerticalLayout())
					{
						container.y = -this.scrollPosition;
					}
					else
					{
						container.x = -this.scrollPosition;
					}
				}
				this.m_scrollPositionChanged = false;
			}
		}
		protected virtual void OnAnimationComplete()
		{
			this.DisposeRemovedCells();
		}
		/// <summary>
		/// Releases each held renderer through the owner and drops the list, so the renderers are
		/// not disposed twice.
		/// </summary>
		private void DisposeRemovedCells()
		{
			if (this.m_removedElements != null)
			{
				foreach (game.ui3d.core.RxUI3DElement cell in this.m_removedElements)
				{
					this.m_owner.DisposeCell(cell);
				}
				this.m_removedElements = null;
			}
		}
		/// <summary>
		/// Returns the item's offset along the layout axis, or 0 when it has no position.
		/// </summary>
		public virtual double GetScrollPositionForIndex(int index)
		{
			flash.geom.Point pt = this.GetLayoutPositionForIndex(index);
			if (pt != null)
			{
				return !this.IsVerticalLayout() ? pt.x : pt.y;
			}
			return 0;
		}
		public virtual int GetPageForIndex(int index)
		{
			return (int)(this.GetPageForScrollPosition(this.GetScrollPositionForIndex(index)));
		}
		public virtual int GetPageForScrollPosition(double scrollPosition)
		{
			return 0;
		}
		public virtual double GetScrollPositionForPage(int pageIndex)
		{
			return 0;
		}
		public virtual flash.geom.Point GetLayoutPositionForIndex(int index)
		{
			return null;
		}
		public virtual double GetScrollPositionForCenteredIndex(int index, int totalVisible = 3)
		{
			return 0;
		}
	}
}
