// Part of the host: stands in for the Android alert window that shows the game's native dialogs (_root.NativeDialog):
// a box across the middle of the 720x1280 screen with its buttons side by side along its bottom edge. Each dialog the
// game opens is written to the log with where its buttons are; a tap on a button of the dialog on top presses it
// (the device input hands taps here first: Tap), and a tap elsewhere on the screen goes nowhere while it is open.
using System;
using System.Collections.Generic;
using System.IO;

namespace Host
{
	static class NativeDialogs
	{
		const float Left = 60, Width = 600, ButtonTop = 700, ButtonBottom = 780;

		static readonly List<_root.NativeDialog> s_open = new List<_root.NativeDialog>();

		/// <summary>Shows the game's native dialogs from now on (on the main thread, as the game opens them).</summary>
		public static void Start(TextWriter console)
		{
			_root.NativeDialog.Shown += dialog =>
			{
				lock (s_open)
					s_open.Add(dialog);
				int count = Buttons(dialog);
				string buttons = "";
				for (int i = 0; i < count; i++)
					buttons += (i > 0 ? ", " : "") + "\"" + dialog.Buttons[i] + "\" at " + (int)(Left + Width * (i + 0.5f) / count) + " " + (int)((ButtonTop + ButtonBottom) / 2);
				console.WriteLine("Host: dialog \"" + dialog.Title + "\": " + dialog.Message + (count > 0 ? " [" + buttons + "]" : ""));
			};
		}

		/// <summary>A tap at (x, y): true when a native dialog is open, which takes it (pressing the button under it).</summary>
		public static bool Tap(float x, float y)
		{
			_root.NativeDialog dialog;
			lock (s_open)
			{
				s_open.RemoveAll(open => open.Closed);
				if (s_open.Count == 0)
					return false;
				dialog = s_open[s_open.Count - 1];
			}
			int count = Buttons(dialog);
			if (count > 0 && y >= ButtonTop && y < ButtonBottom && x >= Left && x < Left + Width)
			{
				lock (s_open)
					s_open.Remove(dialog);
				dialog.Press((int)((x - Left) * count / Width));
			}
			return true;
		}

		static int Buttons(_root.NativeDialog dialog)
		{
			return dialog.Buttons == null ? 0 : (int)dialog.Buttons.length;
		}
	}
}
