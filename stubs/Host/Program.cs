// Stands in for Android starting the app (the launcher, the activity manager and the GL render thread):
// it takes the package name from the app's manifest, creates the launcher activity (MainActivity) with a
// launch intent, runs OnCreate, OnStart and OnResume, then runs the frames of the view the activity set as
// its content (GLView1), 60 a second, until the activity finishes or the given number of frames has run;
// either way the activity is then paused, stopped and destroyed (at the frame count, as when the user leaves).
// The game's log is the app's log, on standard output; the device's input comes on standard input (DeviceInput).
// Killing the process (Process.KillProcess) ends the program as it ends the app; a restart asked for by the game
// starts the program again for the frames left, and hands it the input. Once the app is left, while a notification
// is shown and the input goes on, a tap on it (DeviceInput: notification ID) starts the program again with the
// notification's launch intent (its string extras given as --extra NAME VALUE), as Android starts the activity.
//
//   Host [frames] [--extra NAME VALUE ...]     (no frames: run until the game quits)
//
// The app's assets are read from PLAYSCRIPT_APP_DIR, by default the assets folder beside the program (a
// copy of 007_ANE/Assets); its own files go to PLAYSCRIPT_STORAGE.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using com.torvator.elrato.shared;

namespace Host
{
	public static class Program
	{
		const double FrameMilliseconds = 1000.0 / 60;

		public static int Main(string[] args)
		{
			long frames = args.Length > 0 && args[0] != "--extra" ? long.Parse(args[0]) : long.MaxValue;
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYSCRIPT_APP_DIR")))
				Environment.SetEnvironmentVariable("PLAYSCRIPT_APP_DIR", Path.Combine(AppContext.BaseDirectory, "assets"));
			TextWriter console = Console.Out;

			string packageName = (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root.Attribute("package");
			Context.SetPackageName(packageName);

			// A URL the game opens (navigateToURL) goes to Android as a view intent, for the browser or the store's app.
			flash.net.navigateToURL_fn.Handler = (url, window) => console.WriteLine("Host: intent android.intent.action.VIEW " + url);

			var looper = new MainLooper();
			SynchronizationContext.SetSynchronizationContext(looper);

			bool restart = false;
			_root.NativeActivity.RestartRequested += () => restart = true;

			var instrumentation = new Android.App.Instrumentation();
			Intent launch = Intent.MakeMainActivity(new ComponentName(packageName, typeof(MainActivity).FullName));
			for (int i = Array.IndexOf(args, "--extra"); i >= 0 && i + 2 < args.Length; i += 3)
				launch.PutExtra(args[i + 1], args[i + 2]);
			Android.App.Activity activity = instrumentation.NewActivity(typeof(MainActivity), launch);
			instrumentation.CallActivityOnCreate(activity, null);
			instrumentation.CallActivityOnStart(activity);
			instrumentation.CallActivityOnResume(activity);
			DeviceInput.Start(activity, looper, console);

			long frame = RunFrames(activity, looper, ran => ran < frames && !activity.IsFinishing);

			bool finished = activity.IsFinishing;
			if (finished)
				console.WriteLine("Host: the activity finished after " + frame + " frames");
			else
				// The frame count is reached: the user leaves the app, and Android pauses, stops and destroys the activity.
				console.WriteLine("Host: " + frame + " frames run");
			instrumentation.CallActivityOnPause(activity);
			instrumentation.CallActivityOnStop(activity);
			instrumentation.CallActivityOnDestroy(activity);
			// A tap on a notification starts the activity from here on, before the notification is posted.
			Intent tapped = null;
			var started = new ManualResetEventSlim();
			Android.App.Activity.Starting = (type, intent) =>
			{
				tapped = intent;
				started.Set();
			};
			// With the app left, the device's alarm clock sends the alarms now due (a local notification is posted).
			((Android.App.AlarmManager)activity.GetSystemService(Context.AlarmService)).DeliverDue();
			if (finished && restart)
				return StartAgain(frames == long.MaxValue ? null : (frames - frame).ToString());
			WaitForNotificationTap(activity, started);
			if (tapped != null)
				return StartAgain(frames == long.MaxValue ? null : frames.ToString(), tapped.Extras);
			return 0;
		}

		/// <summary>
		/// Runs the frames of the view the activity set as its content, 60 a second, each after what was posted to
		/// the main thread, while go (given the frames run so far) holds; returns how many frames ran.
		/// </summary>
		public static long RunFrames(Android.App.Activity activity, MainLooper looper, Func<long, bool> go)
		{
			var content = (ViewGroup)activity.FindViewById(Android.Resource.Id.Content);
			var view = (GLView1)content.GetChildAt(0);
			var clock = Stopwatch.StartNew();
			long frame = 0;
			while (go(frame))
			{
				looper.RunPosted();
				view.RenderFrame();
				frame++;
				double wait = frame * FrameMilliseconds - clock.Elapsed.TotalMilliseconds;
				if (wait > 0)
					Thread.Sleep(TimeSpan.FromMilliseconds(wait));
			}
			return frame;
		}

		/// <summary>
		/// The main thread's message queue, as Android's Looper gives it to the UI thread: what is posted
		/// to it from any thread (an await's continuation ...) runs on the main thread before the next frame.
		/// </summary>
		public sealed class MainLooper : SynchronizationContext
		{
			readonly System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)> m_posted = new System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)>();

			public override void Post(SendOrPostCallback d, object state)
			{
				m_posted.Enqueue((d, state));
			}

			public void RunPosted()
			{
				for (int n = m_posted.Count; n > 0 && m_posted.TryDequeue(out var item); n--)
					item.Item1(item.Item2);
			}
		}

		/// <summary>
		/// While a notification is shown and the input goes on, waits for the user to tap one (started is set when its tap
		/// starts the activity), or for the input to end.
		/// </summary>
		static void WaitForNotificationTap(Android.App.Activity activity, ManualResetEventSlim started)
		{
			var notifications = (Android.App.NotificationManager)activity.GetSystemService(Context.NotificationService);
			if (notifications.ActiveNotifications.Count > 0 || started.IsSet)
				WaitHandle.WaitAny(new[] { started.WaitHandle, DeviceInput.Ended.WaitHandle });
		}

		/// <summary>Starts this program again in a new process (the app started over, with the extras of its launch intent) and waits for it.</summary>
		static int StartAgain(string frames, Android.OS.Bundle extras = null)
		{
			string program = Environment.ProcessPath;
			var start = new ProcessStartInfo(program);
			if (Path.GetFileNameWithoutExtension(program) == "dotnet")
				start.ArgumentList.Add(typeof(Program).Assembly.Location);
			if (frames != null)
				start.ArgumentList.Add(frames);
			foreach (string name in extras == null ? new string[0] : extras.KeySet())
			{
				if (extras.GetString(name) == null)
					continue;
				start.ArgumentList.Add("--extra");
				start.ArgumentList.Add(name);
				start.ArgumentList.Add(extras.GetString(name));
			}
			start.RedirectStandardInput = true;
			using (Process process = Process.Start(start))
			{
				DeviceInput.HandOn(process.StandardInput);
				process.WaitForExit();
				return process.ExitCode;
			}
		}
	}
}
