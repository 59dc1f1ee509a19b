/*
 * Describes a directional light that adds a direction, pointing down negative Z by default, and an
 * ambient color to the base light color. ParseFromXMLNode builds the direction from X, Y and Z
 * rotation angles in degrees and unpacks packed diffuse and ambient colors. Copy extends the base
 * copy with both vectors.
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
			public class RxDirectionalLight : RxBaseLight
			{
				protected RxVector4 m_direction;
				protected RxVector4 m_ambient;

				public RxDirectionalLight() : base()
				{
					m_direction = new RxVector4(0, 0, -1, 0);
					m_ambient = new RxVector4(0, 0, 0, 0);
				}

				public override void Copy(RxBaseLight light)
				{
					// The cast throws if the source is not a directional light.
					RxDirectionalLight directional = (RxDirectionalLight)light;

					base.Copy(directional);
					m_direction.Copy(directional.m_direction);
					m_ambient.Copy(directional.m_ambient);
				}

				public virtual void SetDirection(RxVector4 dir)
				{
					m_direction.Copy(dir);
				}

				public virtual RxVector4 GetDirection()
				{
					return m_direction;
				}

				public virtual void SetAmbient(RxVector4 ambient)
				{
					m_ambient.Copy(ambient);
				}

				public virtual RxVector4 GetAmbient()
				{
					return m_ambient;
				}

				public virtual void ParseFromXMLNode(RxXMLNode node)
				{
					dynamic data = node.GetAttributes();
					RxVector4 dir = RxVector4.PoolAlloc();
					dir.x = 0; dir.y = 0; dir.z = -1; dir.w = 0;

					double rotX = PlayScript.DynamicRuntime.PSConverter.ToNumber((object)data["rotX"]);
					double rotY = PlayScript.DynamicRuntime.PSConverter.ToNumber((object)data["rotY"]);
					double rotZ = PlayScript.DynamicRuntime.PSConverter.ToNumber((object)data["rotZ"]);
					// A missing or zero diffuse value falls back to 0xffffff; ambient gets no such
					// fallback.
					uint diffuse = PlayScript.DynamicRuntime.PSConverter.ToBoolean((object)data["diffuse"]) ? PlayScript.DynamicRuntime.PSConverter.ToUInt(data["diffuse"]) : 0xffffff;
					uint ambient = PlayScript.DynamicRuntime.PSConverter.ToUInt(data["ambient"]);

					var mtx = RxMatrix4x4.PoolAlloc();
					// The default direction is rotated about X, then Y, then Z, with degrees
					// converted to radians, so rotX 90 becomes π/2.
					mtx.RotateX(rotX * (Math.PI / 180));
					mtx.PostMulRotateY(rotY * (Math.PI / 180));
					mtx.PostMulRotateZ(rotZ * (Math.PI / 180));
					RxVector4.MulMatrix4x3(dir, dir, mtx);
					RxMatrix4x4.PoolFree(mtx);
					mtx = null;

					// The stored direction is the negated rotated vector, and w stays 0 because it
					// is a direction rather than a point.
					m_direction.x = -dir.x;
					m_direction.y = -dir.y;
					m_direction.z = -dir.z;
					m_direction.w = 0;

					m_color.UnpackBGRA(diffuse);
					m_ambient.UnpackBGRA(ambient);

					RxVector4.PoolFree(dir);
					dir = null;
				}
			}
		}
	}
}
