using _root;

namespace engine.tween.easing
{
	/// <summary>
	/// Fifth power of the time: a strong acceleration or deceleration. Every function takes the time t
	/// since the start, the start value b, the total change c and the duration d, and returns the value
	/// at t.
	/// </summary>
	public class Strong : _root.Object
	{
		public Strong() : base()
		{
		}

		public static double easeIn(double t, double b, double c, double d)
		{
			t /= d;
			return c * t * t * t * t * t + b;
		}

		public static double easeOut(double t, double b, double c, double d)
		{
			t = t / d - 1;
			return c * (t * t * t * t * t + 1) + b;
		}

		public static double easeInOut(double t, double b, double c, double d)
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
