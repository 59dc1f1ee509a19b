/*
 * Shader family base for point-light passes that read a G-buffer. SetCommonStates binds the shared
 * vertex constants at registers 0–20 and the fragment constants at 0–15. BindResources binds the
 * family's own constants right after those, at 21 and 16. It then binds the G-buffer diffuse,
 * normal and specular targets and the depth texture to slots 0–3, according to the permutation's
 * fragment register usage. SetupConstants refuses to draw until shader parameters are set, and
 * UnbindResources clears the same slots.
 */
using away3d;
using engine.resource;
using engine.graphics.camera;
using engine.graphics.lighting;
using engine.graphics.material;
using engine.graphics.resources;
using engine.math;

namespace engine.graphics.shader
{
	public class  RxShaderFamilyPointLightBase : RxShaderFamilyBase
	{
		
		
		/// <summary>
		/// BindResources reads this without a null check; SetupConstants returns false while it is
		/// null.
		/// </summary>
		protected RxUVProjectShaderParameters	m_shaderParameters;
		protected RxPointLight	m_pointLight;									// owned by this instance

		public RxShaderFamilyPointLightBase(Stage3DProxy stage3DProxy, int lod)
			: base(stage3DProxy,lod)
		{
		}

		/*virtual*/ public virtual void SetShaderParameters(RxUVProjectShaderParameters shaderParameters)
		{
			m_shaderParameters = shaderParameters;
		}

		/*virtual*/ public virtual RxUVProjectShaderParameters GetShaderParameters()
		{
			return m_shaderParameters;
		}

		/*virtual*/ public virtual void SetPointLight(RxPointLight pointLight)
		{
			m_pointLight = pointLight;
		}

		/*virtual*/ public virtual RxPointLight GetPointLight()
		{
			return m_pointLight;
		}

		/*override virtual*/ public override bool SetupConstants(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			// Checks the parameters first, then the base rules, which return false if the family
			// is disabled or the permutation's program has not loaded.
			if(m_shaderParameters == null || !base.SetupConstants(stage3DProxy,permutation,renderable)) return false;
			return true;
		}

		/*override virtual*/ public override bool BindResources(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			if(!base.BindResources(stage3DProxy,permutation,renderable)) return false;

			// bind constant buffers
			stage3DProxy.vsConstBuffer.BindForVertexShader(stage3DProxy,21u,(int)GetNumVSConstants());
			// Vertex constants were bound at 21 with the count from GetNumVSConstants, and
			// fragment constants start at 16 with GetNumFSConstants; both counts are 0 unless a
			// subclass overrides them.
			stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy,16u,(int)GetNumFSConstants());

			// bind textures & samplers
			uint fragRegUsage = (uint)m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();
			RxRenderTarget renderTarget;
			RxGBuffer	shaderParameters = m_shaderParameters.m_gbuffer;

			// bind gbuffer diffuse texture(UVproj diffuse)
			if((fragRegUsage & 65536u) != 0u) {
				// Usage bits 16, 17 and 18 select G-buffer render targets 0, 1 and 2 for slots 0
				// to 2, and bit 19 selects the depth texture for slot 3; all four use sampler
				// state 0.
				renderTarget = shaderParameters.GetRenderTarget(0u);
				stage3DProxy.SetTexture(0, renderTarget.GetTexture());
				stage3DProxy.SetSamplerState(0u, 0u);
			}
			// bind gbuffer normal texture
			if((fragRegUsage & 131072u) != 0u) {
				renderTarget = shaderParameters.GetRenderTarget(1u);
				stage3DProxy.SetTexture(1, renderTarget.GetTexture());
				stage3DProxy.SetSamplerState(1u, 0u);
			}
			// bind gbuffer spec texture
			if((fragRegUsage & 262144u) != 0u) {
				renderTarget = shaderParameters.GetRenderTarget(2u);
				stage3DProxy.SetTexture(2, renderTarget.GetTexture());
				stage3DProxy.SetSamplerState(2u, 0u);
			}
			// bind gbuffer depth texture
			if((fragRegUsage & 524288u) != 0u) {
				stage3DProxy.SetTexture(3, m_shaderParameters.m_depthTexture);
				stage3DProxy.SetSamplerState(3u, 0u);
			}
			return true;
		}

		/*override virtual*/ public override void UnbindResources(Stage3DProxy stage3DProxy, uint permutation)
		{
			base.UnbindResources(stage3DProxy,permutation);

			// Reads the same usage bits as BindResources, so exactly the slots it bound are
			// cleared.
			uint fragRegUsage = (uint)m_shaderPermutations[permutation].GetFragmentShader().GetRegUsage();
			
			// unbind gbuffer diffuse texture(UVproj diffuse)
			if((fragRegUsage & 65536u) != 0u) {
				stage3DProxy.SetTexture(0, null);
			}
			// unbind gbuffer normal texture
			if((fragRegUsage & 131072u) != 0u) {
				stage3DProxy.SetTexture(1, null);
			}
			// unbind gbuffer spec texture
			if((fragRegUsage & 262144u) != 0u) {
				stage3DProxy.SetTexture(2, null);
			}
			// unbind gbuffer depth texture
			if((fragRegUsage & 524288u) != 0u) {
				stage3DProxy.SetTexture(3, null);
			}
		}

		/*override virtual*/ public override void SetCommonStates(Stage3DProxy stage3DProxy, RxCamera3D camera)
		{
			// bind constant buffers
			stage3DProxy.vsConstBuffer.BindForVertexShader(stage3DProxy,0u,21);
			stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy,0u,16);
		}
	}
}
