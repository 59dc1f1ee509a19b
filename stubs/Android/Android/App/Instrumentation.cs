// Stand-in for Android.App.Instrumentation of Mono.Android (Xamarin.Android): what the system (here the host or a
// test) uses to create an activity and drive its lifecycle.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public class Instrumentation : Java.Lang.Object
	{
		public Activity NewActivity(Type activityType, Intent intent)
		{
			var activity = (Activity)Activator.CreateInstance(activityType);
			activity.Intent = intent ?? new Intent(activity, activityType);
			return activity;
		}

		public void CallActivityOnCreate(Activity activity, Bundle icicle) { activity.PerformCreate(icicle); }
		public void CallActivityOnStart(Activity activity) { activity.PerformStart(); }
		public void CallActivityOnResume(Activity activity) { activity.PerformResume(); }
		public void CallActivityOnPause(Activity activity) { activity.PerformPause(); }
		public void CallActivityOnStop(Activity activity) { activity.PerformStop(); }
		public void CallActivityOnDestroy(Activity activity) { activity.PerformDestroy(); }
		public void CallActivityOnNewIntent(Activity activity, Intent intent) { activity.PerformNewIntent(intent); }
	}
}
