using game.ui.core;

namespace game.constants
{
	/// <summary>
	/// Cursor states for roll-over cursors, as RxUICursor names them.
	/// </summary>
	public class RxCursorConstants : _root.Object
	{
		public const string INTERACTIVE = RxUICursor.INTERACTIVE;

		public RxCursorConstants()
		{
		}
	}
}
