using _root;
using away3d.containers;
using away3d.library.assets;
using engine.graphics;
using engine.graphics.animation;
using engine.graphics.camera;
using engine.graphics.material;
using engine.math;

namespace away3d
{
	/// <summary>
	/// A drawable node made of submeshes, one per sub-geometry, which use their own material or
	/// the mesh's. The mesh owns its material and its submeshes' own materials; its bounds are the
	/// union of the sub-geometry boxes, animated ones when the mesh is skinned.
	/// </summary>
	public class Mesh : ObjectContainer3D, IAsset
	{
		private RxMaterial m_material;
		private Vector<SubMesh> m_subMeshes;
		private RxSkeletonAnimationState m_animationState;
		private AxisAlignedBoundingBox m_bounds;

		public Mesh(RxMaterial material = null)
		{
			m_material = material;
			m_subMeshes = new Vector<SubMesh>(0, false);
			m_animationState = null;
			m_bounds = new AxisAlignedBoundingBox();
		}

		public virtual string assetType
		{
			get { return AssetType.MESH; }
		}

		/// <summary>
		/// Assigning a new material deletes the previous one.
		/// </summary>
		public virtual RxMaterial material
		{
			get { return m_material; }
			set
			{
				if (value == m_material) return;
				if (m_material != null) m_material.Delete();
				m_material = value;
			}
		}

		public virtual Vector<SubMesh> subMeshes
		{
			get { return m_subMeshes; }
		}

		/// <summary>
		/// The skeleton pose that skins this mesh; null when it is not animated.
		/// </summary>
		public virtual RxSkeletonAnimationState animationState
		{
			get { return m_animationState; }
			set { m_animationState = value; }
		}

		public virtual AxisAlignedBoundingBox bounds
		{
			get { return m_bounds; }
		}

		/// <summary>
		/// Adds a submesh drawing the geometry (the submesh takes a reference to it) and grows the
		/// bounds by the geometry's box, which must already be set.
		/// </summary>
		public virtual SubMesh addSubGeometry(SubGeometry subGeometry)
		{
			SubMesh subMesh = new SubMesh(subGeometry, this);
			m_subMeshes.push(subMesh);
			UpdateBBox(false, 0);
			return subMesh;
		}

		/// <summary>
		/// A second mesh drawing the same geometry with instances of the materials, so passes and
		/// colours can be changed per instance. Transform, visibility, bounds and submesh IDs are
		/// copied; the skeleton pose is not.
		/// </summary>
		public virtual Mesh GetInstance()
		{
			Mesh result = new Mesh(m_material == null ? null : m_material.Instance(true));
			for (int i = 0; i < m_subMeshes.length; ++i)
			{
				SubMesh src = m_subMeshes[i];
				SubMesh dst = new SubMesh(src.subGeometry, result);
				RxMaterial ownMaterial = src.material;
				if (ownMaterial != null && ownMaterial != m_material)
				{
					dst.material = ownMaterial.Instance(true);
				}
				dst.SetID(src.GetID());
				result.m_subMeshes.push(dst);
			}
			result.transform = transform;
			result.visible = visible;
			AxisAlignedBoundingBox b = m_bounds;
			result.m_bounds.fromExtremes(b._centerX - b._halfExtentsX, b._centerY - b._halfExtentsY, b._centerZ - b._halfExtentsZ,
				b._centerX + b._halfExtentsX, b._centerY + b._halfExtentsY, b._centerZ + b._halfExtentsZ);
			return result;
		}

		/// <summary>
		/// Recomputes the bounds. With animate set and a skeleton pose present, each skinned
		/// sub-geometry first moves its box with the pose (from its joint spheres), and the union
		/// of those boxes is taken; otherwise the union of the bind-pose boxes. The flags give no
		/// further choice for this computation.
		/// </summary>
		public virtual void UpdateBBox(bool animate, uint flags)
		{
			double minX = double.PositiveInfinity, minY = double.PositiveInfinity, minZ = double.PositiveInfinity;
			double maxX = double.NegativeInfinity, maxY = double.NegativeInfinity, maxZ = double.NegativeInfinity;
			bool any = false;

			for (int i = 0; i < m_subMeshes.length; ++i)
			{
				SubGeometry geometry = m_subMeshes[i].subGeometry;
				if (geometry == null)
				{
					continue;
				}

				AxisAlignedBoundingBox box = geometry.GetBBox();
				SkinnedSubGeometry skinned = geometry as SkinnedSubGeometry;
				if (animate && m_animationState != null && skinned != null && skinned.GetPrimaryJointBounds() != null)
				{
					skinned.AnimateBBoxFromBoundingSpheres(m_animationState);
					box = skinned.GetAnimBBox();
				}
				if (box == null)
				{
					continue;
				}

				any = true;
				if (box._centerX - box._halfExtentsX < minX) minX = box._centerX - box._halfExtentsX;
				if (box._centerY - box._halfExtentsY < minY) minY = box._centerY - box._halfExtentsY;
				if (box._centerZ - box._halfExtentsZ < minZ) minZ = box._centerZ - box._halfExtentsZ;
				if (box._centerX + box._halfExtentsX > maxX) maxX = box._centerX + box._halfExtentsX;
				if (box._centerY + box._halfExtentsY > maxY) maxY = box._centerY + box._halfExtentsY;
				if (box._centerZ + box._halfExtentsZ > maxZ) maxZ = box._centerZ + box._halfExtentsZ;
			}

			if (any)
			{
				m_bounds.fromExtremes(minX, minY, minZ, maxX, maxY, maxZ);
			}
			else
			{
				m_bounds.fromExtremes(0, 0, 0, 0, 0, 0);
			}
		}

		/// <summary>
		/// Queues every submesh with the passes of its material that belong to the requested group
		/// (translucent or opaque) and returns how many were queued.
		/// </summary>
		public virtual uint AddRenderable(Stage3DProxy stage3DProxy, uint pipelineStage, bool translucent)
		{
			uint added = 0;
			for (int i = 0; i < m_subMeshes.length; ++i)
			{
				SubMesh subMesh = m_subMeshes[i];
				RxMaterial material = subMesh.material;
				if (material != null)
				{
					added += material.AddRenderable(stage3DProxy, subMesh, pipelineStage, translucent);
				}
			}
			return added;
		}

		/// <summary>
		/// Draws the mesh bounds, grown by boundsScale, as a box (showBBox) or a sphere.
		/// </summary>
		public virtual void RenderMeshBounds(Stage3DProxy stage3DProxy, RxDebugRender debugRender, RxCamera3D camera, RxVector4 color, double boundsScale, bool showBBox)
		{
			RenderBox(stage3DProxy, debugRender, camera, color, m_bounds, boundsScale, showBBox);
		}

		/// <summary>
		/// Draws each sub-geometry's box, the animated one for skinned geometry of an animated
		/// mesh.
		/// </summary>
		public virtual void RenderSubMeshBounds(Stage3DProxy stage3DProxy, RxDebugRender debugRender, RxCamera3D camera, RxVector4 color, double boundsScale, bool showBBox)
		{
			for (int i = 0; i < m_subMeshes.length; ++i)
			{
				SubGeometry geometry = m_subMeshes[i].subGeometry;
				if (geometry == null)
				{
					continue;
				}
				SkinnedSubGeometry skinned = geometry as SkinnedSubGeometry;
				AxisAlignedBoundingBox box = (m_animationState != null && skinned != null) ? skinned.GetAnimBBox() : geometry.GetBBox();
				if (box != null)
				{
					RenderBox(stage3DProxy, debugRender, camera, color, box, boundsScale, showBBox);
				}
			}
		}

		/// <summary>
		/// Deletes the submeshes (releasing their geometry) and the material. Safe to call more
		/// than once.
		/// </summary>
		public override void Delete()
		{
			if (m_subMeshes != null)
			{
				for (int i = 0; i < m_subMeshes.length; ++i)
				{
					m_subMeshes[i].Delete();
				}
				m_subMeshes.length = 0;
			}
			if (m_material != null)
			{
				m_material.Delete();
				m_material = null;
			}
			m_animationState = null;
			base.Delete();
		}

		private void RenderBox(Stage3DProxy stage3DProxy, RxDebugRender debugRender, RxCamera3D camera, RxVector4 color, AxisAlignedBoundingBox box, double boundsScale, bool showBBox)
		{
			// The debug shapes are unit sized and centred on the origin.
			RxMatrix4x4 matrix = RxMatrix4x4.PoolAlloc();
			matrix.Scale(2.0 * box._halfExtentsX * boundsScale, 2.0 * box._halfExtentsY * boundsScale, 2.0 * box._halfExtentsZ * boundsScale);
			matrix.PostMulTranslate(box._centerX, box._centerY, box._centerZ);
			RxMatrix4x4.Mul4x3(matrix, matrix, sceneTransform);

			if (showBBox)
				debugRender.DrawCube(stage3DProxy, camera, matrix, color);
			else
				debugRender.DrawSphere(stage3DProxy, camera, matrix, color);

			RxMatrix4x4.PoolFree(matrix);
		}
	}
}
