/*
 * Holds a rigid transform as a rotation quaternion (rx, ry, rz, rw) plus a translation (tx, ty,
 * tz), all in double. Mul composes two transforms, and Transform applies one to an RxVector4. Lerp
 * blends two transforms and Normalize rescales the quaternion afterwards. ConvertToMatrix4x4
 * expands a transform into an RxMatrix4x4 laid out for the row-vector products in RxVector4.
 * Instances can come from one static RxObjectPool, which CreatePool must build before PoolAlloc or
 * PoolFree run and which DeletePool drops.
 */
using _root;
using engine.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Runtime.CompilerServices;

namespace engine.math {
	public class RxRotTrans : Object {
		/// <summary>
		/// Null until CreatePool runs and again after DeletePool; the pool methods below
		/// dereference it unchecked.
		/// </summary>
		private static RxObjectPool s_pool;

		/// <summary>
		/// The NaN initial values never survive construction, because the constructor calls
		/// Identity.
		/// </summary>
		public double rx = double.NaN;
		public double ry = double.NaN;
		public double rz = double.NaN;
		public double rw = double.NaN;
		public double tx = double.NaN;
		public double ty = double.NaN;
		public double tz = double.NaN;

		public RxRotTrans() {
			Identity();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void Identity () {
			// A zero vector part with rw = 1 is the unit quaternion, which rotates nothing.
			rx = 0;
			ry = 0;
			rz = 0;
			rw = 1;

			tx = 0;
			ty = 0;
			tz = 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void Copy (RxRotTrans src) {
			rx = src.rx;
			ry = src.ry;
			rz = src.rz;
			rw = src.rw;

			tx = src.tx;
			ty = src.ty;
			tz = src.tz;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void ConvertToMatrix4x4(RxMatrix4x4 mat) {
			// This algorithm assumes the quaternion is a unit quaternion (magnitude == 1.0f).

			double ii = rx * rx;
			double ij = rx * ry;
			double ik = rx * rz;
			double ir = rx * rw;
			double jj = ry * ry;
			double jk = ry * rz;
			double jr = ry * rw;
			double kk = rz * rz;
			double kr = rz * rw;
			double rr = rw * rw;
		
			// 2(ii + rr) - 1 equals 1 - 2(jj + kk) only when ii + jj + kk + rr = 1, hence the
			// unit-length requirement; the identity (0, 0, 0, 1) gives 1 on the diagonal and 0
			// elsewhere. Every entry of mat is written, so its old contents do not matter.
			mat.m00 = (float)(2 * (ii + rr) - 1);
			mat.m01 = (float)(2 * (ij + kr));
			mat.m02 = (float)(2 * (ik - jr));
			mat.m03 = 0;

			mat.m10 = (float)(2 * (ij - kr));
			mat.m11 = (float)(2 * (jj + rr) - 1);
			mat.m12 = (float)(2 * (jk + ir));
			mat.m13 = 0;

			mat.m20 = (float)(2 * (ik + jr));
			mat.m21 = (float)(2 * (jk - ir));
			mat.m22 = (float)(2 * (kk + rr) - 1);
			mat.m23 = 0;

			// Translation fills the bottom row, where RxVector4.MulMatrix4x4 multiplies it by
			// src.w.
			mat.m30 = (float)tx;
			mat.m31 = (float)ty;
			mat.m32 = (float)tz;
			mat.m33 = 1;
		}
		
		/// <summary>
		/// Builds dst as src0 applied after src1: src1's translation is rotated by src0 and added
		/// to src0's translation, and the quaternions multiply as src0 * src1. Each source field is
		/// read into a local or read before the field it feeds is written, so dst may be either
		/// source object.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void Mul(RxRotTrans dst, RxRotTrans src0, RxRotTrans src1) {
			// Translate up by rotating the displacement
			double ax = src0.rw * src1.tx + (src0.ry * src1.tz - src0.rz * src1.ty);
			double ay = src0.rw * src1.ty + (src0.rz * src1.tx - src0.rx * src1.tz);
			double az = src0.rw * src1.tz + (src0.rx * src1.ty - src0.ry * src1.tx);
			// Negated dot of src0's vector part with src1's translation, so subtracting rayx times
			// src0's vector part below adds that projection back.
			double rayx = -(src0.rx * src1.tx + src0.ry * src1.ty + src0.rz * src1.tz);

			dst.tx = src0.tx + src0.rw * ax - rayx * src0.rx - (ay * src0.rz - az * src0.ry);
			dst.ty = src0.ty + src0.rw * ay - rayx * src0.ry - (az * src0.rx - ax * src0.rz);
			dst.tz = src0.tz + src0.rw * az - rayx * src0.rz - (ax * src0.ry - ay * src0.rx);
			
			// Multiply quaternions
			double rx = src0.rw * src1.rx + src1.rw * src0.rx + (src0.ry * src1.rz - src0.rz * src1.ry);
			double ry = src0.rw * src1.ry + src1.rw * src0.ry + (src0.rz * src1.rx - src0.rx * src1.rz);
			double rz = src0.rw * src1.rz + src1.rw * src0.rz + (src0.rx * src1.ry - src0.ry * src1.rx);
			double rw = src0.rw * src1.rw - (src0.rx * src1.rx + src0.ry * src1.ry + src0.rz * src1.rz);

			dst.rx = rx;
			dst.ry = ry;
			dst.rz = rz;
			dst.rw = rw;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void Transform(RxVector4 dst, RxRotTrans rotTrans, RxVector4 src) {
			// Transform is:
			// a = rw * s + cross(ri,s)
			// c = dot(ri,s)
			// dst = rw * a - c * ri - cross(a,ri) + dp

			double ax = rotTrans.rw * src.x + (rotTrans.ry * src.z - rotTrans.rz * src.y);
			double ay = rotTrans.rw * src.y + (rotTrans.rz * src.x - rotTrans.rx * src.z);
			double az = rotTrans.rw * src.z + (rotTrans.rx * src.y - rotTrans.ry * src.x);
			double cx = -(rotTrans.rx * src.x + rotTrans.ry * src.y + rotTrans.rz * src.z);

			dst.x = (float)(rotTrans.rw * ax - cx * rotTrans.rx - (ay * rotTrans.rz - az * rotTrans.ry));
			dst.y = (float)(rotTrans.rw * ay - cx * rotTrans.ry - (az * rotTrans.rx - ax * rotTrans.rz));
			dst.z = (float)(rotTrans.rw * az - cx * rotTrans.rz - (ax * rotTrans.ry - ay * rotTrans.rx));
			
			dst.x = (float)(dst.x + rotTrans.tx);
			dst.y = (float)(dst.y + rotTrans.ty);
			dst.z = (float)(dst.z + rotTrans.tz);
			dst.w = src.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void Lerp(RxRotTrans dst, RxRotTrans src0, RxRotTrans src1, double t) {
			// Blends the quaternions component-wise, so the result is generally not unit length;
			// use Normalize before ConvertToMatrix4x4. The translation always uses t.
			double s1 = 1 - t;
			double s2 = t;

			double cos = src0.rx * src1.rx + src0.ry * src1.ry + src0.rz * src1.rz + src0.rw * src1.rw;

			// q and -q are the same rotation, so a negative dot negates src1 to blend the nearer
			// way: for t = 0.25 this gives s1 = 0.75 and s2 = -0.25.
			if (cos < 0) {
				s2 = -t;
			}

			dst.rx = s1 * src0.rx + s2 * src1.rx;
			dst.ry = s1 * src0.ry + s2 * src1.ry;
			dst.rz = s1 * src0.rz + s2 * src1.rz;
			dst.rw = s1 * src0.rw + s2 * src1.rw;

			dst.tx = s1 * src0.tx + t * src1.tx;
			dst.ty = s1 * src0.ty + t * src1.ty;
			dst.tz = s1 * src0.tz + t * src1.tz;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void Normalize(RxRotTrans dst, RxRotTrans src) {
			// Only the quaternion is written; dst keeps its own translation. src must have a
			// nonzero quaternion.
			double s = Math.sqrt(src.rx * src.rx + src.ry * src.ry + src.rz * src.rz + src.rw * src.rw);

			double es = 1 / s;

			dst.rx = es * src.rx;
			dst.ry = es * src.ry;
			dst.rz = es * src.rz;
			dst.rw = es * src.rw;
		}
		
		private static System.Func<object> s_createFunc;
		/// <summary>
		/// The factory delegate is created once and reused; each call assigns a new pool to s_pool.
		/// </summary>
		public static void CreatePool(uint initSize, uint growSize) {
			if (s_createFunc == null) {
				s_createFunc = () => new RxRotTrans();
			}
			System.Delegate createDelegate = s_createFunc;
			s_pool = new RxObjectPool(createDelegate, null, initSize, growSize, "RotTransPool");
		}

		public static void DeletePool() {
			s_pool.Delete();
			s_pool = null;
		}

		public static RxRotTrans PoolAlloc() {
			return (RxRotTrans)s_pool.Alloc();
		}

		public static void PoolFree(RxRotTrans obj) {
			s_pool.Free(obj);
		}

	}
}
