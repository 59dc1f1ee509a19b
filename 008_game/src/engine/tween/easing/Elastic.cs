using System;

namespace engine.tween.easing
{
	/// <summary>
	/// Springs past the end and oscillates before settling. a is the amplitude (at least c; 0 means c)
	/// and p the period (0 means 0.3 of the duration). Every function takes the time t since the start,
	/// the start value b, the total change c and the duration d, and returns the value at t.
	/// The functions are delegate values, so they can be put in a vars object as they are.
	/// </summary>
	public class Elastic : _root.Object
	{
		public static readonly Func<double, double, double, double, double, double, double> easeOut = EaseOut;

		public Elastic() : base()
		{
		}

		private static double EaseOut(double t, double b, double c, double d, double a = 0, double p = 0)
		{
			if (t == 0)
			{
				return b;
			}
			t /= d;
			if (t == 1)
			{
				return b + c;
			}
			if (p == 0)
			{
				p = d * 0.3;
			}
			double s;
			if (a == 0 || a < System.Math.Abs(c))
			{
				a = c;
				s = p / 4;
			}
			else
			{
				s = p / (2 * System.Math.PI) * System.Math.Asin(c / a);
			}
			return a * System.Math.Pow(2, -10 * t) * System.Math.Sin((t * d - s) * (2 * System.Math.PI) / p) + c + b;
		}
	}
}
