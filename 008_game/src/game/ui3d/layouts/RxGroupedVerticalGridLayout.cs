/*
 * Lays out a vertical grid in which some data indices are separators, entries with their own
 * heights placed between runs of regular grid items. Separator indices are kept unique in
 * m_separatorIndices, with heights in m_separatorHeights keyed by data index. Heights start at 0
 * and are filled from the cell's height when a separator cell is created or resized. Position,
 * content-height and visible-range calculations walk the separator list in order. For each run of
 * items before a separator they add whole item rows, then that separator's height. With no
 * separators every override defers to the base vertical grid.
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
	public class RxGroupedVerticalGridLayout : RxVerticalGridLayout
	{
		private Vector<int> m_separatorIndices = new Vector<int>();
		private Dictionary m_separatorHeights = new Dictionary();
		private static Point s_tmpPoint = new Point(0, 0);
		static private RxIntegerRange s_tmpRange = new RxIntegerRange();
		public RxGroupedVerticalGridLayout() : base ()
		{
		}
		/// <summary>
		/// Content height is the bottom of the last entry: its position plus either its recorded
		/// separator height (skipped when NaN) or one item height.
		/// </summary>
		override public double contentHeight
		{
			get
			{
				if (GetNumSeparators() == 0)
				{
					return base.contentHeight;
				}
				int lastIndex = m_numItems - 1;
				Point lastRowPosition = GetLayoutPositionForIndex(lastIndex);
				if (m_owner.IsCellIndexSeparator(lastIndex))
				{
					double height = PSConverter.ToNumber(m_separatorHeights[lastIndex]);
					if (!isNaN_fn.isNaN(height))
					{
						lastRowPosition.y += PSConverter.ToNumber(m_separatorHeights[lastIndex]);
					}
				}
				else
				{
					lastRowPosition.y += m_itemHeight;
				}
				return lastRowPosition.y;
			}
		}
		/// <summary>
		/// Walks the separators in order to turn a scroll window into an index range. The start
		/// comes from the first separator whose bottom lies below topPosition, stepped back by the
		/// item rows between topPosition and that separator's top. The end is found the same way
		/// against bottomPosition. If the last separator ends above a bound, the count runs forward
		/// from that separator's end instead. The end is incremented so the range excludes it. The
		/// range object is shared and static, so the next call overwrites it.
		/// </summary>
		override protected RxIntegerRange GetVisibleIndicesInScrollRange(double topPosition, double bottomPosition)
		{
			if (GetNumSeparators() == 0)
			{
				return base.GetVisibleIndicesInScrollRange(topPosition, bottomPosition);
			}
			s_tmpRange.start = -1;
			s_tmpRange.end = -1;
			Point position;
			for (int i = 0; i < m_separatorIndices.length; i++)
			{
				int index = m_separatorIndices[i];
				int newIndex = 0;
				position = GetLayoutPositionForIndex(index);
				double startPos = position.y;
				double endPos = position.y + PSConverter.ToNumber(m_separatorHeights[index]);
				if (s_tmpRange.start == -1)
				{
					newIndex = index;
					if (endPos > topPosition)
					{
						if (startPos > topPosition)
						{
							// Example: separator at index 10 with top 300, topPosition 100, row
							// height 50, grid width 2. The item count is ceil(200 / 50) * 2 = 8,
							// so start = max(0, 10 - 8) = 2.
							newIndex = PSConverter.ToInt(Math.max(0, newIndex - GetNumIndiciesInRange(topPosition, startPos, false)));
						}
						s_tmpRange.start = newIndex;
					}
					else if (i == m_separatorIndices.length - 1)
					{
						s_tmpRange.start = PSConverter.ToInt(newIndex + GetNumIndiciesInRange(endPos, topPosition, true));
					}
				}
				if (s_tmpRange.start != -1)
				{
					newIndex = index;
					if (endPos > bottomPosition)
					{
						if (startPos > bottomPosition)
						{
							newIndex = PSConverter.ToInt(Math.max(s_tmpRange.start, newIndex - GetNumIndiciesInRange(bottomPosition, startPos, true)));
						}
						s_tmpRange.end = newIndex;
						break;
					}
					else if (i == m_separatorIndices.length - 1)
					{
						s_tmpRange.end = PSConverter.ToInt(newIndex + GetNumIndiciesInRange(endPos, bottomPosition, false));
					}
				}
			}
			++s_tmpRange.end;
			return s_tmpRange;
		}
		/// <summary>
		/// Converts a vertical span into an item count: whole rows (floor or ceil of span over row
		/// height) times the column count.
		/// </summary>
		private double GetNumIndiciesInRange(double topPosition, double bottomPosition, bool floor)
		{
			if (floor)
			{
				return Math.floor((bottomPosition - topPosition) / GetRowHeight()) * m_gridWidth;
			}
			else
			{
				return Math.ceil((bottomPosition - topPosition) / GetRowHeight()) * m_gridWidth;
			}
		}
		/// <summary>
		/// Each separator at or before index adds the rows used by the items since the previous
		/// separator, as ceil(count / grid width) * (item height + gap), then its own height. A
		/// separator gets x 0 at that offset, in the shared static point. An item is placed by the
		/// base as the local index (index - lastIndex - 1), so it starts a fresh row after the
		/// separator, then shifted down. Example: width 3, item 40, gap 10, separator 4 of height
		/// 30, index 7: offset 2 * 50 + 30 = 130, base index 2.
		/// </summary>
		override public Point GetLayoutPositionForIndex(int index)
		{
			if (GetNumSeparators() == 0)
			{
				return base.GetLayoutPositionForIndex(index);
			}
			Point position;
			double PositionOffset = 0;
			int lastIndex = -1;
			bool isSeparator = false;
			for (int i = 0; i < m_separatorIndices.length; i++)
			{
				int closestIndex = m_separatorIndices[i];
				if (closestIndex <= index)
				{
					PositionOffset += Math.ceil((double)(closestIndex - (lastIndex + 1)) / m_gridWidth) * (m_itemHeight + m_verticalGap);
					if (index == closestIndex)
					{
						isSeparator = true;
						break;
					}
					PositionOffset += PSConverter.ToNumber(m_separatorHeights[closestIndex]);
				}
				else if (closestIndex > index)
				{
					break;
				}
				lastIndex = closestIndex;
			}
			if (isSeparator)
			{
				s_tmpPoint.x = 0;
				s_tmpPoint.y = PositionOffset;
				position = s_tmpPoint;
			}
			else
			{
				position = base.GetLayoutPositionForIndex(index - (lastIndex + 1));
				position.y += PositionOffset;
			}
			return position;
		}
		override public void OnDataItemAdded(int index, bool isSeparator)
		{
			if (isSeparator)
			{
				// A new separator counts as zero height until its cell is created or resized.
				m_separatorHeights[index] = 0;
				AddSeparator(index);
			}
			base.OnDataItemAdded(index, isSeparator);
		}
		override public void SetInitialSeparators(Vector<int> separatorIndices)
		{
			if (separatorIndices != null)
			{
				m_separatorIndices.length = 0;
				uint separatorCount = separatorIndices.length;
				for (int i = 0; i < separatorCount; i++)
				{
					AddSeparator(separatorIndices[i]);
				}
			}
			else
			{
				// A null list clears the separators, since GetNumSeparators then reports 0
				// and every method falls back to the base grid.
				m_separatorIndices.length = 0;
			}
		}
		/// <summary>
		/// Duplicates are ignored. The list is sorted after each push because both walks stop at
		/// the first separator past the requested index.
		/// </summary>
		private void AddSeparator(int index)
		{
			int insertIndex = m_separatorIndices.indexOf(index);
			if (insertIndex == -1)
			{
				m_separatorIndices.push(index);
				m_separatorIndices.sort(0);
				m_separatorHeights[index] = 0;
			}
		}
		override public bool OnDataItemRemoved(int index, RxUI3DElement renderer, bool isSeparator)
		{
			if (isSeparator)
			{
				// Drops the height and the index entry, and recalculates the scroll limit only if
				// the index was listed.
				PlayScript.Support.Delete(m_separatorHeights, index);
				int idx = m_separatorIndices.indexOf(index);
				if (idx != -1)
				{
					m_separatorIndices.splice(idx, 1);
					UpdateMaxScrollPosition();
				}
			}
			return base.OnDataItemRemoved(index, renderer, isSeparator);
		}
		override public void OnDataItemResized(int index, bool isSeparator)
		{
			if (isSeparator)
			{
				// Measures the separator's cell to record its height, creating the cell first if
				// it does not exist yet.
				RxUI3DElement separator = m_owner.GetCellForIndex(index);
				if (separator == null)
				{
					separator = m_owner.CreateCellForIndex(index, false);
				}
				m_separatorHeights[index] = separator.height;
				UpdateMaxScrollPosition();
			}
			base.OnDataItemResized(index, isSeparator);
		}
		override protected void OnCellCreated(RxUI3DElement cell, int index)
		{
			bool isSeparator = m_owner.IsCellIndexSeparator(index);
			// Separator cells are registered and measured on creation. Only regular cells go
			// through the base handling.
			if (isSeparator)
			{
				AddSeparator(index);
				m_separatorHeights[index] = cell.height;
			}
			else
			{
				base.OnCellCreated(cell, index);
			}
		}
		virtual public int GetNumSeparators()
		{
			// A null list counts as no separators.
			return PSConverter.ToInt((m_separatorIndices == null) ? (0) : (m_separatorIndices.length));
		}
		virtual protected void ResizeAllCells()
		{
		}
	}
}
