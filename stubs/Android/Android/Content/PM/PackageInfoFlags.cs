// Stand-in for Android.Content.PM.PackageInfoFlags of Mono.Android (Xamarin.Android).
using System;

namespace Android.Content.PM
{
	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 1,
		Receivers = 2,
		Services = 4,
		MetaData = 128,
	}
}
