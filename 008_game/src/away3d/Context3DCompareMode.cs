using _root;

namespace away3d
{
	/// <summary>
	/// Depth compare mode numbers in the numbering of Stage3DProxy.COMPARE_MODE_*.
	/// </summary>
	public static class Context3DCompareMode
	{
		public const uint ALWAYS = Stage3DProxy.COMPARE_MODE_ALWAYS;
	}
}
