using System;
using _root;
using engine.math;

namespace away3d
{
	/// <summary>
	/// A box given by its centre and half extents along the local axes, with the radius of the
	/// sphere around it and its 8 corner points, all refreshed by fromExtremes.
	/// </summary>
	public class AxisAlignedBoundingBox : _root.Object
	{
		public double _centerX;
		public double _centerY;
		public double _centerZ;
		public double _halfExtentsX;
		public double _halfExtentsY;
		public double _halfExtentsZ;
		public double _radius;

		private Vector<RxVector4> m_aabbPoints;

		public AxisAlignedBoundingBox()
		{
			m_aabbPoints = new Vector<RxVector4>(8, true);
			for (int i = 0; i < 8; ++i)
			{
				m_aabbPoints[i] = new RxVector4(0, 0, 0, 1);
			}
			fromExtremes(0, 0, 0, 0, 0, 0);
		}

		/// <summary>
		/// The 8 corners; bit 0 of the index picks max x, bit 1 max y, bit 2 max z.
		/// </summary>
		public virtual Vector<RxVector4> aabbPoints
		{
			get { return m_aabbPoints; }
		}

		public virtual void fromExtremes(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
		{
			_centerX = 0.5 * (maxX + minX);
			_centerY = 0.5 * (maxY + minY);
			_centerZ = 0.5 * (maxZ + minZ);
			_halfExtentsX = 0.5 * (maxX - minX);
			_halfExtentsY = 0.5 * (maxY - minY);
			_halfExtentsZ = 0.5 * (maxZ - minZ);
			_radius = System.Math.Sqrt(_halfExtentsX * _halfExtentsX + _halfExtentsY * _halfExtentsY + _halfExtentsZ * _halfExtentsZ);

			for (int i = 0; i < 8; ++i)
			{
				RxVector4 p = m_aabbPoints[i];
				p.x = (float)(((i & 1) != 0) ? maxX : minX);
				p.y = (float)(((i & 2) != 0) ? maxY : minY);
				p.z = (float)(((i & 4) != 0) ? maxZ : minZ);
				p.w = 1;
			}
		}

		/// <summary>
		/// Casts the ray pos + t * dir (t >= 0) against this box placed by matrix (a row-vector
		/// transform of rotation, scale and translation; null is identity), with the box grown
		/// about its centre by boundsScale. On a hit dstDirLenSqr receives the vector from pos to
		/// the entry point in xyz and its squared length in w, so nearer hits have smaller w. A ray
		/// starting inside the box hits at pos itself.
		/// </summary>
		public virtual bool RayIntersectsBounds(RxVector4 dstDirLenSqr, RxVector4 pos, RxVector4 dir, RxMatrix4x4 matrix, double boundsScale)
		{
			// Ray origin and direction in the box's local space. The rows of the matrix are the
			// local axes in world space, so a coordinate along axis i is the projection on row i
			// divided by its squared length.
			double px, py, pz, dx, dy, dz;
			if (matrix != null)
			{
				double ox = pos.x - matrix.m30;
				double oy = pos.y - matrix.m31;
				double oz = pos.z - matrix.m32;
				double l0 = matrix.m00 * matrix.m00 + matrix.m01 * matrix.m01 + matrix.m02 * matrix.m02;
				double l1 = matrix.m10 * matrix.m10 + matrix.m11 * matrix.m11 + matrix.m12 * matrix.m12;
				double l2 = matrix.m20 * matrix.m20 + matrix.m21 * matrix.m21 + matrix.m22 * matrix.m22;
				if (l0 == 0 || l1 == 0 || l2 == 0)
				{
					return false;
				}
				px = (ox * matrix.m00 + oy * matrix.m01 + oz * matrix.m02) / l0;
				py = (ox * matrix.m10 + oy * matrix.m11 + oz * matrix.m12) / l1;
				pz = (ox * matrix.m20 + oy * matrix.m21 + oz * matrix.m22) / l2;
				dx = (dir.x * matrix.m00 + dir.y * matrix.m01 + dir.z * matrix.m02) / l0;
				dy = (dir.x * matrix.m10 + dir.y * matrix.m11 + dir.z * matrix.m12) / l1;
				dz = (dir.x * matrix.m20 + dir.y * matrix.m21 + dir.z * matrix.m22) / l2;
			}
			else
			{
				px = pos.x; py = pos.y; pz = pos.z;
				dx = dir.x; dy = dir.y; dz = dir.z;
			}

			double tNear = 0.0;
			double tFar = double.PositiveInfinity;
			if (!ClipSlab(px, dx, _centerX, _halfExtentsX * boundsScale, ref tNear, ref tFar)) return false;
			if (!ClipSlab(py, dy, _centerY, _halfExtentsY * boundsScale, ref tNear, ref tFar)) return false;
			if (!ClipSlab(pz, dz, _centerZ, _halfExtentsZ * boundsScale, ref tNear, ref tFar)) return false;

			// The parameter is the same in local and world space, so the hit is found on the
			// world ray.
			dstDirLenSqr.x = (float)(tNear * dir.x);
			dstDirLenSqr.y = (float)(tNear * dir.y);
			dstDirLenSqr.z = (float)(tNear * dir.z);
			dstDirLenSqr.w = (float)(tNear * tNear * (dir.x * dir.x + dir.y * dir.y + dir.z * dir.z));
			return true;
		}

		private static bool ClipSlab(double origin, double direction, double center, double halfExtent, ref double tNear, ref double tFar)
		{
			double min = center - halfExtent;
			double max = center + halfExtent;
			if (direction == 0)
			{
				// A ray parallel to the slab hits only when it runs inside it.
				return origin >= min && origin <= max;
			}
			double t0 = (min - origin) / direction;
			double t1 = (max - origin) / direction;
			if (t0 > t1)
			{
				double t = t0;
				t0 = t1;
				t1 = t;
			}
			if (t0 > tNear) tNear = t0;
			if (t1 < tFar) tFar = t1;
			return tNear <= tFar;
		}
	}
}
