// Stand-in for Android.Views.InputMethods.ImeFlags of Mono.Android (Xamarin.Android): IME option flags.
using System;

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ImeFlags
	{
		NoFullscreen = 33554432,
		NavigatePrevious = 67108864,
		NavigateNext = 134217728,
		NoExtractUi = 268435456,
		NoAccessoryAction = 536870912,
		NoEnterAction = 1073741824,
	}
}
