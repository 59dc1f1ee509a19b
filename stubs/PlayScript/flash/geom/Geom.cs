// Stands in for the PlayScript runtime (flash API): flash.geom Point, Rectangle, Matrix,
// ColorTransform and Transform.
using System;

namespace flash.geom
{
	public class Point : _root.Object
	{
		public double x;
		public double y;

		public Point(double x = 0, double y = 0)
		{
			this.x = x;
			this.y = y;
		}

		public void setTo(double xa, double ya)
		{
			x = xa;
			y = ya;
		}

		public Point clone()
		{
			return new Point(x, y);
		}

		public override string toString()
		{
			return "(x=" + flash.FlashRuntime.Num(x) + ", y=" + flash.FlashRuntime.Num(y) + ")";
		}
	}

	public class Rectangle : _root.Object
	{
		public double x;
		public double y;
		public double width;
		public double height;

		public Rectangle(double x = 0, double y = 0, double width = 0, double height = 0)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public double left
		{
			get { return x; }
			set { width += x - value; x = value; }
		}

		public double right
		{
			get { return x + width; }
			set { width = value - x; }
		}

		public double top
		{
			get { return y; }
			set { height += y - value; y = value; }
		}

		public double bottom
		{
			get { return y + height; }
			set { height = value - y; }
		}

		public Point topLeft
		{
			get { return new Point(x, y); }
			set { width += x - value.x; height += y - value.y; x = value.x; y = value.y; }
		}

		public Point bottomRight
		{
			get { return new Point(x + width, y + height); }
			set { width = value.x - x; height = value.y - y; }
		}

		public void setTo(double xa, double ya, double widtha, double heighta)
		{
			x = xa;
			y = ya;
			width = widtha;
			height = heighta;
		}

		public void copyFrom(Rectangle sourceRect)
		{
			x = sourceRect.x;
			y = sourceRect.y;
			width = sourceRect.width;
			height = sourceRect.height;
		}

		public Rectangle clone()
		{
			return new Rectangle(x, y, width, height);
		}

		public bool isEmpty()
		{
			return width <= 0 || height <= 0;
		}

		public bool contains(double x, double y)
		{
			return x >= this.x && x < this.x + width && y >= this.y && y < this.y + height;
		}

		public bool intersects(Rectangle toIntersect)
		{
			return !intersection(toIntersect).isEmpty();
		}

		public Rectangle intersection(Rectangle toIntersect)
		{
			if (isEmpty() || toIntersect.isEmpty()) return new Rectangle();
			double l = Math.Max(x, toIntersect.x), t = Math.Max(y, toIntersect.y);
			double r = Math.Min(right, toIntersect.right), b = Math.Min(bottom, toIntersect.bottom);
			if (r <= l || b <= t) return new Rectangle();
			return new Rectangle(l, t, r - l, b - t);
		}

		public Rectangle union(Rectangle toUnion)
		{
			if (isEmpty()) return toUnion.clone();
			if (toUnion.isEmpty()) return clone();
			double l = Math.Min(x, toUnion.x), t = Math.Min(y, toUnion.y);
			double r = Math.Max(right, toUnion.right), b = Math.Max(bottom, toUnion.bottom);
			return new Rectangle(l, t, r - l, b - t);
		}

		public override string toString()
		{
			return "(x=" + flash.FlashRuntime.Num(x) + ", y=" + flash.FlashRuntime.Num(y) + ", w=" + flash.FlashRuntime.Num(width) + ", h=" + flash.FlashRuntime.Num(height) + ")";
		}
	}

	public class Matrix : _root.Object
	{
		public double a;
		public double b;
		public double c;
		public double d;
		public double tx;
		public double ty;

		public Matrix(double a = 1, double b = 0, double c = 0, double d = 1, double tx = 0, double ty = 0)
		{
			this.a = a;
			this.b = b;
			this.c = c;
			this.d = d;
			this.tx = tx;
			this.ty = ty;
		}

		public void setTo(double aa, double ba, double ca, double da, double txa, double tya)
		{
			a = aa;
			b = ba;
			c = ca;
			d = da;
			tx = txa;
			ty = tya;
		}

		public Matrix clone()
		{
			return new Matrix(a, b, c, d, tx, ty);
		}

		/// <summary>This matrix followed by m.</summary>
		public void concat(Matrix m)
		{
			setTo(a * m.a + b * m.c, a * m.b + b * m.d,
				c * m.a + d * m.c, c * m.b + d * m.d,
				tx * m.a + ty * m.c + m.tx, tx * m.b + ty * m.d + m.ty);
		}

		public void invert()
		{
			double det = a * d - b * c;
			if (det == 0)
			{
				setTo(0, 0, 0, 0, -tx, -ty);
				return;
			}
			double na = d / det, nb = -b / det, nc = -c / det, nd = a / det;
			setTo(na, nb, nc, nd, -(na * tx + nc * ty), -(nb * tx + nd * ty));
		}

		public void scale(double sx, double sy)
		{
			concat(new Matrix(sx, 0, 0, sy, 0, 0));
		}

		public Point transformPoint(Point point)
		{
			return new Point(a * point.x + c * point.y + tx, b * point.x + d * point.y + ty);
		}

		public override string toString()
		{
			return "(a=" + a + ", b=" + b + ", c=" + c + ", d=" + d + ", tx=" + tx + ", ty=" + ty + ")";
		}
	}

	public class ColorTransform : _root.Object
	{
		public double redMultiplier;
		public double greenMultiplier;
		public double blueMultiplier;
		public double alphaMultiplier;
		public double redOffset;
		public double greenOffset;
		public double blueOffset;
		public double alphaOffset;

		public ColorTransform(double redMultiplier = 1, double greenMultiplier = 1, double blueMultiplier = 1, double alphaMultiplier = 1,
			double redOffset = 0, double greenOffset = 0, double blueOffset = 0, double alphaOffset = 0)
		{
			this.redMultiplier = redMultiplier;
			this.greenMultiplier = greenMultiplier;
			this.blueMultiplier = blueMultiplier;
			this.alphaMultiplier = alphaMultiplier;
			this.redOffset = redOffset;
			this.greenOffset = greenOffset;
			this.blueOffset = blueOffset;
			this.alphaOffset = alphaOffset;
		}

		public override string toString()
		{
			return "(redMultiplier=" + redMultiplier + ", greenMultiplier=" + greenMultiplier + ", blueMultiplier=" + blueMultiplier +
				", alphaMultiplier=" + alphaMultiplier + ", redOffset=" + redOffset + ", greenOffset=" + greenOffset +
				", blueOffset=" + blueOffset + ", alphaOffset=" + alphaOffset + ")";
		}
	}

	/// <summary>A display object's matrix and colour transform.</summary>
	public class Transform : _root.Object
	{
		private readonly flash.display.DisplayObject m_displayObject;
		private ColorTransform m_colorTransform;

		public Transform(flash.display.DisplayObject displayObject)
		{
			m_displayObject = displayObject;
		}

		public virtual Matrix matrix
		{
			get { return m_displayObject == null ? new Matrix() : m_displayObject.GetLocalMatrix(); }
			set
			{
				if (m_displayObject != null && value != null) m_displayObject.SetLocalMatrix(value);
			}
		}

		/// <summary>A copy of the colour transform; assign it back to change it.</summary>
		public virtual ColorTransform colorTransform
		{
			get
			{
				ColorTransform ct = m_colorTransform ?? new ColorTransform();
				return new ColorTransform(ct.redMultiplier, ct.greenMultiplier, ct.blueMultiplier, ct.alphaMultiplier,
					ct.redOffset, ct.greenOffset, ct.blueOffset, ct.alphaOffset);
			}
			set
			{
				if (value == null) throw new _root.TypeError("Parameter colorTransform must be non-null.");
				m_colorTransform = new ColorTransform(value.redMultiplier, value.greenMultiplier, value.blueMultiplier, value.alphaMultiplier,
					value.redOffset, value.greenOffset, value.blueOffset, value.alphaOffset);
			}
		}
	}
}
