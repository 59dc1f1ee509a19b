// Stands in for the PlayScript runtime: the ActionScript builtins Number, int and uint as the compiled code
// reaches them (static number methods with the value first: Number.toFixed(x, 2), Extensions.toString(n, 16))
// and the global functions Number(...), int(...), uint(...) and Boolean(...).
using System;
using System.Globalization;
using PlayScript.DynamicRuntime;

namespace _root
{
	public static class Number
	{
		public const double NaN = double.NaN;
		public const double MAX_VALUE = double.MaxValue;
		public const double MIN_VALUE = double.Epsilon;
		public const double POSITIVE_INFINITY = double.PositiveInfinity;
		public const double NEGATIVE_INFINITY = double.NegativeInfinity;

		public static string toFixed(double value, double fractionDigits = 0)
		{
			int digits = (int)fractionDigits;
			if (digits < 0 || digits > 20) throw new RangeError("The toFixed argument must be between 0 and 20.");
			if (double.IsNaN(value)) return "NaN";
			if (double.IsInfinity(value)) return value > 0 ? "Infinity" : "-Infinity";
			if (System.Math.Abs(value) >= 1e21) return PSConverter.NumberToString(value);
			string s = value.ToString("F" + digits, CultureInfo.InvariantCulture);
			// ActionScript writes no sign for a value that rounds to zero from below
			if (s.StartsWith("-") && s.Trim('-', '0', '.').Length == 0) s = s.Substring(1);
			return s;
		}

		public static string toPrecision(double value, double precision)
		{
			int p = (int)precision;
			if (p < 1 || p > 21) throw new RangeError("The precision argument must be between 1 and 21.");
			if (double.IsNaN(value) || double.IsInfinity(value)) return PSConverter.NumberToString(value);
			if (value == 0) return toFixed(0, p - 1);
			int e = (int)System.Math.Floor(System.Math.Log10(System.Math.Abs(value)));
			if (e < -6 || e >= p) return toExponential(value, p - 1);
			return toFixed(value, System.Math.Max(0, p - 1 - e));
		}

		public static string toExponential(double value, double fractionDigits = 0)
		{
			int digits = (int)fractionDigits;
			string s = value.ToString((digits > 0 ? "0." + new string('0', digits) : "0") + "e+0", CultureInfo.InvariantCulture);
			return s;
		}

		public static string toString(double value, double radix = 10)
		{
			return PSConverter.NumberToString(value, (int)radix);
		}

		public static string toLocaleString(double value)
		{
			return PSConverter.NumberToString(value);
		}

		public static double valueOf(double value)
		{
			return value;
		}
	}

	/// <summary>The global functions Number(x), int(x), uint(x), Boolean(x) and String(x), and Number's statics reached through Number_fn.</summary>
	public static class Number_fn
	{
		public static double Number(object value)
		{
			return PSConverter.ToNumber(value);
		}

		public static double Number()
		{
			return 0;
		}

		public static string toString(double value, double radix = 10)
		{
			return PSConverter.NumberToString(value, (int)radix);
		}
	}

	public static class int_fn
	{
		public static int @int(object value)
		{
			return PSConverter.ToInt(value);
		}
	}

	public static class uint_fn
	{
		public static uint @uint(object value)
		{
			return PSConverter.ToUInt(value);
		}
	}

	public static class Boolean_fn
	{
		public static bool Boolean(object value)
		{
			return PSConverter.ToBoolean(value);
		}
	}

	public static class String_fn
	{
		public static string String(object value)
		{
			return PSConverter.ToString(value);
		}
	}

	/// <summary>The ActionScript int class: its constants and the static form of its methods.</summary>
	public static class @int
	{
		public const int MAX_VALUE = int.MaxValue;
		public const int MIN_VALUE = int.MinValue;

		public static string toString(int value, double radix = 10)
		{
			return PSConverter.NumberToString(value, (int)radix);
		}

		public static string toFixed(int value, double fractionDigits = 0)
		{
			return _root.Number.toFixed(value, fractionDigits);
		}
	}

	/// <summary>The ActionScript uint class: its constants and the static form of its methods.</summary>
	public static class @uint
	{
		public const uint MAX_VALUE = uint.MaxValue;
		public const uint MIN_VALUE = uint.MinValue;

		public static string toString(uint value, double radix = 10)
		{
			return PSConverter.NumberToString(value, (int)radix);
		}
	}

	/// <summary>Number methods the compiler emits as Extensions.toString(n, radix).</summary>
	public static class Extensions
	{
		public static string toString(double value, double radix = 10)
		{
			return PSConverter.NumberToString(value, (int)radix);
		}

		public static string toFixed(double value, double fractionDigits = 0)
		{
			return _root.Number.toFixed(value, fractionDigits);
		}
	}
}
