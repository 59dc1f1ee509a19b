// Stand-in for Android.App.IntentFilterAttribute of Mono.Android (Xamarin.Android): the intents a manifest
// component answers, with the named arguments the app gives it.
using System;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
	}
}
