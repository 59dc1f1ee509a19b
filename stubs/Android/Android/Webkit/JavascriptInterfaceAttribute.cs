// Stand-in for Android.Webkit.JavascriptInterfaceAttribute of Mono.Android (Xamarin.Android): marks a method page
// scripts may call.
using System;

namespace Android.Webkit
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
	public sealed class JavascriptInterfaceAttribute : Attribute
	{
	}
}
