using _root;

namespace game.asset
{
	/// <summary>
	/// State of one streamed slice image of the virtual texture: which slice and texture type it
	/// holds, and whether its last load succeeded (cleared when a load starts).
	/// </summary>
	public class RxVirtualTextureCallback : _root.Object
	{
		public bool m_success;
		public uint m_sliceIndex;
		public uint m_textureType;

		public RxVirtualTextureCallback(uint sliceIndex, uint textureType)
		{
			m_success = false;
			m_sliceIndex = sliceIndex;
			m_textureType = textureType;
		}
	}
}
