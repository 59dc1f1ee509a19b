// Stand-in for Android.Views.GravityFlags of Mono.Android (Xamarin.Android).
using System;

namespace Android.Views
{
	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		FillHorizontal = 7,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80,
	}
}
