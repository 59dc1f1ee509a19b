using System;
using PlayScript;
using _root;
using flash.utils;
using away3d.library.assets;
using engine.core;
using engine.math;

namespace away3d.skeleton
{
	/// <summary>
	/// Joint list plus one memory block holding 20 bytes of rotation and translation per joint.
	/// </summary>
	public class Skeleton : _root.Object, IAsset
	{
		/// <returns>The assets type.</returns>
		public virtual string assetType
		{
			get{ return AssetType.SKELETON; }
		}
		
		
		private uint m_numJoints;
		private uint m_rotTransPtr;
		private Vector<SkeletonJoint> m_joints;

		
		public Skeleton(uint numJoints)
		{
			m_numJoints = numJoints;
			
			// allocate memory for rot-trans pairs for each joint
			m_rotTransPtr = 0x80000000;
			
			if(m_numJoints > 0)
			{
				// Twenty bytes per joint, so 10 joints take 200 bytes.
				m_rotTransPtr = RxDomainHeap.enr(20*this.m_numJoints);
            }
			
			// create new SkeletonJoint objects
			m_joints = new Vector<SkeletonJoint>(numJoints, true);
			
			for(uint i = 0; i < m_joints.length; ++i)
				m_joints[i] = new SkeletonJoint();
		}
		
		public virtual void Delete()
		{
			if(m_rotTransPtr != 0x80000000)
			{
				RxDomainHeap.ens(m_rotTransPtr);
				m_rotTransPtr = 0x80000000;
			}
			
			m_numJoints = 0;
			m_joints = null;
		}



		/// <summary>
		/// Copies the rot-trans data of a joint from a ByteArray into the skeleton's memory block.
		/// </summary>
		/// <param name="joint">The joint to write data for.</param>
		/// <param name="data">The ByteArray to read the data from.</param>
		public virtual bool ReadJointRotTrans(uint joint, ByteArray data)
		{
			// No rot-trans buffer for this skeleton => fail
			if(m_rotTransPtr == 0x80000000 || joint >= m_numJoints) return false;
	
            // Joint 3 starts 60 bytes into the block.
            uint ptr = m_rotTransPtr + (joint * 20);

            engine.math.RxRot6Trans12Ptr.CopyFromByteArray(ptr, data);

            return true;
		}
		
        /// <returns>The number of joints in the skeleton.</returns>
		[Inline] public virtual uint GetNumJoints()
		{
			return m_numJoints;
		}
		
		[Inline] public virtual uint GetRotTransPtr(uint joint)
		{
			// Returns the no-block marker for a skeleton without joints or for an index out of
			// range.
			return ((m_rotTransPtr == 0x80000000) || (joint >= m_numJoints))? 0x80000000 : m_rotTransPtr + (joint*20);
		}
		

		/// <param name="index">The index of the joint to retrieve.</param>
		/// <returns>The SkeletonJoint object at the given index.</returns>
		[Inline] public virtual SkeletonJoint GetJoint(uint index)
		{
			// No range check here, unlike GetRotTransPtr.
			return m_joints[index];
		}
		
		/** 
		 * 
		 * @param jointName The name of the joint.
		 * 
		 * @return The index of the joint, or -1 if not found.
		 */
		public virtual int jointIndexFromName(string jointName)
		{
			// The first joint with a matching name wins when names repeat.
			int index = 0;
			
			foreach (SkeletonJoint joint in this.m_joints)
			{
				if (joint.name == jointName)
					return index;

				index++;
			}
			
			return -1;
		}
		
	}
}
