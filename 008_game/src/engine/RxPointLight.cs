/*
 * Describes a point light whose position and range share one vector: x, y and z hold the position
 * and w holds the range. ParseFromXML reads these and a packed color from attributes, and Copy
 * extends the base copy with that vector.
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
			public class RxPointLight : RxBaseLight
			{
				protected RxVector4 m_posRange;

				public RxPointLight() : base()
				{
					m_posRange = new RxVector4(0, 0, 0, 0);
				}

				public override void Copy(RxBaseLight light)
				{
					// Throws if the source is not a point light.
					RxPointLight point = (RxPointLight)light;

					base.Copy(point);
					m_posRange.Copy(point.m_posRange);
				}

				/// <summary>
				/// Leaves w, the range, unchanged.
				/// </summary>
				public virtual void SetPosition(double x, double y, double z)
				{
					m_posRange.x = (float)x;
					m_posRange.y = (float)y;
					m_posRange.z = (float)z;
				}

				public virtual RxVector4 GetPositionRange()
				{
					return m_posRange;
				}

				public virtual void SetRange(double range)
				{
					m_posRange.w = (float)range;
				}

				public virtual double GetRange()
				{
					return m_posRange.w;
				}

				public virtual void ParseFromXML(XMLList xmlList)
				{
					// A null or empty list skips every field and leaves position and range
					// untouched, but the default 0xffffff is still unpacked into the color.
					uint color = 0xffffff;

					if (xmlList != null && xmlList.length() != 0)
					{
						double x, y, z, range;

						x = PlayScript.DynamicRuntime.PSConverter.ToNumber((object)xmlList[E4X.Elements(E4X.Attribute("posX"))]);
						y = PlayScript.DynamicRuntime.PSConverter.ToNumber((object)xmlList[E4X.Elements(E4X.Attribute("posY"))]);
						z = PlayScript.DynamicRuntime.PSConverter.ToNumber((object)xmlList[E4X.Elements(E4X.Attribute("posZ"))]);
						range = PlayScript.DynamicRuntime.PSConverter.ToNumber((object)xmlList[E4X.Elements(E4X.Attribute("range"))]);
						m_posRange.x = (float)x;
						m_posRange.y = (float)y;
						m_posRange.z = (float)z;
						m_posRange.w = (float)range;
						color = PlayScript.DynamicRuntime.PSConverter.ToUInt((object)xmlList[E4X.Elements(E4X.Attribute("color"))]);
					}

					m_color.UnpackBGRA(color);
				}
			}
		}
	}
}
