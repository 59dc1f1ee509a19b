using System;
using _root;

namespace away3d.skeleton
{
	/// <summary>
	/// A single joint of a skeleton, holding its name and the index of its parent joint.
	/// </summary>
	public class SkeletonJoint : _root.Object
	{
		/// <summary>
		/// The index of the joint's parent, in Skeleton's joints vector.
		/// </summary>
		public int parentIndex;
		/// <summary>
		/// The name of the current joint.
		/// </summary>
		public string name;
		
		/// <summary>
		/// Creates a new SkeletonJoint object.
		/// </summary>
		public SkeletonJoint()
		{
			// -1 marks a joint with no parent until one is set.
			parentIndex = -1;
			name = null;
		}
	}
}
