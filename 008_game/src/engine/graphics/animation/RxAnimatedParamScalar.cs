/*
 * Animates one double over time. It moves from a start value to a middle value during the fade-in,
 * holds that value, and moves to an end value during the fade-out. On top of that it can add sine,
 * Perlin noise or random offsets scaled by an amplitude. The base class drives the clock and the
 * flags, while Update here turns the current time into m_valueCurrent, which GetValue returns.
 * Instances come from new or from a static object pool, and CreatePool must run before any pooled
 * allocation or free.
 */
using _root;
using engine.core;
using PlayScript.DynamicRuntime;

namespace engine.graphics.animation
{
    public class RxAnimatedParamScalar : RxAnimatedParamBase
    {
        public RxAnimatedParamScalar()
           : base()
        {
        }

        /// <summary>
        /// Assigns a new pool to s_pool; the pool builds its instances with the parameterless
        /// constructor.
        /// </summary>
        public static void CreatePool(uint initSize, uint growSize)
        {
            System.Func<object> ctor = () =>
            {
                return new RxAnimatedParamScalar();
            };
            s_pool = new RxObjectPool(ctor, null, initSize, growSize, "AnimatedParamScalarPool");
        }

        public static void DeletePool()
        {
            s_pool.Delete();
            s_pool = null;
        }

        /// <summary>
        /// A pooled object may carry state from earlier use, so Init resets it. A null from the
        /// pool is returned unchanged.
        /// </summary>
        public static RxAnimatedParamScalar PoolAlloc()
        {
            var obj = (RxAnimatedParamScalar)s_pool.Alloc();
            if (obj != null)
            {
                obj.Init();
            }
            return obj;
        }

        public static void PoolFree(RxAnimatedParamScalar obj)
        {
            s_pool.Free(obj);
        }

        public override void Init()
        {
            base.Init();
            m_valueStart = 0.0;
            m_valueMid = 0.0;
            m_valueEnd = 0.0;
            m_amplitude = 0.0;
            m_frequency = 0.0;
            m_phase = 0.0;
            m_valueCurrent = 0.0;
        }

        /// <summary>
        /// The clone receives this parameter's configuration along with its current time and value,
        /// so it starts from the same point.
        /// </summary>
        public override RxAnimatedParamBase AllocInstance(bool usePool)
        {
            var obj = (!usePool) ? new RxAnimatedParamScalar() : PoolAlloc();
            if (obj != null)
            {
                obj.Copy(this);
                obj.m_valueStart = m_valueStart;
                obj.m_valueMid = m_valueMid;
                obj.m_valueEnd = m_valueEnd;
                obj.m_amplitude = m_amplitude;
                obj.m_frequency = m_frequency;
                obj.m_phase = m_phase;
                obj.m_valueCurrent = m_valueCurrent;
            }
            return obj;
        }

        /// <summary>
        /// Without the pool this does nothing, and the object is left to the garbage collector.
        /// </summary>
        public override void DeleteInstance(bool usePool)
        {
            if (usePool)
            {
                PoolFree(this);
            }
        }

        /// <summary>
        /// Reads the base timing and feature flags first, then the three values and the modulation
        /// amplitude, frequency and phase.
        /// </summary>
        public override void SetupFromXML(RxXMLNode node)
        {
            base.SetupFromXML(node);
            object xmlProps = node.GetAttributes();
            double valueStart = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "valueStart"));
            double valueMid = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "valueMid"));
            double valueEnd = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "valueEnd"));
            SetValues(valueStart, valueMid, valueEnd);
            m_amplitude = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "amp"));
            m_frequency = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "freq"));
            m_phase = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "phase"));
        }

        /// <summary>
        /// Resets the current value to the start value, so GetValue returns the start value before
        /// the first Update.
        /// </summary>
        public virtual void SetValues(double valueStart, double valueMid, double valueEnd)
        {
            m_valueStart = valueStart;
            m_valueMid = valueMid;
            m_valueEnd = valueEnd;
            m_valueCurrent = m_valueStart;
        }

        /// <summary>
        /// Clearing m_running stops Update from changing the value. A later Start or Restart
        /// resumes animation if the mask has any bits set.
        /// </summary>
        public virtual void SetConstantValue(double value)
        {
            SetValues(value, value, value);
            m_running = false;
        }

        public override void Reset()
        {
            base.Reset();
            m_valueCurrent = m_valueStart;
        }

        public override bool Update(double deltaTime)
        {
            // When the base returns false, the value keeps whatever it held before.
            if (!base.Update(deltaTime))
            {
                return false;
            }
            // Piecewise over the fade spans. With a fade-in from 0 to 2, start 0 and mid 10, a
            // time of 0.5 gives u = 0.25 and a value of 2.5. A zero-length span never matches its
            // interpolating branch, because the time cannot be both at least and below the same
            // number, so the cached reciprocal of 0 is never used.
            if ((m_featuresMask & TIME_FADE) != 0)
            {
                if (m_timeCurrent < m_timeFadeInStart)
                {
                    m_valueCurrent = m_valueStart;
                }
                else if (m_timeCurrent >= m_timeFadeInStart && m_timeCurrent < m_timeFadeInEnd)
                {
                    double u = (m_timeCurrent - m_timeFadeInStart) * m_fadeInDeltaRcp;
                    m_valueCurrent = m_valueStart + (m_valueMid - m_valueStart) * u;
                }
                else if (m_timeCurrent >= m_timeFadeInEnd && m_timeCurrent < m_timeFadeOutStart)
                {
                    m_valueCurrent = m_valueMid;
                }
                else if (m_timeCurrent >= m_timeFadeOutStart && m_timeCurrent < m_timeFadeOutEnd)
                {
                    double u = (m_timeCurrent - m_timeFadeOutStart) * m_fadeOutDeltaRcp;
                    m_valueCurrent = m_valueMid + (m_valueEnd - m_valueMid) * u;
                }
                else
                {
                    m_valueCurrent = m_valueEnd;
                }
            }
            else
            {
                // Without TIME_FADE, the start value is the base that modulation is added to.
                m_valueCurrent = m_valueStart;
            }
            // Each active modulator adds to the faded value with half the weight of the one before
            // it. With all three active, sine, Perlin and random get 1, 0.5 and 0.25 times the
            // amplitude; a modulator active on its own gets full weight.
            if ((m_featuresMask & (FUNC_SINUSOIDAL | FUNC_PERLIN_NOISE | FUNC_RANDOM_NOISE)) != 0)
            {
                double mod = 1.0;
                if ((m_featuresMask & FUNC_SINUSOIDAL) != 0)
                {
                    m_valueCurrent += mod * m_amplitude * Math.sin(m_frequency * m_timeCurrent - m_phase);
                    mod *= 0.5;
                }
                if ((m_featuresMask & FUNC_PERLIN_NOISE) != 0)
                {
                    m_valueCurrent += mod * m_amplitude * s_perlinNoise.FractalSumNoise1D(m_frequency * m_timeCurrent - m_phase, 256, -4, 4);
                    mod *= 0.5;
                }
                if ((m_featuresMask & FUNC_RANDOM_NOISE) != 0)
                {
                    // Math.random returns a value in [0, 1), so this term adds only a non-negative
                    // offset that changes on every update.
                    m_valueCurrent += mod * m_amplitude * Math.random();
                    mod *= 0.5;
                }
            }
            return true;
        }

        public virtual double GetValueStart()
        {
            return m_valueStart;
        }

        public virtual double GetValueMid()
        {
            return m_valueMid;
        }

        public virtual double GetValueEnd()
        {
            return m_valueEnd;
        }

        public virtual double GetValue()
        {
            return m_valueCurrent;
        }

        private static RxObjectPool s_pool;

        private static PSGetIndex s_getIndex = new PSGetIndex();

        protected double m_valueStart = double.NaN;
        protected double m_valueMid = double.NaN;
        protected double m_valueEnd = double.NaN;
        protected double m_amplitude = double.NaN;
        protected double m_frequency = double.NaN;
        protected double m_phase = double.NaN;
        protected double m_valueCurrent = double.NaN;
    } // class RxAnimatedParamScalar
} // namespace engine.graphics.animation
