/*
 * String identifiers for asset kinds, returned by assetType properties such as Skeleton's
 * "skeleton" and SkeletonAnimationSequence's "animation"; the class only carries constants.
 */
using System;
using _root;

namespace away3d.library.assets
{
	public class AssetType : _root.Object
	{
		public const string MESH = "mesh";
		public const string GEOMETRY = "geometry";
		public const string SKELETON = "skeleton";
		public const string SKELETON_KEY_FRAMES = "skeletonKeyFrames";
		public const string CONTAINER = "container";
		public const string ANIMATION = "animation";
		public const string BITMAP = "bitmap";
		public const string MATERIAL = "material";
        public const string ANIMATOR = "animator";
		
		public AssetType()
		{
		}
	}
}
