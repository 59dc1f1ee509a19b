// Stand-in for Android.Graphics.Point of Mono.Android (Xamarin.Android): two integer coordinates.
namespace Android.Graphics
{
	public class Point : Java.Lang.Object
	{
		public int X;
		public int Y;

		public Point()
		{
		}

		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}
	}
}
