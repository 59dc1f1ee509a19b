// Stand-in for Android.OS.Build of Mono.Android (Xamarin.Android): facts about the device build. The game reads
// the platform version; the stand-in device runs Android 4.4, as flash.system.Capabilities.os reports.
namespace Android.OS
{
	public class Build : Java.Lang.Object
	{
		public static class VERSION
		{
			public static readonly BuildVersionCodes SdkInt = BuildVersionCodes.Kitkat;
		}
	}

	public enum BuildVersionCodes
	{
		Kitkat = 19
	}
}
