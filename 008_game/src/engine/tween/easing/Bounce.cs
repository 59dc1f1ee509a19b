using System;

namespace engine.tween.easing
{
	/// <summary>
	/// Bounces against the end like a dropped ball. Every function takes the time t since the start,
	/// the start value b, the total change c and the duration d, and returns the value at t.
	/// The functions are delegate values, so they can be put in a vars object as they are.
	/// </summary>
	public class Bounce : _root.Object
	{
		public static readonly Func<double, double, double, double, double> easeOut = EaseOut;

		public Bounce() : base()
		{
		}

		private static double EaseOut(double t, double b, double c, double d)
		{
			t /= d;
			if (t < 1 / 2.75)
			{
				return c * (7.5625 * t * t) + b;
			}
			if (t < 2 / 2.75)
			{
				t -= 1.5 / 2.75;
				return c * (7.5625 * t * t + 0.75) + b;
			}
			if (t < 2.5 / 2.75)
			{
				t -= 2.25 / 2.75;
				return c * (7.5625 * t * t + 0.9375) + b;
			}
			t -= 2.625 / 2.75;
			return c * (7.5625 * t * t + 0.984375) + b;
		}
	}
}
