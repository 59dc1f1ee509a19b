using away3d;
using engine.graphics;
using engine.graphics.shader;
using engine.math;
using flash.geom;



namespace game.graphics.shader
{
	/// <summary>
	/// Two variants: full point light with distance attenuation (0) or the basic transform-only one
	/// (1).
	/// </summary>
	public class RxShaderFamilyPointLight : RxShaderFamilyPointLightBase
	{
		public const uint FEATURE_DEFAULT = 0;	// vertex transforms and calculates distance attenuation
		public const uint FEATURE_BASIC = (1 << 0);		// vertex transforms
		/**
		 * Creates a new RxShaderFamilyPointLight object.
		 *
		 * @param stage3DProxy The given stage3D proxy.
		 * @param lod The level of detail for this object.
		 */
		public RxShaderFamilyPointLight(Stage3DProxy stage3DProxy, int lod) : base(stage3DProxy, lod)
		{
		}

		/** @private */
		public override uint GetNumVSConstants()
		{
			return 1u;
		}

		/** @private */
		public override uint GetNumFSConstants()
		{
			return 1u;
		}

		/** @private */
		public override bool SetupConstants(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			if (m_pointLight == null || !base.SetupConstants(stage3DProxy, permutation, renderable))
				return false;

			stage3DProxy.vsConstBuffer.SetVector4(21u, m_pointLight.GetPositionRange());
			stage3DProxy.fsConstBuffer.SetVector4(16u, m_pointLight.GetColor());

			return true;
		}

		/** @private */
		public override bool BindResources(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			if (!base.BindResources(stage3DProxy, permutation, renderable))
				return false;
	
			RxMesh mesh = renderable.mesh;
			// Binds every vertex stream the mesh has, unlike the effect families that pick
			// streams.
			if (mesh == null || !mesh.Bind(0, 0xffffffff))
				return false;
			
			return true;
		}

		/** @private */
		public override void UnbindResources(Stage3DProxy stage3DProxy, uint permutation)
		{
			base.UnbindResources(stage3DProxy, permutation);
		}

		//
		//
		//

		/** @private */
		public override int GetPermutation(bool isSkinned, uint features, uint pipelineStage)
		{
			// Only FEATURE_BASIC matters; the stage and skinning are ignored, so every request
			// yields 0 or 1.
			int signature = (features & FEATURE_BASIC) == 0 ? 0 : 1;
			return signature;
		}

		/** @private */
		protected override void LoadShaderPermutations(Stage3DProxy stage3DProxy, int lod)
		{
			CreatePermutations(2);
			if (lod == 0)
			{
				LoadShaders(stage3DProxy, 0, "pointlight.vsh", "pointlight.psh");
				LoadShaders(stage3DProxy, 1, "pointlight_basic.vsh", "pointlight_basic.psh");
			}
			else
			{
				// Above lod 0 slot 0 also holds the basic shader, so a request without FEATURE_BASIC
				// falls back to it.
				LoadShaders(stage3DProxy, 0, "pointlight_basic.vsh", "pointlight_basic.psh");
				LoadShaders(stage3DProxy, 1, "pointlight_basic.vsh", "pointlight_basic.psh");
			}
		}
	}
}
