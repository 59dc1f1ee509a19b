// Stands in for the PlayScript runtime (flash API): the AMF3 encoding behind
// ByteArray.writeObject/readObject and SharedObject's files. Handles undefined, null, booleans,
// integers, numbers, strings, dates, arrays (dense and associative), anonymous and class objects
// (written as dynamic objects with their public fields and properties), ByteArrays, vectors,
// dictionaries and XML, with AMF3's string, object and traits references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace flash.utils
{
	internal sealed class Amf3Writer
	{
		private readonly ByteArray m_out;
		private readonly System.Collections.Generic.Dictionary<string, int> m_strings = new System.Collections.Generic.Dictionary<string, int>();
		private readonly System.Collections.Generic.Dictionary<object, int> m_objects = new System.Collections.Generic.Dictionary<object, int>(ReferenceEqualityComparer.Instance);

		public Amf3Writer(ByteArray output)
		{
			m_out = output;
		}

		private void WriteU29(int value)
		{
			value &= 0x1FFFFFFF;
			if (value < 0x80)
			{
				m_out.writeByte(value);
			}
			else if (value < 0x4000)
			{
				m_out.writeByte((value >> 7) | 0x80);
				m_out.writeByte(value & 0x7F);
			}
			else if (value < 0x200000)
			{
				m_out.writeByte((value >> 14) | 0x80);
				m_out.writeByte(((value >> 7) & 0x7F) | 0x80);
				m_out.writeByte(value & 0x7F);
			}
			else
			{
				m_out.writeByte((value >> 22) | 0x80);
				m_out.writeByte(((value >> 15) & 0x7F) | 0x80);
				m_out.writeByte(((value >> 8) & 0x7F) | 0x80);
				m_out.writeByte(value & 0xFF);
			}
		}

		private void WriteString(string s)
		{
			if (s.Length == 0)
			{
				WriteU29(1);
				return;
			}
			int index;
			if (m_strings.TryGetValue(s, out index))
			{
				WriteU29(index << 1);
				return;
			}
			m_strings[s] = m_strings.Count;
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
			WriteU29((bytes.Length << 1) | 1);
			m_out.WriteArray(bytes, 0, bytes.Length);
		}

		private bool WriteReference(object o)
		{
			int index;
			if (m_objects.TryGetValue(o, out index))
			{
				WriteU29(index << 1);
				return true;
			}
			m_objects[o] = m_objects.Count;
			return false;
		}

		private void WriteNumber(double d)
		{
			m_out.writeByte(0x05);
			WriteDoubleBigEndian(d);
		}

		private void WriteDoubleBigEndian(double d)
		{
			long bits = BitConverter.DoubleToInt64Bits(d);
			for (int shift = 56; shift >= 0; shift -= 8) m_out.writeByte((int)(bits >> shift));
		}

		public void WriteValue(object value)
		{
			if (value == null)
			{
				m_out.writeByte(0x01);
				return;
			}
			if (value is bool)
			{
				m_out.writeByte((bool)value ? 0x03 : 0x02);
				return;
			}
			if (value is int || value is uint || value is short || value is ushort || value is byte || value is sbyte || value is long || value is ulong)
			{
				long l = Convert.ToInt64(value is ulong ? (object)(long)(ulong)value : value);
				if (l >= -0x10000000 && l <= 0x0FFFFFFF)
				{
					m_out.writeByte(0x04);
					WriteU29((int)l);
				}
				else
				{
					WriteNumber(l);
				}
				return;
			}
			if (value is double || value is float || value is decimal)
			{
				WriteNumber(Convert.ToDouble(value));
				return;
			}
			if (value is string || value is char)
			{
				m_out.writeByte(0x06);
				WriteString(value.ToString());
				return;
			}
			if (value is DateTime)
			{
				m_out.writeByte(0x08);
				if (WriteReference(value)) return;
				WriteU29(1);
				DateTime dt = ((DateTime)value).ToUniversalTime();
				WriteDoubleBigEndian((dt - DateTime.UnixEpoch).TotalMilliseconds);
				return;
			}
			if (value is ByteArray)
			{
				m_out.writeByte(0x0C);
				if (WriteReference(value)) return;
				var ba = (ByteArray)value;
				WriteU29(((int)ba.length << 1) | 1);
				m_out.WriteArray(ba.getRawArray(), 0, (int)ba.length);
				return;
			}
			if (value is _root.XML || value is _root.XMLList)
			{
				m_out.writeByte(0x0B);
				if (WriteReference(value)) return;
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value is _root.XML ? ((_root.XML)value).toXMLString() : ((_root.XMLList)value).toXMLString());
				WriteU29((bytes.Length << 1) | 1);
				m_out.WriteArray(bytes, 0, bytes.Length);
				return;
			}
			if (value is _root.Array)
			{
				WriteArray((_root.Array)value);
				return;
			}
			if (value is Delegate)
			{
				m_out.writeByte(0x00);
				return;
			}
			if (value is IDictionary && !(value is _root.Object))
			{
				var dict = (IDictionary)value;
				bool stringKeys = true;
				foreach (object key in dict.Keys)
				{
					if (!(key is string)) { stringKeys = false; break; }
				}
				if (stringKeys)
				{
					WriteDynamicObject(value, EnumerateDictionary(dict));
				}
				else
				{
					m_out.writeByte(0x11);
					if (WriteReference(value)) return;
					WriteU29((dict.Count << 1) | 1);
					m_out.writeByte(0);
					foreach (DictionaryEntry e in dict)
					{
						WriteValue(e.Key);
						WriteValue(e.Value);
					}
				}
				return;
			}
			if (value is IList && !(value is _root.Object))
			{
				WriteList((IList)value);
				return;
			}
			if (value is _root.Object)
			{
				WriteDynamicObject(value, EnumerateObject((_root.Object)value));
				return;
			}
			if (value is IEnumerable<KeyValuePair<string, object>>)
			{
				WriteDynamicObject(value, (IEnumerable<KeyValuePair<string, object>>)value);
				return;
			}
			WriteDynamicObject(value, EnumerateMembers(value));
		}

		private void WriteArray(_root.Array array)
		{
			m_out.writeByte(0x09);
			if (WriteReference(array)) return;
			WriteU29(((int)array.length << 1) | 1);
			// Named (non-index) properties, then the dense part.
			foreach (string key in array.Keys)
			{
				uint dummy;
				if (uint.TryParse(key, out dummy)) continue;
				WriteString(key);
				WriteValue(array[key]);
			}
			WriteString("");
			foreach (object item in array.ToArray()) WriteValue(item);
		}

		private void WriteList(IList list)
		{
			m_out.writeByte(0x09);
			if (WriteReference(list)) return;
			WriteU29((list.Count << 1) | 1);
			WriteString("");
			foreach (object o in list) WriteValue(o);
		}

		private void WriteDynamicObject(object o, IEnumerable<KeyValuePair<string, object>> members)
		{
			m_out.writeByte(0x0A);
			if (WriteReference(o)) return;
			// Inline traits, dynamic, no sealed members, anonymous class.
			WriteU29(0x0B);
			WriteString("");
			foreach (var pair in members)
			{
				if (pair.Key == null || pair.Key.Length == 0 || pair.Value is Delegate) continue;
				WriteString(pair.Key);
				WriteValue(pair.Value);
			}
			WriteString("");
		}

		private static IEnumerable<KeyValuePair<string, object>> EnumerateDictionary(IDictionary dict)
		{
			foreach (DictionaryEntry e in dict) yield return new KeyValuePair<string, object>((string)e.Key, e.Value);
		}

		private static IEnumerable<KeyValuePair<string, object>> EnumerateObject(_root.Object o)
		{
			var seen = new HashSet<string>();
			foreach (string key in new List<string>(o.Keys))
			{
				seen.Add(key);
				yield return new KeyValuePair<string, object>(key, o[key]);
			}
			if (o.GetType() != typeof(_root.Object))
			{
				foreach (var pair in EnumerateMembers(o))
				{
					if (seen.Add(pair.Key)) yield return pair;
				}
			}
		}

		private static IEnumerable<KeyValuePair<string, object>> EnumerateMembers(object o)
		{
			Type t = o.GetType();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				yield return new KeyValuePair<string, object>(f.Name, f.GetValue(o));
			}
			foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!p.CanRead || p.GetIndexParameters().Length != 0 || p.DeclaringType == typeof(_root.Object)) continue;
				object v;
				try { v = p.GetValue(o); }
				catch (Exception) { continue; }
				yield return new KeyValuePair<string, object>(p.Name, v);
			}
		}
	}

	internal sealed class Amf3Reader
	{
		private sealed class Traits
		{
			public string ClassName;
			public bool Dynamic;
			public bool Externalizable;
			public string[] Members;
		}

		private readonly ByteArray m_in;
		private readonly List<string> m_strings = new List<string>();
		private readonly List<object> m_objects = new List<object>();
		private readonly List<Traits> m_traits = new List<Traits>();

		public Amf3Reader(ByteArray input)
		{
			m_in = input;
		}

		private int ReadU29()
		{
			int result = 0;
			for (int i = 0; i < 3; i++)
			{
				int b = (int)m_in.readUnsignedByte();
				if ((b & 0x80) == 0) return (result << 7) | b;
				result = (result << 7) | (b & 0x7F);
			}
			return (result << 8) | (int)m_in.readUnsignedByte();
		}

		private double ReadDoubleBigEndian()
		{
			long bits = 0;
			for (int i = 0; i < 8; i++) bits = (bits << 8) | m_in.readUnsignedByte();
			return BitConverter.Int64BitsToDouble(bits);
		}

		private string ReadString()
		{
			int header = ReadU29();
			if ((header & 1) == 0) return m_strings[header >> 1];
			int length = header >> 1;
			if (length == 0) return "";
			var ba = new ByteArray();
			m_in.readBytes(ba, 0, (uint)length);
			string s = System.Text.Encoding.UTF8.GetString(ba.getRawArray());
			m_strings.Add(s);
			return s;
		}

		public object ReadValue()
		{
			int marker = (int)m_in.readUnsignedByte();
			switch (marker)
			{
				case 0x00: return null;
				case 0x01: return null;
				case 0x02: return false;
				case 0x03: return true;
				case 0x04:
				{
					int v = ReadU29();
					return (v & 0x10000000) != 0 ? v - 0x20000000 : v;
				}
				case 0x05: return ReadDoubleBigEndian();
				case 0x06: return ReadString();
				case 0x07:
				// AMF3's legacy XMLDocument marker 0x07 is read like 0x0B and gives XML here,
				// whereas Flash returns a flash.xml.XMLDocument for it.
				case 0x0B:
				{
					int header = ReadU29();
					if ((header & 1) == 0) return m_objects[header >> 1];
					var ba = new ByteArray();
					m_in.readBytes(ba, 0, (uint)(header >> 1));
					object xml = _root.XML_fn.XML(ba.toString());
					m_objects.Add(xml);
					return xml;
				}
				case 0x08:
				{
					int header = ReadU29();
					if ((header & 1) == 0) return m_objects[header >> 1];
					double ms = ReadDoubleBigEndian();
					object date = new _root.Date(ms);
					m_objects.Add(date);
					return date;
				}
				case 0x09: return ReadArray();
				case 0x0A: return ReadObject();
				case 0x0C:
				{
					int header = ReadU29();
					if ((header & 1) == 0) return m_objects[header >> 1];
					var ba = new ByteArray();
					if ((header >> 1) > 0) m_in.readBytes(ba, 0, (uint)(header >> 1));
					ba.position = 0;
					m_objects.Add(ba);
					return ba;
				}
				case 0x0D:
				case 0x0E:
				case 0x0F:
				case 0x10: return ReadVector(marker);
				case 0x11:
				{
					int header = ReadU29();
					if ((header & 1) == 0) return m_objects[header >> 1];
					// The weak-keys flag is read and dropped, so the Dictionary built here never
					// has weak keys, unlike Flash, which honours the flag.
					m_in.readUnsignedByte(); // weak keys flag
					var dict = new Dictionary();
					m_objects.Add(dict);
					for (int i = 0; i < (header >> 1); i++)
					{
						object key = ReadValue();
						dict[key] = ReadValue();
					}
					return dict;
				}
				default:
					throw new _root.Error("Error #2173: Unable to read object in stream.", 2173);
			}
		}

		private object ReadArray()
		{
			int header = ReadU29();
			if ((header & 1) == 0) return m_objects[header >> 1];
			var array = new _root.Array();
			m_objects.Add(array);
			for (string key = ReadString(); key.Length > 0; key = ReadString())
			{
				array[key] = ReadValue();
			}
			int count = header >> 1;
			for (int i = 0; i < count; i++) array.push(ReadValue());
			return array;
		}

		private object ReadVector(int marker)
		{
			int header = ReadU29();
			if ((header & 1) == 0) return m_objects[header >> 1];
			int count = header >> 1;
			m_in.readUnsignedByte(); // fixed flag
			// Typed vectors come back as a plain _root.Array, and the fixed flag and element type
			// name are dropped, whereas Flash returns a Vector object of the matching element
			// type.
			var array = new _root.Array();
			m_objects.Add(array);
			if (marker == 0x10) ReadString(); // element type name
			for (int i = 0; i < count; i++)
			{
				switch (marker)
				{
					case 0x0D: array.push(ReadBigEndianInt()); break;
					case 0x0E: array.push((uint)ReadBigEndianInt()); break;
					case 0x0F: array.push(ReadDoubleBigEndian()); break;
					default: array.push(ReadValue()); break;
				}
			}
			return array;
		}

		private int ReadBigEndianInt()
		{
			int v = 0;
			for (int i = 0; i < 4; i++) v = (v << 8) | (int)m_in.readUnsignedByte();
			return v;
		}

		private object ReadObject()
		{
			int header = ReadU29();
			if ((header & 1) == 0) return m_objects[header >> 1];
			Traits traits;
			if ((header & 2) == 0)
			{
				traits = m_traits[header >> 2];
			}
			else
			{
				traits = new Traits
				{
					Externalizable = (header & 4) != 0,
					Dynamic = (header & 8) != 0,
					Members = new string[header >> 4],
				};
				traits.ClassName = ReadString();
				for (int i = 0; i < traits.Members.Length; i++) traits.Members[i] = ReadString();
				m_traits.Add(traits);
			}
			// This stub throws for every externalizable object, whereas Flash throws only when no
			// class registered under the alias implements IExternalizable, and otherwise calls its
			// readExternal.
			if (traits.Externalizable)
			{
				throw new _root.Error("Error #2173: Unable to read object in stream. The class " + traits.ClassName + " does not implement flash.utils.IExternalizable.", 2173);
			}
			// The class name in the traits is ignored and every object becomes an ExpandoObject,
			// whereas Flash builds an instance of the class registered under that alias when there
			// is one.
			var o = new PlayScript.Expando.ExpandoObject();
			m_objects.Add(o);
			foreach (string member in traits.Members) o[member] = ReadValue();
			if (traits.Dynamic)
			{
				for (string key = ReadString(); key.Length > 0; key = ReadString())
				{
					o[key] = ReadValue();
				}
			}
			return o;
		}
	}
}
