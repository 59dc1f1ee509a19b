/*
 * Supplies the shader programs and per-draw GPU state for mesh-based visual effects, on top of
 * RxShaderFamilyBaseFX. LoadShaderPermutations fills twelve program slots, an unlit half and a lit
 * half, and GetPermutation maps a pipeline stage and feature mask onto one of them. For each draw,
 * SetupConstants writes vertex registers 21–28 and fragment registers 16–19 from effect state held
 * by the base class. BindResources binds the mesh streams, uploads whatever SetupConstants last
 * wrote into those ranges and attaches depth and color textures when the chosen fragment program
 * uses them. UnbindResources clears the same texture slots afterwards.
 */
using away3d;
using engine.graphics;
using engine.graphics.shader;
using engine.math;
using flash.geom;



namespace game.graphics.shader
{
	/// <summary>
	/// Slot i (0–5) uses the unlit vertex program and slot i + 6 the lit one with the same fragment
	/// program, so half the permutation count is the offset between a request and its lit
	/// counterpart.
	/// </summary>
	public class RxShaderFamilyMeshFX : RxShaderFamilyBaseFX
	{
		/**
		 * Creates a new RxShaderFamilyMeshFX object.
		 *
		 * @param stage3DProxy The given stage3D proxy.
		 * @param lod The level of detail for this object.
		 */
		public RxShaderFamilyMeshFX(Stage3DProxy stage3DProxy, int lod) : base(stage3DProxy, lod)
		{
		}

		/** @private */
		public override uint GetNumVSConstants()
		{
			// Eight vertex registers, 21 through 28: three for the world matrix, two for each
			// texture matrix and one for the color, matching what SetupConstants writes; fragment
			// registers are 16 through 19.
			return 8u;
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

			vertexConstants.SetMatrix4x3Transposed(21u, m_worldMatrix);
			vertexConstants.SetMatrix4x2Transposed(24u, m_texcMatrix0);
			vertexConstants.SetMatrix4x2Transposed(26u, m_texcMatrix1);

			// self-illumination
			if (m_emissive.w > 0)
			{
				// Emissive strength scales only the alpha; for example color alpha 0.8 with
				// emissive w 0.5 gives 0.4, while an emissive w of 0 or below passes the color
				// through unchanged.
				vertexConstants.SetFloat4(28u, m_color.x, m_color.y, m_color.z, m_color.w * m_emissive.w);
			}
			else
			{
				vertexConstants.SetVector4(28u, m_color);
			}

			// A zero bias gives 0 instead of dividing by zero; otherwise the shader receives the
			// reciprocal, e.g. 0.25 becomes 4.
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

			if (renderable != null)
			{
				RxMesh mesh = renderable.mesh;
				uint streamUsage = 5u;

				// With twelve slots, permutations 6 to 11 are the lit half, which adds bit 2 to
				// the stream mask and turns 5 into 7.
				if (permutation >= ((int)m_shaderPermutations.length >> 1))	// lit
					streamUsage |= 2u;

				// A null renderable skips mesh binding entirely, but a renderable with no mesh or
				// a failed bind aborts the draw.
				if (mesh == null || !mesh.Bind(0, streamUsage))
					return false;
			}

			stage3DProxy.vsConstBuffer.BindForVertexShader(stage3DProxy, 21u, (int)GetNumVSConstants());
			stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy, 16u, (int)GetNumFSConstants());

			uint regUsage = m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();

			// Textures are attached only when the selected fragment program's register-usage mask
			// has the matching bit; UnbindResources tests the same bits to clear them.
			if ((regUsage & 524288u) != 0)
			{
				stage3DProxy.SetTexture(3, m_shaderParameters.GetDepthTexture());
				stage3DProxy.SetSamplerState(3u, 0u);
			}

			if ((regUsage & 1048576u) != 0)
			{
				stage3DProxy.SetTexture(4, m_shaderParameters.GetColorTexture());
				// The color texture's own mip filter is combined with linear filtering; with no
				// color texture only linear filtering is set.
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
		public override void RestoreDefaults(Stage3DProxy stage3DProxy)
		{
			base.RestoreDefaults(stage3DProxy);

			// revert back to standard backface
			stage3DProxy.SetCulling(Stage3DProxy.TRIANGLE_FACE_BACK);
		}

		//
		//
		//

		/** @private */
		public override int GetPermutation(bool isSkinned, uint features, uint pipelineStage)
		{
			int signature = -1;

			if (pipelineStage == 13u || pipelineStage == 10u)
			{
				signature = 0;

				// The checks run in priority order, bit 1 over bit 4 over bit 8; for example
				// features 22 (4, 2 and FEATURE_LIGHTING) on stage 13 gives 4 + 6 = slot 10.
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

				if ((features & FEATURE_LIGHTING) != 0)
				{
					signature += ((int)m_shaderPermutations.length >> 1);
				}
			}
			else if (pipelineStage == 14u)
			{
				// Stage 14 yields a slot only when bit 2 is set: 2 without bit 4, 4 with it, plus
				// six when lit; any other stage leaves -1.
				if ((features & 2u) != 0)
				{
					signature = (((features & 4u) == 0) ? 2 : 4); // fewer features for distance influenced stuff

					if ((features & FEATURE_LIGHTING) != 0)
					{
						signature += ((int)m_shaderPermutations.length >> 1);
					}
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

			//  lit, same as above except using light_vfx2.

			CreatePermutations(12);
			// Any lod other than 0 or 1, including negative values, takes the last branch.
			if (lod == 0)
			{
				LoadShaders(stage3DProxy, 0, "meshfx.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 1, "meshfx.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 2, "meshfx.vsh", "vfx_refract.psh");
				LoadShaders(stage3DProxy, 3, "meshfx.vsh", "vfx_frameblend.psh");
				LoadShaders(stage3DProxy, 4, "meshfx.vsh", "vfx_frameblend_refract.psh");
				LoadShaders(stage3DProxy, 5, "meshfx.vsh", "vfx_xray.psh");

				LoadShaders(stage3DProxy, 6, "meshfx_lit.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 7, "meshfx_lit.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 8, "meshfx_lit.vsh", "vfx_refract.psh");
				LoadShaders(stage3DProxy, 9, "meshfx_lit.vsh", "vfx_frameblend.psh");
				LoadShaders(stage3DProxy, 10, "meshfx_lit.vsh", "vfx_frameblend_refract.psh");
				LoadShaders(stage3DProxy, 11, "meshfx_lit.vsh", "vfx_xray.psh");
			}
			else if (lod == 1)
			{
				LoadShaders(stage3DProxy, 0, "meshfx.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 1, "meshfx.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 2, "meshfx.vsh", "vfx_refract_constrained.psh");
				LoadShaders(stage3DProxy, 3, "meshfx.vsh", "vfx_frameblend.psh");
				// At lod 1, unlit refraction uses the constrained program, matching the lit slot 8.
				LoadShaders(stage3DProxy, 4, "meshfx.vsh", "vfx_frameblend_refract_constrained.psh");	// may as well ENFORCE some stuff
				LoadShaders(stage3DProxy, 5, "meshfx.vsh", "vfx_xray.psh");

				LoadShaders(stage3DProxy, 6, "meshfx_lit.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 7, "meshfx_lit.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 8, "meshfx_lit.vsh", "vfx_refract_constrained.psh");
				LoadShaders(stage3DProxy, 9, "meshfx_lit.vsh", "vfx_frameblend.psh");
				LoadShaders(stage3DProxy, 10, "meshfx_lit.vsh", "vfx_frameblend_refract_constrained.psh");	// may as well ENFORCE some stuff
				LoadShaders(stage3DProxy, 11, "meshfx_lit.vsh", "vfx_xray.psh");
			}
			else
			{
				LoadShaders(stage3DProxy, 0, "meshfx.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 1, "meshfx.vsh", "vfx_dual.psh");
				// Refraction slots 2 and 4, and their lit copies 8 and 10, reuse the
				// non-refracting programs, so the slot numbers from GetPermutation stay valid
				// while refraction is dropped.
				LoadShaders(stage3DProxy, 2, "meshfx.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 3, "meshfx.vsh", "vfx_frameblend.psh");
				LoadShaders(stage3DProxy, 4, "meshfx.vsh", "vfx_frameblend.psh");	// may as well ENFORCE some stuff
				LoadShaders(stage3DProxy, 5, "meshfx.vsh", "vfx_xray.psh");

				LoadShaders(stage3DProxy, 6, "meshfx_lit.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 7, "meshfx_lit.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 8, "meshfx_lit.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 9, "meshfx_lit.vsh", "vfx_frameblend.psh");
				LoadShaders(stage3DProxy, 10, "meshfx_lit.vsh", "vfx_frameblend.psh");	// may as well ENFORCE some stuff
				LoadShaders(stage3DProxy, 11, "meshfx_lit.vsh", "vfx_xray.psh");
			}
		}

		/** @private */
		public const uint FEATURE_LIGHTING = (1 << 4);
	}
}
