/*
 * Shader family for environment rendering that picks a shader permutation for each pipeline stage
 * and supplies its constants and an optional color lookup texture. LoadShaderPermutations creates
 * four permutations at LOD 0 (plain, color LUT, depth, normals) and two at other LODs.
 * GetPermutation maps a stage and a feature mask onto those indices. Each draw, SetupConstants
 * writes vertex register 21 and, when a LUT is set, fragment registers 16 and 17. BindResources
 * and UnbindResources attach and detach the LUT on texture slot 1 when the chosen fragment shader
 * uses it.
 */
using PlayScript;

namespace game.graphics.shader
{
	public class RxShaderFamilyEnvironment : engine.graphics.shader.RxShaderFamilyUVProjectBase
	{
		public const uint FEATURE_DEFAULT = 0;
		public const uint FEATURE_COLOR_LUT = 1 << 0;

		private engine.graphics.resources.RxGPUTexture2D m_colorLUT;
		private bool m_hasDepthNormals;

		public RxShaderFamilyEnvironment(global::away3d.Stage3DProxy stage3DProxy, int lod) : base(stage3DProxy, lod)
		{
			m_colorLUT = null;
		}

		public virtual void SetColorLUT(engine.graphics.resources.RxGPUTexture2D colorLUT)
		{
			m_colorLUT = colorLUT;
		}

		public virtual engine.graphics.resources.RxGPUTexture2D GetColorLUT()
		{
			return m_colorLUT;
		}

		/// <summary>
		/// One vertex register (21) and two fragment registers (16 and 17) match the registers this
		/// class writes below.
		/// </summary>
		public override uint GetNumVSConstants() { return 1; }
		public override uint GetNumFSConstants() { return 2; }

		public virtual void SetTexcoordRectShaderConst(global::away3d.Stage3DProxy stage3DProxy, flash.geom.Rectangle rect)
		{
			// A null rect falls back to scale 1,1 and offset 0,0. SetupConstants writes these same
			// values, so it resets any custom rect set earlier in the buffer.
			double sx = 0.0;
			double sy = 0.0;
			double sw = 1.0;
			double sh = 1.0;
			if(rect != null)
			{
				sx = rect.x;
				sy = rect.y;
				sw = rect.width;
				sh = rect.height;
			}
			engine.graphics.shader.RxConstantBuffer cb = stage3DProxy.vsConstBuffer;
			cb.SetFloat4(21, sw, sh, sx, sy);
			cb.BindForVertexShader(stage3DProxy, 21, 1);
		}

		public override bool SetupConstants(global::away3d.Stage3DProxy stage3DProxy, uint permutation, global::away3d.IRenderable renderable)
		{
			if(!base.SetupConstants(stage3DProxy, permutation, renderable))
				return false;

			stage3DProxy.vsConstBuffer.SetFloat4(21, 1.0, 1.0, 0.0, 0.0);

			if(m_colorLUT != null)
			{
				double w = m_colorLUT.GetWidth();
				double h = m_colorLUT.GetHeight();
				double m = h - 1.0;
				// For a 256×16 LUT, m = 15, which gives register 16 = (15/256, 15/16, 15, 1) and
				// register 17 = (0.5/256, 0.5/16, 0.0625, 0).
				stage3DProxy.fsConstBuffer.SetFloat4(16, m/w, m/h, m, 1.0);
				stage3DProxy.fsConstBuffer.SetFloat4(17, 0.5/w, 0.5/h, h/w, 0.0);
			}

			return true;
		}

		public override bool BindResources(global::away3d.Stage3DProxy stage3DProxy, uint permutation, global::away3d.IRenderable renderable)
		{
			if(!base.BindResources(stage3DProxy, permutation, renderable))
				return false;

			uint regUsage = m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();

			if((regUsage & 131072u) != 0)
			{
				// If the fragment shader uses this register bit but no LUT was set, binding fails
				// by returning false instead of drawing without the texture.
				if(m_colorLUT == null)
					return false;
				stage3DProxy.SetTexture(1, m_colorLUT);
				stage3DProxy.SetSamplerState(1u, global::away3d.Stage3DProxy.SAMPLER_FILTER_LINEAR);
			}

			return true;
		}

		public override void UnbindResources(global::away3d.Stage3DProxy stage3DProxy, uint permutation)
		{
			base.UnbindResources(stage3DProxy, permutation);

			uint regUsage = m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();

			if((regUsage & 131072u) != 0)
			{
				stage3DProxy.SetTexture(1, null);
			}
		}

		public override int GetPermutation(bool isSkinned, uint features, uint pipelineStage)
		{
			int permutation = -1;

			switch(pipelineStage)
			{
			case 10:
			case 13:
				// Stages 10 and 13 choose the color LUT variant when bit 0 of features is set. Any
				// stage not listed here returns -1.
				permutation = (features & FEATURE_COLOR_LUT) == 0 ? 0 : 1;
				break;
			case 11:
				permutation = m_hasDepthNormals ? 2 : -1;
				break;
			case 12:
				permutation = m_hasDepthNormals ? 3 : -1;
				break;
			}

			return permutation;
		}

		protected override void LoadShaderPermutations(global::away3d.Stage3DProxy stage3DProxy, int lod)
		{
			// Only LOD 0 loads the depth and normals variants, at indices 2 and 3. At other LODs,
			// stages 11 and 12 return -1.
			m_hasDepthNormals = lod == 0;
			if(lod == 0)
			{
				CreatePermutations(4);

				LoadShaders(stage3DProxy, 0, "environment.vsh", "environment.psh");
				LoadShaders(stage3DProxy, 1, "environment.vsh", "environment_colorlut.psh");
				LoadShaders(stage3DProxy, 2, "environment.vsh", "environment_depth.psh");
				LoadShaders(stage3DProxy, 3, "environment.vsh", "environment_normals.psh");
			}
			else
			{
				CreatePermutations(2);

				LoadShaders(stage3DProxy, 0, "environment.vsh", "environment.psh");
				LoadShaders(stage3DProxy, 1, "environment.vsh", "environment_colorlut.psh");
			}
		}
	}
}
