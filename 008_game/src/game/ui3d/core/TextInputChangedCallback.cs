namespace game.ui3d.core
{
	/// <summary>
	/// Called by a native text input with its whole text after every edit.
	/// </summary>
	public delegate void TextInputChangedCallback(string text);
}
