/*
 * Places items in a grid with a fixed column count, filling each row left to right and stacking
 * rows downward, and scrolls vertically. Sizes come from item size plus gaps. Changing the item
 * count or size-to-content recomputes the row count, then the maximum scroll as content height
 * minus visible height. Page and visible-range lookups divide scroll positions by visible height
 * or by row pitch. Positions and ranges are returned in shared static objects that are overwritten
 * on each call.
 */
using engine.math;
using flash.geom;
using game.ui3d.core;
using System;
namespace game.ui3d.layouts
{	
	public class RxVerticalGridLayout : RxLayoutBase
	{
		public RxVerticalGridLayout ()
		{
		}
		
		// fields
		protected int m_gridWidth;
		protected int m_gridHeight;
		protected double m_itemWidth;
		protected double m_itemHeight;
		
		// properties
		public override double visibleHeight{
			get{
				// When no height is set (NaN or 0), the visible height is gridHeight rows plus the
				// gaps between them. For example, 3 rows of 40 with a gap of 10 give 140.
				if (double.IsNaN(this.m_visibleHeight) || this.m_visibleHeight == 0){
					return (this.m_gridHeight * this.m_itemHeight) + (this.m_verticalGap * (this.m_gridHeight - 1));
				}
				return m_visibleHeight;
			} 
			set {
				base.visibleHeight = value;
				UpdateMaxScrollPosition();
			}
		}
		
		public override double visibleWidth {
			get {
				// The width of gridWidth columns minus the trailing gap. For example, 4 columns of
				// 50 with a gap of 10 give 230.
				return ((m_gridWidth <= 0 ) ? 0 : m_gridWidth * (m_itemWidth+m_horizontalGap) - m_horizontalGap);
			}
		}
		
		public override double contentHeight {
			get {
				// The row count is items divided by columns, rounded up. For example, 10 items in
				// 4 columns give 3 rows.
				int rowCount = (int)Math.Ceiling((double)m_numItems/(double)m_gridWidth);
				return (rowCount * (m_itemHeight + m_verticalGap) - m_verticalGap);
			}
		}
		
		public override double contentWidth {
			get {
				if (m_numItems > 0){
					// With fewer items than columns, the content is only as wide as the items
					// present.
					int w = (m_numItems >= m_gridWidth) ? m_gridWidth : m_numItems;
					return (w * m_itemWidth + m_horizontalGap * (w - 1));
				}
				return 0;
			}
		}
		
		public virtual int gridWidth {
			get {
				return m_gridWidth;
			}
		}
		
		public virtual int gridHeight{
			get{
				return m_gridHeight;
			}
		}
		
		public override int totalPages {
			get {
				return (int) Math.Ceiling(m_maxScrollPosition / (double)visibleHeight);
			}
		}
		
		// public functions
		public virtual void SetGridWidth(int value) {
			this.m_gridWidth = value;
			
			m_dataItemsChanged = true;
			
			this.InvalidateLayout();
		}
		
		public virtual void SetGridHeight(int value){
			// When sizing to content, gridHeight is derived from the item count, so explicit
			// values are ignored. The layout is still invalidated.
			if (!m_sizeToContent) {
				m_dataItemsChanged = true;
				this.m_gridHeight = value;
			}

			this.InvalidateLayout();
		}
		
		public virtual void SetItemWidth(double value) {
			this.m_itemWidth = value;
		}
		
		public virtual void SetItemHeight(int value) {
			this.m_itemHeight = value;
		}
		
		public override int GetPageForScrollPosition(double position) {
			// Rounds up, so position 0 gives page 0, and position 150 with a visible height of 100
			// gives page 2.
			return (int) Math.Ceiling(position/(double)visibleHeight);
		}

		public override double GetScrollPositionForPage(int index) {
			// The position is truncated to an integer and clamped to between 0 and the maximum
			// scroll position.
			int ret = (int) (index * visibleHeight);
			if (ret < 0) {
				ret = 0;	
			} else if (ret > m_maxScrollPosition) {
				ret = (int) m_maxScrollPosition;
			}
			return ret;
		}
		
		public override void SetAutoSizeRenderers(bool autoSizeWidth, bool autoSizeHeight) {
			// Computed before the base call, so the comparison uses the flag values from before
			// the change.
			bool autoSizeChanged = (autoSizeWidth != m_autoSizeRendererWidth || autoSizeHeight != m_autoSizeRendererHeight);
			
			base.SetAutoSizeRenderers(autoSizeWidth, autoSizeHeight);
			
			if (autoSizeChanged) {
				ResizeAllCells();
			}
		}
		
		public override void SetSizeToContent(bool value) {
			base.SetSizeToContent(value);

			if (m_sizeToContent) {
				this.m_gridHeight = (int)Math.Ceiling((double)m_numItems/(double)m_gridWidth);
			}
		}
		
		public override void SetNumItems(int value) {
			base.SetNumItems(value);
			if (m_sizeToContent) {
				this.m_gridHeight = (int)Math.Ceiling((double)m_numItems/(double)m_gridWidth);
			}
			UpdateMaxScrollPosition();
		}
		

		
		// protected functions
		protected override RxIntegerRange GetVisibleIndicesInScrollRange (double topPosition, double bottomPosition) {
			// Converts the scroll range to rows using the row pitch, then rows to item indices.
			// With a pitch of 50, top 120 and bottom 260 give rows 2 to 5. With 4 columns that is
			// items 8 up to min(24, numItems), where the end is one past the last item.
			int start = RxMath.MaxInt(0, (int)Math.Floor(topPosition/(this.m_itemHeight + this.m_verticalGap)));
			int end = (int) Math.Floor(bottomPosition / (double)(this.m_itemHeight + this.m_verticalGap));
			
			s_tmpRange.start = start * this.m_gridWidth;
			s_tmpRange.end = RxMath.MinInt((end+1) * this.m_gridWidth, this.m_numItems);
			
			if (s_tmpRange.end < 0) { s_tmpRange.end = 0; }
			
			// The shared static range is returned, so callers must read it before the next call.
			return s_tmpRange;
		}
		
		public virtual int GetRowHeight() {
			return (int)(this.m_itemHeight + this.m_verticalGap);
		}

		
		public override Point GetLayoutPositionForIndex(int index) {
			if (index >= 0 && index < this.m_numItems) {
				int row = (int)Math.Floor(index/(double)this.m_gridWidth);
				int column = 0;
				
				if (m_align != null) {
					int rows = (int)Math.Ceiling(m_numItems/(double)m_gridWidth);
					
					if (row == (rows -1)) {
						// This value is the number of empty slots in the last row. For example, 10
						// items in 4 columns leave 2 empty slots, so centering shifts that row by
						// one slot pitch.
						int itemsInRow = m_gridWidth - m_numItems % m_gridWidth;
						if (itemsInRow != m_gridWidth) {
							if (m_align == "center") {
								column = (int)(itemsInRow * (m_itemWidth+m_horizontalGap) * 0.5);
							} else if (m_align == "right") {
								column = (int)(itemsInRow * (m_itemWidth+m_horizontalGap));
							}
						}
					}
				}
				s_tmpPoint.x = ((index % this.m_gridWidth)*(this.m_itemWidth + this.m_horizontalGap)) + column;
				s_tmpPoint.y = row * (m_itemHeight + m_verticalGap);
			} else {
				// An index outside 0 to numItems gives null, not a point.
				return null;
			}
			return s_tmpPoint;
		}
		
		protected virtual void UpdateMaxScrollPosition() {
			// Clamped at zero, so content shorter than the view does not scroll.
			m_maxScrollPosition = Math.Max(0, contentHeight - visibleHeight);
		}
		
		protected override void OnCellCreated (RxUI3DElement cell, int index) {
			if (m_autoSizeRendererWidth) {
				cell.width = m_itemWidth;
			}
			
			if (m_autoSizeRendererHeight) {
				cell.height = m_itemHeight;
			}
		}
		
		private void ResizeAllCells() {
			if (m_autoSizeRendererWidth || m_autoSizeRendererHeight) {
				if (m_owner != null) {
					RxUI3DElement content = m_owner.GetCellContainer();
					
					if ((object)content != null) {
						var cells = content.GetChildren();
						// Null children are treated as an empty list.
						foreach (RxUI3DElement cell in cells ?? new _root.Vector<RxUI3DElement>()) {
							if (m_autoSizeRendererWidth) { cell.width = m_itemWidth; }
							if (m_autoSizeRendererHeight) { cell.height = m_itemHeight; }
						}
					}
					
					InvalidateLayout();
				}
			}
		}
		
		private static Point s_tmpPoint = new Point(0, 0);
		private static RxIntegerRange s_tmpRange = new RxIntegerRange();
	}
	
}
