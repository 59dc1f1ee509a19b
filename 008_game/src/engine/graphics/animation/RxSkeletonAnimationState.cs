using engine.core;
using engine.math;
using System;
using away3d.skeleton;

namespace engine.graphics.animation
{
    ///<summary>
    ///RxSkeletonAnimationState performs blending of arbitrary sub-skeletal states belonging to one parent skeleton, which can be animated on CPU or GPU.
    ///</summary>
    public class RxSkeletonAnimationState : _root.Object
    {
        ///<summary>
        /// Invalid domain heap pointer.
        ///</summary>
        private const UInt32 RxDomainPtrInvalid = 0x80000000;

        private Skeleton _skeleton;
        private SkeletonNaryLERPNode _blendTree;

        ///<summary>
        /// Storage for the skeleton space animation state. The RxRot6Trans array is indexed by the animations "local" joint ids, in the form of a 20byte struct.
        ///</summary>
        private UInt32 m_skeletonSpaceRotTransPtr;

        ///<summary>
        /// Storage for the joint space animation state. The RxRot6Trans array is indexed by the animations "local" joint ids, in the form of a 20byte struct.
        ///</summary>
        private UInt32 m_jointSpaceRotTransPtr;

        public RxSkeletonAnimationState(Skeleton skeleton)
        {
            _skeleton = skeleton;
            UInt32 numJoints = _skeleton.GetNumJoints();
            if (numJoints > 0)
            {
                _blendTree = new SkeletonNaryLERPNode();

                // two arrays of 20 byte entries: skeleton space followed by joint space:
                UInt32 numBytes = 40 * numJoints;
                // A single allocation holds both arrays: numJoints entries in skeleton space,
                // followed by numJoints entries in joint space. For example, 10 joints take 400
                // bytes.
                m_skeletonSpaceRotTransPtr = RxDomainHeap.enr(numBytes);

                // The joint-space array starts right after the skeleton-space array. This pointer
                // is computed even when the allocation fails.
                m_jointSpaceRotTransPtr = m_skeletonSpaceRotTransPtr + numJoints * 20;

                // copy skeleton bind pose to states in domain heap:
                if (m_skeletonSpaceRotTransPtr != RxDomainPtrInvalid)
                {
                    // A pooled temporary is used only to write the first entry. It is returned to
                    // the pool right after.
                    RxRotTrans rotTrans = RxRotTrans.PoolAlloc();
                    {
                        // initialise to bind pose in skeleton space (identity):
                        rotTrans.Identity();
                        RxRot6Trans12Ptr.StoreRotTrans(m_skeletonSpaceRotTransPtr, rotTrans);
                        // Every later entry in both arrays is copied from entry 0, so all 2 *
                        // numJoints entries start at identity.
                        for (UInt32 i = 1; i < (numJoints * 2); ++i)
                        {
                            RxRot6Trans12Ptr.Copy(m_skeletonSpaceRotTransPtr + i * 20, m_skeletonSpaceRotTransPtr);
                        }
                    }
                    RxRotTrans.PoolFree(rotTrans);
                    rotTrans = null;
                }
            }
            else
            {
                // A skeleton with no joints gets no storage and no blend tree, so BlendAnimations
                // returns early.
                m_skeletonSpaceRotTransPtr = RxDomainPtrInvalid;
                m_jointSpaceRotTransPtr = RxDomainPtrInvalid;
            }
        }

        public virtual SkeletonNaryLERPNode blendTree
        {
            get { return _blendTree; }
        }

        public virtual void Delete()
        {
            // Only the first pointer is freed, because the joint-space array lives inside the same
            // allocation.
            UInt32 numJoints = _skeleton.GetNumJoints();
            if (m_skeletonSpaceRotTransPtr != RxDomainPtrInvalid)
            {
                RxDomainHeap.ens(m_skeletonSpaceRotTransPtr);
                m_skeletonSpaceRotTransPtr = RxDomainPtrInvalid;
            }
            m_jointSpaceRotTransPtr = RxDomainPtrInvalid;
            _skeleton = null;
            if (_blendTree != null)
            {
                _blendTree.Delete();
                _blendTree = null;
            }
        }

        ///<summary>
        /// Blend the animations of the blend tree into the joint space and skeleton space states.
        ///</summary>
        public virtual void BlendAnimations(double deltaTime)
        {
            // This guard also keeps _blendTree from being used when it is null for zero-joint
            // skeletons.
            if ((m_skeletonSpaceRotTransPtr == RxDomainPtrInvalid) || (m_jointSpaceRotTransPtr == RxDomainPtrInvalid))
            {
                return;
            }
            _blendTree.BlendAnimations(m_jointSpaceRotTransPtr, m_skeletonSpaceRotTransPtr, deltaTime, _skeleton);
        }

        ///<summary>
        /// Get the skeleton, gives a handle to the desired skeleton animation set.
        ///</summary>
        public virtual Skeleton GetSkeleton()
        {
            return _skeleton;
        }

        ///<summary>
        ///Get joint rot-trans state in skeleton space.
        ///</summary>
        public virtual UInt32 GetSkeletonSpaceRotTransPtr(UInt32 joint)
        {
            // This accessor does no range or validity check. The joint index must be below the
            // joint count.
            return m_skeletonSpaceRotTransPtr + joint * 20;
        }

        ///<summary>
        ///Get joint rot-trans state in joint space.
        ///</summary>
        public virtual UInt32 GetJointSpaceRotTransPtr(UInt32 joint)
        {
            // This accessor does no range or validity check. The joint index must be below the
            // joint count.
            return m_jointSpaceRotTransPtr + joint * 20;
        }

        ///<summary>
        ///Get joint absolute space (mesh-space) skin matrix.
        ///True on success.
        ///</summary>
        public virtual bool GetJointSpaceMatrix(RxMatrix4x4 jointMatrix, UInt32 joint)
        {
            if (m_jointSpaceRotTransPtr == RxDomainPtrInvalid)
            {
                return false;
            }
            // Each entry is 20 bytes. The joint index is not checked against the joint count.
            UInt32 rotTransPtr = m_jointSpaceRotTransPtr + joint * 20;
            RxRot6Trans12Ptr.ConvertToMatrix4x4(rotTransPtr, jointMatrix);
            return true;
        }
    }
} // end of namespace
