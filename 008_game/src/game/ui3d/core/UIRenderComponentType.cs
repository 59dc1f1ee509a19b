using _root;
using game.ui3d.graphics.utils;

namespace game.ui3d.core
{
	/// <summary>
	/// Sprite types of UI render components, the same numbers as RxUIGPUSpriteInfo.TYPE_*.
	/// </summary>
	public enum UIRenderComponentType : uint
	{
		TYPE_TEXT = RxUIGPUSpriteInfo.TYPE_TEXT
	}
}
