using engine.core;
using engine.math;
using System;

namespace engine.graphics.animation
{
    ///<summary>
    ///RxAnimatedParamUVTransform
    /// NOTE: this RxAnimatedParamUVTransform implementation does not support running animations from Stage3D event handler (...would cause reentrancy problems for core.RxObjectPool)!
    ///</summary>
    public class RxAnimatedParamUVTransform : RxAnimatedParamBase
    {
        ///<summary>
        ///Feature flag: blend between start, mid and end values.
        ///</summary>
        private const uint FEATURE_BLEND = 1;

        ///<summary>
        ///RxObject pool.
        ///</summary>
        private static RxObjectPool s_pool = null;

        ///<summary>
        ///RxAnimatedParamUVTransform constructor.
        ///</summary>
        public RxAnimatedParamUVTransform()
        {
        }

        ///<summary>
        ///Create RxObject pool.
        ///</summary>
        public static void CreatePool(uint initSize, uint growSize)
        {
            // Each pooled object is built by the parameterless constructor; the pool gives out its
            // instances until it has to grow by growSize.
            s_pool = new RxObjectPool(new Func<object>(delegate () { return new RxAnimatedParamUVTransform(); }), null, initSize, growSize, "AnimatedParamUVTransformPool");
        }

        ///<summary>
        ///Delete RxObject pool.
        ///</summary>
        public static void DeletePool()
        {
            // Calling DeletePool twice, or calling it before CreatePool, dereferences a null pool.
            s_pool.Delete();
            s_pool = null;
        }

        ///<summary>
        ///Allocate new object from pool.
        ///</summary>
        public new static RxAnimatedParamUVTransform PoolAlloc()
        {
            // The cast assumes that only this class's pool hands out objects here. Callers must
            // handle a null result.
            RxAnimatedParamUVTransform obj = (RxAnimatedParamUVTransform)s_pool.Alloc();
            if (obj != null)
            {
                // A recycled object still holds the state of its last use, so Init resets it
                // before handing it out.
                obj.Init();
            }
            return obj;
        }

        ///<summary>
        ///Add object to pool.
        ///</summary>
        public static void PoolFree(RxAnimatedParamUVTransform obj)
        {
            s_pool.Free(obj);
        }

        ///<summary>
        ///Init UVTransform animation.
        ///</summary>
        public override void Init()
        {
            // The base state is reset first, then all four transforms go back to identity, so an
            // unused animation leaves UVs unchanged.
            base.Init();
            m_valueStart.Identity();
            m_valueMid.Identity();
            m_valueEnd.Identity();
            m_valueCurrent.Identity();
        }

        ///<summary>
        ///Allocate new instance.
        ///If the given parameter is true, an instance is allocated from the object pool.
        ///Else the RxObjectPool is bypassed and a new instance is allocated.
        ///</summary>
        public override RxAnimatedParamBase AllocInstance(bool usePool)
        {
            // With usePool set and the pool empty, the result can be null. In that case nothing is
            // copied and null is returned.
            RxAnimatedParamUVTransform newInstance = (usePool) ? PoolAlloc() : new RxAnimatedParamUVTransform();
            if (newInstance != null)
            {
                // Copy handles only the base fields. The four transforms are reference members, so
                // each one is copied by value below to keep the clone from sharing them with this
                // instance.
                newInstance.Copy(this);
                newInstance.m_valueStart.Copy(this.m_valueStart);
                newInstance.m_valueMid.Copy(this.m_valueMid);
                newInstance.m_valueEnd.Copy(this.m_valueEnd);
                newInstance.m_valueCurrent.Copy(this.m_valueCurrent);
            }
            return newInstance;
        }

        ///<summary>
        ///Delete this instance.
        ///If the given parameter is true, the instance is added to the object pool.
        ///Else an unreferenced RxObject is left for the GC cycle.
        ///</summary>
        public override void DeleteInstance(bool usePool)
        {
            if (usePool)
            {
                // The value objects are kept so that the pooled instance can be reused without
                // allocating new transforms.
                PoolFree(this);
            }
            else
            {
                // This drops the transforms so the GC can collect them. Any later call on this
                // instance would dereference null.
                m_valueStart = null;
                m_valueMid = null;
                m_valueEnd = null;
                m_valueCurrent = null;
            }
        }

        ///<summary>
        ///Setup from XML.
        ///</summary>
        public override void SetupFromXML(RxXMLNode node)
        {
            // The base class reads the shared timing and feature attributes before the three key
            // transforms are parsed.
            base.SetupFromXML(node);
            dynamic attr = node.GetAttributes();
            // START:
            RxUVTransform valueStart = new RxUVTransform();
            {
                // Each key reads four attributes whose names end in Start, Mid or End. The parse
                // order matches the composition order of pre-translate, rotate, scale,
                // post-translate.
                valueStart.CopyPreTranslateFromString(attr["preTransStart"]);
                valueStart.CopyRotateFromString(attr["rotateStart"]);
                valueStart.CopyScaleFromString(attr["scaleStart"]);
                valueStart.CopyPostTranslateFromString(attr["postTransStart"]);
            }
            // MID:
            RxUVTransform valueMid = new RxUVTransform();
            {
                valueMid.CopyPreTranslateFromString(attr["preTransMid"]);
                valueMid.CopyRotateFromString(attr["rotateMid"]);
                valueMid.CopyScaleFromString(attr["scaleMid"]);
                valueMid.CopyPostTranslateFromString(attr["postTransMid"]);
            }
            // END:
            RxUVTransform valueEnd = new RxUVTransform();
            {
                valueEnd.CopyPreTranslateFromString(attr["preTransEnd"]);
                valueEnd.CopyRotateFromString(attr["rotateEnd"]);
                valueEnd.CopyScaleFromString(attr["scaleEnd"]);
                valueEnd.CopyPostTranslateFromString(attr["postTransEnd"]);
            }
            // SetValues copies the temporaries, so they are discarded after this call.
            SetValues(valueStart, valueMid, valueEnd);
        }

        ///<summary>
        ///Set start, mid and end key-values of interpolated animation.
        ///</summary>
        public virtual void SetValues(RxUVTransform valueStart, RxUVTransform valueMid, RxUVTransform valueEnd)
        {
            m_valueStart.Copy(valueStart);
            m_valueMid.Copy(valueMid);
            m_valueEnd.Copy(valueEnd);
            // The current value starts out at the start key, so it reads correctly before the
            // first Update.
            m_valueCurrent.Copy(m_valueStart);
        }

        ///<summary>
        ///Set constant value (like a fixed, non-animated parameter).
        ///</summary>
        public virtual void SetConstantValue(RxUVTransform value)
        {
            // One value is used for all three keys, so any blend gives the same result. Clearing
            // m_running stops Update from changing it.
            SetValues(value, value, value);
            m_running = false;
        }

        ///<summary>
        ///Reset animation to start.
        ///</summary>
        public override void Reset()
        {
            base.Reset();
            // Time is rewound by base.Reset, and the value is rewound here to match.
            m_valueCurrent.Copy(m_valueStart);
        }

        ///<summary>
        ///Update animation value.
        ///Returns false if this animation is stopped or deltaTime = 0;
        ///Returns true on successful update.
        ///</summary>
        public override bool Update(double deltaTime)
        {
            // The base call advances m_timeCurrent. If it returns false, the current value keeps
            // whatever was last computed.
            if (!base.Update(deltaTime))
            {
                return false;
            }

            // Without the blend flag the value stays at the start key for the whole run.
            if ((m_featuresMask & FEATURE_BLEND) != 0)
            {
                if (m_timeCurrent < m_timeFadeInStart)
                {
                    // prior animations: start = default:
                    m_valueCurrent.Copy(m_valueStart);
                }
                else
                {
                    // The intervals are half-open and are checked in order, so each time point
                    // matches exactly one phase. For example, with fade-in from 1 to 3 and t = 2,
                    // blend = (2-1)*rcp. If rcp is 1/(3-1), blend is 0.5.
                    if (m_timeCurrent >= m_timeFadeInStart && m_timeCurrent < m_timeFadeInEnd)
                    {
                        // fadeIn blend from start to mid:
                        double blend = (m_timeCurrent - m_timeFadeInStart) * m_fadeInDeltaRcp;
                        RxUVTransform.Lerp(m_valueCurrent, m_valueStart, m_valueMid, blend);
                    }
                    else
                    {
                        // The window from fade-in end to fade-out start holds exactly the mid
                        // value. If the two times are equal, this window is empty.
                        if (m_timeCurrent >= m_timeFadeInEnd && m_timeCurrent < m_timeFadeOutStart)
                        {
                            // between anims: equals mid:
                            m_valueCurrent.Copy(m_valueMid);
                        }
                        else
                        {
                            // If the fade-out start equals its end, this branch never runs and the
                            // value jumps straight to the end key.
                            if (m_timeCurrent >= m_timeFadeOutStart && m_timeCurrent < m_timeFadeOutEnd)
                            {
                                // fadeOut blend from mid to end:
                                double blend = (m_timeCurrent - m_timeFadeOutStart) * m_fadeOutDeltaRcp;
                                RxUVTransform.Lerp(m_valueCurrent, m_valueMid, m_valueEnd, blend);
                            }
                            else
                            {
                                // total end: equals end:
                                m_valueCurrent.Copy(m_valueEnd);
                            }
                        }
                    }
                }
            }
            else
            {
                // no geometric interpolation:
                m_valueCurrent.Copy(m_valueStart);
            }
            // This returns true whenever the base update ran, including the non-blend case where
            // the value was only copied.
            return true;
        }

        ///<summary>
        ///Get value start.
        ///</summary>
        public virtual RxUVTransform GetValueStart()
        {
            // Each getter returns the live internal object, not a copy, so a caller that mutates
            // it changes the animation.
            return m_valueStart;
        }

        ///<summary>
        ///Get value mid.
        ///</summary>
        public virtual RxUVTransform GetValueMid()
        {
            return m_valueMid;
        }

        ///<summary>
        ///Get value end.
        ///</summary>
        public virtual RxUVTransform GetValueEnd()
        {
            return m_valueEnd;
        }

        ///<summary>
        ///Get (interpolated) current value.
        ///</summary>
        public virtual RxUVTransform GetValue()
        {
            return m_valueCurrent;
        }

        //////////////// animation values & state:
        ///<summary>
        ///Animated value start.
        ///</summary>
        protected RxUVTransform m_valueStart = new RxUVTransform();
        ///<summary>
        ///Animated value mid.
        ///</summary>
        protected RxUVTransform m_valueMid = new RxUVTransform();
        ///<summary>
        ///Animated value end.
        ///</summary>
        protected RxUVTransform m_valueEnd = new RxUVTransform();
        ///<summary>
        ///Current animated value.
        ///</summary>
        protected RxUVTransform m_valueCurrent = new RxUVTransform();
    }
} // end of namespace
