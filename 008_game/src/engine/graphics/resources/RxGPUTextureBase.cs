/*
 * Holds the Stage3D texture, its source texture file and engine format for GPU textures, and maps
 * engine formats to Stage3D format strings, AGAL formats and default bits per pixel through static
 * tables. ComputeSize estimates memory for resource accounting. Upload completion and failure
 * arrive as events on the texture; Delete checks for a pending TEXTURE_READY listener and, if one
 * exists, defers the real deletion to OnTextureUploadedDelete.
 */
using System;
using PlayScript;
using _root;
using System.Runtime.CompilerServices;
using engine.core;
using engine.graphics.texture;
using flash.display3D.textures;
using flash.events;
namespace engine.graphics.resources
{
	public class RxGPUTextureBase : RxGPUResource
	{
		/// <summary>
		/// Source texture format
		/// </summary>
		public const uint TEXTURE_FORMAT_BGRA8888 = 0;
		/// <summary>
		/// Compressed textures. D3D: DXT1/DXT5, OGLES: PVRTC4bpp 
		/// </summary>
		public const uint TEXTURE_FORMAT_COMPRESSED = 1;
		/// <summary>
		/// Compressed textures with alpha = 255 only. D3D: DXT1. OGLES: PVRTC2bpp 
		/// </summary>
		public const uint TEXTURE_FORMAT_COMPRESSED_ALPHA = 2;
		public const uint TEXTURE_FORMAT_BGR565 = 3;
		public const uint TEXTURE_FORMAT_BGRA4444 = 4;
		
		public const uint AGAL_TEXTURE_FORMAT_RGBA  = 0;
		public const uint AGAL_TEXTURE_FORMAT_DXT1  = 1;
		public const uint AGAL_TEXTURE_FORMAT_DXT5  = 2;
		public const uint NUM_AGAL_TEXTURE_FORMATS  = 3;
		
		protected TextureBase m_texture;
		protected RxGPUTextureFileData m_srcTextureFile;
		protected uint m_format;
		protected uint m_formatBpp;
		/// <summary>
		/// Set by subclasses after upload from the mip count of the uploaded data.
		/// </summary>
		public uint m_mipFilter;
		
		/// <summary>
		/// Indexed by the TEXTURE_FORMAT_* constants, so a format must be one of those five values.
		/// </summary>
		private static readonly Vector<string> s_formatToStage3DTable = Vector_fn.Vector<string>(new string[] {
			"bgra",						// TEXTURE_FORMAT_BGRA8888
			"compressed",				// TEXTURE_FORMAT_COMPRESSED
			"compressedAlpha",			// TEXTURE_FORMAT_COMPRESSED_ALPHA
			"bgrPacked565",				// TEXTURE_FORMAT_BGR565
			"bgraPacked4444"			// TEXTURE_FORMAT_BGRA4444
		});

		/// <summary>
		/// The two packed uncompressed formats share the RGBA AGAL format with BGRA8888.
		/// </summary>
		private static readonly Vector<uint> s_formatToAGALFormatTable = Vector_fn.Vector<uint>(new uint[] {
			AGAL_TEXTURE_FORMAT_RGBA,	// TEXTURE_FORMAT_BGRA8888
			AGAL_TEXTURE_FORMAT_DXT1,	// TEXTURE_FORMAT_COMPRESSED
			AGAL_TEXTURE_FORMAT_DXT5,	// TEXTURE_FORMAT_COMPRESSED_ALPHA
			AGAL_TEXTURE_FORMAT_RGBA,	// TEXTURE_FORMAT_BGR565
			AGAL_TEXTURE_FORMAT_RGBA	// TEXTURE_FORMAT_BGRA4444
		});
		
		/// <summary>
		/// Default bits per pixel in the same TEXTURE_FORMAT_* order.
		/// </summary>
		private static readonly Vector<uint> s_formatDefaultBitsPerPixel = Vector_fn.Vector<uint>(new int[] { 32, 4, 4, 16, 16 });
		
		/// <summary>
		/// Indexed by AGAL_TEXTURE_FORMAT_* values, not engine formats.
		/// </summary>
		private static readonly Vector<string> s_formatToAGALTable = Vector_fn.Vector<string>(new string[] {
			"rgba",						// AGAL_TEXTURE_FORMAT_RGBA
			"dxt1",						// AGAL_TEXTURE_FORMAT_DXT1
			"dxt5"						// AGAL_TEXTURE_FORMAT_DXT5
		});
		
		public RxGPUTextureBase() : base()
		{	
			m_texture = null;
			m_srcTextureFile = null;
			m_format = 0;
			m_formatBpp = 0;
			m_mipFilter = 0;
		}
		
		/// <summary>
		/// Sums pixels over the mip chain and converts bits to bytes. A numMipmaps of 0 means the
		/// full chain: for 8x4 the loop counts 4 levels (8x4, 4x2, 2x1, 1x1), 43 pixels, which at
		/// 32 bpp is 172 bytes.
		/// </summary>
		public static uint ComputeSize(uint width, uint height, uint format, uint bpp, uint numMipmaps)
		{
			if (numMipmaps == 0) {
				numMipmaps = 1;
				while (((int)width >> (int)numMipmaps) >= 1 || ((int)height >> (int)numMipmaps) >= 1) {
					numMipmaps++;
				}
			}
			
			uint size = 0;
			while (numMipmaps > 0)
			{
				size += (width * height);
				
				--numMipmaps;
				width = width >> 1;
				height = height >> 1;
				// Clamping keeps a non-square chain going once one axis reaches one pixel.
				if (width == 0) {
					width = 1;
				}
				if (height == 0) {
					height = 1;
				}
			}
			// Integer conversion truncates, so one 1x1 level at 4 bpp counts as 0 bytes.
			return (uint)((double)(size * bpp) / 8);
		}
		
		
		public static uint GetDefaultBitsPerPixel(uint format)
		{
			return s_formatDefaultBitsPerPixel[format];
		}
		
		public static string GetFormatStringStage3D(uint format)
		{
			return s_formatToStage3DTable[format];
		}
		
		public static string GetFormatStringAGAL(uint agalFormat)
		{
			return s_formatToAGALTable[agalFormat];
		}
		
		public static uint GetFormatAGAL(uint format)
		{
			return s_formatToAGALFormatTable[format];
		}
		
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual TextureBase GetTexture()
		{
			// Returns null while not ready, so callers never receive a texture still uploading.
			return m_ready ? m_texture : null;
		}
		
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual RxGPUTextureFileData GetSrcTextureFile()
		{
			return m_srcTextureFile;
		}
		  
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual uint GetFormat()
		{
			return m_format;
		}

		public virtual bool HasAlpha()
		{
			switch (m_format) {
				case TEXTURE_FORMAT_BGRA8888:
				case TEXTURE_FORMAT_COMPRESSED_ALPHA:
				case TEXTURE_FORMAT_BGRA4444:
					return true;
				default:
					return false;
			}
		}
		
		/// <summary>
		/// If an upload is pending, swaps the ready handler for OnTextureUploadedDelete and returns
		/// without releasing anything; that handler calls Delete again once the upload ends, when
		/// no listener remains and the full release runs.
		/// </summary>
		protected override void Delete()
		{
			if (m_texture != null) {
				if (m_texture.hasEventListener(Event.TEXTURE_READY)) {
					m_texture.addEventListener(Event.TEXTURE_READY, new Action<Event>(OnTextureUploadedDelete));
					m_texture.removeEventListener(Event.TEXTURE_READY, new Action<Event>(OnTextureUploaded));
					return;
				} else {
					if (m_texture.hasEventListener(ErrorEvent.ERROR)) {
						m_texture.removeEventListener(ErrorEvent.ERROR, new Action<ErrorEvent>(OnTextureUploadError));				
					}
					
					DeleteResource();
				}
			}
			
			if (m_srcTextureFile != null) {
				m_srcTextureFile.Release();
				m_srcTextureFile = null;
			}
			
			m_format = 0;

			base.Delete();			
		}
		
		/// <summary>
		/// Unregisters the size before disposing and zeroes m_size, so a later AddResource counts
		/// from scratch.
		/// </summary>
		protected virtual void DeleteResource()
		{
			if (m_texture != null) {
				RemoveResource();
				m_texture.dispose();
				m_texture = null;
				m_size = 0;
			}
		}
		
		protected virtual void OnTextureUploaded(Event e)
		{
			m_texture.removeEventListener(Event.TEXTURE_READY, new Action<Event>(OnTextureUploaded));
			m_texture.removeEventListener(ErrorEvent.ERROR, new Action<ErrorEvent>(OnTextureUploadError));
			m_ready = true;	
		}
		
		/// <summary>
		/// Removes its own listeners first, so the repeated Delete takes the immediate path.
		/// </summary>
		protected virtual void OnTextureUploadedDelete(Event e)
		{
			m_texture.removeEventListener(Event.TEXTURE_READY, new Action<Event>(OnTextureUploadedDelete));
			m_texture.removeEventListener(ErrorEvent.ERROR, new Action<ErrorEvent>(OnTextureUploadError));
			Delete();
		}
		
		/// <summary>
		/// Removes whichever ready handler is present, leaves the texture not ready and logs the
		/// failure.
		/// </summary>
		protected virtual void OnTextureUploadError(ErrorEvent e)
		{
			m_texture.removeEventListener(ErrorEvent.ERROR, new Action<ErrorEvent>(OnTextureUploadError));
			if (m_texture.hasEventListener(Event.TEXTURE_READY)) {
				m_texture.removeEventListener(Event.TEXTURE_READY, new Action<Event>(OnTextureUploaded));
				m_texture.removeEventListener(Event.TEXTURE_READY, new Action<Event>(OnTextureUploadedDelete));
			}
			m_ready = false;			
			RxLog.Error("RxGPUTextureBase: Failed to upload texture");
		}
		
	}	
}
