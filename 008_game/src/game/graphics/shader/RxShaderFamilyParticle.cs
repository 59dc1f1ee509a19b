/*
 * Supplies shader programs and per-draw GPU state for particle emitters, on top of
 * RxShaderFamilyBaseFX. An emitter and its parameter set are attached through the setters;
 * SetupConstants then packs world matrix, acceleration, dampening, depth bias, timing, sprite
 * frame sizes, color and facing mode into vertex registers 21–29, and colors and frame blend into
 * fragment registers 16–18. BindResources uploads those ranges and attaches depth and color
 * textures when the selected fragment program uses them, and UnbindResources clears those slots.
 * UpdateTimeAndAlphaConstants advances the time and alpha already in the buffer, so it relies on
 * SetupConstants having run first.
 */
using away3d;
using engine.graphics.shader;
using engine.graphics.sprite;
using engine.graphics.vfx;
using engine.math;
using game.graphics.particles;
using flash.geom;



namespace game.graphics.shader
{
	public class RxShaderFamilyParticle : RxShaderFamilyBaseFX
	{
		// constant indices
		private const uint VS_CONST_INDEX_TIME		= 5;
		/// <summary>
		/// Both are offsets from base register 21: 5 gives register 26, which holds time, and 7
		/// gives register 28, which holds the color.
		/// </summary>
		private const uint VS_CONST_INDEX_COLOR		= 7;

		//
		protected RxParticleEmitter m_emitter;
		protected RxParticleEmitterParams m_emitterParams;
		/// <summary>
		/// Starts as NaN but the constructor sets it to 0; SetupConstants writes it into y of
		/// register 25.
		/// </summary>
		protected double m_depthBias = double.NaN;

		/**
		 * Creates a new RxShaderFamilyParticle object.
		 *
		 * @param stage3DProxy The given stage3D proxy.
		 * @param lod The level of detail for this object.
		 */
		public RxShaderFamilyParticle(Stage3DProxy stage3DProxy, int lod) : base(stage3DProxy, lod)
		{
			m_shaderParameters	= null;
			m_emitter = null;
			m_emitterParams = null;
			m_depthBias = 0;
		}

		public virtual void SetEmitter(RxParticleEmitter emitter)
		{
			m_emitter = emitter;
		}

		public virtual RxParticleEmitter GetEmitter()
		{
			return m_emitter;
		}

		public virtual void SetEmitterParams(RxParticleEmitterParams emitterParams)
		{
			m_emitterParams = emitterParams;
		}

		public virtual RxParticleEmitterParams GetEmitterParams()
		{
			return m_emitterParams;
		}

		public virtual void SetDepthBias(double depthBias)
		{
			m_depthBias = depthBias;
		}

		public virtual double GetDepthBias()
		{
			return m_depthBias;
		}

		//
		//
		//

		/** @private */
		public override uint GetNumVSConstants()
		{
			// Nine vertex registers, 21 through 29, and three fragment registers, 16 through 18,
			// matching SetupConstants.
			return 9u;
		}

		/** @private */
		public override uint GetNumFSConstants()
		{
			return 3u;
		}

		/** @private */
		public override bool SetupConstants(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			// Without shader parameters, a depth texture, an emitter or its parameters, nothing is
			// written and the draw is refused.
			if (m_shaderParameters == null || m_shaderParameters.GetDepthTexture() == null || m_emitter == null || m_emitterParams == null || !base.SetupConstants(stage3DProxy, permutation, renderable))
				return false;

			// acceleration
			RxVector4 acceleration = m_emitterParams.m_acceleration;
			// The timer value is scaled by 0.001 into seconds.
			double time = 0.001 * RxParticleEmitter.getTimer();
			double repeatTime = m_emitter.GetRepeatTime();

			// setup shared constants
			RxConstantBuffer vertexConstants = stage3DProxy.vsConstBuffer;
			RxConstantBuffer fragmentConstants = stage3DProxy.fsConstBuffer;

			vertexConstants.SetMatrix4x3Transposed(21u, m_worldMatrix);
			vertexConstants.SetFloat4(24u, acceleration.x, acceleration.y, acceleration.z, m_emitterParams.m_angularAccel);
			vertexConstants.SetFloat4(25u, m_emitterParams.m_dampening, m_depthBias, 0.0, 0.0);
			// Repeat data is written only when repeating is on and the period is positive, so 1 /
			// repeatTime never divides by zero; a 2 s period gives (t, 2, 0.5, 1), otherwise (t,
			// 0, 0, 0).
			if (m_emitterParams.m_repeat != 0 && repeatTime > 0.0)
			{
				vertexConstants.SetFloat4(26u, time, repeatTime, 1.0 / repeatTime, 1.0);
			}
			else
			{
				vertexConstants.SetFloat4(26u, time, 0.0, 0.0, 0.0);
			}

			// Each size stays 1 unless the world effect has the matching animated texture, whose
			// current frame rectangle then supplies width and height; register 27 packs both
			// pairs, (1, 1, 1, 1) when there is no world effect.
			double sizeX0 = 1;
			double sizeY0 = 1;
			double sizeX1 = 1;
			double sizeY1 = 1;

			RxWorldBaseFX worldFX = m_emitter.GetWorldFX();
			if (worldFX != null)
			{
				RxAnimTextureSheet animTexture = worldFX.GetAnimTexture0();

				if (animTexture != null)
				{
					Rectangle spriteRect = animTexture.GetCurrentFrameRect();
					sizeX0 = spriteRect.width;
					sizeY0 = spriteRect.height;
				}

				animTexture = worldFX.GetAnimTexture1();
				if (animTexture != null)
				{
					Rectangle spriteRect = animTexture.GetCurrentFrameRect();
					sizeX1 = spriteRect.width;
					sizeY1 = spriteRect.height;
				}
			}
			vertexConstants.SetFloat4(27u,  sizeX0, sizeY0, sizeX1, 	sizeY1);
			vertexConstants.SetVector4(28u, m_color);
			if (m_emitter.GetCameraFacing())
			{
				vertexConstants.SetFloat4(29u,  1.0, 0.0, 0.0, 0.0);	// camera
			}
			else
			{
				vertexConstants.SetFloat4(29u,  0.0, -1.0, 0.0, 0.0);	// world
			}

			fragmentConstants.SetVector4(16u, m_color1);
			fragmentConstants.SetVector4(17u, m_shaderParameters.GetRefractionBumpScaleOffset());
			fragmentConstants.SetFloat4(18u, m_frameBlend, 0, 0, 0);

			return true;
		}

		/** @private */
		public virtual void UpdateTimeAndAlphaConstants(Stage3DProxy stage3DProxy, double deltaTime, double alpha)
		{
			RxConstantBuffer vertexConstants = stage3DProxy.vsConstBuffer;
			// Adds deltaTime to the time already in x of register 26 and replaces only the alpha
			// in w of register 28, then re-uploads the three registers 26 to 28.
			vertexConstants.SetX(26u, vertexConstants.GetX(26u) + deltaTime);
			vertexConstants.SetW(28u, alpha);

			vertexConstants.BindForVertexShader(stage3DProxy, 26u, 3);
		}

		/** @private */
		public override bool BindResources(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			if (!base.BindResources(stage3DProxy, permutation, renderable))
				return false;

			stage3DProxy.vsConstBuffer.BindForVertexShader(stage3DProxy, 21u, (int)GetNumVSConstants());
			stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy, 16u, (int)GetNumFSConstants());

			uint regUsage = m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();

			if ((regUsage & 524288u) != 0)
			{
				stage3DProxy.SetTexture(3, m_shaderParameters.GetDepthTexture());
				stage3DProxy.SetSamplerState(3u, 0u);
			}

			if ((regUsage & 1048576u) != 0)
			{
				stage3DProxy.SetTexture(4, m_shaderParameters.GetColorTexture());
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

			if (pipelineStage == 13u || pipelineStage == 10u)
			{
				// Stage 13 or 10 gives slot 0, or 1 when bit 1 is set; stage 14 gives slot 2 only
				// with bit 2; every other case returns -1.
				signature = ((features & 1u) == 0 ? 0 : 1);
			}
			else if (pipelineStage == 14u)
			{
				if ((features & 2u) != 0)
				{
					signature = 2;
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
			CreatePermutations(3);

			// lod 1 switches to the constrained vertex program and constrained refraction; any
			// other lod keeps the constrained vertex program and puts the base fragment program in
			// slot 2, so refraction requests render without refraction.
			if (lod == 0)
			{
				LoadShaders(stage3DProxy, 0, "particle.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 1, "particle.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 2, "particle.vsh", "vfx_refract.psh");
			}
			else if (lod == 1)
			{
				LoadShaders(stage3DProxy, 0, "particle_constrained.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 1, "particle_constrained.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 2, "particle_constrained.vsh", "vfx_refract_constrained.psh");
			}
			else
			{
				LoadShaders(stage3DProxy, 0, "particle_constrained.vsh", "vfx_base.psh");
				LoadShaders(stage3DProxy, 1, "particle_constrained.vsh", "vfx_dual.psh");
				LoadShaders(stage3DProxy, 2, "particle_constrained.vsh", "vfx_base.psh");
			}
		}
	}
}
