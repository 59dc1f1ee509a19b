/*
 * Base for lenses that build a projection matrix lazily. The near, far and aspect-ratio setters
 * mark the matrix invalid only when the value actually changes, and the matrix getter rebuilds it
 * through updateMatrix on the next read. Subclasses must supply updateMatrix; the base version
 * throws RxAbstractMethodError, so reading matrix on a plain RxLensBase fails.
 */
using _root;
using engine.core;
using engine.math;

namespace engine.graphics.camera
{
	public class RxLensBase : Object
	{
		protected RxMatrix4x4 m_matrix;

		protected double m_near = 20;
		protected double m_far = 3000;
		protected double m_aspectRatio = 1;

		/// <summary>
		/// Starts true so the first read of matrix builds it.
		/// </summary>
		private bool m_matrixInvalid = true;

		public RxLensBase()
		{
			m_matrix = new RxMatrix4x4();
		}

		//Rx: derived protected var m_matrix : MatrixAway3D
		public virtual RxMatrix4x4 matrix
		{
			get
			{
				if (m_matrixInvalid)
				{
					updateMatrix();
					m_matrixInvalid = false;
				}
				return m_matrix;
			}
		}

		public virtual double near
		{
			get
			{
				return m_near;
			}
			set
			{
				if (m_near != value)
				{
					m_near = value;
					invalidateMatrix();
				}
			}
		}

		public virtual double far
		{
			get
			{
				return m_far;
			}
			set
			{
				if (m_far != value)
				{
					m_far = value;
					invalidateMatrix();
				}
			}
		}

		public virtual double aspectRatio
		{
			get
			{
				return m_aspectRatio;
			}
			set
			{
				if (m_aspectRatio != value)
				{
					m_aspectRatio = value;
					invalidateMatrix();
				}
			}
		}
		
		protected virtual void invalidateMatrix()
		{
			m_matrixInvalid = true;
		}

		protected virtual void updateMatrix()
		{
			throw new RxAbstractMethodError();
		}
	}
}
