/*
 * Perspective lens built lazily from a field of view, the base near, far and aspect ratio, and a
 * window rectangle that both adjusts the aspect and is passed to the matrix builder. Unlike the
 * other setters, SetWindowRect copies the rectangle's values and always invalidates the matrix.
 */
using engine.math;
using flash.geom;

namespace engine.graphics.camera
{
	public class RxPerspectiveLens : RxLensBase
	{
		private double m_fov = double.NaN;

		private Rectangle m_windowRect;

		private bool m_rightHanded;

		public RxPerspectiveLens(double fov, bool rightHanded)
		{
			m_fov = fov;
			m_windowRect = new Rectangle(0, 0, 1, 1);
			m_rightHanded = rightHanded;
		}

		public virtual void SetFOV(double fov)
		{
			if (m_fov != fov)
			{
				m_fov = fov;
				invalidateMatrix();
			}
		}

		public virtual double GetFOV()
		{
			return m_fov;
		}

		public virtual void SetAspectRatio(double ratio)
		{
			aspectRatio = ratio;
		}

		public virtual double GetAspectRatio()
		{
			return aspectRatio;
		}

		public virtual void SetWindowRect(Rectangle rect)
		{
			m_windowRect.copyFrom(rect);
			invalidateMatrix();
		}

		public virtual Rectangle GetWindowRect()
		{
			return m_windowRect;
		}

		//Rx: override
		protected override void updateMatrix()
		{
			// Aspect is scaled by window height over width: aspect 1.5 with a window 0.5 wide and
			// 1 high gives 3, and a window width of zero makes it infinite.
			double aspect = m_aspectRatio * m_windowRect.height / m_windowRect.width;

			if (m_rightHanded)
			{
				m_matrix.PerspectiveRightHanded(m_fov, aspect, m_near, m_far, true, m_windowRect);
			}
			else
			{
				m_matrix.PerspectiveLeftHanded(m_fov, aspect, m_near, m_far, true, m_windowRect);
			}
		}
	}
}
