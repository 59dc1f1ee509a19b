using System;
using away3d;
using engine.core;
using engine.graphics.resources;
using engine.graphics.texture;
using flash.utils;


namespace engine.asset
{
	/// <summary>
	/// Loads an ATF, PVR or KTX cube map, uploads it through the shared Stage3DProxy, then frees
	/// the CPU copy.
	/// </summary>
	public class RxAssetGPUTextureCube : RxAssetGPUResource
	{
		/// <summary>
		/// Shared by all cube assets. While it is null, every upload returns false.
		/// </summary>
		private static Stage3DProxy s_stage3DProxy = null;
		
		protected RxGPUTextureFileData m_gpuTextureFile;
		protected RxGPUTextureCube     m_textureCube;
		protected RxTimerWorkerCallback m_gpuUploadCallback;
		
		public RxAssetGPUTextureCube() : base()
		{
			m_gpuTextureFile = null;
			m_textureCube = new RxGPUTextureCube();
			m_gpuUploadCallback = null;
		}
		
		/** This function should be called before loading GPU textures. If you're using GUI
		 * module, use RxGUIStage3DProxy instead. **/
		static public void SetStage3DProxy( Stage3DProxy stage3DProxy ) {
			s_stage3DProxy = stage3DProxy;
		}
		
		/** Loads a GPU Texture cubemap asset **/
		static public RxAssetGPUTextureCube Load( String url, int priority = 3 ) {
			RxAssetGPUTextureCube asset = Lookup(url);
			if (asset == null)
			{
				asset = new RxAssetGPUTextureCube();
			}
			asset.Queue( url, priority );
			return asset;
		}

		/** Finds an asset with the given url, otherwise returns null. **/
		static public RxAssetGPUTextureCube Lookup(String url)
		{
			return LookupWithType(url, typeof(RxAssetGPUTextureCube)) as RxAssetGPUTextureCube;
		}

		/** When the asset is created for a POT texture cubemap, you can get the texture file object. This can be useful when uploading the texture to GPU with different tools; when using RxGPUTexture, this file is deleted on upload to save memory.
		 *  @returns null unless  asset is complete and was created as POT cube map  **/
		public virtual RxGPUTextureFileData GetTextureFile()
		{
			RxGPUTextureFileData result = m_gpuTextureFile;
			if (m_gpuTextureFile == null) // But check m_textureCube anyway
			{
				if (m_textureCube != null)
				{
					result =  m_textureCube.GetSrcTextureFile();
				}
			}
			return result;
		}

		public virtual RxGPUTextureCube GetTextureCube()
		{
			return m_textureCube;
		}
		
		// -------------------
		//  Protected methods
		// -------------------
		
		protected override bool Parse( ByteArray data, int size )
		{   
			const bool executeCallbacks = true;

			// Figure out the file format(s)
			bool fileIsATF = (data[0] == 'A' && data[1] == 'T' && data[2] == 'F');
			bool fileIsPVR = (data[0] == 'P' && data[1] == 'V'
			                  && data[2] == 'R' && data[3] == 0x03);
			bool fileIsKTX = (data[0] == 0xAB && data[1] == 'K'
			                  && data[2] == 'T' && data[3] == 'X');

			bool success = false;
			
			if (fileIsATF) {
				m_gpuTextureFile = new RxATF();
			} else if (fileIsPVR) {
				m_gpuTextureFile = new RxPVR();
			} else if (fileIsKTX) {
				m_gpuTextureFile = new RxKTX();

			} else {
				RxLog.Error("Invalid compressed cubemap file", _root.Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
				// unknown file format
				data.clear();
				ExecuteCallbacks( false );
				// Parse returns true on every path; success or failure reaches listeners through
				// ExecuteCallbacks.
				return executeCallbacks;
			}
			
			// Parse the file
			if (m_gpuTextureFile.Parse(data, m_url))
			{
				if (!m_gpuTextureFile.IsCubemap())
				{
					RxLog.Error("GPU texture file is not a cubemap", _root.Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
					success = false;
				} else {
					// The CPU size is counted here and subtracted again when DeleteTextureFile
					// releases the file.
					UpdateCPUSize((int)m_gpuTextureFile.GetSize());
					success = UploadToGPU();
				}
			}
			
			if( !success )
			{
				if (m_gpuTextureFile != null)
				{
					m_gpuTextureFile.Release();
					m_gpuTextureFile = null;
				}
				data.clear();
			}
			
			ExecuteCallbacks( success );
			return executeCallbacks;
		}
		
		private bool UploadToGPU()
		{
			// During a reload the ready check is skipped so the new data replaces the old.
			if(!m_isReloading && (m_textureCube != null) && m_textureCube.IsReady())
			{
				// already completed, can happen from delayed queue upload
				return true;
			}
			
			bool result = false;
			if (m_gpuTextureFile != null)
			{
				result = UploadTextureToGPU();
			}
			
			ExecuteCallbacks( result );
			return result;
		}
		
		protected virtual bool UploadTextureToGPU()
		{
			if (s_stage3DProxy == null || m_gpuTextureFile == null) {
				return false;
			}
			
			if (!s_stage3DProxy.IsDeviceReady())
			{
				return false;
			}
			
			if (m_isReloading)
			{
				// A reload reuses the existing GPU texture, so the file's width and height must
				// both equal the cube's width.
				if ((m_textureCube.GetWidth() != m_gpuTextureFile.GetWidth()) ||
				    (m_textureCube.GetWidth() != m_gpuTextureFile.GetHeight()))
				{
					RxLog.Error("We don't support resizing of textures during reloading", _root.Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
				} else {
					m_textureCube.UploadFromTextureFile(m_gpuTextureFile);
				}
			} else
			{
				if (!m_textureCube.CreateFromTextureFile(s_stage3DProxy, m_gpuTextureFile, m_url))
				{
					// On a failed create the file is dropped, so retrying needs a reload.
					DeleteTextureFile();
					return false;
				}
				UpdateGPUSize((int)m_textureCube.GetSize());
			}
			
			// After upload, GetTextureFile falls back to the source file kept by m_textureCube.
			DeleteTextureFile(); // Only keep the textures, since this is GPU memory.
			return true;
		}
		
		protected virtual void CancelUploadToGPU()
		{
			if (m_gpuUploadCallback != null)
			{
				m_gpuUploadCallback.Terminate();
				m_gpuUploadCallback = null;
			}
		}

		override public void Cancel()
		{
			base.Cancel();
			CancelUploadToGPU();
		}
		
		
		protected virtual void DeleteTextureFile()
		{
			if (m_gpuTextureFile != null)
			{
				UpdateCPUSize( -(int)m_gpuTextureFile.GetSize() );
				m_gpuTextureFile.Release();
				m_gpuTextureFile = null;
			}
		}
		
		protected override void Delete()
		{
			DeleteTextureFile();
			if (m_textureCube != null)
			{
				// The GPU size is subtracted before release so the running totals return to their
				// earlier values.
				UpdateGPUSize( -(int)m_textureCube.GetSize() );
				m_textureCube.Release();
				m_textureCube = null;
			}
			CancelUploadToGPU();
			base.Delete();
		}
		
		override public void Reload()
		{
			// The old file and any pending upload are dropped before the base class reloads.
			DeleteTextureFile();
			CancelUploadToGPU();
			base.Reload();
		}
		
	}
}
