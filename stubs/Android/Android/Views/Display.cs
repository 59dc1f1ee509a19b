// Stand-in for Android.Views.Display of Mono.Android (Xamarin.Android): the device screen. There is none here; its
// size is that of a 720x1280 portrait screen.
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

		public void GetSize(Android.Graphics.Point outSize)
		{
			outSize.X = m_width;
			outSize.Y = m_height;
		}
	}
}
