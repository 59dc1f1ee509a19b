using System;
using System.Runtime.CompilerServices;
using _root;
using away3d;
using PlayScript;
using flash.display3D;
using flash.display3D.textures;
using flash.events;
using flash.utils;
using flash.net;
using engine.core;
using engine.math;
using engine.resource;
using engine.graphics.texture;

namespace engine.graphics.texture
{
	/// <summary>
	/// Parses a PVR v3 texture header into the base texture fields. Pixel data is not read here;
	/// the whole buffer is kept in m_data.
	/// </summary>
	public class RxPVR : RxGPUTextureFileData
	{
		/// <summary>
		/// PVR pixel formats.
		/// </summary>
		public const uint PVR_FORMAT_PVRTC_2bpp_RGB        = 0;
		public const uint PVR_FORMAT_PVRTC_2bpp_RGBA       = 1;
		public const uint PVR_FORMAT_PVRTC_4bpp_RGB        = 2;
		public const uint PVR_FORMAT_PVRTC_4bpp_RGBA       = 3;
		public const uint PVR_FORMAT_PVRTCII_2bpp          = 4;
		public const uint PVR_FORMAT_PVRTCII_4bpp          = 5;
		public const uint PVR_FORMAT_ETC1                  = 6;
		public const uint PVR_FORMAT_DXT1                  = 7;
		public const uint PVR_FORMAT_DXT2                  = 8;
		public const uint PVR_FORMAT_DXT3                  = 9;
		public const uint PVR_FORMAT_DXT4                  = 10;
		public const uint PVR_FORMAT_DXT5                  = 11;
		/// <summary>
		/// The BC1 to BC3 values share numbers with DXT1, DXT3 and DXT5, so a switch cannot list
		/// both names of a pair.
		/// </summary>
		public const uint PVR_FORMAT_BC1                   = 7;
		public const uint PVR_FORMAT_BC2                   = 9;
		public const uint PVR_FORMAT_BC3                   = 11;
		public const uint PVR_FORMAT_BC4                   = 12;
		public const uint PVR_FORMAT_BC5                   = 13;
		public const uint PVR_FORMAT_BC6                   = 14;
		public const uint PVR_FORMAT_BC7                   = 15;
		public const uint PVR_FORMAT_UYVY                  = 16;
		public const uint PVR_FORMAT_YUY2                  = 17;
		public const uint PVR_FORMAT_BW1bpp                = 18;
		public const uint PVR_FORMAT_R9G9B9E5_SharedExponent = 19;
		public const uint PVR_FORMAT_RGBG8888              = 20;
		public const uint PVR_FORMAT_GRGB8888              = 21;
		public const uint PVR_FORMAT_ETC2_RGB              = 22;
		public const uint PVR_FORMAT_ETC2_RGBA             = 23;
		public const uint PVR_FORMAT_ETC2_RGB_A1           = 24;
		public const uint PVR_FORMAT_EAC_R11_Unsigned      = 25;
		public const uint PVR_FORMAT_EAC_R11_Signed        = 26;
		public const uint PVR_FORMAT_EAC_RG11_Unsigned     = 27;
		public const uint PVR_FORMAT_EAC_RG11_Signed       = 28;
		
		/// <summary>
		/// Custom pixel format channel type.
		/// </summary>
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_R      = 1;
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_G      = 2;
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_B      = 3;
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_A      = 4;
		/// <summary>
		/// Each 4-bit nibble of a custom format holds one channel id, R=1 to A=4, and the nibble
		/// order follows the byte order in formatLow. The BPP masks keep the matching bit counts 16
		/// bits higher.
		/// </summary>
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_MASK0  = 0x0000000f;
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_MASK1  = 0x000000f0;
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_MASK2  = 0x00000f00;
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_MASK3  = 0x0000f000;
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_BPP_MASK0 = 0x000f0000;
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_BPP_MASK1 = 0x00f00000;
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_BPP_MASK2 = 0x0f000000;
		public const uint PVR_CUSTOM_FORMAT_CHANNEL_BPP_MASK3 = 0xf0000000;

		private uint m_metaDataOffset;
		private uint m_formatPVR;
		private uint m_customFormatPVR;
		private uint m_numSurfaces;


		/// <summary>
		/// Constructor
		/// </summary>
		public RxPVR()
		{
			m_metaDataOffset = 0;
			m_formatPVR = PVR_FORMAT_PVRTC_4bpp_RGB;
			// These defaults match the PVRTC 4bpp RGB format set on the line above.
			m_formatBpp = 4;
			m_customFormatPVR = 0;
			m_numSurfaces = 0;
		}
		
		
		/// <summary>
		/// Parses PVR data and fills in all the GPU texture file data fields.
		/// 
		/// If success, the data format looks as follows (4 byte aligned):
		///		version         : 4 bytes
		///		flags           : 4 bytes
		///		formatLow       : 4 bytes
		///		formatHigh      : 4 bytes
		///		colorSpace      : 4 bytes
		///		channelType     : 4 bytes
		///		height          : 4 bytes
		///		width           : 4 bytes
		///		depth           : 4 bytes
		///		surfaceCount    : 4 bytes
		///		faceCount       : 4 bytes
		///		mipmapCount     : 4 bytes
		///		metaDataSize    : 4 bytes
		///		metaData        : metaDataSize bytes
		///
		///		Surfaces must be padded at the end up to 4-byte alignment if their size isn't divisible by 4.
		///		Mipmap levels or faces can't have their own padding. Surfaces can NOT have zero as a dimension.
		///
		///		Pixel data follows, which looks like this:
		///			for each surface (z-slice depth for 3D textures)
		///				for each cubemap face (numFaces cubemap faces)
		///					for each mipmap level
		///						uint8_t pixelData[widthAtLevel * heightAtlevel * bpp]
		/// </summary>
		public override bool Parse(ByteArray data, string url)
		{
			if (data == null)
			{
				RxLog.Error("RxPVR.Parse() can't handle null data.", Object_fn.Object(new string[] { "url" }, new object[] { url }));
				return false;
			}
			try
			{
				data.position = 0;
				uint version = data.readUnsignedInt();
				// A magic value that reads back byte-reversed means the file was written in the
				// other byte order. The buffer is copied with the opposite endian so the following
				// reads decode correctly.
				if (version == 0x50565203u)
				{
					// file endian swap needed
					RxLog.Error("RxPVR.Parse() file needs endian swap", Object_fn.Object(new string[] { "url" }, new object[] { url }));
					ByteArray oldData = data;
					data = new ByteArray();
					data.endian = (oldData.endian == Endian.LITTLE_ENDIAN) ? Endian.BIG_ENDIAN : Endian.LITTLE_ENDIAN;
					data.length = oldData.length;
					// Length 0 in writeBytes copies from offset 0 to the end of the source.
					data.writeBytes(oldData, 0, 0);
					// Reading resumes just past the version word, which was already read from the
					// old buffer.
					data.position = 4;
					oldData.clear();
					oldData = null;
				}
				else if (version != 0x03525650u)
				{
					RxLog.Error("RxPVR.Parse() invalid version.", Object_fn.Object(new string[] { "url", "version" }, new object[] { url, version }));
					return false;
				}
				
				uint flags = data.readUnsignedInt();
				// Only flags 0 and 2 are accepted. Any other value rejects the file.
				switch (flags)
				{
				case 0:
				case 2:
					// continue
					break;
				default:
					RxLog.Error("RxPVR.Parse() invalid flags.", Object_fn.Object(new string[] { "url", "flags" }, new object[] { url, flags }));
					return false;
				}
			
				// format of the texture (Low bits)
				uint formatLow = data.readUnsignedInt();
				uint formatHigh = data.readUnsignedInt();
				uint channels = 0;
				uint bpps = 0;
				// When formatHigh is 0, formatLow is an enum id from 0 to 28. Otherwise formatLow
				// holds four channel letters, one per byte, and formatHigh holds their bit counts.
				if (formatHigh == 0)
				{
					// simple type, built from FOURCC codes
					if (formatLow > PVR_FORMAT_EAC_RG11_Signed)
					{
						RxLog.Error("RxPVR.Parse() invalid format.", Object_fn.Object(new string[] { "url", "format" }, new object[] { url, formatLow }));
						return false;
					}
					// continue
				}
				else
				{
					// complex type, built from masks for each channel and size			
					int ch = (int)formatLow & 0xff;
					switch (ch)
					{
					case 'b':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_B;
						break;
					case 'r':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_R;
						break;
					case 'g':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_G;
						break;
					case 'a':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_A;
						break;
					case 0:
						break;
					default:
						RxLog.Error("RxPVR.Parse() invalid channel.", Object_fn.Object(new string[] { "url", "channel", "formatLo", "formatHi" }, new object[] { url, 0, formatLow, formatHigh }));
						return false;
					}
					
					ch = (int)(formatLow >> 8) & 0xff;
					switch (ch)
					{
					case 'b':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_B << 4;
						break;
					case 'r':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_R << 4;
						break;
					case 'g':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_G << 4;
						break;
					case 'a':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_A << 4;
						break;
					case 0:
						break;
					default:
						RxLog.Error("RxPVR.Parse() invalid channel.", Object_fn.Object(new string[] { "url", "channel", "formatLo", "formatHi" }, new object[] { url, 1, formatLow, formatHigh }));
						return false;
					}

					ch = (int)(formatLow >> 16) & 0xff;
					switch (ch)
					{
					case 'b':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_B << 8;
						break;
					case 'r':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_R << 8;
						break;
					case 'g':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_G << 8;
						break;
					case 'a':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_A << 8;
						break;
					case 0:
						break;
					default:
						RxLog.Error("RxPVR.Parse() invalid channel.", Object_fn.Object(new string[] { "url", "channel", "formatLo", "formatHi" }, new object[] { url, 2, formatLow, formatHigh }));
						return false;
					}
					
					ch = (int)(formatLow >> 24) & 0xff;
					switch (ch)
					{
					case 'b':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_B << 12;
						break;
					case 'r':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_R << 12;
						break;
					case 'g':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_G << 12;
						break;
					case 'a':
						channels |= PVR_CUSTOM_FORMAT_CHANNEL_A << 12;
						break;
					case 0:
						break;
					default:
						RxLog.Error("RxPVR.Parse() invalid channel.", Object_fn.Object(new string[] { "url", "channel", "formatLo", "formatHi" }, new object[] { url, 3, formatLow, formatHigh }));
						return false;
					}
					
					// This packs four byte-sized bit counts into nibbles. A count of 16 or more
					// spills into the next nibble. For example, 5,6,5 gives 0x565.
					bpps |= formatHigh & 0xff;
					bpps |= ((formatHigh >> 8) & 0xff) << 4;
					bpps |= ((formatHigh >> 16) & 0xff) << 8;
					bpps |= ((formatHigh >> 24) & 0xff) << 12;
					// continue
				}
				
			
				uint colorSpace = data.readUnsignedInt();
				if (colorSpace != 0 && colorSpace != 1)
				{
					RxLog.Error("RxPVR.Parse() invalid colorSpace.", Object_fn.Object(new string[] { "url", "colorSpace" }, new object[] { url, colorSpace }));
					return false;
				}
				
				uint channelType = data.readUnsignedInt();
				// channelType is checked against a format constant whose value is 12.
				if (channelType > PVR_FORMAT_BC4)
				{
					RxLog.Error("RxPVR.Parse() invalid channelType.", Object_fn.Object(new string[] { "url", "channelType" }, new object[] { url, channelType }));
					return false;
				}

				m_height = data.readUnsignedInt();
				m_width = data.readUnsignedInt();
				uint depth = data.readUnsignedInt();
				// Only 2D and cube textures are accepted, so a volume texture fails here.
				if (depth != 1)
				{
					RxLog.Error("RxPVR.Parse() we only support depth of 1.", Object_fn.Object(new string[] { "url", "depth" }, new object[] { url, depth }));
					return false;
				}

				m_numSurfaces = data.readUnsignedInt();
				uint facecount = data.readUnsignedInt();
				if (facecount != 1 && facecount != 6)
				{
					RxLog.Error("RxPVR.Parse() number of faces must be 1 or 6, for 2D or cube textures.", Object_fn.Object(new string[] { "url", "numFaces" }, new object[] { url, facecount }));
					return false;
				}
			
				m_numMipmaps = data.readUnsignedInt();
				uint metaDataSize = data.readUnsignedInt();
				// Metadata starts right after the 52-byte header. An offset of 0 means there is
				// none.
				if (metaDataSize > 0)
				{
					// have meta data, record its offset
					m_metaDataOffset = data.position;
				}
				else
				{
					m_metaDataOffset = 0;
				}
			
				m_data = data;
				m_url = url;
				// Six faces mark a cubemap. The face count was already limited to 1 or 6 above.
				m_isCubemap = (facecount == 6);
				
				if (formatHigh == 0)
				{
					m_formatPVR = formatLow;
					m_customFormatPVR = 0;
					// m_formatGPU is 1 for the RGB block formats, 2 for the RGBA ones, and 0 as
					// the 32bpp fallback for every other id. DXT5 is counted at 8 bits per pixel.
					switch (m_formatPVR)
					{
					case PVR_FORMAT_PVRTC_4bpp_RGB:
					case PVR_FORMAT_ETC1:
					case PVR_FORMAT_DXT1:
						m_formatGPU = 1;
						m_formatBpp = 4;
						break;
					case PVR_FORMAT_PVRTC_4bpp_RGBA:
						m_formatGPU = 2;
						m_formatBpp = 4;
						break;
					case PVR_FORMAT_DXT5:
						m_formatGPU = 2;
						m_formatBpp = 8;
						break;
					case PVR_FORMAT_PVRTC_2bpp_RGB:
						m_formatGPU = 1;
						m_formatBpp = 2;
						break;
					case PVR_FORMAT_PVRTC_2bpp_RGBA:
						m_formatGPU = 2;
						m_formatBpp = 2;
						break;
					default:
						m_formatGPU = 0;
						m_formatBpp = 32;
						break;
					}
				}
				else
				{
					m_formatPVR = 0;
					// Channel ids fill the low 16 bits and bit counts the high 16, matching the
					// CUSTOM_FORMAT masks.
					m_customFormatPVR = channels | (bpps << 16);
					// The total bits per pixel is the sum of the four nibbles. For example, 0x565
					// gives 5+6+5 = 16.
					m_formatBpp = bpps & 0x0f;
					m_formatBpp += (bpps >> 4) & 0x0f;
					m_formatBpp += (bpps >> 8) & 0x0f;
					m_formatBpp += (bpps >> 12) & 0x0f;
					
					// Only RG88, RGB565, RGBA8888 and RGBA4444 are accepted, and only in that
					// channel order.
					switch (channels)
					{
					case PVR_CUSTOM_FORMAT_CHANNEL_R | (PVR_CUSTOM_FORMAT_CHANNEL_G << 4):
						if (bpps == (8 | (8 << 4)))
							m_formatGPU = 3; // 8,8
						else
						{
							RxLog.Error("RxPVR.Parse() invalid bit rate for RG texture.", Object_fn.Object(new string[] { "channels", "bpps" }, new object[] { channels, bpps }));
							return false;
						}
						break;
					case PVR_CUSTOM_FORMAT_CHANNEL_R | (PVR_CUSTOM_FORMAT_CHANNEL_G << 4) | (PVR_CUSTOM_FORMAT_CHANNEL_B << 8):
						if (bpps == (5 | (6 << 4) | (5 << 8)))
							m_formatGPU = 3; // 5,6,5
						else
						{
							RxLog.Error("RxPVR.Parse() invalid bit rate for RGB texture.", Object_fn.Object(new string[] { "channels", "bpps" }, new object[] { channels, bpps }));
							return false;
						}
						break;
					case PVR_CUSTOM_FORMAT_CHANNEL_R | (PVR_CUSTOM_FORMAT_CHANNEL_G << 4) | (PVR_CUSTOM_FORMAT_CHANNEL_B << 8) | (PVR_CUSTOM_FORMAT_CHANNEL_A << 12):
						if (bpps == (8 | (8 << 4) | (8 << 8) | (8 << 12)))
							m_formatGPU = 0; // 8,8,8,8
						else if (bpps == (4 | (4 << 4) | (4 << 8) | (4 << 12)))
							m_formatGPU = 4; // 4,4,4,4
						else
						{
							RxLog.Error("RxPVR.Parse() invalid bit rate for RGBA texture.", Object_fn.Object(new string[] { "channels", "bpps" }, new object[] { channels, bpps }));
							return false;
						}
						break;
					default:
						RxLog.Error("RxPVR.Parse() unsupported custom pixel format.", Object_fn.Object(new string[] { "channels", "bpps" }, new object[] { channels, bpps }));
						return false;
					}
				}
			
				// The read position is reset so later readers start at the header. In the
				// byte-swapped case this is the new buffer, not the caller's.
				data.position = 0;
			}
			catch (Exception ex)
			{
				// Reading past the end of a short buffer lands here and returns false. Fields set
				// before the throw stay set.
				_root.Error e = PlayScript.Support.ConvertException(ex);
				RxLog.Error("RxPVR.Parse() threw an exception.", Object_fn.Object(new string[] { "url", "msg" }, new object[] { url, e.message }));
				return false;
			}
			
			return true;
		}
		
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual uint GetFormatPVR()
		{
			return m_formatPVR;
		}
		
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public virtual uint GetNumSurfaces()
		{
			return m_numSurfaces;
		}		
	}
}
