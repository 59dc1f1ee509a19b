// Stands in for the PlayScript runtime (flash API): flash.ui Keyboard (key codes), Mouse,
// MouseCursor and MouseCursorData. There is no pointer to draw: Mouse keeps the cursor
// name, whether it is shown, and the cursors registered under a name.
using System.Collections.Generic;
using flash.geom;

namespace flash.ui
{
	public static class Keyboard
	{
		public const uint A = 65;
		public const uint C = 67;
		public const uint E = 69;
		public const uint F = 70;
		public const uint G = 71;
		public const uint I = 73;
		public const uint L = 76;
		public const uint M = 77;
		public const uint P = 80;
		public const uint Q = 81;
		public const uint R = 82;
		public const uint S = 83;
		public const uint V = 86;
		public const uint W = 87;
		public const uint X = 88;
		public const uint Z = 90;
		public const uint NUMBER_1 = 49;
		public const uint NUMBER_2 = 50;
		public const uint NUMBER_3 = 51;
		public const uint NUMBER_4 = 52;
		public const uint NUMBER_5 = 53;
		public const uint CONTROL = 17;
		public const uint SHIFT = 16;
		public const uint ENTER = 13;
		public const uint SPACE = 32;
		public const uint TAB = 9;
		public const uint LEFT = 37;
		public const uint UP = 38;
		public const uint RIGHT = 39;
		public const uint DOWN = 40;
		public const uint BACK = 16777238;
	}

	/// <summary>
	/// Flash's MouseCursor also defines HAND and IBEAM; in this stub they exist only as the
	/// literals "hand" and "ibeam" that the cursor setter accepts.
	/// </summary>
	public static class MouseCursor
	{
		public const string ARROW = "arrow";
		public const string AUTO = "auto";
		public const string BUTTON = "button";
	}

	public class MouseCursorData
	{
		public _root.Vector<flash.display.BitmapData> data;
		public Point hotSpot = new Point();
	}

	public static class Mouse
	{
		private static readonly Dictionary<string, MouseCursorData> s_cursors = new Dictionary<string, MouseCursorData>();
		private static string s_cursor = MouseCursor.AUTO;
		private static bool s_visible = true;

		/// <summary>The cursor shown: one of MouseCursor or a registered name.</summary>
		public static string cursor
		{
			get { return s_cursor; }
			set
			{
				if (value != MouseCursor.ARROW && value != MouseCursor.AUTO && value != MouseCursor.BUTTON &&
					value != "hand" && value != "ibeam" && (value == null || !s_cursors.ContainsKey(value)))
				{
					throw new _root.ArgumentError("Error #2008: Parameter cursor must be one of the accepted values.", 2008);
				}
				s_cursor = value;
			}
		}

		/// <summary>
		/// This only records a flag, whereas Flash hides the system pointer.
		/// </summary>
		public static void hide()
		{
			s_visible = false;
		}

		public static void show()
		{
			s_visible = true;
		}

		public static void registerCursor(string name, MouseCursorData cursor)
		{
			if (cursor == null || cursor.data == null || cursor.data.length == 0)
			{
				throw new _root.ArgumentError("Error #2007: Parameter cursor must be non-null.", 2007);
			}
			s_cursors[name] = cursor;
		}
	}
}
