using System;

namespace engine.tween.easing
{
	/// <summary>
	/// Overshoots: goes slightly back before moving (in) or past the end before settling (out). s sets
	/// the overshoot; 1.70158 overshoots by about 10%. Every function takes the time t since the start,
	/// the start value b, the total change c and the duration d, and returns the value at t.
	/// The functions are delegate values, so they can be put in a vars object as they are.
	/// </summary>
	public class Back : _root.Object
	{
		public static readonly Func<double, double, double, double, double, double> easeIn = EaseIn;
		public static readonly Func<double, double, double, double, double, double> easeOut = EaseOut;
		public static readonly Func<double, double, double, double, double, double> easeInOut = EaseInOut;

		public Back() : base()
		{
		}

		private static double EaseIn(double t, double b, double c, double d, double s = 1.70158)
		{
			t /= d;
			return c * t * t * ((s + 1) * t - s) + b;
		}

		private static double EaseOut(double t, double b, double c, double d, double s = 1.70158)
		{
			t = t / d - 1;
			return c * (t * t * ((s + 1) * t + s) + 1) + b;
		}

		private static double EaseInOut(double t, double b, double c, double d, double s = 1.70158)
		{
			s *= 1.525;
			t /= d / 2;
			if (t < 1)
			{
				return c / 2 * (t * t * ((s + 1) * t - s)) + b;
			}
			t -= 2;
			return c / 2 * (t * t * ((s + 1) * t + s) + 2) + b;
		}
	}
}
