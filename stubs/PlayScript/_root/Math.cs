// Stands in for the PlayScript runtime: the ActionScript builtin Math (lower-case AS3 names), plus the
// System.Math names the compiled code reaches through `Math` (Max).
using System;

namespace _root
{
	public static class Math
	{
		public const double LN10 = 2.302585092994046;
		public const double PI = System.Math.PI;

		private static readonly Random s_random = new Random();

		public static double abs(double x) { return System.Math.Abs(x); }
		public static double acos(double x) { return System.Math.Acos(x); }
		public static double atan(double x) { return System.Math.Atan(x); }
		public static double atan2(double y, double x) { return System.Math.Atan2(y, x); }
		public static double ceil(double x) { return System.Math.Ceiling(x); }
		public static double cos(double x) { return System.Math.Cos(x); }
		public static double floor(double x) { return System.Math.Floor(x); }
		public static double log(double x) { return System.Math.Log(x); }
		public static double pow(double x, double y) { return System.Math.Pow(x, y); }
		public static double sin(double x) { return System.Math.Sin(x); }
		public static double sqrt(double x) { return System.Math.Sqrt(x); }
		public static double tan(double x) { return System.Math.Tan(x); }

		/// <summary>ActionScript rounds halves up (towards +Infinity).</summary>
		public static double round(double x)
		{
			if (double.IsNaN(x) || double.IsInfinity(x)) return x;
			return System.Math.Floor(x + 0.5);
		}

		public static double random()
		{
			lock (s_random) return s_random.NextDouble();
		}

		/// <summary>max(a, b, ...): NaN if any argument is NaN, -Infinity with no arguments.</summary>
		public static double max(double a, double b)
		{
			if (double.IsNaN(a) || double.IsNaN(b)) return double.NaN;
			return a > b ? a : b;
		}

		public static double max(params double[] values)
		{
			double r = double.NegativeInfinity;
			foreach (var v in values)
			{
				if (double.IsNaN(v)) return double.NaN;
				if (v > r) r = v;
			}
			return r;
		}

		public static double min(double a, double b)
		{
			if (double.IsNaN(a) || double.IsNaN(b)) return double.NaN;
			return a < b ? a : b;
		}

		public static double min(params double[] values)
		{
			double r = double.PositiveInfinity;
			foreach (var v in values)
			{
				if (double.IsNaN(v)) return double.NaN;
				if (v < r) r = v;
			}
			return r;
		}

		// System.Math names reached through `Math` in files that import _root
		public static int Max(int a, int b) { return System.Math.Max(a, b); }
		public static uint Max(uint a, uint b) { return System.Math.Max(a, b); }
		public static double Max(double a, double b) { return System.Math.Max(a, b); }
		public static float Max(float a, float b) { return System.Math.Max(a, b); }
	}
}
