using System;
using System.Buffers.Binary;

namespace engine.graphics.cs
{
	/// <summary>
	/// A write cursor over a raw byte array (e.g. the storage of a flash.utils.ByteArray), for
	/// filling vertex data in place without copying. Values are written little endian, as vertex
	/// buffers expect; the length is that of the array.
	/// </summary>
	public class ByteArray
	{
		private readonly byte[] m_data;
		private uint m_position;

		public ByteArray(byte[] data)
		{
			m_data = data;
			m_position = 0;
		}

		public virtual uint position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		public virtual uint length
		{
			get { return (uint)m_data.Length; }
		}

		public virtual void writeFloat(float value)
		{
			BinaryPrimitives.WriteSingleLittleEndian(new Span<byte>(m_data, (int)m_position, 4), value);
			m_position += 4;
		}

		public virtual void writeUnsignedInt(uint value)
		{
			BinaryPrimitives.WriteUInt32LittleEndian(new Span<byte>(m_data, (int)m_position, 4), value);
			m_position += 4;
		}
	}
}
