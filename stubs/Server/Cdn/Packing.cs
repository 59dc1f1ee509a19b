// Stands in for the content host's packing of files (what its build tools did before upload): the wrapping that
// the client's engine.core.RxSPF.Work3 undoes. Work3 first runs Work1 (each of the first min(length/2, 64) bytes
// XOR the byte at the mirrored position from the end; its own inverse, since the tail it reads is never changed),
// then ByteArray.uncompress("lzma") in the player's layout: 5 LZMA property bytes, the unpacked size as 8 bytes
// little-endian, then the LZMA stream. Packing is the reverse: LZMA in that layout, then Work1.
using System;
using System.Buffers.Binary;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace Server.Cdn
{
	public static class Packing
	{
		/// <summary>The bytes RxSPF.Work3 turns back into data.</summary>
		public static byte[] Work3Wrap(byte[] data)
		{
			var packed = new MemoryStream();
			byte[] properties;
			using (var body = new MemoryStream())
			{
				using (var lzma = new LzmaStream(new LzmaEncoderProperties(), false, body))
				{
					lzma.Write(data, 0, data.Length);
					properties = lzma.Properties;
				}
				packed.Write(properties, 0, 5);
				byte[] size = new byte[8];
				BinaryPrimitives.WriteInt64LittleEndian(size, data.Length);
				packed.Write(size, 0, 8);
				byte[] stream = body.ToArray();
				packed.Write(stream, 0, stream.Length);
			}
			byte[] result = packed.ToArray();
			Work1(result);
			return result;
		}

		/// <summary>RxSPF.Work1: the first min(length/2, 64) bytes XOR their mirrored bytes from the end.</summary>
		public static void Work1(byte[] bytes)
		{
			int limit = Math.Min(bytes.Length / 2, 64);
			for (int i = 0; i < limit; i++)
			{
				bytes[i] = (byte)(bytes[i] ^ bytes[bytes.Length - i - 1]);
			}
		}
	}
}
