/*
 * Reads the header of an ATF texture file held in a ByteArray and records its format, size, mip
 * count and cubemap flag without decoding any pixel data. Parse checks the signature and the
 * declared length, splits the type byte into a cubemap bit and a format code, and maps that code
 * onto the base class's GPU format code and bits per pixel. It keeps a reference to the bytes for
 * later upload, and any failure is logged and returns false.
 */
using _root;
using PlayScript;
using System;
using System.Runtime.CompilerServices;
using flash.utils;
using engine.core;

namespace engine.graphics.texture
{
    public class RxATF: RxGPUTextureFileData
    {		
		public const uint ATF_FORMAT_RGB888 = 0x00;
        public const uint ATF_FORMAT_RGBA8888 = 0x01;
        public const uint ATF_FORMAT_COMPRESSED = 0x02;
        public const uint ATF_FORMAT_RAW_COMPRESSED = 0x03;
        public const uint ATF_FORMAT_COMPRESSED_ALPHA = 0x04;
        public const uint ATF_FORMAT_RAW_COMPRESSED_ALPHA = 0x05;
				
		public RxATF()
		{
			m_formatATF = ATF_FORMAT_RGBA8888;
		}
		
		public override bool Parse(ByteArray data, string url)
        {
            if (data == null)
            {
                RxLog.Error("RxATF.Parse() can't handle null data.", Object_fn.Object(new string[]{"url"}, new object[]{url}));
                return false;
            }
			
            try
            {
                data.position = 0;
				
                string signature = data.readUTFBytes(3);
                if (signature != "ATF")
                {
                    RxLog.Error("RxATF.Parse() invalid signature.", Object_fn.Object(new string[]{"url", "signature"}, new object[]{url, signature}));
                    return false;
                }
				
                // A four-byte field and a one-byte field are read and discarded to reach the
                // length field.
                data.readUnsignedInt();
				
                data.readUnsignedByte();
				
                uint size = data.readUnsignedInt();
                // The length must exactly equal the bytes left after it: a 1000-byte buffer has
                // 988 bytes left after the 12 header bytes read so far, so size must be 988.
                if (size != data.bytesAvailable)
                {
                    RxLog.Error("RxATF.Parse() invalid size.", Object_fn.Object(new string[]{"url", "bytesAvailable", "size"}, new object[]{url, data.bytesAvailable, size}));
                    return false;
                }
				
                uint type = data.readUnsignedByte();
                // The top bit is the cubemap flag and the low seven bits are the format, so type
                // 0x82 gives a cubemap with format 2.
                uint isCubemap = (type & 0x80) >> 7;
                uint formatATF = (type & 0x7f);
                // Codes above 5 are rejected here, so the switch below only ever sees codes 0 to
                // 5.
                if (formatATF > ATF_FORMAT_RAW_COMPRESSED_ALPHA)
				{
					RxLog.Error("RxATF.Parse() invalid format.", Object_fn.Object(new string[]{"url", "format"}, new object[]{url, formatATF}));
                    return false;
				}
				
                uint width = data.readUnsignedByte();
				uint height = data.readUnsignedByte();
                uint numMipmaps = data.readUnsignedByte();
				
                // Fields are stored only after every check has passed, so a failed parse leaves
                // the previous values untouched.
                m_data = data;
                m_url = url;
                m_isCubemap = (isCubemap != 0);
                m_formatATF = formatATF;
				
				switch (m_formatATF)
                {
                    case ATF_FORMAT_RGB888:
                    case ATF_FORMAT_RGBA8888:
                        m_formatGPU = 0;
						m_formatBpp = 32;
                        break;
						
					case ATF_FORMAT_COMPRESSED:
                    case ATF_FORMAT_RAW_COMPRESSED:
						m_formatGPU = 1;
						// Formats 2 and 3 give 4 bits per pixel, formats 4 and 5 give 8, and the
						// uncompressed formats 0 and 1 give 32.
						m_formatBpp = 4;
						break;
						
					case ATF_FORMAT_COMPRESSED_ALPHA:
                    case ATF_FORMAT_RAW_COMPRESSED_ALPHA:
						m_formatGPU = 2;
						m_formatBpp = 8;
						break;
						
					default:
						m_formatGPU = 0;
						m_formatBpp = 32;
						break;
                }
				
                // The width and height bytes are base-2 exponents: a stored 9 gives 512 texels.
                m_width = (uint)(1 << (int)width);
                m_height = (uint)(1 << (int)height);
                m_numMipmaps = numMipmaps;
				
				// The header reads moved the position forward, so rewinding lets whoever reads
				// m_data later start at the first byte.
				data.position = 0;
            }
            catch (Exception err)
            {
				// Read errors, such as running past the end of the buffer, end up here and are
				// logged with the converted message.
				Error e = PlayScript.Support.ConvertException(err);
                RxLog.Error("RxATF.Parse() threw an exception.", Object_fn.Object(new string[]{"url", "msg"}, new object[]{url, e.message}));
                return false;
            }
			
            return true;
        }
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        [InlineAttribute]
        public virtual uint GetFormatATF()
        {
            return m_formatATF;
        }

        uint m_formatATF;
    }
}
