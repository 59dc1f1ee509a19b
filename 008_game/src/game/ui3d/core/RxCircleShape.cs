/*
 * A shape whose GPU variables use type 4, with the glow colour serving as the outer colour. Width
 * and height also go into the UV coordinates as u1 and v1.
 */
using engine.graphics;
using engine.math;

namespace game.ui3d.core
{
	public class RxCircleShape : RxShape
	{
		public RxCircleShape ()
		{
			m_gpuVars.type = 4;
			m_gpuVars.glowColor = new RxVector4 (0, 0, 0, 0);
			m_gpuVars.uvCoords = new RxUVCoords ();
		}

		public virtual RxVector4 outerColor {
			get { return m_gpuVars.glowColor; }
			// Copies the components into the existing vector rather than replacing it.
			set { m_gpuVars.glowColor.Copy(value); }
		}

		public override double width {

			set {
				base.width = value;
				m_gpuVars.uvCoords.u1 = value;
			}
		}

		public override double height {

			set {
				base.height = value;
				m_gpuVars.uvCoords.v1 = value;
			}
		}
	}
}
