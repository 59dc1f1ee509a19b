/*
 * Maps part names to asset URLs in four lookup tables (skeletons, animations, models, images),
 * fills them from an XML asset and uses them to fetch character parts by name. Load reuses the
 * static instance when one exists, so every call queues another XML onto one shared table. Parse
 * walks the top-level XML children, files each name/url pair under its tag, then frees the XML
 * node. The URL getters only read the tables. GetSkeleton, GetMesh and GetTexture also load the
 * asset, and model loads take the shader family current at call time, so SetShaderFamily must run
 * before models are requested.
 */
namespace game.actor
{
	using RxAssetXML = engine.asset.RxAssetXML;
	using RxShaderFamilyBase = engine.graphics.shader.RxShaderFamilyBase;
	using RxAssetModel = game.asset.RxAssetModel;
	using RxAssetImage = engine.asset.RxAssetImage;
	using RxXMLNode = engine.core.RxXMLNode;
	using RxFilePath = engine.loader.RxFilePath;
	using Object_fn = _root.Object_fn;
	using PSGetIndex = PlayScript.DynamicRuntime.PSGetIndex;
	using PSSetIndex = PlayScript.DynamicRuntime.PSSetIndex;
	using PSConverter = PlayScript.DynamicRuntime.PSConverter;
	public class RxCharacterPartsTable : RxAssetXML
	{
		
		
		/// <summary>
		/// Every constructor call sets this, so the most recently constructed table replaces any
		/// earlier one.
		/// </summary>
		public static RxCharacterPartsTable instance;
		
		/// <summary>
		/// Shared dynamic index helpers used for all reads and writes on the untyped URL tables
		/// below.
		/// </summary>
		private static readonly PSGetIndex s_getIndex = new PSGetIndex();
		private static readonly PSSetIndex s_setIndex = new PSSetIndex();
		
		//=========================================================================
		// PROPERTIES
		//=========================================================================
		
		private RxShaderFamilyBase m_shaderFamily;
		/// <summary>
		/// Each of these four tables is a dynamic object keyed by part name with a URL string as
		/// value; they start empty and only Parse fills them.
		/// </summary>
		private object m_skeletonURLs;
		private object m_animationURLs;
		private object m_meshURLs;
		private object m_textureURLs;
		
		//=========================================================================
		// MAIN METHODS
		//=========================================================================
		
		public RxCharacterPartsTable() : base()
		{
			RxCharacterPartsTable.instance = this;
			this.m_skeletonURLs = Object_fn.Object();
			this.m_animationURLs = Object_fn.Object();
			this.m_meshURLs = Object_fn.Object();
			this.m_textureURLs = Object_fn.Object();
		}
		
		//-------------------------------------------------------------------------
		
		public static RxCharacterPartsTable Load(string url)
		{
			// Reuse means a second Load queues onto the same table, so its entries go into the
			// same four maps instead of a new table's.
			RxCharacterPartsTable table = RxCharacterPartsTable.instance ?? new RxCharacterPartsTable();
			table.Queue(url, 3);
			return table;
		}
		
		//=========================================================================
		// ACCESSORS
		//=========================================================================
		
		public virtual void SetShaderFamily(RxShaderFamilyBase shaderFamily)
		{
			// Stored as given and passed to each later model load; assets already requested keep
			// the family that was current when they were requested.
			this.m_shaderFamily = shaderFamily;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual string GetSkeletonURL(string name)
		{
			string url = null;
			// A name that converts to false, such as null, skips the lookup and yields null; the
			// other three URL getters apply the same guard.
			if (PSConverter.ToBoolean(name))
			{
				url = s_getIndex.GetIndexImplicitToString(this.m_skeletonURLs, name);
			}
			return url;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual string GetAnimationURL(string name)
		{
			string url = null;
			if (PSConverter.ToBoolean(name))
			{
				url = s_getIndex.GetIndexImplicitToString(this.m_animationURLs, name);
			}
			return url;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual string GetMeshURL(string name)
		{
			string url = null;
			if (PSConverter.ToBoolean(name))
			{
				url = s_getIndex.GetIndexImplicitToString(this.m_meshURLs, name);
			}
			return url;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual string GetTextureURL(string name)
		{
			string url = null;
			if (PSConverter.ToBoolean(name))
			{
				url = s_getIndex.GetIndexImplicitToString(this.m_textureURLs, name);
			}
			return url;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual RxAssetModel GetSkeleton(string name)
		{
			// Unlike GetSkeletonURL, no guard on name runs here; only the lookup result decides,
			// and a null URL returns null without starting any load.
			string url = s_getIndex.GetIndexImplicitToString(this.m_skeletonURLs, name);
			if (url == null)
			{
				return null;
			}
			// Falls back to loading directly when no asset manager is set; GetTexture has no such
			// fallback.
			if (this.m_assetManager != null)
			{
				// The extra arguments false and the shader family go to the asset manager in the
				// same order that RxAssetModel.Load takes them below.
				RxAssetModel asset = this.m_assetManager.LoadAsset(typeof(RxAssetModel), url, 3, new object [] {false, this.m_shaderFamily}) as RxAssetModel;
				return asset;
			}
			return RxAssetModel.Load(url, 3, false, this.m_shaderFamily);
		}
		
		//-------------------------------------------------------------------------
		
		public virtual RxAssetModel GetMesh(string name)
		{
			string url = s_getIndex.GetIndexImplicitToString(this.m_meshURLs, name);
			if (url == null)
			{
				return null;
			}
			// Same two-way choice as GetSkeleton, asset manager first and direct RxAssetModel.Load
			// otherwise, written as one expression.
			RxAssetModel model = this.m_assetManager != null ? this.m_assetManager.LoadAsset(typeof(RxAssetModel), url, 3, new object [] {false, this.m_shaderFamily}) as RxAssetModel : RxAssetModel.Load(url, 3, false, this.m_shaderFamily);
			return model;
		}
		
		//-------------------------------------------------------------------------
		
		public virtual RxAssetImage GetTexture(string name)
		{
			string url = s_getIndex.GetIndexImplicitToString(this.m_textureURLs, name);
			if (url == null)
			{
				return null;
			}
			// The table already holds the URL converted by GetGpuTextureUrl during Parse, and the
			// load asks for the GPU texture type to match.
			return this.m_assetManager.LoadAsset(typeof(RxAssetImage), url, 3, new object [] {RxAssetImage.TYPE_GPU_TEXTURE}) as RxAssetImage;
		}
		
		//=========================================================================
		// PRIVATE METHODS
		//=========================================================================
		
		override protected bool Parse(flash.utils.ByteArray data, int size)
		{
			base.Parse(data, size);
			RxXMLNode node = this.GetXMLNode();
			// With no parsed tree, none of the tables are filled, but Parse still reports success
			// by returning true.
			if (node != null)
			{
				// A null child list is replaced by an empty vector, so the loop simply runs zero
				// times.
				foreach (RxXMLNode child in node.GetChildren() ?? new _root.Vector<RxXMLNode>())
				{
					string tag = child.GetTag();
					object attributes = child.GetAttributes();
					// A repeated name under the same tag overwrites the earlier URL, while the
					// same name under different tags lives in separate tables.
					string name = s_getIndex.GetIndexImplicitToString(attributes, "name");
					string url = s_getIndex.GetIndexImplicitToString(attributes, "url");
					// Tags other than these four match no case and are ignored.
					switch(tag)
					{
						case "skeleton":
						{
							s_setIndex.SetIndexToString(this.m_skeletonURLs, name, url);
							break;
						}
						
						case "animation":
						{
							s_setIndex.SetIndexToString(this.m_animationURLs, name, url);
							break;
						}
						
						case "model":
						{
							s_setIndex.SetIndexToString(this.m_meshURLs, name, url);
							break;
						}
						
						case "image":
						{
							// Only image URLs are rewritten through GetGpuTextureUrl before
							// storage; the other three tags store the raw url attribute.
							s_setIndex.SetIndexToString(this.m_textureURLs, name, RxFilePath.GetGpuTextureUrl(url, null));
							break;
						}
					}
				}
				// Once the tables hold the URLs the XML tree is no longer needed, so it is deleted
				// and the reference cleared.
				m_xmlNode.Delete();
				m_xmlNode = null;
			}
			return true;
		}
		
		//-------------------------------------------------------------------------
		
		override protected void Delete()
		{
			base.Delete();
			// Clearing the tables after the base cleanup releases every stored URL.
			this.m_skeletonURLs = null;
			this.m_animationURLs = null;
			this.m_meshURLs = null;
			this.m_textureURLs = null;
		}
	}
}
