using System;
using System.Runtime.CompilerServices;
using _root;
using flash.utils;
using engine.math;
using engine.graphics.animation;

namespace away3d
{
	/// <summary>
/// SkinnedSubGeometry provides a SubGeometry extension that contains data needed to perform skeleton animations on the GPU.
/// Used in conjunction with SkeletonAnimator (through an AnimationSet) and a SkeletonAnimationState.
/// </summary>
	public class SkinnedSubGeometry : SubGeometry
	{
		
		private ByteArray m_jointIndexData;
		private ByteArray m_jointWeightsData;
		private Vector<uint> m_usedBones;
		private uint m_numUsedBones;
		private Vector<uint> m_primaryJointIndices;
		private Vector<AxisAlignedBoundingBox> m_primaryJointBounds;
		
		private AxisAlignedBoundingBox m_animBBox;

		/// <summary>
/// Creates a new SkinnedSubGeometry objects
/// </summary>
		public SkinnedSubGeometry() : base()
		{
			m_jointIndexData = null;
			m_jointWeightsData = null;
			m_usedBones = null;
			m_numUsedBones = 0;
			m_primaryJointIndices = null;
			m_primaryJointBounds = null;
			m_animBBox = new AxisAlignedBoundingBox();
		}
		
		override public uint CreateGPUResources(Stage3DProxy stage3DProxy)
		{
			// Both byte arrays are rewound before the base class builds the buffers, because
			// WriteVertexBufferData reads them sequentially and would otherwise start wherever the
			// last read stopped.
			if (m_jointIndexData != null)
			{
				m_jointIndexData.position = 0;
			}
            
			if (m_jointWeightsData != null)
			{
				m_jointWeightsData.position = 0;
			}
            
			// The joint data must still be present here; it is cleared only after the buffers have
			// been filled.
			uint count = base.CreateGPUResources(stage3DProxy);
            
			// We don't want to store vertex data in local byte arrays
			// if GPU animation data is available
			DeleteVertexData();
            
			return count;
		}
		
		/// <summary>
/// Updates the joint indices processed by the vertex buffer stream that's passed to the vertex shader.
/// </summary>
		public virtual void updateJointIndexData(ByteArray value, Vector<uint> usedBones)
		{
			m_jointIndexData = value;
			
			// convert the given vector of used bones into packed segments
			m_usedBones = new Vector<uint>(0u,false);
			
			// The run length starts at 1 because the first bone opens the first segment; the loop
			// compares each bone with the one before it, so the list must be sorted ascending for
			// runs to pack.
			uint startIdx = 0;
			uint segment = 1;
			
			for ( uint i=1 ; i<usedBones.length ; ++i )
			{
				// A gap in the sorted bone list closes the current run. Example: bones 3,4,5,9
				// pack as 3,3,9,1 (start, length pairs).
				if (usedBones[i-1] + 1 == usedBones[i])
				{
					// increase length of current segment
					++segment;
				}
				else
				{
					// add current segment to list
					m_usedBones.push(usedBones[startIdx]);
					m_usedBones.push(segment);
					
					// start new segment
					startIdx = i;
					segment = 1;
				}
			}
			
			// add final segment
			if (startIdx < usedBones.length)
			{
				m_usedBones.push(usedBones[startIdx]);
				m_usedBones.push(segment);
			}
			
			// This counts bones, not segments; m_usedBones holds two entries per segment.
			m_numUsedBones = usedBones.length;
		}
		
		/// <summary>
/// Updates the joint weights processed by the vertex buffer stream that's passed to the vertex shader.
/// </summary>
		public virtual void updateJointWeightsData(ByteArray value)
		{
			m_jointWeightsData = value;
		}
		
		public virtual Vector<uint> GetUsedBones()
		{
			return m_usedBones;
		}
		
		public virtual uint GetNumUsedBones()
		{
			return m_numUsedBones;
		}
		
		public virtual Vector<uint> GetPrimaryJointIndices()
		{
			return m_primaryJointIndices;
		}
		
		public virtual Vector<AxisAlignedBoundingBox> GetPrimaryJointBounds()
		{
			return m_primaryJointBounds;
		}
		
		public virtual void SetPrimaryJointBounds(Vector<uint> primaryJointIndices, Vector<AxisAlignedBoundingBox> primaryJointBounds)
		{
			m_primaryJointIndices = primaryJointIndices;
			m_primaryJointBounds = primaryJointBounds;
		}

		public virtual void  AnimateBBox(RxSkeletonAnimationState animState)
		{
			// Without primary joint bounds the previous animated box is kept unchanged.
			if ((m_primaryJointIndices == null) || (m_primaryJointBounds == null))
			{
				return ;
			}
			
			AxisAlignedBoundingBox jointBBox;
			uint jointIndex;
			uint i;
			Vector<RxVector4> corners;

            double INF = Double.PositiveInfinity;

			double bb_min_x, bb_min_y, bb_min_z, bb_max_x, bb_max_y, bb_max_z;
			// Extremes start inverted so the first transformed corner sets both min and max on
			// every axis.
			bb_min_x = bb_min_y = bb_min_z = INF;
			bb_max_x = bb_max_y = bb_max_z = -INF;		

			// Get params
            uint p_offset;
            p_offset = animState.GetSkeletonSpaceRotTransPtr(0);
            // This offset marks a state with no skeleton-space pose; the box is left as it was.
            if (p_offset == engine.core.RxDomainHeap.INVALID_ADDRESS)
                return;

            var result = RxVector4.PoolAlloc();
            RxRotTrans transform = RxRotTrans.PoolAlloc();
			for (uint bb_i = 0; bb_i < m_primaryJointBounds.length; bb_i++)
			{				
				jointBBox = m_primaryJointBounds[bb_i];
				corners = jointBBox.aabbPoints;

				jointIndex = m_primaryJointIndices[bb_i];

                // Each joint's rotation-translation record takes 20 units past the pose base
                // offset, so joint 3 starts at p_offset + 60.
                uint transform_offset = p_offset + jointIndex * 20;

                RxRot6Trans12Ptr.LoadRotTrans(transform_offset, transform);

				// All 8 corners of the joint's box are transformed, so the result encloses the
				// rotated box rather than only its centre.
				for (i = 0; i < 8; i++)
				{					
					RxRotTrans.Transform(result, transform, corners[(int)i]);
					
					double p_x = result.x;
					double p_y = result.y;
					double p_z = result.z;
					
					if (p_x < bb_min_x)
						bb_min_x = p_x;
					if (p_x > bb_max_x)
						bb_max_x = p_x;
					
					if (p_y < bb_min_y)
						bb_min_y = p_y;
					if (p_y > bb_max_y)
						bb_max_y = p_y;
					
					if (p_z < bb_min_z)
						bb_min_z = p_z;
					if (p_z > bb_max_z)
						bb_max_z = p_z;
				}
			}
            // The pooled objects go back to their pools on every path past the allocation; the
            // early returns above come before any allocation.
            RxRotTrans.PoolFree(transform);
            transform = null;
            RxVector4.PoolFree(result);
            result = null;
			
			m_animBBox.fromExtremes(bb_min_x, bb_min_y, bb_min_z, bb_max_x, bb_max_y, bb_max_z);
		}
		
		/// <summary>
/// New cheaper attempt at animating bbox - this is not correct, but good enough for rendering
/// </summary>
        public virtual void  AnimateBBoxFromBoundingSpheres(RxSkeletonAnimationState animState)
		{
			if ((m_primaryJointIndices == null) || (m_primaryJointBounds == null))
			{
				return ;
			}

			AxisAlignedBoundingBox jointBBox;
			RxVector4 jointLocation;
            uint jointIndex;

			uint i;
			double bsRadiusMargin;
			Vector<RxVector4> corners;

			double INF = Double.PositiveInfinity;
            double bb_min_x = INF, bb_min_y = INF, bb_min_z = INF, bb_max_x = -INF, bb_max_y = -INF, bb_max_z = -INF;

			// Get params
            uint p_offset;
            p_offset = animState.GetSkeletonSpaceRotTransPtr(0);
            if (p_offset == engine.core.RxDomainHeap.INVALID_ADDRESS)
                return;
			
            // Only a transform is pooled here; no result vector is needed because corners are
            // offset, not rotated.
            RxRotTrans transform = RxRotTrans.PoolAlloc();
			for (uint bb_i = 0; bb_i < m_primaryJointBounds.length; bb_i++)
			{

                jointBBox = m_primaryJointBounds[bb_i];
				corners = jointBBox.aabbPoints;
				bsRadiusMargin = jointBBox._radius;

                jointIndex = m_primaryJointIndices[bb_i];

                uint transform_offset = p_offset + jointIndex * 20;
                RxRot6Trans12Ptr.LoadRotTrans(transform_offset, transform);

                for (i = 0; i < 8; i++)
				{					
					RxVector4 corner = corners[(int)i];
					
					// adjust position to world space and add slack to capture any vertex translations made by joints outside the set used by this bounding box
                    jointLocation = corner;
					
					// Example: corner x 2, tx 10, radius 1.5 gives an x range of 10.5 to 13.5.
					double boxMinX = jointLocation.x + transform.tx - bsRadiusMargin;
					double boxMaxX = jointLocation.x + transform.tx + bsRadiusMargin;
					
					double boxMinY = jointLocation.y + transform.ty - bsRadiusMargin;
					double boxMaxY = jointLocation.y + transform.ty + bsRadiusMargin;
					
					double boxMinZ = jointLocation.z + transform.tz - bsRadiusMargin;
					double boxMaxZ = jointLocation.z + transform.tz + bsRadiusMargin;
					
					if (boxMinX < bb_min_x)
						bb_min_x = boxMinX;
					if (boxMaxX > bb_max_x)
						bb_max_x = boxMaxX;
					
					if (boxMinY < bb_min_y)
						bb_min_y = boxMinY;
					if (boxMaxY > bb_max_y)
						bb_max_y = boxMaxY;
					
					if (boxMinZ < bb_min_z)
						bb_min_z = boxMinZ;
					if (boxMaxZ > bb_max_z)
						bb_max_z = boxMaxZ;
				}
			}
            RxRotTrans.PoolFree(transform);
            transform = null;

			m_animBBox.fromExtremes(bb_min_x, bb_min_y, bb_min_z, bb_max_x, bb_max_y, bb_max_z);
		}
		
		public virtual AxisAlignedBoundingBox GetAnimBBox()
		{
			return m_animBBox;
		}
		
		override protected void Delete()
		{
			DeleteVertexData();

			m_usedBones = null;
			m_numUsedBones = 0;
			
			m_primaryJointIndices = null;
			m_primaryJointBounds = null;
			
			// The animated box is dropped, so GetAnimBBox returns null after Delete.
			m_animBBox = null;

			base.Delete();
		}
		
		override protected uint AddVertexBufferComponents(Vector<string> vertexComponents)
		{
			uint size_in_bytes = base.AddVertexBufferComponents(vertexComponents);
            
			// Figure out actual number of components we need and strip out unused
			// joint indexes, as well as joint weights
			if (m_jointIndexData != null)
			{
				// The full array length is added, so each array is expected to hold four bytes for
				// every vertex.
				size_in_bytes += m_jointIndexData.length;
				vertexComponents.push("bytes4");
			}
            
			if (m_jointWeightsData != null)
			{
				size_in_bytes += m_jointWeightsData.length;
				vertexComponents.push("bytes4");
			}
			return size_in_bytes;
		}
		
		/// <summary>
/// Writes the joint index and joint weight bytes of a vertex into the vertex buffer data.
/// </summary>
		override protected void WriteVertexBufferData(ByteArray data, uint i)
		{
			base.WriteVertexBufferData(data, i);
            
			if (m_jointIndexData != null)
			{
				// Four index bytes per vertex, matching the "bytes4" component added in
				// AddVertexBufferComponents; the stream is consumed in vertex order, so vertices
				// must be written in order starting at 0.
				data.writeByte(m_jointIndexData.readByte());
				data.writeByte(m_jointIndexData.readByte());
				data.writeByte(m_jointIndexData.readByte());
				data.writeByte(m_jointIndexData.readByte());
			}
            
			if (m_jointWeightsData != null)
			{
				data.writeByte(m_jointWeightsData.readByte());
				data.writeByte(m_jointWeightsData.readByte());
				data.writeByte(m_jointWeightsData.readByte());
				data.writeByte(m_jointWeightsData.readByte());
			}
		}
		
		private void DeleteVertexData()
		{
			if (m_jointIndexData != null)
			{
				m_jointIndexData.clear();
				m_jointIndexData = null;
			}
            
			if (m_jointWeightsData != null)
			{
				m_jointWeightsData.clear();
				m_jointWeightsData = null;
			}
		}
	}
}

namespace away3d
{
    using PSConverter = PlayScript.DynamicRuntime.PSConverter;
    using PSGetIndex = PlayScript.DynamicRuntime.PSGetIndex;
    using PSSetIndex = PlayScript.DynamicRuntime.PSSetIndex;

	/// <summary>
/// Animator that plays skeleton animation clips on a skeleton animation state and cross-fades between them.
/// </summary>
	public class SmoothSkeletonAnimator : _root.Object
	{
		static public uint s_numAnimators = 0;

		private static PSGetIndex s_clipGetIndex;
		private static PSSetIndex s_clipSetIndex;
		
		protected engine.graphics.animation.RxSkeletonAnimationState _target;

		private double _timeScale = 1;
		private object _clips;
		private double _accumTime;

		//  smooth skeleton extensions
        private int m_targetClipIndex;
        private string m_targetClipName;
        private _root.Vector<int> m_fadingClipIndices;
        private _root.Vector<double> m_fadingClipWeights;

        /// <summary>
        /// NaN until the constructor sets real values.
        /// </summary>
        private double m_crossFadeDuration = Double.NaN;
        private double m_crossFadeSecsRemaining = Double.NaN;
        private double m_targetClipWeight = Double.NaN;
        private bool m_needsUpdate;
		
		/// <summary>
/// Sets the scale used to multiply the time passed between each update.
/// </summary>
		public virtual double timeScale
        {
            set { _timeScale = value; }
        }

		/// <summary>
/// Creates a new <code>SmoothSkeletonAnimator</code> object.
/// </summary>
/// <param name="target">The skeleton animation state whose blend tree receives the clips played by the animator.</param>
		public SmoothSkeletonAnimator(engine.graphics.animation.RxSkeletonAnimationState target)
		{

			_target = target;

            // Clips are stored in a dynamic object keyed by sequence name.
            _clips = _root.Object_fn.Object();
            m_crossFadeDuration = 0;
            m_crossFadeSecsRemaining = 0;
            m_targetClipIndex = -1;
            m_targetClipName = null;
            m_targetClipWeight = 1.0;
            m_fadingClipIndices = new _root.Vector<int>(0u,false);
            m_fadingClipWeights = new _root.Vector<double>(0u,false);
            m_needsUpdate = false;
        }

		private static skeleton.SkeletonTimelineClipNode GetClip(object clips, string name)
		{
			// The dynamic index accessors are created on first use and shared by all animators.
			if (s_clipGetIndex == null)
				s_clipGetIndex = new PSGetIndex();
			return s_clipGetIndex.GetIndexToReference<skeleton.SkeletonTimelineClipNode>(clips, name);
		}

		private static void SetClip(object clips, string name, skeleton.SkeletonTimelineClipNode clip)
		{
			if (s_clipSetIndex == null)
				s_clipSetIndex = new PSSetIndex();
			s_clipSetIndex.SetIndexToReference<skeleton.SkeletonTimelineClipNode>(clips, name, clip);
		}
		
		public virtual void Delete()
		{
            if (_clips != null)
            {
                // Each clip is removed from the blend tree before it is deleted.
                var blendTree = _target.blendTree;

                System.Collections.IEnumerator clipEnumerator = PlayScript.Dynamic.GetValueEnumerator(_clips);
                while (clipEnumerator.MoveNext())
                {
                    skeleton.SkeletonTimelineClipNode timeline_clip = (skeleton.SkeletonTimelineClipNode)PSConverter.UntypedToObject( clipEnumerator.Current );
                    if (timeline_clip != null)
                    {
                        if (blendTree != null) { blendTree.RemoveClip(timeline_clip); }
                        timeline_clip.Delete();
                    }
                }

                _clips = null;
            }
			
			_target = null;
            m_targetClipName = null;
            m_fadingClipIndices = null;
            m_fadingClipWeights = null;
		}
		
		/// <summary>
/// Plays a clip with a given name, cross-fading from the clips currently playing.
/// </summary>
/// <param name="clipName">The name of the clip to be played.</param>
/// <param name="crossFadeDuration">The duration of the cross-fade in seconds.</param>
		public virtual bool play(string clipName, double crossFadeDuration = 0)
        {
            // if already active do not restart ...
            if (clipName == m_targetClipName)
                return true;

            // ... find clip
            var clip = GetClip(_clips, clipName);
            if (clip == null)
                return false;

            // ... initialize crossfading if necessary
            m_targetClipName = clipName;
            if (m_targetClipIndex != -1)
            {
                if (crossFadeDuration > 0)
                {
                    // Weights of clips already fading are scaled by the share the target had not
                    // yet claimed. Example: target at 0.25 leaves the fading clips 0.75 of their
                    // weight, and the old target joins them at 0.25, keeping the total at 1.
                    var backupRatio = 1.0 - m_targetClipWeight;

                    for (var i = 0; i < m_fadingClipIndices.length; ++i)
                        m_fadingClipWeights[i] *= backupRatio;

                    if (m_targetClipWeight > 0.0)
                    {
                        m_fadingClipIndices.push(m_targetClipIndex);
                        m_fadingClipWeights.push(m_targetClipWeight);
                    
                        m_targetClipWeight = 0.0;
                    }
                }
                else
                {
                    // A zero-length fade drops all fading clips and plays the new clip at full
                    // weight.
                    m_fadingClipIndices.length = 0;
                    m_fadingClipWeights.length = 0;
                    m_targetClipWeight = 1.0;
                }

                m_targetClipIndex = -1;
                
                m_crossFadeDuration = crossFadeDuration;
                m_crossFadeSecsRemaining = crossFadeDuration;
            }
            else
            {
                // Nothing was playing, so the new clip starts at full weight with no fade.
                m_crossFadeDuration = 0.0;
                m_crossFadeSecsRemaining = 0.0;
                m_targetClipWeight = 1.0;
            }

            // ... start newly selected clip
            clip.Restart();
            // Clips of zero duration get no blend-tree index, so m_targetClipIndex stays -1 and
            // updateAnimation does nothing.
            if (clip.duration > 0.0 )
            {
                var blendTree = _target.blendTree;
                m_targetClipIndex = blendTree.GetClipIndex(clip);

                // if newly selected clip is currently fading then remove it from fading queue
                // make sure crossfade duration is trimmed to avoid popping while pressing "getnext" constantly
                var sumFadingFrom = 0.0;
                for (var i = 0; i < m_fadingClipIndices.length; ++i)
                {
                    if (m_fadingClipIndices[i] == m_targetClipIndex)
                    {
                        // The fade is shortened by the share the clip already held. Example:
                        // weight 0.4 on a 1 s fade leaves 0.6 s.
                        m_crossFadeSecsRemaining -= m_fadingClipWeights[i] * m_crossFadeDuration;

                        sumFadingFrom += m_fadingClipWeights[i];
                        
                        m_fadingClipIndices.splice(i , 1);
                        m_fadingClipWeights.splice(i , 1);
    
                        // Steps back so the element shifted into this slot by splice is also
                        // checked.
                        --i;
                    }
                }
                if (sumFadingFrom > 0.0 && sumFadingFrom < 1.0)
                {
                    // The remaining fading weights are scaled back up to sum to 1. Example:
                    // removing 0.4 multiplies the rest by 1 / 0.6.
                    var ratio = 1.0 / (1.0 - sumFadingFrom);
                    for (var i = 0; i < m_fadingClipIndices.length; ++i)
                        m_fadingClipWeights[i] *= ratio;
                }
            } 

			m_needsUpdate = true;
            
            return true;
        }
		
		
		public virtual void stop()
		{
		}
		
		public virtual void addSequence(skeleton.SkeletonAnimationSequence sequence)
		{
			// !!! note adding will clobber any existing sequence of the same name ... !!!
            var blendTree = _target.blendTree;

			skeleton.SkeletonTimelineClipNode clip = GetClip(_clips, sequence.name);
			if (clip != null)
            {
                clip.Delete();
				blendTree.RemoveClip(clip);
			}
			
			clip = new skeleton.SkeletonTimelineClipNode(sequence);
			SetClip(_clips, sequence.name, clip);
			blendTree.AddClip(clip);
		}
		
		public virtual void Update(double deltaTime)
		{
			// HACK: time needs to be cached on accumulation level to ensure same time for all subsequent animation mixing
			deltaTime += _accumTime;
			_accumTime = 0;
			
			updateAnimation(deltaTime*_timeScale);

            // Counts Update calls across all animators, not animator instances.
            ++s_numAnimators;
		}
		
		public virtual void AccumulateTime(double deltaTime)
		{
			_accumTime += deltaTime;
		}
		
		public virtual SmoothSkeletonAnimator GetInstance()
		{
			var inst = new SmoothSkeletonAnimator(_target);

            inst.m_crossFadeDuration = m_crossFadeDuration;
            inst.m_crossFadeSecsRemaining = m_crossFadeSecsRemaining;
            inst.m_targetClipIndex = m_targetClipIndex;
            inst.m_targetClipName = m_targetClipName;
			inst.m_targetClipWeight = m_targetClipWeight;
            // Fading lists are copied so the new instance does not share them with this one.
            inst.m_fadingClipIndices = m_fadingClipIndices.concat();
            inst.m_fadingClipWeights = m_fadingClipWeights.concat();
            
            // Set so the copy rebuilds its blend weights on its first update.
            inst.m_needsUpdate = true;

            return inst;
		}
		
		private void updateAnimation(double deltaTime)
		{
			if (m_targetClipIndex == -1)
				return;

			UpdateBlendedClipWeights(deltaTime);
			_target.BlendAnimations(deltaTime);
        }
		
		private void UpdateBlendedClipWeights(double deltaTime)
        {
            if (!m_needsUpdate)
                return;

            m_crossFadeSecsRemaining -= deltaTime;
            double targetRatio;
            
            // When the fade runs out, the fading clips are dropped and the target plays at weight
            // 1 with no further weight updates until the next play.
            if (m_crossFadeSecsRemaining <= 0.0)
            {
                m_crossFadeSecsRemaining = 0.0;
                targetRatio = 0.0;

                m_fadingClipIndices.length = 0;
                m_fadingClipWeights.length = 0;

                m_needsUpdate = false;
                m_targetClipName = null;
            }
            else
            {
                // Example: 0.3 s left of a 1.2 s fade gives ratio 0.25, target weight 0.75, and
                // each fading clip three quarters of its weight gone.
                targetRatio = m_crossFadeSecsRemaining / m_crossFadeDuration;
            }

            m_targetClipWeight = 1.0 - targetRatio;

            var blendTree = _target.blendTree;
            // The blended set is rebuilt from scratch each update, target first.
            blendTree.ClearBlendedClips();
			blendTree.AddBlendedClip( (uint)m_targetClipIndex, m_targetClipWeight );
			
			for (uint i = 0; i < m_fadingClipIndices.length; ++i)
			{
                uint clipIndex = (uint)m_fadingClipIndices[i];
				double clipWeight = m_fadingClipWeights[i] * targetRatio;

				blendTree.AddBlendedClip( clipIndex, clipWeight );
            }
		}
        
	}
}
