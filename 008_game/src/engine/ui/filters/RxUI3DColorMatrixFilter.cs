/*
 * Holds a 4x5 color matrix that starts with an identity 4x4 part and a zero fifth column, plus two
 * alpha punch values. The values can be set from a 20-element array, copied from or to a 4x4
 * matrix, or pushed by Apply into the one filter shared through RxUI3DFilters. Because that filter
 * is shared, it holds whatever the last Apply wrote. Each sprite calls Apply right before drawing,
 * so its own values are in place at that moment.
 */
using engine.graphics.postfx;
using engine.math;

using PlayScript;
using PlayScript.DynamicRuntime;
using Dyn=PlayScript.DynamicRuntime;



namespace engine.ui.filters
{
    public class RxUI3DColorMatrixFilter : _root.Object, RxUI3DFilter
    {
		// Color matrix [20]
		public double m00 = 1;
		public double m01 = 0;
		public double m02 = 0;
		public double m03 = 0;
		public double m04 = 0;

		public double m10 = 0;
		public double m11 = 1;
		public double m12 = 0;
		public double m13 = 0;
		public double m14 = 0;

		public double m20 = 0;
		public double m21 = 0;
		public double m22 = 1;
		public double m23 = 0;
		public double m24 = 0;

		public double m30 = 0;
		public double m31 = 0;
		public double m32 = 0;
		public double m33 = 1;
		public double m34 = 0;

		public double alphaPunchScale = 0;
		public double alphaPunchOffset = 0;

		/// <summary>
		/// Elements are read in row order, at index 5 * row + column; for example, value[7] goes to
		/// m12.
		/// </summary>
		public virtual _root.Array matrix { set {
				if (value == null) throw new _root.TypeError("");
				m00 = PSConverter.ToNumber(value[0]);
				m01 = PSConverter.ToNumber(value[1]);
				m02 = PSConverter.ToNumber(value[2]);
				m03 = PSConverter.ToNumber(value[3]);
				m04 = PSConverter.ToNumber(value[4]);
				m10 = PSConverter.ToNumber(value[5]);
				m11 = PSConverter.ToNumber(value[6]);
				m12 = PSConverter.ToNumber(value[7]);
				m13 = PSConverter.ToNumber(value[8]);
				m14 = PSConverter.ToNumber(value[9]);
				m20 = PSConverter.ToNumber(value[10]);
				m21 = PSConverter.ToNumber(value[11]);
				m22 = PSConverter.ToNumber(value[12]);
				m23 = PSConverter.ToNumber(value[13]);
				m24 = PSConverter.ToNumber(value[14]);
				m30 = PSConverter.ToNumber(value[15]);
				m31 = PSConverter.ToNumber(value[16]);
				m32 = PSConverter.ToNumber(value[17]);
				m33 = PSConverter.ToNumber(value[18]);
				m34 = PSConverter.ToNumber(value[19]);
			} }

		public RxUI3DColorMatrixFilter(_root.Array matrix = null)
		{
			if (matrix != null)
			{
				// With no array, the identity defaults stay.
				this.matrix = matrix;
			}
		} // RxUI3DColorMatrixFilter()

		public virtual void From4x4(RxMatrix4x4 matrix)
		{
			m00 = matrix.m00;
			m01 = matrix.m01;
			m02 = matrix.m02;
			m03 = matrix.m03;

			m10 = matrix.m10;
			m11 = matrix.m11;
			m12 = matrix.m12;
			m13 = matrix.m13;

			m20 = matrix.m20;
			m21 = matrix.m21;
			m22 = matrix.m22;
			m23 = matrix.m23;

			m30 = matrix.m30;
			m31 = matrix.m31;
			m32 = matrix.m32;
			m33 = matrix.m33;

			// A 4x4 matrix has no fifth column, so those entries are zeroed; a From4x4 followed by
			// To4x4 does not keep them.
			m04 = 0;
			m14 = 0;
			m24 = 0;
			m34 = 0;
		} // From4x4()

		public virtual void To4x4(RxMatrix4x4 matrix)
		{
			// Narrows each value to float; the fifth column and the alpha punch values are not
			// written.
			matrix.m00 = (float)m00;
			matrix.m01 = (float)m01;
			matrix.m02 = (float)m02;
			matrix.m03 = (float)m03;

			matrix.m10 = (float)m10;
			matrix.m11 = (float)m11;
			matrix.m12 = (float)m12;
			matrix.m13 = (float)m13;

			matrix.m20 = (float)m20;
			matrix.m21 = (float)m21;
			matrix.m22 = (float)m22;
			matrix.m23 = (float)m23;

			matrix.m30 = (float)m30;
			matrix.m31 = (float)m31;
			matrix.m32 = (float)m32;
			matrix.m33 = (float)m33;
		} // To4x4()

		public virtual RxFilter Apply()
		{
			// Every instance writes into this same shared filter, so all twenty entries are
			// overwritten on each call.
			var filter = RxUI3DFilters.colorMatrixFilter;
			filter.m00 = m00;
			filter.m01 = m01;
			filter.m02 = m02;
			filter.m03 = m03;
			filter.m04 = m04;

			filter.m10 = m10;
			filter.m11 = m11;
			filter.m12 = m12;
			filter.m13 = m13;
			filter.m14 = m14;

			filter.m20 = m20;
			filter.m21 = m21;
			filter.m22 = m22;
			filter.m23 = m23;
			filter.m24 = m24;

			filter.m30 = m30;
			filter.m31 = m31;
			filter.m32 = m32;
			filter.m33 = m33;
			filter.m34 = m34;

			// The alpha punch values travel with the matrix on each Apply.
			filter.alphaPunchScale = alphaPunchScale;
			filter.alphaPunchOffset = alphaPunchOffset;

			return filter;
		} // Apply()
    }
}
