/*
 * Blends the current poses of several timeline clips into per-joint transforms held in heap
 * buffers. AddClip registers a clip and adds a reusable BlendedClip slot with it, so m_clips and
 * m_blendedClips stay the same length. Active slots are cleared with ClearBlendedClips, filled
 * with AddBlendedClip (a clip index and a weight), and then consumed by BlendAnimations. That call
 * advances each active clip's time, then walks the joints in order. For each joint it builds the
 * blended local pose, chains it to the parent's result and the skeleton's per-joint transform, and
 * writes both outputs.
 */
using System;
using System.Runtime.CompilerServices;
using PlayScript;

using _root;
using engine.core;
using engine.math;
using _AS3_SkeletonNaryLERPNode_21;

namespace away3d.skeleton
{
	public partial class SkeletonNaryLERPNode : _root.Object
	{
		private Vector<SkeletonTimelineClipNode> m_clips;
		private Vector<BlendedClip> m_blendedClips;
		/// <summary>
		/// Number of leading m_blendedClips slots in use; slots beyond it keep their old values but
		/// are ignored.
		/// </summary>
		private uint m_numBlendedClips;
		
		public SkeletonNaryLERPNode()
		{
			m_clips = new Vector<SkeletonTimelineClipNode>();
			m_blendedClips = new Vector<BlendedClip>();
			m_numBlendedClips = 0;
		}
		
		public virtual void Delete()
		{
			// After this, AddBlendedClip rejects every call through its null check.
			m_clips = null;
			m_blendedClips = null;
			m_numBlendedClips = 0;
		}
		
		public virtual int GetClipIndex(SkeletonTimelineClipNode clip)
		{
			return (m_clips.indexOf(clip));
		}
		
		public virtual void AddClip(SkeletonTimelineClipNode clip)
		{
			// Appending at length grows both vectors by one, keeping one slot per clip, so
			// AddBlendedClip never needs more slots than there are clips.
			m_clips[m_clips.length] = clip;
			m_blendedClips[m_blendedClips.length] = new BlendedClip();
		}
		
		public virtual bool RemoveClip(SkeletonTimelineClipNode clip)
		{
			int index = m_clips.indexOf(clip);
			if (index == -1) {return (false);}
			
			if (m_clips.length > 1)
			{
				// Removal moves the last clip into the freed index, so an index obtained earlier
				// for the last clip no longer refers to it.
				m_clips[index] = m_clips[m_clips.length-1];
				m_clips[m_clips.length-1] = null;
			}
			m_clips.length = (uint)(m_clips.length - 1);
			// Any active slot may still reference the removed clip, so all active entries are
			// dropped and must be added again.
			m_blendedClips.pop();
			
			m_numBlendedClips = 0;
			
			return (true);
		}
		
		public virtual void ClearBlendedClips()
		{
			m_numBlendedClips = 0;
		}
		
		public virtual void AddBlendedClip(uint clipIndex, double clipWeight)
		{
			// Rejects a null vector, as after Delete, or an index past the end; numClips is logged
			// as -1 in the null case.
			if ((m_clips == null) || (clipIndex >= m_clips.length))
			{
				int numClips = m_clips != null ? (int)(m_clips.length) : -1;
				
				RxLog.Error("AddBlendedClip() with an out-of-bounds clip",
				new _root.Object(){{"clipIndex", clipIndex}, {"numClips", numClips}});
				
				return;
			}
			// Slots are limited to one per registered clip. With 3 clips, a fourth AddBlendedClip
			// before ClearBlendedClips is rejected.
			if (m_numBlendedClips >= m_blendedClips.length)
			{
				RxLog.Error("AddBlendedClip() adding too many clips to blend",
				new _root.Object(){{"numClips", m_clips.length}, {"numBlendedClips", m_numBlendedClips}});
				return;
			}
			
			m_blendedClips[m_numBlendedClips].m_clip = m_clips[clipIndex];
			m_blendedClips[m_numBlendedClips].m_clipWeight = clipWeight;
			
			++m_numBlendedClips;
		}
		
		/// <summary>
		/// Writes numJoints records of 20 bytes each into both buffers, starting at the given
		/// addresses. It reads the skeleton's per-joint transforms with the same stride, starting
		/// at GetRotTransPtr(0). Does nothing when no slots are active.
		/// </summary>
		public virtual void BlendAnimations(uint jointSpaceRotTransAddr, uint skeletonSpaceRotTransAddr,
			double deltaTime, Skeleton skeleton)
		{
			if (m_numBlendedClips == 0) {return;}
			
			uint clipIndex, prevJointParent;
			
			uint numJoints = skeleton.GetNumJoints();
			
			/// Update keyframes for all animation-clips we blend.
			for (clipIndex = 0; clipIndex < m_numBlendedClips; ++clipIndex)
			{
				BlendedClip blendedClip = m_blendedClips[clipIndex];
				// Time is advanced before any joint is blended, so all joints use the same
				// key-frames and weights.
				blendedClip.m_clip.UpdateKeyFrames(deltaTime);
			}
			
			/// Handle LERP of key-frames into current joint-space transforms.
			SkeletonJoint joint;
			int jointParentIndex;
			double currentClipWeight, innerBlendWeight;
			
			uint jointSpaceHeapAt = jointSpaceRotTransAddr;
			uint skeletonSpaceHeapAt = skeletonSpaceRotTransAddr;
			uint srcHeapAt = skeleton.GetRotTransPtr(0);
			uint parentHeapAt;
			
			// Pooled temporaries; every one taken here is returned to the pool at the end of the
			// method.
			RxRotTrans dstRotTrans = RxRotTrans.PoolAlloc();
			RxRotTrans srcRotTrans = RxRotTrans.PoolAlloc();
			RxRotTrans parentRotTrans = RxRotTrans.PoolAlloc();
			
			if (m_numBlendedClips == 1)
			{
				BlendedClip blendedClip = m_blendedClips[0];
				
				for (prevJointParent = 0; prevJointParent < numJoints; ++prevJointParent)
				{
					joint = skeleton.GetJoint(prevJointParent);
					jointParentIndex = joint.parentIndex;
					
					/// Blend source key-frame with the target key-frame based on the current time.
					blendedClip.m_clip.BlendKeyFramesAtJoint(dstRotTrans, prevJointParent);
					
					/// Convert joint-space key-frame into final absolute skeleton-space.
					RxRot6Trans12Ptr.LoadRotTrans(srcHeapAt, srcRotTrans);
					// A root joint keeps its blended pose. Any other joint is multiplied by its
					// parent's entry already written to the joint-space buffer, so a parent must
					// come before its children in joint order for that entry to be current. The
					// result is then combined with the skeleton's transform for this joint and
					// written to the skeleton-space buffer.
					if (jointParentIndex < 0)
					{
						RxRot6Trans12Ptr.StoreRotTrans(jointSpaceHeapAt, dstRotTrans);
						RxRotTrans.Mul(dstRotTrans, dstRotTrans, srcRotTrans);
						RxRot6Trans12Ptr.StoreRotTrans(skeletonSpaceHeapAt, dstRotTrans);
					}
					else
					{
						// Each record is 20 bytes, so parent 4 is read from 80 bytes past the
						// buffer start.
						parentHeapAt = jointSpaceRotTransAddr + (uint)(jointParentIndex * 20);
						
						RxRot6Trans12Ptr.LoadRotTrans(parentHeapAt, parentRotTrans);
						RxRotTrans.Mul(dstRotTrans, parentRotTrans, dstRotTrans);
						RxRot6Trans12Ptr.StoreRotTrans(jointSpaceHeapAt, dstRotTrans);
						
						RxRotTrans.Mul(dstRotTrans, dstRotTrans, srcRotTrans);
						RxRot6Trans12Ptr.StoreRotTrans(skeletonSpaceHeapAt, dstRotTrans);
					}
					
					// All three cursors move together, one 20-byte record per joint.
					jointSpaceHeapAt += 20;
					skeletonSpaceHeapAt += 20;
					srcHeapAt += 20;
				}
			}
			else if (m_numBlendedClips > 1)
			{
				RxRotTrans srcBindRotTrans = RxRotTrans.PoolAlloc();
				RxRotTrans dstBindRotTrans = RxRotTrans.PoolAlloc();
				
				for (prevJointParent = 0; prevJointParent < numJoints; ++prevJointParent)
				{
					joint = skeleton.GetJoint(prevJointParent);
					jointParentIndex = joint.parentIndex;
					
					/// Blend source key-frame with the target key-frame based on the current time.
					BlendedClip firstBlendedClip = m_blendedClips[0];
					currentClipWeight = firstBlendedClip.m_clipWeight;
					
					firstBlendedClip.m_clip.BlendKeyFramesAtJoint(srcBindRotTrans, prevJointParent);
					
					/// Convert joint-space source animation key-frame into absolute skeleton-space.
					RxRot6Trans12Ptr.LoadRotTrans(srcHeapAt, srcRotTrans);
					
					/// Initial scaling from first clip.
					dstRotTrans.rx = currentClipWeight*srcBindRotTrans.rx;
					dstRotTrans.ry = currentClipWeight*srcBindRotTrans.ry;
					dstRotTrans.rz = currentClipWeight*srcBindRotTrans.rz;
					dstRotTrans.rw = currentClipWeight*srcBindRotTrans.rw;
					
					dstRotTrans.tx = currentClipWeight*srcBindRotTrans.tx;
					dstRotTrans.ty = currentClipWeight*srcBindRotTrans.ty;
					dstRotTrans.tz = currentClipWeight*srcBindRotTrans.tz;
					
					for (clipIndex = 1; clipIndex < m_numBlendedClips; ++clipIndex)
					{
						BlendedClip blendedClip = m_blendedClips[clipIndex];
						innerBlendWeight = blendedClip.m_clipWeight;
						
						blendedClip.m_clip.BlendKeyFramesAtJoint(dstBindRotTrans, prevJointParent);
						
						/// Joint framewise lerping.
						/// check the angle between this clip and the previous joint animation
						double cosAngle = srcBindRotTrans.rx*dstBindRotTrans.rx +
						srcBindRotTrans.ry*dstBindRotTrans.ry + srcBindRotTrans.rz*dstBindRotTrans.rz +
						srcBindRotTrans.rw*dstBindRotTrans.rw;
						
						// Each clip's rotation is compared against the first clip's, not against
						// the running sum. When they point into opposite hemispheres, its weight
						// is negated so the equivalent quaternion is added. With weights 0.7 and
						// 0.3 and a negative dot product, the sum is 0.7*q1 - 0.3*q2. Translations
						// always add with the plain weight.
						double sign = (cosAngle >= 0) ? innerBlendWeight : -innerBlendWeight;
						
						dstRotTrans.rx += (sign*dstBindRotTrans.rx);
						dstRotTrans.ry += (sign*dstBindRotTrans.ry);
						dstRotTrans.rz += (sign*dstBindRotTrans.rz);
						dstRotTrans.rw += (sign*dstBindRotTrans.rw);
						
						dstRotTrans.tx += innerBlendWeight*dstBindRotTrans.tx;
						dstRotTrans.ty += innerBlendWeight*dstBindRotTrans.ty;
						dstRotTrans.tz += innerBlendWeight*dstBindRotTrans.tz;
					}
					
					// Normalize runs on the summed pose before it is chained to the parent, since
					// a weighted sum of rotations is not unit length in general.
					RxRotTrans.Normalize(dstRotTrans, dstRotTrans);
					
					// Same parent chaining and outputs as the single-clip path.
					if (jointParentIndex < 0)
					{
						RxRot6Trans12Ptr.StoreRotTrans(jointSpaceHeapAt, dstRotTrans);
						
						RxRotTrans.Mul(dstRotTrans, dstRotTrans, srcRotTrans);
						RxRot6Trans12Ptr.StoreRotTrans(skeletonSpaceHeapAt, dstRotTrans);
					}
					else
					{
						parentHeapAt = jointSpaceRotTransAddr + (uint)(jointParentIndex * 20);
						
						RxRot6Trans12Ptr.LoadRotTrans(parentHeapAt, parentRotTrans);
						
						RxRotTrans.Mul(dstRotTrans, parentRotTrans, dstRotTrans);
						RxRot6Trans12Ptr.StoreRotTrans(jointSpaceHeapAt, dstRotTrans);
						
						RxRotTrans.Mul(dstRotTrans, dstRotTrans, srcRotTrans);
						RxRot6Trans12Ptr.StoreRotTrans(skeletonSpaceHeapAt, dstRotTrans);
					}
					
					jointSpaceHeapAt += 20;
					skeletonSpaceHeapAt += 20;
					srcHeapAt += 20;
				}
				
				RxRotTrans.PoolFree(dstBindRotTrans);
				RxRotTrans.PoolFree(srcBindRotTrans);
				
				dstBindRotTrans = null;
				srcBindRotTrans = null;
			}
			
			RxRotTrans.PoolFree(parentRotTrans);
			parentRotTrans = null;
			RxRotTrans.PoolFree(srcRotTrans);
			srcRotTrans = null;
			RxRotTrans.PoolFree(dstRotTrans);
			dstRotTrans = null;
		}
	}
}

namespace _AS3_SkeletonNaryLERPNode_21
{
	public partial class BlendedClip : _root.Object
	{
		/// <summary>
		/// The clip whose current pose this slot contributes, plus its weight. AddBlendedClip
		/// overwrites both, and a slot is read only while its index is below m_numBlendedClips.
		/// </summary>
		public away3d.skeleton.SkeletonTimelineClipNode m_clip;
		public double m_clipWeight = double.NaN;
		
		public BlendedClip()
		{
			m_clip = null;
			m_clipWeight = 0;
		}
	}
}
