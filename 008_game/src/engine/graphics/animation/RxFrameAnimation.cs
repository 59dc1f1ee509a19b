using engine.core;
using System;

namespace engine.graphics.animation
{
    ///<summary>
    ///RxFrameAnimation implements a simple frame-based animation from a set of frames with equally timed transitions.
    ///To set frame animation: Init, Start, Update (every frame tick), GetCurrentFrame/GetNextFrame (..blend from current frame to next one).
    ///</summary>
    public class RxFrameAnimation : _root.Object
    {
        ///<summary>
        ///RxFrameAnimation constructor.
        ///</summary>
        public RxFrameAnimation()
        {
            // With one frame and a frame time of zero, Update always returns false until Init sets
            // real values.
            Init(1, 0);
        }

        ///<summary>
        ///Init animation.
        ///</summary>
        public virtual void Init(uint numFrames, double frameTime)
        {
            m_numFrames = numFrames;
            m_frameTime = frameTime;
            m_currentFrame = 0;
            // With numFrames = 0 the modulo divides by zero, so Init needs at least one frame.
            // With one frame, the next frame is 0.
            m_nextFrame = (m_currentFrame + 1) % m_numFrames;
            m_elapsedTime = 0;
            m_frameBlendRatio = 0;
            m_running = false;
        }

        ///<summary>
        ///Start animation.
        ///</summary>
        public virtual void Start()
        {
            m_running = true;
        }

        ///<summary>
        ///Stop animation.
        ///</summary>
        public virtual void Stop()
        {
            m_running = false;
        }

        ///<summary>
        ///Reset animation to start.
        ///</summary>
        public virtual void Reset()
        {
            m_currentFrame = 0;
            m_nextFrame = (m_currentFrame + 1) % m_numFrames;
            m_elapsedTime = 0;
            m_frameBlendRatio = 0;
        }

        ///<summary>
        ///Restart (=Reset + Start) animation.
        ///</summary>
        public virtual void Restart()
        {
            Reset();
            Start();
        }

        ///<summary>
        ///Update animation value.
        ///Returns false if this animation is stopped or no frame was switched;
        ///Returns true if at least one frame was switched.
        ///</summary>
        public virtual bool Update(double deltaTime)
        {
            // Single-frame and zero-time animations never advance, which also protects the
            // division below.
            if (!m_running || (m_numFrames <= 1) || m_frameTime == 0)
            {
                return false;
            }
            m_elapsedTime += deltaTime;
            // For example, with frameTime = 0.1 and elapsed = 0.25, the ratio is 2.5, so two
            // frames switch and the blend ratio is 0.5.
            double frameRatio = m_elapsedTime / m_frameTime;
            // A large deltaTime can skip several frames in one call. The modulo below wraps those
            // skips around the loop.
            int numSwitchFramesInInterval = (int)_root.Math.floor(frameRatio);
            // This fraction falls in [0, 1) only if deltaTime is not negative. A negative
            // deltaTime gives a negative floor.
            m_frameBlendRatio = frameRatio - numSwitchFramesInInterval;
            bool bHasHitFrame = false;
            if (numSwitchFramesInInterval > 0)
            {
                m_currentFrame = (m_currentFrame + (uint)numSwitchFramesInInterval) % m_numFrames;
                m_nextFrame = (m_currentFrame + 1) % m_numFrames;
                // Only whole frames are subtracted, so the leftover time carries over and the
                // playback does not drift.
                m_elapsedTime -= numSwitchFramesInInterval * m_frameTime;
                bHasHitFrame = true;
            }
            return bHasHitFrame;
        }

        ///<summary>
        ///Get current frame.
        ///</summary>
        public virtual UInt32 GetCurrentFrame()
        {
            return m_currentFrame;
        }

        ///<summary>
        ///Get next frame.
        ///</summary>
        public virtual UInt32 GetNextFrame()
        {
            return m_nextFrame;
        }

        ///<summary>
        ///Get frame blend ratio: Blend from current to next frame. 0 <= ratio <= 1.
        ///</summary>
        public virtual double GetFrameBlendRatio()
        {
            return m_frameBlendRatio;
        }

        ///<summary>
        ///IsRunning query.
        ///</summary>
        public virtual bool IsRunning()
        {
            return m_running;
        }

        //////////////// sequence animation time & state:
        ///<summary>
        ///Number of frames.
        ///</summary>
        protected uint m_numFrames;
        ///<summary>
        ///Current frame.
        ///</summary>
        protected uint m_currentFrame;
        ///<summary>
        ///Next frame.
        ///</summary>
        protected UInt32 m_nextFrame;
        ///<summary>
        ///Flag if animation is running.
        ///</summary>
        protected bool m_running;
        ///<summary>
        ///Single frame time in seconds.
        ///</summary>
        protected double m_frameTime = 0;
        ///<summary>
        ///Elapsed frame time since last frame tick.
        ///</summary>
        protected double m_elapsedTime = 0;
        ///<summary>
        ///Blend ratio of current and next frame.
        ///</summary>
        protected double m_frameBlendRatio = 0;
    }
} // end of namespace
