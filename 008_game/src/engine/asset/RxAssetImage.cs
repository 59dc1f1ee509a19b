/*
 * Loads one image file through the asset pipeline and turns it into a CPU bitmap, a GPU texture,
 * or both, depending on the flag bits given when the asset is created. Parse checks the file's
 * leading bytes for a known image signature. It then either starts an asynchronous Flash Loader
 * decode, whose result arrives in OnDecoderEvent, or parses a compressed texture file directly. A
 * decoded bitmap that needs a GPU copy is uploaded by a timer-worker task, which waits for the
 * Stage3D device set through SetStage3DProxy; a texture file is uploaded at once. The load paths
 * finish in ExecuteCallbacks, which fixes the reported size. Delete, Reload and Cancel stop the
 * decoder and any pending upload, and free the CPU copies while keeping the size accounting
 * balanced.
 */
using System;
using System.Collections.Generic;


using flash.utils;
using flash.events;
using flash.geom;
using flash.display;
using flash.system;
using _root;


using PlayScript;
using away3d;
using engine.core;
using engine.graphics.resources;
using engine.graphics.texture;


using PlayScript;

namespace engine.asset
{	
	public class RxAssetImage : RxAssetGPUResource
	{
		/// <summary>
		/// The low byte 0xFF is kept free of flags, and Load rejects any value with a bit set
		/// there. TYPE_ flags choose what is produced. Any FORMAT_GPU_ flag also means the decoded
		/// bitmap is uploaded to the GPU.
		/// </summary>
		public const uint TYPE_BITMAP = 0x100;
		public const uint TYPE_GPU_TEXTURE = 0x200;
		public const uint TYPE_MAKE_POWER_OF_TWO = 0x400;
		public const uint FORMAT_GPU_BGRA = 0x0800;
		public const uint FORMAT_GPU_COMPRESSED = 0x1000;
		public const uint FORMAT_GPU_COMPRESSED_ALPHA = 0x2000;
		public const uint FORMAT_GPU_COMPRESSED_AUTO = 0x4000;
		public const uint FORMAT_GPU_ANY = (FORMAT_GPU_BGRA | FORMAT_GPU_COMPRESSED | FORMAT_GPU_COMPRESSED_ALPHA | FORMAT_GPU_COMPRESSED_AUTO);
		
		/// <summary>
		/// Shared by every image. It must be set before any upload, because both upload paths fail
		/// while it is null.
		/// </summary>
		protected static Stage3DProxy s_stage3DProxy;
		/// <summary>
		/// CPU-side copies. Each one is counted in the CPU size while it is held, and is freed once
		/// its data has reached the GPU texture.
		/// </summary>
		protected BitmapData          m_bitmapData;
		protected RxGPUTextureFileData  m_gpuTextureFile;
		protected RxGPUTexture2D      m_gpuTexture;
		protected RxTimerWorkerCallback m_gpuUploadCallback;
		
		protected uint m_flags;
		protected uint m_gpuFormat;
		
		protected Loader        m_decoder;
		protected LoaderContext m_decoderContext;
		
		/// <summary>
		/// m_width and m_height are the sizes reported to callers, set in ExecuteCallbacks.
		/// m_loadedWidth and m_loadedHeight keep the decoded size from before any power-of-two
		/// padding.
		/// </summary>
		protected uint m_width;
		protected uint m_height;
		protected uint m_loadedWidth;
		protected uint m_loadedHeight;
		
		/***********************************************************************************
		 * 
		 */
		public RxAssetImage(uint flags)
		{
			m_flags = flags;
			m_bitmapData = null;
			m_gpuTextureFile = null;
			m_gpuTexture = null;
			m_gpuUploadCallback = null;
			
			m_decoder = null;
			m_decoderContext = null;
			
			// Any format flag, or TYPE_GPU_TEXTURE, creates the texture object here. When several
			// format flags are set, BGRA wins over COMPRESSED, which wins over COMPRESSED_ALPHA.
			// With only AUTO, or no format flag at all, m_gpuFormat keeps its default of 0.
			if ((m_flags & (FORMAT_GPU_ANY | TYPE_GPU_TEXTURE)) != 0)
			{
				m_gpuTexture = new RxGPUTexture2D();
				
				if ((m_flags & FORMAT_GPU_BGRA) != 0)
				{
					m_gpuFormat = 0;
				}
				else if ((m_flags & FORMAT_GPU_COMPRESSED) != 0)
				{
					m_gpuFormat = 1;
				}
				else if ((m_flags & FORMAT_GPU_COMPRESSED_ALPHA) != 0)
				{
					m_gpuFormat = 2;
				}
			}
		}
		
		/***********************************************************************************
		 * 
		 */
		public static void SetStage3DProxy(Stage3DProxy stage3DProxy)
		{
			s_stage3DProxy = stage3DProxy;
		}
		
		/***********************************************************************************
		 * 
		 */
		public static RxAssetImage Load(string url, int priority = 3, uint flags = TYPE_BITMAP)
		{
			// Example: 0x101 has a bit in the low byte, so an error is logged and the image loads
			// as a plain bitmap.
			if ((flags & 0xFF) != 0)
			{
				RxLog.Error("RxAssetImage: Invalid image flags specified", null);
				flags = TYPE_BITMAP;
			}
			
			// An asset already registered under this URL is reused with the flags it was created
			// with. The flags passed here only apply to a newly created asset.
			RxAssetImage asset = Lookup(url);
			asset = (asset == null) ? new RxAssetImage(flags) : asset;
			
			if ((asset.m_flags & FORMAT_GPU_COMPRESSED_AUTO) != 0)
			{
				// AUTO resets the format to 0 on every Load, including when an existing asset is
				// reused.
				asset.m_gpuFormat = 0;
			}
			
			asset.Queue(url, priority);
			
			return asset;
		}
		
		/***********************************************************************************
		 * 
		 */
		public static RxAssetImage Lookup(string url)
		{
			return RxAsset.LookupWithType(url, typeof(RxAssetImage)) as RxAssetImage;
		}
		
		/***********************************************************************************
		 * 
		 */
		virtual public uint GetGPUFormat()
		{
			return m_gpuFormat;
		}
		
		/***********************************************************************************
		 * 
		 */
		virtual public BitmapData GetBitmapData()
		{
			BitmapData bitmapData = m_bitmapData;
			// After a GPU upload clears m_bitmapData, this falls back to the texture's source
			// bitmap. The upload path also sets that source bitmap to null, so the result can
			// still be null.
			if (m_bitmapData == null && m_gpuTexture != null) {
				bitmapData = m_gpuTexture.GetSrcBitmap();
			}
			return bitmapData;
		}
		
		/***********************************************************************************
		 * 
		 */
		virtual public uint GetBitmapDataSize()
		{
			uint size = 0;
			if (m_bitmapData != null)
			{
				try
				{
					// Example: a transparent 512x256 bitmap counts 512*256*4 = 524288 bytes. If
					// reading the bitmap's properties throws, the size is reported as 0.
					int bytes = m_bitmapData.transparent ? 4 : 3;
					size = (uint) (m_bitmapData.width * m_bitmapData.height * bytes);
				}
				catch (Exception) 
				{
					size = 0;
				}
			}
			return size;
		}
		
		/***********************************************************************************
		 * 
		 */
		virtual public RxGPUTextureFileData GetTextureFile()
		{
			RxGPUTextureFileData textureFile = m_gpuTextureFile;
			if (m_gpuTextureFile == null && m_gpuTexture != null) {
				textureFile = m_gpuTexture.GetSrcTextureFile();
			}
			return textureFile;
		}
		
		/***********************************************************************************
		 * 
		 */
		virtual public RxGPUTexture2D GetGPUTexture()
		{
			return m_gpuTexture;
		}
		
		/***********************************************************************************
		 * 
		 */
		virtual public uint GetWidth()
		{
			return m_width;
		}
		
		
		/***********************************************************************************
		 * 
		 */
		virtual public uint GetHeight()
		{
			return m_height;
		}
		
		
		/***********************************************************************************
		 * 
		 */
		virtual public uint GetFlags()
		{
			return m_flags;
		}
		
		/***********************************************************************************
		 * 
		 */
		override protected bool Parse(ByteArray data, int size)
		{
			// Check for various image types (doing this here because file extensions can be deceiving)
			bool tryDecode = true;
			// Every check requires more than three bytes, even those that compare fewer. A file of
			// four bytes or less therefore matches no format and is rejected below.
			bool isPNG    = data.length > 3 && data[0] == 0x89  && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47;
			bool isJPEG   = data.length > 3 && data[0] == 0xFF  && data[1] == 0xD8 ;
			bool isTIFF   = data.length > 3 && data[0] == 0x49  && data[1] == 0x49 && data[2] == 0xBC && data[3] == 0x01;
			bool isGIF    = data.length > 3 && data[0] == 0x47  && data[1] == 0x49 && data[2] == 0x46;
			bool isATF    = data.length > 3 && data[0] == 0x41  && data[1] == 0x54 && data[2] == 0x46 ;
			bool isPVR    = data.length > 3 && data[0] == 0x50  && data[1] == 0x56 && data[2] == 0x52 && data[3] == 0x03;
			bool isKTX    = data.length > 3 && data[0] == 0xAB  && data[1] == 0x4B && data[2] == 0x54 && data[3] == 0x58;
			
			if (!(isPNG || isJPEG || isTIFF || isGIF || isATF || isPVR || isKTX))
			{
				RxLog.Error("RxAssetImage: Invalid image file format", Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
				
				// The data is cleared and the callbacks fail right here, and the method returns
				// true.
				data.clear();
				ExecuteCallbacks(false);
				return true;
			}
			
			// TYPE_BITMAP or any format flag always takes the decode path, even when
			// TYPE_GPU_TEXTURE is also set. Only TYPE_GPU_TEXTURE without those flags reaches the
			// texture-file parsers, so a PNG loaded with that flag alone is rejected as an invalid
			// compressed texture.
			if ((m_flags & (TYPE_BITMAP | FORMAT_GPU_ANY)) != 0)
			{
				tryDecode = DecompressBitmap(data);
			}
			else if ((m_flags & TYPE_GPU_TEXTURE) != 0)
			{
				bool success = false;
				
				if (isATF)
				{
					m_gpuTextureFile = new RxATF();
				}
				else if (isPVR)
				{
					m_gpuTextureFile = new RxPVR();
				}
				else if (isKTX)
				{
					m_gpuTextureFile = new RxKTX();
				}
				else
				{
					RxLog.Error("RxAssetImage: Invalid compressed texture file", Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
					
					data.clear();
					ExecuteCallbacks(false);
					return true;
				}
				
				// If the file does not parse, the upload is skipped, success stays false, and the
				// file is released below.
				if (m_gpuTextureFile.Parse(data, m_url))
				{
					UpdateCPUSize((int) m_gpuTextureFile.GetSize());
					m_gpuFormat = m_gpuTextureFile.GetFormatGPU();
					success = UploadToGPU();
				}
				
				if (!success)
				{
					if (m_gpuTextureFile != null)
					{
						m_gpuTextureFile.Release();
						m_gpuTextureFile = null;
					}
					data.clear();
				}
				
				ExecuteCallbacks(success);
			}
			
			// Returns false only while a decode is pending or another decode is already running.
			// Every other path returns true.
			return tryDecode;
		}

		/***********************************************************************************
		 * 
		 */
		override protected void ExecuteCallbacks(bool success)
		{
			RxGPUTextureFileData textureFile = GetTextureFile();
			BitmapData bitmapData = GetBitmapData();
			
			// Sizes are taken from the first source that applies: the texture file, then the
			// decoded size before padding, then the bitmap, then the GPU texture. Example: a
			// 300x200 image loaded with TYPE_MAKE_POWER_OF_TWO is padded to 512x256 but reports
			// 300x200.
			if (textureFile != null)
			{
				m_width = textureFile.GetWidth();
				m_height = textureFile.GetHeight();
			}
			else if ((m_flags & TYPE_MAKE_POWER_OF_TWO) != 0)
			{
				m_width = m_loadedWidth;
				m_height = m_loadedHeight;
			}
			else if (bitmapData != null)
			{
				m_width = (uint) bitmapData.width;
				m_height = (uint) bitmapData.height;
			}
			else if (m_gpuTexture != null)
			{
				m_width = m_gpuTexture.GetWidth();
				m_height = m_gpuTexture.GetHeight();
			}

			base.ExecuteCallbacks(success);
		}

		/***********************************************************************************
		 * 
		 */
		private void CreateDecoder()
		{
			m_decoder = new Loader();
			// All four event types are routed to OnDecoderEvent, and UnloadDecoder removes the
			// same four listeners.
			m_decoder.contentLoaderInfo.addEventListener("complete", 		new Action<flash.events.Event>(OnDecoderEvent), false);
			m_decoder.contentLoaderInfo.addEventListener("ioError",    new Action<flash.events.Event>(OnDecoderEvent), false);
			m_decoder.contentLoaderInfo.addEventListener("SecurityErrorEvent",   new Action<flash.events.Event>(OnDecoderEvent), false);
			m_decoder.contentLoaderInfo.addEventListener("AsyncError",   new Action<flash.events.Event>(OnDecoderEvent), false);
			
			m_decoderContext = new LoaderContext(false, null, null);
			// Asks Flash to decode the image as part of the load, so the bitmap is complete when
			// the complete event fires.
			m_decoderContext.imageDecodingPolicy = "onLoad";
		}
		
		
		/***********************************************************************************
		 * 
		 */
		private void UnloadDecoder()
		{
			if (m_decoder != null)
			{
				m_decoder.contentLoaderInfo.removeEventListener("complete", 		new Action<flash.events.Event>(OnDecoderEvent), false);
				m_decoder.contentLoaderInfo.removeEventListener("ioError", 	new Action<flash.events.Event>(OnDecoderEvent), false);
				m_decoder.contentLoaderInfo.removeEventListener("SecurityErrorEvent",   new Action<flash.events.Event>(OnDecoderEvent), false);
				m_decoder.contentLoaderInfo.removeEventListener("AsyncError",   new Action<flash.events.Event>(OnDecoderEvent), false);
				
				m_decoder = null;
			}
			m_decoderContext = null;
		}
		
		/***********************************************************************************
		 * 
		 */
		virtual protected bool DecompressBitmap(ByteArray data)
		{
			// We're already in the middle of loading on a bitmap, so something is wrong
			if (m_decoder != null)
			{
				// No new decode is started and no callbacks run, so the load is finished by the
				// decode that is already in progress.
				return false;
			}
			
			CreateDecoder();
			
			try
			{
				m_decoder.loadBytes(data, m_decoderContext);
			}
			catch (Exception exception)
			{
				Error error = PlayScript.Support.ConvertException(exception);
				RxLog.Error("RxAssetImage: Decompression error", Object_fn.Object(new string[] { "url", "errorMessage" }, new object[] { m_url, error.toString() }));
				
				// The decoder is dropped so that a later Parse or Reload can start a fresh decode.
				UnloadDecoder();
				ExecuteCallbacks(false);
				return true;
			}

			// The decode is now running; its callbacks come from OnDecoderEvent.
			return false;
		}
		
		/***********************************************************************************
		 * 
		 */
		virtual protected void OnDecoderEvent(flash.events.Event @event)
		{
			bool success = false;
			if (@event.type == "complete")
			{
				LoaderInfo loaderInfo = @event.target as LoaderInfo;			
				Bitmap bitmap = loaderInfo.content as Bitmap;
				m_bitmapData = bitmap.bitmapData;
				
				// The size is recorded before padding so that ExecuteCallbacks can report the
				// image's own size.
				m_loadedWidth = (uint) m_bitmapData.width;
				m_loadedHeight = (uint) m_bitmapData.height;
				
				if ((m_flags & TYPE_MAKE_POWER_OF_TWO) != 0)
				{
					m_bitmapData = MakePowerOfTwo(m_bitmapData);
				}
				
				UpdateCPUSize((int) GetBitmapDataSize());
				success = true;
			}
			else if (@event.type == "ioError" ||
					 @event.type == "SecurityErrorEvent" ||
					 @event.type == "AsyncError")
			{
				RxLog.Error("RxAssetImage: Unable to decode image", Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
			}
			
			// The decoder is released for every event type, whether the decode succeeded or
			// failed.
			UnloadDecoder();
			
			// On the GPU path the callbacks are deferred to the upload task. In every other case
			// they run now.
			if (success && (m_flags & FORMAT_GPU_ANY) != 0)
			{
				UploadToGPU();
			}
			else
			{
				ExecuteCallbacks(success);
			}
		}
		
		/***********************************************************************************
		 * 
		 */
		private BitmapData MakePowerOfTwo(BitmapData bmIn)
		{
			// Example: 300x200 becomes 512x256. The pixels are copied to the top-left corner and
			// the rest is filled with 0xFFFFFFFF. The input bitmap is disposed once copied, and an
			// input that is already a power of two is returned unchanged.
			uint newWidth = GetSmallestPowerOfTwo((uint) bmIn.width);
			uint newHeight = GetSmallestPowerOfTwo((uint) bmIn.height);
			
			if ((newWidth == bmIn.width) && (newHeight == bmIn.height))
			{
				return bmIn;
			}
			
			try 
			{
				BitmapData bmOut = new BitmapData((int) newWidth, (int) newHeight, bmIn.transparent, 0xFFFFFFFF);
				bmOut.copyPixels(bmIn, new Rectangle(0, 0, bmIn.width, bmIn.height), new Point(0, 0));
				bmIn.dispose();
				return bmOut;
			}
			
			catch (ArgumentError) 
			{
				RxLog.Error("RxAssetImage: Argument error resizing a bitmap to a power of two.", Object_fn.Object(new string[] { "url", "newWidth", "newHeight" }, new object[] { m_url, newWidth, newHeight }));
				// On failure the unpadded bitmap is kept, but the loaded size stays as recorded.
				return bmIn;
			}
		}
		
		/***********************************************************************************
		 * 
		 */
		static uint GetSmallestPowerOfTwo(uint val)
		{
			uint powerOfTwo;
			// Doubles from 1 until the value is reached: 300 gives 512, 256 stays 256, and 0 or 1
			// give 1.
			for (powerOfTwo = 1; val > powerOfTwo; powerOfTwo <<= 1)
			{}
			return powerOfTwo;
		}
		
		/***********************************************************************************
		 * 
		 */
		private bool UploadToGPU()
		{
			if ((m_flags & (FORMAT_GPU_ANY | TYPE_GPU_TEXTURE)) == 0)
			{
				return false;
			}
			
			// If this is not a reload and the texture is already ready do nothing
			if (!m_isReloading && m_gpuTexture != null && m_gpuTexture.IsReady())
			{
				// The texture is already ready and this is not a reload, so nothing is uploaded
				// and no callbacks run here.
				return true;
			}
			
			bool success = true;
			
			if (m_bitmapData != null)
			{
				// The bitmap is uploaded later by the timer worker. Returning true here only means
				// the upload has been scheduled.
				m_gpuUploadCallback = new RxTimerWorkerCallback(UploadBitmapToGPUCallback, null, uint.MaxValue);
				RxTimerWorker.instance.AddTask(2, m_gpuUploadCallback, false);
			}
			else if (m_gpuTextureFile != null)
			{
				// A texture file is uploaded straight away and its callbacks run now.
				success = UploadTextureToGPU();
				ExecuteCallbacks(success);
			}
			
			return success;
		}
		
		/// <summary>
		/// Counts UploadBitmapToGPUCallback calls across every image. It is read only by the
		/// warning below.
		/// </summary>
		private static int fnord;
		
		/***********************************************************************************
		 * 
		 */
		virtual protected bool UploadBitmapToGPUCallback(RxTimerWorkerCallback cb)
		{
			fnord++;
			// Logs that count when the URL contains either of two fixed identifiers.
			bool oopsieSwitch = m_url.IndexOf("972ba8e3cd034390b14d7790b0540db9") != -1 || (-1 != m_url.IndexOf("8b40905783834dbe900630172f7b71e4") );
			if (oopsieSwitch) {
                RxLog.Warning( ""+ fnord + " UploadBitmapToGPUCallback " + m_url );
			}
			
			if ((s_stage3DProxy == null) || (m_bitmapData == null))
			{
				ExecuteCallbacks(false);
				return true;
			}
			
			if (!s_stage3DProxy.IsDeviceReady()) {
				// State is left untouched and the bitmap is kept, so a later run can still perform
				// the upload.
				return false;
			}
			
			
			if (m_isReloading)
			{
				// A reload writes into the existing texture, so the bitmap must match its size. A
				// mismatch is only logged, and control still falls through to the cleanup and the
				// success callback.
				if (m_gpuTexture.GetWidth() != m_bitmapData.width || m_gpuTexture.GetHeight() != m_bitmapData.height)
				{
					RxLog.Error("RxAssetImage: We don't support resizing of textures during reloading", Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
				}
				else
				{
					m_gpuTexture.UploadFromBitmapData(m_bitmapData, 0);
				}
			}
			else
			{
				
				if (!m_gpuTexture.CreateFromBitmapData(s_stage3DProxy, m_bitmapData, m_gpuFormat, m_url))
				{
					// If creation fails, the CPU copy and the texture's reference to it are
					// dropped before the failure is reported.
					DeleteBitmapData();
					m_gpuTexture.SetSrcBitmap(null);
					ExecuteCallbacks(false);
					return true;
				}
				
				UpdateGPUSize((int) m_gpuTexture.GetSize());
			}
			
			// Once the pixels are on the GPU, the CPU copy is freed and its size is removed from
			// the CPU count.
			DeleteBitmapData ();
			
			
			m_gpuTexture.SetSrcBitmap(null);
			ExecuteCallbacks(true);
			return true;
		}
		
		/***********************************************************************************
		 * 
		 */
		virtual protected bool UploadTextureToGPU()
		{
			// This method never runs callbacks itself; UploadToGPU does that with the result. A
			// missing proxy or a device that is not ready fails at once, with no retry.
			if ((s_stage3DProxy == null) || (m_gpuTextureFile == null))
			{
				return false;
			}
			if (!s_stage3DProxy.IsDeviceReady()) {
				return false;
			}
			
			if (m_isReloading)
			{
				if (m_gpuTexture.GetWidth() != m_gpuTextureFile.GetWidth() || m_gpuTexture.GetHeight() != m_gpuTextureFile.GetHeight())
				{
					RxLog.Error("RxAssetImage: We don't support resizing of textures during reloading", Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
				}
				else
				{
					m_gpuTexture.UploadFromTextureFile(m_gpuTextureFile);
				}
			}
			else
			{
				if (!m_gpuTexture.CreateFromTextureFile(s_stage3DProxy, m_gpuTextureFile, m_url))
				{
					// A failed creation still frees the parsed file, keeping the CPU size
					// balanced.
					DeleteTextureFile();
					return false;
				}
				
				UpdateGPUSize((int) m_gpuTexture.GetSize());
			}
			
			DeleteTextureFile();
			return true;
		}
		
		/***********************************************************************************
		 * 
		 */
		private void CancelUploadToGPU()
		{
			if (m_gpuUploadCallback != null)
			{
				// Stops a scheduled bitmap upload so that its callback cannot run after this
				// point.
				m_gpuUploadCallback.Terminate();
				m_gpuUploadCallback = null;
			}
		}
		
		/***********************************************************************************
		 * 
		 */
		override public void Cancel()
		{
			base.Cancel();
			UnloadDecoder();
			CancelUploadToGPU();
		}

		/***********************************************************************************
		 * 
		 */
		virtual public void DeleteBitmapData()
		{
			if (m_bitmapData != null)
			{
				// The size is read before dispose, because GetBitmapDataSize reads the bitmap's
				// own width and height.
				UpdateCPUSize(-(int) GetBitmapDataSize());
				m_bitmapData.dispose();
				m_bitmapData = null;
			}
		}

		/***********************************************************************************
		 * 
		 */
		virtual protected void DeleteTextureFile()
		{
			if (m_gpuTextureFile != null)
			{
				UpdateCPUSize(-(int) m_gpuTextureFile.GetSize());
				m_gpuTextureFile.Release();
				m_gpuTextureFile = null;
			}
		}

		/***********************************************************************************
		 * 
		 */
		override protected void Delete()
		{
			DeleteBitmapData();
			DeleteTextureFile();
			if (m_gpuTexture != null)
			{
				// The GPU size is subtracted before the texture is released. The decoder and any
				// pending upload are then stopped so that no late callback touches the freed
				// state.
				UpdateGPUSize(-(int) m_gpuTexture.GetSize());
				m_gpuTexture.Release();
				m_gpuTexture = null;
			}
			
			UnloadDecoder();
			CancelUploadToGPU();
			
			base.Delete();
		}

		/***********************************************************************************
		 * 
		 */
		override public void Reload()
		{
			// Frees the CPU copies and any in-flight work but keeps m_gpuTexture, so the reload
			// branches in the upload methods can write the new data into the same texture.
			DeleteBitmapData();
			DeleteTextureFile();
			UnloadDecoder();
			CancelUploadToGPU();
			
			base.Reload();
		}
	}

}
