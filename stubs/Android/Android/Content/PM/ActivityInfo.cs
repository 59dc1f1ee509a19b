// Stand-in for Android.Content.PM.ActivityInfo of Mono.Android (Xamarin.Android): what the manifest says of an
// activity; here read from the [Activity] attribute of its class.
namespace Android.Content.PM
{
	public class ActivityInfo : Java.Lang.Object
	{
		public string Name;
		public string PackageName;
		public ScreenOrientation ScreenOrientation = ScreenOrientation.Unspecified;
		/// <summary>The activity's meta-data, or null when it has none (only asked for with PackageInfoFlags.MetaData).</summary>
		public Android.OS.Bundle MetaData;
	}
}
