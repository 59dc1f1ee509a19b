/*
 * Loads a binary model into an RxModel and, for non-animation models, sets the shader family on
 * its first material pass and creates GPU buffers. Load resolves the shader argument to a family,
 * reuses the cached asset for a URL or creates one, and queues it. The Stage3D proxy is static and
 * shared, so SetStage3DProxy has to run before a static model parses. GetInstance returns whatever
 * m_model.instance() yields, or null before parsing.
 */
using PlayScript;
using _root;







using engine.asset;
using engine.core;
using engine.graphics.material;
using engine.graphics.resources;
using engine.graphics.shader;
using engine.loader;

using engine.graphics;

using flash.utils;
using away3d;
using game.graphics;

using flash.display3D;


namespace game.asset {
	public class RxAssetModel : RxAsset {

		public RxAssetModel( RxShaderFamilyBase shaderFamily, bool isAnimation ) {
			m_shaderFamily = shaderFamily;
			// The tangent count is read once here; with no shader family, the model parses with 0
			// tangent vectors.
			m_numTangentVectors = (m_shaderFamily != null) ? (uint)m_shaderFamily.GetNumTangentVectors() : 0u;
			m_isAnimation = isAnimation;
		}

		public static void SetStage3DProxy( Stage3DProxy stage3DProxy ) {
			s_stage3DProxy = stage3DProxy;
		}


		public static RxAssetModel Load( string url, int priority, bool isAnimation, object shader ) {
			RxShaderFamilyBase shaderFamily;

			// The 'shader' parameter can either be a string or an RxShaderFamilyBase object
			if (shader is string) {
				string shaderName = shader as string;
				shaderFamily = RxShaderFamilyManager.GetShaderFamily(shaderName);
			}
			else {
				shaderFamily = shader as RxShaderFamilyBase;
			}

			// When a cached asset exists, the shaderFamily and isAnimation resolved above are not
			// used, and its constructor values stay.
			RxAssetModel res = Lookup(url) ?? new RxAssetModel(shaderFamily, isAnimation);
			res.Queue(url, priority);
			return res;
		}

		public static RxAssetModel Lookup( string url ) {
			return RxAsset.LookupWithType(url, typeof(RxAssetModel)) as RxAssetModel;
		}

		public virtual bool IsReady() {
			return m_isComplete;
		}

		protected override bool Parse( ByteArray data, int size ) {
			m_model = new RxModel();
			bool isSuccess = m_model.parse(data, m_url, m_numTangentVectors, m_assetManager, m_isAnimation);
			if (isSuccess == true) {
				m_size = (int)m_model.GetSize();
				if (m_assetManager != null) {
					m_model.AddReferenceToManagedAssets();
				}
				if (m_isAnimation == false && m_model.mesh != null) {
					RxMaterial modelMaterial = m_model.mesh.material;
					if (modelMaterial != null) {
						RxMaterialPass pass = modelMaterial.GetPass(0);
						pass.SetShaderFamily(m_shaderFamily);
					}
					else {
						RxLog.Warning("There is no material in the model: " + m_url, null );
					}

					// CreateGPUResources receives the static proxy set through SetStage3DProxy.
					m_gpuSize = (int)m_model.CreateGPUResources(s_stage3DProxy);
				}
			} 
			else {
				// On a failed parse, the file for this URL is removed from RxFileCache. Parse
				// still returns true either way.
				RxFileCache.instance.RemoveFile(m_url);
			}

			return true;
		}

		protected override void Delete() {
			if (m_model != null) {
				m_model.Delete();
				m_model = null;
			}

			base.Delete();
		}

		public virtual RxModel GetAsset() {
			return m_model;
		}

		public virtual RxModel GetInstance() {
			if (m_model!=null) {
				return m_model.instance();
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// The parsed model is deleted before the base reload, so the following parse builds a
		/// fresh one.
		/// </summary>
		public override void Reload() {
			if (m_model != null) {
				m_model.Delete();
				m_model = null;
			}

			base.Reload();
		}

		private RxModel m_model = null;
		private RxShaderFamilyBase m_shaderFamily;
		private uint m_numTangentVectors;
		
		private bool m_isAnimation;

		private static Stage3DProxy s_stage3DProxy;


		// Size in CPU data.
		private int m_size = 0;

		// Size in GPU memory (vertex and index buffers).
		private int m_gpuSize = 0;

		
	} //end RxAssetModel 
} //end package
