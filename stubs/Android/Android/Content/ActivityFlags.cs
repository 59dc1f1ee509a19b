// Stand-in for Android.Content.ActivityFlags of Mono.Android (Xamarin.Android): Intent flags for activities.
using System;

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		NoHistory = 1073741824,
		SingleTop = 536870912,
		NewTask = 268435456,
		ClearTop = 67108864,
	}
}
