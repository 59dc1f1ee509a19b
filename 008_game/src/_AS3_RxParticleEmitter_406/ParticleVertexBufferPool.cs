/*
 * Pairs a particle count with an RxObjectPool so both can be passed around as one object. The
 * constructor only stores the two arguments, and the class has no other code, so callers read and
 * write the public fields directly.
 */
using System;

using engine.core;
using game.graphics.particles;

namespace _AS3_RxParticleEmitter_406
{
	using int8 = System.SByte;
	using uint8 = System.Byte;
	using int16 = System.Int16;
	using uint16 = System.UInt16;
	using int32 = System.Int32;
	using uint32 = System.UInt32;
	using int64 = System.Int64;
	using uint64 = System.UInt64;
	using @byte = System.Byte;
	using @sbyte = System.SByte;
	using @short = System.Int16;
	using @ushort = System.UInt16;
	using @int = System.Int32;
	using @uint = System.UInt32;
	using @long = System.Int64;
	using @ulong = System.UInt64;
	using @char = System.Char;
	using _root;

    #region AS3 Package Scope
    #endregion

    #region AS3 Interface Scope
    #endregion

    #region AS3 Class Scope
    public class ParticleVertexBufferPool : _root.Object
    {
        #region AS3 Variable Scope
        /// <summary>
        /// Public and writable, so this count can be changed after construction without any change
        /// to the pool.
        /// </summary>
        public uint m_numParticles;
        public RxObjectPool m_pool;
        #endregion

        #region AS3 Constructor
        /// <summary>
        /// Neither argument is checked: a null pool or a zero count is stored as given.
        /// </summary>
        public ParticleVertexBufferPool(uint numParticles, RxObjectPool pool)
        {
            m_numParticles = numParticles;
            m_pool = pool;

        }
        #endregion

        #region Protected and Internal Methods
        #endregion

        #region Private Methods
        #endregion

        #region Event Handlers
        #endregion
    }
    #endregion

    #region AS3 Namespace Scope
    #endregion
}
