using System;

namespace game.actor
{
	/// <summary>
	/// Number to int conversion with ActionScript int() rules: the fraction is dropped (toward
	/// zero), and NaN, infinities and anything that is not a number give 0.
	/// </summary>
	public class RxConverter : _root.Object
	{
		public RxConverter()
		{
		}

		public static int ToInt(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				return 0;
			}
			// Values beyond the int range wrap as ActionScript's ToInt32 does.
			return unchecked((int)(long)Math.Truncate(value % 4294967296.0));
		}

		public static int ToInt(object value)
		{
			if (value == null)
			{
				return 0;
			}
			if (value is int)
			{
				return (int)value;
			}
			if (value is string)
			{
				double parsed;
				return double.TryParse((string)value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsed) ? ToInt(parsed) : 0;
			}
			if (value is IConvertible)
			{
				return ToInt(((IConvertible)value).ToDouble(System.Globalization.CultureInfo.InvariantCulture));
			}
			return 0;
		}
	}
}
