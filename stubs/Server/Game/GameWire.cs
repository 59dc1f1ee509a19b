// Stands in for the game server (TCP side): the wire form of the game's network messages, as the client's
// engine.network.RxNetMessageSocket, RxNetMessageBase and engine.types.RxUintv write and read them.
// A frame is: message id as u16 big-endian; then, unless the message class is fixed-size, the payload length as a
// uintv; then the payload. Fields: uintv = 7 bits a byte, low group first, high bit set while more follow, the fourth
// byte whole (at most 29 bits); String = uintv UTF-8 byte count, then the bytes (null and "" both as 0); int8/uint8 one
// byte; uint16/int32 big-endian. The client zlib-unpacks the payload of a compressed, not fixed-size class on receipt,
// and never packs what it sends; this server sends none of the compressed classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Server.Game
{
	/// <summary>Reads the fields of one message payload.</summary>
	public sealed class WireReader
	{
		private readonly byte[] m_data;
		private int m_position;

		public WireReader(byte[] data)
		{
			m_data = data;
		}

		public int Remaining
		{
			get { return m_data.Length - m_position; }
		}

		public byte ReadUInt8()
		{
			if (m_position >= m_data.Length) throw new EndOfStreamException("message payload too short");
			return m_data[m_position++];
		}

		public sbyte ReadInt8()
		{
			return unchecked((sbyte)ReadUInt8());
		}

		public ushort ReadUInt16()
		{
			return (ushort)((ReadUInt8() << 8) | ReadUInt8());
		}

		public int ReadInt32()
		{
			return (ReadUInt8() << 24) | (ReadUInt8() << 16) | (ReadUInt8() << 8) | ReadUInt8();
		}

		public uint ReadUintv()
		{
			return Wire.GetUintv(() => ReadUInt8());
		}

		public string ReadString()
		{
			int n = (int)ReadUintv();
			if (n == 0) return string.Empty;
			if (n > Remaining) throw new EndOfStreamException("string longer than the message payload");
			string s = Encoding.UTF8.GetString(m_data, m_position, n);
			m_position += n;
			return s;
		}
	}

	/// <summary>Writes the fields of one message payload.</summary>
	public sealed class WireWriter
	{
		private readonly MemoryStream m_data = new MemoryStream();

		public void WriteUInt8(uint value)
		{
			if (value > 0xFF) throw new ArgumentOutOfRangeException("value");
			m_data.WriteByte((byte)value);
		}

		public void WriteInt8(int value)
		{
			if (value < -128 || value > 127) throw new ArgumentOutOfRangeException("value");
			m_data.WriteByte(unchecked((byte)value));
		}

		public void WriteUInt16(uint value)
		{
			if (value > 0xFFFF) throw new ArgumentOutOfRangeException("value");
			m_data.WriteByte((byte)(value >> 8));
			m_data.WriteByte((byte)value);
		}

		public void WriteInt32(int value)
		{
			WriteUInt16((uint)(value >> 16) & 0xFFFF);
			WriteUInt16((uint)value & 0xFFFF);
		}

		public void WriteFloat(float value)
		{
			WriteInt32(BitConverter.SingleToInt32Bits(value));
		}

		public void WriteDouble(double value)
		{
			long bits = BitConverter.DoubleToInt64Bits(value);
			WriteInt32((int)(bits >> 32));
			WriteInt32((int)bits);
		}

		/// <summary>An RxGukey: 32 hex digits as four big-endian 32-bit words (null is the zero key).</summary>
		public void WriteGukey(string value)
		{
			for (int i = 0; i < 4; i++)
				WriteInt32(value == null ? 0 : (int)Convert.ToUInt32(value.Substring(i * 8, 8), 16));
		}

		public void WriteUintv(uint value)
		{
			Wire.PutUintv(m_data, value);
		}

		public void WriteString(string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
			WriteUintv((uint)bytes.Length);
			m_data.Write(bytes, 0, bytes.Length);
		}

		public byte[] ToArray()
		{
			return m_data.ToArray();
		}
	}

	/// <summary>Frames: reading them off the client's stream and building the server's.</summary>
	public static class Wire
	{
		/// <summary>Largest payload either side accepts (RxNetMessageSocket.MAX_MESSAGE_SIZE).</summary>
		public const int MaxMessageSize = 32767;

		/// <summary>
		/// Payload size of every fixed-size message class of the game (its fixedSize and binarySize constants),
		/// by message id. A frame of one of these ids carries no length; every other id carries a uintv length.
		/// </summary>
		public static readonly Dictionary<int, int> FixedSizes = new Dictionary<int, int>
		{
			{ 5, 0 }, { 759, 6 }, { 1247, 0 }, { 1608, 0 }, { 2086, 0 }, { 2956, 0 }, { 3279, 1 }, { 3319, 0 }, { 3649, 1 }, { 3714, 2 },
			{ 4053, 20 }, { 4232, 0 }, { 4275, 1 }, { 4288, 16 }, { 4461, 1 }, { 4826, 20 }, { 5975, 0 }, { 6409, 8 }, { 6758, 1 }, { 6898, 17 },
			{ 7135, 20 }, { 8513, 4 }, { 8798, 0 }, { 9218, 0 }, { 9232, 5 }, { 9878, 0 }, { 10274, 1 }, { 12796, 2 }, { 13988, 4 }, { 15087, 0 },
			{ 15392, 2 }, { 15926, 2 }, { 16626, 1 }, { 16786, 16 }, { 17054, 0 }, { 17290, 0 }, { 17865, 0 }, { 17967, 0 }, { 19000, 0 }, { 19347, 2 },
			{ 19395, 1 }, { 21468, 8 }, { 21899, 0 }, { 22362, 2 }, { 22810, 8 }, { 23275, 12 }, { 23596, 0 }, { 23951, 0 }, { 24624, 0 }, { 24825, 1 },
			{ 24939, 8 }, { 25642, 8 }, { 26891, 1 }, { 27826, 0 }, { 27926, 0 }, { 28813, 1 }, { 28982, 4 }, { 29550, 0 }, { 29671, 4 }, { 29822, 4 },
			{ 30138, 4 }, { 30251, 0 }, { 30555, 0 }, { 31061, 2 }, { 31575, 2 }, { 31941, 4 }, { 32617, 1 }, { 33180, 0 }, { 34485, 3 }, { 34603, 1 },
			{ 34629, 0 }, { 36161, 2 }, { 36454, 0 }, { 37553, 22 }, { 37914, 4 }, { 38599, 4 }, { 38975, 1 }, { 39123, 0 }, { 40786, 4 }, { 41269, 0 },
			{ 41894, 9 }, { 42794, 0 }, { 43172, 0 }, { 43308, 8 }, { 44596, 0 }, { 45153, 2 }, { 45735, 4 }, { 46023, 16 }, { 46566, 1 }, { 47041, 0 },
			{ 48085, 1 }, { 48146, 0 }, { 48232, 1 }, { 48844, 0 }, { 49066, 1 }, { 49312, 0 }, { 50148, 5 }, { 50907, 4 }, { 51049, 8 }, { 51531, 0 },
			{ 51731, 1 }, { 51991, 0 }, { 52038, 0 }, { 53141, 1 }, { 53321, 2 }, { 54057, 16 }, { 54147, 0 }, { 54776, 5 }, { 55700, 0 }, { 55961, 0 },
			{ 56053, 0 }, { 56148, 9 }, { 56168, 0 }, { 56412, 0 }, { 57311, 0 }, { 57671, 0 }, { 58148, 5 }, { 58207, 0 }, { 59929, 24 }, { 60783, 0 },
			{ 60810, 4 }, { 60939, 0 }, { 61217, 0 }, { 61633, 1 }, { 62779, 87 }, { 62920, 1 }, { 63169, 40 }, { 63924, 2 }, { 64356, 9 }, { 64461, 0 },
			{ 64500, 8 }, { 64520, 2 }, { 64665, 0 }, { 65508, 0 },
		};

		public static void PutUintv(Stream output, uint value)
		{
			if (value > 0x1FFFFFFF) throw new ArgumentOutOfRangeException("value");
			for (int i = 0; i < 3; i++)
			{
				uint b = value & 0x7F;
				value >>= 7;
				if (value != 0) b |= 0x80;
				output.WriteByte((byte)b);
				if (value == 0) return;
			}
			output.WriteByte((byte)value);
		}

		/// <summary>A uintv from the bytes readByte gives.</summary>
		public static uint GetUintv(Func<int> readByte)
		{
			uint value = 0;
			for (int i = 0; i < 3; i++)
			{
				uint b = (uint)readByte();
				value |= (b & 0x7F) << (7 * i);
				if ((b & 0x80) == 0) return value;
			}
			return value | ((uint)readByte() << 21);
		}

		/// <summary>One frame: id, the length unless the id is fixed-size, the payload.</summary>
		public static byte[] Frame(int id, byte[] payload)
		{
			int fixedSize;
			bool isFixed = FixedSizes.TryGetValue(id, out fixedSize);
			if (isFixed && payload.Length != fixedSize) throw new ArgumentException("payload of message " + id + " must be " + fixedSize + " bytes");
			if (payload.Length > MaxMessageSize) throw new ArgumentException("payload of message " + id + " exceeds " + MaxMessageSize + " bytes");
			var frame = new MemoryStream();
			frame.WriteByte((byte)(id >> 8));
			frame.WriteByte((byte)id);
			if (!isFixed) PutUintv(frame, (uint)payload.Length);
			frame.Write(payload, 0, payload.Length);
			return frame.ToArray();
		}

		/// <summary>
		/// Reads the next frame; returns false when the client closed the connection between frames.
		/// </summary>
		public static bool ReadFrame(Stream input, out int id, out byte[] payload)
		{
			id = -1;
			payload = null;
			int hi = input.ReadByte();
			if (hi < 0) return false;
			id = (hi << 8) | ReadByte(input);
			int length;
			if (!FixedSizes.TryGetValue(id, out length))
			{
				uint value = GetUintv(() => ReadByte(input));
				if (value > MaxMessageSize) throw new InvalidDataException("message " + id + " length " + value + " exceeds " + MaxMessageSize);
				length = (int)value;
			}
			payload = new byte[length];
			input.ReadExactly(payload, 0, length);
			return true;
		}

		private static int ReadByte(Stream input)
		{
			int b = input.ReadByte();
			if (b < 0) throw new EndOfStreamException("connection closed inside a frame");
			return b;
		}
	}
}
