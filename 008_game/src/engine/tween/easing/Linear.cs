using System;

namespace engine.tween.easing
{
	/// <summary>
	/// Constant speed. Every function takes the time t since the start, the start value b, the total
	/// change c and the duration d, and returns the value at t.
	/// The functions are delegate values, so they can be put in a vars object as they are.
	/// </summary>
	public class Linear : _root.Object
	{
		public static readonly Func<double, double, double, double, double> easeNone = EaseNone;
		public static readonly Func<double, double, double, double, double> easeOut = EaseNone;
		public static readonly Func<double, double, double, double, double> easeInOut = EaseNone;

		public Linear() : base()
		{
		}

		private static double EaseNone(double t, double b, double c, double d)
		{
			return c * t / d + b;
		}
	}
}
