// Stand-in for SevenZip.Compression.LZMA.Decoder of the SevenZip LZMA SDK, shaped as 009_root's Decompress7Zip
// calls it: Code(in, out, inSize, outSize, window, properties). It hands the work on to the LZMA decoder of the
// SharpCompress package (SharpCompress.Compressors.LZMA.Decoder).
using System;
using System.IO;
using SevenZip.Compression.LZ;

namespace SevenZip.Compression.LZMA
{
	public class Decoder
	{
		readonly SharpCompress.Compressors.LZMA.Decoder m_decoder = new SharpCompress.Compressors.LZMA.Decoder();

		/// <summary>
		/// Decodes a raw LZMA stream (no header: the 5 property bytes come apart) of outSize bytes from inStream
		/// into outStream. inSize of 0 or less means "read as much as needed". A decoder is used by one caller at
		/// a time, as with the SDK's.
		/// </summary>
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, OutWindow window, byte[] properties)
		{
			if (properties == null || properties.Length < 5)
			{
				throw new ArgumentException("LZMA properties must be 5 bytes", "properties");
			}
			m_decoder.SetDecoderProperties(properties);
			m_decoder.Code(inStream, outStream, inSize > 0 ? inSize : -1, outSize, null);
		}
	}
}
