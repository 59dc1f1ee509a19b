// Stands in for the PlayScript runtime: PSConverter, ActionScript's conversions of untyped values
// (undefined and null, numbers to strings, strings to numbers, truthiness) as the compiler emits them.
using System;
using System.Globalization;
using System.Text;

namespace PlayScript.DynamicRuntime
{
	/// <summary>
	/// Converts untyped values by ActionScript's rules, branching on the runtime C# type; the
	/// object overloads route numbers through DoubleToInt's modulo-2^32 truncation, and ConvertTo
	/// picks a conversion by target Type. Null stands for both null and undefined, so ToNumber
	/// gives NaN for a null object but 0 for a null string.
	/// </summary>
	public static class PSConverter
	{
		// --- to Number --------------------------------------------------------------------------

		public static double ToNumber(object value)
		{
			if (value == null) return double.NaN; // undefined
			if (value is double) return (double)value;
			if (value is int) return (int)value;
			if (value is uint) return (uint)value;
			if (value is string) return StringToNumber((string)value);
			if (value is bool) return (bool)value ? 1 : 0;
			if (value is float) return (float)value;
			if (value is long) return (long)value;
			if (value is ulong) return (ulong)value;
			if (value is short) return (short)value;
			if (value is ushort) return (ushort)value;
			if (value is byte) return (byte)value;
			if (value is sbyte) return (sbyte)value;
			if (value is decimal) return (double)(decimal)value;
			if (value is char) return (char)value;
			if (value is Enum) return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			if (value is _root.Date) return ((_root.Date)value).getTime();
			if (value is _root.XML || value is _root.XMLList) return StringToNumber(ToString(value));
			return StringToNumber(ToString(value));
		}

		public static double ToNumber(double value) { return value; }
		public static double ToNumber(int value) { return value; }
		public static double ToNumber(uint value) { return value; }
		public static double ToNumber(bool value) { return value ? 1 : 0; }
		public static double ToNumber(string value) { return value == null ? 0 : StringToNumber(value); }

		/// <summary>ActionScript Number(string): trims white space, "" is 0, hex with 0x, otherwise decimal or NaN.</summary>
		public static double StringToNumber(string s)
		{
			if (s == null) return 0;
			s = s.Trim();
			if (s.Length == 0) return 0;
			bool neg = false;
			string t = s;
			if (t[0] == '-' || t[0] == '+')
			{
				neg = t[0] == '-';
				t = t.Substring(1);
			}
			if (t.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				double h = 0;
				if (t.Length == 2) return double.NaN;
				for (int i = 2; i < t.Length; i++)
				{
					int d = HexDigit(t[i]);
					if (d < 0) return double.NaN;
					h = h * 16 + d;
				}
				return neg ? -h : h;
			}
			if (t == "Infinity") return neg ? double.NegativeInfinity : double.PositiveInfinity;
			foreach (char c in t)
			{
				if (!((c >= '0' && c <= '9') || c == '.' || c == 'e' || c == 'E' || c == '+' || c == '-')) return double.NaN;
			}
			double r;
			if (double.TryParse(t, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out r)) return neg ? -r : r;
			return double.NaN;
		}

		internal static int HexDigit(char c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'a' && c <= 'f') return c - 'a' + 10;
			if (c >= 'A' && c <= 'F') return c - 'A' + 10;
			return -1;
		}

		// --- to int / uint ----------------------------------------------------------------------

		/// <summary>ECMAScript ToInt32: NaN and infinities are 0, otherwise truncated modulo 2^32.</summary>
		public static int DoubleToInt(double d)
		{
			if (double.IsNaN(d) || double.IsInfinity(d)) return 0;
			if (d >= int.MinValue && d <= int.MaxValue) return (int)d;
			double m = System.Math.Truncate(d) % 4294967296.0;
			if (m < 0) m += 4294967296.0;
			return (int)(uint)m;
		}

		public static uint DoubleToUInt(double d)
		{
			return (uint)DoubleToInt(d);
		}

		public static int ToInt(object value)
		{
			if (value is int) return (int)value;
			if (value is uint) return (int)(uint)value;
			if (value is double) return DoubleToInt((double)value);
			if (value == null) return 0;
			return DoubleToInt(ToNumber(value));
		}

		public static int ToInt(double value) { return DoubleToInt(value); }
		public static int ToInt(int value) { return value; }
		public static int ToInt(uint value) { return (int)value; }
		public static int ToInt(bool value) { return value ? 1 : 0; }
		public static int ToInt(string value) { return DoubleToInt(ToNumber(value)); }

		public static uint ToUInt(object value)
		{
			if (value is uint) return (uint)value;
			if (value is int) return (uint)(int)value;
			if (value is double) return DoubleToUInt((double)value);
			if (value == null) return 0;
			return DoubleToUInt(ToNumber(value));
		}

		public static uint ToUInt(double value) { return DoubleToUInt(value); }
		public static uint ToUInt(int value) { return (uint)value; }
		public static uint ToUInt(uint value) { return value; }
		public static uint ToUInt(bool value) { return value ? 1u : 0u; }
		public static uint ToUInt(string value) { return DoubleToUInt(ToNumber(value)); }

		// --- to Boolean -------------------------------------------------------------------------

		/// <summary>ActionScript truthiness: false, 0, NaN, "", null and undefined are false.</summary>
		public static bool ToBoolean(object value)
		{
			if (value == null) return false;
			if (value is bool) return (bool)value;
			if (value is string) return ((string)value).Length != 0;
			if (value is int) return (int)value != 0;
			if (value is uint) return (uint)value != 0;
			if (value is double)
			{
				double d = (double)value;
				return d != 0 && !double.IsNaN(d);
			}
			if (value is float)
			{
				float f = (float)value;
				return f != 0 && !float.IsNaN(f);
			}
			if (value is long) return (long)value != 0;
			if (value is short || value is ushort || value is byte || value is sbyte || value is ulong || value is char || value is Enum)
			{
				return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			}
			return true;
		}

		public static bool ToBoolean(bool value) { return value; }
		public static bool ToBoolean(double value) { return value != 0 && !double.IsNaN(value); }
		public static bool ToBoolean(int value) { return value != 0; }
		public static bool ToBoolean(uint value) { return value != 0; }
		public static bool ToBoolean(string value) { return !string.IsNullOrEmpty(value); }

		// --- to String --------------------------------------------------------------------------

		/// <summary>Conversion to the String type: null and undefined stay null; everything else is its ActionScript string form.</summary>
		public static string ToString(object value)
		{
			if (value == null) return null;
			var s = value as string;
			if (s != null) return s;
			return ValueToString(value);
		}

		public static string ToString(string value) { return value; }
		public static string ToString(double value) { return NumberToString(value); }
		public static string ToString(int value) { return value.ToString(CultureInfo.InvariantCulture); }
		public static string ToString(uint value) { return value.ToString(CultureInfo.InvariantCulture); }
		public static string ToString(bool value) { return value ? "true" : "false"; }

		/// <summary>Implicit conversion to String, as when assigned to a String: null and undefined stay null.</summary>
		public static string ImplicitToString(object value)
		{
			return ToString(value);
		}

		public static string ImplicitToString(string value) { return value; }
		public static string ImplicitToString(double value) { return NumberToString(value); }
		public static string ImplicitToString(int value) { return value.ToString(CultureInfo.InvariantCulture); }
		public static string ImplicitToString(uint value) { return value.ToString(CultureInfo.InvariantCulture); }
		public static string ImplicitToString(bool value) { return value ? "true" : "false"; }

		/// <summary>The ActionScript string form of any non-null value.</summary>
		public static string ValueToString(object value)
		{
			if (value == null) return "null";
			if (value is string) return (string)value;
			if (value is double) return NumberToString((double)value);
			if (value is float) return NumberToString((float)value);
			if (value is int) return ((int)value).ToString(CultureInfo.InvariantCulture);
			if (value is uint) return ((uint)value).ToString(CultureInfo.InvariantCulture);
			if (value is bool) return (bool)value ? "true" : "false";
			if (value is long || value is ulong || value is short || value is ushort || value is byte || value is sbyte)
			{
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			if (value is char) return value.ToString();
			if (value is _root.Object) return ((_root.Object)value).toString();
			if (value is _root.Error) return ((_root.Error)value).toString();
			if (value is Delegate) return "function Function() {}";
			if (value is Type) return "[class " + ((Type)value).Name + "]";
			if (value is Array) return string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<object>((Array)value), x => x == null ? "" : ValueToString(x)));
			return value.ToString();
		}

		/// <summary>Number to string as ActionScript writes it: shortest round-trip digits, exponent from 1e21 and below 1e-6.</summary>
		public static string NumberToString(double value)
		{
			if (double.IsNaN(value)) return "NaN";
			if (double.IsPositiveInfinity(value)) return "Infinity";
			if (double.IsNegativeInfinity(value)) return "-Infinity";
			if (value == 0) return "0";
			if (value == System.Math.Floor(value) && System.Math.Abs(value) < 1e15) return ((long)value).ToString(CultureInfo.InvariantCulture);
			string r = value.ToString("R", CultureInfo.InvariantCulture);
			int ePos = r.IndexOfAny(new[] { 'E', 'e' });
			if (ePos < 0) return r;
			// expand exponents the way ECMAScript does (1e21 and above, below 1e-6 stay exponential)
			string mant = r.Substring(0, ePos);
			int exp = int.Parse(r.Substring(ePos + 1), CultureInfo.InvariantCulture);
			bool neg = mant.StartsWith("-");
			if (neg) mant = mant.Substring(1);
			string digits = mant.Replace(".", "");
			int pointPos = (mant.IndexOf('.') < 0 ? mant.Length : mant.IndexOf('.')) + exp;
			string result;
			if (exp >= 21 || exp < -6)
			{
				result = digits.Substring(0, 1) + (digits.Length > 1 ? "." + digits.Substring(1) : "") + "e" + (exp > 0 ? "+" : "-") + System.Math.Abs(exp);
			}
			else if (pointPos <= 0)
			{
				result = "0." + new string('0', -pointPos) + digits;
			}
			else if (pointPos >= digits.Length)
			{
				result = digits + new string('0', pointPos - digits.Length);
			}
			else
			{
				result = digits.Substring(0, pointPos) + "." + digits.Substring(pointPos);
			}
			return neg ? "-" + result : result;
		}

		public static string NumberToString(double value, int radix)
		{
			if (radix == 10 || radix == 0) return NumberToString(value);
			if (radix < 2 || radix > 36) throw new _root.RangeError("The radix argument must be between 2 and 36; got " + radix + ".");
			if (double.IsNaN(value) || double.IsInfinity(value)) return NumberToString(value);
			bool neg = value < 0;
			double v = System.Math.Floor(System.Math.Abs(value));
			if (v == 0) return "0";
			var sb = new StringBuilder();
			const string chars = "0123456789abcdefghijklmnopqrstuvwxyz";
			while (v >= 1)
			{
				int d = (int)(v % radix);
				sb.Insert(0, chars[d]);
				v = System.Math.Floor(v / radix);
			}
			if (neg) sb.Insert(0, '-');
			return sb.ToString();
		}

		// --- type tests and "as" forms ----------------------------------------------------------

		public static bool IsNumber(object value)
		{
			return value is double || value is int || value is uint || value is float || value is long || value is short || value is ushort || value is byte || value is sbyte || value is ulong;
		}

		public static bool IsInt(object value)
		{
			if (value is int) return true;
			if (value is uint) return (uint)value <= int.MaxValue;
			if (IsNumber(value))
			{
				double d = ToNumber(value);
				return d == System.Math.Floor(d) && d >= int.MinValue && d <= int.MaxValue;
			}
			return false;
		}

		public static bool IsUInt(object value)
		{
			if (value is uint) return true;
			if (value is int) return (int)value >= 0;
			if (IsNumber(value))
			{
				double d = ToNumber(value);
				return d == System.Math.Floor(d) && d >= 0 && d <= uint.MaxValue;
			}
			return false;
		}

		public static bool IsBoolean(object value)
		{
			return value is bool;
		}

		/// <summary>value as Number: the number, or NaN... ActionScript `as Number` gives null for non-numbers; typed as double that is 0.</summary>
		public static double AsNumber(object value)
		{
			return IsNumber(value) ? ToNumber(value) : 0;
		}

		public static int AsInt(object value)
		{
			return IsInt(value) ? ToInt(value) : 0;
		}

		public static uint AsUInt(object value)
		{
			return IsUInt(value) ? ToUInt(value) : 0;
		}

		public static object UntypedToObject(object value)
		{
			return value;
		}

		// --- to any type -------------------------------------------------------------------------

		/// <summary>Converts an untyped value to T with ActionScript's coercions (numbers, strings, booleans; references as they are).</summary>
		public static T ConvertTo<T>(object value)
		{
			if (value is T) return (T)value;
			return (T)ConvertTo(value, typeof(T));
		}

		public static object ConvertTo(object value, Type type)
		{
			if (type == typeof(object)) return value;
			if (value != null && type.IsInstanceOfType(value)) return value;
			if (type == typeof(double)) return ToNumber(value);
			if (type == typeof(int)) return ToInt(value);
			if (type == typeof(uint)) return ToUInt(value);
			if (type == typeof(bool)) return ToBoolean(value);
			if (type == typeof(string)) return ToString(value);
			if (type == typeof(float)) return (float)ToNumber(value);
			if (type == typeof(long)) return (long)ToNumber(value);
			if (type == typeof(ulong)) return (ulong)ToNumber(value);
			if (type == typeof(short)) return (short)ToInt(value);
			if (type == typeof(ushort)) return (ushort)ToInt(value);
			if (type == typeof(byte)) return (byte)ToInt(value);
			if (type == typeof(sbyte)) return (sbyte)ToInt(value);
			if (type.IsEnum) return Enum.ToObject(type, ToInt(value));
			if (value == null)
			{
				if (type.IsValueType) return Activator.CreateInstance(type);
				return null;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)) return ConvertTo(value, type.GetGenericArguments()[0]);
			throw new _root.TypeError("Error #1034: Type Coercion failed: cannot convert " + ValueToString(value) + " to " + type.Name + ".");
		}
	}
}
