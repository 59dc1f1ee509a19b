// Stands in for the PlayScript runtime (flash API): flash.utils.ByteArray, a growable byte
// buffer with a read/write position and an endianness (big-endian by default), UTF-8 text,
// AMF3 objects (writeObject/readObject), zlib/deflate/LZMA decompression and raw access to the
// backing byte[] (getRawArray/setRawArray) as PlayScript offered it.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace flash.utils
{
	public class ByteArray : IDataInput, IDataOutput
	{
		private static readonly UTF8Encoding s_utf8 = new UTF8Encoding(false, false);
		private static bool s_debug;

		private byte[] m_data;
		private int m_length;
		private int m_position;
		private bool m_littleEndian;

		/// <summary>A free-form tag naming where the array was made (for leak hunting).</summary>
		public string mLeakDebug;

		public ByteArray()
		{
			m_data = System.Array.Empty<byte>();
		}

		/// <summary>Turns the leak-hunting bookkeeping on or off.</summary>
		public static void UpdateDebug(bool enabled)
		{
			s_debug = enabled;
		}

		public uint length
		{
			get { return (uint)m_length; }
			set
			{
				int newLength = checked((int)value);
				if (newLength > m_data.Length)
				{
					System.Array.Resize(ref m_data, newLength);
				}
				else if (newLength < m_length)
				{
					// Bytes cut off read as zero if the array grows again.
					System.Array.Clear(m_data, newLength, m_length - newLength);
				}
				m_length = newLength;
				if (m_position > m_length) m_position = m_length;
			}
		}

		public uint position
		{
			get { return (uint)m_position; }
			set { m_position = checked((int)value); }
		}

		public uint bytesAvailable
		{
			get { return m_position < m_length ? (uint)(m_length - m_position) : 0u; }
		}

		public string endian
		{
			get { return m_littleEndian ? Endian.LITTLE_ENDIAN : Endian.BIG_ENDIAN; }
			set
			{
				if (value == Endian.LITTLE_ENDIAN) m_littleEndian = true;
				else if (value == Endian.BIG_ENDIAN) m_littleEndian = false;
				else throw new _root.ArgumentError("Error #2008: Parameter endian must be one of the accepted values.");
			}
		}

		/// <summary>Byte access by index (0..255); reading past the end gives 0, writing past it grows the array.</summary>
		public int this[int index]
		{
			get { return index >= 0 && index < m_length ? m_data[index] : 0; }
			set
			{
				if (index >= m_length) length = (uint)(index + 1);
				m_data[index] = (byte)value;
			}
		}

		public int this[uint index]
		{
			get { return this[(int)index]; }
			set { this[(int)index] = value; }
		}

		/// <summary>The backing array, exactly length bytes long.</summary>
		public byte[] getRawArray()
		{
			if (m_data.Length != m_length)
			{
				System.Array.Resize(ref m_data, m_length);
			}
			return m_data;
		}

		/// <summary>Makes the given array the backing store: length becomes its length, position 0.</summary>
		public void setRawArray(byte[] data)
		{
			m_data = data ?? System.Array.Empty<byte>();
			m_length = m_data.Length;
			m_position = 0;
		}

		public void clear()
		{
			m_data = System.Array.Empty<byte>();
			m_length = 0;
			m_position = 0;
		}

		// --- reading ----------------------------------------------------------------------------

		private int Take(int count)
		{
			if (count < 0 || m_position + count > m_length)
			{
				throw new flash.errors.EOFError("Error #2030: End of file was encountered.");
			}
			int at = m_position;
			m_position += count;
			return at;
		}

		private ulong ReadRaw(int size)
		{
			int at = Take(size);
			ulong v = 0;
			if (m_littleEndian)
			{
				for (int i = size - 1; i >= 0; i--) v = (v << 8) | m_data[at + i];
			}
			else
			{
				for (int i = 0; i < size; i++) v = (v << 8) | m_data[at + i];
			}
			return v;
		}

		public int readByte()
		{
			return (sbyte)m_data[Take(1)];
		}

		public uint readUnsignedByte()
		{
			return m_data[Take(1)];
		}

		public int readShort()
		{
			return (short)ReadRaw(2);
		}

		public uint readUnsignedShort()
		{
			return (ushort)ReadRaw(2);
		}

		public int readInt()
		{
			return (int)(uint)ReadRaw(4);
		}

		public uint readUnsignedInt()
		{
			return (uint)ReadRaw(4);
		}

		public double readFloat()
		{
			return BitConverter.Int32BitsToSingle((int)(uint)ReadRaw(4));
		}

		public double readDouble()
		{
			return BitConverter.Int64BitsToDouble((long)ReadRaw(8));
		}

		/// <summary>Reads length bytes (all available when 0) into bytes at offset.</summary>
		public void readBytes(ByteArray bytes, uint offset = 0, uint length = 0)
		{
			int count = length == 0 ? (int)bytesAvailable : (int)length;
			int at = Take(count);
			int end = (int)offset + count;
			if (end > bytes.m_length) bytes.length = (uint)end;
			Buffer.BlockCopy(m_data, at, bytes.m_data, (int)offset, count);
		}

		/// <summary>Reads length bytes into a plain byte array at offset.</summary>
		public void readBytes(byte[] bytes, int offset, int length)
		{
			int at = Take(length);
			Buffer.BlockCopy(m_data, at, bytes, offset, length);
		}

		public string readUTFBytes(uint length)
		{
			int at = Take((int)length);
			int count = (int)length;
			// A NUL ends the string, as in the player.
			int nul = System.Array.IndexOf(m_data, (byte)0, at, count);
			if (nul >= 0) count = nul - at;
			int skip = count >= 3 && m_data[at] == 0xEF && m_data[at + 1] == 0xBB && m_data[at + 2] == 0xBF ? 3 : 0;
			return s_utf8.GetString(m_data, at + skip, count - skip);
		}

		public object readObject()
		{
			return new Amf3Reader(this).ReadValue();
		}

		// --- writing ----------------------------------------------------------------------------

		private int Reserve(int count)
		{
			int end = m_position + count;
			if (end > m_data.Length)
			{
				int capacity = Math.Max(end, Math.Max(16, m_data.Length * 2));
				System.Array.Resize(ref m_data, capacity);
			}
			if (end > m_length) m_length = end;
			int at = m_position;
			m_position = end;
			return at;
		}

		private void WriteRaw(ulong v, int size)
		{
			int at = Reserve(size);
			if (m_littleEndian)
			{
				for (int i = 0; i < size; i++) { m_data[at + i] = (byte)v; v >>= 8; }
			}
			else
			{
				for (int i = size - 1; i >= 0; i--) { m_data[at + i] = (byte)v; v >>= 8; }
			}
		}

		public void writeByte(int value)
		{
			int at = Reserve(1);
			m_data[at] = (byte)value;
		}

		public void writeShort(int value)
		{
			WriteRaw((ushort)value, 2);
		}

		public void writeInt(int value)
		{
			WriteRaw((uint)value, 4);
		}

		public void writeUnsignedInt(uint value)
		{
			WriteRaw(value, 4);
		}

		public void writeFloat(double value)
		{
			WriteRaw((uint)BitConverter.SingleToInt32Bits((float)value), 4);
		}

		public void writeDouble(double value)
		{
			WriteRaw((ulong)BitConverter.DoubleToInt64Bits(value), 8);
		}

		/// <summary>Writes length bytes (all from offset when 0) of bytes.</summary>
		public void writeBytes(ByteArray bytes, uint offset = 0, uint length = 0)
		{
			int count = length == 0 ? Math.Max(0, bytes.m_length - (int)offset) : (int)length;
			if ((int)offset + count > bytes.m_length)
			{
				throw new _root.RangeError("Error #2006: The supplied index is out of bounds.");
			}
			// Copy first: bytes may be this array.
			byte[] copy = new byte[count];
			Buffer.BlockCopy(bytes.m_data, (int)offset, copy, 0, count);
			WriteArray(copy, 0, count);
		}

		internal void WriteArray(byte[] bytes, int offset, int count)
		{
			int at = Reserve(count);
			Buffer.BlockCopy(bytes, offset, m_data, at, count);
		}

		public void writeUTFBytes(string value)
		{
			byte[] bytes = s_utf8.GetBytes(value ?? "");
			WriteArray(bytes, 0, bytes.Length);
		}

		/// <summary>Writes a value in AMF3.</summary>
		public void writeObject(object @object)
		{
			new Amf3Writer(this).WriteValue(@object);
		}

		// --- compression ------------------------------------------------------------------------

		public void uncompress(string algorithm = CompressionAlgorithm.ZLIB)
		{
			byte[] input = getRawArray();
			byte[] result;
			try
			{
				if (algorithm == CompressionAlgorithm.LZMA)
				{
					result = UncompressLzma(input);
				}
				else
				{
					var output = new MemoryStream();
					using (Stream z = algorithm == CompressionAlgorithm.DEFLATE
						? (Stream)new DeflateStream(new MemoryStream(input), CompressionMode.Decompress)
						: new ZLibStream(new MemoryStream(input), CompressionMode.Decompress))
					{
						z.CopyTo(output);
					}
					result = output.ToArray();
				}
			}
			catch (Exception e)
			{
				if (e is _root.Error) throw;
				throw new _root.Error("Error #2058: There was an error decompressing the data.", 2058);
			}
			setRawArray(result);
		}

		/// <summary>The player's LZMA layout: 5 property bytes, the unpacked size as 8 bytes little-endian, then the packed data.</summary>
		private static byte[] UncompressLzma(byte[] input)
		{
			if (input.Length < 13)
			{
				throw new _root.Error("Error #2058: There was an error decompressing the data.", 2058);
			}
			byte[] properties = new byte[5];
			Buffer.BlockCopy(input, 0, properties, 0, 5);
			long size = BitConverter.ToInt64(input, 5);
			if (!BitConverter.IsLittleEndian)
			{
				size = System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(size);
			}
			var decoder = new SharpCompress.Compressors.LZMA.Decoder();
			decoder.SetDecoderProperties(properties);
			var output = new MemoryStream(size > 0 ? (int)size : 0);
			decoder.Code(new MemoryStream(input, 13, input.Length - 13, false), output, input.Length - 13, size, null);
			return output.ToArray();
		}

		public void inflate()
		{
			uncompress(CompressionAlgorithm.DEFLATE);
		}

		// --- text -------------------------------------------------------------------------------

		/// <summary>The bytes as UTF-8 text (a byte order mark is skipped).</summary>
		public string toString()
		{
			int skip = m_length >= 3 && m_data[0] == 0xEF && m_data[1] == 0xBB && m_data[2] == 0xBF ? 3 : 0;
			return s_utf8.GetString(m_data, skip, m_length - skip);
		}

		public override string ToString()
		{
			return toString();
		}
	}
}
