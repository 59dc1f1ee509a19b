/*
 * Cursor priority levels, used as slot indexes in RxUICursor; higher values win.
 */
using _root;

using game.ui.core;

namespace game.ui.core
{
	public class RxUICursorPriority : Object
	{
		public const int LOW = 0;
		public const int MEDIUM = 1;
		public const int HIGH = 2;

		public RxUICursorPriority()
		{}
	}
}
