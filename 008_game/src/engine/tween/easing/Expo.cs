using _root;

namespace engine.tween.easing
{
	/// <summary>
	/// Exponential: almost still at one end, very fast at the other. The ends are exact. Every function
	/// takes the time t since the start, the start value b, the total change c and the duration d, and
	/// returns the value at t.
	/// </summary>
	public class Expo : _root.Object
	{
		public Expo() : base()
		{
		}

		public static double easeIn(double t, double b, double c, double d)
		{
			return t == 0 ? b : c * Math.pow(2, 10 * (t / d - 1)) + b - c * 0.001;
		}

		public static double easeOut(double t, double b, double c, double d)
		{
			return t == d ? b + c : c * (-Math.pow(2, -10 * t / d) + 1) + b;
		}

		public static double easeInOut(double t, double b, double c, double d)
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
				return c / 2 * Math.pow(2, 10 * (t - 1)) + b;
			}
			return c / 2 * (-Math.pow(2, -10 * (t - 1)) + 2) + b;
		}
	}
}
