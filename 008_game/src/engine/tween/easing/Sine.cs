using System;

namespace engine.tween.easing
{
	/// <summary>
	/// A quarter sine wave: gentle acceleration or deceleration. Every function takes the time t since
	/// the start, the start value b, the total change c and the duration d, and returns the value at t.
	/// The functions are delegate values, so they can be put in a vars object as they are.
	/// </summary>
	public class Sine : _root.Object
	{
		public static readonly Func<double, double, double, double, double> easeIn = EaseIn;
		public static readonly Func<double, double, double, double, double> easeOut = EaseOut;
		public static readonly Func<double, double, double, double, double> easeInOut = EaseInOut;

		public Sine() : base()
		{
		}

		private static double EaseIn(double t, double b, double c, double d)
		{
			return -c * System.Math.Cos(t / d * (System.Math.PI / 2)) + c + b;
		}

		private static double EaseOut(double t, double b, double c, double d)
		{
			return c * System.Math.Sin(t / d * (System.Math.PI / 2)) + b;
		}

		private static double EaseInOut(double t, double b, double c, double d)
		{
			return -c / 2 * (System.Math.Cos(System.Math.PI * t / d) - 1) + b;
		}
	}
}
