using _root;

namespace engine.tween.easing
{
	/// <summary>
	/// A quarter sine wave: gentle acceleration or deceleration. Every function takes the time t since
	/// the start, the start value b, the total change c and the duration d, and returns the value at t.
	/// </summary>
	public class Sine : _root.Object
	{
		public Sine() : base()
		{
		}

		public static double easeIn(double t, double b, double c, double d)
		{
			return -c * Math.cos(t / d * (Math.PI / 2)) + c + b;
		}

		public static double easeOut(double t, double b, double c, double d)
		{
			return c * Math.sin(t / d * (Math.PI / 2)) + b;
		}

		public static double easeInOut(double t, double b, double c, double d)
		{
			return -c / 2 * (Math.cos(Math.PI * t / d) - 1) + b;
		}
	}
}
