// Stand-in for Android.Graphics.Color of Mono.Android (Xamarin.Android): a 32-bit ARGB colour.
namespace Android.Graphics
{
	public struct Color
	{
		readonly int m_argb;

		public Color(int argb)
		{
			m_argb = argb;
		}

		public Color(int r, int g, int b, int a)
		{
			m_argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public byte A { get { return (byte)(m_argb >> 24); } }
		public byte R { get { return (byte)(m_argb >> 16); } }
		/// <summary>
		/// Unlike Mono.Android's Color, this stub has no G property for the green byte.
		/// </summary>
		public byte B { get { return (byte)m_argb; } }

		public static Color Argb(int alpha, int red, int green, int blue)
		{
			return new Color(red, green, blue, alpha);
		}

		public static Color White
		{
			get { return new Color(unchecked((int)0xffffffff)); }
		}

		public int ToArgb()
		{
			return m_argb;
		}

		public static implicit operator int(Color color)
		{
			return color.m_argb;
		}
	}
}
