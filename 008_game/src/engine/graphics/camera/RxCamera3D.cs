/*
 * Keeps a camera's view, projection and combined matrices, their transposes and inverses, its
 * world axes and position, and six frustum planes. Update rebuilds all of them together from the
 * inherited inverse scene transform and the lens matrix. Callers must call Update after moving the
 * camera or changing the lens, because every getter and every frustum test only reads these cached
 * values. The viewport setters fold a screen-rectangle scale and offset into an extra
 * view-projection-viewport matrix, and Update rebuilds that matrix from the stored scale and
 * offset. The culling tests write into preallocated corner and plane buffers, so each call
 * overwrites the scratch data left by the previous one.
 */
using _root;
using System.Runtime.CompilerServices;
using away3d;
using away3d.containers;
using engine.core;
using flash.geom;
using engine.math;

namespace engine.graphics.camera
{
	/// <summary>
	/// Derives from ObjectContainer3D, so its placement comes from the scene graph;
	/// inverseSceneTransform and rotationX are inherited.
	/// </summary>
	public class RxCamera3D : ObjectContainer3D
	{
		/// <summary>
		/// Lens that supplies the projection; it is read on each Update, so lens changes take
		/// effect then.
		/// </summary>
		private RxLensBase m_lens;

		/// <summary>
		/// World-space camera position recovered from the view matrix in Update; w stays 1.
		/// </summary>
		private RxVector4 m_position;
		/// <summary>
		/// Axis vectors read from the view matrix's first three columns in Update; w stays 0.
		/// </summary>
		private RxVector4 m_xAxis;
		private RxVector4 m_yAxis;
		private RxVector4 m_zAxis;

		/// <summary>
		/// Cached results of Update; each getter hands out these same instances, so a caller's
		/// changes to them persist until the next Update overwrites them.
		/// </summary>
		private RxMatrix4x4 m_viewMatrix;
		private RxMatrix4x4 m_projMatrix;
		private RxMatrix4x4 m_viewProjMatrix;
		private RxMatrix4x4 m_viewProjViewportMatrix;

		/// <summary>
		/// Transposed copies of the four matrices above, refreshed together with them.
		/// </summary>
		private RxMatrix4x4 m_viewMatrixTransposed;
		private RxMatrix4x4 m_projMatrixTransposed;
		private RxMatrix4x4 m_viewProjMatrixTransposed;
		private RxMatrix4x4 m_viewProjViewportMatrixTransposed;

		private RxMatrix4x4 m_viewMatrixInverse;
		private RxMatrix4x4 m_projMatrixInverse;
		private RxMatrix4x4 m_viewProjMatrixInverse;
		private RxMatrix4x4 m_pitchMatrix;

		private Rectangle m_viewportRect;
		private RxVector4 m_viewportScaleOffset; //Rx: x,y: viewport scaling factors (pixels), z,w: viewport center offsets (pixels)

		private Vector<RxPlane> m_frustumPlanes; //Rx: +X l,-X r,+Y b,-Y t,+Z 2near,-Z 2far
		/// <summary>
		/// Sign applied to each half extent for each corner: index bit 0 picks the x sign, bit 1 y,
		/// bit 2 z, so index 5 is (+1,-1,+1).
		/// </summary>
		private Vector<RxVector4> m_cornerDiagScales;
		/// <summary>
		/// Scratch corner buffer for the box test; element 0 also serves as the sphere centre in
		/// IsSphereInFrustum.
		/// </summary>
		private Vector<RxVector4> m_cornerPoints;

		private RxMatrix4x4 m_viewProjection = new RxMatrix4x4(); //Rx: temp variable

		public RxCamera3D(RxLensBase lens)
		{
			m_lens = lens;
			// Sets the inherited z position, so a new camera sits 500 units back along z.
			z = -500;
			
			m_position = new RxVector4(0, 0, 0, 1);
			m_xAxis = new RxVector4(1, 0, 0, 0);
			m_yAxis = new RxVector4(0, 1, 0, 0);
			m_zAxis = new RxVector4(0, 0, 1, 0);

			m_viewMatrix = new RxMatrix4x4();
			m_projMatrix = new RxMatrix4x4();
			m_viewProjMatrix = new RxMatrix4x4();
			m_viewProjViewportMatrix = new RxMatrix4x4();
			
			m_viewMatrixTransposed = new RxMatrix4x4();
			m_projMatrixTransposed = new RxMatrix4x4();
			m_viewProjMatrixTransposed = new RxMatrix4x4();
			m_viewProjViewportMatrixTransposed = new RxMatrix4x4();

			m_viewMatrixInverse = new RxMatrix4x4();
			m_projMatrixInverse = new RxMatrix4x4();
			m_viewProjMatrixInverse = new RxMatrix4x4();
			m_pitchMatrix = new RxMatrix4x4();

			m_viewportRect = new Rectangle(0, 0, 1, 1);
			m_viewportScaleOffset = new RxVector4(1, 1, 0, 0);

			// Six fixed-length slots; they get real coefficients only when Update runs, and hold
			// zeros before that.
			m_frustumPlanes = new Vector<RxPlane>(6, true);

			m_frustumPlanes[0] = new RxPlane(0, 0, 0, 0);
			m_frustumPlanes[1] = new RxPlane(0, 0, 0, 0);
			m_frustumPlanes[2] = new RxPlane(0, 0, 0, 0);
			m_frustumPlanes[3] = new RxPlane(0, 0, 0, 0);
			m_frustumPlanes[4] = new RxPlane(0, 0, 0, 0);
			m_frustumPlanes[5] = new RxPlane(0, 0, 0, 0);

			m_cornerDiagScales = new Vector<RxVector4>(8, true);
			m_cornerDiagScales[0] = new RxVector4(-1, -1, -1, 0);
			m_cornerDiagScales[1] = new RxVector4(+1, -1, -1, 0);
			m_cornerDiagScales[2] = new RxVector4(-1, +1, -1, 0);
			m_cornerDiagScales[3] = new RxVector4(+1, +1, -1, 0);
			m_cornerDiagScales[4] = new RxVector4(-1, -1, +1, 0);
			m_cornerDiagScales[5] = new RxVector4(+1, -1, +1, 0);
			m_cornerDiagScales[6] = new RxVector4(-1, +1, +1, 0);
			m_cornerDiagScales[7] = new RxVector4(+1, +1, +1, 0);

			m_cornerPoints = new Vector<RxVector4>(8, true);
			m_cornerPoints[0] = new RxVector4(0, 0, 0, 1);
			m_cornerPoints[1] = new RxVector4(0, 0, 0, 1);
			m_cornerPoints[2] = new RxVector4(0, 0, 0, 1);
			m_cornerPoints[3] = new RxVector4(0, 0, 0, 1);
			m_cornerPoints[4] = new RxVector4(0, 0, 0, 1);
			m_cornerPoints[5] = new RxVector4(0, 0, 0, 1);
			m_cornerPoints[6] = new RxVector4(0, 0, 0, 1);
			m_cornerPoints[7] = new RxVector4(0, 0, 0, 1);
		}

		//Rx: derived public override var lens : LensBase
		public virtual RxLensBase lens
		{
			get
			{
				return m_lens;
			}
		}

		/// <summary>
		/// Fills the given view matrix from a position and three rotations, and the projection
		/// matrix with a right-handed centred orthographic volume; it does not multiply them, so
		/// the caller combines them if needed.
		/// </summary>
		public static void CreateOrthoViewProjectionMatrix(RxMatrix4x4 viewMatrix, RxMatrix4x4 projMatrix, RxVector4 pos, double rotX, double rotY, double rotZ, double projWidth, double projHeight, double nearPlane, double farPlane)
		{
			viewMatrix.ViewFromRotations(pos, rotX, rotY, rotZ);
			projMatrix.OrthoCenteredRightHanded(projWidth, projHeight, nearPlane, farPlane, true);
		}

		/// <summary>
		/// Extracts the six clip planes from a combined view-projection matrix: each plane is the
		/// fourth column plus or minus the first (left/right), second (bottom/top) or third
		/// (near/far) column. A point counts as inside a plane when its dot product with it is
		/// non-negative. Writes into the existing RxPlane objects, so the list must already hold
		/// six planes.
		/// </summary>
		public static void CreateFrustumPlanes(Vector<RxPlane> frustumPlanes, RxMatrix4x4 viewProjMatrix)
		{
			{
				//Rx: left clipping plane
				RxPlane plane = frustumPlanes[0];
				plane.v.x = viewProjMatrix.m03 + viewProjMatrix.m00;
				plane.v.y = viewProjMatrix.m13 + viewProjMatrix.m10;
				plane.v.z = viewProjMatrix.m23 + viewProjMatrix.m20;
				plane.v.w = viewProjMatrix.m33 + viewProjMatrix.m30;
			}
			{
				//Rx: right clipping plane
				RxPlane plane = frustumPlanes[1];
				plane.v.x = viewProjMatrix.m03 - viewProjMatrix.m00;
				plane.v.y = viewProjMatrix.m13 - viewProjMatrix.m10;
				plane.v.z = viewProjMatrix.m23 - viewProjMatrix.m20;
				plane.v.w = viewProjMatrix.m33 - viewProjMatrix.m30;
			}
			{
				//Rx: bottom clipping plane
				RxPlane plane = frustumPlanes[2];
				plane.v.x = viewProjMatrix.m03 + viewProjMatrix.m01;
				plane.v.y = viewProjMatrix.m13 + viewProjMatrix.m11;
				plane.v.z = viewProjMatrix.m23 + viewProjMatrix.m21;
				plane.v.w = viewProjMatrix.m33 + viewProjMatrix.m31;
			}
			{
				//Rx: top clipping plane
				RxPlane plane = frustumPlanes[3];
				plane.v.x = viewProjMatrix.m03 - viewProjMatrix.m01;
				plane.v.y = viewProjMatrix.m13 - viewProjMatrix.m11;
				plane.v.z = viewProjMatrix.m23 - viewProjMatrix.m21;
				plane.v.w = viewProjMatrix.m33 - viewProjMatrix.m31;
			}
			{
				//Rx: near clipping plane
				RxPlane plane = frustumPlanes[4];
				plane.v.x = viewProjMatrix.m03 + viewProjMatrix.m02;
				plane.v.y = viewProjMatrix.m13 + viewProjMatrix.m12;
				plane.v.z = viewProjMatrix.m23 + viewProjMatrix.m22;
				plane.v.w = viewProjMatrix.m33 + viewProjMatrix.m32;
			}
			{
				//Rx: far clipping plane
				RxPlane plane = frustumPlanes[5];
				plane.v.x = viewProjMatrix.m03 - viewProjMatrix.m02;
				plane.v.y = viewProjMatrix.m13 - viewProjMatrix.m12;
				plane.v.z = viewProjMatrix.m23 - viewProjMatrix.m22;
				plane.v.w = viewProjMatrix.m33 - viewProjMatrix.m32;
			}

			// Normalizing the planes lets Distance be compared against a sphere radius and against
			// the fixed tolerance in IsPointInFrustum.
			for (uint i = 0; i < 6; ++i)
			{
				frustumPlanes[i].Normalize();
			}
		}

		/// <summary>
		/// Rebuilds every cached value in dependency order: view and projection first, then their
		/// product and its viewport variant, then transposes and inverses, then axes and position
		/// from the view matrix, and finally the planes from the product.
		/// </summary>
		public virtual void Update()
		{
			RxMatrix4x4 inverseSceneTransform = this.inverseSceneTransform;
			// Reading lens.matrix rebuilds the lens projection if a lens setter changed it since
			// the last read.
			RxMatrix4x4 projMatrix = lens.matrix;

			m_viewMatrix.Copy(inverseSceneTransform);
			m_projMatrix.Copy(projMatrix);
			RxMatrix4x4.Mul4x4(m_viewProjMatrix, m_viewMatrix, m_projMatrix);

			// The viewport variant scales the projected x,y by the stored factors and then shifts
			// them by the stored offsets.
			m_viewProjViewportMatrix.Copy(m_viewProjMatrix);
			m_viewProjViewportMatrix.PostMulScale(m_viewportScaleOffset.x, m_viewportScaleOffset.y, 1);
			m_viewProjViewportMatrix.PostMulTranslate(m_viewportScaleOffset.z, m_viewportScaleOffset.w, 0);

			m_viewMatrixTransposed.Transpose(m_viewMatrix);
			m_projMatrixTransposed.Transpose(m_projMatrix);
			m_viewProjMatrixTransposed.Transpose(m_viewProjMatrix);
			m_viewProjViewportMatrixTransposed.Transpose(m_viewProjViewportMatrix);

			// The view matrix is inverted with InverseRT4x3, treating it as rotation plus
			// translation, while projection and the combined matrix use a full 4x4 inverse.
			m_viewMatrixInverse.InverseRT4x3(m_viewMatrix);
			m_projMatrixInverse.Inverse4x4(m_projMatrix);
			m_viewProjMatrixInverse.Inverse4x4(m_viewProjMatrix);

			m_pitchMatrix.RotateX(rotationX);//Rx: need it seperate for bill boarding voxels

			m_xAxis.x = m_viewMatrix.m00;
			m_xAxis.y = m_viewMatrix.m10;
			m_xAxis.z = m_viewMatrix.m20;

			m_yAxis.x = m_viewMatrix.m01;
			m_yAxis.y = m_viewMatrix.m11;
			m_yAxis.z = m_viewMatrix.m21;

			m_zAxis.x = m_viewMatrix.m02;
			m_zAxis.y = m_viewMatrix.m12;
			m_zAxis.z = m_viewMatrix.m22;
			
			// The view translation is negated and rotated back through the axes, undoing a rigid
			// view transform: identity rotation with translation (0,0,500) gives position
			// (0,0,-500).
			double tx = -m_viewMatrix.m30;
			double ty = -m_viewMatrix.m31;
			double tz = -m_viewMatrix.m32;
			m_position.x = (float)(tx * m_xAxis.x + ty * m_yAxis.x + tz * m_zAxis.x);
			m_position.y = (float)(tx * m_xAxis.y + ty * m_yAxis.y + tz * m_zAxis.y);
			m_position.z = (float)(tx * m_xAxis.z + ty * m_yAxis.z + tz * m_zAxis.z);

			// Planes come last because they read the freshly built view-projection product.
			CreateFrustumPlanes(m_frustumPlanes, m_viewProjMatrix);
		}

		/// <summary>
		/// Projects a point through the view-projection matrix, divides by w, and maps normalised
		/// x,y into the pixel rectangle (x, y, width, height); z keeps its normalised value. With
		/// width 800 and x 0, normalised x of -1, 0 and +1 lands at 0, 400 and 800; normalised y of
		/// +1 lands at y and -1 at y + height. A w of 0 makes invW infinite.
		/// </summary>
		public virtual void TransformToViewport(RxVector4 dstPos, RxVector4 srcPos, double x, double y, double width, double height)
		{
			//Rx: UI transform normalized -1..+1, -Y at top
			RxVector4.MulMatrix4x4(dstPos, srcPos, m_viewProjMatrix);

			double invW = 1 / dstPos.w;
			dstPos.x = (float)(dstPos.x * invW);
			dstPos.y = (float)(dstPos.y * invW);
			dstPos.z = (float)(dstPos.z * invW);
			dstPos.w = 1;

			dstPos.x = (float)((0.5 + 0.5 * dstPos.x) * width + x);
			dstPos.y = (float)((0.5 - 0.5 * dstPos.y) * height + y);
		}

		/// <summary>
		/// Takes a normalised clip-space point back to world space: negate y, apply the inverse
		/// projection, divide by w, then apply the inverse view. The y negation writes into srcPos,
		/// so the caller's vector comes back changed.
		/// </summary>
		public virtual void TransformFrustumToWorld(RxVector4 dstPos, RxVector4 srcPos)
		{
			//Rx: inverse voxel frustum transform for 2D dit sprite positions
			srcPos.y = -srcPos.y;
			RxVector4.MulMatrix4x4(dstPos, srcPos, m_projMatrixInverse);

			double invW = 1 / dstPos.w;
			dstPos.x = (float)(dstPos.x * invW);
			dstPos.y = (float)(dstPos.y * invW);
			dstPos.z = (float)(dstPos.z * invW);
			dstPos.w = 1;

			RxVector4.MulMatrix4x4(dstPos, dstPos, m_viewMatrixInverse);
		}

		/// <summary>
		/// Returns false as soon as the point lies more than 0.01 behind any plane, so points on a
		/// boundary or just outside it still count as inside.
		/// </summary>
		public virtual bool IsPointInFrustum(RxVector4 point)
		{
			for (int i = 0; i < 6; ++i)
			{
				double distance = m_frustumPlanes[i].Distance(point);

				if (distance < -0.01)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Tests a sphere, optionally placed by a local-to-world matrix, against every plane and
		/// rejects it only if it lies wholly behind one plane, so a sphere outside the frustum near
		/// a corner can still pass. The centre is written into m_cornerPoints[0], which
		/// IsBoundingBoxInFrustum later overwrites.
		/// </summary>
		public virtual bool IsSphereInFrustum(double x, double y, double z, double radius, RxMatrix4x4 matrix)
		{
			RxVector4 center = m_cornerPoints[0];
			center.x = (float)(x);
			center.y = (float)(y);
			center.z = (float)(z);

			if (matrix != null)
			{
				RxVector4.MulMatrix4x3W1(center, center, matrix);

				// Scale factors are the lengths of the matrix's first three rows, and the radius
				// grows by the largest of them so a non-uniformly scaled sphere stays enclosed;
				// rows of length 2, 1 and 3 turn a radius of 4 into 12.
				double scaleXSq = matrix.m00 * matrix.m00 + matrix.m01 * matrix.m01 + matrix.m02 * matrix.m02;
				double scaleYSq = matrix.m10 * matrix.m10 + matrix.m11 * matrix.m11 + matrix.m12 * matrix.m12;
				double scaleZSq = matrix.m20 * matrix.m20 + matrix.m21 * matrix.m21 + matrix.m22 * matrix.m22;

				double maxScaleSq = RxMath.MaxNumber(RxMath.MaxNumber(scaleXSq, scaleYSq), scaleZSq);
				radius *= Math.sqrt(maxScaleSq);
			}
			for (uint i = 0; i < 6; ++i)
			{
				if (m_frustumPlanes[i].Distance(center) + radius < 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Culls a box in two stages: first a cheap sphere test with the box's centre and radius,
		/// then the eight corners, placed by the optional matrix, against each plane. The box is
		/// rejected when all eight corners lie behind one plane; a box outside the frustum near a
		/// corner can still pass.
		/// </summary>
		public virtual bool IsBoundingBoxInFrustum(AxisAlignedBoundingBox bbox, RxMatrix4x4 matrix)
		{
			// Guards against buffers shorter than the loops below index; with the sizes set in the
			// constructor these checks always pass.
			if (m_cornerPoints.length < 8)
			{
				return false;
			}
			if (m_cornerDiagScales.length < 8)
			{
				return false;
			}
			if (m_frustumPlanes.length < 6)
			{
				return false;
			}

			if (!IsSphereInFrustum(bbox._centerX, bbox._centerY, bbox._centerZ, bbox._radius, matrix))
			{
				return false;
			}

			uint i = 0;
			uint j;
			for (; i < 8; ++i)
			{
				RxVector4 corner = m_cornerPoints[i];
				RxVector4 diagScale = m_cornerDiagScales[i];

				// Each corner is the centre plus the sign times the half extent: centre (0,0,0),
				// half extents (1,2,3) and index 3 (+1,+1,-1) give (1,2,-3).
				corner.x = (float)(bbox._centerX + diagScale.x * bbox._halfExtentsX);
				corner.y = (float)(bbox._centerY + diagScale.y * bbox._halfExtentsY);
				corner.z = (float)(bbox._centerZ + diagScale.z * bbox._halfExtentsZ);

				if (matrix != null)
				{
					RxVector4.MulMatrix4x3W1(corner, corner, matrix);
				}
			}

			for (j = 0; j < 6; ++j)
			{
				i = 0;
				for (; i < 8; ++i)
				{
					RxVector4 corner = m_cornerPoints[i];

					if (m_frustumPlanes[j].Distance(corner) >= 0)
					{
						break;
					}
				}

				// The inner loop breaks on the first corner on or in front of the plane, so i
				// reaching 8 means every corner is behind it.
				if (i == 8)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// These getters return the live cached instances, current as of the last Update.
		/// </summary>
		public virtual RxVector4 GetPosition()
		{
			return m_position;
		}

		public virtual RxVector4 GetXAxis()
		{
			return m_xAxis;
		}

		public virtual RxVector4 GetYAxis()
		{
			return m_yAxis;
		}

		public virtual RxVector4 GetZAxis()
		{
			return m_zAxis;
		}

		public virtual RxMatrix4x4 GetViewMatrix()
		{
			return m_viewMatrix;
		}

		public virtual RxMatrix4x4 GetProjMatrix()
		{
			return m_projMatrix;
		}

		public virtual RxMatrix4x4 GetViewProjMatrix()
		{
			return m_viewProjMatrix;
		}

		public virtual RxMatrix4x4 GetViewProjViewportMatrix()
		{
			return m_viewProjViewportMatrix;
		}

		public virtual RxMatrix4x4 GetViewMatrixTransposed()
		{
			return m_viewMatrixTransposed;
		}

		public virtual RxMatrix4x4 GetProjMatrixTransposed()
		{
			return m_projMatrixTransposed;
		}

		public virtual RxMatrix4x4 GetViewProjMatrixTransposed()
		{
			return m_viewProjMatrixTransposed;
		}

		public virtual RxMatrix4x4 GetViewProjViewportMatrixTransposed()
		{
			return m_viewProjViewportMatrixTransposed;
		}

		public virtual RxMatrix4x4 GetViewMatrixInverse()
		{
			return m_viewMatrixInverse;
		}

		public virtual RxMatrix4x4 GetProjMatrixInverse()
		{
			return m_projMatrixInverse;
		}

		public virtual RxMatrix4x4 GetViewProjMatrixInverse()
		{
			return m_viewProjMatrixInverse;
		}

		/// <summary>
		/// Rotation about x built from the inherited rotationX at the last Update.
		/// </summary>
		public virtual RxMatrix4x4 GetPitchMatrix()
		{
			return m_pitchMatrix;
		}

		/// <summary>
		/// Stores a rectangle whose coordinates are treated as fractions in 0..1 (null resets it to
		/// the full unit square) and turns it into a scale and offset that map normalised -1..+1
		/// coordinates onto it. A rect at x 0.5 with width 0.5 gives x scale 0.5 and x offset
		/// 2*(0.5+0.25)-1 = 0.5, so the image lands in the right half. Without flipY the y scale
		/// and offset are negated. The viewport matrix is rebuilt from the current product, and
		/// Update reuses the stored values.
		/// </summary>
		public virtual void SetViewportRect(Rectangle viewportRect, bool flipY)
		{
			if (viewportRect != null)
			{
				m_viewportRect.copyFrom(viewportRect);
			}
			else
			{
				m_viewportRect.x = 0;
				m_viewportRect.y = 0;
				m_viewportRect.width = 1;
				m_viewportRect.height = 1;
			}

			m_viewportScaleOffset.x = (float)(m_viewportRect.width);
			m_viewportScaleOffset.y = (float)(m_viewportRect.height);
			m_viewportScaleOffset.z = (float)(2 * (m_viewportRect.x + 0.5 * m_viewportRect.width) - 1);
			m_viewportScaleOffset.w = (float)(1 - 2 * (m_viewportRect.y + 0.5 * m_viewportRect.height));

			if (!flipY)
			{
				m_viewportScaleOffset.y = (float)(-m_viewportScaleOffset.y);
				m_viewportScaleOffset.w = (float)(-m_viewportScaleOffset.w);
			}

			m_viewProjViewportMatrix.Copy(m_viewProjMatrix);
			m_viewProjViewportMatrix.PostMulScale(m_viewportScaleOffset.x, m_viewportScaleOffset.y, 1);
			m_viewProjViewportMatrix.PostMulTranslate(m_viewportScaleOffset.z, m_viewportScaleOffset.w, 0);

			m_viewProjViewportMatrixTransposed.Transpose(m_viewProjViewportMatrix);
		}

		/// <summary>
		/// Recomputes only the y scale and offset from the stored rectangle, so the flip can be
		/// toggled without passing the rect again; x keeps the values from the last
		/// SetViewportRect.
		/// </summary>
		public virtual void SetViewportYAxis(bool flipY)
		{
			double scaleY = m_viewportRect.height;
			double offsetY = 1 - 2 * (m_viewportRect.y + 0.5 * m_viewportRect.height);

			if (flipY)
			{
				m_viewportScaleOffset.y = (float)(scaleY);
				m_viewportScaleOffset.w = (float)(offsetY);
			}
			else
			{
				m_viewportScaleOffset.y = (float)(-scaleY);
				m_viewportScaleOffset.w = (float)(-offsetY);
			}

			m_viewProjViewportMatrix.Copy(m_viewProjMatrix);
			m_viewProjViewportMatrix.PostMulScale(m_viewportScaleOffset.x, m_viewportScaleOffset.y, 1);
			m_viewProjViewportMatrix.PostMulTranslate(m_viewportScaleOffset.z, m_viewportScaleOffset.w, 0);

			m_viewProjViewportMatrixTransposed.Transpose(m_viewProjViewportMatrix);
		}

		public virtual Rectangle GetViewportRect()
		{
			return m_viewportRect;
		}

		public virtual RxVector4 GetViewportScaleOffset()
		{
			return m_viewportScaleOffset;
		}

		/// <summary>
		/// Returns the live plane list in the order left, right, bottom, top, near, far.
		/// </summary>
		public virtual Vector<RxPlane> GetFrustumPlanes()
		{
			return m_frustumPlanes;
		}
	}
}
