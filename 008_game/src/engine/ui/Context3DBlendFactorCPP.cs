using _root;

namespace engine.ui
{
	/// <summary>
	/// Blend factor numbers as Stage3DProxy.SetBlendFactors takes them (the BLEND_FACTOR_*
	/// numbering of Stage3DProxy).
	/// </summary>
	public static class Context3DBlendFactorCPP
	{
		public const uint ONE = 2;
		public const uint ZERO = 9;
	}
}
