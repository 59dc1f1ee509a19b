// Stands in for the PlayScript runtime (Android host): playscript.android.PlayScriptActivity,
// the Activity an application's main activity derives from. It carries the back-button swallow
// flag the game sets while a text field has the keyboard, and the local notification hooks that
// the application's activity implements for its platform.
using System;
using Android.App;

namespace playscript.android
{
	public class PlayScriptActivity : Activity
	{
		/// <summary>Set to have the next back press ignored; the activity clears it on each press.</summary>
		public static bool s_swallowBackButtonPress;

		/// <summary>Schedules a local notification with id for when (milliseconds since 1970); the application's activity does it.</summary>
		public virtual void ScheduleNotification(int id, long when, string title, string message, string type, string dataAsJson)
		{
		}

		/// <summary>Cancels the local notification with id; the application's activity does it.</summary>
		public virtual void CancelNotification(int id, long when, string title, string message)
		{
		}

		/// <summary>Hands a result meant for this activity on (from the runtime's own activity).</summary>
		internal void DeliverActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
		{
			OnActivityResult(requestCode, resultCode, data);
		}
	}
}
