/*
 * Exposes a UI 3D element's matrix and color matrix through the display Transform interface, so
 * code that reads or writes a Transform acts on the element. Each getter fills one cached Matrix
 * or ColorTransform object per proxy from the element's current values, so the object it returns
 * is reused and overwritten on the next read.
 */
using engine.core;
using engine.math;
using flash.display;
using flash.geom;
using game.ui3d.core;
using game.ui3d.graphics;
using game.ui3d.graphics.utils;

namespace game.ui3d.util
{
	public class RxTransformProxy : Transform
	{
		//privates
		RxUI3DElement m_element;

		private Matrix m_matrix;

		private ColorTransform m_colorTransform;

		public RxTransformProxy(RxUI3DElement element) : base(RxStage.stage)
		{
			if (element == null)
			{
				throw new global::_root.Error("Cannot create a RxTransformProxy without an element");
			}
			m_element = element;
		}

		//overrides
		public override Matrix matrix
		{
			get
			{
				if (m_matrix == null)
				{
					m_matrix = new Matrix(1, 0, 0, 1, 0, 0);
				}
				var mat = m_element.matrix;
				m_matrix.setTo(mat.a, mat.b, mat.c, mat.d, mat.x, mat.y);
				return m_matrix;
			}
			set
			{
				m_element.matrix.a = value.a;
				m_element.matrix.b = value.b;
				m_element.matrix.c = value.c;
				m_element.matrix.d = value.d;
				m_element.matrix.x = value.tx;
				m_element.matrix.y = value.ty;
				
				// Assigning the matrix back to itself makes the element's matrix setter run after
				// the edits made in place.
				m_element.matrix = m_element.matrix;
			}
		}

		public override ColorTransform colorTransform
		{
			get
			{
				var mat = m_element.colorMatrix;
				if(mat == null){
					// An element with no color matrix reports identity values.
					mat = RxColorMatrixConstants.IDENTITY;
				}
				if(m_colorTransform == null){
					m_colorTransform = new ColorTransform(1, 1, 1, 1, 0, 0, 0, 0);
				}

				// The diagonal entries become the multipliers and the fourth column becomes the
				// offsets.
				m_colorTransform.redMultiplier = mat.m00;
				m_colorTransform.greenMultiplier = mat.m11;
				m_colorTransform.blueMultiplier = mat.m22;
				m_colorTransform.alphaMultiplier = mat.m33;

				m_colorTransform.redOffset = mat.m04;
				m_colorTransform.greenOffset = mat.m14;
				m_colorTransform.blueOffset = mat.m24;
				m_colorTransform.alphaOffset = mat.m34;

				return m_colorTransform;
			}
			set
			{
				m_element.SetColorTransform(value);
			}
		}
	}
}
