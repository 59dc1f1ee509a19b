/*
 * Supplies shader programs and per-draw GPU state for sprite-based visual effects, on top of
 * RxShaderFamilySpriteBaseFX. SetupConstants writes position, dimensions, two texture matrices and
 * color into vertex registers 21–27, and colors, refraction scale, frame blend, inverse x-ray bias
 * and x-ray color into fragment registers 16–19. BindResources uploads those ranges and attaches
 * depth and color textures when the selected fragment program's register mask asks for them, and
 * UnbindResources clears those slots. GetPermutation maps a pipeline stage and feature mask onto
 * one of six slots that LoadShaderPermutations fills per lod.
 */
using away3d;
using engine.graphics.shader;
using flash.geom;



namespace game.graphics.shader
{
	/// <summary>
	/// There is no lit half here, so the six slots map one-to-one onto the fragment programs.
	/// </summary>
	public class RxShaderFamilySpriteFX : RxShaderFamilySpriteBaseFX
	{
		/**
		 * Creates a new RxShaderFamilySpriteFX object.
		 *
		 * @param stage3DProxy The given stage3D proxy.
		 * @param lod The level of detail for this object.
		 */
		public RxShaderFamilySpriteFX(Stage3DProxy stage3DProxy, int lod) : base(stage3DProxy, lod)
		{
		}

		/** @private */
		public override uint GetNumVSConstants()
		{
			// Seven vertex registers: 21 position, 22 dimensions, 23–24 and 25–26 for the two
			// texture matrices, 27 color.
			return 7u;
		}

		/** @private */
		public override uint GetNumFSConstants()
		{
			return 4u;
		}

		/** @private */
		public override bool SetupConstants(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			// A missing parameter object or depth texture, or a failed base setup, refuses the
			// draw before any register is written.
			if (m_shaderParameters == null || m_shaderParameters.GetDepthTexture() == null || !base.SetupConstants(stage3DProxy, permutation, renderable))
				return false;

			// quickly setup shared constants
			RxConstantBuffer vertexConstants = stage3DProxy.vsConstBuffer;
			RxConstantBuffer fragmentConstants = stage3DProxy.fsConstBuffer;

			vertexConstants.SetVector4(21u, m_position);
			vertexConstants.SetVector4(22u, m_dimensionConst);

			vertexConstants.SetMatrix4x2Transposed(23u, m_texcMatrix0);
			vertexConstants.SetMatrix4x2Transposed(25u, m_texcMatrix1);
			
			// self-illumination
			if (m_emissive.w > 0)
			{
				// Emissive strength scales only the alpha, e.g. alpha 0.8 with emissive w 0.5
				// gives 0.4; an emissive w of 0 or below leaves the color as is.
				vertexConstants.SetFloat4(27u, m_color.x, m_color.y, m_color.z, m_color.w * m_emissive.w);
			}
			else
			{
				vertexConstants.SetVector4(27u, m_color);
			}

			// A zero bias gives 0 instead of dividing by zero; otherwise the reciprocal is sent,
			// e.g. 0.5 becomes 2.
			double invXrayBias = (m_xrayBias == 0) ? 0 : (1 / m_xrayBias);

			fragmentConstants.SetVector4(16u, m_color1);
			fragmentConstants.SetVector4(17u, m_shaderParameters.GetRefractionBumpScaleOffset());
			fragmentConstants.SetFloat4(18u, m_frameBlend, invXrayBias, m_envDepthBias, 0);
			fragmentConstants.SetVector4(19u, m_xrayColor);

			return true;
		}

		/** @private */
		public override bool BindResources(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			if (!base.BindResources(stage3DProxy, permutation, renderable))
				return false;

			stage3DProxy.vsConstBuffer.BindForVertexShader(stage3DProxy, 21u, (int)GetNumVSConstants());
			stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy, 16u, (int)GetNumFSConstants());

			uint regUsage = m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();

			// Each texture is attached only when the fragment program's register-usage mask has
			// its bit, and UnbindResources clears by the same bits.
			if ((regUsage & 524288u) != 0)
			{
				stage3DProxy.SetTexture(3, m_shaderParameters.GetDepthTexture());
				stage3DProxy.SetSamplerState(3u, 0u);
			}

			if ((regUsage & 1048576u) != 0)
			{
				stage3DProxy.SetTexture(4, m_shaderParameters.GetColorTexture());
				// Linear filtering is combined with the color texture's own mip filter, or used
				// alone when there is no color texture.
				uint mipFilter = m_shaderParameters.GetColorTexture() != null ? m_shaderParameters.GetColorTexture().m_mipFilter : 0u;
				stage3DProxy.SetSamplerState(4u, Stage3DProxy.SAMPLER_FILTER_LINEAR | mipFilter);
			}

			return true;
		}

		/** @private */
		public override void UnbindResources(Stage3DProxy stage3DProxy, uint permutation)
		{
			base.UnbindResources(stage3DProxy, permutation);

			uint regUsage = m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();

			if ((regUsage & 524288u) != 0)
				stage3DProxy.SetTexture(3, null);

			if ((regUsage & 1048576u) != 0)
				stage3DProxy.SetTexture(4, null);
		}

		/** @private */
		public override int GetPermutation(bool isSkinned, uint features, uint pipelineStage)
		{
			int signature = -1;

			// Bit 1 takes priority over bit 4, which takes priority over bit 8; for example
			// features 4 on stage 10 gives slot 3, and features 6 gives slot 4.
			if (pipelineStage == 13u || pipelineStage == 10u)
			{
				signature = 0;

				if ((features & 1u) != 0)
				{
					signature = 1;
				}
				else if ((features & 4u) != 0)
				{
					signature = (((features & 2u) == 0) ? 3 : 4); // fewer features for distance influenced stuff
				}
				else if ((features & 8u) != 0)
				{
					signature = 5;
				}
			}
			else if (pipelineStage == 14u)
			{
				// Stage 14 yields a slot only with bit 2: 2 without bit 4, 4 with it; any other
				// stage returns -1.
				if ((features & 2u) != 0)
				{
					signature = (((features & 4u) == 0) ? 2 : 4); // fewer features for distance influenced stuff
				}
			}

			return signature;
		}

		/** @private */
		protected override void LoadShaderPermutations(Stage3DProxy stage3DProxy, int lod)
		{
			// setup permutations:
			// unlit
			//   shaders (with mipmaps):
			//       vfx2             (base)
			//       vfx2 + vfx2_dual (dual diffuse)
			//       vfx2 + vfx2_refract                               (refraction)
			//       vfx2 + vfx2_frameblend             (frame blended)
			//       vfx2 + vfx2_frameblend_refract     (frame blended + refraction)
			CreatePermutations(6);
			if (lod == 0)
			{
				LoadShaders(stage3DProxy, 0, "sprite3d.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 1, "sprite3d.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 2, "sprite3d.vsh", "vfx_refract.psh");
				LoadShaders(stage3DProxy, 3, "sprite3d.vsh", "vfx_frameblend.psh");
				LoadShaders(stage3DProxy, 4, "sprite3d.vsh", "vfx_frameblend_refract.psh");
				LoadShaders(stage3DProxy, 5, "sprite3d.vsh", "vfx_xray.psh");
			}
			else if (lod == 1)
			{
				LoadShaders(stage3DProxy, 0, "sprite3d.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 1, "sprite3d.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 2, "sprite3d.vsh", "vfx_refract_constrained.psh");
				LoadShaders(stage3DProxy, 3, "sprite3d.vsh", "vfx_frameblend.psh");
				LoadShaders(stage3DProxy, 4, "sprite3d.vsh", "vfx_frameblend_refract_constrained.psh");	// may as well ENFORCE some stuff
				LoadShaders(stage3DProxy, 5, "sprite3d.vsh", "vfx_xray.psh");
			}
			else
			{
				// Any lod other than 0 or 1 reuses the non-refracting programs in slots 2 and 4,
				// so refraction requests still find a valid slot.
				LoadShaders(stage3DProxy, 0, "sprite3d.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 1, "sprite3d.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 2, "sprite3d.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 3, "sprite3d.vsh", "vfx_frameblend.psh");
				LoadShaders(stage3DProxy, 4, "sprite3d.vsh", "vfx_frameblend.psh"); // may as well ENFORCE some stuff
				LoadShaders(stage3DProxy, 5, "sprite3d.vsh", "vfx_xray.psh");
			}
		}
	}
}
