/*
 * Hosts a PlayScript game in an Android activity. Creation logs some environment variables, fixes
 * thread pool and HTTP connection limits, queues unobserved task exceptions onto
 * NativeApplication, creates a NativeActivity helper, sends Console output to the Android log,
 * initializes platform extensions and then shows a full-screen GLView1 running RxMainMobile. Pause
 * and resume are forwarded to the helper, the view and NativeApplication. Local notifications are
 * alarms that broadcast to LocalNotificationReceiver, and push notifications arriving as new
 * intents are parsed from JSON and passed to the push manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Threading.Tasks;
using System.IO;
using System.Net;
using System.Threading;
using System.Diagnostics;

using PlayScript.Expando;

using flash.display;
using flash.events;

using PlayScript;


using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using _root;


using Android.Content.PM;
using flash.utils;
using playscript.android;


namespace com.torvator.elrato.shared
{
	/// <summary>
	/// Listing orientation, keyboard and screenSize in ConfigurationChanges makes Android call
	/// OnConfigurationChanged instead of recreating the activity and its GL view.
	/// </summary>
	[Activity (
		Label = "APP SECOND LABEL",
	Icon = "@drawable/icon",
		ConfigurationChanges = "orientation|keyboard|keyboardHidden|screenSize",
		ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public  class MainActivity: PlayScriptActivity
	{
		GLView1 view;
		NativeActivity nativeActivity;

		/// <summary>
		/// The base method is never called, so Back does not finish the activity. The flag is
		/// cleared on every press, so setting it suppresses exactly one press.
		/// </summary>
		public override void OnBackPressed()
		{
			if (!s_swallowBackButtonPress)
			{
				view.OnBackButtonPressed();
			}

			s_swallowBackButtonPress = false;
		}


		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			Console.WriteLine ("MainActivity OnCreate");

			IDictionary<string, string> Variables = Java.Lang.JavaSystem.Getenv();
   		 	string[] varNames = { "MONO_GC_PARAMS", "HOME", "TMPDIR", "MONO_LOG_LEVEL" };
    		varNames.ToList().ForEach(v =>
        	{
            string value;
            if (Variables.TryGetValue(v, out value))
            {
                Console.WriteLine(v + ": " + value);
            }              
        	});
			
			// Equal min and max fix the pool at 12 worker and 8 completion-port threads. The Set
			// calls report rejection only through their return value, so the Get calls log the
			// limits actually in force.
			ThreadPool.SetMaxThreads(12, 8);
			ThreadPool.SetMinThreads(12, 8);
			int workerThreads, completionPortThreads;
			ThreadPool.GetMaxThreads(out workerThreads, out completionPortThreads);
			Console.WriteLine("INFO: max threads: "+workerThreads+" "+completionPortThreads);
			ThreadPool.GetMinThreads(out workerThreads, out completionPortThreads);
			Console.WriteLine("INFO: min threads: "+workerThreads+" "+completionPortThreads);
			// Caps concurrent HTTP connections per endpoint at 16.
			ServicePointManager.DefaultConnectionLimit = 16;
			Console.WriteLine("INFO: DefaultConnectionLimit: "+ServicePointManager.DefaultConnectionLimit);

			TaskScheduler.UnobservedTaskException += (object sender, UnobservedTaskExceptionEventArgs eventArgs) =>
			{
				// Marking the exception observed keeps the runtime from escalating it.
				eventArgs.SetObserved();
				// The handler returns true for every inner exception, so Handle rethrows nothing.
				// Each inner exception is queued as its own action, so it is dispatched wherever
				// NativeApplication drains its queue, not on the thread raising the event.
				eventArgs.Exception.Handle((ex) =>
				{
					Action dispatchUnobservedExceptionAction = () =>
					{
						flash.desktop.NativeApplication.dispatchUnobservedException(ex);
					};
					
					flash.desktop.NativeApplication.enqueueAction(dispatchUnobservedExceptionAction);
					
					return true;
				});
			};


 			// The helper gets the same bundle, and OnPause and OnResume forward to it as well.
 			nativeActivity = new _root.NativeActivity (this);
			nativeActivity.OnCreate(bundle);

			// Console output before this line, including the thread-limit logs, goes to the
			// default stdout. From here on it goes through LogWriter.
			Console.SetOut (new LogWriter ());

			ANE.RxGooglePlayStoreImpl.Init(this);
			ANE.GooglePlayServices_Droid.Init();
			ANE.Facebook_Droid.Init();
			ANE.AdjustIO_Droid.Init();
			game.core.Platform101XPWrapper.Init();
			engine.samsung.RxInAppPurchasing_SamsungImpl.Init();
			game.ui3d.core.RxTextInputProxy_Droid.Init();

				
				var activityInfo = PackageManager.GetActivityInfo(this.ComponentName, PackageInfoFlags.Activities | PackageInfoFlags.MetaData);
				var metaData = activityInfo.MetaData;
				
				// The view is given the activity and the RxMainMobile type, and it fills its
				// parent in both dimensions.
				view = new GLView1 (this, typeof(_root.RxMainMobile));
				var layoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
				view.LayoutParameters = layoutParams;
				SetContentView (view);
		}

		protected override void OnNewIntent (Intent intent)
		{
			base.OnNewIntent (intent);

			if (intent != null && intent.Extras != null)
			{
				string type = intent.Extras.GetString("type");
				// Only "push" intents are processed. The "data" extra must parse into an
				// ExpandoObject, or the cast throws. A null conversion result is skipped.
				if (type == "push")
				{
					// Same as IOS version, notification data is a JSON string
					string notificationJson = intent.Extras.GetString("data");
					
					if (notificationJson != null)
					{
						ExpandoObject notification =	(ExpandoObject) MiniJson.Json.Parse(notificationJson, false);
						Dictionary notificationDictionary = playscript.utils.CollectionConverter.ConvertExpandoToFLDictionary(notification);
						
						if (notificationDictionary != null)
						{
							device.PushNotificationManager.SharedManager.ProcessNotification(notificationDictionary);
						}
					}
				}
				else if (type == "local")
				{
					// Nothing to do, local notifications only display a dialog
				}
			}
		}
		
		/// <summary>
		/// The notification id doubles as the PendingIntent request code. Scheduling the same id
		/// again updates the stored extras, and the alarm replaces the earlier one for that intent.
		/// The time is wall-clock milliseconds, and the alarm wakes the device.
		/// </summary>
		public override void ScheduleNotification(int id, long when, string title, string message, string type, string dataAsJson)
		{
			var intent = new Intent(this, typeof(ElraTo_Android.LocalNotificationReceiver));
			intent.PutExtra("title", title);
			intent.PutExtra("message", message);
			intent.PutExtra("id", id);
			intent.PutExtra("type", type);
			if (dataAsJson != null)
			{
				intent.PutExtra("data", dataAsJson);
			}
			intent.PutExtra("componentName", (IParcelable)this.ComponentName);

			var pendingIntent = PendingIntent.GetBroadcast(this, id, intent, PendingIntentFlags.UpdateCurrent);
			var alarmManager = (AlarmManager)GetSystemService(Context.AlarmService);
			alarmManager.Set(AlarmType.RtcWakeup, when, pendingIntent);
		}
		
		/// <summary>
		/// PendingIntent matching ignores extras, so the same receiver class and request code id
		/// are what find the alarm to cancel.
		/// </summary>
		public override void CancelNotification(int id, long when, string title, string message) 
		{
			var intent = new Intent(this, typeof(ElraTo_Android.LocalNotificationReceiver));
			intent.PutExtra("title", title);
			intent.PutExtra("message", message);
			intent.PutExtra("id", id);
			intent.PutExtra("componentName", (IParcelable)this.ComponentName);

			var pendingIntent = PendingIntent.GetBroadcast(this, id, intent, 0);
			var alarmManager = (AlarmManager)GetSystemService(Context.AlarmService);
			alarmManager.Cancel(pendingIntent);
		}
		protected override void OnDestroy() 
		{
			base.OnDestroy ();
			Console.WriteLine ("MainActivity OnDestroy");			
			ANE.RxGooglePlayStore.instance.OnDestroy();
		}

		protected override void OnStart() 
		{
			base.OnStart ();
			Console.WriteLine ("MainActivity OnStart");
		}

		protected override void OnStop() 
		{
			base.OnStop ();
			Console.WriteLine ("MainActivity OnStop");
		}

		protected override void OnPause() 
		{
			base.OnPause ();

			// The helper, then the view, then the NativeApplication pause event. OnResume follows
			// the same order, passing false.
			nativeActivity.OnPause();

			Console.WriteLine ("MainActivity OnPause");
			view.Pause();
			flash.desktop.NativeApplication.DispatchPauseEvent(true);
		}

		protected override void OnResume() 
		{
			base.OnResume ();

			nativeActivity.OnResume();

			Console.WriteLine ("MainActivity OnResume");
			view.Resume();
			flash.desktop.NativeApplication.DispatchPauseEvent(false);
		}

		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
			Console.WriteLine ("MainActivity OnConfigurationChanged");
			// The orientation is logged as its integer enum value.
			Console.WriteLine ("orientation: " + (int)newConfig.Orientation);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// Facebook gets the result only while a session is active. The Google extensions
			// receive every result whatever the request code.
			var activeSession = Xamarin.Facebook.Session.ActiveSession;
			if (activeSession != null)
			{
				activeSession.OnActivityResult(this, requestCode, (int)resultCode, data);
			}

			ANE.GooglePlayServices_Droid.OnActivityResult(this, requestCode, resultCode, data);
			ANE.RxGooglePlayStoreImpl.OnActivityResult(this, requestCode, resultCode, data);
		}
	}
	

	/// <summary>
	/// Discards strings passed to Write and WriteLine. Encoding creates a new ASCIIEncoding on each
	/// get.
	/// </summary>
	internal class NullWriter: TextWriter
	{
		public override Encoding Encoding
		{
			get {
				return new ASCIIEncoding();
			}
		}

		public override void WriteLine(string message)
		{
		}

		public override void Write(string message)
		{
		}
	}

	// Redirect stdout from native code logs
	internal class LogWriter: TextWriter
	{
		public override Encoding Encoding
		{
			get {
				return new ASCIIEncoding();
			}
		}
		
		/// <summary>
		/// Complete lines are logged under the "elrato" tag and partial writes under
		/// "elrato-write", so one line written in pieces can appear under both tags.
		/// </summary>
		public override void WriteLine(string message)
		{
			Android.Util.Log.Debug("elrato", message);
		}
		
		public override void Write(string message)
		{
			Android.Util.Log.Debug("elrato-write", message);
		}
	}

}
