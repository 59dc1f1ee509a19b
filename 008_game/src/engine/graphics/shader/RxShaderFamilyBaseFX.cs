/*
 * Extends the UV-projection shader family with state for an effects shader: two textures with
 * their texture-coordinate matrices, a second color, a frame-blend factor, an x-ray color and
 * bias, an environment depth bias, and feature bits for choosing a permutation. Callers set this
 * state before rendering. BindResources reads the permutation's fragment-shader register usage and
 * binds only the texture slots that shader reads. UnbindResources then clears the same slots using
 * the same bits, so the two methods must stay in step.
 */
using _root;
using away3d;
using PlayScript.DynamicRuntime;
using engine.graphics.resources;
using engine.math;

namespace engine.graphics.shader
{
	public class  RxShaderFamilyBaseFX : RxShaderFamilyUVProjectBase
	{
		
		// texture coordinates
		// 0 -> RRTC_DIFF (default base texture)
		// 1 -> RRTC_IN1A (outline, stain, ...)
		
		// permutation flags
		public const uint	FEATURE_DEFAULT = (uint)( 0u);
		/// <summary>
		/// Each feature is a distinct bit, so features combine with OR; for example, dual texture
		/// plus frame blend is 1|4 = 5, and FEATURE_DEFAULT (0) means no features.
		/// </summary>
		public const uint	FEATURE_DUAL_TEXTURE = (uint)( 1u);
		public const uint	FEATURE_REFRACTING = (uint)( 2u);
		public const uint	FEATURE_FRAME_BLEND = (uint)( 4u);
		public const uint	FEATURE_XRAY = (uint)( 8u);		// note: enable standard alpha blending alongside
		
		
		/// <summary>
		/// Textures are kept by reference; when one is null at bind time, the stage's null texture
		/// is bound in its place.
		/// </summary>
		protected RxGPUTexture2D	m_texture0;									// owned by 'RxShaderFamilyBaseFX*' instance
		protected RxGPUTexture2D	m_texture1;									// owned by 'RxShaderFamilyBaseFX*' instance
		/// <summary>
		/// Matrices are stored by reference, not copied, so later changes the caller makes to them
		/// show up here.
		/// </summary>
		protected RxMatrix4x4	m_texcMatrix0;											// owned by 'RxShaderFamilyBaseFX*' instance
		protected RxMatrix4x4	m_texcMatrix1;											// owned by 'RxShaderFamilyBaseFX*' instance
		protected RxVector4	m_color1;												// owned by 'RxShaderFamilyBaseFX*' instance
		protected double	m_frameBlend;											// owned by 'RxShaderFamilyBaseFX'
		protected RxVector4	m_xrayColor;											// owned by 'RxShaderFamilyBaseFX*' instance
		protected double	m_xrayBias;												// owned by 'RxShaderFamilyBaseFX'
		protected double	m_envDepthBias;											// owned by 'RxShaderFamilyBaseFX'

		public RxShaderFamilyBaseFX(Stage3DProxy stage3DProxy, int lod)
			: base(stage3DProxy,lod)
		{
			// The second color starts as opaque white, like the base color; the x-ray color starts
			// at all zeros; frame blend and both biases start at zero; textures and matrices stay
			// null until set.
			m_color1 = new RxVector4((double)(  1.0),(double)(  1.0),(double)(  1.0),(double)(  1.0));
			this.m_frameBlend = (double)( 0.0);
			m_xrayColor = new RxVector4((double)(  0.0),(double)(  0.0),(double)(  0.0),(double)(  0.0));
			this.m_xrayBias = (double)( 0.0);
			this.m_envDepthBias = (double)( 0.0);
		}
		[Inline]
		/*virtual*/ public virtual void SetTexture0(RxGPUTexture2D texture)
		{
			m_texture0 = texture;
		}

		[Inline]
		/*virtual*/ public virtual RxGPUTexture2D GetTexture0()
		{
			return m_texture0;
		}

		[Inline]
		/*virtual*/ public virtual void SetTexture1(RxGPUTexture2D texture)
		{
			m_texture1 = texture;
		}

		[Inline]
		/*virtual*/ public virtual RxGPUTexture2D GetTexture1()
		{
			return m_texture1;
		}

		[Inline]
		/*virtual*/ public virtual void SetTexcMatrix0(RxMatrix4x4 texcMatrix)
		{
			m_texcMatrix0 = texcMatrix;
		}

		[Inline]
		/*virtual*/ public virtual RxMatrix4x4 GetTexcMatrix0()
		{
			return m_texcMatrix0;
		}

		[Inline]
		/*virtual*/ public virtual void SetTexcMatrix1(RxMatrix4x4 texcMatrix)
		{
			m_texcMatrix1 = texcMatrix;
		}

		[Inline]
		/*virtual*/ public virtual RxMatrix4x4 GetTexcMatrix1()
		{
			return m_texcMatrix1;
		}

		[Inline]
		/*virtual*/ public virtual void SetColor1(RxVector4 color)
		{
			// Copies component by component into the existing vector, so the caller's vector is
			// not retained and GetColor1 keeps returning the same instance.
			m_color1.x = color.x;
			m_color1.y = color.y;
			m_color1.z = color.z;
			m_color1.w = color.w;
		}

		[Inline]
		/*virtual*/ public virtual void SetColor1RGBA(double r, double g, double b, double a)
		{
			// Each double is narrowed to float, so any precision beyond single precision is lost.
			m_color1.x = (float)r;
			m_color1.y = (float)g;
			m_color1.z = (float)b;
			m_color1.w = (float)a;
		}

		[Inline]
		/*virtual*/ public virtual RxVector4 GetColor1()
		{
			// Returns the internal vector itself, so writing to it changes the color the shader
			// uses.
			return m_color1;
		}

		[Inline]
		/*virtual*/ public virtual void SetFrameBlend(double frameBlend)
		{
			m_frameBlend = frameBlend;
		}

		[Inline]
		/*virtual*/ public virtual double GetFrameBlend()
		{
			return m_frameBlend;
		}

		[Inline]
		/*virtual*/ public virtual void SetXrayColor(RxVector4 color)
		{
			m_xrayColor.x = color.x;
			m_xrayColor.y = color.y;
			m_xrayColor.z = color.z;
			m_xrayColor.w = color.w;
		}

		[Inline]
		/*virtual*/ public virtual void SetXrayColorRGBA(double r, double g, double b, double a)
		{
			m_xrayColor.x = (float)r;
			m_xrayColor.y = (float)g;
			m_xrayColor.z = (float)b;
			m_xrayColor.w = (float)a;
		}

		[Inline]
		/*virtual*/ public virtual RxVector4 GetXrayColor()
		{
			return m_xrayColor;
		}

		[Inline]
		/*virtual*/ public virtual void SetXrayBias(double bias)
		{
			m_xrayBias = bias;
		}

		[Inline]
		/*virtual*/ public virtual double GetXrayBias()
		{
			return m_xrayBias;
		}

		[Inline]
		/*virtual*/ public virtual void SetEnvDepthBias(double bias)
		{
			m_envDepthBias = bias;
		}

		[Inline]
		/*virtual*/ public virtual double GetEnvDepthBias()
		{
			return m_envDepthBias;
		}
		/*override virtual*/ public override bool BindResources(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			// If the base class refuses to bind, nothing is bound here and false is passed up. The
			// permutation's program must already be loaded, because its fragment shader's register
			// usage is read next.
			if(!base.BindResources(stage3DProxy,permutation,renderable)) return false;

			// bind textures
			uint fragRegUsage = (uint)m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();

			// bind base texture
			if((fragRegUsage & 65536u) != 0u) {
				// Bit 16 of the usage gates slot 0. With no texture set, the stage's null texture
				// keeps the slot bound, and the sampler state ORs the texture's own mip filter
				// into a fixed value.
				var texture = m_texture0 == null ? stage3DProxy.GetNullTexture2D() : m_texture0;
				stage3DProxy.SetTexture(0, texture);
				stage3DProxy.SetSamplerState(0u, 7u|texture.m_mipFilter);
			}
			// bind texture in slot 1(outline stain, rim, second stain, ...)
			if((fragRegUsage & 131072u) != 0u) {
				var texture = m_texture1 == null ? stage3DProxy.GetNullTexture2D() : m_texture1;
				stage3DProxy.SetTexture(1, texture);
				stage3DProxy.SetSamplerState(1u, 7u|texture.m_mipFilter);
			}
			// bind refraction texture
			if((fragRegUsage & 262144u) != 0u) {
				// The refraction texture comes from the shared shader parameters and uses a fixed
				// sampler state with no mip filter added.
				var texture = m_shaderParameters.m_refractionTexture == null ? stage3DProxy.GetNullTexture2D() : m_shaderParameters.m_refractionTexture;
				stage3DProxy.SetTexture(2, texture);
				stage3DProxy.SetSamplerState(2u, 4u);
			}
			return true;
		}

		/*override virtual*/ public override void UnbindResources(Stage3DProxy stage3DProxy, uint permutation)
		{
			// RenderObjects calls this after each permutation's renderables are drawn; it clears
			// only the slots whose usage bits were set when binding.
			base.UnbindResources(stage3DProxy,permutation);

			// unbind textures
			uint fragRegUsage = (uint)m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();
			
			// unbind base texture
			if((fragRegUsage & 65536u) != 0u) {
				stage3DProxy.SetTexture(0, null);
			}
			// unbind texture in slot 1(outline stain, rim, second stain, ...)
			if((fragRegUsage & 131072u) != 0u) {
				stage3DProxy.SetTexture(1, null);
			}
			// unbind refraction texture
			if((fragRegUsage & 262144u) != 0u) {
				stage3DProxy.SetTexture(2, null);
			}
		}
	}
}
