/*
 * Timer worker callback that carries the state a deferred effect spawn needs: the effect, its
 * spawn parameters, three frame animations and a blend flag. The constructor hands the delegate to
 * the base with null and uint.MaxValue. Delete clears this state before running the base Delete.
 */
#region

using System;
using engine.graphics.animation;
using engine.core;

#endregion

namespace engine.graphics.vfx
{
    public class RxWorldFXSpawnCallback : RxTimerWorkerCallback
    {
        public RxWorldBaseFX m_worldFX;
        public RxWorldFXSpawnParamsBase m_spawnParams;
        public RxFrameAnimation m_texture0FrameAnim;
        public RxFrameAnimation m_texture1FrameAnim;
        public RxFrameAnimation m_refractionFrameAnim;
        public bool m_blendEnabled;

        public RxWorldFXSpawnCallback(System.Delegate f) : base(f, null, uint.MaxValue)
        {
            m_worldFX = null;
            m_spawnParams = null;
            m_texture0FrameAnim = null;
            m_texture1FrameAnim = null;
            m_refractionFrameAnim = null;
            m_blendEnabled = false;
        }

        /// <summary>
        /// The fields are cleared before base.Delete so this object holds no effect or animation
        /// references once the base teardown runs.
        /// </summary>
        public override void Delete()
        {
            m_worldFX = null;
            m_spawnParams = null;
            m_texture0FrameAnim = null;
            m_texture1FrameAnim = null;
            m_refractionFrameAnim = null;
            m_blendEnabled = false;
            base.Delete();
        }
    }
}
