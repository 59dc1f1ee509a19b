/*
 * Pairs a particle count with an object pool, both set by the constructor.
 */
using _root;
using System;
namespace _AS3_RxParticleEmitter_405 {
    public class ParticleVertexBufferPool : _root.Object {
        public uint m_numParticles;
        public engine.core.RxObjectPool m_pool;
        public ParticleVertexBufferPool(uint numParticles, engine.core.RxObjectPool pool) {
// Both values are stored as given, with no checks.
this.m_numParticles = numParticles;
            this.m_pool = pool;
        }
    }
}
