// Stand-in for Android.App.ActivityAttribute of Mono.Android (Xamarin.Android): what the manifest says of an
// activity, with the named arguments the app gives it.
using System;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		/// <summary>Written as the manifest's configChanges list, e.g. "orientation|keyboard".</summary>
		public string ConfigurationChanges { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
	}
}
