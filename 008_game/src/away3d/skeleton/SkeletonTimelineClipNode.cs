/*
 * Tracks playback time for one animation sequence and turns it into a pair of key-frames and a
 * blend weight, which BlendKeyFramesAtJoint passes to the sequence. UpdateKeyFrames must run
 * before blending for that pair to match the current time.
 */
using System;
using System.Runtime.CompilerServices;
using PlayScript;

using engine.math;
using away3d.skeleton;
using _root;

namespace away3d.skeleton
{
	public partial class SkeletonTimelineClipNode : _root.Object
	{
		private SkeletonAnimationSequence m_sequence;
		
		private uint m_keyFrame0;
		private uint m_keyFrame1;
		private double m_blendWeight = double.NaN;
		
		private double m_animTime = double.NaN;
		
		public SkeletonTimelineClipNode(SkeletonAnimationSequence sequence)
		{
			m_sequence = sequence;
			
			m_keyFrame0 = 0;
			m_keyFrame1 = 0;
			m_blendWeight = 0;
			
			m_animTime = 0;
		}
		
		public virtual double duration
		{
			get{return (m_sequence.duration);}
		}
		
		public virtual void Delete()
		{
			m_sequence = null;
		}
		
		public virtual void Restart()
		{
			m_animTime = 0;
		}
		
		public virtual void UpdateKeyFrames(double deltaTime)
		{
			// Time accumulates even without a sequence or key-frames; only the key-frame choice is
			// skipped.
			m_animTime += deltaTime;
			if (m_sequence == null) {return;}
			
			uint numKeyFrames = m_sequence.GetNumKeyFrames();
			if (numKeyFrames == 0) {return;}
			
			// Elapsed time scaled to key-frames: with 10 frames, duration 2 and time 0.75 this is
			// 3.75, giving frames 3 and 4 at weight 0.75. When looping, time 2.1 gives 10.5, so
			// frames 0 and 1 at weight 0.5, and the last frame blends back into frame 0.
			double keyFrameTime = numKeyFrames * (m_animTime/m_sequence.duration);
			
			m_blendWeight = keyFrameTime - (int)(keyFrameTime);
			
			if (m_sequence.looping)
			{
				m_keyFrame0 = (uint)((int)(keyFrameTime) % numKeyFrames);
				m_keyFrame1 = (uint)((m_keyFrame0 + 1) % numKeyFrames);
			}
			else
			{
				m_keyFrame0 = (uint)(int)(keyFrameTime);
				m_keyFrame1 = m_keyFrame0 + 1;
				
				// Past the last frame, playback holds on that frame with weight 0.
				if (m_keyFrame0 >= (numKeyFrames - 1))
				{
					m_keyFrame0 = m_keyFrame1 = (uint)(numKeyFrames - 1);
					m_blendWeight = 0;
				}
			}
		}
		
		public virtual void BlendKeyFramesAtJoint(RxRotTrans dstRotTrans, uint joint)
		{
			m_sequence.BlendKeyFramesAtJoint(dstRotTrans, m_keyFrame0, m_keyFrame1, joint, m_blendWeight);
		}
	}
}
