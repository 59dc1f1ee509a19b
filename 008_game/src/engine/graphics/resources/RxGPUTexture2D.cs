/*
 * Wraps a Stage3D 2D texture, either a standard or a rectangle texture, together with the source
 * it was filled from. Create allocates an empty texture, while CreateFromBitmapData and
 * CreateFromTextureFile allocate and then upload, keeping the bitmap, texture file and url so that
 * Recreate can rebuild the GPU texture later. All creators go through the private CreateResource,
 * which records size and format and registers memory through AddResource. Bitmap and byte-array
 * uploads set m_ready at once; compressed file uploads finish asynchronously in OnTextureUploaded,
 * which then runs the callbacks queued by OnReady.
 */
using System;
using PlayScript;
using _root;
using System.Runtime.CompilerServices;
using engine.core;
using engine.math;
using engine.graphics.texture;
using flash.display;
using flash.display3D.textures;
using flash.display3D;
using flash.events;
using flash.utils;
using away3d;
namespace engine.graphics.resources
{
	public class RxGPUTexture2D : RxGPUTextureBase
	{
		private uint m_width;
		private uint m_height;
		/// <summary>
		/// Set by CreateResource only after a texture was made.
		/// </summary>
		private bool m_isRenderTarget;
		/// <summary>
		/// Records whether a rectangle texture was actually made, which can differ from what was
		/// requested when the proxy is in constrained mode.
		/// </summary>
		private bool m_isRectTexture;
		/// <summary>
		/// Callbacks queued by OnReady while the texture is not ready; ExecuteCallbacks runs and
		/// empties them.
		/// </summary>
		protected Vector<Delegate> m_callbacks;
		/// <summary>
		/// Bitmap that Recreate re-uploads. Delete disposes it, so any bitmap given to
		/// CreateFromBitmapData or SetSrcBitmap becomes owned by this object.
		/// </summary>
		private BitmapData m_srcBitmap;
		
		public RxGPUTexture2D() : base()
		{
			m_width = 0;
			m_height = 0;
			m_isRenderTarget = false;
			m_isRectTexture = false;
			m_srcBitmap = null;
			m_callbacks = new Vector<Delegate>(0);
		}
		
		
		public virtual uint width {
			get { return m_width; }
		}
		
		public virtual uint height {
			get { return m_height; }
		}
		
		public override int GetResourceTypeIdentifier()
		{
			return 0;
		}
		
		/// <summary>
		/// Returns false if a texture already exists, if there is no context, or if CreateResource
		/// made nothing (device not ready, resource limit, or three failed attempts).
		/// </summary>
		public virtual bool Create(Stage3DProxy stage3DProxy, uint width, uint height, uint format, uint bpp = 0, bool isRenderTarget = false, bool isRectTexture = false)
		{
			if (m_texture != null) {
				return false;
			}
			
			if (stage3DProxy.context3D == null) {
				return false;
			}
			
			CreateResource(stage3DProxy, width, height, format, bpp, isRenderTarget, isRectTexture);
			if (m_texture == null) {
				return false;
			}
			
			// Clearing every source makes Recreate fill the texture with a transparent bitmap.
			m_srcBitmap = null;
			m_srcTextureFile = null;
			m_url = null;
			// A render target needs no upload and is usable at once; any other texture stays not
			// ready until something is uploaded.
			m_ready = isRenderTarget;
			
			return true;
		}
		
		/// <summary>
		/// Returns false only when a texture was rebuilt and it came from a url, telling the caller
		/// to reload it; every other outcome, including failures, returns true.
		/// </summary>
		public override bool Recreate(Stage3DProxy stage3DProxy)
		{
			m_ready = false;
			
			// Nothing to rebuild; m_ready stays false.
			if (m_texture == null || m_width == 0 || m_height == 0) {
				return true;
			}
			
			DeleteResource();
			CreateResource(stage3DProxy, m_width, m_height, m_format, m_formatBpp, m_isRenderTarget, m_isRectTexture);
			if (m_texture == null) {
				return true;
			}
			
			// Checked before m_srcBitmap, so a url-loaded texture is handed back to the caller
			// even when its bitmap was kept.
			if (m_url != null) {		// restore from URL
				return false;
			}
			 
			if (m_srcBitmap != null) {	// restore from BitmapData
				UploadFromBitmapData(m_srcBitmap, 0);
			} else if (m_srcTextureFile != null) {	// restore from RxTextureFile
				UploadFromTextureFile(m_srcTextureFile);
			} else {					// no source - create new BitmapData
				// Fallback: a fully transparent bitmap of the old size is uploaded and disposed
				// right after.
				BitmapData bitmapData = null;
				try {
					bitmapData = new BitmapData((int)m_width, (int)m_height, true, 0);
				} catch (Exception exception) {
					Error error = PlayScript.Support.ConvertException(exception);
					RxLog.Error("RxGPUTexture2D: Failed to recreate texture", Object_fn.Object(
						new string[] { "width", "height", "errorMessage" },
						new object[] { m_width, m_height, error.message }
					));
					// The texture stays allocated but not ready.
					return true;
				}
				
				if (bitmapData != null) {
					UploadFromBitmapData(bitmapData, 0);
					bitmapData.dispose();
					bitmapData = null;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Builds a standard (non-rectangle, non-render-target) texture from the bitmap and keeps
		/// both bitmap and url for Recreate. The return value is the upload result, yet the source
		/// is stored even when the upload failed.
		/// </summary>
		public virtual bool CreateFromBitmapData(Stage3DProxy stage3DProxy, BitmapData bitmapData, uint format, string url)
		{
			if (m_texture != null) {
				return false;
			}
			
			if (stage3DProxy.context3D == null || bitmapData == null) {
				return false;
			}
			
			// Check texture dimensions 
			uint width, height;
			// Catches a BitmapData whose dimensions cannot be read.
			try {
				width = (uint)bitmapData.width;
				height = (uint)bitmapData.height;
			} catch (Exception exception) {
				Error error = PlayScript.Support.ConvertException(exception);
				RxLog.Error("RxGPUTexture2D: Invalid BitmapData", Object_fn.Object(
					new string[] { "errorMessage" },
					new object[] { error.message }
				));
				return false;				
			}
			
			// Only logged, not rejected: a 256x100 bitmap logs this error and creation continues.
			if (!RxMath.IsPowerOf2((int)width) || !RxMath.IsPowerOf2((int)height)) {
				RxLog.Error("RxGPUTexture2D: Texture dimensions not a power of 2", Object_fn.Object(
					new string[] { "url", "width", "height" },
					new object[] { url, width, height }
				));
			}
			
			CreateResource(stage3DProxy, width, height, format, 0, false);
			if (m_texture == null) {
				return false;
			}
			
			bool success = UploadFromBitmapData(bitmapData, 0);
			m_url = url;
			m_srcBitmap = bitmapData;
			return success;
		}
		
		/// <summary>
		/// Creates a 2D texture from RxGPUTextureFile. Texture file include texture dimensions, texture type (RGBA, DXT etc.) and texture data (color and mipmaps).
		/// </summary>
		public virtual bool CreateFromTextureFile(Stage3DProxy stage3DProxy, RxGPUTextureFileData textureFile, string url)
		{
			if (m_texture != null) {
				return false;
			}
			
			// Cubemaps are refused because only 2D textures are built here.
			if (textureFile == null || textureFile.IsCubemap()) {
				return false;
			}
			
			if (stage3DProxy.context3D == null) {
				return false;
			}

			// Dimensions, GPU format and bits per pixel all come from the file.
			CreateResource(stage3DProxy, textureFile.GetWidth(), textureFile.GetHeight(), textureFile.GetFormatGPU(), textureFile.GetFormatBpp(), false, false);
			if (m_texture == null) {
				return false;
			}
			
			bool success = UploadFromTextureFile(textureFile);
			
			m_url = url;
			// The reference taken here is released in OnTextureUploaded for url-loaded files or in
			// the base Delete.
			m_srcTextureFile = textureFile;
			if (m_srcTextureFile != null) {
				m_srcTextureFile.AddReference();
			}
			
			return success;
		}
		
		/// <summary>
		/// Uploads synchronously and sets m_ready to the result. For a rectangle texture mipLevel
		/// is ignored.
		/// </summary>
		public virtual bool UploadFromBitmapData(BitmapData bitmap, uint mipLevel)
		{
			if (m_texture == null) {
				RxLog.Warning("RxGPUTexture2D: The texture to upload to is null!");
				return false;
			}
			
			if (bitmap == null) {
				RxLog.Warning("RxGPUTexture2D: The BitmapData to upload from is null!");
				return false;
			}
			
			bool success = true;
			// Attempts with tryCounter 3 and 2 swallow exceptions and retry; a failure at 1 is
			// logged, success becomes false, and the loop ends. The first success breaks out.
			for (int tryCounter = 3; tryCounter > 0; tryCounter--) {	// three attempts to upload texture
				try {
					if (m_texture is Texture) {
						((Texture)m_texture).uploadFromBitmapData(bitmap, mipLevel);
					} else if (m_texture is RectangleTexture) {
						((RectangleTexture)m_texture).uploadFromBitmapData(bitmap);
					}
				} catch (Exception exception) {
					Error error = PlayScript.Support.ConvertException(exception);
					if (tryCounter > 1) {
						continue;
					}
	
					RxLog.Error("RxGPUTexture2D: Texture upload failed", Object_fn.Object(
						new string[] { "textureType", "width", "height", "format", "mipLevel", "errorMessage" },
						new object[] { "BitmapData", m_width, m_height, GetFormatStringStage3D(m_format), mipLevel, error.message }
					));
	
					success = false;
	
					continue;
				}
				
				break;
			}
			
			m_ready = success;
			return success;
		}

		/// <summary>
		/// offset is the byte position in data where the pixels start; otherwise this behaves like
		/// UploadFromBitmapData.
		/// </summary>
		public virtual bool UploadFromByteArray(ByteArray data, uint offset, uint mipLevel)
		{
			if (m_texture == null) {
				RxLog.Warning("RxGPUTexture2D: The texture to upload to is null!");
				return false;
			}
	
			if (data == null) {
				RxLog.Warning("RxGPUTexture2D: The ByteArray to upload from is null!");
				return false;
			}
	
			bool success = true;
			for (int tryCounter = 3; tryCounter > 0; tryCounter--) {	// three attempts to upload texture
				try {
					if (m_texture is Texture) {
						((Texture)m_texture).uploadFromByteArray (data, offset, mipLevel);
					} else if (m_texture is RectangleTexture) {
						((RectangleTexture)m_texture).uploadFromByteArray (data, offset);
					}
				} catch (Exception exception) {
					Error error = PlayScript.Support.ConvertException(exception);
					if (tryCounter > 1) {
						continue;
					}

					RxLog.Error("RxGPUTexture2D: Texture upload failed", Object_fn.Object(
						new string[] { "textureType", "width", "height", "format", "offset", "mipLevel", "errorMessage" },
						new object[] { "ByteArray", m_width, m_height, GetFormatStringStage3D(m_format), offset, mipLevel, error.message }
					));

					success = false;

					continue;
				}
				
				break;
			}
	
			m_ready = success;
			return success;
		}
		
		/// <summary>
		/// Uploads texture file data to 2D texture. Texture data includes color data and mipamaps too. 
		/// </summary>
		public virtual bool UploadFromTextureFile(RxGPUTextureFileData textureFile)
		{
			if (m_texture == null) {
				RxLog.Warning("RxGPUTexture2D: The texture to upload to is null!");
				return false;
			}
			if (textureFile == null) {
				RxLog.Warning("RxGPUTexture2D: The RxGPUTextureFile to upload from is null!");
				return false;
			}
			if (textureFile.IsCubemap()) {
				RxLog.Warning("RxGPUTexture2D: The RxGPUTextureFile to upload from is a cubemap!");
				return false;
			}
			ByteArray data = textureFile.GetData();	
			if (data == null) {
				RxLog.Warning("RxGPUTexture2D: The RxGPUTextureFile data to upload from is null!");
				return false;
			}

			bool success = true;
			for (int tryCounter = 3; tryCounter > 0; tryCounter--) {	// three attempts to upload texture
				try {
					// The checks stop a retry from adding the same listener twice.
					if (!m_texture.hasEventListener(Event.TEXTURE_READY)) {
						m_texture.addEventListener(Event.TEXTURE_READY, new Action<Event>(OnTextureUploaded));
					}
					if (!m_texture.hasEventListener(ErrorEvent.ERROR)) {
						m_texture.addEventListener(ErrorEvent.ERROR, new Action<ErrorEvent>(OnTextureUploadError));
					}
					Texture texture = (Texture)m_texture;
					// The final true requests asynchronous upload.
					texture.uploadCompressedTextureFromByteArray(data, 0, true);
					// The mip filter depends on whether the file carried more than one mip level.
					m_mipFilter = texture.mipLevels <= 1 ? 0u : 16u;
					// The size estimated in CreateResource counts one mip level; the resource is
					// re-registered with the memory the uploaded data really uses.
					if (texture.MemoryUsage != m_size) {
						RemoveResource();
						m_size = (uint)texture.MemoryUsage;
						AddResource();
					}
					if (texture.MemoryUsage > 32 && texture.MemoryUsage != m_size) {
						RxLog.Warning("RxGPUTexture2D: Texture size mismatch");
					}
					m_size = (uint)texture.MemoryUsage;
				} catch (Exception exception) {
					Error error = PlayScript.Support.ConvertException(exception);
					if (tryCounter > 1) {
						continue;
					}

					RxLog.Error("RxGPUTexture2D: Texture upload failed", Object_fn.Object(
						new string[] { "textureType", "width", "height", "format", "errorMessage" },
						new object[] { "Compressed", m_width, m_height, GetFormatStringStage3D(m_format), error.message }
					));
	
					success = false;

					continue;
				}
				break;
			}
	
			// Ready is set only by the TEXTURE_READY handler.
			m_ready = false;
			return success;
		}

		/// <summary>
		/// Useful for e.g. render targets
		/// </summary>
		public virtual void OnReady(Delegate callback)
		{		
			if (callback != null) {
				if (m_ready) {
					callback.DynamicInvoke();
				} else {
					m_callbacks.push(callback);
				}
			}
		}
		
		/// <summary>
		/// Runs queued callbacks in the order they were added, then empties the queue.
		/// </summary>
		protected virtual void ExecuteCallbacks()
		{
			foreach (Delegate callback in m_callbacks) {
				callback.DynamicInvoke();
			}
			m_callbacks.length = 0;
		}
		
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual uint GetWidth()
		{
			return m_width;
		}
		
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual uint GetHeight()
		{
			return m_height;
		}
		
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual bool IsRenderTarget()
		{
			return m_isRenderTarget;
		}
		
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual bool IsRectTexture()
		{
			return m_isRectTexture;
		}
		
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual void SetSrcBitmap(BitmapData bitmap)
		{
			m_srcBitmap = bitmap;
		}
		
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual BitmapData GetSrcBitmap()
		{
			return m_srcBitmap;
		}
		
		/// <summary>
		/// Clears the state kept here before the base releases the texture. If an upload is still
		/// pending, the base defers and calls Delete again later; by then m_srcBitmap is already
		/// null.
		/// </summary>
		protected override void Delete()
		{
			m_width = 0;
			m_height = 0;			   
	
			m_isRenderTarget = false;
			m_isRectTexture = false;
			
			if (m_srcBitmap != null) {
				m_srcBitmap.dispose();
				m_srcBitmap = null;
			}
			
			base.Delete();
		}
		
		protected override void OnTextureUploaded(Event e)
		{
			// Read before the base sets m_ready, so callbacks run only on the change from not
			// ready to ready.
			bool wasReady = m_ready; // is render-target?
			
			base.OnTextureUploaded(e);
			
			if (!wasReady) {
				ExecuteCallbacks();
			}
			
			// A url-loaded texture is never restored from the file, since Recreate returns false
			// for it first, so the file is released now.
			if (m_url != null && m_srcTextureFile != null) {
				m_srcTextureFile.Release();
				m_srcTextureFile = null;
			}
		}
		
		/// <summary>
		/// Allocates the texture with up to three attempts. On failure it returns without touching
		/// any field, leaving m_texture null for the caller to check. On success it records
		/// dimensions, format and flags and registers an estimated size for one mip level; 256x256
		/// BGRA8888 at 32 bpp gives 256*256*32/8 = 262144.
		/// </summary>
		private void CreateResource(Stage3DProxy stage3DProxy, uint width, uint height, uint format, uint formatBpp, bool isRenderTarget, bool isRectTexture = false)
		{	
			// No texture is made when the device is not ready or the resource limit is reached.
			if (!stage3DProxy.IsDeviceReady() || IsResourceLimitReached()) {
				return;
			}
			
			// In constrained mode a render target gets a standard texture and m_isRectTexture
			// stays false.
			var isRect = (isRenderTarget || isRectTexture) && !stage3DProxy.IsConstrainedMode();
			var formatStage3D = GetFormatStringStage3D(format);
			
			int tryCounter;
			for (tryCounter = 3; tryCounter > 0; tryCounter--) {
				try {
					if (isRect) {
						m_texture = stage3DProxy.context3D.createRectangleTexture((int)width, (int)height, formatStage3D, isRenderTarget);
					} else {
						m_texture = stage3DProxy.context3D.createTexture((int)width, (int)height, formatStage3D, isRenderTarget);
					}
				} catch (Exception exception) {
					Error error = PlayScript.Support.ConvertException(exception);
					if (tryCounter == 1) {
						RxLog.Error("RxGPUTexture2D: " + (!isRect ? "createTexture" : "createRectangleTexture") + " failed", Object_fn.Object(
							new string[] { "width", "height", "format", "isRenderTarget", "errorMessage" },
							new object[] { width, height, GetFormatStringStage3D(format), isRenderTarget, error.message }
						));
						return;
					}
	
					continue;
				}
	
				break;
			}
			
			m_width = width;
			m_height = height;
			m_format = format;
			m_isRenderTarget = isRenderTarget;
			m_isRectTexture = isRect;
			
			// A bpp of 0 means the format default, for example 4 for TEXTURE_FORMAT_COMPRESSED.
			if (formatBpp != 0) {
				m_formatBpp = formatBpp;
			} else {
				m_formatBpp = GetDefaultBitsPerPixel(format);
			}
			
			uint mipCount = 1;
	
			m_size = ComputeSize(m_width, m_height, m_format, m_formatBpp, mipCount);
			AddResource();
		}
		
		override protected string ToString()
		{
			return "width: " + m_width +
					" height: " + m_height + 
					" format: " + m_format +
					" size: " + m_size + 
					" isRenderTarget: " + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(m_isRenderTarget) +
					" isRectangle: " + PlayScript.DynamicRuntime.PSConverter.ImplicitToString(m_isRectTexture) +
					" URL:" + m_url;
		}
		
	}
}
