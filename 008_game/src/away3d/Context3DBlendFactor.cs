using _root;

namespace away3d
{
	/// <summary>
	/// Blend factor numbers in the numbering of Stage3DProxy.BLEND_FACTOR_*, for SetBlendFactors and
	/// material pass blend modes.
	/// </summary>
	public static class Context3DBlendFactor
	{
		public const uint ONE = Stage3DProxy.BLEND_FACTOR_ONE;
		public const uint ONE_MINUS_SOURCE_ALPHA = Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA;
		public const uint SOURCE_ALPHA = Stage3DProxy.BLEND_FACTOR_SOURCE_ALPHA;
	}
}
