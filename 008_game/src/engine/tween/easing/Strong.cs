using System;

namespace engine.tween.easing
{
	/// <summary>
	/// Fifth power of the time: a strong acceleration or deceleration. Every function takes the time t
	/// since the start, the start value b, the total change c and the duration d, and returns the value
	/// at t.
	/// The functions are delegate values, so they can be put in a vars object as they are.
	/// </summary>
	public class Strong : _root.Object
	{
		public static readonly Func<double, double, double, double, double> easeIn = EaseIn;
		public static readonly Func<double, double, double, double, double> easeOut = EaseOut;
		public static readonly Func<double, double, double, double, double> easeInOut = EaseInOut;

		public Strong() : base()
		{
		}

		private static double EaseIn(double t, double b, double c, double d)
		{
			t /= d;
			return c * t * t * t * t * t + b;
		}

		private static double EaseOut(double t, double b, double c, double d)
		{
			t = t / d - 1;
			return c * (t * t * t * t * t + 1) + b;
		}

		private static double EaseInOut(double t, double b, double c, double d)
		{
			t /= d / 2;
			if (t < 1)
			{
				return c / 2 * t * t * t * t * t + b;
			}
			t -= 2;
			return c / 2 * (t * t * t * t * t + 2) + b;
		}
	}
}
