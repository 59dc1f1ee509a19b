using engine.core;
using engine.math;
using System;

namespace engine.graphics.animation
{
    ///<summary>
    ///RxAnimatedParamVector4
    /// NOTE: this RxAnimatedParamVector4 implementation does not support running animations from Stage3D event handler (...would cause reentrancy problems for core.RxObjectPool)!
    ///</summary>
    public class RxAnimatedParamVector4 : RxAnimatedParamBase
    {
        ///<summary>
        ///Feature flag: blend between start, mid and end values.
        ///</summary>
        private const uint FEATURE_BLEND = 1;
        ///<summary>
        ///Feature flag: sine amplitude modulation.
        ///</summary>
        private const uint FEATURE_APM_SIN = 2;
        ///<summary>
        ///Feature flag: noise amplitude modulation.
        ///</summary>
        private const uint FEATURE_APM_NOISE = 4;
        ///<summary>
        ///Feature flag: random amplitude modulation.
        ///</summary>
        private const uint FEATURE_RND = 8;

        ///<summary>
        ///RxObject pool.
        ///</summary>
        private static RxObjectPool s_pool = null;

        ///<summary>
        ///RxAnimatedParamVector4 constructor.
        ///</summary>
        public RxAnimatedParamVector4()
        {
        }

        ///<summary>
        ///Create RxObject pool.
        ///</summary>
        public static void CreatePool(uint initSize, uint growSize)
        {
            // Each pooled object is built by the parameterless constructor; the pool gives out its
            // instances until it has to grow by growSize.
            s_pool = new RxObjectPool(new Func<object>(delegate () { return new RxAnimatedParamVector4(); }), null, initSize, growSize, "AnimatedParamVector4Pool");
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
        public new static RxAnimatedParamVector4 PoolAlloc()
        {
            // Callers must handle a null result from an empty pool.
            RxAnimatedParamVector4 obj = (RxAnimatedParamVector4)s_pool.Alloc();
            if (obj != null)
            {
                // A recycled object keeps its old keys and modulation settings, so Init zeroes all
                // of them.
                obj.Init();
            }
            return obj;
        }

        ///<summary>
        ///Add object to pool.
        ///</summary>
        public static void PoolFree(RxAnimatedParamVector4 obj)
        {
            s_pool.Free(obj);
        }

        ///<summary>
        ///Init Vector4 animation.
        ///</summary>
        public override void Init()
        {
            base.Init();
            // With zero amplitude, even an enabled modulation flag adds nothing until amplitude is
            // set.
            m_valueStart.Set(0,0,0,0);
            m_valueMid.Set(0, 0, 0, 0);
            m_valueEnd.Set(0, 0, 0, 0);
            m_amplitude.Set(0, 0, 0, 0);
            m_frequency.Set(0, 0, 0, 0);
            m_phase.Set(0, 0, 0, 0);
            m_valueCurrent.Set(0, 0, 0, 0);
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
            RxAnimatedParamVector4 newInstance = (usePool) ? PoolAlloc() : new RxAnimatedParamVector4();
            if (newInstance != null)
            {
                // The base fields are copied first. Then each vector member is copied by value,
                // because the clone must own its own vectors rather than share them.
                newInstance.Copy(this);
                newInstance.m_valueStart.Copy(this.m_valueStart);
                newInstance.m_valueMid.Copy(this.m_valueMid);
                newInstance.m_valueEnd.Copy(this.m_valueEnd);
                newInstance.m_amplitude.Copy(this.m_amplitude);
                newInstance.m_frequency.Copy(this.m_frequency);
                newInstance.m_phase.Copy(this.m_phase);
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
                PoolFree(this);
            }
            else
            {
                // This drops the vectors so the GC can collect them. Any later call on this
                // instance would dereference null.
                m_valueStart = null;
                m_valueMid = null;
                m_valueEnd = null;
                m_amplitude = null;
                m_frequency = null;
                m_phase = null;
                m_valueCurrent = null;
            }
        }

        ///<summary>
        ///Setup from XML.
        ///</summary>
        public override void SetupFromXML(RxXMLNode node)
        {
            base.SetupFromXML(node);
            dynamic attr = node.GetAttributes();
            // The keys are parsed into temporaries and then go through SetValues, so the current
            // value is also reset to the start key.
            RxVector4 valueStart = new RxVector4(0, 0, 0, 0);
            valueStart.CopyFromString(attr["valueStart"]);
            RxVector4 valueMid = new RxVector4(0, 0, 0, 0);
            valueMid.CopyFromString(attr["valueMid"]);
            RxVector4 valueEnd = new RxVector4(0, 0, 0, 0);
            valueEnd.CopyFromString(attr["valueEnd"]);
            SetValues(valueStart, valueMid, valueEnd);

            // The modulation vectors are parsed directly into the members. They act only when the
            // matching feature flags are set.
            m_amplitude.CopyFromString(attr["amp"]);
            m_frequency.CopyFromString(attr["freq"]);
            m_phase.CopyFromString(attr["phase"]);
        }

        ///<summary>
        ///Set start, mid and end key-values of interpolated animation.
        ///</summary>
        public virtual void SetValues(RxVector4 valueStart, RxVector4 valueMid, RxVector4 valueEnd)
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
        public virtual void SetConstantValue(RxVector4 value)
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

            // Without the blend flag the value stays at the start key, before any modulation.
            if ((m_featuresMask & FEATURE_BLEND) != 0)
            {
                // BLEND: start & mid & end:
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
                        RxVector4.Lerp(m_valueCurrent, m_valueStart, m_valueMid, blend);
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
                                RxVector4.Lerp(m_valueCurrent, m_valueMid, m_valueEnd, blend);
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
            // Modulation is added after the blend, so it offsets the blended or constant value
            // rather than replacing it.
            if ((m_featuresMask & (FEATURE_APM_SIN | FEATURE_APM_NOISE | FEATURE_RND)) != 0)
            {
                // Each enabled modulation halves the weight of the next one. With all three flags
                // set, sine is weighted 1, noise 0.5 and random 0.25. If sine is off, noise gets
                // weight 1.
                double ampLevel = 1;
                if ((m_featuresMask & FEATURE_APM_SIN) != 0)
                {
                    // SIN: Math.sin(frequency * time - phase):
                    m_valueCurrent.x = (float)(m_valueCurrent.x + ampLevel * m_amplitude.x * _root.Math.sin(m_frequency.x * m_timeCurrent - m_phase.x));
                    m_valueCurrent.y = (float)(m_valueCurrent.y + ampLevel * m_amplitude.y * _root.Math.sin(m_frequency.y * m_timeCurrent - m_phase.y));
                    m_valueCurrent.z = (float)(m_valueCurrent.z + ampLevel * m_amplitude.z * _root.Math.sin(m_frequency.z * m_timeCurrent - m_phase.z));
                    m_valueCurrent.w = (float)(m_valueCurrent.w + ampLevel * m_amplitude.w * _root.Math.sin(m_frequency.w * m_timeCurrent - m_phase.w));
                    // Whether the next term is halved depends only on whether this flag was set.
                    ampLevel *= 0.5;
                }
                if ((m_featuresMask & FEATURE_APM_NOISE) != 0)
                {
                    // NOISE: fractal sum noise, starting with highest amplitude:
                    m_valueCurrent.x = (float)(m_valueCurrent.x + ampLevel * m_amplitude.x * RxAnimatedParamBase.s_perlinNoise.FractalSumNoise1D(m_frequency.x * m_timeCurrent - m_phase.x));
                    m_valueCurrent.y = (float)(m_valueCurrent.y + ampLevel * m_amplitude.y * RxAnimatedParamBase.s_perlinNoise.FractalSumNoise1D(m_frequency.y * m_timeCurrent - m_phase.y));
                    m_valueCurrent.z = (float)(m_valueCurrent.z + ampLevel * m_amplitude.z * RxAnimatedParamBase.s_perlinNoise.FractalSumNoise1D(m_frequency.z * m_timeCurrent - m_phase.z));
                    m_valueCurrent.w = (float)(m_valueCurrent.w + ampLevel * m_amplitude.w * RxAnimatedParamBase.s_perlinNoise.FractalSumNoise1D(m_frequency.w * m_timeCurrent - m_phase.w));
                    ampLevel *= 0.5;
                }
                if ((m_featuresMask & FEATURE_RND) != 0)
                {
                    // RND: random offset in range [0, .. amplitude). ignore phase/frequency:
                    m_valueCurrent.x = (float)(m_valueCurrent.x + ampLevel * m_amplitude.x * _root.Math.random());
                    m_valueCurrent.y = (float)(m_valueCurrent.y + ampLevel * m_amplitude.y * _root.Math.random());
                    m_valueCurrent.z = (float)(m_valueCurrent.z + ampLevel * m_amplitude.z * _root.Math.random());
                    m_valueCurrent.w = (float)(m_valueCurrent.w + ampLevel * m_amplitude.w * _root.Math.random());
                    ampLevel *= 0.5;
                }
            }
            // This returns true whenever the base update ran, whether or not any modulation
            // applied.
            return true;
        }

        ///<summary>
        ///Get value start.
        ///</summary>
        public virtual RxVector4 GetValueStart()
        {
            // Each getter returns the live internal object, not a copy, so a caller that mutates
            // it changes the animation.
            return m_valueStart;
        }

        ///<summary>
        ///Get value mid.
        ///</summary>
        public virtual RxVector4 GetValueMid()
        {
            return m_valueMid;
        }

        ///<summary>
        ///Get value end.
        ///</summary>
        public virtual RxVector4 GetValueEnd()
        {
            return m_valueEnd;
        }

        ///<summary>
        ///Get (interpolated) current value.
        ///</summary>
        public virtual RxVector4 GetValue()
        {
            return m_valueCurrent;
        }

        //////////////// animation values & state:
        ///<summary>
        ///Animated value start.
        ///</summary>
        protected RxVector4 m_valueStart = new RxVector4(0, 0, 0, 0);
        ///<summary>
        ///Animated value mid.
        ///</summary>
        protected RxVector4 m_valueMid = new RxVector4(0, 0, 0, 0);
        ///<summary>
        ///Animated value end.
        ///</summary>
        protected RxVector4 m_valueEnd = new RxVector4(0, 0, 0, 0);
        ///<summary>
        ///Amplitude.
        ///</summary>
        protected RxVector4 m_amplitude = new RxVector4(0, 0, 0, 0);
        ///<summary>
        ///Frequency.
        ///</summary>
        protected RxVector4 m_frequency = new RxVector4(0, 0, 0, 0);
        ///<summary>
        ///Phase.
        ///</summary>
        protected RxVector4 m_phase = new RxVector4(0, 0, 0, 0);
        ///<summary>
        ///Current animated value.
        ///</summary>
        protected RxVector4 m_valueCurrent = new RxVector4(0, 0, 0, 0);
    }
} // end of namespace
