/*
 * Pairs an object pool with a particle count, both stored as given at construction.
 */
namespace _AS3_RxParticleEmitter_399
{
	public class ParticleVertexBufferPool : global::_root.Object
	{
		public    ParticleVertexBufferPool(uint numParticles, global::engine.core.RxObjectPool pool)
		{
			m_numParticles = numParticles;
			m_pool = pool;
		}

		public uint m_numParticles;
		public global::engine.core.RxObjectPool m_pool;
	}
}
