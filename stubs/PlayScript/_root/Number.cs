// Stands in for the PlayScript runtime: the ActionScript builtins Number, int and uint as the compiled code
// reaches them (static number methods with the value first: Number.toFixed(x, 2), Extensions.toString(n, 16))
// and the global function Number(...).
using System;
using System.Globalization;
using PlayScript.DynamicRuntime;

namespace _root
{
	public static class Number
	{
		public const double NaN = double.NaN;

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

		public static string toString(double value, double radix = 10)
		{
			return PSConverter.NumberToString(value, (int)radix);
		}

		public static double valueOf(double value)
		{
			return value;
		}
	}

	/// <summary>The global function Number(x), and Number's statics reached through Number_fn.</summary>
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

	/// <summary>The ActionScript int class: the static form of its methods.</summary>
	public static class @int
	{
		public static string toString(int value, double radix = 10)
		{
			return PSConverter.NumberToString(value, (int)radix);
		}
	}

	/// <summary>The ActionScript uint class: the static form of its methods.</summary>
	public static class @uint
	{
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
	}
}
