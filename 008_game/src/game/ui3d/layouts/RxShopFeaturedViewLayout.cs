/*
 * Grid layout in which item 0 becomes a header row of m_headerHeight whenever that height is
 * positive. The remaining items follow in rows of m_gridWidth columns below the header. Content
 * height, the visible range and item positions all subtract the header from the grid index and
 * offset the rows by its height. With no header height, visible ranges come from
 * RxVerticalGridLayout unchanged.
 */
using PlayScript;
using PlayScript.Expando;
using _root;

namespace game.ui3d.layouts
{
	public partial class RxShopFeaturedViewLayout : RxVerticalGridLayout
	{
		static flash.geom.Point s_tmpPoint = new flash.geom.Point(0, 0);
		static engine.math.RxIntegerRange s_tmpRange = new engine.math.RxIntegerRange();
		private double m_headerWidth ;
		private double m_headerHeight ;
		public RxShopFeaturedViewLayout() : base()
		{
		}
		public override double contentHeight
		{
			get
			{
				// For example, 7 items with a 100 header, grid width 3, item height 80 and gap 10
				// leave 6 grid items in 2 rows, giving 2 × 90 + 100 = 280.
				int itemsToLayoutInGrid = this.m_headerHeight > 0 ? this.m_numItems - 1 : this.m_numItems;
				int numRows = (int)(Math.ceil((double)itemsToLayoutInGrid / this.m_gridWidth));
				return numRows * (this.m_itemHeight + this.m_verticalGap) + this.m_headerHeight;
			}
		}
		public virtual void SetHeaderRowSize(double width, double height)
		{
			this.m_headerWidth = width;
			this.m_headerHeight = height;
			this.InvalidateLayout();
		}
		protected override engine.math.RxIntegerRange GetVisibleIndicesInScrollRange(double topPosition, double bottomPosition)
		{
			if (this.m_headerHeight > 0)
			{
				// A top inside the header starts at item 0. Otherwise the row is found below the
				// header, plus 1 for the header, and converted to its first index. For example,
				// with top 280 the offset is 180, giving row 2 + 1 = 3 and start 3 × 3 − 2 = 7.
				double offsetTop = topPosition - this.m_headerHeight ;
				if (offsetTop < 0)
				{
					RxShopFeaturedViewLayout.s_tmpRange.start = 0;
				}
				else
				{
					int rowStart = engine.math.RxMath.MaxInt(0, (int)(Math.floor(offsetTop / (this.m_itemHeight + this.m_verticalGap)))) + 1;
					RxShopFeaturedViewLayout.s_tmpRange.start = rowStart * this.m_gridWidth - (this.m_gridWidth - 1);
				}

				// A bottom still inside the header shows only the header, which leaves the end at
				// 0. Otherwise the end covers the whole row and is capped at the item count.
				if (bottomPosition > this.m_headerHeight)
				{
					double offset = bottomPosition - this.m_headerHeight;
					int rowEnd = (int)(Math.floor( offset / (this.m_itemHeight + this.m_verticalGap)));
					RxShopFeaturedViewLayout.s_tmpRange.end = engine.math.RxMath.MinInt(this.m_numItems, (rowEnd + 1) * this.m_gridWidth + 1);
				}
				else
				{
					RxShopFeaturedViewLayout.s_tmpRange.end = 0;
				}
				return RxShopFeaturedViewLayout.s_tmpRange;
			}
			return base.GetVisibleIndicesInScrollRange(topPosition, bottomPosition);
		}
		public override flash.geom.Point GetLayoutPositionForIndex(int index)
		{
			if (index >= 0 && index < this.m_numItems)
			{
				int row;
				int leftOffset = 0;
				int indexOffset = 0;
				// The header takes index 0, so the grid index is one less.
				if (this.m_headerHeight > 0)
				{
					indexOffset = -1;
				}
				if (index == 0)
				{
					row = 0;
				}
				else
				{
					row = (int)(Math.floor((double)(index + indexOffset) / this.m_gridWidth));
				}
				if (this.m_align != null)
				{
					// Aligns a partly filled last row. For example, 8 items with a header leave 7
					// grid items, and 7 % 3 = 1 leaves 2 empty cells. "center" then shifts the row
					// by half of 2 cells; a full row gets no shift.
					int lastRow = (int)(Math.ceil((double)(this.m_numItems + indexOffset) / this.m_gridWidth));
					if (row == lastRow - 1)
					{
						int emptyCellsBeforeLast = this.m_gridWidth - ((this.m_numItems + indexOffset) % this.m_gridWidth);
						if (emptyCellsBeforeLast != this.m_gridWidth)
						{
							if (this.m_align == "center")
							{
								leftOffset = (int)(emptyCellsBeforeLast * (this.m_itemWidth + this.m_horizontalGap) * 0.5);
							}
							else if (this.m_align == "right")
							{
								leftOffset = (int)(emptyCellsBeforeLast * (this.m_itemWidth + this.m_horizontalGap));
							}
						}
					}
				}
				// The header sits at the origin. Other items sit at column × (width + gap) plus
				// the alignment offset, and below the header at row × (height + gap) + header +
				// gap.
				if (this.m_headerHeight > 0 && index == 0)
				{
					RxShopFeaturedViewLayout.s_tmpPoint.x = 0;
					RxShopFeaturedViewLayout.s_tmpPoint.y = 0;
				}
				else
				{
					RxShopFeaturedViewLayout.s_tmpPoint.x = ((index + indexOffset) % this.m_gridWidth) * (this.m_itemWidth + this.m_horizontalGap) + leftOffset;
					RxShopFeaturedViewLayout.s_tmpPoint.y = row * (this.m_itemHeight + this.m_verticalGap) + this.m_headerHeight + this.m_verticalGap;
				}
			}
			else
			{
				return null;
			}
			return RxShopFeaturedViewLayout.s_tmpPoint;
		}
	}
}
