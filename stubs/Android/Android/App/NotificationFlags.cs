// Stand-in for Android.App.NotificationFlags of Mono.Android (Xamarin.Android).
using System;

namespace Android.App
{
	[Flags]
	public enum NotificationFlags
	{
		ShowLights = 1,
		OngoingEvent = 2,
		Insistent = 4,
		OnlyAlertOnce = 8,
		AutoCancel = 16,
		NoClear = 32,
		ForegroundService = 64,
	}
}
