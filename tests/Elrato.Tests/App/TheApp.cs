using Android.App;
using com.torvator.elrato.shared;

namespace Elrato.Tests.App
{
	/// <summary>
	/// Starts and ends the app's activity the way Android (and stubs/Host) does, through Instrumentation.
	/// </summary>
	static class TheApp
	{
		public static readonly Instrumentation Instrumentation = new Instrumentation();

		public static MainActivity Create()
		{
			var activity = (MainActivity)Instrumentation.NewActivity(typeof(MainActivity), null);
			Instrumentation.CallActivityOnCreate(activity, null);
			return activity;
		}

		/// <summary>Destroys the activity and runs what that queued (the store's disconnect), as the next frame would.</summary>
		public static void Destroy(MainActivity activity)
		{
			Instrumentation.CallActivityOnDestroy(activity);
			flash.desktop.NativeApplication.RunQueuedActions();
		}
	}
}
