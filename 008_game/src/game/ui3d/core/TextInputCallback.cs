namespace game.ui3d.core
{
	/// <summary>
	/// Called by a native text input on enter and on focus out.
	/// </summary>
	public delegate void TextInputCallback();
}
