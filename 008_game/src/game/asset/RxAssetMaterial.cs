using PlayScript;
using _root;

using game.graphics.shader;


using engine.asset;
using engine.core;
using engine.graphics.material;

using flash.utils;

namespace game.asset {
	/**
	 * Asset for XML material files.
	 */
	public class RxAssetMaterial : RxAssetXML {
		/**
		 * Loads an XML material file.
		 * 
		 * <p>Returns an <code>RxAssetMaterial</code> object, which can be accessed after it has loaded by calling the
		 * GetMaterial() method.</p>
		 * 
		 * @param	url			URL of material
		 * @param	priority	load priority
		 * @return				<code>RxAssetMaterial</code> object
		 */
		public static RxAssetMaterial Load( string url, int priority = PRIORITY_NORMAL ) {
			// A cached asset is reused, so a shader family set on it earlier stays in effect.
			RxAssetMaterial res = Lookup(url) ?? new RxAssetMaterial();
			res.Queue(url, priority);
			return res;
		}

		/**
		 * Find a material that has already loaded.
		 * 
		 * @param	url		URL of material
		 * @return			<code>RxAssetMaterial</code> object or <code>null</code> if material isn't loaded
		 */
		public static RxAssetMaterial Lookup( string url ) {
			return RxAsset.LookupWithType(url, typeof(RxAssetMaterial)) as RxAssetMaterial;
		}

		/**
		 * Sets the shader family to use for the shader features in this material.
		 * 
		 * @param	shaderFamily	shader family to use
		 */
		public virtual void SetShaderFamily( RxShaderFamilyWorldObject shaderFamily ) {
			m_shaderFamily = shaderFamily;
		}

		/**
		 * Gets the currently set shader family.
		 * 
		 * @return	the current shader family
		 */
		public virtual RxShaderFamilyWorldObject GetShaderFamily() {
			return m_shaderFamily;
		}

		/**
		 * Gets the material
		 * @return	The loaded/cached RxMaterial
		 */
		public virtual RxMaterial GetMaterial() {
			return m_material;
		}

		/**
		 * @private
		 */
		protected override bool Parse( ByteArray data, int size ) {
			// A fresh material is built on every parse, with one pass per child node in document
			// order.
			base.Parse(data, size);
			RxXMLNode xmlNode = GetXMLNode();
			
			m_material = new RxMaterial(null);
			uint i = 0;
			Vector<RxXMLNode> nodes = xmlNode.GetChildren();
			foreach (RxXMLNode node in nodes) {
				// GetPass returning null means index i has no pass yet, so one is added; a node
				// count of 3 gives passes 0, 1 and 2.
				RxMaterialPass pass = m_material.GetPass(i++);
				if (pass == null) {
					pass = new RxMaterialPass();
					m_material.AddPass(pass);
				}
				pass.ParseFromXML(node, m_assetManager, true);

				string shaderName = ((dynamic)node.GetAttributes())["shader"];
				uint shaderFlags = RxShaderFamilyWorldObject.GetShaderFeaturesFromName(shaderName);
				
				// The shader family must be set before Parse runs; a family set afterwards does
				// not reach passes already parsed.
				pass.SetShaderFamily(m_shaderFamily);
				pass.SetShaderFeatures(shaderFlags);
			}
			
			// The raw bytes are dropped once passes are built, so this data cannot be parsed
			// again.
			data.clear();
			
			return true;
		}
		
		/**
		 * @private
		 */
		protected override void Delete() {
			// The material is deleted before the base asset is torn down.
			if (m_material != null) {
				m_material.Delete();
				m_material = null;
			}
			
			base.Delete();
		}
		
		// reference to the global shader:
		private RxShaderFamilyWorldObject m_shaderFamily;
		
		// Actual XML material
		private RxMaterial m_material = null;
	}
} //end package
