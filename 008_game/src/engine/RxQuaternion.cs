/*
 * Stores a rotation as a quaternion in an RxVector4, with x, y and z as the vector part and w as
 * the scalar. It converts to and from 4x4 matrices, does arithmetic, rotates vectors and
 * interpolates. The static operations write into a caller-supplied dst instead of returning new
 * objects. Instances can come from a shared object pool: CreatePool sets it up, and DeletePool
 * sets it back to null. Matrix conversion, Rotate and Invert give true rotations only for
 * unit-length input.
 */
using System;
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
		public unsafe class RxQuaternion : Object
		{
			/// <summary>
			/// rotation vector contains 4floats
			/// </summary>
			public RxVector4 v;

			/// <summary>
			/// Shared pool. It is null until CreatePool runs and becomes null again after
			/// DeletePool.
			/// </summary>
			private static engine.core.RxObjectPool s_pool;

			/// <summary>
			/// Return quatanion vector with identity.
			/// </summary>
			public RxQuaternion()
			{
				// (0, 0, 0, 1) is the identity rotation, so a new quaternion rotates nothing.
				v = new RxVector4(0, 0, 0, 1);
			}
        
			/// <summary>
			/// Copy quatanion vector. 
			/// </summary>
			[Inline] public virtual void Copy(RxQuaternion q)
			{
				// The local v shadows the field, so the writes below must go through this.v to
				// reach the field.
				RxVector4 v = q.v;

				this.v.x = v.x;
				this.v.y = v.y;
				this.v.z = v.z;
				this.v.w = v.w;
			}
        
			/// <summary>
			/// Convert quatanion to tranformation matrix using left hand
			/// coordinate system. 
			/// </summary>
			[Inline] public virtual void ConvertToMatrix4x4(RxMatrix4x4 mat)
			{
				// The diagonal uses the 2(xx + ww) - 1 form, which equals 1 - 2(yy + zz) only when
				// the quaternion has unit length. The translation row and column are cleared and
				// m33 is set to 1.
				double xx = v.x * v.x;
				double xy = v.x * v.y;
				double xz = v.x * v.z;
				double xw = v.x * v.w;
				double yy = v.y * v.y;
				double yz = v.y * v.z;
				double yw = v.y * v.w;
				double zz = v.z * v.z;
				double zw = v.z * v.w;
				double ww = v.w * v.w;
            
				mat.m00 = (float)(2.0F * (xx + ww) - 1.0F);
				mat.m01 = (float)(2.0F * (xy + zw));
				mat.m02 = (float)(2.0F * (xz - yw));
				mat.m03 = 0.0f;
				mat.m10 = (float)(2.0F * (xy - zw));
				mat.m11 = (float)(2.0F * (yy + ww) - 1.0F);
				mat.m12 = (float)(2.0F * (yz + xw));
				mat.m13 = 0.0f;
				mat.m20 = (float)(2.0F * (xz + yw));
				mat.m21 = (float)(2.0F * (yz - xw));
				mat.m22 = (float)(2.0F * (zz + ww) - 1.0F);
				mat.m23 = 0.0f;
				mat.m30 = 0.0f;
				mat.m31 = 0.0f;
				mat.m32 = 0.0f;
				mat.m33 = 1.0f;
			}

			/// <summary>
			/// Convert transformation matrix into a quaternion representing the rotation
			/// encoded in the matrix. Assumes left hand coordinate system.
			/// </summary>
			public virtual void ConvertFromMatrix4x4(RxMatrix4x4 mat)
			{
				// The four branches take the square root of whichever of w, x, y or z is largest,
				// which keeps each division away from a tiny square root. Example: the identity
				// matrix gives trace 3, s = 0.5 / 2 = 0.25, w = 0.25 * 4 = 1 and x = y = z = 0.
				double trace = mat.m00
						+ mat.m11 + mat.m22;

				if (trace > 0)
				{
					// Here w = 0.25 / s = 0.5 * sqrt(trace + 1), and the off-diagonal differences
					// are scaled by s = 1 / (4w).
					double s = 0.5 / Math.sqrt(trace + 1.0);
					double t = 1.0 / s;

					v.x = (float)((mat.m12 - mat.m21) * s);
					v.y = (float)((mat.m20 - mat.m02) * s);
					v.z = (float)((mat.m01 - mat.m10) * s);
					v.w = (float)(0.25 * t);
				}
				else if (mat.m00 > mat.m11 && mat.m00 > mat.m22)
				{
					// m00 dominates, so x is the largest component and d = 4x. Example: a 180
					// degree turn about x (m00 = 1, m11 = m22 = -1) gives trace -1, d = 4, x = 1
					// and y = z = w = 0.
					double d = 2.0 * Math.sqrt(1.0 + mat.m00 - mat.m11 - mat.m22);
					double t = 1.0 / d;

					v.x = (float)(0.25 * d);
					v.y = (float)((mat.m10 + mat.m01) * t);
					v.z = (float)((mat.m20 + mat.m02) * t);
					v.w = (float)((mat.m12 - mat.m21) * t);
				}
				else if (mat.m11 > mat.m22)
				{
					// m11 dominates, so y is taken as the largest component and d = 4y.
					double d = 2.0 * Math.sqrt(1.0 + mat.m11 - mat.m00 - mat.m22);
					double t = 1.0 / d;

					v.x = (float)((mat.m10 + mat.m01) * t);
					v.y = (float)(0.25 * d);
					v.z = (float)((mat.m21 + mat.m12) * t);
					v.w = (float)((mat.m20 - mat.m02) * t);
				}
				else
				{
					// m22 is the largest diagonal entry or ties with another, so z is taken as the
					// largest component and d = 4z.
					double d = 2.0 * Math.sqrt(1.0 + mat.m22 - mat.m00 - mat.m11);
					double t = 1.0 / d;

					v.x = (float)((mat.m20 + mat.m02) * t);
					v.y = (float)((mat.m21 + mat.m12) * t);
					v.z = (float)(0.25 * d);
					v.w = (float)((mat.m01 - mat.m10) * t);
				}
			}

			/// <summary>
			/// Set quaternion to (0, 0, 0, 1).
			/// </summary>
			[Inline]public virtual void Identity()
			{
				v.x = 0.0f;
				v.y = 0.0f;
				v.z = 0.0f;
				v.w = 1.0f;
			}
     
			/// <summary>
			/// Calculate the quaternion norm.
			/// </summary>
			[Inline]public virtual double Norm()
			{
				// Four-component length. A unit quaternion has norm 1.
				return Math.sqrt(v.x * v.x + v.y * v.y + v.z * v.z + v.w * v.w);
			}
        
			/// <summary>
			/// Return v = a + b
			/// </summary>
			[Inline]public static void Add(RxQuaternion dst, RxQuaternion src0, RxQuaternion src1)
			{
				RxVector4 s0 = src0.v;
				RxVector4 s1 = src1.v;
				RxVector4 d = dst.v;
            
				d.x = s0.x + s1.x;
				d.y = s0.y + s1.y;
				d.z = s0.z + s1.z;
				d.w = s0.w + s1.w;
			}
        
			/// <summary>
			/// Return v = a - b
			/// </summary>
			[Inline]public static void Sub(RxQuaternion dst, RxQuaternion src0, RxQuaternion src1)
			{
				RxVector4 s0 = src0.v;
				RxVector4 s1 = src1.v;
				RxVector4 d = dst.v;
            
				d.x = s0.x - s1.x;
				d.y = s0.y - s1.y;
				d.z = s0.z - s1.z;
				d.w = s0.w - s1.w;
			}

			/// <summary>
			/// Multiply two quaternions.
			/// </summary>
			[Inline]public static void Mul(RxQuaternion dst, RxQuaternion src0, RxQuaternion src1)
			{
				RxVector4 s0 = src0.v;
				RxVector4 s1 = src1.v;
				RxVector4 d = dst.v;

				// Hamilton product src0 * src1, which is not commutative. All four parts are
				// computed into locals before dst is written, so dst may be the same object as
				// src0 or src1.
				double x = s0.w * s1.x + s1.w * s0.x + (s0.y * s1.z - s0.z * s1.y);
				double y = s0.w * s1.y + s1.w * s0.y + (s0.z * s1.x - s0.x * s1.z);
				double z = s0.w * s1.z + s1.w * s0.z + (s0.x * s1.y - s0.y * s1.x);
				double w = s0.w * s1.w - (s0.x * s1.x + s0.y * s1.y + s0.z * s1.z);

				d.x = (float)x;
				d.y = (float)y;
				d.z = (float)z;
				d.w = (float)w;
			}

			/// <summary>
			/// Rotate a vector by a quaternion.
			/// </summary>
			[Inline]public static void Rotate(RxVector4 dst, RxQuaternion quat, RxVector4 src)
			{
				// First computes q * src, treating src as a pure vector: ww, qx and qy hold its
				// vector part and qz its scalar part. The dst lines then multiply by the conjugate
				// of q. src is read only in this first step, so dst may be src. dst.w comes out
				// zero up to rounding, and for a non-unit q the result is also scaled by the
				// squared norm.
				RxVector4 q = quat.v;

				// nvidia sdk implementation
				double ww = q.w * src.x
							+ (q.y * src.z - q.z * src.y);
				double qx = q.w * src.y
							+ (q.z * src.x - q.x * src.z);
				double qy = q.w * src.z
							+ (q.x * src.y - q.y * src.x);
				double qz = -(q.x * src.x + q.y * src.y + q.z * src.z);

				// result = this x v
				dst.x = (float)(q.w * ww - qz * q.x - (qx * q.z - qy * q.y));
				dst.y = (float)(q.w * qx - qz * q.y - (qy * q.x - ww * q.z));
				dst.z = (float)(q.w * qy - qz * q.z - (ww * q.y - qx * q.x));
				dst.w = (float)(qz * q.w + (ww * q.x + qx * q.y + qy * q.z));
			}

			/// <summary>
			/// Scale quat by a scalar: src * rhs.
			/// </summary>
			[Inline]public static void Scale(RxQuaternion dst, RxQuaternion src, double scale)
			{
				RxVector4 s = src.v;
				RxVector4 d = dst.v;

				d.x = (float)(s.x * scale);
				d.y = (float)(s.y * scale);
				d.z = (float)(s.z * scale);
				d.w = (float)(s.w * scale);
			}

			/// <summary>
			/// Return the Dot product between the src0 and src1.
			/// </summary>
			[Inline]public static double DotProduct(RxQuaternion src0, RxQuaternion src1)
			{
				RxVector4 s0 = src0.v;
				RxVector4 s1 = src1.v;

				return s0.x * s1.x + s0.y * s1.y + s0.z * s1.z + s0.w * s1.w;
			}

			/// <summary>
			/// Invert the src to dst.
			/// </summary>
			[Inline]public static void Invert(RxQuaternion dst, RxQuaternion src)
			{
				RxVector4 s = src.v;
				RxVector4 d = dst.v;

				// This is the conjugate. Negating the vector part gives the inverse only for unit
				// length; for other quaternions the inverse also needs a division by the squared
				// norm.
				d.x = -s.x;
				d.y = -s.y;
				d.z = -s.z;
				d.w = s.w;
			}
        
			/// <summary>
			/// Normalize the src to dst.
			/// </summary>
			[Inline]public static void Normalize(RxQuaternion dst, RxQuaternion src)
			{
				   RxVector4 s = src.v;
				   RxVector4 d;
					// A zero quaternion gives norm 0 and _in = Infinity, so every component
					// becomes NaN.
					double norm = Math.sqrt(s.x * s.x + s.y * s.y + s.z * s.z + s.w * s.w);

					d = dst.v;
					double _in = 1.0 / norm;
					d.x = (float)(_in * s.x);
					d.y = (float)(_in * s.y);
					d.z = (float)(_in * s.z);
					d.w = (float)(_in * s.w);
			}

			/// <summary>
			/// Return the Slerp of src0 and src1 at time t (0..1).
			/// </summary>
			public static void Slerp(RxQuaternion dst, RxQuaternion src0, RxQuaternion src1, double t)
			{
				RxVector4 rs0 = src0.v;
				RxVector4 rs1 = src1.v;
				RxVector4 d = dst.v;


				// cosom is the cosine of the angle between the two 4D vectors. Above 0.999 in
				// magnitude, sin(ω) is near zero, so a normalized linear blend replaces the sine
				// weights.
				double cosom = rs0.x * rs1.x + rs0.y * rs1.y + rs0.z * rs1.z + rs0.w * rs1.w;
				if (Math.abs(cosom) > 0.999)
				{
					// q and -q are the same rotation. The sign points src1 toward src0, so the
					// blend takes the shorter way.
					double sign = cosom < 0.0 ? -1.0 : 1.0;
					d.x = (float)(rs0.x + t * (sign * rs1.x - rs0.x));
					d.y = (float)(rs0.y + t * (sign * rs1.y - rs0.y));;
					d.z = (float)(rs0.z + t * (sign * rs1.z - rs0.z));
					d.w = (float)(rs0.w + t * (sign * rs1.w - rs0.w));
					double norm = Math.sqrt((d.x * d.x + d.y * d.y + d.z * d.z + d.w * d.w));
					double _in = 1.0 / norm;
					d.x = (float)(d.x * _in);
					d.y = (float)(d.y * _in);
					d.z = (float)(d.z * _in);
					d.w = (float)(d.w * _in);
				}
				else
				{
					// At t = 0, scale0 = sin ω / sin ω = 1 and scale1 = 0, which yields src0. At t
					// = 1 the weights swap and yield src1.
					double ω = Math.acos(cosom);
					double sinom = Math.sin(ω);
					double _in = 1.0 / sinom;

					double scale0 = Math.sin((1.0 - t) * ω) * _in;
					double scale1 = Math.sin(t * ω) * _in;

					d.x = (float)(scale0 * rs0.x + scale1 * rs1.x);
					d.y = (float)(scale0 * rs0.y + scale1 * rs1.y);
					d.z = (float)(scale0 * rs0.z + scale1 * rs1.z);
					d.w = (float)(scale0 * rs0.w + scale1 * rs1.w);
				}
			}
        
			/// <summary>
			/// Return the normalized Lerp of src0 and src1 at time t (0..1).
			/// </summary>
			public static void Lerp(RxQuaternion dst, RxQuaternion src0, RxQuaternion src1, double t)
			{
				RxVector4 s0 = src0.v;
				RxVector4 s1 = src1.v;
				RxVector4 d = dst.v;

				double t0 =  1.0 - t;
				double t1 = t;
            
				double DotProduct =  s0.x * s1.x + s0.y * s1.y + s0.z * s1.z + s0.w * s1.w;
				// Negating t1 for a negative dot blends toward -src1, the same rotation, along the
				// shorter arc. Example: blending the identity with (0, 0, 0, -1) at t = 0.5 gives
				// dot -1, so t1 = -0.5 and d.w = 0.5 * 1 + (-0.5)(-1) = 1. Without the flip, every
				// component would be 0 and the norm would be 0.
				if (DotProduct < 0.0) t1 = -t;
            
				d.x = (float)(t0 * s0.x + t1 * s1.x);
				d.y = (float)(t0 * s0.y + t1 * s1.y);
				d.z = (float)(t0 * s0.z + t1 * s1.z);
				d.w = (float)(t0 * s0.w + t1 * s1.w);

				// Renormalizing restores unit length, which the linear blend alone does not keep.
				double norm = Math.sqrt(d.x * d.x + d.y * d.y + d.z * d.z + d.w * d.w);
				double _in = 1.0 / norm;
				d.x = (float)(d.x * _in);
				d.y = (float)(d.y * _in);
				d.z = (float)(d.z * _in);
				d.w = (float)(d.w * _in);
			}

			public static void CreatePool(uint initSize, uint growSize)
			{
				// Pool factory: each newly created pooled object starts as the identity.
				Delegate alloc = (Func<System.Object>) delegate(){ return new RxQuaternion(); };

				s_pool = new engine.core.RxObjectPool(alloc, null, initSize, growSize, "QuaternionPool");
			}

			public static void DeletePool()
			{
				// The pool reference is cleared after deletion, so CreatePool must run again
				// before the next PoolAlloc.
				s_pool.Delete();
				s_pool = null;
			}

			public static RxQuaternion PoolAlloc()
			{
				// Throws a NullReferenceException if CreatePool has not run or DeletePool has
				// cleared the pool.
				return (RxQuaternion)s_pool.Alloc();
			}

			public static void PoolFree(RxQuaternion obj)
			{
				s_pool.Free(obj);
			}		

		}
	}
}
