// Stand-in for Android.App.PendingIntentFlags of Mono.Android (Xamarin.Android).
using System;

namespace Android.App
{
	[Flags]
	public enum PendingIntentFlags
	{
		Immutable = 67108864,
		UpdateCurrent = 134217728,
		CancelCurrent = 268435456,
		NoCreate = 536870912,
		OneShot = 1073741824,
	}
}
