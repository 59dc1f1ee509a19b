using _root;
using engine.core;
using flash.geom;
using PlayScript;
using System.Runtime.CompilerServices;

namespace engine.math {
	/// <summary>
	/// 4x4 float matrix for row vectors (v' = v * M): the translation is in the fourth row
	/// (m30, m31, m32), as RxVector4.MulMatrix4x4 and RxRotTrans.ConvertToMatrix4x4 use it.
	/// "Post" operations apply after the current transform (M = M * X), "Pre" operations before
	/// it (M = X * M). A new matrix is the identity. Every operation reads its sources into locals
	/// first, so a destination may also be a source.
	/// </summary>
	public class RxMatrix4x4 : Object {
		private static RxObjectPool s_pool;
		private static System.Func<object> s_createFunc;

		public float m00;
		public float m01;
		public float m02;
		public float m03;
		public float m10;
		public float m11;
		public float m12;
		public float m13;
		public float m20;
		public float m21;
		public float m22;
		public float m23;
		public float m30;
		public float m31;
		public float m32;
		public float m33;

		public RxMatrix4x4() {
			Identity();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void Identity() {
			m00 = 1; m01 = 0; m02 = 0; m03 = 0;
			m10 = 0; m11 = 1; m12 = 0; m13 = 0;
			m20 = 0; m21 = 0; m22 = 1; m23 = 0;
			m30 = 0; m31 = 0; m32 = 0; m33 = 1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual void Copy(RxMatrix4x4 src) {
			m00 = src.m00; m01 = src.m01; m02 = src.m02; m03 = src.m03;
			m10 = src.m10; m11 = src.m11; m12 = src.m12; m13 = src.m13;
			m20 = src.m20; m21 = src.m21; m22 = src.m22; m23 = src.m23;
			m30 = src.m30; m31 = src.m31; m32 = src.m32; m33 = src.m33;
		}

		private void Set(double a00, double a01, double a02, double a03,
		                 double a10, double a11, double a12, double a13,
		                 double a20, double a21, double a22, double a23,
		                 double a30, double a31, double a32, double a33) {
			m00 = (float)a00; m01 = (float)a01; m02 = (float)a02; m03 = (float)a03;
			m10 = (float)a10; m11 = (float)a11; m12 = (float)a12; m13 = (float)a13;
			m20 = (float)a20; m21 = (float)a21; m22 = (float)a22; m23 = (float)a23;
			m30 = (float)a30; m31 = (float)a31; m32 = (float)a32; m33 = (float)a33;
		}

		/// <summary>
		/// Writes the translation row into dst (x, y, z) with w taken from m33, 1 for an affine
		/// matrix.
		/// </summary>
		public virtual void ExtractTranslation(RxVector4 dst) {
			dst.x = m30;
			dst.y = m31;
			dst.z = m32;
			dst.w = m33;
		}

		public virtual void Transpose(RxMatrix4x4 src) {
			Set(src.m00, src.m10, src.m20, src.m30,
			    src.m01, src.m11, src.m21, src.m31,
			    src.m02, src.m12, src.m22, src.m32,
			    src.m03, src.m13, src.m23, src.m33);
		}

		/// <summary>
		/// dst = src0 * src1: src0 is applied first, then src1.
		/// </summary>
		public static void Mul4x4(RxMatrix4x4 dst, RxMatrix4x4 src0, RxMatrix4x4 src1) {
			double a00 = src0.m00, a01 = src0.m01, a02 = src0.m02, a03 = src0.m03;
			double a10 = src0.m10, a11 = src0.m11, a12 = src0.m12, a13 = src0.m13;
			double a20 = src0.m20, a21 = src0.m21, a22 = src0.m22, a23 = src0.m23;
			double a30 = src0.m30, a31 = src0.m31, a32 = src0.m32, a33 = src0.m33;
			double b00 = src1.m00, b01 = src1.m01, b02 = src1.m02, b03 = src1.m03;
			double b10 = src1.m10, b11 = src1.m11, b12 = src1.m12, b13 = src1.m13;
			double b20 = src1.m20, b21 = src1.m21, b22 = src1.m22, b23 = src1.m23;
			double b30 = src1.m30, b31 = src1.m31, b32 = src1.m32, b33 = src1.m33;

			dst.Set(a00 * b00 + a01 * b10 + a02 * b20 + a03 * b30,
			        a00 * b01 + a01 * b11 + a02 * b21 + a03 * b31,
			        a00 * b02 + a01 * b12 + a02 * b22 + a03 * b32,
			        a00 * b03 + a01 * b13 + a02 * b23 + a03 * b33,

			        a10 * b00 + a11 * b10 + a12 * b20 + a13 * b30,
			        a10 * b01 + a11 * b11 + a12 * b21 + a13 * b31,
			        a10 * b02 + a11 * b12 + a12 * b22 + a13 * b32,
			        a10 * b03 + a11 * b13 + a12 * b23 + a13 * b33,

			        a20 * b00 + a21 * b10 + a22 * b20 + a23 * b30,
			        a20 * b01 + a21 * b11 + a22 * b21 + a23 * b31,
			        a20 * b02 + a21 * b12 + a22 * b22 + a23 * b32,
			        a20 * b03 + a21 * b13 + a22 * b23 + a23 * b33,

			        a30 * b00 + a31 * b10 + a32 * b20 + a33 * b30,
			        a30 * b01 + a31 * b11 + a32 * b21 + a33 * b31,
			        a30 * b02 + a31 * b12 + a32 * b22 + a33 * b32,
			        a30 * b03 + a31 * b13 + a32 * b23 + a33 * b33);
		}

		/// <summary>
		/// dst = src0 * src1 for affine matrices: the fourth columns are taken as (0, 0, 0, 1) and
		/// the result's fourth column is set to that.
		/// </summary>
		public static void Mul4x3(RxMatrix4x4 dst, RxMatrix4x4 src0, RxMatrix4x4 src1) {
			double a00 = src0.m00, a01 = src0.m01, a02 = src0.m02;
			double a10 = src0.m10, a11 = src0.m11, a12 = src0.m12;
			double a20 = src0.m20, a21 = src0.m21, a22 = src0.m22;
			double a30 = src0.m30, a31 = src0.m31, a32 = src0.m32;
			double b00 = src1.m00, b01 = src1.m01, b02 = src1.m02;
			double b10 = src1.m10, b11 = src1.m11, b12 = src1.m12;
			double b20 = src1.m20, b21 = src1.m21, b22 = src1.m22;
			double b30 = src1.m30, b31 = src1.m31, b32 = src1.m32;

			dst.Set(a00 * b00 + a01 * b10 + a02 * b20,
			        a00 * b01 + a01 * b11 + a02 * b21,
			        a00 * b02 + a01 * b12 + a02 * b22,
			        0,

			        a10 * b00 + a11 * b10 + a12 * b20,
			        a10 * b01 + a11 * b11 + a12 * b21,
			        a10 * b02 + a11 * b12 + a12 * b22,
			        0,

			        a20 * b00 + a21 * b10 + a22 * b20,
			        a20 * b01 + a21 * b11 + a22 * b21,
			        a20 * b02 + a21 * b12 + a22 * b22,
			        0,

			        a30 * b00 + a31 * b10 + a32 * b20 + b30,
			        a30 * b01 + a31 * b11 + a32 * b21 + b31,
			        a30 * b02 + a31 * b12 + a32 * b22 + b32,
			        1);
		}

		/// <summary>
		/// General inverse of src. A singular matrix (determinant 0) leaves this matrix unchanged
		/// and logs a warning.
		/// </summary>
		public virtual void Inverse4x4(RxMatrix4x4 src) {
			double a00 = src.m00, a01 = src.m01, a02 = src.m02, a03 = src.m03;
			double a10 = src.m10, a11 = src.m11, a12 = src.m12, a13 = src.m13;
			double a20 = src.m20, a21 = src.m21, a22 = src.m22, a23 = src.m23;
			double a30 = src.m30, a31 = src.m31, a32 = src.m32, a33 = src.m33;

			double b00 = a00 * a11 - a01 * a10;
			double b01 = a00 * a12 - a02 * a10;
			double b02 = a00 * a13 - a03 * a10;
			double b03 = a01 * a12 - a02 * a11;
			double b04 = a01 * a13 - a03 * a11;
			double b05 = a02 * a13 - a03 * a12;
			double b06 = a20 * a31 - a21 * a30;
			double b07 = a20 * a32 - a22 * a30;
			double b08 = a20 * a33 - a23 * a30;
			double b09 = a21 * a32 - a22 * a31;
			double b10 = a21 * a33 - a23 * a31;
			double b11 = a22 * a33 - a23 * a32;

			double det = b00 * b11 - b01 * b10 + b02 * b09 + b03 * b08 - b04 * b07 + b05 * b06;
			if (det == 0) {
				RxLog.Warning("RxMatrix4x4.Inverse4x4: singular matrix", null);
				return;
			}
			double invDet = 1.0 / det;

			Set((a11 * b11 - a12 * b10 + a13 * b09) * invDet,
			    (a02 * b10 - a01 * b11 - a03 * b09) * invDet,
			    (a31 * b05 - a32 * b04 + a33 * b03) * invDet,
			    (a22 * b04 - a21 * b05 - a23 * b03) * invDet,

			    (a12 * b08 - a10 * b11 - a13 * b07) * invDet,
			    (a00 * b11 - a02 * b08 + a03 * b07) * invDet,
			    (a32 * b02 - a30 * b05 - a33 * b01) * invDet,
			    (a20 * b05 - a22 * b02 + a23 * b01) * invDet,

			    (a10 * b10 - a11 * b08 + a13 * b06) * invDet,
			    (a01 * b08 - a00 * b10 - a03 * b06) * invDet,
			    (a30 * b04 - a31 * b02 + a33 * b00) * invDet,
			    (a21 * b02 - a20 * b04 - a23 * b00) * invDet,

			    (a11 * b07 - a10 * b09 - a12 * b06) * invDet,
			    (a00 * b09 - a01 * b07 + a02 * b06) * invDet,
			    (a31 * b01 - a30 * b03 - a32 * b00) * invDet,
			    (a20 * b03 - a21 * b01 + a22 * b00) * invDet);
		}

		/// <summary>
		/// Inverse of a rotation followed by a translation: the transposed rotation, and the
		/// translation moved back through it. Any scale or shear in src makes the result wrong.
		/// </summary>
		public virtual void InverseRT4x3(RxMatrix4x4 src) {
			double r00 = src.m00, r01 = src.m01, r02 = src.m02;
			double r10 = src.m10, r11 = src.m11, r12 = src.m12;
			double r20 = src.m20, r21 = src.m21, r22 = src.m22;
			double tx = src.m30, ty = src.m31, tz = src.m32;

			Set(r00, r10, r20, 0,
			    r01, r11, r21, 0,
			    r02, r12, r22, 0,
			    -(tx * r00 + ty * r01 + tz * r02),
			    -(tx * r10 + ty * r11 + tz * r12),
			    -(tx * r20 + ty * r21 + tz * r22),
			    1);
		}

		/// <summary>
		/// Sets this to a rotation about the x axis; the angle is in radians.
		/// </summary>
		public virtual void RotateX(double angle) {
			double c = Math.cos(angle);
			double s = Math.sin(angle);
			Set(1, 0, 0, 0,
			    0, c, s, 0,
			    0, -s, c, 0,
			    0, 0, 0, 1);
		}

		/// <summary>
		/// Sets this to a translation.
		/// </summary>
		public virtual void Translate(double x, double y, double z) {
			Set(1, 0, 0, 0,
			    0, 1, 0, 0,
			    0, 0, 1, 0,
			    x, y, z, 1);
		}

		/// <summary>
		/// Sets this to a scale.
		/// </summary>
		public virtual void Scale(double x, double y, double z) {
			Set(x, 0, 0, 0,
			    0, y, 0, 0,
			    0, 0, z, 0,
			    0, 0, 0, 1);
		}

		/// <summary>
		/// M = M * Rx: rotates about the x axis after the current transform.
		/// </summary>
		public virtual void PostMulRotateX(double angle) {
			double c = Math.cos(angle);
			double s = Math.sin(angle);
			double y, z;
			y = m01; z = m02; m01 = (float)(y * c - z * s); m02 = (float)(y * s + z * c);
			y = m11; z = m12; m11 = (float)(y * c - z * s); m12 = (float)(y * s + z * c);
			y = m21; z = m22; m21 = (float)(y * c - z * s); m22 = (float)(y * s + z * c);
			y = m31; z = m32; m31 = (float)(y * c - z * s); m32 = (float)(y * s + z * c);
		}

		/// <summary>
		/// M = M * Ry: rotates about the y axis after the current transform.
		/// </summary>
		public virtual void PostMulRotateY(double angle) {
			double c = Math.cos(angle);
			double s = Math.sin(angle);
			double x, z;
			x = m00; z = m02; m00 = (float)(x * c + z * s); m02 = (float)(z * c - x * s);
			x = m10; z = m12; m10 = (float)(x * c + z * s); m12 = (float)(z * c - x * s);
			x = m20; z = m22; m20 = (float)(x * c + z * s); m22 = (float)(z * c - x * s);
			x = m30; z = m32; m30 = (float)(x * c + z * s); m32 = (float)(z * c - x * s);
		}

		/// <summary>
		/// M = M * Rz: rotates about the z axis after the current transform.
		/// </summary>
		public virtual void PostMulRotateZ(double angle) {
			double c = Math.cos(angle);
			double s = Math.sin(angle);
			double x, y;
			x = m00; y = m01; m00 = (float)(x * c - y * s); m01 = (float)(x * s + y * c);
			x = m10; y = m11; m10 = (float)(x * c - y * s); m11 = (float)(x * s + y * c);
			x = m20; y = m21; m20 = (float)(x * c - y * s); m21 = (float)(x * s + y * c);
			x = m30; y = m31; m30 = (float)(x * c - y * s); m31 = (float)(x * s + y * c);
		}

		/// <summary>
		/// M = M * T. Each row moves by its w (fourth column) times the offset, so projection
		/// matrices are handled too.
		/// </summary>
		public virtual void PostMulTranslate(double x, double y, double z) {
			m00 = (float)(m00 + m03 * x); m01 = (float)(m01 + m03 * y); m02 = (float)(m02 + m03 * z);
			m10 = (float)(m10 + m13 * x); m11 = (float)(m11 + m13 * y); m12 = (float)(m12 + m13 * z);
			m20 = (float)(m20 + m23 * x); m21 = (float)(m21 + m23 * y); m22 = (float)(m22 + m23 * z);
			m30 = (float)(m30 + m33 * x); m31 = (float)(m31 + m33 * y); m32 = (float)(m32 + m33 * z);
		}

		/// <summary>
		/// M = M * S: scales the results of the current transform, translation included.
		/// </summary>
		public virtual void PostMulScale(double x, double y, double z) {
			m00 = (float)(m00 * x); m01 = (float)(m01 * y); m02 = (float)(m02 * z);
			m10 = (float)(m10 * x); m11 = (float)(m11 * y); m12 = (float)(m12 * z);
			m20 = (float)(m20 * x); m21 = (float)(m21 * y); m22 = (float)(m22 * z);
			m30 = (float)(m30 * x); m31 = (float)(m31 * y); m32 = (float)(m32 * z);
		}

		/// <summary>
		/// M = S * M: scales the input before the current transform.
		/// </summary>
		public virtual void PreMulScale(double x, double y, double z) {
			m00 = (float)(m00 * x); m01 = (float)(m01 * x); m02 = (float)(m02 * x); m03 = (float)(m03 * x);
			m10 = (float)(m10 * y); m11 = (float)(m11 * y); m12 = (float)(m12 * y); m13 = (float)(m13 * y);
			m20 = (float)(m20 * z); m21 = (float)(m21 * z); m22 = (float)(m22 * z); m23 = (float)(m23 * z);
		}

		/// <summary>
		/// M = T * M: moves the input before the current transform.
		/// </summary>
		public virtual void PreMulTranslate(double x, double y, double z) {
			m30 = (float)(x * m00 + y * m10 + z * m20 + m30);
			m31 = (float)(x * m01 + y * m11 + z * m21 + m31);
			m32 = (float)(x * m02 + y * m12 + z * m22 + m32);
			m33 = (float)(x * m03 + y * m13 + z * m23 + m33);
		}

		/// <summary>
		/// View matrix of a camera at pos whose orientation is a rotation about x, then y, then z
		/// (radians): the inverse of that camera's world transform.
		/// </summary>
		public virtual void ViewFromRotations(RxVector4 pos, double rotX, double rotY, double rotZ) {
			RotateX(rotX);
			PostMulRotateY(rotY);
			PostMulRotateZ(rotZ);
			PostMulTranslate(pos.x, pos.y, pos.z);
			InverseRT4x3(this);
		}

		/// <summary>
		/// Orthographic projection of a width x height box centred on the view axis, looking down
		/// -z. zeroToOneDepth maps near..far to 0..1 (Stage3D); otherwise to -1..1.
		/// </summary>
		public virtual void OrthoCenteredRightHanded(double width, double height, double zNear, double zFar, bool zeroToOneDepth) {
			double range = zNear - zFar;
			Set(2 / width, 0, 0, 0,
			    0, 2 / height, 0, 0,
			    0, 0, zeroToOneDepth ? 1 / range : 2 / range, 0,
			    0, 0, zeroToOneDepth ? zNear / range : (zNear + zFar) / range, 1);
		}

		/// <summary>
		/// As OrthoCenteredRightHanded, looking down +z.
		/// </summary>
		public virtual void OrthoCenteredLeftHanded(double width, double height, double zNear, double zFar, bool zeroToOneDepth) {
			double range = zFar - zNear;
			Set(2 / width, 0, 0, 0,
			    0, 2 / height, 0, 0,
			    0, 0, zeroToOneDepth ? 1 / range : 2 / range, 0,
			    0, 0, zeroToOneDepth ? -zNear / range : -(zNear + zFar) / range, 1);
		}

		/// <summary>
		/// Perspective projection looking down -z. fovY is the vertical field of view in radians
		/// and aspect is width / height. zeroToOneDepth maps near..far to 0..1 (Stage3D); otherwise
		/// to -1..1. windowRect, in 0..1 units of the whole view (y down), picks the part of the
		/// view that fills the output; (0, 0, 1, 1) or null is the whole view.
		/// </summary>
		public virtual void PerspectiveRightHanded(double fovY, double aspect, double zNear, double zFar, bool zeroToOneDepth, Rectangle windowRect = null) {
			double yScale = 1 / Math.tan(fovY * 0.5);
			double xScale = yScale / aspect;
			double range = zNear - zFar;
			Set(xScale, 0, 0, 0,
			    0, yScale, 0, 0,
			    0, 0, zeroToOneDepth ? zFar / range : (zFar + zNear) / range, -1,
			    0, 0, zeroToOneDepth ? zNear * zFar / range : 2 * zNear * zFar / range, 0);
			ApplyWindowRect(windowRect);
		}

		/// <summary>
		/// As PerspectiveRightHanded, looking down +z.
		/// </summary>
		public virtual void PerspectiveLeftHanded(double fovY, double aspect, double zNear, double zFar, bool zeroToOneDepth, Rectangle windowRect = null) {
			double yScale = 1 / Math.tan(fovY * 0.5);
			double xScale = yScale / aspect;
			double range = zFar - zNear;
			Set(xScale, 0, 0, 0,
			    0, yScale, 0, 0,
			    0, 0, zeroToOneDepth ? zFar / range : (zFar + zNear) / range, 1,
			    0, 0, zeroToOneDepth ? -zNear * zFar / range : -2 * zNear * zFar / range, 0);
			ApplyWindowRect(windowRect);
		}

		/// <summary>
		/// Remaps clip space so that the window's part of the view covers -1..1 in x and y. In
		/// clip space x' = (x - cx * w) / sx, where cx is the window centre and sx its half size in
		/// normalized device units.
		/// </summary>
		private void ApplyWindowRect(Rectangle windowRect) {
			if (windowRect == null || windowRect.width <= 0 || windowRect.height <= 0) {
				return;
			}
			if (windowRect.x == 0 && windowRect.y == 0 && windowRect.width == 1 && windowRect.height == 1) {
				return;
			}
			double sx = windowRect.width;
			double sy = windowRect.height;
			double cx = 2 * windowRect.x + windowRect.width - 1;
			double cy = 1 - 2 * windowRect.y - windowRect.height;
			m00 = (float)((m00 - cx * m03) / sx); m01 = (float)((m01 - cy * m03) / sy);
			m10 = (float)((m10 - cx * m13) / sx); m11 = (float)((m11 - cy * m13) / sy);
			m20 = (float)((m20 - cx * m23) / sx); m21 = (float)((m21 - cy * m23) / sy);
			m30 = (float)((m30 - cx * m33) / sx); m31 = (float)((m31 - cy * m33) / sy);
		}

		/// <summary>
		/// Each call replaces s_pool with a new pool. Pooled matrices keep the values of their
		/// last user; only newly constructed ones start as the identity.
		/// </summary>
		public static void CreatePool(uint initSize, uint growSize) {
			if (s_createFunc == null) {
				s_createFunc = () => new RxMatrix4x4();
			}
			System.Delegate createDelegate = s_createFunc;
			s_pool = new RxObjectPool(createDelegate, null, initSize, growSize, "Matrix4x4Pool");
		}

		public static RxMatrix4x4 PoolAlloc() {
			return (RxMatrix4x4)s_pool.Alloc();
		}

		public static void PoolFree(RxMatrix4x4 obj) {
			s_pool.Free(obj);
		}
	}
}
