using _root;
using flash.geom;
using PlayScript;
using System.Runtime.CompilerServices;

namespace engine.math {
	/// <summary>
	/// 2D affine matrix in the flash layout: a point maps to (a * px + c * py + x, b * px + d * py
	/// + y). A new matrix is the identity.
	/// </summary>
	public class RxMatrix2D : Object {
		public double a;
		public double b;
		public double c;
		public double d;
		public double x;
		public double y;

		public RxMatrix2D() {
			Identity();
		}

		/// <summary>
		/// Length of the first column: the horizontal scale of the transform, with any rotation
		/// taken out.
		/// </summary>
		public virtual double scaleX {
			get { return Math.sqrt(a * a + b * b); }
		}

		/// <summary>
		/// Length of the second column: the vertical scale.
		/// </summary>
		public virtual double scaleY {
			get { return Math.sqrt(c * c + d * d); }
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void Identity() {
			a = 1; b = 0;
			c = 0; d = 1;
			x = 0; y = 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void SetTo(double a, double b, double c, double d, double tx, double ty) {
			this.a = a;
			this.b = b;
			this.c = c;
			this.d = d;
			this.x = tx;
			this.y = ty;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void Copy(RxMatrix2D src) {
			a = src.a;
			b = src.b;
			c = src.c;
			d = src.d;
			x = src.x;
			y = src.y;
		}

		/// <summary>
		/// dst = src0 then src1: a point is transformed by src0 first (for example a child's local
		/// matrix) and then by src1 (its parent's). dst may be either source.
		/// </summary>
		public static void Multiply(RxMatrix2D dst, RxMatrix2D src0, RxMatrix2D src1) {
			double a0 = src0.a, b0 = src0.b, c0 = src0.c, d0 = src0.d, x0 = src0.x, y0 = src0.y;
			double a1 = src1.a, b1 = src1.b, c1 = src1.c, d1 = src1.d, x1 = src1.x, y1 = src1.y;
			dst.a = a0 * a1 + b0 * c1;
			dst.b = a0 * b1 + b0 * d1;
			dst.c = c0 * a1 + d0 * c1;
			dst.d = c0 * b1 + d0 * d1;
			dst.x = x0 * a1 + y0 * c1 + x1;
			dst.y = x0 * b1 + y0 * d1 + y1;
		}

		/// <summary>
		/// Scales the input before the current transform: sx along the local x axis, sy along the
		/// local y axis.
		/// </summary>
		public virtual void PreScale(double sx, double sy) {
			a *= sx;
			b *= sx;
			c *= sy;
			d *= sy;
		}

		/// <summary>
		/// Returns a new matrix holding the inverse; this matrix is left as it is. A singular matrix
		/// gives the identity.
		/// </summary>
		public virtual RxMatrix2D Invert() {
			RxMatrix2D result = new RxMatrix2D();
			double det = a * d - b * c;
			if (det == 0) {
				return result;
			}
			double invDet = 1.0 / det;
			result.a = d * invDet;
			result.b = -b * invDet;
			result.c = -c * invDet;
			result.d = a * invDet;
			result.x = (c * y - d * x) * invDet;
			result.y = (b * x - a * y) * invDet;
			return result;
		}

		/// <summary>
		/// The transformed point as a new vector (x, y, 0, 1).
		/// </summary>
		public virtual RxVector4 Transform2DPoint(double px, double py) {
			return new RxVector4(a * px + c * py + x, b * px + d * py + y, 0, 1);
		}

		/// <summary>
		/// Bounds, as a new rectangle, of the rectangle (0, 0, width, height) after the transform.
		/// </summary>
		public virtual Rectangle TransformRectAtOrigin(double width, double height) {
			double x0 = x;
			double y0 = y;
			double x1 = a * width + x;
			double y1 = b * width + y;
			double x2 = c * height + x;
			double y2 = d * height + y;
			double x3 = a * width + c * height + x;
			double y3 = b * width + d * height + y;

			double left = Math.min(Math.min(x0, x1), Math.min(x2, x3));
			double right = Math.max(Math.max(x0, x1), Math.max(x2, x3));
			double top = Math.min(Math.min(y0, y1), Math.min(y2, y3));
			double bottom = Math.max(Math.max(y0, y1), Math.max(y2, y3));
			return new Rectangle(left, top, right - left, bottom - top);
		}
	}
}
