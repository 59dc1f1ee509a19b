/*
 * Holds the raw bytes of a GPU texture file together with the properties a parser takes from it:
 * GPU format code, bits per pixel, width, height, mip count and cubemap flag. The object is
 * reference counted; subclasses override Parse to fill the protected fields, and Delete releases
 * the bytes. The base Parse accepts no data and returns false.
 */
using System.Runtime.CompilerServices;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.core;
using flash.utils;

namespace engine.graphics.texture
{
	public class RxGPUTextureFileData: RxRefCountedObject
	{
		public RxGPUTextureFileData()
		{
			m_data = null;
			m_url = null;
			// The default code 1 is the same value RxATF assigns to its compressed formats.
			m_formatGPU = 1;
			m_width = 0;
			m_height = 0;
			m_numMipmaps = 0;
			m_isCubemap = false;
			m_formatBpp = 0;
		}
		
		protected override void Delete()
        {
            // The byte array is cleared before the reference is dropped, so any other holder of
            // the same ByteArray also sees it emptied.
            if (m_data != null)
            {
                m_data.clear();
                m_data = null;
            }
			
            m_url = null;
            // The format code, bits per pixel and cubemap flag are not reset here and keep their
            // last values.
            m_width = 0;
            m_height = 0;
            m_numMipmaps = 0;
        }
		
		public virtual bool Parse(ByteArray data, string url)
        {
            return false;
        }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual ByteArray GetData()
        {
            return m_data;
        }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual string GetURL()
        {
            return m_url;
        }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual uint GetFormatGPU()
        {
            return m_formatGPU;
        }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual uint GetFormatBpp()
        {
            return m_formatBpp;
        }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual uint GetWidth()
        {
            return m_width;
        }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual uint GetHeight()
        {
            return m_height;
        }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual uint GetNumMipmaps()
        {
            return m_numMipmaps;
        }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual bool IsCubemap()
        {
            return m_isCubemap;
        }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual uint GetSize()
        {
            // Gives the stored byte count, or 0 when no data is held, for example before a
            // successful Parse or after Delete.
            return PSConverter.ToUInt(((m_data == null) ? (object)0 : (object)m_data.length));
        }
		
		protected ByteArray m_data;
        protected string m_url;
        protected uint m_formatGPU;
        protected uint m_width;
        protected uint m_height;
        protected uint m_numMipmaps;
        protected bool m_isCubemap;
        protected uint m_formatBpp;
	}
}
