using _root;
using flash.geom;
using PlayScript.DynamicRuntime;

namespace game.ui3d.graphics.utils
{
	/// <summary>
	/// A 4x5 colour matrix in the layout of flash ColorMatrixFilter: row i gives output channel i
	/// (r, g, b, a) from the input r, g, b, a (columns 0 to 3, channels 0..1) plus the offset in
	/// column 4 (0..255 units). A new matrix is the identity.
	/// </summary>
	public class RxColorMatrix : _root.Object
	{
		public double m00, m01, m02, m03, m04;
		public double m10, m11, m12, m13, m14;
		public double m20, m21, m22, m23, m24;
		public double m30, m31, m32, m33, m34;

		// Luminance weights used by the hue rotation.
		private const double LUM_R = 0.212671;
		private const double LUM_G = 0.71516;
		private const double LUM_B = 0.072169;

		public RxColorMatrix()
		{
			Identity();
		}

		public static RxColorMatrix CreateWithValues(double a00, double a01, double a02, double a03, double a04,
			double a10, double a11, double a12, double a13, double a14,
			double a20, double a21, double a22, double a23, double a24,
			double a30, double a31, double a32, double a33, double a34)
		{
			RxColorMatrix m = new RxColorMatrix();
			m.Set(a00, a01, a02, a03, a04, a10, a11, a12, a13, a14, a20, a21, a22, a23, a24, a30, a31, a32, a33, a34);
			return m;
		}

		/// <summary>
		/// The 20 numbers of a ColorMatrixFilter matrix, row by row.
		/// </summary>
		public static RxColorMatrix CreateFromMatrixArray(Array values)
		{
			RxColorMatrix m = new RxColorMatrix();
			m.SetFromArray(values);
			return m;
		}

		/// <summary>
		/// Scales the colour channels by 1 + brightness: -0.2 darkens to 80%, 0.2 brightens to
		/// 120%. Alpha is kept.
		/// </summary>
		public static RxColorMatrix CreateWithBrightness(double brightness)
		{
			RxColorMatrix m = new RxColorMatrix();
			double scale = 1.0 + brightness;
			m.m00 = scale;
			m.m11 = scale;
			m.m22 = scale;
			return m;
		}

		/// <summary>
		/// Rotates the hue by the given degrees, keeping the luminance.
		/// </summary>
		public static RxColorMatrix CreateWithHue(double degrees)
		{
			double angle = degrees * System.Math.PI / 180.0;
			double c = System.Math.Cos(angle);
			double s = System.Math.Sin(angle);
			RxColorMatrix m = new RxColorMatrix();
			m.Set(
				LUM_R + c * (1 - LUM_R) + s * (-LUM_R), LUM_G + c * (-LUM_G) + s * (-LUM_G), LUM_B + c * (-LUM_B) + s * (1 - LUM_B), 0, 0,
				LUM_R + c * (-LUM_R) + s * 0.143, LUM_G + c * (1 - LUM_G) + s * 0.14, LUM_B + c * (-LUM_B) + s * (-0.283), 0, 0,
				LUM_R + c * (-LUM_R) + s * (-(1 - LUM_R)), LUM_G + c * (-LUM_G) + s * LUM_G, LUM_B + c * (1 - LUM_B) + s * LUM_B, 0, 0,
				0, 0, 0, 1, 0);
			return m;
		}

		public virtual void Identity()
		{
			Set(1, 0, 0, 0, 0,
				0, 1, 0, 0, 0,
				0, 0, 1, 0, 0,
				0, 0, 0, 1, 0);
		}

		public virtual bool IsIdentity()
		{
			return m00 == 1 && m01 == 0 && m02 == 0 && m03 == 0 && m04 == 0
				&& m10 == 0 && m11 == 1 && m12 == 0 && m13 == 0 && m14 == 0
				&& m20 == 0 && m21 == 0 && m22 == 1 && m23 == 0 && m24 == 0
				&& m30 == 0 && m31 == 0 && m32 == 0 && m33 == 1 && m34 == 0;
		}

		public virtual void Copy(RxColorMatrix src)
		{
			Set(src.m00, src.m01, src.m02, src.m03, src.m04,
				src.m10, src.m11, src.m12, src.m13, src.m14,
				src.m20, src.m21, src.m22, src.m23, src.m24,
				src.m30, src.m31, src.m32, src.m33, src.m34);
		}

		/// <summary>
		/// Multipliers on the diagonal, offsets in the offset column.
		/// </summary>
		public virtual void SetToColorTransform(ColorTransform colorTransform)
		{
			Set(colorTransform.redMultiplier, 0, 0, 0, colorTransform.redOffset,
				0, colorTransform.greenMultiplier, 0, 0, colorTransform.greenOffset,
				0, 0, colorTransform.blueMultiplier, 0, colorTransform.blueOffset,
				0, 0, 0, colorTransform.alphaMultiplier, colorTransform.alphaOffset);
		}

		/// <summary>
		/// Applies other after this matrix: this becomes other x this.
		/// </summary>
		public virtual void Concat(RxColorMatrix other)
		{
			Multiply(other.m00, other.m01, other.m02, other.m03, other.m04,
				other.m10, other.m11, other.m12, other.m13, other.m14,
				other.m20, other.m21, other.m22, other.m23, other.m24,
				other.m30, other.m31, other.m32, other.m33, other.m34);
		}

		/// <summary>
		/// As Concat, with the 20 numbers of a ColorMatrixFilter matrix.
		/// </summary>
		public virtual void ConcatArray(Array values)
		{
			RxColorMatrix other = CreateFromMatrixArray(values);
			Concat(other);
		}

		private void SetFromArray(Array values)
		{
			Set(PSConverter.ToNumber(values[0]), PSConverter.ToNumber(values[1]), PSConverter.ToNumber(values[2]), PSConverter.ToNumber(values[3]), PSConverter.ToNumber(values[4]),
				PSConverter.ToNumber(values[5]), PSConverter.ToNumber(values[6]), PSConverter.ToNumber(values[7]), PSConverter.ToNumber(values[8]), PSConverter.ToNumber(values[9]),
				PSConverter.ToNumber(values[10]), PSConverter.ToNumber(values[11]), PSConverter.ToNumber(values[12]), PSConverter.ToNumber(values[13]), PSConverter.ToNumber(values[14]),
				PSConverter.ToNumber(values[15]), PSConverter.ToNumber(values[16]), PSConverter.ToNumber(values[17]), PSConverter.ToNumber(values[18]), PSConverter.ToNumber(values[19]));
		}

		private void Set(double a00, double a01, double a02, double a03, double a04,
			double a10, double a11, double a12, double a13, double a14,
			double a20, double a21, double a22, double a23, double a24,
			double a30, double a31, double a32, double a33, double a34)
		{
			m00 = a00; m01 = a01; m02 = a02; m03 = a03; m04 = a04;
			m10 = a10; m11 = a11; m12 = a12; m13 = a13; m14 = a14;
			m20 = a20; m21 = a21; m22 = a22; m23 = a23; m24 = a24;
			m30 = a30; m31 = a31; m32 = a32; m33 = a33; m34 = a34;
		}

		/// <summary>
		/// this = a x this, where both are 4x5 matrices extended with the row (0, 0, 0, 0, 1).
		/// </summary>
		private void Multiply(double a00, double a01, double a02, double a03, double a04,
			double a10, double a11, double a12, double a13, double a14,
			double a20, double a21, double a22, double a23, double a24,
			double a30, double a31, double a32, double a33, double a34)
		{
			double b00 = m00, b01 = m01, b02 = m02, b03 = m03, b04 = m04;
			double b10 = m10, b11 = m11, b12 = m12, b13 = m13, b14 = m14;
			double b20 = m20, b21 = m21, b22 = m22, b23 = m23, b24 = m24;
			double b30 = m30, b31 = m31, b32 = m32, b33 = m33, b34 = m34;

			m00 = a00 * b00 + a01 * b10 + a02 * b20 + a03 * b30;
			m01 = a00 * b01 + a01 * b11 + a02 * b21 + a03 * b31;
			m02 = a00 * b02 + a01 * b12 + a02 * b22 + a03 * b32;
			m03 = a00 * b03 + a01 * b13 + a02 * b23 + a03 * b33;
			m04 = a00 * b04 + a01 * b14 + a02 * b24 + a03 * b34 + a04;

			m10 = a10 * b00 + a11 * b10 + a12 * b20 + a13 * b30;
			m11 = a10 * b01 + a11 * b11 + a12 * b21 + a13 * b31;
			m12 = a10 * b02 + a11 * b12 + a12 * b22 + a13 * b32;
			m13 = a10 * b03 + a11 * b13 + a12 * b23 + a13 * b33;
			m14 = a10 * b04 + a11 * b14 + a12 * b24 + a13 * b34 + a14;

			m20 = a20 * b00 + a21 * b10 + a22 * b20 + a23 * b30;
			m21 = a20 * b01 + a21 * b11 + a22 * b21 + a23 * b31;
			m22 = a20 * b02 + a21 * b12 + a22 * b22 + a23 * b32;
			m23 = a20 * b03 + a21 * b13 + a22 * b23 + a23 * b33;
			m24 = a20 * b04 + a21 * b14 + a22 * b24 + a23 * b34 + a24;

			m30 = a30 * b00 + a31 * b10 + a32 * b20 + a33 * b30;
			m31 = a30 * b01 + a31 * b11 + a32 * b21 + a33 * b31;
			m32 = a30 * b02 + a31 * b12 + a32 * b22 + a33 * b32;
			m33 = a30 * b03 + a31 * b13 + a32 * b23 + a33 * b33;
			m34 = a30 * b04 + a31 * b14 + a32 * b24 + a33 * b34 + a34;
		}
	}
}
