using _root;

namespace engine.tween.easing
{
	/// <summary>
	/// Springs past the end and oscillates before settling. a is the amplitude (at least c; 0 means c)
	/// and p the period (0 means 0.3 of the duration). Every function takes the time t since the start,
	/// the start value b, the total change c and the duration d, and returns the value at t.
	/// </summary>
	public class Elastic : _root.Object
	{
		public Elastic() : base()
		{
		}

		public static double easeOut(double t, double b, double c, double d, double a = 0, double p = 0)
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
			if (a == 0 || a < Math.abs(c))
			{
				a = c;
				s = p / 4;
			}
			else
			{
				s = p / (2 * Math.PI) * Math.asin(c / a);
			}
			return a * Math.pow(2, -10 * t) * Math.sin((t * d - s) * (2 * Math.PI) / p) + c + b;
		}
	}
}
