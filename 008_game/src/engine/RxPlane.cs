using System;
using System.Linq;
using PlayScript;
using PlayScript.Expando;
using PlayScript.BuiltIn;
using PlayScript.RegExp;
using PlayScript.DynamicRuntime;
using _root;
using Object = _root.Object;
using Math = _root.Math;

namespace engine
{
	namespace math
	{
		/// <summary>
		/// Plane stored as (a, b, c, d) in v, with distance = dot of v and a point in 4D.
		/// </summary>
		public unsafe class RxPlane : Object
		{
			public RxVector4 v;
			/// <summary>
			/// Shared scratch planes for Transform; the static state means Transform is not
			/// reentrant across threads.
			/// </summary>
			private static RxPlane s_tmp0 = new RxPlane(0.0, 0.0, 0.0, 0.0);
			private static RxPlane s_tmp1 = new RxPlane(0.0, 0.0, 0.0, 0.0);
			public RxPlane(double x, double y, double z, double w)
			{
				this.v = new RxVector4(x, y, z, w);
			}

			/// <summary>
			/// Copy plane
			/// </summary>
			[Inline]public virtual void Copy(RxPlane plane)
			{
				this.v.x = plane.v.x;
				this.v.y = plane.v.y;
				this.v.z = plane.v.z;
				this.v.w = plane.v.w;
			}

			/// <summary>
			/// Normalize the plane so that the 3 dimensional component of its normal
			/// has unit length.
			/// </summary>
			[Inline]public virtual void Normalize()
			{
				// A zero-length normal divides by zero and fills the plane with non-finite values.
				double mag = this.v.Magnitude3();
				engine.math.RxVector4.DivScalar(this.v, this.v, mag);
			}

			/// <summary>
			/// Calculate the signed distance of this plane from a 3 dimensional point.
			/// A large negative (-Infinity) value means the point is fully behind the plane (e.g.: 'In') whereas
			/// a large positive (Infinity).means its fully outside of the infinite volume of the plane (the 'Out' condition).
			/// Points with a distance of exactly 0 lay on the plane. The plane is assumed
			/// to be normalized, so that no scaling of the result vector is performed.
			/// </summary>
			[Inline]public virtual double Distance(RxVector4 point)
			{
				// The point's w must be 1 for w to act as the plane offset; with w=0 only the
				// direction is measured.
				return RxVector4.DotProduct4(this.v, point);
			}

			private static engine.core.RxObjectPool s_pool = null;

			public static void CreatePool(uint initSize, uint growSize)
			{
				Delegate alloc = (Func<System.Object>) delegate(){ return new RxPlane(0, 0, 0, 0); };
				s_pool = new engine.core.RxObjectPool(alloc, null, initSize, growSize, "PlanePool");
			}

			public static void DeletePool()
			{
				s_pool.Delete();
				s_pool = null;
			}

			public static RxPlane PoolAlloc()
			{
				return (RxPlane)s_pool.Alloc();
			}

			public static void PoolFree(RxPlane obj)
			{
				s_pool.Free(obj);
			}		

			/// <summary>
			/// Transform the plane to an inverse transformation space. Given that plane
			/// transformation is the transpose of the vector transformation (and thus 
			/// the inverse transpose of the matrix interpret plane as a vector) we can
			/// reuse the inverse transformation space math for the plane to achieve this.
			/// </summary>
			public static void Transform(RxPlane dst, RxPlane src, RxMatrix4x4 matrix)
			{
				// Builds a point on the plane, -d times the normal, and the normal as a direction;
				// both are moved by the matrix, then d is rebuilt from them.
				RxVector4 point = s_tmp0.v;
				RxVector4 normal = s_tmp1.v;

				point.x = -src.v.w * src.v.x;
				point.y = -src.v.w * src.v.y;
				point.z = -src.v.w * src.v.z;
				// w=1 so the point takes the translation, while the normal below uses w=0 and
				// ignores it.
				point.w = 1.0f;

				normal.x = src.v.x;
				normal.y = src.v.y;
				normal.z = src.v.z;
				normal.w = 0.0f;

				engine.math.RxVector4.MulMatrix4x3W1(point, point, matrix);
				engine.math.RxVector4.MulMatrix4x3W0(normal, normal, matrix);

				dst.v.x = normal.x;
				dst.v.y = normal.y;
				dst.v.z = normal.z;
				// The new offset is minus the dot of the moved point with the moved normal, so the
				// moved point still lies on the plane.
				dst.v.w = (float)(-RxVector4.DotProduct3(point, normal));
			}
		}
	}
}
