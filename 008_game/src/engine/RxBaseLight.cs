/*
 * Holds a light's color as an RGBA vector, opaque white by default, which Copy, SetColor and
 * SetColorRGBA overwrite in place; subclasses override Copy and chain to it.
 */
using PlayScript;

using PlayScript.Expando;
using _root;

using engine.core;
using engine.math;

namespace engine
{
	namespace graphics
	{
		namespace lighting
		{
			public class RxBaseLight : Object
			{
				protected RxVector4 m_color;

				public RxBaseLight()
				{
					m_color = new RxVector4(1, 1, 1, 1);
				}

				public virtual void Copy(RxBaseLight light)
				{
					m_color.Copy(light.m_color);
				}

				public virtual void SetColor(RxVector4 color)
				{
					m_color.Copy(color);
				}

				public virtual void SetColorRGBA(double r, double g, double b, double a)
				{
					m_color.x = (float)r;
					m_color.y = (float)g;
					m_color.z = (float)b;
					m_color.w = (float)a;
				}

				public virtual RxVector4 GetColor()
				{
					// Returns the stored vector itself, so edits made through it change this
					// light.
					return m_color;
				}
			}
		}
	}
}
