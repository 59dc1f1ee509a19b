using System;

namespace engine.tween.easing
{
	/// <summary>
	/// Exponential: almost still at one end, very fast at the other. The ends are exact. Every function
	/// takes the time t since the start, the start value b, the total change c and the duration d, and
	/// returns the value at t.
	/// The functions are delegate values, so they can be put in a vars object as they are.
	/// </summary>
	public class Expo : _root.Object
	{
		public static readonly Func<double, double, double, double, double> easeIn = EaseIn;
		public static readonly Func<double, double, double, double, double> easeOut = EaseOut;
		public static readonly Func<double, double, double, double, double> easeInOut = EaseInOut;

		public Expo() : base()
		{
		}

		private static double EaseIn(double t, double b, double c, double d)
		{
			return t == 0 ? b : c * System.Math.Pow(2, 10 * (t / d - 1)) + b - c * 0.001;
		}

		private static double EaseOut(double t, double b, double c, double d)
		{
			return t == d ? b + c : c * (-System.Math.Pow(2, -10 * t / d) + 1) + b;
		}

		private static double EaseInOut(double t, double b, double c, double d)
		{
			if (t == 0)
			{
				return b;
			}
			if (t == d)
			{
				return b + c;
			}
			t /= d / 2;
			if (t < 1)
			{
				return c / 2 * System.Math.Pow(2, 10 * (t - 1)) + b;
			}
			return c / 2 * (-System.Math.Pow(2, -10 * (t - 1)) + 2) + b;
		}
	}
}
