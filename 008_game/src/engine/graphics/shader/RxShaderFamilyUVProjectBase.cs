/*
 * Binds the textures and constant ranges for shader families that project a texture over the scene
 * from a second camera. Callers first hand over a shared RxUVProjectShaderParameters through
 * SetShaderParameters. SetCommonStates uploads the common vertex and fragment constant ranges
 * once. Then, for each permutation, SetupConstants checks that the parameters are ready and
 * BindResources binds the per-material constants and the samplers. UnbindResources clears the same
 * sampler slots afterwards. BindResources and UnbindResources both choose slots from the fragment
 * shader's register-usage mask, so they stay in step.
 */
using _root;

using away3d.containers;


using away3d;

using flash.geom;
using flash.display;
using flash.utils;
using flash.events;
using flash.display3D;
using flash.display3D.textures;

using engine.math;
using engine.core;
using engine.resource;

using engine.graphics.lighting;
using engine.graphics.material;
using engine.graphics.camera;
using engine.graphics.resources;

namespace engine.graphics.shader
{
    public class RxShaderFamilyUVProjectBase : RxShaderFamilyBase
    {
        /// <summary>
        /// Single-bit masks, bits 16 to 20, tested against the fragment shader's register-usage
        /// word. Each bit maps to one sampler slot, 0 to 4 in declaration order.
        /// </summary>
        private const uint RX_FSU_COLOR_SAMPLER_0 = 65536u;
        private const uint RX_FSU_COLOR_SAMPLER_1 = 131072u;
        private const uint RX_FSU_DEPTH_SAMPLER = 262144u;
        private const uint RX_FSU_NOISE_SAMPLER = 524288u;
        private const uint RX_FSU_ENV_MAP_SAMPLER = 1048576u;

        /// <summary>
        /// Sampler-state bits that are OR-ed with a texture's mip-filter bits to form the value
        /// passed to SetSamplerState.
        /// </summary>
        private const uint SAMPLER_REPEAT = 4u;
        private const uint SAMPLER_CLAMP_U_REPEAT_V = 7u;

        /// <summary>
        /// Shared projection state. It is set from outside and may be replaced between draws, and
        /// nothing here copies it.
        /// </summary>
        protected RxUVProjectShaderParameters m_shaderParameters;

        public RxShaderFamilyUVProjectBase(Stage3DProxy stage3DProxy, int lod)
            : base(stage3DProxy, lod)
        {
        }

	    public virtual void SetShaderParameters(RxUVProjectShaderParameters shaderParameters)
	    {
	    	m_shaderParameters = shaderParameters;
	    }

	    public virtual RxUVProjectShaderParameters GetShaderParameters()
	    {
	    	return m_shaderParameters;
	    }

	    /// <summary>
	    /// Fails without parameters or a depth texture before the base class is asked, so a
	    /// projector with no depth target never draws.
	    /// </summary>
	    public override bool SetupConstants(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
	    {
		    if (m_shaderParameters == null || m_shaderParameters.m_depthTexture == null || !base.SetupConstants(stage3DProxy, permutation, renderable))
			    return false;
		    return true;
	    }

	    public override bool BindResources(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
	    {
		    if (!base.BindResources(stage3DProxy, permutation, renderable))
			    return false;


		    // Per-material constants start right after the common block: vertex register 21 and
		    // fragment register 16. This keeps them from overwriting what SetCommonStates
		    // uploaded.
		    stage3DProxy.vsConstBuffer.BindForVertexShader(stage3DProxy, RxUVProjectShaderParameters.MAX_COMMON_VS_CONSTS, (int)(GetNumVSConstants()));
		    stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy, RxUVProjectShaderParameters.MAX_COMMON_FS_CONSTS, (int)(GetNumFSConstants()));

		    // The register-usage mask of this permutation's fragment shader decides which sampler
		    // slots are bound, so unused textures cost nothing.
		    uint usage = m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();

		    if ((usage & RX_FSU_COLOR_SAMPLER_0) != 0)
		    {
			    // With no base texture, slot 0 gets the proxy's null texture, so the sampler is
			    // never left empty.
			    RxGPUTexture2D tex = m_baseTexture == null ? stage3DProxy.GetNullTexture2D() : m_baseTexture;
			    stage3DProxy.SetTexture(0, tex);
			    stage3DProxy.SetSamplerState(0, SAMPLER_REPEAT | tex.m_mipFilter);
		    }

		    if ((usage & RX_FSU_COLOR_SAMPLER_1) != 0)
		    {
			    stage3DProxy.SetTexture(1, m_shaderParameters.m_colorTexture);
                // A null color texture is still bound, and its mip-filter bits then count as 0.
                uint uintTemp = PlayScript.DynamicRuntime.PSConverter.ToUInt((m_shaderParameters.m_colorTexture != null ? m_shaderParameters.m_colorTexture.m_mipFilter : 0));
                stage3DProxy.SetSamplerState(1, SAMPLER_REPEAT | uintTemp);
            }

		    if ((usage & RX_FSU_DEPTH_SAMPLER) != 0)
		    {
			    stage3DProxy.SetTexture(2, m_shaderParameters.m_depthTexture);
			    // The depth texture uses a sampler state of 0, with no repeat flag and no
			    // mip-filter bits.
			    stage3DProxy.SetSamplerState(2, 0u);
		    }

		    if ((usage & RX_FSU_NOISE_SAMPLER) != 0)
		    {
			    // A shader that reads noise or the environment map cannot draw without it, so the
			    // bind fails. Slots already set above stay bound until UnbindResources.
			    if (m_shaderParameters.m_noiseTexture == null)
				    return false;

			    stage3DProxy.SetTexture(3, m_shaderParameters.m_noiseTexture);
			    stage3DProxy.SetSamplerState(3, SAMPLER_CLAMP_U_REPEAT_V | m_shaderParameters.m_noiseTexture.m_mipFilter);
		    }

		    if ((usage & RX_FSU_ENV_MAP_SAMPLER) != 0)
		    {
			    if (m_shaderParameters.m_environmentCubeTexture == null)
				    return false;

			    stage3DProxy.SetTexture(4, m_shaderParameters.m_environmentCubeTexture);
			    stage3DProxy.SetSamplerState(4, SAMPLER_REPEAT | m_shaderParameters.m_environmentCubeTexture.m_mipFilter);
		    }


		    return true;
	    }

	    public override void UnbindResources(Stage3DProxy stage3DProxy, uint permutation)
	    {
		    base.UnbindResources(stage3DProxy, permutation);

		    // The same mask as in BindResources, so exactly the slots bound there are cleared
		    // here.
		    uint usage = m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();

		    if ((usage & RX_FSU_COLOR_SAMPLER_0) != 0)
			    stage3DProxy.SetTexture(0, null);
		    if ((usage & RX_FSU_COLOR_SAMPLER_1) != 0)
			    stage3DProxy.SetTexture(1, null);
		    if ((usage & RX_FSU_DEPTH_SAMPLER) != 0)
			    stage3DProxy.SetTexture(2, null);
		    if ((usage & RX_FSU_NOISE_SAMPLER) != 0)
			    stage3DProxy.SetTexture(3, null);
		    if ((usage & RX_FSU_ENV_MAP_SAMPLER) != 0)
			    stage3DProxy.SetTexture(4, null);
	    }

	    /// <summary>
	    /// Uploads registers 0 to 20 of the vertex buffer and 0 to 15 of the fragment buffer. These
	    /// are the slots filled by RxUVProjectShaderParameters.SetupConstants.
	    /// </summary>
	    public override void SetCommonStates(Stage3DProxy stage3DProxy, RxCamera3D camera)
	    {
		    stage3DProxy.vsConstBuffer.BindForVertexShader(stage3DProxy, 0u, (int)RxUVProjectShaderParameters.MAX_COMMON_VS_CONSTS);
		    stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy, 0u, (int)RxUVProjectShaderParameters.MAX_COMMON_FS_CONSTS);
	    }
    }
}
