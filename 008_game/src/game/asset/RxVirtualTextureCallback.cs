using _root;

namespace game.asset
{
	/// <summary>
	/// State of one streamed slice image of the virtual texture: whether its last load succeeded
	/// (cleared when a load starts).
	/// </summary>
	public class RxVirtualTextureCallback : _root.Object
	{
		public bool m_success;

		public RxVirtualTextureCallback()
		{
			m_success = false;
		}
	}
}
