/*
 * Supplies the timing half of an animated parameter: fade-in and fade-out time spans, an optional
 * repeat period, a running flag and a bit mask of active effects. SetupFromXML or SetTimes fill in
 * the spans, and Start turns the mask into a running state. Update then advances the clock each
 * frame and reports whether a subclass should recompute its value. Subclasses override
 * AllocInstance and DeleteInstance and call the protected Copy to carry this state over. All
 * instances share one Perlin noise generator.
 */
using _root;
using engine.core;
using engine.math;
using PlayScript.DynamicRuntime;

namespace engine.graphics.animation
{
    public class RxAnimatedParamBase : Object
    {
        /// <summary>
        /// Bit flags for m_featuresMask. Start sets TIME_FADE and SetupFromXML sets the FUNC_ bits.
        /// </summary>
        public const uint TIME_FADE = 1;
        public const uint FUNC_SINUSOIDAL = (1 << 1);
        public const uint FUNC_PERLIN_NOISE = (1 << 2);
        public const uint FUNC_RANDOM_NOISE = (1 << 3);

        public RxAnimatedParamBase()
           : base()
        {
            Init();
        }

        public static RxPerlinNoise GetPerlinNoise()
        {
            return s_perlinNoise;
        }

        public virtual void Init()
        {
            m_timeFadeInStart = 0.0;
            m_timeFadeInEnd = 0.0;
            m_timeFadeOutStart = 0.0;
            m_timeFadeOutEnd = 0.0;
            m_timeRepeat = 0.0;
            m_timeCurrent = 0.0;
            m_fadeInDeltaRcp = 0.0;
            m_fadeOutDeltaRcp = 0.0;
            m_featuresMask = 0;
            m_running = false;
        }

        /// <summary>
        /// The base versions throw RxAbstractMethodError, so any subclass used through
        /// AllocInstance or DeleteInstance must override both.
        /// </summary>
        public virtual RxAnimatedParamBase AllocInstance(bool usePool)
        {
            throw new RxAbstractMethodError();
        }

        public virtual void DeleteInstance(bool usePool)
        {
            throw new RxAbstractMethodError();
        }

        /// <summary>
        /// Reads the times as numbers from the node's attributes. timeFunc is matched by substring,
        /// so one value can name several effects: "sine perlin" sets both FUNC_SINUSOIDAL and
        /// FUNC_PERLIN_NOISE. Bits are only ORed in, so a second call adds to the mask instead of
        /// replacing it; only Init or Copy resets it.
        /// </summary>
        public virtual void SetupFromXML(RxXMLNode node)
        {
            object xmlProps = node.GetAttributes();
            double fadeInStart = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "fadeInStart"));
            double fadeInEnd = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "fadeInEnd"));
            double fadeOutStart = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "fadeOutStart"));
            double fadeOutEnd = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "fadeOutEnd"));
            SetTimes(fadeInStart, fadeInEnd, fadeOutStart, fadeOutEnd);
            m_timeRepeat = PSConverter.ToNumber(s_getIndex.GetIndexImplicitToString(xmlProps, "repeat"));
            string timeFunc = s_getIndex.GetIndexImplicitToString(xmlProps, "timeFunc");
            if (PSConverter.ToBoolean(timeFunc))
            {               
                if (String.search(timeFunc, "sine") != -1)
                {
                    m_featuresMask |= FUNC_SINUSOIDAL;            
                }
                if (String.search(timeFunc, "perlin") != -1)
                {
                    m_featuresMask |= FUNC_PERLIN_NOISE;            
                }
                if (String.search(timeFunc, "random") != -1)
                {
                    m_featuresMask |= FUNC_RANDOM_NOISE;            
                }
            }
        }

        /// <summary>
        /// Caches reciprocal span lengths so that Update multiplies instead of dividing. A fade-in
        /// from 1 to 3 gives 1 / 2 = 0.5. A zero-length span stores 0 instead of dividing by zero.
        /// </summary>
        public virtual void SetTimes(double fadeInStart, double fadeInEnd, double fadeOutStart, double fadeOutEnd)
        {
            m_timeFadeInStart = fadeInStart;
            m_timeFadeInEnd = fadeInEnd;
            m_timeFadeOutStart = fadeOutStart;
            m_timeFadeOutEnd = fadeOutEnd;
            if (m_timeFadeInEnd != m_timeFadeInStart)
            {
                m_fadeInDeltaRcp = 1.0 / (m_timeFadeInEnd - m_timeFadeInStart);
            }
            else
            {
                m_fadeInDeltaRcp = 0.0;
            }
            if (m_timeFadeOutEnd != m_timeFadeOutStart)
            {
                m_fadeOutDeltaRcp = 1.0 / (m_timeFadeOutEnd - m_timeFadeOutStart);
            }
            else
            {
                m_fadeOutDeltaRcp = 0.0;
            }
        }

        /// <summary>
        /// TIME_FADE is set only when the four times are not all equal, and it stays set until Init
        /// or Copy overwrites the mask. If no bits are set at all, the parameter does not start
        /// running.
        /// </summary>
        public virtual void Start()
        {
            if (m_timeFadeInStart != m_timeFadeInEnd ||
                m_timeFadeInEnd != m_timeFadeOutStart ||
                m_timeFadeOutStart != m_timeFadeOutEnd)
            {
                m_featuresMask |= TIME_FADE;
            }
            m_running = (m_featuresMask != 0) ? true : false;
        }

        public virtual void Stop()
        {
            m_running = false;
        }

        public virtual void Reset()
        {
            m_timeCurrent = 0.0;
        }

        public virtual void Restart()
        {
            Reset();
            Start();
        }

        /// <summary>
        /// Returns false when stopped or when no effect is active, and the clock does not advance
        /// in that case.
        /// </summary>
        public virtual bool Update(double deltaTime)
        {
            if (!m_running || m_featuresMask == 0)
            {
                return false;
            }
            m_timeCurrent += deltaTime;
            // With a positive repeat period the clock wraps. For example, repeat 2, time 1.9 and
            // delta 0.3 give 2.2, which becomes 0.2. One subtraction covers the usual case;
            // RxMath.Fmod is called only when a large delta leaves the time at or past the period
            // again. A repeat of 0 or less lets the clock grow without bound.
            if (m_timeRepeat > 0.0 && m_timeCurrent >= m_timeRepeat)
            {
                m_timeCurrent -= m_timeRepeat;
                if (m_timeCurrent >= m_timeRepeat)
                {
                    m_timeCurrent = RxMath.Fmod(m_timeCurrent, m_timeRepeat);
                }
            }
            return true;
        }

        protected static RxPerlinNoise s_perlinNoise = new RxPerlinNoise();

        private static PSGetIndex s_getIndex = new PSGetIndex();

        /// <summary>
        /// Copies every field, including the current time and the running flag, so a clone
        /// continues from the same point in the animation.
        /// </summary>
        protected virtual void Copy(RxAnimatedParamBase animParam)
        {
            m_timeFadeInStart = animParam.m_timeFadeInStart;
            m_timeFadeInEnd = animParam.m_timeFadeInEnd;
            m_timeFadeOutStart = animParam.m_timeFadeOutStart;
            m_timeFadeOutEnd = animParam.m_timeFadeOutEnd;
            m_timeRepeat = animParam.m_timeRepeat;
            m_timeCurrent = animParam.m_timeCurrent;
            m_fadeInDeltaRcp = animParam.m_fadeInDeltaRcp;
            m_fadeOutDeltaRcp = animParam.m_fadeOutDeltaRcp;
            m_featuresMask = animParam.m_featuresMask;
            m_running = animParam.m_running;
        }

        protected uint m_featuresMask;
        protected bool m_running;
        protected double m_timeFadeInStart = double.NaN;
        protected double m_timeFadeInEnd = double.NaN;
        protected double m_timeFadeOutStart = double.NaN;
        protected double m_timeFadeOutEnd = double.NaN;
        protected double m_timeRepeat = double.NaN;
        protected double m_timeCurrent = double.NaN;
        protected double m_fadeInDeltaRcp = double.NaN;
        protected double m_fadeOutDeltaRcp = double.NaN;
    } // class RxAnimatedParamBase
} // namespace engine.graphics.animation
