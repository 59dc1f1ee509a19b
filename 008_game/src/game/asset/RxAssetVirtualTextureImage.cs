/*
 * Image asset for virtual texturing whose URL, target GPU texture and state callback are supplied
 * from outside rather than at construction. Load clears the callback's success flag, queues the
 * URL on its first call and reloads on later ones. The two upload overrides push either decoded
 * bitmap data or a texture file into the supplied GPU texture, wait while the Stage3D device is
 * not ready, and free the source data only after an upload attempt.
 */
using engine.asset;
using engine.core;
using game.graphics;
using engine.graphics;
using engine.graphics.resources;
using flash.utils;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

namespace game.asset
{
	public class RxAssetVirtualTextureImage : RxAssetImage
	{		
		public const uint STATE_LOAD_REQUEST   = 1;
		public const uint STATE_DECODE_REQUEST = 2;
		public const uint STATE_UPLOAD_TO_GPU  = 3;
		public const uint STATE_READY          = 4;
		public const uint STATE_ERROR          = 5;


		private RxVirtualTextureCallback m_stateCallback;
		/// <summary>
		/// Counts Load calls that had a URL; it decides between Queue and Reload.
		/// </summary>
		private uint m_numLoads;

		// constructor
		public RxAssetVirtualTextureImage(uint flags) : base(0)
		{
			m_flags = flags;
			m_stateCallback = null;
			m_numLoads = 0;
		}
		
		// functions
		public virtual void SetURL(string url)
		{
			m_url = url;
		}
		
		//------------------------------------------------------------------------
		public virtual void SetGPUTexture(RxGPUTexture2D texture)
		{
			// Goes through RxGPUResource.ChangeRefs with the old and new texture instead of a
			// plain assignment.
			m_gpuTexture = (RxGPUTexture2D)RxGPUResource.ChangeRefs(m_gpuTexture, texture);
		}
		
		//------------------------------------------------------------------------
		public virtual void SetCallback(RxVirtualTextureCallback callback)
		{
			m_stateCallback = callback;
		}
		
		//------------------------------------------------------------------------
		public virtual RxVirtualTextureCallback GetCallback()
		{
			return m_stateCallback;
		}
		
		//------------------------------------------------------------------------
		public virtual void Load(int priority = 3)
		{
			// Cleared first so a success from an earlier load is not seen during this one.
			if (m_stateCallback != null)
				m_stateCallback.m_success = false;
			
			if (PSConverter.ToBoolean(m_url))
			{
				// First Load with a URL queues it, every later one reloads; with no URL nothing
				// happens and the count stays put.
				if (m_numLoads == 0)
					Queue(m_url, priority);
				else
					Reload();
				
				m_numLoads++;
			}
		}
		
		// virtual function overrides
		protected override bool UploadBitmapToGPUCallback(RxTimerWorkerCallback cb)
		{
			// Missing inputs report failure and return true, the same value as after an upload;
			// false comes only while the device is not ready, with the bitmap kept so a later call
			// can retry.
			if (m_gpuTexture == null || RxAssetImage.s_stage3DProxy == null || m_bitmapData == null)
			{
				ExecuteCallbacks(false);
				return true;
			}
			
			if (RxAssetImage.s_stage3DProxy.IsDeviceReady() == false)
			{
				return false;
			}
			
			var result = m_gpuTexture.UploadFromBitmapData(m_bitmapData, 0);
			DeleteBitmapData();
			
			ExecuteCallbacks(result);
			
			return true;
		}
		
		// virtual function overrides
		protected override bool UploadTextureToGPU()
		{
			// Returns false for missing inputs, an unready device or a failed upload; the texture
			// file is freed only after a successful upload.
			if (m_gpuTexture == null || RxAssetImage.s_stage3DProxy == null || m_gpuTextureFile == null)
				return false;
			
			if (RxAssetImage.s_stage3DProxy.IsDeviceReady() == false)
			{
				return false;
			}
			
			if (!m_gpuTexture.UploadFromTextureFile(m_gpuTextureFile))
			{
				return false;
			}
			
			DeleteTextureFile();
			
			return true;
		}
	}
}
