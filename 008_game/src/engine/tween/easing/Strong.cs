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

		public Strong() : base()
		{
		}

		private static double EaseIn(double t, double b, double c, double d)
		{
			t /= d;
			return c * t * t * t * t * t + b;
		}
	}
}
