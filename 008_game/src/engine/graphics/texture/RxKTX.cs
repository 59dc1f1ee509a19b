/*
 * A texture file data type that adds a surface count, read back through GetNumSurfaces as an
 * unsigned value.
 */
using _root;
using PlayScript;
using System.Runtime.CompilerServices;
using flash.utils;
using engine.core;

namespace engine.graphics.texture
{
    public class RxKTX: RxGPUTextureFileData
    {
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual uint GetNumSurfaces()
        {
            return (uint)m_numSurfaces;
        }

        int m_numSurfaces;
    }
}
