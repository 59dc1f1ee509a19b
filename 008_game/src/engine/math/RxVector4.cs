/*
 * Stores a four-float vector, which serves as a point, a direction or a 0..1 color. Static methods
 * write into a caller-supplied dst, usually computing in double and narrowing to float, so callers
 * can reuse objects, including ones drawn from a static RxObjectPool. The methods cover
 * component-wise arithmetic and its fused multiply/add variants, plus dot, cross, normalize and
 * distance helpers. Products with RxMatrix2D and RxMatrix4x4 treat the vector as a row on the
 * left, and pack/unpack methods convert between the components and 32-bit colors with one byte per
 * channel. CreatePool must run before PoolAlloc or PoolFree.
 */
using _root;
using engine.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Runtime.CompilerServices;

namespace engine.math {
	public class RxVector4 : Object {
		private static RxObjectPool s_pool;
		/// <summary>
		/// Magnitude threshold for Normalize3 and Normalize4; magnitudes at or below it get a fixed
		/// fallback instead of a division.
		/// </summary>
		private const double EPSILON = 0.00001;
		public float x;
		public float y;
		public float z;
		public float w;

		/// <summary>
		/// Arguments arrive as double and are narrowed to float, so precision beyond float is lost.
		/// </summary>
		public RxVector4(double _x = 0, double _y = 0, double _z = 0, double _w = 0) {
			x = (float)_x;
			y = (float)_y;
			z = (float)_z;
			w = (float)_w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void Add(RxVector4 dst, RxVector4 src0, RxVector4 src1) {
			dst.x = src0.x + src1.x;
			dst.y = src0.y + src1.y;
			dst.z = src0.z + src1.z;
			dst.w = src0.w + src1.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void Sub(RxVector4 dst, RxVector4 src0, RxVector4 src1) {
			dst.x = src0.x - src1.x;
			dst.y = src0.y - src1.y;
			dst.z = src0.z - src1.z;
			dst.w = src0.w - src1.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void Mul(RxVector4 dst, RxVector4 src0, RxVector4 src1) {
			dst.x = src0.x * src1.x;
			dst.y = src0.y * src1.y;
			dst.z = src0.z * src1.z;
			dst.w = src0.w * src1.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void Div(RxVector4 dst, RxVector4 src0, RxVector4 src1) {
			// Float division with no check: a zero divisor component yields an infinity or NaN in
			// that slot.
			dst.x = src0.x / src1.x;
			dst.y = src0.y / src1.y;
			dst.z = src0.z / src1.z;
			dst.w = src0.w / src1.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void AddScalar(RxVector4 dst, RxVector4 src0, double s) {
			dst.x = (float)(src0.x + s);
			dst.y = (float)(src0.y + s);
			dst.z = (float)(src0.z + s);
			dst.w = (float)(src0.w + s);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void SubScalar(RxVector4 dst, RxVector4 src0, double s) {
			dst.x = (float)(src0.x - s);
			dst.y = (float)(src0.y - s);
			dst.z = (float)(src0.z - s);
			dst.w = (float)(src0.w - s);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulScalar(RxVector4 dst, RxVector4 src0, double s) {
			dst.x = (float)(src0.x * s);
			dst.y = (float)(src0.y * s);
			dst.z = (float)(src0.z * s);
			dst.w = (float)(src0.w * s);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void DivScalar(RxVector4 dst, RxVector4 src0, double s) {
			// Multiplies by one reciprocal instead of dividing four times; s = 4 gives si = 0.25,
			// and s = 0 gives an infinite reciprocal.
			var si = 1 / s;

			dst.x = (float)(src0.x * si);
			dst.y = (float)(src0.y * si);
			dst.z = (float)(src0.z * si);
			dst.w = (float)(src0.w * si);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulAdd(RxVector4 dst, RxVector4 src0, RxVector4 src1, RxVector4 src2) {
			// Per component dst = src0 * src1 + src2; MulSub subtracts src2 instead.
			dst.x = src0.x * src1.x + src2.x;
			dst.y = src0.y * src1.y + src2.y;
			dst.z = src0.z * src1.z + src2.z;
			dst.w = src0.w * src1.w + src2.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulSub(RxVector4 dst, RxVector4 src0, RxVector4 src1, RxVector4 src2) {
			dst.x = src0.x * src1.x - src2.x;
			dst.y = src0.y * src1.y - src2.y;
			dst.z = src0.z * src1.z - src2.z;
			dst.w = src0.w * src1.w - src2.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void SubMul(RxVector4 dst, RxVector4 src0, RxVector4 src1, RxVector4 src2) {
			// Operand order differs from MulSub: here the product is subtracted from src0.
			dst.x = src0.x - src1.x * src2.x;
			dst.y = src0.y - src1.y * src2.y;
			dst.z = src0.z - src1.z * src2.z;
			dst.w = src0.w - src1.w * src2.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulAddScalar(RxVector4 dst, RxVector4 src0, RxVector4 src1, double s) {
			// The same scalar is added to all four products, including w.
			dst.x = (float)(src0.x * src1.x + s);
			dst.y = (float)(src0.y * src1.y + s);
			dst.z = (float)(src0.z * src1.z + s);
			dst.w = (float)(src0.w * src1.w + s);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulScalarAdd(RxVector4 dst, RxVector4 src0, double s, RxVector4 src1) {
			// Scales src0, then offsets by src1: src0 = (1, 2, 3, 4), s = 2, src1 = (1, 1, 1, 1)
			// gives (3, 5, 7, 9).
			dst.x = (float)(src0.x * s + src1.x);
			dst.y = (float)(src0.y * s + src1.y);
			dst.z = (float)(src0.z * s + src1.z);
			dst.w = (float)(src0.w * s + src1.w);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulSubScalar(RxVector4 dst, RxVector4 src0, RxVector4 src1, double s) {
			dst.x = (float)(src0.x * src1.x - s);
			dst.y = (float)(src0.y * src1.y - s);
			dst.z = (float)(src0.z * src1.z - s);
			dst.w = (float)(src0.w * src1.w - s);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulScalarSub(RxVector4 dst, RxVector4 src0, double s, RxVector4 src1) {
			dst.x = (float)(src0.x * s - src1.x);
			dst.y = (float)(src0.y * s - src1.y);
			dst.z = (float)(src0.z * s - src1.z);
			dst.w = (float)(src0.w * s - src1.w);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void Lerp(RxVector4 dst, RxVector4 src0, RxVector4 src1, double t) {
			// lerp(a, b, t) = a + t * (b - a)
			dst.x = (float)(src0.x + t * (src1.x - src0.x));
			dst.y = (float)(src0.y + t * (src1.y - src0.y));
			dst.z = (float)(src0.z + t * (src1.z - src0.z));
			dst.w = (float)(src0.w + t * (src1.w - src0.w));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double DotProduct3(RxVector4 src0, RxVector4 src1) {
			// Ignores w; the products are float arithmetic widened to double on return.
			return src0.x * src1.x + src0.y * src1.y + src0.z * src1.z;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double DotProduct4(RxVector4 src0, RxVector4 src1) {
			return src0.x * src1.x + src0.y * src1.y + src0.z * src1.z + src0.w * src1.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void CrossProduct3(RxVector4 dst, RxVector4 src0, RxVector4 src1) {
			// All three components go into locals first, so dst may alias either input; w is taken
			// from src0.
			double dx = src0.y * src1.z - src0.z * src1.y;
			double dy = src0.z * src1.x - src0.x * src1.z;
			double dz = src0.x * src1.y - src0.y * src1.x;

			dst.x = (float)dx;
			dst.y = (float)dy;
			dst.z = (float)dz;
			dst.w = src0.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double Normalize3(RxVector4 dst, RxVector4 src) {
			// Returns the original length so callers get both direction and magnitude from one
			// call; (3, 4, 0) returns 5 and writes (0.6, 0.8, 0).
			double mag = src.Magnitude3();

			if (mag > EPSILON) {
				// If we can, calculate with a reciprocal
				double mr = 1 / mag;

				dst.x = (float)(mr * src.x);
				dst.y = (float)(mr * src.y);
				dst.z = (float)(mr * src.z);
			}
			else {
				// Ok.  Who really cares?  This is better than dividing
				// by zero though!  Better general direction, and not a NaN
				dst.x = 0;
				// Near-zero input yields the unit vector (0, 1, 0), and w is still copied from
				// src.
				dst.y = 1;
				dst.z = 0;
			}
			dst.w = src.w;

			return mag;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double Normalize4(RxVector4 dst, RxVector4 src) {
			// Unlike Normalize3, w counts toward the length and is scaled; the fallback is (0, 0,
			// 0, 1).
			double mag = src.Magnitude4();

			if (mag > EPSILON) {
				// If we can, calculate with a reciprocal
				double mr = 1 / mag;

				dst.x = (float)(mr * src.x);
				dst.y = (float)(mr * src.y);
				dst.z = (float)(mr * src.z);
				dst.w = (float)(mr * src.w);
			}
			else {
				// Ok.  Who really cares?  This is better than dividing
				// by zero though!  Better general direction, and not a NaN
				dst.x = 0;
				dst.y = 0;
				dst.z = 0;
				dst.w = 1;
			}

			return mag;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double DistanceSquared3(RxVector4 src0, RxVector4 src1) {
			// With a null argument it logs and returns int.MaxValue as a double, so Distance3 then
			// gives about 46341 instead of throwing.
			if (src0 == null || src1 == null) {
				RxLog.Error("RxVector4: DistSquared Invalid Arguments", Object_fn.Object(new string[] { "v0", "v1" }, new object[] { src0, src1 }));
				return int.MaxValue;
			}
			double dx = src1.x - src0.x;
			double dy = src1.y - src0.y;
			double dz = src1.z - src0.z;

			return dx * dx + dy * dy + dz * dz;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double Distance3(RxVector4 src0, RxVector4 src1) {
			return Math.sqrt(DistanceSquared3(src0, src1));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double DistanceSquared4(RxVector4 src0, RxVector4 src1) {
			// No null check here, unlike DistanceSquared3.
			double dx = src1.x - src0.x;
			double dy = src1.y - src0.y;
			double dz = src1.z - src0.z;
			double dw = src1.w - src0.w;
			return dx * dx + dy * dy + dz * dz + dw * dw;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double Distance4(RxVector4 src0, RxVector4 src1) {
			return Math.sqrt(DistanceSquared4(src0, src1));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulMatrix2D(RxVector4 dst, RxVector4 src, RxMatrix2D mat) {
			// z is the homogeneous coordinate: with z = 1 the matrix offset (mat.x, mat.y) is
			// added, with z = 0 it is not. z passes through unchanged and w is set to 0.
			double dx = src.x * mat.a + src.y * mat.c + src.z * mat.x;
			double dy = src.x * mat.b + src.y * mat.d + src.z * mat.y;
			double dz = src.z;
			double dw = 0;

			dst.x = (float)dx;
			dst.y = (float)dy;
			dst.z = (float)dz;
			dst.w = (float)dw;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulMatrix4x4(RxVector4 dst, RxVector4 src, RxMatrix4x4 mat) {
			// Row vector times matrix: each output is src dotted with one column. Results go into
			// locals first, so dst may be src.
			double dx = src.x * mat.m00 + src.y * mat.m10 + src.z * mat.m20 + src.w * mat.m30;
			double dy = src.x * mat.m01 + src.y * mat.m11 + src.z * mat.m21 + src.w * mat.m31;
			double dz = src.x * mat.m02 + src.y * mat.m12 + src.z * mat.m22 + src.w * mat.m32;
			double dw = src.x * mat.m03 + src.y * mat.m13 + src.z * mat.m23 + src.w * mat.m33;


			dst.x = (float)dx;
			dst.y = (float)dy;
			dst.z = (float)dz;
			dst.w = (float)dw;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulMatrix4x3(RxVector4 dst, RxVector4 src, RxMatrix4x4 mat) {
			// Uses only the first three columns, so src.w scales the translation row and is copied
			// to dst.w unchanged.
			double dx = src.x * mat.m00 + src.y * mat.m10 + src.z * mat.m20 + src.w * mat.m30;
			double dy = src.x * mat.m01 + src.y * mat.m11 + src.z * mat.m21 + src.w * mat.m31;
			double dz = src.x * mat.m02 + src.y * mat.m12 + src.z * mat.m22 + src.w * mat.m32;

			dst.x = (float)dx;
			dst.y = (float)dy;
			dst.z = (float)dz;
			dst.w = src.w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulMatrix4x3W1(RxVector4 dst, RxVector4 src, RxMatrix4x4 mat) {
			// Treats src as a point: the translation row is added in full whatever src.w holds,
			// and dst.w becomes 1.
			double dx = src.x * mat.m00 + src.y * mat.m10 + src.z * mat.m20 + mat.m30;
			double dy = src.x * mat.m01 + src.y * mat.m11 + src.z * mat.m21 + mat.m31;
			double dz = src.x * mat.m02 + src.y * mat.m12 + src.z * mat.m22 + mat.m32;

			dst.x = (float)dx;
			dst.y = (float)dy;
			dst.z = (float)dz;
			dst.w = 1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static void MulMatrix4x3W0(RxVector4 dst, RxVector4 src, RxMatrix4x4 mat) {
			// Treats src as a direction: the translation row is skipped and dst.w becomes 0.
			double dx = src.x * mat.m00 + src.y * mat.m10 + src.z * mat.m20;
			double dy = src.x * mat.m01 + src.y * mat.m11 + src.z * mat.m21;
			double dz = src.x * mat.m02 + src.y * mat.m12 + src.z * mat.m22;

			dst.x = (float)dx;
			dst.y = (float)dy;
			dst.z = (float)dz;
			dst.w = 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static bool Equals(RxVector4 a, RxVector4 b) {
			// Exact float comparison with no EPSILON tolerance, so values that differ by rounding
			// compare unequal.
			return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
		}

		private static System.Func<object> s_createFunc;
		/// <summary>
		/// The factory delegate is built once and reused; each call assigns a new pool to s_pool.
		/// </summary>
		public static void CreatePool(uint initSize, uint growSize) {
			if (s_createFunc == null) {
				s_createFunc = () => new RxVector4(0, 0, 0, 0);
			}
			System.Delegate createDelegate = s_createFunc;
			s_pool = new RxObjectPool(createDelegate, null, initSize, growSize, "Vector4Pool");
		}

		public static void DeletePool() {
			s_pool.Delete();
			s_pool = null;
		}

		public static RxVector4 PoolAlloc() {
			return (RxVector4)s_pool.Alloc();
		}

		public static void PoolFree(RxVector4 obj) {
			s_pool.Free(obj);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void Copy(RxVector4 vec) {
			// Copies all four components, w included; vec may be this object.
			x = vec.x;
			y = vec.y;
			z = vec.z;
			w = vec.w;
		}

		public virtual void CopyFromString(string str) {
			// A null or empty string leaves the vector unchanged. Otherwise entries 1 to 4 of the
			// s_regExpFloat4 match become x, y, z, w in that order.
			if (PSConverter.ToBoolean(str) && str != string.Empty) {
				Array m = (Array)String.match(str, RxUtilities.s_regExpFloat4);
				x = (float)PSConverter.ToNumber(m[1]);
				y = (float)PSConverter.ToNumber(m[2]);
				z = (float)PSConverter.ToNumber(m[3]);
				w = (float)PSConverter.ToNumber(m[4]);
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void Set(double _x, double _y, double _z, double _w) {
			x = (float)_x;
			y = (float)_y;
			z = (float)_z;
			w = (float)_w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual uint PackABGR() {
			// Each component is scaled from 0..1 to 0..255, and the name lists the bytes from
			// lowest to highest. Here w goes in bits 0-7 and x in bits 24-31, so (1, 0, 0, 1)
			// packs to 0xFF0000FF. No byte is masked, so a component above 1 spills into the next
			// byte: w = 2 gives 510.
			uint vec = PSConverter.ToUInt(255 * w);
			vec |= PSConverter.ToUInt(255 * z) << 8;
			vec |= PSConverter.ToUInt(255 * y) << 16;
			vec |= PSConverter.ToUInt(255 * x) << 24;
			return vec;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual uint PackARGB() {
			// Same scheme with w lowest, then x, y, and z highest.
			uint vec = PSConverter.ToUInt(255 * w);
			vec |= PSConverter.ToUInt(255 * x) << 8;
			vec |= PSConverter.ToUInt(255 * y) << 16;
			vec |= PSConverter.ToUInt(255 * z) << 24;
			return vec;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual uint PackRGBA() {
			// x occupies the lowest byte and w the highest.
			uint vec = PSConverter.ToUInt(255 * x);
			vec |= PSConverter.ToUInt(255 * y) << 8;
			vec |= PSConverter.ToUInt(255 * z) << 16;
			vec |= PSConverter.ToUInt(255 * w) << 24;
			return vec;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual uint PackBGRA() {
			// z occupies the lowest byte, then y, x, and w highest.
			uint vec = PSConverter.ToUInt(255 * z);
			vec |= PSConverter.ToUInt(255 * y) << 8;
			vec |= PSConverter.ToUInt(255 * x) << 16;
			vec |= PSConverter.ToUInt(255 * w) << 24;
			return vec;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void UnpackABGR(uint packed) {
			// Each byte is masked and scaled by 1/255, so 0xFF becomes 1.0 and 0x80 about 0.502.
			// The byte order mirrors PackABGR.
			w = (float)((packed & 0xff) * (1.0 / 255.0));
			z = (float)(((packed >> 8) & 0xff) * (1.0 / 255.0));
			y = (float)(((packed >> 16) & 0xff) * (1.0 / 255.0));
			x = (float)(((packed >> 24) & 0xff) * (1.0 / 255.0));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void UnpackARGB(uint packed) {
			// The inverse of PackARGB's layout: w from the lowest byte, z from the highest.
			w = (float)((packed & 0xff) * (1.0 / 255.0));
			x = (float)(((packed >> 8) & 0xff) * (1.0 / 255.0));
			y = (float)(((packed >> 16) & 0xff) * (1.0 / 255.0));
			z = (float)(((packed >> 24) & 0xff) * (1.0 / 255.0));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void UnpackRGBA(uint packed) {
			// The inverse of PackRGBA: x from the lowest byte, w from the highest.
			x = (float)((packed & 0xff) * (1.0 / 255.0));
			y = (float)(((packed >> 8) & 0xff) * (1.0 / 255.0));
			z = (float)(((packed >> 16) & 0xff) * (1.0 / 255.0));
			w = (float)(((packed >> 24) & 0xff) * (1.0 / 255.0));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void UnpackBGRA(uint packed) {
			// The inverse of PackBGRA: z from the lowest byte, w from the highest.
			z = (float)((packed & 0xff) * (1.0 / 255.0));
			y = (float)(((packed >> 8) & 0xff) * (1.0 / 255.0));
			x = (float)(((packed >> 16) & 0xff) * (1.0 / 255.0));
			w = (float)(((packed >> 24) & 0xff) * (1.0 / 255.0));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void UnpackBGR(uint packed) {
			// Reads only the low three bytes and leaves w unchanged, so a previously set alpha
			// survives.
			z = (float)((packed & 0xff) * (1.0 / 255.0));
			y = (float)(((packed >> 8) & 0xff) * (1.0 / 255.0));
			x = (float)(((packed >> 16) & 0xff) * (1.0 / 255.0));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual double MagnitudeSquared3() {
			// Avoids the square root, so comparisons against a squared threshold stay cheaper than
			// Magnitude3.
			return x * x + y * y + z * z;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual double MagnitudeSquared4() {
			return x * x + y * y + z * z + w * w;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual double Magnitude3() {
			// Normalize3 compares this length with EPSILON.
			return Math.sqrt(MagnitudeSquared3());
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual double Magnitude4() {
			// Includes w, which Normalize4 relies on.
			return Math.sqrt(MagnitudeSquared4());
		}

	}
}
