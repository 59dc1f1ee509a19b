// Stand-in for Android.Content.BroadcastReceiverAttribute of Mono.Android (Xamarin.Android): marks a class as a
// manifest broadcast receiver, with the named arguments the app gives it.
using System;

namespace Android.Content
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
	}
}
