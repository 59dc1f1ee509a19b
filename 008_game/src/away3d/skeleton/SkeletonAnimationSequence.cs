/*
 * A named animation made of an ordered list of indices into a shared SkeletonKeyFrames set, plus a
 * total duration. Blending translates the sequence's own frame numbers into those indices and
 * hands the interpolation to SkeletonKeyFrames. Delete drops both references, after which the
 * counts report 0 and blending does nothing.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using away3d.library.assets;
using flash.errors;
using engine.math;

namespace away3d.skeleton
{
	public class SkeletonAnimationSequence : _root.Object, IAsset
	{
		/// <returns>The assets type.</returns>
		public virtual string assetType
		{
			get{ return AssetType.ANIMATION; }
		}
		
		/// <returns>The name of the animation sequence node.</returns>
		public virtual string name
		{
			get{ return m_name; }
		}
		
		/// <returns>The total duration of the sequence.</returns>
		public virtual double duration
		{
			get{ return m_duration; }
		}
		
		/// <returns>Whether or not the sequence should loop.</returns>
		public virtual bool looping
		{
			get{ return m_looping; }
			set{ m_looping = value; }
		}
		
		private bool m_looping;
		private SkeletonKeyFrames m_skeletonKeyFrames;
		/// <summary>
		/// The NaN initializer is replaced by 0 in the constructor, so durations start from zero.
		/// </summary>
		private double m_duration = double.NaN;
		private string m_name;
		
		private Vector<uint> m_keyFrameIndices;
		
		
		public SkeletonAnimationSequence( SkeletonKeyFrames skeletonKeyFrames, string name )
        {
            m_duration = 0d;
            m_looping = true;

			m_skeletonKeyFrames = skeletonKeyFrames;
			m_name = name;
			m_keyFrameIndices = new Vector<uint>( 0, false );
        }
		
		public virtual void Delete()
        {
			m_skeletonKeyFrames = null;
			m_keyFrameIndices = null;
        }
		
		public virtual void AddKeyFrame(int keyFrame, double duration)
		{
			// Duration is the running sum of per-frame durations; frames added with 0.5 and 0.25
			// give 0.75.
			m_duration += duration;
			m_keyFrameIndices.push((uint)keyFrame);
		}

		[Inline] public virtual uint GetNumKeyFrames()
		{
			return PSConverter.ToUInt((m_keyFrameIndices != null)? m_keyFrameIndices.length : 0);
		}

		[Inline] public virtual uint GetNumJoints()
        {
            return PSConverter.ToUInt((m_skeletonKeyFrames != null)? m_skeletonKeyFrames.GetNumJoints() : 0);
        }
		
		public virtual void BlendKeyFramesAtJoint(RxRotTrans dstRotTrans, uint keyFrame0, uint keyFrame1, uint joint, double blendWeight)
		{
			if(m_skeletonKeyFrames == null) return;

            // keyFrame0 and keyFrame1 are positions within this sequence, so local 0 and 1 may map
            // to stored frames 7 and 8; an index at or past GetNumKeyFrames is out of range.
            keyFrame0 = m_keyFrameIndices[keyFrame0];
            keyFrame1 = m_keyFrameIndices[keyFrame1];

			m_skeletonKeyFrames.BlendKeyFrame(dstRotTrans, keyFrame0, keyFrame1, joint, blendWeight);
		}
	}
}
