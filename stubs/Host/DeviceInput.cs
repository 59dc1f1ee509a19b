// Part of the host: stands in for the device's touch screen, back key and soft keyboard, and for Android handing
// their events to the activity on the main thread (posted to its looper, so each runs before the next frame).
// The input is read from standard input, a line at a time as it comes, on a thread of its own:
//
//   tap X Y                a finger down and, a moment later, up at screen pixel (X, Y)
//   drag X1 Y1 X2 Y2       a finger down at (X1, Y1), moved over a few frames to (X2, Y2), up
//   back                   the back key: to an open native dialog (cancels it, when it can be), else to the focused
//                          view first (OnKeyPreIme), then the activity's OnBackPressed
//   text WORDS             typed into the focused text field a key at a time, then its done key (the editor action)
//   notification ID        a finger on the notification ID in the status bar (once the app is left and it is shown):
//                          its content intent is sent, which starts the app
//
// The end of the input changes nothing: the app keeps running. A native dialog the game opens is shown as a line, and
// while it is open a tap in its box goes to it (NativeDialogs).
using System;
using System.IO;
using System.Threading;
using Android.Views;
using Android.Widget;

namespace Host
{
	static class DeviceInput
	{
		const int DragMoves = 10;
		const int FrameMilliseconds = 17;

		static Android.App.Activity s_activity;
		static SynchronizationContext s_mainThread;
		static TextWriter s_console;
		static _root.NativeDialog s_dialog;
		/// <summary>Where each line goes: this app, or the app started over in a new process.</summary>
		static Action<string> s_take = Take;
		/// <summary>Set when the input ends.</summary>
		public static readonly ManualResetEventSlim Ended = new ManualResetEventSlim();

		/// <summary>Starts reading the device's input for the activity.</summary>
		public static void Start(Android.App.Activity activity, SynchronizationContext mainThread, TextWriter console)
		{
			s_activity = activity;
			s_mainThread = mainThread;
			s_console = console;
			_root.NativeDialog.Shown += dialog =>
			{
				s_dialog = dialog;
				s_console.WriteLine("Host: dialog \"" + dialog.Title + "\": " + dialog.Message + NativeDialogs.Describe(dialog));
			};
			var reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
					s_take(line);
				Ended.Set();
			});
			reader.IsBackground = true;
			reader.Name = "input";
			reader.Start();
		}

		/// <summary>From now on the input goes to the app started over (its standard input).</summary>
		public static void HandOn(TextWriter startedOver)
		{
			s_take = line =>
			{
				startedOver.WriteLine(line);
				startedOver.Flush();
			};
		}

		static void Take(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			var at = new float[words.Length - 1];
			bool numbers = true;
			for (int i = 1; i < words.Length; i++)
				numbers &= float.TryParse(words[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out at[i - 1]);
			bool tap = words[0] == "tap" && at.Length == 2 && numbers;
			bool drag = words[0] == "drag" && at.Length == 4 && numbers;
			bool back = words[0] == "back" && at.Length == 0;
			bool text = words[0] == "text" && at.Length > 0;
			bool notification = words[0] == "notification" && at.Length == 1 && numbers;
			if (!tap && !drag && !back && !text && !notification)
			{
				s_console.WriteLine("Host: not an input line (tap X Y, drag X1 Y1 X2 Y2, back, text WORDS, notification ID): " + line);
				return;
			}
			s_console.WriteLine("Host: input " + line.Trim());
			if (tap && s_dialog != null && s_dialog.IsOpen && NativeDialogs.Holds(at[0], at[1]))
			{
				_root.NativeDialog dialog = s_dialog;
				OnMainThread(() => NativeDialogs.Tap(dialog, at[0], at[1]));
			}
			else if (tap)
			{
				Touch(MotionEventActions.Down, at[0], at[1]);
				Thread.Sleep(6 * FrameMilliseconds);
				Touch(MotionEventActions.Up, at[0], at[1]);
			}
			else if (drag)
			{
				Touch(MotionEventActions.Down, at[0], at[1]);
				for (int i = 1; i <= DragMoves; i++)
				{
					Thread.Sleep(FrameMilliseconds);
					Touch(MotionEventActions.Move, at[0] + (at[2] - at[0]) * i / DragMoves, at[1] + (at[3] - at[1]) * i / DragMoves);
				}
				Thread.Sleep(FrameMilliseconds);
				Touch(MotionEventActions.Up, at[2], at[3]);
			}
			else if (notification)
			{
				var notifications = (Android.App.NotificationManager)s_activity.GetSystemService(Android.Content.Context.NotificationService);
				Android.App.Notification shown;
				if (!notifications.ActiveNotifications.TryGetValue((int)at[0], out shown))
					s_console.WriteLine("Host: no notification " + (int)at[0] + " is shown");
				else
				{
					if ((shown.Flags & Android.App.NotificationFlags.AutoCancel) != 0)
						notifications.Cancel((int)at[0]);
					shown.ContentIntent.Send();
				}
			}
			else if (back)
			{
				OnMainThread(() =>
				{
					View focused = s_activity.CurrentFocus;
					if (s_dialog != null && s_dialog.IsOpen)
						s_dialog.Press(-1);
					else if (focused == null || !focused.OnKeyPreIme(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back)))
						s_activity.OnBackPressed();
				});
			}
			else
			{
				string typed = line.Trim().Substring("text".Length).Trim();
				OnMainThread(() => Type(typed));
			}
		}

		/// <summary>Hands the touch to the activity; after a finger's lift waits (at most a second) until the app has run a frame
		/// with it, so that the next line's touch does not come in the same frame (on a device the finger is up in between).</summary>
		static void Touch(MotionEventActions action, float x, float y)
		{
			long now = Environment.TickCount64;
			MotionEvent touch = MotionEvent.Obtain(now, now, action, x, y, MetaKeyStates.None);
			OnMainThread(() => s_activity.DispatchTouchEvent(touch));
			if (action == MotionEventActions.Up)
			{
				var framed = new ManualResetEventSlim();
				OnMainThread(() => OnMainThread(framed.Set));
				framed.Wait(1000);
			}
		}

		/// <summary>Types the text into the focused text field a key at a time, each over the selection, then presses done.</summary>
		static void Type(string typed)
		{
			var field = s_activity.CurrentFocus as EditText;
			if (field == null)
			{
				s_console.WriteLine("Host: no text field has focus; typed nothing");
				return;
			}
			foreach (char key in typed)
			{
				Android.Text.IEditable text = field.EditableText;
				int start = Math.Min(Math.Min(field.SelectionStart, field.SelectionEnd), text.Length());
				int end = Math.Min(Math.Max(field.SelectionStart, field.SelectionEnd), text.Length());
				int length = text.Length();
				text.Replace(start, end, new Java.Lang.String(key.ToString()), 0, 1);
				field.SetSelection(start + text.Length() - length + (end - start));
			}
			field.OnEditorAction(Android.Views.InputMethods.ImeAction.Done);
		}

		static void OnMainThread(Action action)
		{
			s_mainThread.Post(_ => action(), null);
		}
	}
}
