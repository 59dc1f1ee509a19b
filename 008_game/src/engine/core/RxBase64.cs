using System;
using _root;
using flash.utils;

namespace engine.core
{
	/// <summary>
	/// Standard Base64 (RFC 4648 alphabet, '=' padding) between byte arrays and text.
	/// </summary>
	public class RxBase64 : _root.Object
	{
		public RxBase64() : base()
		{
		}

		/// <summary>
		/// Encodes every byte of data, from 0 to length, whatever its position; the position is
		/// left as it was.
		/// </summary>
		public static string Encode(ByteArray data)
		{
			if (data == null)
			{
				return string.Empty;
			}
			int length = (int)data.length;
			byte[] bytes = new byte[length];
			for (int i = 0; i < length; i++)
			{
				bytes[i] = (byte)data[i];
			}
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// Encodes the UTF-8 bytes of the text.
		/// </summary>
		public static string EncodeString(string value)
		{
			ByteArray data = new ByteArray();
			if (value != null)
			{
				data.writeUTFBytes(value);
			}
			return Encode(data);
		}

		/// <summary>
		/// Decodes Base64 text into a new byte array positioned at 0. Whitespace in the text is
		/// skipped. Text that is not valid Base64 is logged and gives an empty array.
		/// </summary>
		public static ByteArray Decode(string value)
		{
			ByteArray data = new ByteArray();
			if (!string.IsNullOrEmpty(value))
			{
				byte[] bytes;
				try
				{
					bytes = Convert.FromBase64String(value);
				}
				catch (FormatException)
				{
					RxLog.Error("RxBase64: invalid Base64 text", null);
					bytes = new byte[0];
				}
				for (int i = 0; i < bytes.Length; i++)
				{
					data.writeByte(bytes[i]);
				}
				data.position = 0;
			}
			return data;
		}
	}
}
