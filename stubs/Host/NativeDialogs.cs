// Part of the host: stands in for the Android alert window that shows the game's native dialogs (_root.NativeDialog):
// a box across the middle of the 720x1280 screen (x 60-660, y 500-780) with its buttons side by side along its bottom
// edge. The device input writes each dialog to the log with where its buttons are (Describe); a tap in the box while
// one is open goes to it (on a button it presses that button), a tap outside the box goes on to the app.
namespace Host
{
	static class NativeDialogs
	{
		const float Left = 60, Width = 600, Top = 500, ButtonTop = 700, ButtonBottom = 780;

		/// <summary>The dialog's buttons with their places, as the log shows them: ["OK" at 360 740].</summary>
		public static string Describe(_root.NativeDialog dialog)
		{
			int count = Count(dialog);
			string buttons = "";
			for (int i = 0; i < count; i++)
				buttons += (i > 0 ? ", " : "") + "\"" + dialog.Buttons[i] + "\" at " + (int)(Left + Width * (i + 0.5f) / count) + " " + (int)((ButtonTop + ButtonBottom) / 2);
			return count > 0 ? " [" + buttons + "]" : "";
		}

		/// <summary>Whether (x, y) is in the dialog's box.</summary>
		public static bool Holds(float x, float y)
		{
			return x >= Left && x < Left + Width && y >= Top && y < ButtonBottom;
		}

		/// <summary>A tap at (x, y) in the open dialog's box: the button under it is pressed.</summary>
		public static void Tap(_root.NativeDialog dialog, float x, float y)
		{
			int count = Count(dialog);
			if (count > 0 && y >= ButtonTop && Holds(x, y))
				dialog.Press((int)((x - Left) * count / Width));
		}

		static int Count(_root.NativeDialog dialog)
		{
			return dialog.Buttons == null ? 0 : (int)dialog.Buttons.length;
		}
	}
}
