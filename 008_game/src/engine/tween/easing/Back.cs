using _root;

namespace engine.tween.easing
{
	/// <summary>
	/// Overshoots: goes slightly back before moving (in) or past the end before settling (out). s sets
	/// the overshoot; 1.70158 overshoots by about 10%. Every function takes the time t since the start,
	/// the start value b, the total change c and the duration d, and returns the value at t.
	/// </summary>
	public class Back : _root.Object
	{
		public Back() : base()
		{
		}

		public static double easeIn(double t, double b, double c, double d, double s = 1.70158)
		{
			t /= d;
			return c * t * t * ((s + 1) * t - s) + b;
		}

		public static double easeOut(double t, double b, double c, double d, double s = 1.70158)
		{
			t = t / d - 1;
			return c * (t * t * ((s + 1) * t + s) + 1) + b;
		}

		public static double easeInOut(double t, double b, double c, double d, double s = 1.70158)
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
