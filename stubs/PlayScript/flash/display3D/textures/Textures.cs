// Stands in for the PlayScript runtime (flash API): flash.display3D.textures. Part of the
// stand-in renderer: textures keep their size, format, the number of mip levels and the bytes
// uploaded to them (MemoryUsage), and answer an asynchronous compressed upload with
// "textureReady" on the next frame; no pixels go anywhere.
using System;
using flash.events;
using flash.utils;

namespace flash.display3D.textures
{
	public class TextureBase : EventDispatcher
	{
		private readonly int m_width;
		private readonly int m_height;
		private readonly string m_format;
		private int m_mipLevels;
		private readonly long[] m_levelBytes = new long[16 * 6];
		private long m_compressedBytes;
		private bool m_disposed;

		internal TextureBase(int width, int height, string format)
		{
			m_width = width;
			m_height = height;
			m_format = format;
		}

		/// <summary>The number of mip levels uploaded (the count an ATF file declares for compressed data).</summary>
		public int mipLevels
		{
			get { return m_mipLevels; }
		}

		/// <summary>Bytes held by the texture's uploaded levels.</summary>
		public long MemoryUsage
		{
			get
			{
				if (m_disposed) return 0;
				long total = m_compressedBytes;
				foreach (long b in m_levelBytes) total += b;
				return total;
			}
		}

		internal int BytesPerPixel
		{
			get
			{
				switch (m_format)
				{
					case "bgrPacked565":
					case "bgraPacked4444":
						return 2;
					case "rgbaHalfFloat":
						return 8;
					default:
						return 4;
				}
			}
		}

		internal void RecordLevel(int face, int level)
		{
			if (level < 0 || level >= 16) return;
			int w = Math.Max(1, m_width >> level), h = Math.Max(1, m_height >> level);
			m_levelBytes[face * 16 + level] = (long)w * h * BytesPerPixel;
			m_mipLevels = Math.Max(m_mipLevels, level + 1);
		}

		/// <summary>Reads the ATF header for the number of levels; the data size is what the texture holds.</summary>
		internal void RecordCompressed(ByteArray data, uint offset, bool async)
		{
			byte[] raw = data.getRawArray();
			int at = (int)offset;
			int levels = 1;
			if (raw.Length >= at + 10 && raw[at] == 'A' && raw[at + 1] == 'T' && raw[at + 2] == 'F')
			{
				int header = raw[at + 6] == 0xFF ? at + 12 : at + 6;
				if (raw.Length > header + 3) levels = Math.Max(1, (int)raw[header + 3]);
			}
			m_mipLevels = levels;
			m_compressedBytes = Math.Max(0, raw.Length - at);
			if (async)
			{
				flash.desktop.NativeApplication.enqueueAction(() => dispatchEvent(new Event(Event.TEXTURE_READY)));
			}
		}

		public void dispose()
		{
			m_disposed = true;
		}
	}

	public class Texture : TextureBase
	{
		internal Texture(int width, int height, string format) : base(width, height, format)
		{
		}

		public void uploadFromByteArray(ByteArray data, uint byteArrayOffset, uint miplevel = 0)
		{
			RecordLevel(0, (int)miplevel);
		}

		public void uploadFromBitmapData(flash.display.BitmapData source, uint miplevel = 0)
		{
			RecordLevel(0, (int)miplevel);
		}

		public void uploadCompressedTextureFromByteArray(ByteArray data, uint byteArrayOffset, bool async = false)
		{
			RecordCompressed(data, byteArrayOffset, async);
		}
	}

	public class RectangleTexture : TextureBase
	{
		internal RectangleTexture(int width, int height, string format) : base(width, height, format)
		{
		}

		public void uploadFromByteArray(ByteArray data, uint byteArrayOffset)
		{
			RecordLevel(0, 0);
		}

		public void uploadFromBitmapData(flash.display.BitmapData source)
		{
			RecordLevel(0, 0);
		}
	}

	public class CubeTexture : TextureBase
	{
		internal CubeTexture(int size, string format) : base(size, size, format)
		{
		}

		public void uploadFromByteArray(ByteArray data, uint byteArrayOffset, uint side, uint miplevel = 0)
		{
			RecordLevel((int)Math.Min(side, 5u), (int)miplevel);
		}

		public void uploadFromBitmapData(flash.display.BitmapData source, uint side, uint miplevel = 0, bool async = false)
		{
			RecordLevel((int)Math.Min(side, 5u), (int)miplevel);
		}

		public void uploadCompressedTextureFromByteArray(ByteArray data, uint byteArrayOffset, bool async = false)
		{
			RecordCompressed(data, byteArrayOffset, async);
		}
	}
}
