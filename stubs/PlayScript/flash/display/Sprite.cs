// Stands in for the PlayScript runtime (flash API): flash.display Sprite, MovieClip and
// Graphics. Nothing is drawn; Graphics keeps the area its shapes and lines cover, which is what
// gives a Sprite its size.
using System;
using flash.geom;

namespace flash.display
{
	public class Graphics
	{
		private double m_left, m_top, m_right, m_bottom;
		private bool m_empty = true;
		private double m_penX, m_penY;
		private double m_lineThickness = double.NaN;

		internal Rectangle Bounds
		{
			get { return m_empty ? new Rectangle() : new Rectangle(m_left, m_top, m_right - m_left, m_bottom - m_top); }
		}

		private void Include(double x, double y, double pad)
		{
			if (m_empty)
			{
				m_left = x - pad; m_right = x + pad; m_top = y - pad; m_bottom = y + pad;
				m_empty = false;
				return;
			}
			m_left = Math.Min(m_left, x - pad);
			m_top = Math.Min(m_top, y - pad);
			m_right = Math.Max(m_right, x + pad);
			m_bottom = Math.Max(m_bottom, y + pad);
		}

		private double LinePad
		{
			get { return double.IsNaN(m_lineThickness) ? 0 : m_lineThickness / 2; }
		}

		public void beginFill(uint color, double alpha = 1.0)
		{
		}

		public void endFill()
		{
		}

		public void lineStyle(double thickness = double.NaN, uint color = 0, double alpha = 1.0, bool pixelHinting = false,
			string scaleMode = "normal", string caps = null, string joints = null, double miterLimit = 3)
		{
			m_lineThickness = thickness;
		}

		public void moveTo(double x, double y)
		{
			m_penX = x;
			m_penY = y;
		}

		public void lineTo(double x, double y)
		{
			Include(m_penX, m_penY, LinePad);
			Include(x, y, LinePad);
			m_penX = x;
			m_penY = y;
		}

		public void drawRect(double x, double y, double width, double height)
		{
			Include(x, y, LinePad);
			Include(x + width, y + height, LinePad);
		}

		public void drawCircle(double x, double y, double radius)
		{
			Include(x - radius, y - radius, LinePad);
			Include(x + radius, y + radius, LinePad);
		}
	}

	public class Sprite : DisplayObjectContainer
	{
		private Graphics m_graphics;

		public Graphics graphics
		{
			get
			{
				if (m_graphics == null) m_graphics = new Graphics();
				return m_graphics;
			}
		}

		internal override Rectangle GetOwnContentBounds()
		{
			return m_graphics == null ? new Rectangle() : m_graphics.Bounds;
		}
	}

	/// <summary>A Sprite with a timeline; classes compiled from ActionScript have a single frame.</summary>
	public class MovieClip : Sprite
	{
	}
}
