using PlayScript;

namespace game.ui3d.social
{
	/// <summary>
	/// Number and text conversions for the social renderers.
	/// </summary>
	public class RxUtils : _root.Object
	{
		public RxUtils()
		{
		}

		public static string UintToString(uint value)
		{
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Whole decimal numbers only; null, empty or anything else gives defaultValue.
		/// </summary>
		public static int StringToInt(string value, int defaultValue)
		{
			int result;
			if (value != null && int.TryParse(value.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return defaultValue;
		}
	}
}
