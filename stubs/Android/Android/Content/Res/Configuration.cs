// Stand-in for Android.Content.Res.Configuration of Mono.Android (Xamarin.Android): the device configuration
// handed to OnConfigurationChanged.
namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation;

		public Configuration()
		{
		}

		public Configuration(Configuration other)
		{
			if (other != null)
				Orientation = other.Orientation;
		}
	}
}
