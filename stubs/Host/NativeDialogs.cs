// Part of the host: stands in for the Android alert window that shows the game's native dialogs (_root.NativeDialog):
// a box across the middle of the 720x1280 screen with its buttons side by side along its bottom edge. The device
// input writes each dialog to the log with where its buttons are (Describe), and a tap while one is open goes to it:
// on a button it presses that button, elsewhere it does nothing (the window is modal).
namespace Host
{
	static class NativeDialogs
	{
		const float Left = 60, Width = 600, ButtonTop = 700, ButtonBottom = 780;

		/// <summary>The dialog's buttons with their places, as the log shows them: ["OK" at 360 740].</summary>
		public static string Describe(_root.NativeDialog dialog)
		{
			int count = Count(dialog);
			string buttons = "";
			for (int i = 0; i < count; i++)
				buttons += (i > 0 ? ", " : "") + "\"" + dialog.Buttons[i] + "\" at " + (int)(Left + Width * (i + 0.5f) / count) + " " + (int)((ButtonTop + ButtonBottom) / 2);
			return count > 0 ? " [" + buttons + "]" : "";
		}

		/// <summary>A tap at (x, y) on the open dialog: the button under it is pressed.</summary>
		public static void Tap(_root.NativeDialog dialog, float x, float y)
		{
			int count = Count(dialog);
			if (count > 0 && y >= ButtonTop && y < ButtonBottom && x >= Left && x < Left + Width)
				dialog.Press((int)((x - Left) * count / Width));
		}

		static int Count(_root.NativeDialog dialog)
		{
			return dialog.Buttons == null ? 0 : (int)dialog.Buttons.length;
		}
	}
}
