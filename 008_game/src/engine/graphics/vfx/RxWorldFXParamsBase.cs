/*
 * Holds the default settings shared by world effect parameter types. These cover placement
 * (offset, rotation, world matrix), timing (start, end, time scale), two depth biases, a layer,
 * optional animated colour, emissive, UV, scale and translate channels, joint attachment flags and
 * targeting scale bounds. The constructor fills in every default, and ParseFromXML must be
 * overridden by a subclass that fills the protected fields. The getters return the stored objects
 * themselves, not copies, so a caller that changes a returned vector or matrix changes these
 * parameters. Delete drops the reference fields.
 */
#region

using engine.graphics.animation;
using engine.graphics.camera;
using engine.graphics.shader;
using engine.math;
using engine.core;
using away3d;

#endregion

namespace engine.graphics.vfx
{
    public class RxWorldFXParamsBase : RxRefCountedObject
    {
        protected RxVector4 m_offset;
        protected RxVector4 m_rotation;
        protected RxMatrix4x4 m_worldMatrix;
        protected uint m_layer;
        /// <summary>
        /// The seven animated channels stay null unless a subclass assigns them, so every caller of
        /// their getters must handle a null result.
        /// </summary>
        protected RxAnimatedParamVector4 m_animColor;
        protected RxAnimatedParamVector4 m_animColor2;
        protected RxAnimatedParamScalar m_animEmissive;
        protected RxAnimatedParamUVTransform m_animUVTransform;
        protected RxAnimatedParamUVTransform m_animUVTransform2;
        protected RxAnimatedParamScalar m_animScale;
        protected RxAnimatedParamVector4 m_animTranslate;
        /// <summary>
        /// These NaN initialisers are always overwritten by the constructor, which sets start and
        /// end to 0, time scale to 1 and both biases to 0.
        /// </summary>
        protected double m_startTime = double.NaN;
        protected double m_endTime = double.NaN;
        protected double m_timeScale = double.NaN;
        protected double m_depthBias = double.NaN;
        protected double m_envDepthBias = double.NaN;
        protected int m_jointID;
        protected bool m_tracking;
        protected bool m_ignoreOrientation;

        protected bool m_targeting;
        protected RxVector4 m_targetPivotOffset;
        protected RxVector4 m_targetDistScale;
        protected RxVector4 m_targetDistScaleMin;
        protected RxVector4 m_targetDistScaleMax;

        public RxWorldFXParamsBase()
        {
            m_startTime = 0;
            m_endTime = 0;
            // The float literal 1.0f is widened to the double field, giving exactly 1.
            m_timeScale = 1.0f;
            m_offset = new RxVector4(0, 0, 0, 0);
            m_rotation = new RxVector4(0, 0, 0, 0);
            m_worldMatrix = new RxMatrix4x4();
            m_depthBias = 0;
            m_envDepthBias = 0;
            m_layer = 0;
            m_animColor = null;
            m_animColor2 = null;
            m_animEmissive = null;
            m_animUVTransform = null;
            m_animUVTransform2 = null;
            m_animScale = null;
            m_animTranslate = null;
            m_jointID = 0;
            m_tracking = false;
            m_ignoreOrientation = false;

            m_targeting = false;
            m_targetPivotOffset = new RxVector4(0, 0, 0, 0);
            m_targetDistScale = new RxVector4(0, 0, 0, 0);
            // The targeting bounds start at 1 in every component, while the pivot offset and
            // distance scale start at 0.
            m_targetDistScaleMin = new RxVector4(1, 1, 1, 1);
            m_targetDistScaleMax = new RxVector4(1, 1, 1, 1);
        }

        public virtual bool ParseFromXML(RxXMLNode node, string url)
        {
            // Calling the base version always throws, so each concrete parameter type has to
            // override it.
            throw new RxAbstractMethodError();
        }

        /// <summary>
        /// Returns the live matrix instance, so changes made through it affect every user of these
        /// parameters.
        /// </summary>
        public virtual RxMatrix4x4 GetWorldMatrix()
        {
            return m_worldMatrix;
        }

        public virtual double GetStartTime()
        {
            return m_startTime;
        }

        public virtual double GetEndTime()
        {
            return m_endTime;
        }

        public virtual void SetTimeScale(double timeScale)
        {
            m_timeScale = timeScale;
        }

        public virtual double GetTimeScale()
        {
            return m_timeScale;
        }

        public virtual RxVector4 GetOffset()
        {
            return m_offset;
        }

        public virtual RxVector4 GetRotation()
        {
            return m_rotation;
        }

        public virtual void SetDepthBias(double depthBias)
        {
            m_depthBias = depthBias;
        }

        public virtual double GetDepthBias()
        {
            return m_depthBias;
        }

        public virtual void SetEnvDepthBias(double depthBias)
        {
            m_envDepthBias = depthBias;
        }

        public virtual double GetEnvDepthBias()
        {
            return m_envDepthBias;
        }

        public virtual uint GetLayer()
        {
            return m_layer;
        }

        public virtual RxAnimatedParamScalar GetAnimScale()
        {
            return m_animScale;
        }

        public virtual RxAnimatedParamVector4 GetAnimTranslate()
        {
            return m_animTranslate;
        }

        public virtual RxAnimatedParamVector4 GetAnimColor()
        {
            return m_animColor;
        }

        public virtual RxAnimatedParamVector4 GetAnimColor2()
        {
            return m_animColor2;
        }

        public virtual RxAnimatedParamScalar GetAnimEmissive()
        {
            return m_animEmissive;
        }

        public virtual RxAnimatedParamUVTransform GetAnimUVTransform()
        {
            return m_animUVTransform;
        }

        public virtual RxAnimatedParamUVTransform GetAnimUVTransform2()
        {
            return m_animUVTransform2;
        }

        public virtual int GetJointID()
        {
            return m_jointID;
        }

        public virtual bool GetTracking()
        {
            return m_tracking;
        }

        public virtual bool GetIgnoreOrientation()
        {
            return m_ignoreOrientation;
        }

        public virtual bool GetTargeting()
        {
            return m_targeting;
        }

        public virtual RxVector4 GetTargetPivotOffset()
        {
            return m_targetPivotOffset;
        }

        public virtual RxVector4 GetTargetDistScale()
        {
            return m_targetDistScale;
        }

        public virtual RxVector4 GetTargetDistScaleMin()
        {
            return m_targetDistScaleMin;
        }

        public virtual RxVector4 GetTargetDistScaleMax()
        {
            return m_targetDistScaleMax;
        }

        /// <summary>
        /// Only the reference fields are nulled, so numbers, flags, the layer and the joint ID keep
        /// their values. The animated parameter objects are dropped without any release call on
        /// them.
        /// </summary>
        protected override void Delete()
        {
            m_offset = null;
            m_rotation = null;
            m_worldMatrix = null;
            m_animColor = null;
            m_animColor2 = null;
            m_animEmissive = null;
            m_animUVTransform = null;
            m_animUVTransform2 = null;
            m_animScale = null;
            m_animTranslate = null;
            m_targetPivotOffset = null;
            m_targetDistScale = null;
            m_targetDistScaleMin = null;
            m_targetDistScaleMax = null;
        }
    }
}
