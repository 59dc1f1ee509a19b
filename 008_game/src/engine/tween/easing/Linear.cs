using _root;

namespace engine.tween.easing
{
	/// <summary>
	/// Constant speed. Every function takes the time t since the start, the start value b, the total
	/// change c and the duration d, and returns the value at t.
	/// </summary>
	public class Linear : _root.Object
	{
		public Linear() : base()
		{
		}

		public static double easeNone(double t, double b, double c, double d)
		{
			return c * t / d + b;
		}

		public static double easeIn(double t, double b, double c, double d)
		{
			return c * t / d + b;
		}

		public static double easeOut(double t, double b, double c, double d)
		{
			return c * t / d + b;
		}

		public static double easeInOut(double t, double b, double c, double d)
		{
			return c * t / d + b;
		}
	}
}
