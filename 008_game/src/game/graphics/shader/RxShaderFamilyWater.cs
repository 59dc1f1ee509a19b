/*
 * Renders water surfaces as an extension of RxShaderFamilyWorldObject, appending three vertex and
 * three fragment registers after the base family's block. SetupConstants requires
 * RxWaterShaderParameters and a noise texture, turns the current time into a wrapped noise-texture
 * offset and packs flow, scale, bump, distortion, clarity and the shallow and deep colors into the
 * appended registers. GetPermutation offers a single slot, used only for pipeline stage 14, and
 * LoadShaderPermutations picks its programs by lod. BindResources also binds mesh stream 8 when
 * the vertex program's register mask has bit 8.
 */
using away3d;
using engine.graphics;
using engine.graphics.shader;
using engine.math;
using System;
using flash.geom;
using flash.utils;



namespace game.graphics.shader
{
	public class RxShaderFamilyWater : RxShaderFamilyWorldObject
	{
		public const uint FEATURE_DEFAULT		= 0;
		public static double s_largeScaleU = 1.0;
		public static double s_largeScaleV = 2.0;
		public static double s_smallScaleU = 2.0;
		public static double s_smallScaleV = 4.0;
		public static double s_largeSpeedU = 2.0;
		public static double s_largeSpeedV = 2.0;
		public static double s_smallSpeedU = 0.7;
		public static double s_smallSpeedV = 0.7;

		/**
		 * Creates a new RxShaderFamilyWater object.
		 *
		 * @param stage3DProxy The given stage3D proxy.
		 * @param lod The level of detail for this object.
		 */
		public RxShaderFamilyWater(Stage3DProxy stage3DProxy, int lod) : base(stage3DProxy, lod)
		{
		}

		/** @private */
		public override uint GetNumVSConstants()
		{
			return base.GetNumVSConstants() + 3u;
		}

		/** @private */
		public override uint GetNumFSConstants()
		{
			return base.GetNumFSConstants() + 3u;
		}

		/** @private */
		public override uint GetNumTangentVectors()
		{
			return 1;
		}

		/** @private */
		public override bool SetupConstants(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			// Uses the base counts directly rather than these overrides, so the water registers
			// start right after the base block; a base count of 10 would put them at 31 and 26.
			uint vertexConstantOffset = 21u + base.GetNumVSConstants();
			uint fragmentConstantOffset = 16u + base.GetNumFSConstants();

			RxWaterShaderParameters waterParams = m_params as RxWaterShaderParameters;
			if (m_shaderParameters.GetNoiseTexture() == null || waterParams == null || !base.SetupConstants(stage3DProxy, permutation, renderable))
				return false;

			// animated flow via differential bifrequency noise moving at different speeds

			// time in seconds
			double time = 0.001 * getTimer_fn.getTimer();

			// noise texture width
			double noiseTexWidth = 1.0 / m_shaderParameters.GetNoiseTexture().GetWidth();

			// time in texel widths
			double texOffset = (time * noiseTexWidth);

			// get to range [0,1]
			texOffset -= Math.Floor(texOffset);

			// quickly setup shared constants
			RxConstantBuffer vertexConstants = stage3DProxy.vsConstBuffer;
			RxConstantBuffer fragmentConstants = stage3DProxy.fsConstBuffer;

			// custom data packed into constant buffer
			vertexConstants.SetFloat4(vertexConstantOffset, waterParams.m_uScale, waterParams.m_vScale, 0, 0);
			// texOffset is the time in seconds divided by the noise width, wrapped to [0, 1); a
			// 256-texel noise texture at 100 s gives 0.390625. Flow direction scales it, and the
			// idle rate is applied with opposite signs in z and w.
			vertexConstants.SetFloat4(vertexConstantOffset + 1, waterParams.m_flowDirU * texOffset, waterParams.m_flowDirV * texOffset, waterParams.m_idleFlowRate * texOffset, -waterParams.m_idleFlowRate * texOffset);

			// Distortion is divided by the noise width, and clarity depth is sent as its
			// reciprocal.
			fragmentConstants.SetFloat4(fragmentConstantOffset, waterParams.m_bumpScale, waterParams.m_distortScale * noiseTexWidth, 1.0 / waterParams.m_clarityDepth, 0);
			fragmentConstants.SetVector4(fragmentConstantOffset + 1, waterParams.m_shallowWaterColor);
			fragmentConstants.SetVector4(fragmentConstantOffset + 2, waterParams.m_deepWaterColor);

			return true;
		}

		/** @private */
		public override bool BindResources(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			if (!base.BindResources(stage3DProxy, permutation, renderable))
				return false;

			uint regUsage = m_shaderPermutations[permutation].GetVertexShader().GetRegUsage();

			// Stream 8 is bound only when the vertex program's register mask has bit 8; otherwise
			// the mesh is not touched here.
			if ((regUsage & 8u) != 0)
			{
				RxMesh mesh = renderable.mesh;
				if (mesh == null || !mesh.Bind(0, 8u))
					return false;
			}

			return true;
		}

		/** @private */
		public override void UnbindResources(Stage3DProxy stage3DProxy, uint permutation)
		{
			base.UnbindResources(stage3DProxy, permutation);

			uint fragmentRegUsage = m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();

			if ((fragmentRegUsage & 524288u) != 0)
				stage3DProxy.SetTexture(3, null);

			if ((fragmentRegUsage & 1048576u) != 0)
				stage3DProxy.SetTexture(4, null);
		}

		/** @private */
		public override int GetPermutation(bool isSkinned, uint features, uint pipelineStage)
		{
			int signature = -1;

			// Feature flags and skinning are ignored; every stage other than 14 returns -1.
			if (pipelineStage == 14u)
			{
				signature = 0;
			}

			return signature;
		}

		/** @private */
		protected override void LoadShaderPermutations(Stage3DProxy stage3DProxy, int lod)
		{
			CreatePermutations(1);
			// lod 0 to 3 choose between full and constrained programs with and without refraction;
			// any other lod, negative included, uses the mobile pair.
			if (lod == 0)
			{
				LoadShaders(stage3DProxy, 0, "water.vsh", "water.psh");
			}
			else if (lod == 1)
			{
				LoadShaders(stage3DProxy, 0, "water_constrained.vsh", "water_constrained.psh");
			}
			else if (lod == 2)
			{
				LoadShaders(stage3DProxy, 0, "water.vsh", "water_no_refract.psh");
			}
			else if (lod == 3)
			{
				LoadShaders(stage3DProxy, 0, "water_constrained.vsh", "water_no_refract_constrained.psh");
			}
			else
			{
				LoadShaders(stage3DProxy, 0, "water_mobile.vsh", "water_mobile.psh");
			}
		}
	}
}
