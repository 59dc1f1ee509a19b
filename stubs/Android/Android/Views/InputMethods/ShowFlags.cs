// Stand-in for Android.Views.InputMethods.ShowFlags of Mono.Android (Xamarin.Android).
using System;

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ShowFlags
	{
		Implicit = 1,
		Forced = 2,
	}
}
