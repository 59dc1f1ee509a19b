using _root;
using engine.graphics.shader;

namespace game.graphics.shader
{
	/// <summary>
	/// Feature bits of model effect shaders, the same bits RxShaderFamilyMeshFX reads.
	/// </summary>
	public class RxShaderFamilyModel : _root.Object
	{
		public static class ShaderFeatures
		{
			public const uint OutputFrameBlend = RxShaderFamilyBaseFX.FEATURE_FRAME_BLEND;
			public const uint Lighting = RxShaderFamilyMeshFX.FEATURE_LIGHTING;
		}
	}
}
