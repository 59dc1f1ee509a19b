// Stands in for the PlayScript runtime: the ActionScript builtin JSON (parse into Object/Array/Number/String/
// Boolean/null, stringify of Objects, Arrays, Vectors, dictionaries, the project's objects' public fields and
// properties), with the reviver/replacer functions and indentation ActionScript takes. System.Text.Json underneath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _root
{
	public static class JSON
	{
		public static dynamic parse(string text, Delegate reviver = null)
		{
			if (text == null) throw new SyntaxError("Error #1132: Invalid JSON parse input.");
			JsonDocument doc;
			try
			{
				doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = false, CommentHandling = JsonCommentHandling.Disallow });
			}
			catch (JsonException e)
			{
				throw new SyntaxError("Error #1132: Invalid JSON parse input. " + e.Message);
			}
			using (doc)
			{
				object value = Convert(doc.RootElement);
				if (reviver != null)
				{
					var holder = new Object();
					holder[""] = value;
					return Revive(holder, "", reviver);
				}
				return value;
			}
		}

		internal static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var o = new Object();
					foreach (var p in e.EnumerateObject()) o[p.Name] = Convert(p.Value);
					return o;
				case JsonValueKind.Array:
					var a = new Array();
					foreach (var item in e.EnumerateArray()) a.push(Convert(item));
					return a;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					int i;
					// A whole number that fits in 32 bits comes back as a boxed int and any other
					// number as a double, where ActionScript parses every number as a Number.
					if (e.TryGetInt32(out i)) return i;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static object Revive(object holder, string key, Delegate reviver)
		{
			object value = Dynamic.GetIndex(holder, key);
			if (value is Array)
			{
				var a = (Array)value;
				for (int i = 0; i < a.Count; i++) a[i] = Revive(a, i.ToString(), reviver);
			}
			else if (value is Object)
			{
				var o = (Object)value;
				foreach (var k in new List<string>(o.Keys))
				{
					object v = Revive(o, k, reviver);
					// A reviver result of null deletes the property here, where ActionScript
					// deletes it only for undefined and keeps null; array elements keep whatever
					// the reviver returns.
					if (v == null) o.deleteProperty(k);
					else o[k] = v;
				}
			}
			return Dynamic.InvokeDelegate(reviver, new object[] { key, value });
		}

		public static string stringify(object value, object replacer = null, object space = null)
		{
			string indent = "";
			if (space is string) indent = ((string)space).Length > 10 ? ((string)space).Substring(0, 10) : (string)space;
			else if (space != null && PSConverter.IsNumber(space)) indent = new string(' ', System.Math.Max(0, System.Math.Min(10, PSConverter.ToInt(space))));
			var sb = new StringBuilder();
			var w = new Writer(sb, indent, replacer as Delegate, replacer as Array);
			if (!w.Write(null, "", value, "")) return null;
			return sb.ToString();
		}

		private sealed class Writer
		{
			private readonly StringBuilder m_sb;
			private readonly string m_indent;
			private readonly Delegate m_replacer;
			private readonly HashSet<string> m_allowed;
			private readonly HashSet<object> m_stack = new HashSet<object>(ReferenceEqualityComparer.Instance);

			public Writer(StringBuilder sb, string indent, Delegate replacer, Array allowed)
			{
				m_sb = sb;
				m_indent = indent;
				m_replacer = replacer;
				if (allowed != null)
				{
					m_allowed = new HashSet<string>();
					foreach (var k in allowed) m_allowed.Add(PSConverter.ToString(k));
				}
			}

			/// <summary>Writes value; false when it has no JSON form (functions, undefined at the top).</summary>
			public bool Write(object holder, string key, object value, string currentIndent)
			{
				if (value is Object || value is Date)
				{
					object toJson;
					if (value is Date) value = ((Date)value).toJSON();
					else if (Dynamic.TryGetReflectedMember(value, "toJSON", out toJson) && toJson is Delegate) value = Dynamic.InvokeDelegate((Delegate)toJson, new object[] { key });
				}
				// The replacer function is not called for the top-level value, since holder is
				// null there; ActionScript calls it first with the key "" for the root.
				if (m_replacer != null && holder != null) value = Dynamic.InvokeDelegate(m_replacer, new object[] { key, value });
				if (value == null)
				{
					m_sb.Append("null");
					return true;
				}
				if (value is Delegate) return false;
				if (value is string)
				{
					Quote((string)value);
					return true;
				}
				if (value is bool)
				{
					m_sb.Append((bool)value ? "true" : "false");
					return true;
				}
				if (PSConverter.IsNumber(value))
				{
					double d = PSConverter.ToNumber(value);
					m_sb.Append(double.IsNaN(d) || double.IsInfinity(d) ? "null" : PSConverter.NumberToString(d));
					return true;
				}
				if (value is XML || value is XMLList)
				{
					Quote(PSConverter.ToString(value));
					return true;
				}
				if (!m_stack.Add(value)) throw new TypeError("Error #1129: Cyclic structure cannot be converted to JSON string.");
				try
				{
					string inner = currentIndent + m_indent;
					if (value is Array || value is IVector || (value is IList && !(value is IDictionary)))
					{
						var items = new List<object>();
						foreach (var v in (IEnumerable)value) items.Add(v);
						m_sb.Append('[');
						for (int i = 0; i < items.Count; i++)
						{
							if (i > 0) m_sb.Append(',');
							NewLine(inner);
							if (!Write(value, i.ToString(), items[i], inner)) m_sb.Append("null");
						}
						if (items.Count > 0) NewLine(currentIndent);
						m_sb.Append(']');
						return true;
					}
					var pairs = new List<KeyValuePair<string, object>>();
					if (value is IDictionary)
					{
						foreach (DictionaryEntry e in (IDictionary)value) pairs.Add(new KeyValuePair<string, object>(PSConverter.ToString(e.Key), e.Value));
					}
					else
					{
						if (value is Object)
						{
							foreach (var k in ((Object)value).DynamicKeys()) pairs.Add(new KeyValuePair<string, object>(k, (object)((Object)value)[k]));
						}
						else if (value is PlayScript.Expando.IDynamicObject)
						{
							var exp = (PlayScript.Expando.IDynamicObject)value;
							foreach (var k in exp.__GetDynamicNames()) pairs.Add(new KeyValuePair<string, object>(PSConverter.ToString(k), exp.__GetDynamicValue(PSConverter.ToString(k))));
						}
						// public fields and properties of the project's classes
						for (var t = value.GetType(); t != null && t != typeof(Object) && t != typeof(object) && t != typeof(System.Dynamic.DynamicObject); t = t.BaseType)
						{
							foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) pairs.Add(new KeyValuePair<string, object>(f.Name, f.GetValue(value)));
							foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
							{
								if (p.CanRead && p.GetIndexParameters().Length == 0) pairs.Add(new KeyValuePair<string, object>(p.Name, p.GetValue(value)));
							}
						}
					}
					m_sb.Append('{');
					bool any = false;
					foreach (var kv in pairs)
					{
						// A replacer array only filters here, so allowed keys come out in the
						// value's own order, not in the array's order as in ActionScript.
						if (m_allowed != null && !m_allowed.Contains(kv.Key)) continue;
						int mark = m_sb.Length;
						if (any) m_sb.Append(',');
						NewLine(inner);
						Quote(kv.Key);
						m_sb.Append(m_indent.Length > 0 ? ": " : ":");
						if (!Write(value, kv.Key, kv.Value, inner))
						{
							m_sb.Length = mark;
							continue;
						}
						any = true;
					}
					if (any) NewLine(currentIndent);
					m_sb.Append('}');
					return true;
				}
				finally
				{
					m_stack.Remove(value);
				}
			}

			private void NewLine(string indent)
			{
				if (m_indent.Length == 0) return;
				m_sb.Append('\n').Append(indent);
			}

			private void Quote(string s)
			{
				m_sb.Append('"');
				foreach (char c in s)
				{
					switch (c)
					{
						case '"': m_sb.Append("\\\""); break;
						case '\\': m_sb.Append("\\\\"); break;
						case '\b': m_sb.Append("\\b"); break;
						case '\f': m_sb.Append("\\f"); break;
						case '\n': m_sb.Append("\\n"); break;
						case '\r': m_sb.Append("\\r"); break;
						case '\t': m_sb.Append("\\t"); break;
						default:
							if (c < 0x20) m_sb.Append("\\u").Append(((int)c).ToString("x4"));
							else m_sb.Append(c);
							break;
					}
				}
				m_sb.Append('"');
			}
		}
	}
}
