// Stands in for the PlayScript runtime: the ActionScript global functions as the PlayScript compiler emits them
// (trace_fn.trace, isNaN_fn.isNaN, parseInt_fn.parseInt, escape_fn.escape, setTimeout_fn.setTimeout, ...),
// and __global, the holder of package-level values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _root
{
	public static class trace_fn
	{
		/// <summary>trace(args...): the arguments' string forms joined by spaces, one line on the runtime's log.</summary>
		public static void trace(params object[] args)
		{
			var parts = new string[args == null ? 1 : args.Length];
			if (args == null) parts[0] = "null";
			else for (int i = 0; i < args.Length; i++) parts[i] = PSConverter.ValueToString(args[i]);
			PlayScript.Logger.Trace(string.Join(" ", parts));
		}
	}

	public static class isNaN_fn
	{
		public static bool isNaN(double value) { return double.IsNaN(value); }
	}

	public static class parseInt_fn
	{
		/// <summary>parseInt(str, radix): leading white space and sign, 0x for hex when radix is 0 or 16, digits up to the first non-digit; NaN when none.</summary>
		public static double parseInt(string str, uint radix = 0)
		{
			if (str == null) return double.NaN;
			int i = 0;
			while (i < str.Length && char.IsWhiteSpace(str[i])) i++;
			bool neg = false;
			if (i < str.Length && (str[i] == '-' || str[i] == '+'))
			{
				neg = str[i] == '-';
				i++;
			}
			int r = (int)radix;
			if ((r == 0 || r == 16) && i + 1 < str.Length && str[i] == '0' && (str[i + 1] == 'x' || str[i + 1] == 'X'))
			{
				r = 16;
				i += 2;
			}
			else if (r == 0)
			{
				r = 10;
			}
			if (r < 2 || r > 36) return double.NaN;
			double value = 0;
			int start = i;
			for (; i < str.Length; i++)
			{
				int d = Digit(str[i]);
				if (d < 0 || d >= r) break;
				value = value * r + d;
			}
			if (i == start) return double.NaN;
			return neg ? -value : value;
		}

		public static double parseInt(string str, int radix)
		{
			return radix < 0 ? double.NaN : parseInt(str, (uint)radix);
		}

		public static double parseInt(object str, uint radix = 0)
		{
			return parseInt(PSConverter.ToString(str), radix);
		}

		private static int Digit(char c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'a' && c <= 'z') return c - 'a' + 10;
			if (c >= 'A' && c <= 'Z') return c - 'A' + 10;
			return -1;
		}
	}

	public static class parseFloat_fn
	{
		/// <summary>parseFloat(str): the longest leading decimal number; NaN when none.</summary>
		public static double parseFloat(string str)
		{
			if (str == null) return double.NaN;
			int i = 0;
			while (i < str.Length && char.IsWhiteSpace(str[i])) i++;
			int start = i;
			if (i < str.Length && (str[i] == '-' || str[i] == '+')) i++;
			if (string.CompareOrdinal(str, i, "Infinity", 0, 8) == 0) return str[start] == '-' ? double.NegativeInfinity : double.PositiveInfinity;
			int digits = 0;
			while (i < str.Length && char.IsDigit(str[i])) { i++; digits++; }
			if (i < str.Length && str[i] == '.')
			{
				i++;
				while (i < str.Length && char.IsDigit(str[i])) { i++; digits++; }
			}
			if (digits == 0) return double.NaN;
			if (i < str.Length && (str[i] == 'e' || str[i] == 'E'))
			{
				int save = i;
				i++;
				if (i < str.Length && (str[i] == '-' || str[i] == '+')) i++;
				int expDigits = 0;
				while (i < str.Length && char.IsDigit(str[i])) { i++; expDigits++; }
				if (expDigits == 0) i = save;
			}
			return double.Parse(str.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		public static double parseFloat(object str)
		{
			return parseFloat(PSConverter.ToString(str));
		}
	}

	public static class escape_fn
	{
		private const string Unescaped = "@-_.*+/";

		/// <summary>escape(str): %XX for bytes and %uXXXX for wide characters, letters, digits and @-_.*+/ kept.</summary>
		public static string escape(string str)
		{
			if (str == null) return "null";
			var sb = new StringBuilder();
			foreach (char c in str)
			{
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || Unescaped.IndexOf(c) >= 0) sb.Append(c);
				else if (c < 256) sb.Append('%').Append(((int)c).ToString("X2"));
				else sb.Append("%u").Append(((int)c).ToString("X4"));
			}
			return sb.ToString();
		}
	}

	/// <summary>setTimeout(closure, delay, args...): calls closure once after delay milliseconds, from the frame loop.</summary>
	public static class setTimeout_fn
	{
		private static uint s_nextId = 1;
		internal static readonly Dictionary<uint, flash.utils.Timer> s_timers = new Dictionary<uint, flash.utils.Timer>();

		public static uint setTimeout(Delegate closure, double delay, params object[] arguments)
		{
			return Schedule(closure, delay, 1, arguments);
		}

		internal static uint Schedule(Delegate closure, double delay, int repeat, object[] arguments)
		{
			uint id = s_nextId++;
			var timer = new flash.utils.Timer(System.Math.Max(0, delay), repeat);
			Action<flash.events.TimerEvent> tick = null;
			tick = e =>
			{
				if (repeat == 1) clearTimeout_fn.clearTimeout(id);
				Dynamic.InvokeDelegate(closure, arguments ?? new object[0]);
			};
			timer.addEventListener(flash.events.TimerEvent.TIMER, tick);
			s_timers[id] = timer;
			timer.start();
			return id;
		}
	}

	public static class clearTimeout_fn
	{
		public static void clearTimeout(uint id)
		{
			flash.utils.Timer timer;
			if (setTimeout_fn.s_timers.TryGetValue(id, out timer))
			{
				timer.stop();
				setTimeout_fn.s_timers.Remove(id);
			}
		}
	}

	/// <summary>Holder of ActionScript package-level (global) values.</summary>
	public static class __global
	{
		public const double NaN = double.NaN;
		public const double Infinity = double.PositiveInfinity;
	}
}

