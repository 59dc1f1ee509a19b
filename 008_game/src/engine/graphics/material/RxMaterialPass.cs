using _root;
using away3d;
using engine.asset;
using engine.core;
using engine.graphics.resources;
using engine.graphics.shader;
using engine.loader;
using engine.math;
using PlayScript.DynamicRuntime;

namespace engine.graphics.material
{
	/// <summary>
	/// One render pass of a material: the shader family and feature bits that draw it, the colour,
	/// emissive and alpha threshold handed to the family, its blend factors and an optional texture
	/// of its own. A pass with blending is drawn with the translucent objects. Each new pass takes
	/// a unique positive ID; instances keep the ID of their source.
	/// </summary>
	public class RxMaterialPass : _root.Object
	{
		private static int s_id = 0;

		private int m_id;
		private bool m_enabled;
		private RxShaderFamilyBase m_shaderFamily;
		private uint m_shaderFeatures;
		private RxVector4 m_color;
		private RxVector4 m_emissive;
		private double m_alphaThreshold;
		private double m_specular;
		private double m_shininess;
		private uint m_srcBlend;
		private uint m_dstBlend;
		private object m_params;
		private RxAssetImage m_textureAsset;
		private bool m_ownsTextureAsset;
		private RxAssetManager m_assetManager;

		public RxMaterialPass()
		{
			m_id = ++s_id;
			m_enabled = true;
			m_shaderFamily = null;
			m_shaderFeatures = 0;
			m_color = new RxVector4(1.0, 1.0, 1.0, 1.0);
			m_emissive = new RxVector4(0.0, 0.0, 0.0, 0.0);
			m_alphaThreshold = 0.0;
			m_specular = 0.0;
			m_shininess = 1.0;
			m_srcBlend = Stage3DProxy.BLEND_FACTOR_ONE;
			m_dstBlend = Stage3DProxy.BLEND_FACTOR_ZERO;
			m_params = null;
			m_textureAsset = null;
			m_ownsTextureAsset = false;
			m_assetManager = null;
		}

		/// <summary>
		/// A copy sharing this pass's ID, shader family and texture, with its own colours, so an
		/// effect can change them without touching the source.
		/// </summary>
		public virtual RxMaterialPass Instance()
		{
			RxMaterialPass result = new RxMaterialPass();
			// The instance keeps the source's ID and does not use up a new one.
			s_id--;
			result.m_id = m_id;
			result.m_enabled = m_enabled;
			result.m_shaderFamily = m_shaderFamily;
			result.m_shaderFeatures = m_shaderFeatures;
			result.m_color.Copy(m_color);
			result.m_emissive.Copy(m_emissive);
			result.m_alphaThreshold = m_alphaThreshold;
			result.m_specular = m_specular;
			result.m_shininess = m_shininess;
			result.m_srcBlend = m_srcBlend;
			result.m_dstBlend = m_dstBlend;
			result.m_params = m_params;
			// The texture stays owned by the source pass.
			result.m_textureAsset = m_textureAsset;
			return result;
		}

		/// <summary>
		/// Reads the pass attributes of a material or effect node: color, emissive (r,g,b,a),
		/// alphaThreshold, specular, shininess and blendMode (a Stage3DProxy blend mode name).
		/// With loadTexture the "texture" attribute is loaded as this pass's own texture.
		/// </summary>
		public virtual void ParseFromXML(RxXMLNode node, RxAssetManager assetManager, bool loadTexture)
		{
			object attribs = node.GetAttributes();
			string str;

			str = GetAttribute(attribs, "color");
			if (!string.IsNullOrEmpty(str))
			{
				m_color.CopyFromString(str);
			}

			str = GetAttribute(attribs, "emissive");
			if (!string.IsNullOrEmpty(str))
			{
				m_emissive.CopyFromString(str);
			}

			str = GetAttribute(attribs, "alphaThreshold");
			if (!string.IsNullOrEmpty(str))
			{
				m_alphaThreshold = PSConverter.ToNumber(str);
			}

			str = GetAttribute(attribs, "specular");
			if (!string.IsNullOrEmpty(str))
			{
				m_specular = PSConverter.ToNumber(str);
			}

			str = GetAttribute(attribs, "shininess");
			if (!string.IsNullOrEmpty(str))
			{
				m_shininess = PSConverter.ToNumber(str);
			}

			str = GetAttribute(attribs, "blendMode");
			if (!string.IsNullOrEmpty(str))
			{
				Vector<uint> blendMode = Stage3DProxy.GetBlendModeEnums(str);
				SetBlendMode(blendMode[0], blendMode[1]);
			}

			if (loadTexture)
			{
				str = GetAttribute(attribs, "texture");
				if (!string.IsNullOrEmpty(str))
				{
					string url = RxFilePath.GetGpuTextureUrl(str);
					RxAssetImage asset;
					if (assetManager != null)
					{
						asset = assetManager.LoadAsset(typeof(RxAssetImage), url, 1, RxAssetImage.TYPE_GPU_TEXTURE) as RxAssetImage;
					}
					else
					{
						asset = RxAssetImage.Load(url, 1, RxAssetImage.TYPE_GPU_TEXTURE);
					}
					ReleaseTextureAsset();
					m_textureAsset = asset;
					m_ownsTextureAsset = true;
					m_assetManager = assetManager;
				}
			}
		}

		/// <summary>
		/// Queues the submesh with this pass's shader family, once per frame and pass, when the
		/// pass is enabled and belongs to the requested group (translucent or opaque). Returns the
		/// number of renderables queued, 0 or 1.
		/// </summary>
		public virtual uint AddRenderable(Stage3DProxy stage3DProxy, SubMesh subMesh, uint pipelineStage, bool translucent, uint passIndex)
		{
			if (!m_enabled || m_shaderFamily == null || IsTranslucent() != translucent)
			{
				return 0;
			}
			return m_shaderFamily.AddRenderable(subMesh.GetRenderable(), m_shaderFeatures, pipelineStage, passIndex);
		}

		/// <summary>
		/// Hands this pass's per-object values to its shader family and sets its blend factors, just
		/// before the family draws a submesh of the given material.
		/// </summary>
		public virtual void ApplyToShaderFamily(Stage3DProxy stage3DProxy, RxMaterial material, RxMatrix4x4 worldMatrix)
		{
			m_shaderFamily.SetWorldMatrix(worldMatrix);
			m_shaderFamily.SetColor(m_color);
			m_shaderFamily.SetEmissive(m_emissive);
			m_shaderFamily.SetAlphaThreshold(m_alphaThreshold);
			m_shaderFamily.SetSpecular(m_specular);
			m_shaderFamily.SetShininess(m_shininess);
			m_shaderFamily.SetParams(m_params);

			// The pass's own texture wins over the material's.
			RxGPUTexture2D texture = (m_textureAsset != null) ? m_textureAsset.GetGPUTexture() : null;
			if (texture == null && material != null)
			{
				texture = material.GetTexture();
			}
			m_shaderFamily.SetBaseTexture(texture);

			stage3DProxy.SetBlendFactors(m_srcBlend, m_dstBlend);
		}

		public virtual bool IsTranslucent()
		{
			return m_srcBlend != Stage3DProxy.BLEND_FACTOR_ONE || m_dstBlend != Stage3DProxy.BLEND_FACTOR_ZERO;
		}

		public virtual int GetID()
		{
			return m_id;
		}

		public virtual void Enable(bool enable)
		{
			m_enabled = enable;
		}

		public virtual void SetShaderFamily(RxShaderFamilyBase shaderFamily)
		{
			m_shaderFamily = shaderFamily;
		}

		public virtual RxShaderFamilyBase GetShaderFamily()
		{
			return m_shaderFamily;
		}

		public virtual void SetShaderFeatures(uint features)
		{
			m_shaderFeatures = features;
		}

		public virtual uint GetShaderFeatures()
		{
			return m_shaderFeatures;
		}

		/// <summary>
		/// The colour is copied, so later changes to the argument do not reach the pass.
		/// </summary>
		public virtual void SetColor(RxVector4 color)
		{
			m_color.Copy(color);
		}

		public virtual void SetColorRGBA(double r, double g, double b, double a)
		{
			m_color.Set(r, g, b, a);
		}

		public virtual void SetEmissiveRGBA(double r, double g, double b, double a)
		{
			m_emissive.Set(r, g, b, a);
		}

		/// <summary>
		/// Returns the pass's own vector; writing to it changes the pass.
		/// </summary>
		public virtual RxVector4 GetEmissive()
		{
			return m_emissive;
		}

		public virtual void SetAlphaThreshold(double threshold)
		{
			m_alphaThreshold = threshold;
		}

		public virtual void SetBlendMode(uint srcBlend, uint dstBlend)
		{
			m_srcBlend = srcBlend;
			m_dstBlend = dstBlend;
		}

		public virtual void SetParams(object @params)
		{
			m_params = @params;
		}

		/// <summary>
		/// Uses the asset as this pass's texture without taking a reference to it.
		/// </summary>
		public virtual void SetTextureAsset(RxAssetImage asset)
		{
			ReleaseTextureAsset();
			m_textureAsset = asset;
		}

		public virtual void Delete()
		{
			ReleaseTextureAsset();
			m_shaderFamily = null;
			m_params = null;
			m_enabled = false;
		}

		private void ReleaseTextureAsset()
		{
			if (m_textureAsset != null && m_ownsTextureAsset)
			{
				if (m_assetManager != null)
				{
					m_assetManager.ReleaseAssetReference(m_textureAsset);
				}
				else
				{
					m_textureAsset.Unload();
				}
			}
			m_textureAsset = null;
			m_ownsTextureAsset = false;
			m_assetManager = null;
		}

		private static string GetAttribute(object attribs, string name)
		{
			return PlayScript.Dynamic.hasOwnProperty(attribs, name) ? PSConverter.ImplicitToString(((dynamic)attribs)[name]) : null;
		}
	}
}
