/*
 * Orthographic lens whose box is the given width times the aspect ratio wide and the given height
 * tall. It is rebuilt lazily through the base invalidation when width, height or aspect ratio
 * actually change.
 */
using engine.math;

namespace engine.graphics.camera
{
	public class RxOrthographicLens : RxLensBase
	{
		private double m_orthoWidth = double.NaN;
		private double m_orthoHeight = double.NaN;

		private bool m_rightHanded;

		public RxOrthographicLens(double width, double height, bool rightHanded)
		{
			m_orthoWidth = width;
			m_orthoHeight = height;
			m_rightHanded = rightHanded;
		}

		public virtual void SetOrthoWidth(double width)
		{
			if (m_orthoWidth != width)
			{
				m_orthoWidth = width;
				invalidateMatrix();
			}
		}

		public virtual double GetOrthoWidth()
		{
			return m_orthoWidth;
		}

		public virtual void SetOrthoHeight(double height)
		{
			if (m_orthoHeight != height)
			{
				m_orthoHeight = height;
				invalidateMatrix();
			}
		}

		public virtual double GetOrthoHeight()
		{
			return m_orthoHeight;
		}

		/// <summary>
		/// Goes through the base property so a changed ratio invalidates the matrix.
		/// </summary>
		public virtual void SetAspectRatio(double ratio)
		{
			aspectRatio = ratio;
		}

		public virtual double GetAspectRatio()
		{
			return aspectRatio;
		}

		//Rx: override
		protected override void updateMatrix()
		{
			if (m_rightHanded)
			{
				// Width 10, height 10 and aspect 1.5 give a 15 by 10 box; handedness is fixed at
				// construction.
				m_matrix.OrthoCenteredRightHanded(m_orthoWidth * m_aspectRatio, m_orthoHeight, m_near, m_far, true);
			}
			else
			{
				m_matrix.OrthoCenteredLeftHanded(m_orthoWidth * m_aspectRatio, m_orthoHeight, m_near, m_far, true);
			}
		}
	}
}
