// Stands in for the content host's JSON packer: turns a plain .json file into what the client's
// engine.asset.RxAssetJSON reads in binary form (binary/<name>.bjson): the same value written as one AMF3 value
// (read back by ByteArray.readObject) before RxSPF.Work3 wrapping. Objects become anonymous dynamic objects, arrays
// dense arrays, whole numbers in the 29-bit range AMF3 integers, other numbers doubles.
using System;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Server.Cdn
{
	public static class BinaryJson
	{
		/// <summary>The AMF3 encoding (not yet Work3-wrapped) of a plain JSON file.</summary>
		public static byte[] Pack(byte[] source, string name, Action<string> warn)
		{
			using (JsonDocument document = JsonDocument.Parse(Text.Utf8(source)))
			{
				var output = new MemoryStream();
				WriteValue(output, document.RootElement, name, warn);
				return output.ToArray();
			}
		}

		private static void WriteValue(Stream output, JsonElement value, string name, Action<string> warn)
		{
			switch (value.ValueKind)
			{
				case JsonValueKind.Null:
					output.WriteByte(0x01);
					break;
				case JsonValueKind.False:
					output.WriteByte(0x02);
					break;
				case JsonValueKind.True:
					output.WriteByte(0x03);
					break;
				case JsonValueKind.Number:
					long whole;
					if (value.TryGetInt64(out whole) && whole >= -0x10000000 && whole <= 0x0FFFFFFF)
					{
						output.WriteByte(0x04);
						WriteU29(output, (int)(whole & 0x1FFFFFFF));
					}
					else
					{
						output.WriteByte(0x05);
						long bits = BitConverter.DoubleToInt64Bits(value.GetDouble());
						for (int shift = 56; shift >= 0; shift -= 8)
						{
							output.WriteByte((byte)(bits >> shift));
						}
					}
					break;
				case JsonValueKind.String:
					output.WriteByte(0x06);
					WriteUtf8(output, value.GetString());
					break;
				case JsonValueKind.Array:
					output.WriteByte(0x09);
					WriteU29(output, (value.GetArrayLength() << 1) | 1);
					WriteUtf8(output, "");
					foreach (JsonElement item in value.EnumerateArray())
					{
						WriteValue(output, item, name, warn);
					}
					break;
				case JsonValueKind.Object:
					output.WriteByte(0x0A);
					// Inline object, inline traits, not externalizable, dynamic, no sealed members; no class name.
					WriteU29(output, 0x0B);
					WriteUtf8(output, "");
					foreach (JsonProperty property in value.EnumerateObject())
					{
						if (property.Name.Length == 0)
						{
							// AMF3 ends an object's members with the empty name.
							warn(name + ": a member with an empty name cannot be written in AMF3, left out");
							continue;
						}
						WriteUtf8(output, property.Name);
						WriteValue(output, property.Value, name, warn);
					}
					WriteUtf8(output, "");
					break;
				default:
					throw new InvalidDataException(name + ": unexpected JSON value " + value.ValueKind);
			}
		}

		/// <summary>An inline AMF3 string: (byte count << 1) | 1, then the UTF-8 bytes.</summary>
		private static void WriteUtf8(Stream output, string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			WriteU29(output, (bytes.Length << 1) | 1);
			output.Write(bytes, 0, bytes.Length);
		}

		/// <summary>AMF3 U29: 7 bits a byte, high group first, high bit set while more follow, the 4th byte whole.</summary>
		private static void WriteU29(Stream output, int value)
		{
			value &= 0x1FFFFFFF;
			if (value < 0x80)
			{
				output.WriteByte((byte)value);
			}
			else if (value < 0x4000)
			{
				output.WriteByte((byte)((value >> 7) | 0x80));
				output.WriteByte((byte)(value & 0x7F));
			}
			else if (value < 0x200000)
			{
				output.WriteByte((byte)((value >> 14) | 0x80));
				output.WriteByte((byte)(((value >> 7) & 0x7F) | 0x80));
				output.WriteByte((byte)(value & 0x7F));
			}
			else
			{
				output.WriteByte((byte)((value >> 22) | 0x80));
				output.WriteByte((byte)(((value >> 15) & 0x7F) | 0x80));
				output.WriteByte((byte)(((value >> 8) & 0x7F) | 0x80));
				output.WriteByte((byte)(value & 0xFF));
			}
		}
	}
}
