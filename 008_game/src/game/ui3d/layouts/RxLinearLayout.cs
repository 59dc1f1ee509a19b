/*
 * Places items in a single column or row. When an item size is set, positions come from item size
 * plus gap. When it is -1 or NaN, they come from per-index offsets measured from the cells.
 * UpdateSizeAndPositions measures cells, creating missing ones through the owner, and fills
 * m_positionCache. It also sets content size and maximum scroll, can resize the visible area to
 * the content, and calls the content-resize callback when the main-axis length changes. It runs
 * before base Update when dirty and on each add or remove, so visible-range and position queries
 * match the last measurement.
 */
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.Expando;
using _root;

namespace game.ui3d.layouts
{
	public partial class RxLinearLayout : RxLayoutBase
	{
		/// <summary>
		/// Shared static point returned by GetLayoutPositionForIndex. Callers must read it before
		/// the next call.
		/// </summary>
		private static flash.geom.Point s_tmpPoint = new flash.geom.Point(0, 0);
		/// <summary>
		/// Main-axis extent used for cells that report a size of 0.
		/// </summary>
		protected double m_defaultSize = 10;
		private bool m_verticalLayout = true;
		/// <summary>
		/// -1 means no fixed size. itemSize picks the width or the height depending on orientation.
		/// </summary>
		private double m_itemWidth = -1;
		private double m_itemHeight = -1;
		/// <summary>
		/// Main-axis start offset of each item, truncated to int. SetNumItems keeps its length
		/// equal to the item count.
		/// </summary>
		private Vector<int> m_positionCache ;
		private double m_contentWidth ;
		private double m_contentHeight ;
		public RxLinearLayout() : base()
		{
			this.m_positionCache = new Vector<int>(0, false);
		}
		[Inline]
		public virtual double itemSize
		{
			get
			{
				return !this.IsVerticalLayout() ? this.m_itemWidth : this.m_itemHeight;
			}
		}
		[Inline]
		public virtual double itemWidth
		{
			get
			{
				return this.m_itemWidth;
			}
		}
		[Inline]
		public virtual double itemHeight
		{
			get
			{
				return this.m_itemHeight;
			}
		}
		public override double contentHeight
		{
			get
			{
				return this.m_contentHeight;
			}
		}
		public override double contentWidth
		{
			get
			{
				return this.m_contentWidth;
			}
		}
		/// <summary>
		/// For example, a max scroll of 900 with visibleHeight 300 gives ceil(3) = 3 pages.
		/// </summary>
		public override int totalPages
		{
			get
			{
				if (this.m_verticalLayout)
				{
					return (int)(Math.ceil(this.m_maxScrollPosition / this.visibleHeight));
				}
				return (int)(Math.ceil(this.m_maxScrollPosition / this.visibleWidth));
			}
		}
		public virtual void SetVerticalLayout(bool value)
		{
			this.m_verticalLayout = value;
			this.InvalidateLayout();
		}
		/// <summary>
		/// Does not invalidate, so the new sizes take effect at the next Update that is dirty for
		/// another reason.
		/// </summary>
		public virtual void SetItemSizes(double itemWidth, double itemHeight)
		{
			this.m_itemWidth = itemWidth;
			this.m_itemHeight = itemHeight;
		}
		/// <summary>
		/// Returns to measured mode. Autosizing is turned off too; otherwise OnCellCreated would
		/// assign -1 sizes.
		/// </summary>
		public virtual void ClearItemSizes()
		{
			this.m_itemWidth = -1;
			this.m_itemHeight = -1;
			this.m_autoSizeRendererWidth = false;
                this.m_autoSizeRendererHeight = false;
		}
		public virtual void SetDefaultItemSize(double value)
		{
			this.m_defaultSize = value;
		}
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private bool AreItemsUniformilySized()
		{
			return !isNaN_fn.isNaN(this.itemSize) && !(this.itemSize == -1);
		}
		public override bool IsVerticalLayout()
		{
			return this.m_verticalLayout;
		}
		/// <summary>
		/// Rounds up. With visibleHeight 300, position 450 gives ceil(1.5) = 2, and 0 gives page 0.
		/// </summary>
		public override int GetPageForScrollPosition(double position)
		{
			if (this.m_verticalLayout)
			{
				return (int)(Math.ceil(position / this.visibleHeight));
			}
			return (int)(Math.ceil(position / this.visibleWidth));
		}
		/// <summary>
		/// Page start is the page index times the visible size, truncated to int. It is clamped to
		/// 0 and, unless scrolling past the maximum is allowed, to m_maxScrollPosition. For
		/// example, page 4 with 300 visible and a max of 900 gives 900.
		/// </summary>
		public override double GetScrollPositionForPage(int index)
		{
			int position = 0;
			if (this.m_verticalLayout)
			{
				position = (int)(index * this.visibleHeight);
			}
			else
			{
				position = (int)(index * this.visibleWidth);
			}
			if (position < 0)
			{
				position = 0;
			}
			else if (!this.m_canScrollPastMaxPosition && position > this.m_maxScrollPosition)
			{
				position = (int)(this.m_maxScrollPosition);
			}
			return position;
		}
		public override flash.geom.Point GetLayoutPositionForIndex(int index)
		{
			double pos = 0;
			// Measured mode reads the cache, and indices outside it get 0. Fixed mode uses size
			// times index plus a gap per preceding item. For example, size 50, gap 10 and index 3
			// give 150 + 30 = 180.
			if (!this.AreItemsUniformilySized())
			{
				if (index >= 0 && index < this.m_positionCache.length)
				{
					pos = this.m_positionCache[index];                 
				}
			}
			else
			{
				pos = this.itemSize * index;
				if (index > 0)
				{
					pos += index * this.GetGapForOrientation();
				}
			}
			game.ui3d.core.RxUI3DElement cell = this.m_owner.GetCellForIndex(index);
			if (cell != null)
			{
				if (this.IsVerticalLayout())
				{
					RxLinearLayout.s_tmpPoint.y = pos;
					// Cross-axis alignment against the content width. "center" with contentWidth
					// 200 and a cell 120 wide gives x 40. Any other value keeps the cell's current
					// x.
					switch (this.m_align)
					{
						case "left":
							RxLinearLayout.s_tmpPoint.x = 0;
							break;
						case "center":
							RxLinearLayout.s_tmpPoint.x = (this.contentWidth - cell.width) * 0.5;
							break;
						case "right":
							RxLinearLayout.s_tmpPoint.x = this.contentWidth - cell.width;
							break;
						default:
							RxLinearLayout.s_tmpPoint.x = cell.x;
							break;
					}
				}
				else
				{
					RxLinearLayout.s_tmpPoint.x = pos;
					// Same rule on the vertical axis: "top", "center" or "bottom" against
					// contentHeight, otherwise the cell keeps its y.
					switch (this.align)
					{
						case "top":
							RxLinearLayout.s_tmpPoint.y = 0;
							break;
						case "center":
							RxLinearLayout.s_tmpPoint.y = (this.contentHeight - cell.height) * 0.5;
							break;
						case "bottom":
							RxLinearLayout.s_tmpPoint.y = this.contentHeight - cell.height;
							break;
						default:
							RxLinearLayout.s_tmpPoint.y = cell.y;
							break;
					}
				}
			}
			else
			{
				// Without a cell there is nothing to align, so the cross coordinate is 0.
				if (this.IsVerticalLayout())
				{
					RxLinearLayout.s_tmpPoint.x = 0;
					RxLinearLayout.s_tmpPoint.y = pos;
				}
				else
				{
					RxLinearLayout.s_tmpPoint.x = pos;
					RxLinearLayout.s_tmpPoint.y = 0;
				}
			}
			return RxLinearLayout.s_tmpPoint;
		}
		private static engine.math.RxIntegerRange s_tmpRange = new engine.math.RxIntegerRange();
		public override void Update(bool isRenderPass)
		{
			// Measuring first means the range calculation and positioning in base Update use fresh
			// sizes.
			if (this.m_layoutInvalidated || this.m_visibleSizeChanged)
			{
				this.UpdateSizeAndPositions();
			}
			base.Update(isRenderPass);
		}
		public override bool OnDataItemRemoved(int index, game.ui3d.core.RxUI3DElement renderer, bool isSeparator)
		{
			// Runs before the base decrements the count, so measurement still loops over the old
			// item count.
			this.UpdateSizeAndPositions(index);
			return base.OnDataItemRemoved(index, renderer, isSeparator);
		}
		public override void OnDataItemAdded(int index, bool isSeparator)
		{
			// The base increments the count first, so the new item is included in the measurement.
			base.OnDataItemAdded(index, isSeparator);
			this.UpdateSizeAndPositions(index);
		}
		protected override void OnCellCreated(game.ui3d.core.RxUI3DElement cell, int index)
		{
			// Fresh renderers take the fixed item size on each axis where autosizing is on.
			if (this.m_autoSizeRendererWidth)
			{
				cell.width = this.m_itemWidth;
			}
                if (this.m_autoSizeRendererHeight)
                {
                    cell.height = this.m_itemHeight;
                }
		}
		public override void SetNumItems(int value)
		{
			// A negative count is logged and treated as 0. The cache length then follows, either
			// truncating or extending.
			if (value < 0)
			{
				engine.core.RxLog.Error("RxLinearLayout: Setting num items to a negative value");
				value = 0;
			}
			base.SetNumItems(value);
			this.m_positionCache.length = (uint)value;
		}
		protected override engine.math.RxIntegerRange GetVisibleIndicesInScrollRange(double topPosition, double bottomPosition)
		{
			
			RxLinearLayout.s_tmpRange.start = -1;
			RxLinearLayout.s_tmpRange.end = -1;
			if (this.m_createAllItems)
			{
				RxLinearLayout.s_tmpRange.start = 0;
				RxLinearLayout.s_tmpRange.end = this.m_numItems;
			}
			else if (this.AreItemsUniformilySized())
			{
				// For example, size 50, gap 10, top 100 and bottom 400 give a spacing of 60, start
				// floor(1.67) = 1 and end ceil(6.67) = 7, capped at the item count.
				double spacing = this.itemSize + this.GetGapForOrientation() ;
				RxLinearLayout.s_tmpRange.start = engine.math.RxMath.MaxInt(0, (int)(Math.floor(topPosition / (spacing))));
				RxLinearLayout.s_tmpRange.end = engine.math.RxMath.MinInt((int)(Math.ceil(bottomPosition / spacing)), this.m_numItems);
				if (RxLinearLayout.s_tmpRange.end < 0)
				{
					RxLinearLayout.s_tmpRange.end = 0;
				}
			}
			else
			{
				// Finds the first cached offset at or past the top. An exact match starts at that
				// item; otherwise the start is the previous item, which straddles the top. For
				// example, cache [0, 60, 130] with top 100 gives start 1.
				int i = 0;
				for (; i < this.m_positionCache.length; i++)
				{
					int pos = this.m_positionCache[i];                    
					if (pos == topPosition)
					{
						RxLinearLayout.s_tmpRange.start = i;
						break;
                    }
                    else if (pos > topPosition)
					{
						RxLinearLayout.s_tmpRange.start = i - 1;
						break;
					}
				}
				// Continues from the start item to find the first offset past the bottom, which
				// becomes the exclusive end.
				for (; i < this.m_positionCache.length; i++)
				{
					int pos = this.m_positionCache[i];
					if (pos > bottomPosition)
					{
						RxLinearLayout.s_tmpRange.end = i;
						break;
					}
				}
			}
			// An end never found means the window reaches past the last item, so the range ends at
			// the item count.
			if (RxLinearLayout.s_tmpRange.end == -1)
			{
				RxLinearLayout.s_tmpRange.end = this.m_numItems;
			}
			return RxLinearLayout.s_tmpRange;
		}
		private void UpdateSizeAndPositions()
		{
			UpdateSizeAndPositions(-1);
		}
		private void UpdateSizeAndPositions(int updateIndex)
		{
			// Grows the cache so the given index has a slot.
			if (updateIndex != -1 && this.m_positionCache.length <= updateIndex)
			{
				this.m_positionCache.length = (uint)(updateIndex + 1);
			}
			if (this.m_owner != null)
			{
				double pos = 0;
				double contentWidth = 0;
				double contentHeight = 0;
				int i = 0;
				if (isNaN_fn.isNaN(this.itemSize) || this.itemSize == -1)
				{
					// Each cell's offset is recorded, then pos advances by its extent plus the
					// gap, or by m_defaultSize plus the gap when the extent is 0. For example,
					// heights 40, 0 and 60 with gap 5 and default 10 give offsets 0, 45 and 60.
					for (i = 0; i < this.m_numItems; i++)
					{
						game.ui3d.core.RxUI3DElement cell = this.m_owner.GetCellForIndex(i);
						if (cell == null)
						{
							cell = this.m_owner.CreateCellForIndex(i, false);
						}
						if (cell != null)
						{
							this.m_positionCache[i] = (int)(pos);
							if (this.IsVerticalLayout())
							{
								if (cell.height == 0)
								{
									pos += this.m_defaultSize + this.m_verticalGap;
								}
								else
								{
									pos += cell.height + this.m_verticalGap;
								}
							}
							else
							{
								if (cell.width == 0)
								{
									pos += this.m_defaultSize + this.m_horizontalGap;
								}
								else
								{
									pos += cell.width + this.m_horizontalGap;
								}
							}
							// The largest cell on each axis sets the cross-axis content size.
							if (cell.height > contentHeight)
							{
								contentHeight = cell.height;
							}
							if (cell.width > contentWidth)
							{
								contentWidth = cell.width;
							}
						}
					}
				}
				else
				{
					if (this.IsVerticalLayout())
					{
						// In fixed mode the cross-axis size is taken from the visible area.
						contentWidth = this.visibleWidth;
					}
					else
					{
						contentHeight = this.visibleHeight;
					}
					pos = (this.itemSize + this.GetGapForOrientation()) * this.m_numItems ;
				}
				// i only advances in the measuring loop, so only measured totals drop the trailing
				// gap. In the example above, 125 becomes 120.
				if (i > 0)
				{
					pos -= this.IsVerticalLayout() ? this.m_verticalGap : this.m_horizontalGap;
				}
                    bool sizeChanged = false;
				if (this.IsVerticalLayout())
				{
					sizeChanged = this.m_contentHeight != pos;
					this.m_contentWidth = contentWidth;
					this.m_contentHeight = pos;
					// For example, content 1200 with visible 300 gives a max scroll of 900;
					// content smaller than the view gives 0.
					this.m_maxScrollPosition = Math.max(0, this.m_contentHeight - this.visibleHeight);
					if (this.m_sizeToContent)
					{
						// Assigning through the property also sets the visible-size-changed flag.
						this.visibleHeight = this.m_contentHeight;
					}
				}
				else
				{
					sizeChanged = this.m_contentWidth != pos;
					this.m_contentWidth = pos;
					this.m_contentHeight = contentHeight;
					this.m_maxScrollPosition = Math.max(0, this.m_contentWidth - this.visibleWidth);
					if (this.m_sizeToContent)
					{
						this.visibleWidth = this.m_contentWidth;
					}
				}
				// When a scroll change is pending, base Update recalculates the range itself.
				if (!this.m_scrollPositionChanged)
				{
					this.CalculateVisibleIndexRange(this.m_scrollPosition);
				}
				// The callback fires only when the main-axis length differs from the previous one.
				if (sizeChanged && this.m_contentResizeCallback != null)
				{
					this.m_contentResizeCallback.DynamicInvoke();
				}
			}
		}
	}
}
