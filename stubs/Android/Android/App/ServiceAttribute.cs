// Stand-in for Android.App.ServiceAttribute of Mono.Android (Xamarin.Android): marks a class as a manifest service.
using System;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ServiceAttribute : Attribute
	{
	}
}
