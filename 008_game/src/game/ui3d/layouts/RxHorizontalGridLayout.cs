/*
 * Lays out a paged horizontal grid. Items fill pages of m_gridWidth columns by m_gridHeight rows,
 * row by row within a page, and pages sit side by side, so scrolling moves horizontally through
 * columns. The scroll position is turned into a visible column range (m_startColumn, m_endColumn).
 * Update then creates and positions cells in those columns. On a render pass it gathers newly
 * added cells and passes added, removed and all cells to the animator. Page helpers convert
 * between scroll positions and page indices. Item size is set from outside and, when auto-sizing
 * is on, copied onto cells.
 */
using _root;
using engine.core;
using engine.math;
using flash.display;
using flash.errors;
using flash.events;
using flash.geom;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;
using game.ui3d.core;
using PlayScript.DynamicRuntime;

namespace game.ui3d.layouts
{
	public class RxHorizontalGridLayout : RxLayoutBase
	{
		private int m_gridWidth;
		private int m_gridHeight;
		private double m_itemWidth;
		private double m_itemHeight;
		private static Point s_tmpPoint = new Point(0, 0);
		private int m_startColumn = -1;
		private int m_endColumn = -1;
		public RxHorizontalGridLayout() : base ()
		{
		}
		override public double visibleHeight
		{
			get
			{
				// Example: 3 rows of height 40 with a gap of 5 give 3 * 40 + 5 * 2 = 130.
				return m_gridHeight * m_itemHeight + m_verticalGap * (m_gridHeight - 1);
			}
		}
		override public double visibleWidth
		{
			get
			{
				return (m_gridWidth <= 0) ? (0) : (m_gridWidth * m_itemWidth + m_horizontalGap * (m_gridWidth - 1));
			}
		}
		override public double contentHeight
		{
			get
			{
				// Content never exceeds the visible height, so there is no vertical scroll.
				return visibleHeight;
			}
		}
		override public double contentWidth
		{
			get
			{
				// Full pages add all their columns. The partial last page adds columns only up to
				// its item count, capped at the grid width, since items fill across first.
				// Example: 4x2 grid with 11 items gives 1 page, 3 extra, 4 + 3 = 7 columns. With
				// 13 items, min(5, 4) gives 8 columns.
				if (m_numItems > 0)
				{
					int totalCells = m_gridWidth * m_gridHeight;
					int numPages = PSConverter.ToInt(Math.floor((double)m_numItems / totalCells));
					int extraCount = m_numItems - numPages * totalCells;
					int finalColumnCount = PSConverter.ToInt(numPages * m_gridWidth + Math.min(extraCount, m_gridWidth));
					return finalColumnCount * (m_itemWidth + m_horizontalGap) - m_horizontalGap;
				}
				return 0;
			}
		}
		override public int totalPages
		{
			get
			{
				return PSConverter.ToInt(Math.ceil((double)m_numItems / (m_gridWidth * m_gridHeight)));
			}
		}
		private double pageWidth
		{
			get
			{
				// Includes the trailing gap, so the page width equals the step between page
				// origins.
				return m_gridWidth * (m_itemWidth + m_horizontalGap);
			}
		}
		override public bool IsVerticalLayout()
		{
			return false;
		}
		virtual public void SetGridWidth(int value)
		{
			// In size-to-content mode the column count is left unchanged, but layout is still
			// invalidated.
			if (!m_sizeToContent)
			{
				m_gridWidth = value;
			}
			InvalidateLayout();
		}
		virtual public void SetGridHeight(int value)
		{
			m_gridHeight = value;
			InvalidateLayout();
		}
		virtual public void SetItemWidth(double value)
		{
			// The item-size setters do not invalidate layout on their own.
			m_itemWidth = value;
		}
		virtual public void SetItemHeight(int value)
		{
			m_itemHeight = value;
		}
		override public void SetAutoSizeRenderers(bool autoSizeWidth, bool autoSizeHeight)
		{
			// The flags are compared before the base call overwrites them.
			bool needsRefresh = autoSizeWidth != m_autoSizeRendererWidth || autoSizeHeight != m_autoSizeRendererHeight;
			base.SetAutoSizeRenderers(autoSizeWidth, autoSizeHeight);
			if (needsRefresh)
			{
				ResizeAllCells();
			}
		}
		override public void SetSizeToContent(bool value)
		{
			base.SetSizeToContent(value);
		}
		override public void SetNumItems(int value)
		{
			base.SetNumItems(value);
			// The maximum scroll position is the origin of the last page.
			m_maxScrollPosition = (totalPages - 1) * pageWidth;
		}
		override protected void CalculateVisibleIndexRange(double scrollPosition)
		{
			int prevColumn = m_startColumn;
			int prevEndColumn = m_endColumn;
			// The start column truncates and the end column rounds up past the visible width.
			// Example: item 100, gap 10, visible width 320, scroll 165: start 1, end ceil(485 /
			// 110) = 5. Layout is invalidated only when the range changes.
			m_startColumn = PSConverter.ToInt(scrollPosition / (m_itemWidth + m_horizontalGap));
			m_endColumn = PSConverter.ToInt(Math.ceil((scrollPosition + visibleWidth) / (m_itemWidth + m_horizontalGap)));
			if (m_endColumn < 0)
			{
				m_endColumn = 0;
			}
			if (m_startColumn != prevColumn || m_endColumn != prevEndColumn)
			{
				InvalidateLayout();
			}
		}
		override protected RxIntegerRange GetVisibleIndicesInScrollRange(double topPosition, double bottomPosition)
		{
			// This layout works from the column range instead, so this call always throws.
			throw new Error("GetVisibleIndicesInScrollRange not supported by RxHorizontalGridLayout");
		}
		override public bool IsIndexVisible(int index)
		{
			// Example: 4x2 grid, index 13: page 1, column 13 % 4 + 4 = 5. The check includes
			// m_endColumn, while Update stops before it.
			int pageIndex = PSConverter.ToInt((double)index / (m_gridWidth * m_gridHeight));
			int pageColumn = index % m_gridWidth + pageIndex * m_gridWidth;
			return pageColumn >= m_startColumn && pageColumn <= m_endColumn;
		}
		override public Point GetLayoutPositionForIndex(int index)
		{
			// The page width is truncated to an int here, unlike the pageWidth property. Example
			// for index 13 in a 4x2 grid with width 100, gap 10, height 40 and vertical gap 5:
			// page 1, element 5, x = 110 + 440 = 550, y = 1 * 45 = 45. The shared static point is
			// returned.
			int pageWidth = PSConverter.ToInt(m_gridWidth * (m_itemWidth + m_horizontalGap));
			int pageIndex = PSConverter.ToInt(Math.floor((double)index / (m_gridWidth * m_gridHeight)));
			int elementOnPageIndex = index % (m_gridWidth * m_gridHeight);
			s_tmpPoint.x = index % (m_gridWidth) * (m_itemWidth + m_horizontalGap) + pageWidth * pageIndex;
			s_tmpPoint.y = Math.floor((double)elementOnPageIndex / m_gridWidth) * (m_itemHeight + m_verticalGap);
			return s_tmpPoint;
		}
		override protected void OnCellCreated(RxUI3DElement cell, int index)
		{
			if (m_autoSizeRendererWidth)
			{
				cell.width = m_itemWidth;
			}
			if (m_autoSizeRendererHeight)
			{
				cell.height = m_itemHeight;;
			}
		}
		override public int GetPageForScrollPosition(double position)
		{
			// NaN means the current scroll position. The page index is floored and clamped to at
			// least 0.
			if (isNaN_fn.isNaN(position))
			{
				position = scrollPosition;
			}
			int pageIndex = PSConverter.ToInt(Math.max(0, Math.floor(position / pageWidth)));
			return pageIndex;
		}
		override public double GetScrollPositionForPage(int index)
		{
			// Truncated to an int and clamped to the range 0 through m_maxScrollPosition.
			int newPosition = PSConverter.ToInt(index * pageWidth);
			if (newPosition < 0)
			{
				newPosition = 0;
			}
			else if (newPosition > m_maxScrollPosition)
			{
				newPosition = PSConverter.ToInt(m_maxScrollPosition);
			}
			return newPosition;
		}
		/// <summary>
		/// Scrolls so the item at index sits one column in from the left edge. Indices below 1
		/// return 0.
		/// </summary>
		override public double GetScrollPositionForCenteredIndex(int index, int totalVisible = 3)
		{
			double elementWidth = m_itemWidth + m_horizontalGap;
			if (index < 1)
			{
				return 0;
			}
			else
			{
				return elementWidth * (index - 1);
			}
		}
		[InlineAttribute]
		private int GetFirstIndexForColumn(int column)
		{
			// A column's first index is its page's base index plus its column within the page, and
			// each row below adds m_gridWidth. Example: column 5 in a 4x2 grid gives 8 + 1 = 9,
			// then 13.
			int pageIndex = PSConverter.ToInt(column / (double)m_gridWidth);
			int dataIndex = pageIndex * (m_gridWidth * m_gridHeight);
			dataIndex += column % m_gridWidth;
			return dataIndex;
		}
		override public void Update(bool isRenderPass)
		{
			if (m_owner == null)
			{
				return;
			}
			if (m_scrollPositionChanged || m_dataItemsChanged)
			{
				CalculateVisibleIndexRange(m_scrollPosition);
			}
			// Nothing is laid out until a column range has been computed.
			if (m_startColumn == -1 || m_endColumn == -1)
			{
				return;
			}
			if (m_layoutInvalidated)
			{
				bool cellCreated = false;
				for (int column = m_startColumn; column < m_endColumn; column++)
				{
					int dataIndex = GetFirstIndexForColumn(column);
					for (int row = 0; row < m_gridHeight; row++)
					{
						// Records whether a cell already existed before CreateCellForIndex, so
						// OnCellCreated sizes only cells that were not there before. A null result
						// means no cell for that index and is skipped.
						RxUI3DElement cell = m_owner.GetCellForIndex(dataIndex);
						cellCreated = (cell == null);
						cell = m_owner.CreateCellForIndex(dataIndex, true);
						if (cell == null)
						{
							continue;
						}
						if (cellCreated)
						{
							OnCellCreated(cell, dataIndex);
						}
						if (cell != null)
						{
							// While an enabled animation is queued, the animator moves the cells
							// instead of snapping them into place.
							if (!(m_animator != null && m_animationQueued && m_animationsEnabled))
							{
								LayoutCellForIndex(cell, dataIndex);
							}
						}
						dataIndex += m_gridWidth;
					}
				}
			}
			Vector<RxUI3DElement> addedElements = null;
			// Animation is handed off only on a render pass. The queued flag and added indices are
			// cleared there even without an animator.
			if (isRenderPass)
			{
				if (m_animator != null && m_animationQueued)
				{
					if (m_addedIndices != null && m_addedIndices.length > 0)
					{
						for (int i = 0; i < m_addedIndices.length; i++)
						{
							int addedIndex = m_addedIndices[i];
							RxUI3DElement cell = m_owner.GetCellForIndex(addedIndex);
							if (cell != null)
							{
								if (addedElements == null)
								{
									addedElements = new Vector<RxUI3DElement>();
								}
								addedElements.push(cell);
							}
						}
					}
					if (addedElements != null || m_removedElements != null || m_elementResized)
					{
						// Gives the animator every child of the cell container so it can slide
						// moved cells as well as fade added and removed ones.
						m_animator.Animate(addedElements, m_removedElements, m_owner.GetCellContainer().GetChildren(), new global::System.Action(OnAnimationComplete));
						m_elementResized = false;
					}
				}
				m_animationQueued = false;
				m_addedIndices = null;
			}
			m_dataItemsChanged = false;
			m_layoutInvalidated = false;
			m_visibleSizeChanged = false;
			UpdateContainerPosition();
		}
		/// <summary>
		/// Copies the item size onto every cell in the container when either auto-size flag is on,
		/// then invalidates layout.
		/// </summary>
		private void ResizeAllCells()
		{
			if (m_autoSizeRendererWidth || m_autoSizeRendererHeight)
			{
				if (m_owner != null)
				{
					RxUI3DElement container = m_owner.GetCellContainer();
					if (container != null)
					{
						Vector<RxUI3DElement> children = container.GetChildren();
						for (int i = 0; i < children.length; i++)
						{
							RxUI3DElement child = children[i];
							if (m_autoSizeRendererWidth)
							{
								child.width = m_itemWidth;
							}
							if (m_autoSizeRendererHeight)
							{
								child.height = m_itemHeight;
							}
						}
					}
					InvalidateLayout();
				}
			}
		}
	}
}
