using _root;
using engine.math;

namespace away3d.containers
{
	/// <summary>
	/// A node of the 3D scene graph: position, rotation (radians, applied about x, then y, then z)
	/// and scale relative to its parent, composed into a row-vector transform (scale, rotation,
	/// then translation). The scene transform is the node's transform followed by its parents'.
	/// </summary>
	public class ObjectContainer3D : _root.Object
	{
		private double m_x;
		private double m_y;
		private double m_z;
		private double m_rotationX;
		private double m_rotationY;
		private double m_rotationZ;
		private double m_scaleX;
		private double m_scaleY;
		private double m_scaleZ;
		private bool m_visible;

		private ObjectContainer3D m_parent;
		private Vector<ObjectContainer3D> m_children;

		private RxMatrix4x4 m_transform;
		private bool m_transformDirty;
		private RxMatrix4x4 m_sceneTransform;
		private RxMatrix4x4 m_inverseSceneTransform;
		private RxVector4 m_position;

		public ObjectContainer3D()
		{
			m_x = 0;
			m_y = 0;
			m_z = 0;
			m_rotationX = 0;
			m_rotationY = 0;
			m_rotationZ = 0;
			m_scaleX = 1;
			m_scaleY = 1;
			m_scaleZ = 1;
			m_visible = true;
			m_parent = null;
			m_children = new Vector<ObjectContainer3D>(0, false);
			m_transform = new RxMatrix4x4();
			m_transformDirty = true;
			m_sceneTransform = new RxMatrix4x4();
			m_inverseSceneTransform = new RxMatrix4x4();
			m_position = new RxVector4(0, 0, 0, 1);
		}

		public virtual double x { get { return m_x; } set { m_x = value; m_transformDirty = true; } }
		public virtual double y { get { return m_y; } set { m_y = value; m_transformDirty = true; } }
		public virtual double z { get { return m_z; } set { m_z = value; m_transformDirty = true; } }

		public virtual double rotationX { get { return m_rotationX; } set { m_rotationX = value; m_transformDirty = true; } }
		public virtual double rotationY { get { return m_rotationY; } set { m_rotationY = value; m_transformDirty = true; } }
		public virtual double rotationZ { get { return m_rotationZ; } set { m_rotationZ = value; m_transformDirty = true; } }

		public virtual double scaleX { get { return m_scaleX; } set { m_scaleX = value; m_transformDirty = true; } }
		public virtual double scaleY { get { return m_scaleY; } set { m_scaleY = value; m_transformDirty = true; } }
		public virtual double scaleZ { get { return m_scaleZ; } set { m_scaleZ = value; m_transformDirty = true; } }

		public virtual bool visible { get { return m_visible; } set { m_visible = value; } }

		public virtual ObjectContainer3D parent { get { return m_parent; } }

		public virtual uint numChildren { get { return m_children.length; } }

		/// <summary>
		/// The getter returns one vector owned by this node (w = 1); changes to it take effect
		/// only when it is assigned back.
		/// </summary>
		public virtual RxVector4 position
		{
			get
			{
				m_position.x = (float)m_x;
				m_position.y = (float)m_y;
				m_position.z = (float)m_z;
				m_position.w = 1;
				return m_position;
			}
			set
			{
				m_x = value.x;
				m_y = value.y;
				m_z = value.z;
				m_transformDirty = true;
			}
		}

		/// <summary>
		/// The local transform. Assigning copies the matrix and splits it into position, rotation
		/// and scale, so the parts and the matrix always agree.
		/// </summary>
		public virtual RxMatrix4x4 transform
		{
			get
			{
				if (m_transformDirty)
				{
					ComposeTransform();
				}
				return m_transform;
			}
			set
			{
				DecomposeTransform(value);
				m_transformDirty = true;
			}
		}

		/// <summary>
		/// Recomputed on each read from this node and its parents.
		/// </summary>
		public virtual RxMatrix4x4 sceneTransform
		{
			get
			{
				RxMatrix4x4 local = transform;
				if (m_parent == null)
				{
					m_sceneTransform.Copy(local);
				}
				else
				{
					RxMatrix4x4.Mul4x3(m_sceneTransform, local, m_parent.sceneTransform);
				}
				return m_sceneTransform;
			}
		}

		public virtual RxMatrix4x4 inverseSceneTransform
		{
			get
			{
				InvertAffine(m_inverseSceneTransform, sceneTransform);
				return m_inverseSceneTransform;
			}
		}

		public virtual void moveTo(double dx, double dy, double dz)
		{
			m_x = dx;
			m_y = dy;
			m_z = dz;
			m_transformDirty = true;
		}

		/// <summary>
		/// Moves along the node's own axes (rotation and scale applied), not the parent's.
		/// </summary>
		public virtual void translate(double dx, double dy, double dz)
		{
			RxMatrix4x4 m = transform;
			m_x += dx * m.m00 + dy * m.m10 + dz * m.m20;
			m_y += dx * m.m01 + dy * m.m11 + dz * m.m21;
			m_z += dx * m.m02 + dy * m.m12 + dz * m.m22;
			m_transformDirty = true;
		}

		public virtual void rotateTo(double ax, double ay, double az)
		{
			m_rotationX = ax;
			m_rotationY = ay;
			m_rotationZ = az;
			m_transformDirty = true;
		}

		/// <summary>
		/// Multiplies all three scale factors.
		/// </summary>
		public virtual void scale(double value)
		{
			m_scaleX *= value;
			m_scaleY *= value;
			m_scaleZ *= value;
			m_transformDirty = true;
		}

		/// <summary>
		/// A child already under another parent is moved here.
		/// </summary>
		public virtual ObjectContainer3D addChild(ObjectContainer3D child)
		{
			if (child.m_parent != null)
			{
				child.m_parent.removeChild(child);
			}
			child.m_parent = this;
			m_children.push(child);
			return child;
		}

		public virtual void removeChild(ObjectContainer3D child)
		{
			int index = m_children.indexOf(child);
			if (index != -1)
			{
				m_children.splice(index, 1);
				child.m_parent = null;
			}
		}

		public virtual ObjectContainer3D getChildAt(uint index)
		{
			return m_children[index];
		}

		/// <summary>
		/// Detaches this node from its parent and its children from it.
		/// </summary>
		public virtual void Delete()
		{
			if (m_parent != null)
			{
				m_parent.removeChild(this);
			}
			for (int i = 0; i < m_children.length; ++i)
			{
				m_children[i].m_parent = null;
			}
			m_children.length = 0;
		}

		private void ComposeTransform()
		{
			double cx = System.Math.Cos(m_rotationX), sx = System.Math.Sin(m_rotationX);
			double cy = System.Math.Cos(m_rotationY), sy = System.Math.Sin(m_rotationY);
			double cz = System.Math.Cos(m_rotationZ), sz = System.Math.Sin(m_rotationZ);

			// Rows of Rx * Ry * Rz, each scaled by its axis scale.
			m_transform.m00 = (float)(m_scaleX * (cy * cz));
			m_transform.m01 = (float)(m_scaleX * (cy * sz));
			m_transform.m02 = (float)(m_scaleX * (-sy));
			m_transform.m03 = 0;
			m_transform.m10 = (float)(m_scaleY * (sx * sy * cz - cx * sz));
			m_transform.m11 = (float)(m_scaleY * (sx * sy * sz + cx * cz));
			m_transform.m12 = (float)(m_scaleY * (sx * cy));
			m_transform.m13 = 0;
			m_transform.m20 = (float)(m_scaleZ * (cx * sy * cz + sx * sz));
			m_transform.m21 = (float)(m_scaleZ * (cx * sy * sz - sx * cz));
			m_transform.m22 = (float)(m_scaleZ * (cx * cy));
			m_transform.m23 = 0;
			m_transform.m30 = (float)m_x;
			m_transform.m31 = (float)m_y;
			m_transform.m32 = (float)m_z;
			m_transform.m33 = 1;
			m_transformDirty = false;
		}

		private void DecomposeTransform(RxMatrix4x4 m)
		{
			m_x = m.m30;
			m_y = m.m31;
			m_z = m.m32;

			m_scaleX = System.Math.Sqrt(m.m00 * m.m00 + m.m01 * m.m01 + m.m02 * m.m02);
			m_scaleY = System.Math.Sqrt(m.m10 * m.m10 + m.m11 * m.m11 + m.m12 * m.m12);
			m_scaleZ = System.Math.Sqrt(m.m20 * m.m20 + m.m21 * m.m21 + m.m22 * m.m22);

			double r00 = (m_scaleX != 0) ? m.m00 / m_scaleX : 1;
			double r01 = (m_scaleX != 0) ? m.m01 / m_scaleX : 0;
			double r02 = (m_scaleX != 0) ? m.m02 / m_scaleX : 0;
			double r10 = (m_scaleY != 0) ? m.m10 / m_scaleY : 0;
			double r11 = (m_scaleY != 0) ? m.m11 / m_scaleY : 1;
			double r12 = (m_scaleY != 0) ? m.m12 / m_scaleY : 0;
			double r22 = (m_scaleZ != 0) ? m.m22 / m_scaleZ : 1;

			double sy = -r02;
			if (sy > 1) sy = 1;
			if (sy < -1) sy = -1;
			m_rotationY = System.Math.Asin(sy);
			if (System.Math.Abs(sy) < 0.999999)
			{
				m_rotationX = System.Math.Atan2(r12, r22);
				m_rotationZ = System.Math.Atan2(r01, r00);
			}
			else
			{
				// At +-90 degrees about y only the sum or difference of the x and z angles is
				// defined; the z angle is taken as 0.
				m_rotationZ = 0;
				m_rotationX = System.Math.Atan2(sy * r10, r11);
			}
		}

		/// <summary>
		/// Inverse of an affine row-vector matrix; a singular matrix gives the identity.
		/// </summary>
		private static void InvertAffine(RxMatrix4x4 dst, RxMatrix4x4 m)
		{
			double a = m.m00, b = m.m01, c = m.m02;
			double d = m.m10, e = m.m11, f = m.m12;
			double g = m.m20, h = m.m21, k = m.m22;

			double c00 = e * k - f * h;
			double c01 = c * h - b * k;
			double c02 = b * f - c * e;
			double c10 = f * g - d * k;
			double c11 = a * k - c * g;
			double c12 = c * d - a * f;
			double c20 = d * h - e * g;
			double c21 = b * g - a * h;
			double c22 = a * e - b * d;

			double det = a * c00 + b * c10 + c * c20;
			if (det == 0)
			{
				c00 = 1; c01 = 0; c02 = 0;
				c10 = 0; c11 = 1; c12 = 0;
				c20 = 0; c21 = 0; c22 = 1;
				det = 1;
			}
			double inv = 1.0 / det;
			c00 *= inv; c01 *= inv; c02 *= inv;
			c10 *= inv; c11 *= inv; c12 *= inv;
			c20 *= inv; c21 *= inv; c22 *= inv;

			double tx = m.m30, ty = m.m31, tz = m.m32;

			dst.m00 = (float)c00; dst.m01 = (float)c01; dst.m02 = (float)c02; dst.m03 = 0;
			dst.m10 = (float)c10; dst.m11 = (float)c11; dst.m12 = (float)c12; dst.m13 = 0;
			dst.m20 = (float)c20; dst.m21 = (float)c21; dst.m22 = (float)c22; dst.m23 = 0;
			dst.m30 = (float)(-(tx * c00 + ty * c10 + tz * c20));
			dst.m31 = (float)(-(tx * c01 + ty * c11 + tz * c21));
			dst.m32 = (float)(-(tx * c02 + ty * c12 + tz * c22));
			dst.m33 = 1;
		}
	}
}
