/*
 * Holds a scene container's mesh, skeleton, skeleton animation state, animator and animation
 * sequences. parse hands the bytes to an RxRUMParser whose callback, onAssetComplete, stores mesh,
 * skeleton and animation assets and records every asset it receives in m_loadedAssets. Delete
 * deletes or releases those assets. UpdateAnimationData, also used by Copy, rebuilds the animation
 * setup for a skeleton and checks the mesh, so m_mesh must be set first. Rendering, bounds and
 * material traversals recurse into RxModelBase children only when this model has a mesh. m_id
 * selects this model's bit in node ID masks.
 */
using System;
using System.Runtime.CompilerServices;

using flash.utils;
using _root;
using away3d;
using away3d.containers;
using away3d.library.assets;
using away3d.skeleton;
using engine.asset;
using engine.core;
using engine.graphics.camera;
using engine.graphics.material;
using engine.math;
using PlayScript.DynamicRuntime;

namespace engine.graphics
{
	public class RxModelBase : ObjectContainer3D
	{
		/// <summary>
		/// Sum of sub-geometry GPU sizes from CreateGPUResources, while m_size holds the byte
		/// length of the data given to parse.
		/// </summary>
		protected uint m_gpuSize;
        protected Mesh m_mesh;
        protected away3d.SmoothSkeletonAnimator m_skelAnimator;
        protected away3d.skeleton.Skeleton m_skeleton;
        protected animation.RxSkeletonAnimationState m_skeletonAnimState;
        protected Vector<away3d.skeleton.SkeletonAnimationSequence> m_anims; // if set, then renderer anims through this array
        protected Vector<away3d.skeleton.SkeletonAnimationSequence> m_animsLoaded; // anims loaded through asset system, need to delete those
        protected asset.RxAssetManager m_assetManager;
        protected uint m_id;
        protected Vector<object> m_loadedAssets; // assets that are still referenced by mesh/materials/animations
        protected int m_size;
        protected string m_url;
        protected bool m_visible;
        protected bool m_animated;

        public RxModelBase()
		{
			m_loadedAssets = new Vector<object>(0, false);
		}

		public virtual Vector<away3d.skeleton.SkeletonAnimationSequence> anims
		{
			get {
				// An explicitly set list from UpdateAnimationData wins over the sequences loaded
				// by the parser.
				return m_anims == null ? m_animsLoaded : m_anims;
			}
		}

		public virtual away3d.Mesh mesh
		{
			get {
				return m_mesh;
			}
		}

		public virtual away3d.SmoothSkeletonAnimator skelAnimator
		{
			get {
				return m_skelAnimator;
			}
		}

        public virtual engine.graphics.animation.RxSkeletonAnimationState skeletonAnimState
        {
            get {
                return m_skeletonAnimState;
            }
        }

		/// <summary>
		/// The skeleton reference is only dropped, while the mesh, loaded animations, animator and
		/// animation state are deleted. m_loadedAssets is left null.
		/// </summary>
		public override void Delete()
		{
			if (m_mesh != null)
			{
				m_mesh.Delete();
				m_mesh = null;
			}

			m_size = 0;
			m_gpuSize = 0;

			DeleteAnims();

			if (m_skelAnimator != null)
			{
				m_skelAnimator.Delete();
				m_skelAnimator = null;
			}

			if (m_skeletonAnimState != null)
			{
				m_skeletonAnimState.Delete();
				m_skeletonAnimState = null;
			}

			if (m_skeleton != null)
			{
				m_skeleton = null;
			}

			m_id = 0;

			if (m_loadedAssets != null)
			{
				foreach(dynamic asset in m_loadedAssets)
				{
					if (asset != null)
					{ 
						// An IAsset is deleted directly; an RxAsset gives its reference back to
						// the manager, or is unloaded when there is no manager.
						if (asset is IAsset)
						{
							((IAsset)asset).Delete();
						}
						else if (asset is engine.asset.RxAsset)
						{
							RxAsset rxAsset = (RxAsset)asset;
							if (m_assetManager != null)
								m_assetManager.ReleaseAssetReference(rxAsset);
							else
								rxAsset.Unload();
						}
					}
				}
				m_loadedAssets = null;
			}
			
			m_visible = false;
			m_animated = false;
		}

		/// <summary>
		/// Adds one manager reference per RxAsset, matching the one release per RxAsset that Delete
		/// performs when a manager is set.
		/// </summary>
		public virtual void AddReferenceToManagedAssets()
		{
			if (m_assetManager != null)
			{
				foreach (dynamic asset in m_loadedAssets)
				{
					if (asset is engine.asset.RxAsset)
						m_assetManager.AddAssetReference((RxAsset)asset);
				}
			}
		}

		// adds the mesh of the model to the ready-to-draw list
		public virtual uint AddRenderableModel(Stage3DProxy stage3DProxy, camera.RxCamera3D camera, uint pipelineStage, bool translucent)
		{
			// Children are visited only when this model has a mesh, so a mesh-less model adds 0
			// and hides its whole subtree.
			uint added = 0;

			if (m_mesh != null)
			{
				added += this.m_mesh.AddRenderable(stage3DProxy, pipelineStage, translucent);

				for (int i = 0; i < this.numChildren; i++)
				{
					RxModelBase model = getChildAt((uint)i) as RxModelBase;
					if (model != null)
						added += model.AddRenderableModel(stage3DProxy, camera, pipelineStage, translucent);
				}
			}

			return added;
		}

		public virtual uint CreateGPUResources(Stage3DProxy stage3DProxy)
		{
            // Reset first, so a model without a mesh or submeshes reports a GPU size of 0.
            m_gpuSize = 0;

			if (m_mesh == null)
                return 0;

            Vector<SubMesh> subMeshArray = m_mesh.subMeshes;
			if (subMeshArray == null)
                return 0;

            foreach (var subMesh in subMeshArray)
			{
				this.m_gpuSize += subMesh.subGeometry.CreateGPUResources(stage3DProxy);
			}

            return this.m_gpuSize;
		}

        /// <summary>
        /// The root flag is the top bit and the child flag covers the lower 31 bits; node masks use
        /// 1 &lt;&lt; m_id, so ids 0 to 30 stay under the child flag.
        /// </summary>
        public const uint TRAVERSE_ALL_MATERIALS = 0xffffffff; // traverses all materials in all submeshes AND the rooot material
        public const uint TRAVERSE_CHILD_MATERIALS = 0x7fffffff; // traverses all the child materials of all submeshes
        public const uint TRAVERSE_ROOT_MATERIALS = 0x80000000; // traverses root submesh materials

        public virtual void ForAllMaterials(core.RxCallback callback, uint nodeIDsMask, uint subMeshIDsMask = uint.MaxValue)
        {
            RxMaterial rootMaterial = null;

            if (m_mesh != null)
            {
                // run the callback for all submeshes
                if (0 != ( nodeIDsMask & ((uint)1 << (int)m_id | TRAVERSE_ROOT_MATERIALS) ) )
                {
                    // The root material runs only when subMeshIDsMask has the top bit set. Submesh
                    // materials equal to it are skipped below, so it is not called twice.
                    if ((subMeshIDsMask & TRAVERSE_ROOT_MATERIALS) != 0)
                    {
                        rootMaterial = this.m_mesh.material;
                        if (rootMaterial != null)
                            ((dynamic)callback.m_function)(callback, rootMaterial);
                    }
                        
                    foreach (SubMesh subMesh in m_mesh.subMeshes)
                    {
                        RxMaterial material = subMesh.material;
                        // Submesh ID n needs bit n of subMeshIDsMask; a null material or one equal
                        // to the root material is skipped.
                        if (material != null && material != rootMaterial && 0 != ( subMeshIDsMask & (1 << (int)subMesh.GetID())) ) 
                            ((dynamic)callback.m_function)(callback, material);
                    }
                }

                // handle all children
                for (int i = 0; i < this.numChildren; i++)
                {
                    RxModelBase model = getChildAt((uint)i) as RxModelBase;
                    // A child is recursed into only if its own id bit is set; the same masks are
                    // passed down unchanged.
                    if (model != null && 0 != (nodeIDsMask & ( 1 << (int)model.m_id) ) )
                    {
                        model.ForAllMaterials(callback, nodeIDsMask, subMeshIDsMask);
                    }
                }
            }
        }
		
		public virtual bool RayIntersectsModel(RxVector4 dstDirLenSqr, RxVector4 pos, RxVector4 dir, double boundsScale)
		{
			if (RayIntersectsModelRoot(dstDirLenSqr, pos, dir, boundsScale))
				return true;
			
			return false;
		}
		
		/// <summary>
		/// Tests only the mesh's overall bounds in scene space, giving false when there is no mesh
		/// or no bounds.
		/// </summary>
		public virtual bool RayIntersectsModelRoot(RxVector4 dstDirLenSqr, RxVector4 pos, RxVector4 dir, double boundsScale)
		{
			var intersects = false;

			if (m_mesh != null)
			{
				var bounds = m_mesh.bounds;
				if (bounds != null)
				{
					intersects = bounds.RayIntersectsBounds(dstDirLenSqr, pos, dir, m_mesh.sceneTransform, boundsScale);
				}
			}

			return intersects;
		}
		
		public virtual bool RayIntersectsModelSubGeoms(RxVector4 dstDirLenSqr, RxVector4 pos, RxVector4 dir, double boundsScale)
		{
			if (m_mesh != null)
			{
				away3d.AxisAlignedBoundingBox subGeomBBox;
				Vector<SubMesh> subMeshArray = m_mesh.subMeshes;
				uint subMeshIndex;
				uint jointIndex;
				RxMatrix4x4 meshMtx = m_mesh.sceneTransform;

				// Animated models test each skinned submesh's primary-joint boxes in the current
				// pose; others test each sub-geometry box against the mesh transform.
				if (this.m_animated)
				{
					animation.RxSkeletonAnimationState skelAnimState = m_mesh.animationState;
					if (skelAnimState != null)
					{
						uint currentPose = skelAnimState.GetSkeletonSpaceRotTransPtr(0);
						if (currentPose != 0x80000000)
						{
							// Both pooled matrices go back to the pool on the early hit return and
							// after the loop.
							RxMatrix4x4 jointMatrix = RxMatrix4x4.PoolAlloc();
							RxMatrix4x4 srcJointMatrix = RxMatrix4x4.PoolAlloc();
							for (subMeshIndex = 0; subMeshIndex < subMeshArray.length; ++subMeshIndex)
							{
								SkinnedSubGeometry skinnedGeom = subMeshArray[subMeshIndex].subGeometry as SkinnedSubGeometry;
								if (skinnedGeom != null)
								{
									Vector<uint> primaryIndices = skinnedGeom.GetPrimaryJointIndices();
									Vector<AxisAlignedBoundingBox> primaryBounds = skinnedGeom.GetPrimaryJointBounds();
									if (primaryIndices == null || primaryBounds == null)
										continue;

									for (jointIndex = 0; jointIndex < primaryBounds.length; ++jointIndex)
									{
										subGeomBBox = primaryBounds[jointIndex];
										uint jIndex = primaryIndices[jointIndex];
										uint pose = currentPose + jIndex*20;
										RxRot6Trans12Ptr.ConvertToMatrix4x4(pose, srcJointMatrix);
										// Combines the joint pose with the mesh scene transform,
										// so the joint's box is tested in scene space.
										RxMatrix4x4.Mul4x3(jointMatrix, srcJointMatrix, meshMtx);

										if (subGeomBBox.RayIntersectsBounds(dstDirLenSqr, pos, dir, jointMatrix, boundsScale))
										{
											RxMatrix4x4.PoolFree(srcJointMatrix);
											srcJointMatrix = null;

											RxMatrix4x4.PoolFree(jointMatrix);
											jointMatrix = null;
											return true;
										}
									}
								}
							}
							RxMatrix4x4.PoolFree(srcJointMatrix);
							srcJointMatrix = null;

							RxMatrix4x4.PoolFree(jointMatrix);
							jointMatrix = null;
						}
					}
				}
				else
				{
					for (subMeshIndex = 0; subMeshIndex < subMeshArray.length; ++subMeshIndex)
					{
						SubGeometry subGeom = subMeshArray[subMeshIndex].subGeometry;
						if (subGeom != null)
						{
							subGeomBBox = subGeom.GetBBox();
							// bind pose, no bone?
							if (subGeomBBox.RayIntersectsBounds(dstDirLenSqr, pos, dir, meshMtx, 1))
								return true;
						}
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Debug drawing of mesh bounds; children are drawn only with showChildren and only when
		/// this model has a mesh.
		/// </summary>
		public virtual void RenderMeshBounds(Stage3DProxy stage3DProxy, RxDebugRender debugRender, RxCamera3D camera, RxVector4 color, double boundsScale, bool showBBox, bool showChildren)
		{
			if (m_mesh != null)
			{
				this.m_mesh.RenderMeshBounds(stage3DProxy, debugRender, camera, color, boundsScale, showBBox);

				if (showChildren)
				{
					for (int i = 0; i < this.numChildren; i++)
					{
						RxModelBase model = getChildAt((uint)i) as RxModelBase;
						if (model != null)
							model.RenderMeshBounds(stage3DProxy, debugRender, camera, color, boundsScale, showBBox, showChildren);
					}
				}
			}
		}

		/// <summary>
		/// Same traversal as RenderMeshBounds, but draws per-submesh bounds.
		/// </summary>
		public virtual void RenderSubMeshBounds(Stage3DProxy stage3DProxy, RxDebugRender debugRender, RxCamera3D camera, RxVector4 color, double boundsScale, bool showBBox, bool showChildren)
		{
			if (m_mesh != null)
			{
				this.m_mesh.RenderSubMeshBounds(stage3DProxy, debugRender, camera, color, boundsScale, showBBox);

				if (showChildren)
				{
					for (int i = 0; i < this.numChildren; i++)
					{
						RxModelBase model = getChildAt((uint)i) as RxModelBase;
						if (model != null)
							model.RenderSubMeshBounds(stage3DProxy, debugRender, camera, color, boundsScale, showBBox, showChildren);
					}
				}
			}
		}

		/// <summary>
		/// Stores the URL, data size and manager before parsing, because the parser reports each
		/// finished asset to onAssetComplete. The parser's result is returned.
		/// </summary>
		public virtual bool parse(flash.utils.ByteArray data, string url, uint numTangentVectors, asset.RxAssetManager assetManager, bool isAnimation)
		{
			m_url = url;
			m_size = (int)data.length;
			m_assetManager = assetManager;

            RxRUMParser parser = new RxRUMParser(url, (int)numTangentVectors, assetManager, isAnimation, new core.RxCallback(new Action<object>(onAssetComplete), null));
            return parser.Parse(data);
		}

		/// <summary>
		/// Returns false only for null inputs. A joint count mismatch is logged and processing goes
		/// on. A missing mesh or an unskinned first submesh clears m_animated, yet the call still
		/// returns true.
		/// </summary>
		public virtual bool UpdateAnimationData(Skeleton modelSkeleton, Vector<away3d.skeleton.SkeletonAnimationSequence> animSequences)
		{
			if (modelSkeleton == null || animSequences == null)
				return false;

			// make sure the model skeleton is the same as the anim skeleton!!
			if (animSequences.length > 0)
			{
				if (modelSkeleton.GetNumJoints() != animSequences[0].GetNumJoints())
				{
					RxLog.Error("The model skeleton and the animation skeleton don't match!", _root.Object_fn.Object(new string[] { "modelJoints", "animJoints" }, new object[] { modelSkeleton.GetNumJoints(), animSequences[0].GetNumJoints() }));
				}
			}

			// rebuild the whole skeleton bit system with the new skeleton
			SetSkeleton( modelSkeleton );

			// create the skeleton's smooth animator
			if (m_skelAnimator != null)
			{
				// An existing animator is replaced by the instance it returns; SetSkelAnimator
				// deletes the old one when the two differ.
				SetSkelAnimator((away3d.SmoothSkeletonAnimator)m_skelAnimator.GetInstance());
			}
			else
			{
				SetSkelAnimator( new away3d.SmoothSkeletonAnimator(m_skeletonAnimState));
			}

			// create animation list on animator
			if (m_anims != animSequences)
			{
				m_anims = animSequences;
				if (m_anims != null)
				{
					for (uint i=0; i < m_anims.length; ++i)
					{
						m_skelAnimator.addSequence(m_anims[i]);
					}
				}
			}

			m_animated = true;

			// animation?
			string firstAnimName = null;
			if (m_anims != null && m_anims.length > 0)
				firstAnimName = m_anims[0].name;

			if (m_mesh == null)
			{
				m_animated = false;	// who wants to animate an invisible mesh?
				RxLog.Error("RxModelBase.UpdateAnimationData(): we have animation data but no mesh", _root.Object_fn.Object(new string[] { "url", "firstAnimName" }, new object[] { m_url, firstAnimName }));
			}
			else
			{
				// set the anim state on the mesh
				m_mesh.animationState = m_skeletonAnimState;

				// we also need the passed skeleton to have the same number of joints as the skinning in the mesh vertex buffer
				// get the first sub geometry, shouldn't need to validate them all!
				if (m_mesh.subMeshes != null && m_mesh.subMeshes.length > 0 && !(m_mesh.subMeshes[0].subGeometry is SkinnedSubGeometry))
				{
					m_animated = false;
					RxLog.Error("RxModelBase.UpdateAnimationData(): we have animation data but our meshes aren't skinned", _root.Object_fn.Object(new string[] { "url", "firstAnimName" }, new object[] { m_url, firstAnimName }));
				}
			}

			return true;
		}

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
		public virtual void SetID(uint id)
		{
			m_id = id;
		}

		/// <summary>
		/// Deletes the previous mesh when a different one is set.
		/// </summary>
		public virtual void SetMesh(away3d.Mesh value)
		{
			if (m_mesh != value)
			{
				if (m_mesh != null)
				{
					m_mesh.Delete();
				}
				m_mesh = value;
			}
		}

		public virtual void SetMeshAsChild(away3d.Mesh value)
		{
			SetMesh( value );
			
			if (m_mesh != null)
			{
				this.addChild(m_mesh);
			}
		}

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
		public virtual void SetVisible(bool visible)
		{
			m_visible = visible;
		}

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
		public virtual uint GetGPUSize()
		{
			return m_gpuSize;
		}

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
		public virtual uint GetSize()
		{
			return (uint)m_size;
		}

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
		public virtual string GetURL()
		{
			return m_url;
		}

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
		public virtual Skeleton GetSkeleton()
		{
			return m_skeleton;
		}

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
		public virtual bool IsVisible()
		{
			return m_visible;
		}

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
		public virtual bool IsAnimated()
		{
			return m_animated;
		}

		public virtual bool GetJointSpaceMatrix(math.RxMatrix4x4 jointMatrix, uint joint)
		{
			if (m_skeletonAnimState == null)
				return false;
			
			return m_skeletonAnimState.GetJointSpaceMatrix(jointMatrix, joint);
		}

		public virtual uint GetJointIndex(uint jointID)
		{
			return 0;
		}

		/// <summary>
		/// Receives each parsed asset. The mesh is stored directly rather than through SetMesh, so
		/// no earlier mesh is deleted here. Every asset, whatever its type, is recorded for Delete.
		/// </summary>
		protected virtual void onAssetComplete(object asset) 
		{
			IAsset rumAsset = asset as IAsset;
			if (rumAsset != null)
			{
				switch (rumAsset.assetType)
				{
					case "mesh":
						this.m_mesh = (away3d.Mesh)rumAsset; // don't increase the ref count on this, it will be released in RxModelBase.Delete()
						break;

					case "material":
						// do nothing
						break;

					case "skeleton":
						SetSkeleton( (away3d.skeleton.Skeleton)rumAsset );
						break;

					case "animation":
						var animSequence = (away3d.skeleton.SkeletonAnimationSequence)rumAsset; // don't increase the ref count on this, it will be released in our Delete()
						if (m_animsLoaded == null)
							m_animsLoaded = new Vector<away3d.skeleton.SkeletonAnimationSequence>(0, false);
						m_animsLoaded.push(animSequence);
						break;

					default:
						break;
				}
			}

			// add a reference to this asset so it is not deleted until this model is cleared.  Done to avoid reloading in future, this should get unloaded
			// when the rum file is unloaded.
			m_loadedAssets.push(asset);
		}

		/// <summary>
		/// Only parser-loaded sequences are deleted; a list set through UpdateAnimationData is just
		/// dropped.
		/// </summary>
		protected virtual void DeleteAnims()
		{
			if (m_animsLoaded != null)
			{
				foreach (var anim in m_animsLoaded)
				{
					if (anim != null)
						anim.Delete();
				}
				m_animsLoaded = null;
			}
			m_anims = null;
		}

		protected virtual void SetSkelAnimator(away3d.SmoothSkeletonAnimator value)
		{
			if (m_skelAnimator != value)
			{
				if (m_skelAnimator != null)
				{
					m_skelAnimator.Delete();
				}
				m_skelAnimator = value;
			}
		}

		/// <summary>
		/// Setting the same skeleton keeps the current animation state. Otherwise the old state is
		/// deleted and a new one is built for a non-null skeleton.
		/// </summary>
		protected virtual void SetSkeleton(away3d.skeleton.Skeleton newSkeleton)
		{
			if (newSkeleton != m_skeleton)
			{
				if (m_skeletonAnimState != null)
				{
					m_skeletonAnimState.Delete();
					m_skeletonAnimState = null;
				}
				m_skeleton = newSkeleton;
				if (m_skeleton != null)
				{
					m_skeletonAnimState = new animation.RxSkeletonAnimationState(m_skeleton);
				}
			}
		}

		/// <summary>
		/// Shares the source's asset manager and adds an instance of its mesh as a child. When the
		/// source has no mesh, it returns before the sizes and id are copied.
		/// </summary>
		protected virtual void Copy(RxModelBase srcModel)
		{
			this.m_assetManager = srcModel.m_assetManager;

			if (srcModel.m_mesh == null)
				return;

			SetMesh(srcModel.m_mesh.GetInstance());
			this.addChild(m_mesh);

			if (srcModel.m_skeleton != null)
			{
				// note: UpdateAnimationData requires m_mesh to be set first for SkinnedSubGeometry check to pass
				this.UpdateAnimationData( srcModel.m_skeleton, srcModel.m_anims );
			}

			this.m_size = srcModel.m_size;
			this.m_gpuSize = srcModel.m_gpuSize;
			this.m_id = srcModel.m_id;
		}
	}
}
