// Stand-in for Android.App.AlarmType of Mono.Android (Xamarin.Android): the kinds of clock an alarm is set on.
namespace Android.App
{
	public enum AlarmType
	{
		RtcWakeup = 0,
		Rtc = 1,
		ElapsedRealtimeWakeup = 2,
		ElapsedRealtime = 3,
	}
}
