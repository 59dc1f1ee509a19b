using _root;

namespace engine.graphics.shader
{
	/// <summary>
	/// Bits of a fragment shader's register usage word. Sampler N sets bit 16 + N, so these name
	/// the samplers the post effects read: the scene copy on sampler 0 and the noise on sampler 1.
	/// </summary>
	public static class RxFragmentShaderRegUsage
	{
		public const uint SCENE_COPY = 1u << 16;
		public const uint NOISE = 1u << 17;
	}
}
