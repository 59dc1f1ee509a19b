using System;
using engine.core;
using _root;
using String = System.String;

namespace engine.asset
{
	/// <summary>
	/// An image holding the frames of an animation in a grid of equal cells, read row by row.
	/// The grid size and the frame time are set by whoever describes the sheet (the VFX files)
	/// after loading starts.
	/// </summary>
	public class RxAssetSpriteSheet : RxAssetImage
	{
		protected uint m_numCols = 1;
		protected uint m_numRows = 1;
		/// <summary>
		/// Seconds per frame.
		/// </summary>
		protected double m_frameTime = 0;

		public RxAssetSpriteSheet(uint flags) : base(flags)
		{
		}

		/// <summary>
		/// Loads a sprite sheet, reusing the sheet already registered for the url. flags are those
		/// of RxAssetImage; the default makes a GPU texture.
		/// </summary>
		public static new RxAssetSpriteSheet Load(String url, int priority = PRIORITY_NORMAL, uint flags = TYPE_GPU_TEXTURE)
		{
			// Invalid flags are logged and replaced, as RxAssetImage does.
			if ((flags & 0xFF) != 0)
			{
				RxLog.Error("RxAssetSpriteSheet: Invalid image flags specified", null);
				flags = TYPE_GPU_TEXTURE;
			}
			RxAssetSpriteSheet asset = Lookup(url);
			if (asset == null)
			{
				asset = new RxAssetSpriteSheet(flags);
			}
			if ((asset.m_flags & FORMAT_GPU_COMPRESSED_AUTO) != 0)
			{
				asset.m_gpuFormat = 0;
			}
			asset.Queue(url, priority);
			return asset;
		}

		public static new RxAssetSpriteSheet Lookup(String url)
		{
			return LookupWithType(url, typeof(RxAssetSpriteSheet)) as RxAssetSpriteSheet;
		}

		public virtual void SetNumCols(uint cols)
		{
			m_numCols = cols;
		}

		public virtual void SetNumRows(uint rows)
		{
			m_numRows = rows;
		}

		public virtual uint GetNumCols()
		{
			return m_numCols;
		}

		public virtual uint GetNumFrames()
		{
			return m_numCols * m_numRows;
		}

		public virtual void SetFrameTime(double frameTime)
		{
			m_frameTime = frameTime;
		}

		public virtual double GetFrameTime()
		{
			return m_frameTime;
		}

		/// <summary>
		/// Width of one cell in pixels; 0 until the image has loaded or with no columns.
		/// </summary>
		public virtual uint GetFrameWidth()
		{
			return m_numCols == 0 ? 0 : GetWidth() / m_numCols;
		}

		public virtual uint GetFrameHeight()
		{
			return m_numRows == 0 ? 0 : GetHeight() / m_numRows;
		}
	}
}
