// Stand-in for Android.Views.Display of Mono.Android (Xamarin.Android): the device screen. There is none here; its
// size is what the host sets (SetSize), a 720x1280 portrait screen until then.
namespace Android.Views
{
	public class Display : Java.Lang.Object
	{
		static readonly Display s_default = new Display();

		int m_width = 720;
		int m_height = 1280;

		internal static Display Default
		{
			get { return s_default; }
		}

		/// <summary>Sets the size in pixels the device screen reports (stand-in only: the host's window size).</summary>
		public static void SetSize(int width, int height)
		{
			s_default.m_width = width;
			s_default.m_height = height;
		}

		public void GetSize(Android.Graphics.Point outSize)
		{
			outSize.X = m_width;
			outSize.Y = m_height;
		}
	}
}
