using System;
using _root;
using away3d;
using flash.display;
using flash.geom;
using engine.asset;
using engine.core;
using engine.graphics;
using engine.graphics.postfx;
using engine.graphics.resources;
using game.asset;

namespace game.graphics
{
	/// <summary>
	/// Streams the slices of a giga-texture (a grid of colour and depth slice textures, see
	/// RxGigaTextureInfo) around a point: the grid cells under a window of mappedWidth x
	/// mappedHeight texels are the mapped cells, their slices are loaded through a background
	/// worker into a cache of GPU textures kept under a memory budget (least recently used slices
	/// go first, their textures are reused), and the mapped depth slices are drawn together into
	/// one depth texture covering the mapped rect. Colour slices are drawn by the environment
	/// mesh one by one, with the low resolution thumbnail standing in for slices not loaded yet.
	/// </summary>
	public class RxVirtualTexture : _root.Object
	{
		private const uint NUM_TYPES = RxGigaTextureInfo.NUM_TEXTURE_TYPES;
		private const uint MAX_LOADS_PER_TICK = 2;
		private const uint SLICE_FLAGS = RxAssetImage.TYPE_GPU_TEXTURE;

		/// <summary>
		/// Texture formats by slice type: compressed colour, plain depth.
		/// </summary>
		private static readonly uint[] SLICE_FORMATS = new uint[] { RxGPUTextureBase.TEXTURE_FORMAT_COMPRESSED, RxGPUTextureBase.TEXTURE_FORMAT_BGRA8888 };

		private class CacheEntry
		{
			public uint m_type;
			public uint m_sliceIndex;
			public RxAssetVirtualTextureImage m_image;
			public RxGPUTexture2D m_texture;
			public RxVirtualTextureCallback m_callback;
			public bool m_done;
			public uint m_lastUsed;
		}

		private Stage3DProxy m_stage3DProxy;
		private uint m_maxMemory;
		private uint m_mappedWidth;
		private uint m_mappedHeight;
		private RxTimerWorker m_worker;
		private RxTimerWorkerCallback m_workerTask;

		private RxGigaTextureInfo m_info;
		private RxAssetManager m_assetManager;
		private RxAssetImage m_thumbnail;

		private Vector<CacheEntry> m_entries;
		private Vector<CacheEntry> m_pending;
		private Vector<Vector<RxGPUTexture2D>> m_freeTextures;
		private uint m_useStamp;

		private uint m_gridX0;
		private uint m_gridY0;
		private uint m_gridX1;
		private uint m_gridY1;
		private Rectangle m_mappedRect;

		private RxRenderTarget m_depthTarget;
		private bool m_depthDirty;
		private RxGPUTexture2D m_defaultColorTexture;
		private RxGPUTexture2D m_defaultDepthTexture;
		private uint m_defaultDepth;
		private RxGPUTexture2D m_colorLUT;

		private uint m_numTextureLoads;
		private uint m_numTextureDecodes;
		private uint m_numTextureUploads;
		private uint m_numTextureReuse;

		public RxVirtualTexture(Stage3DProxy stage3DProxy, uint maxMemory, uint mappedWidth, uint mappedHeight, RxTimerWorker worker)
		{
			m_stage3DProxy = stage3DProxy;
			m_maxMemory = maxMemory;
			m_mappedWidth = mappedWidth;
			m_mappedHeight = mappedHeight;
			m_worker = worker;
			m_workerTask = null;

			m_info = null;
			m_assetManager = null;
			m_thumbnail = null;

			m_entries = new Vector<CacheEntry>(0, false);
			m_pending = new Vector<CacheEntry>(0, false);
			m_freeTextures = new Vector<Vector<RxGPUTexture2D>>(NUM_TYPES, true);
			for (uint type = 0; type < NUM_TYPES; ++type)
			{
				m_freeTextures[type] = new Vector<RxGPUTexture2D>(0, false);
			}
			m_useStamp = 0;

			m_mappedRect = new Rectangle(0, 0, 0, 0);
			m_depthTarget = null;
			m_depthDirty = true;
			m_defaultColorTexture = null;
			// Black (no terrain depth, as viewports use) until a projection sets the default depth.
			m_defaultDepthTexture = CreateSolidTexture(null, 0xFF000000u);
			m_defaultDepth = 0;
			m_colorLUT = null;
		}

		//-----------------------------------------------------------
		// giga-texture
		//-----------------------------------------------------------

		/// <summary>
		/// Starts streaming a new giga-texture: the cache is emptied and its thumbnail is loaded.
		/// </summary>
		public virtual void SetGigaTexture(RxGigaTextureInfo info, RxAssetManager assetManager)
		{
			ClearCache();
			ReleaseThumbnail();

			// Kept textures have the old slice size, so they are not reused for a new texture.
			for (uint type = 0; type < NUM_TYPES; ++type)
			{
				Vector<RxGPUTexture2D> free = m_freeTextures[type];
				while (free.length > 0)
				{
					free.pop().Release();
				}
			}

			m_info = info;
			m_assetManager = assetManager;
			m_gridX0 = m_gridY0 = m_gridX1 = m_gridY1 = 0;
			m_mappedRect.setTo(0, 0, 0, 0);

			if (m_info == null)
			{
				return;
			}

			string thumbnailURL = m_info.GetThumbnailURL();
			if (!string.IsNullOrEmpty(thumbnailURL))
			{
				if (m_assetManager != null)
				{
					m_thumbnail = m_assetManager.LoadAsset(typeof(RxAssetImage), thumbnailURL, 1, SLICE_FLAGS) as RxAssetImage;
				}
				else
				{
					m_thumbnail = RxAssetImage.Load(thumbnailURL, 1, SLICE_FLAGS);
				}
			}

			CreateDepthTarget();
		}

		public virtual RxGigaTextureInfo GetGigaTextureInfo()
		{
			return m_info;
		}

		//-----------------------------------------------------------
		// streaming
		//-----------------------------------------------------------

		/// <summary>
		/// Maps the cells under the window centred on texel (x, y) of the full giga-texture and
		/// requests their slices. With render set, the mapped depth slices are drawn into the
		/// mapped depth texture (which leaves the back buffer bound as the target).
		/// </summary>
		public virtual void Stream(int x, int y, bool render)
		{
			if (m_info == null || m_info.GetSliceWidth() == 0 || m_info.GetSliceHeight() == 0)
			{
				return;
			}

			++m_useStamp;

			double sliceWidth = m_info.GetSliceWidth();
			double sliceHeight = m_info.GetSliceHeight();
			double wx0 = x - 0.5 * m_mappedWidth;
			double wy0 = y - 0.5 * m_mappedHeight;
			uint gx0 = ClampCell(System.Math.Floor(wx0 / sliceWidth), m_info.GetGridWidth());
			uint gy0 = ClampCell(System.Math.Floor(wy0 / sliceHeight), m_info.GetGridHeight());
			uint gx1 = ClampCell(System.Math.Ceiling((wx0 + m_mappedWidth) / sliceWidth), m_info.GetGridWidth());
			uint gy1 = ClampCell(System.Math.Ceiling((wy0 + m_mappedHeight) / sliceHeight), m_info.GetGridHeight());

			if (gx0 != m_gridX0 || gy0 != m_gridY0 || gx1 != m_gridX1 || gy1 != m_gridY1)
			{
				m_gridX0 = gx0;
				m_gridY0 = gy0;
				m_gridX1 = gx1;
				m_gridY1 = gy1;
				m_depthDirty = true;
			}

			double gridWidth = m_info.GetGridWidth();
			double gridHeight = m_info.GetGridHeight();
			m_mappedRect.setTo(m_gridX0 / gridWidth, m_gridY0 / gridHeight, (m_gridX1 - m_gridX0) / gridWidth, (m_gridY1 - m_gridY0) / gridHeight);

			for (uint gy = m_gridY0; gy < m_gridY1; ++gy)
			{
				for (uint gx = m_gridX0; gx < m_gridX1; ++gx)
				{
					uint sliceIndex = m_info.GetSliceIndex(gx, gy);
					for (uint type = 0; type < NUM_TYPES; ++type)
					{
						RequestSlice(type, sliceIndex);
					}
				}
			}

			StartWorker();

			if (render)
			{
				RenderDepth();
			}
		}

		/// <summary>
		/// The mapped cells as a rect of the whole giga-texture in 0..1 units.
		/// </summary>
		public virtual Rectangle GetMappedRect()
		{
			return m_mappedRect;
		}

		public virtual uint GetMappedGridX0() { return m_gridX0; }
		public virtual uint GetMappedGridY0() { return m_gridY0; }
		public virtual uint GetMappedGridX1() { return m_gridX1; }
		public virtual uint GetMappedGridY1() { return m_gridY1; }

		/// <summary>
		/// The depth of the mapped rect: the composed depth texture once it has been drawn, else
		/// the default depth texture.
		/// </summary>
		public virtual RxGPUTexture2D GetMappedDepthTexture()
		{
			if (m_depthTarget != null && m_depthTarget.GetTexture() != null && !m_depthDirty)
			{
				return m_depthTarget.GetTexture();
			}
			return m_defaultDepthTexture;
		}

		/// <summary>
		/// The colour texture of cell (x, y) when it is loaded and on the GPU, else null.
		/// </summary>
		public virtual RxGPUTexture2D GetSliceColorTexture(uint x, uint y)
		{
			if (m_info == null)
			{
				return null;
			}
			CacheEntry entry = FindEntry(RxGigaTextureInfo.TEXTURE_TYPE_COLOR, m_info.GetSliceIndex(x, y));
			if (entry == null || !entry.m_done || !entry.m_callback.m_success)
			{
				return null;
			}
			entry.m_lastUsed = m_useStamp;
			return entry.m_texture;
		}

		public virtual RxGPUTexture2D GetThumbnailTexture()
		{
			return (m_thumbnail != null && m_thumbnail.IsLoaded()) ? m_thumbnail.GetGPUTexture() : null;
		}

		/// <summary>
		/// The part of the thumbnail that shows cell (x, y), in 0..1 units.
		/// </summary>
		public virtual void GetThumbnailTextureRect(Rectangle rect, uint x, uint y)
		{
			double gridWidth = (m_info != null && m_info.GetGridWidth() > 0) ? m_info.GetGridWidth() : 1;
			double gridHeight = (m_info != null && m_info.GetGridHeight() > 0) ? m_info.GetGridHeight() : 1;
			rect.setTo(x / gridWidth, y / gridHeight, 1.0 / gridWidth, 1.0 / gridHeight);
		}

		/// <summary>
		/// Share (0 to 100) of the mapped slices whose loads have finished; 100 when there is
		/// nothing to stream.
		/// </summary>
		public static uint PercentageVirtualTextureRegionsLoaded(RxVirtualTexture virtualTexture)
		{
			if (virtualTexture == null || virtualTexture.m_info == null)
			{
				return 100;
			}
			uint total = 0;
			uint done = 0;
			for (uint gy = virtualTexture.m_gridY0; gy < virtualTexture.m_gridY1; ++gy)
			{
				for (uint gx = virtualTexture.m_gridX0; gx < virtualTexture.m_gridX1; ++gx)
				{
					uint sliceIndex = virtualTexture.m_info.GetSliceIndex(gx, gy);
					for (uint type = 0; type < NUM_TYPES; ++type)
					{
						++total;
						CacheEntry entry = virtualTexture.FindEntry(type, sliceIndex);
						if (entry != null && entry.m_done)
						{
							++done;
						}
					}
				}
			}
			return (total == 0) ? 100u : (uint)(100 * done / total);
		}

		//-----------------------------------------------------------
		// defaults
		//-----------------------------------------------------------

		/// <summary>
		/// The colour (0xRRGGBB) shown for slices not loaded yet in the cache view.
		/// </summary>
		public virtual void SetDefaultColorTexture(uint color)
		{
			m_defaultColorTexture = CreateSolidTexture(m_defaultColorTexture, 0xFF000000u | color);
		}

		/// <summary>
		/// The encoded depth (0x00RRGG00, see RxRenderer) used where no depth slice is loaded.
		/// </summary>
		public virtual void SetDefaultDepthTexture(uint depth)
		{
			m_defaultDepth = depth;
			m_defaultDepthTexture = CreateSolidTexture(m_defaultDepthTexture, 0xFF000000u | depth);
			m_depthDirty = true;
		}

		public virtual void SetColorLUT(RxGPUTexture2D colorLUT)
		{
			m_colorLUT = (RxGPUTexture2D)RxGPUResource.ChangeRefs(m_colorLUT, colorLUT);
		}

		public virtual RxGPUTexture2D GetColorLUT()
		{
			return m_colorLUT;
		}

		//-----------------------------------------------------------
		// cache
		//-----------------------------------------------------------

		/// <summary>
		/// Drops every cached slice (their textures are kept for reuse) and pending request.
		/// </summary>
		public virtual void ClearCache()
		{
			for (int i = 0; i < m_entries.length; ++i)
			{
				FreeEntry(m_entries[i]);
			}
			m_entries.length = 0;
			m_pending.length = 0;
			m_depthDirty = true;
		}

		/// <summary>
		/// Debug view: draws the cached slices of one type (0 colour, 1 depth) at their grid
		/// places inside rect (0..1 units of the target), the default colour where a slice is
		/// missing; any other type draws the thumbnail.
		/// </summary>
		public virtual void RenderCache(Rectangle rect, uint textureType, double alpha)
		{
			RxTextureBlitter blitter = m_stage3DProxy.GetTextureBlitter();
			if (blitter == null || m_info == null || m_info.GetGridWidth() == 0 || m_info.GetGridHeight() == 0)
			{
				return;
			}

			blitter.SetColorRGBA(1.0, 1.0, 1.0, alpha);
			blitter.SetDepth(0.0);
			blitter.SetSrcRectCoords(0, 0.0, 0.0, 1.0, 1.0);

			if (textureType >= NUM_TYPES)
			{
				RxGPUTexture2D thumbnail = GetThumbnailTexture();
				if (thumbnail != null)
				{
					blitter.SetTexture(0, thumbnail);
					blitter.SetDstRect(rect);
					blitter.Render(m_stage3DProxy);
				}
				return;
			}

			double cellWidth = rect.width / m_info.GetGridWidth();
			double cellHeight = rect.height / m_info.GetGridHeight();
			for (uint gy = 0; gy < m_info.GetGridHeight(); ++gy)
			{
				for (uint gx = 0; gx < m_info.GetGridWidth(); ++gx)
				{
					CacheEntry entry = FindEntry(textureType, m_info.GetSliceIndex(gx, gy));
					RxGPUTexture2D texture = (entry != null && entry.m_done && entry.m_callback.m_success) ? entry.m_texture : m_defaultColorTexture;
					if (texture == null)
					{
						continue;
					}
					blitter.SetTexture(0, texture);
					blitter.SetDstRectCoords(rect.x + gx * cellWidth, rect.y + gy * cellHeight, cellWidth, cellHeight);
					blitter.Render(m_stage3DProxy);
				}
			}
			m_stage3DProxy.UnbindTextures(0, 1);
		}

		//-----------------------------------------------------------
		// statistics
		//-----------------------------------------------------------

		public virtual uint GetNumTextureLoads() { return m_numTextureLoads; }
		public virtual uint GetNumTextureDecodes() { return m_numTextureDecodes; }
		public virtual uint GetNumTextureUploads() { return m_numTextureUploads; }
		public virtual uint GetNumTextureReuse() { return m_numTextureReuse; }

		public virtual uint GetMemoryUsageCPU()
		{
			uint size = 0;
			for (int i = 0; i < m_entries.length; ++i)
			{
				size += m_entries[i].m_image.GetCPUSize();
			}
			return size;
		}

		public virtual uint GetMemoryUsageGPU()
		{
			uint size = 0;
			for (int i = 0; i < m_entries.length; ++i)
			{
				size += m_entries[i].m_texture.GetSize();
			}
			for (uint type = 0; type < NUM_TYPES; ++type)
			{
				Vector<RxGPUTexture2D> free = m_freeTextures[type];
				for (int i = 0; i < free.length; ++i)
				{
					size += free[i].GetSize();
				}
			}
			if (m_depthTarget != null && m_depthTarget.GetTexture() != null)
			{
				size += m_depthTarget.GetTexture().GetSize();
			}
			return size;
		}

		//-----------------------------------------------------------
		// private
		//-----------------------------------------------------------

		private static uint ClampCell(double cell, uint gridSize)
		{
			if (cell < 0) return 0;
			if (cell > gridSize) return gridSize;
			return (uint)cell;
		}

		private CacheEntry FindEntry(uint type, uint sliceIndex)
		{
			for (int i = 0; i < m_entries.length; ++i)
			{
				CacheEntry entry = m_entries[i];
				if (entry.m_type == type && entry.m_sliceIndex == sliceIndex)
				{
					return entry;
				}
			}
			return null;
		}

		private void RequestSlice(uint type, uint sliceIndex)
		{
			CacheEntry entry = FindEntry(type, sliceIndex);
			if (entry != null)
			{
				entry.m_lastUsed = m_useStamp;
				return;
			}

			EvictForOneMore();

			entry = new CacheEntry();
			entry.m_type = type;
			entry.m_sliceIndex = sliceIndex;
			entry.m_lastUsed = m_useStamp;
			entry.m_callback = new RxVirtualTextureCallback();
			entry.m_image = new RxAssetVirtualTextureImage(SLICE_FLAGS);
			entry.m_image.SetCallback(entry.m_callback);
			entry.m_image.SetURL(m_info.GetSliceURLs(sliceIndex)[type]);

			// Slice textures of a type all have the slice size and format, so a freed one can
			// take the next slice of the same type.
			Vector<RxGPUTexture2D> free = m_freeTextures[type];
			if (free.length > 0)
			{
				entry.m_texture = free.pop();
				++m_numTextureReuse;
			}
			else
			{
				entry.m_texture = new RxGPUTexture2D();
				entry.m_texture.Create(m_stage3DProxy, m_info.GetSliceWidth(), m_info.GetSliceHeight(), SLICE_FORMATS[type]);
			}
			entry.m_image.SetGPUTexture(entry.m_texture);

			m_entries.push(entry);
			m_pending.push(entry);
		}

		/// <summary>
		/// Frees least recently used slices outside the mapped cells until one more slice fits in
		/// the memory budget (estimated from the slice size, 4 bytes a texel).
		/// </summary>
		private void EvictForOneMore()
		{
			uint sliceBytes = 4 * m_info.GetSliceWidth() * m_info.GetSliceHeight();
			uint maxEntries = (sliceBytes == 0) ? uint.MaxValue : m_maxMemory / sliceBytes;
			while (m_entries.length + 1 > maxEntries)
			{
				int oldest = -1;
				for (int i = 0; i < m_entries.length; ++i)
				{
					CacheEntry entry = m_entries[i];
					if (entry.m_lastUsed != m_useStamp && (oldest == -1 || entry.m_lastUsed < m_entries[oldest].m_lastUsed))
					{
						oldest = i;
					}
				}
				if (oldest == -1)
				{
					// Everything cached is in use now; the budget is exceeded rather than
					// dropping mapped slices.
					return;
				}
				CacheEntry victim = m_entries[oldest];
				m_entries.splice(oldest, 1);
				int pendingIndex = m_pending.indexOf(victim);
				if (pendingIndex != -1)
				{
					m_pending.splice(pendingIndex, 1);
				}
				FreeEntry(victim);
			}
		}

		private void FreeEntry(CacheEntry entry)
		{
			if (entry.m_image != null)
			{
				// The image gives back its reference to the texture, then unloads (which also
				// cancels a load in progress); the cache keeps the texture for the next slice.
				entry.m_image.SetGPUTexture(null);
				entry.m_image.SetCallback(null);
				entry.m_image.Unload();
				entry.m_image = null;
			}
			if (entry.m_texture != null)
			{
				m_freeTextures[entry.m_type].push(entry.m_texture);
				entry.m_texture = null;
			}
			entry.m_done = true;
		}

		private void StartWorker()
		{
			if (m_pending.length == 0)
			{
				return;
			}
			if (m_worker == null)
			{
				while (m_pending.length > 0)
				{
					StartLoad(m_pending.shift());
				}
				return;
			}
			if (m_workerTask == null)
			{
				m_workerTask = new RxTimerWorkerCallback(new Func<RxTimerWorkerCallback, bool>(ProcessRequests), null);
				m_worker.AddTask(RxTimerWorker.PRIORITY_LOW, m_workerTask, true);
			}
		}

		/// <summary>
		/// Worker task: starts a few loads per tick, nearest the current use first; returns true,
		/// ending the task, once nothing is pending.
		/// </summary>
		private bool ProcessRequests(RxTimerWorkerCallback callback)
		{
			for (uint i = 0; i < MAX_LOADS_PER_TICK && m_pending.length > 0; ++i)
			{
				StartLoad(m_pending.shift());
			}
			if (m_pending.length == 0)
			{
				m_workerTask = null;
				return true;
			}
			return false;
		}

		private void StartLoad(CacheEntry entry)
		{
			if (entry.m_image == null)
			{
				return;
			}
			entry.m_done = false;
			++m_numTextureLoads;
			entry.m_image.Load(RxAsset.PRIORITY_LOW);
			RxAssetVirtualTextureImage image = entry.m_image;
			image.OnReady(new Action(() => OnSliceReady(entry, image)));
		}

		private void OnSliceReady(CacheEntry entry, RxAssetVirtualTextureImage image)
		{
			// A slice freed while it loaded is left alone.
			if (entry.m_image != image)
			{
				return;
			}
			entry.m_done = true;
			entry.m_callback.m_success = image.IsLoaded();
			if (entry.m_callback.m_success)
			{
				++m_numTextureDecodes;
				if (entry.m_texture.IsReady())
				{
					++m_numTextureUploads;
				}
			}
			if (entry.m_type == RxGigaTextureInfo.TEXTURE_TYPE_DEPTH)
			{
				m_depthDirty = true;
			}
		}

		private void CreateDepthTarget()
		{
			if (m_depthTarget != null)
			{
				return;
			}
			m_depthTarget = new RxRenderTarget();
			if (!m_depthTarget.Create(m_stage3DProxy, m_mappedWidth, m_mappedHeight, RxGPUTextureBase.TEXTURE_FORMAT_BGRA8888))
			{
				m_depthTarget.Delete();
				m_depthTarget = null;
			}
		}

		/// <summary>
		/// Draws the loaded depth slices of the mapped cells into the depth target, over the
		/// default depth, when something changed since the last time.
		/// </summary>
		private void RenderDepth()
		{
			if (!m_depthDirty || m_depthTarget == null || !m_stage3DProxy.IsDeviceReady())
			{
				return;
			}
			RxTextureBlitter blitter = m_stage3DProxy.GetTextureBlitter();
			if (blitter == null)
			{
				return;
			}

			m_depthTarget.SetClearColor(((m_defaultDepth >> 16) & 0xFF) / 255.0, ((m_defaultDepth >> 8) & 0xFF) / 255.0, (m_defaultDepth & 0xFF) / 255.0, 1.0);
			m_depthTarget.BindAsRenderTarget(m_stage3DProxy, false, 0, 0, false);

			double cellsX = m_gridX1 - m_gridX0;
			double cellsY = m_gridY1 - m_gridY0;
			blitter.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
			blitter.SetDepth(0.0);
			blitter.SetSrcRectCoords(0, 0.0, 0.0, 1.0, 1.0);
			for (uint gy = m_gridY0; gy < m_gridY1; ++gy)
			{
				for (uint gx = m_gridX0; gx < m_gridX1; ++gx)
				{
					CacheEntry entry = FindEntry(RxGigaTextureInfo.TEXTURE_TYPE_DEPTH, m_info.GetSliceIndex(gx, gy));
					if (entry == null || !entry.m_done || !entry.m_callback.m_success || !entry.m_texture.IsReady())
					{
						continue;
					}
					blitter.SetTexture(0, entry.m_texture);
					blitter.SetDstRectCoords((gx - m_gridX0) / cellsX, (gy - m_gridY0) / cellsY, 1.0 / cellsX, 1.0 / cellsY);
					blitter.Render(m_stage3DProxy);
				}
			}

			m_stage3DProxy.UnbindTextures(0, 1);
			m_stage3DProxy.SetRenderTarget(null, false, 0, 0, false);
			m_depthDirty = false;
		}

		private RxGPUTexture2D CreateSolidTexture(RxGPUTexture2D texture, uint argb)
		{
			if (texture != null)
			{
				texture.Release();
			}
			texture = new RxGPUTexture2D();
			texture.CreateFromBitmapData(m_stage3DProxy, new BitmapData(1, 1, true, argb), RxGPUTextureBase.TEXTURE_FORMAT_BGRA8888, null);
			return texture;
		}

		private void ReleaseThumbnail()
		{
			if (m_thumbnail != null)
			{
				if (m_assetManager != null)
				{
					m_assetManager.ReleaseAssetReference(m_thumbnail);
				}
				else
				{
					m_thumbnail.Unload();
				}
				m_thumbnail = null;
			}
		}
	}
}
