/*
 * Loads a scene XML file in two phases. Parse starts a load for each referenced model, vfx, image
 * and cubemap asset, using the asset manager when one is set and otherwise each type's static
 * Load. It records each asset in a name-keyed map, groups them all in an RxAssetGroup, and returns
 * false. When the group is ready, OnAssetsLoaded takes the "envmap" cubemap and "colorlut" image,
 * builds model and VFX chain instances from the "instance" nodes, and fires the callbacks.
 * AddToScene and RemoveFromScene then apply those instances to an RxScene, and Delete releases the
 * instances and the GPU references.
 */
using flash.events;
using flash.utils;
using engine.asset;
using engine.core;
using engine.loader;
using game.graphics;
using game.graphics.vfx;
using engine.graphics.resources;

using PlayScript;
using _root;


namespace game.asset {
	/**
	 * Asset for scene XML files.
	 */
	public class RxAssetScene : RxAssetXML {
		
		/**
		 * Loads a scene XML asset file.
		 * 
		 * <p>Returns an <code>RxAssetScene</code> object, which can be accessed after it has loaded by calling the
		 * GetScene() method.</p>
		 * 
		 * @param	url			URL of scene
		 * @param	priority	load priority
		 * @return				<code>RxAssetScene</code> object
		 */
		public static RxAssetScene Load( string url, int priority = PRIORITY_NORMAL ) {
			RxAssetScene res = Lookup(url) ?? new RxAssetScene();
			res.Queue(url, priority);
			return res;
		}
		
		/**
		 * Find a scene that has already loaded.
		 * 
		 * @param	url		URL of scene
		 * @return			<code>RxAssetScene</code> object or <code>null</code> if scene isn't loaded
		 */
		public static RxAssetScene Lookup( string url ) {
			return RxAsset.LookupWithType(url, typeof(RxAssetScene)) as RxAssetScene;
		}
		
		/**
		 * @private
		 */
		protected override bool Parse( ByteArray data, int size ) {
			base.Parse(data, size);
			// The raw bytes are cleared as soon as the base XML parse is done.
			data.clear();

			if (m_xmlNode == null) {
				RxLog.Error("RxAssetScene: XML failed to parse", null);
				// On a failed parse, this returns true without starting any dependent loads.
				return true;
			}

			RxAssetGroup loadAssets = new RxAssetGroup();

			// Each map is keyed by the node's name attribute. A repeated name overwrites the
			// earlier map entry, but both assets stay in the load group.
			m_modelAssetMap		= Object_fn.Object();
			m_vfxAssetMap		= Object_fn.Object();
			m_imageAssetMap		= Object_fn.Object();
			m_cubeMapAssetMap	= Object_fn.Object();

			Vector<RxXMLNode> codeInstances = m_xmlNode.GetChildren();
			foreach (RxXMLNode instanceNode in codeInstances) {
				dynamic attributes = instanceNode.GetAttributes();
				string tag = instanceNode.GetTag();

				switch (tag) {
				case "model":
				{
					string modelName		= attributes["name"];
					string modelUrl		= attributes["url"];
					string modelShader	= attributes["shader"];

					// Child URLs are resolved relative to the scene's own URL.
					string fullyQualifiedModelUrl	= RxFilePath.MergePath(m_url, modelUrl);
					RxAssetModel loadModelAsset;
					if (m_assetManager != null) {
						// The manager receives the constructor extras as an array, false for
						// isAnimation and then the shader name, matching the order of
						// RxAssetModel.Load's arguments.
						loadModelAsset = m_assetManager.LoadAsset(typeof(RxAssetModel), fullyQualifiedModelUrl, PRIORITY_NORMAL, new object[] {false, modelShader}) as RxAssetModel;
					}
					else {
						loadModelAsset = RxAssetModel.Load(fullyQualifiedModelUrl, PRIORITY_NORMAL, false, modelShader);
					}
					loadAssets.Add(loadModelAsset);
					m_modelAssetMap[modelName] = loadModelAsset;
					break;
				}
				case "vfx":
				{
					string vfxName	= attributes["name"];
					string vfxUrl		= attributes["url"];

					string fullyQualifiedVFXUrl	= RxFilePath.MergePath(m_url, vfxUrl);
					RxAssetVFX loadVFXAsset;
					if (m_assetManager != null) {
						loadVFXAsset = m_assetManager.LoadAsset(typeof(RxAssetVFX), fullyQualifiedVFXUrl, PRIORITY_NORMAL, new object[] {vfxName}) as RxAssetVFX;
					}
					else {
						loadVFXAsset = RxAssetVFX.Load(fullyQualifiedVFXUrl, PRIORITY_NORMAL, vfxName);
					}
					loadAssets.Add(loadVFXAsset);
					m_vfxAssetMap[vfxName] = loadVFXAsset;
					break;
				}
				case "image":
				{
					string imageName = attributes["name"];
					string imageUrl = attributes["url"];

					string fullyQualifiedImageUrl	= RxFilePath.MergePath(m_url, imageUrl);

					uint imageFlags;
					// Only the image named "colorlut" keeps its merged URL and uses
					// FORMAT_GPU_BGRA. Every other image loads as a GPU texture from the URL that
					// GetGpuTextureUrl returns.
					if (imageName == "colorlut") {
						imageFlags = RxAssetImage.FORMAT_GPU_BGRA;
					} else {
						imageFlags = RxAssetImage.TYPE_GPU_TEXTURE;
						fullyQualifiedImageUrl = RxFilePath.GetGpuTextureUrl(fullyQualifiedImageUrl, null);
					}
					
					RxAssetImage loadImageAsset;
					if (m_assetManager != null) {
						loadImageAsset = m_assetManager.LoadAsset(typeof(RxAssetImage), fullyQualifiedImageUrl, PRIORITY_NORMAL, new object[] {imageFlags}) as RxAssetImage;
					}
					else {
						loadImageAsset = RxAssetImage.Load(fullyQualifiedImageUrl, PRIORITY_NORMAL, imageFlags);
					}
					loadAssets.Add(loadImageAsset);
					m_imageAssetMap[imageName] = loadImageAsset;
					break;
				}
				case "cubemap":
				{
					string cubemapName = attributes["name"];
					string cubemapUrl = attributes["url"];

					string fullyQualifiedCubeMapUrl = RxFilePath.MergePath(m_url, cubemapUrl);
					// Cubemaps always go through GetGpuTextureUrl.
					fullyQualifiedCubeMapUrl = RxFilePath.GetGpuTextureUrl(fullyQualifiedCubeMapUrl, null);

					RxAssetGPUTextureCube loadGPUTextureCubeAsset;
					if (m_assetManager != null) {
						loadGPUTextureCubeAsset = m_assetManager.LoadAsset(typeof(RxAssetGPUTextureCube), fullyQualifiedCubeMapUrl, PRIORITY_NORMAL, new object[0]) as RxAssetGPUTextureCube;
					}
					else {
						loadGPUTextureCubeAsset = RxAssetGPUTextureCube.Load(fullyQualifiedCubeMapUrl, PRIORITY_NORMAL);
					}
					loadAssets.Add(loadGPUTextureCubeAsset);
					m_cubeMapAssetMap[cubemapName] = loadGPUTextureCubeAsset;
					break;
				}
				// postfx nodes are accepted here, but nothing is loaded for them.
				case "postfx":
					
					break;
				// Instance nodes need loaded models and VFX, so OnAssetsLoaded reads them after
				// the group is ready.
				case "instance":

					//deferred until after media loaded
					break;
				default:
					// An unknown tag is logged under the key "kind" and otherwise skipped.
					RxLog.Error("RxAssetScene: Unrecognized file type in layout.xml", Object_fn.Object(new string[] {"kind"}, new object[] {tag}) );
					break;
				}
			}

			// Returning false leaves completion to OnAssetsLoaded, which calls ExecuteCallbacks
			// once every grouped asset is ready.
			loadAssets.OnReady(OnAssetsLoaded);

			return false;
		}

		private void OnAssetsLoaded() {
			if (m_xmlNode == null) {
				ExecuteCallbacks(false);
				return;
			}

			bool callbackSuccess = true;

			var cubeMapNames = PlayScript.Dynamic.GetKeyEnumerator((object)m_cubeMapAssetMap);
			while (cubeMapNames.MoveNext()) {
				string cubeMapName = PlayScript.DynamicRuntime.PSConverter.ToString(cubeMapNames.Current);
				RxAssetGPUTextureCube cubeMapAsset = m_cubeMapAssetMap[cubeMapName];
				RxGPUTextureCube cubemapRes = cubeMapAsset.GetTextureCube();
				if (cubemapRes != null) {
					// Only the cubemap named "envmap" is kept. It takes a reference here, which
					// Delete releases.
					if (cubeMapName == "envmap") {
						m_envCubemap = cubemapRes;
						m_envCubemap.AddReference();
					}
				}
			}

			// If no image was named "colorlut", the lookup yields nothing and the check below
			// skips it.
			RxAssetImage colorLUTImageAsset = m_imageAssetMap["colorlut"];
			if (colorLUTImageAsset != null) {
				// m_colorLUT is replaced by the result of ChangeRefs, given the current and new
				// texture; Delete releases it.
				m_colorLUT = (RxGPUTexture2D)RxGPUResource.ChangeRefs(m_colorLUT, colorLUTImageAsset.GetGPUTexture());
			}

			// Both instance lists are created fresh each time the assets finish loading.
			m_modelInstances = new Vector<RxModelInstance>(0, false);
			m_vfxChainInstances = new Vector<RxVFXChainInstance>(0, false);

			Vector<RxXMLNode> codeInstances = m_xmlNode.GetChildren();
			foreach (RxXMLNode instanceNode in codeInstances) {
				if ( instanceNode.GetTag() != "instance" ) {
					continue;
				}

				dynamic attributes = instanceNode.GetAttributes();

				string type = attributes["type"];
				string name = attributes["name"];

				// "water" instances read the same model map as "model" ones but wrap the model in
				// RxWaterModelInstance. A name with no loaded asset, model or chain is skipped
				// without a log.
				if (type == "model" || type == "water") {
					RxAssetModel modelAsset = m_modelAssetMap[name];
					if (modelAsset != null) {
						RxModel model = modelAsset.GetAsset();
						if (model != null) {
							RxModelInstance modelInstance;
							if (type == "water") {
								modelInstance = new RxWaterModelInstance(model);
							} else {
								modelInstance = new RxModelInstance(model);
							}
							modelInstance.ParseFromXMLNode(instanceNode);
							m_modelInstances.push( modelInstance );
						}
					}
				}
				else if (type == "vfx") {
					RxAssetVFX vfxAsset = m_vfxAssetMap[name];
					if (vfxAsset != null) {
						string vfxChainName = attributes["chain"];
						// The chain is picked by the node's "chain" attribute within the VFX asset
						// named by its "name" attribute.
						RxWorldFXChain vfxChain = vfxAsset.GetChain(vfxChainName);
						if (vfxChain != null) {
							RxVFXChainInstance vfxChainInstance = new RxVFXChainInstance(vfxChain);
							vfxChainInstance.ParseFromXMLNode(instanceNode);
							m_vfxChainInstances.push( vfxChainInstance );
						}
					}
				}
			}

			ExecuteCallbacks(callbackSuccess);
		}

		protected override void Delete() {
			// Only the maps are dropped here; this method does not delete the child assets they
			// point to.
			m_modelAssetMap = null;
			m_vfxAssetMap = null;
			m_imageAssetMap = null;
			m_cubeMapAssetMap = null;

			if (m_modelInstances != null) {
				foreach (RxModelInstance modelInstance in m_modelInstances) {
					modelInstance.Delete();
				}
				// Each list is emptied after its instances are deleted, then set to null.
				m_modelInstances.length = 0;
				m_modelInstances = null;
			}

			if (m_vfxChainInstances != null) {
				foreach (RxVFXChainInstance vfxChainInstance in m_vfxChainInstances) {
					vfxChainInstance.Delete();
				}
				m_vfxChainInstances.length = 0;
				m_vfxChainInstances = null;
			}

			if (m_envCubemap != null) {
				m_envCubemap.Release();
				m_envCubemap = null;
			}

			if (m_colorLUT != null) {
				m_colorLUT.Release();
				m_colorLUT = null;
			}
			

			base.Delete();
		}

		public virtual void AddToScene( RxScene scene ) {
			if (m_modelInstances != null) {
				foreach (RxModelInstance modelInstance in m_modelInstances) {
					RxModel model = modelInstance.GetModel();
					if (model != null) {
						scene.AddModel(model);
					}
				}
			}

			if (m_vfxChainInstances != null) {
				// One spawn-params object is reused for every chain, with pooling off and owner
				// type "scene". Only its matrix changes per spawn.
				RxWorldFXSpawnParams spawnParams = new RxWorldFXSpawnParams();
				spawnParams.m_usePool = false;
				spawnParams.m_ownerType = "scene";
				foreach (RxVFXChainInstance vfxChainInstance in m_vfxChainInstances) {
					RxWorldFXChain vfxChain = vfxChainInstance.GetVFXChain();
					if ( vfxChain != null ) {
						spawnParams.m_matrix = vfxChainInstance.GetMatrix();
						vfxChain.Spawn(scene,spawnParams);
					}
				}
			}
		}

		/// <summary>
		/// Only models are removed; this method does not touch the chains spawned by AddToScene.
		/// </summary>
		public virtual void RemoveFromScene( RxScene scene ) {
			if (m_modelInstances != null) {
				foreach (RxModelInstance modelInstance in m_modelInstances) {
					RxModel model = modelInstance.GetModel();
					if (model != null) {
						scene.RemoveModel(model);
					}
				}
			}
		}

		public virtual Vector<RxModelInstance> GetModelInstances()
			{ return m_modelInstances; }

		public virtual Vector<RxVFXChainInstance> GetVFXChainInstances()
			{ return m_vfxChainInstances; }

		public virtual RxGPUTextureCube GetEnvironmentCubemap()
			{ return m_envCubemap; }
		public virtual RxGPUTexture2D GetColorLUT()
			{ return m_colorLUT; }

		/// <summary>
		/// These maps run from a node name to its loading asset. Parse fills them and
		/// OnAssetsLoaded reads them.
		/// </summary>
		private dynamic m_modelAssetMap;
		private dynamic m_vfxAssetMap;
		private dynamic m_imageAssetMap;
		private dynamic m_cubeMapAssetMap;

		private Vector<RxModelInstance> m_modelInstances;
		private Vector<RxVFXChainInstance> m_vfxChainInstances;
		/// <summary>
		/// The environment cubemap and colour LUT each hold a reference, released in Delete.
		/// </summary>
		private RxGPUTextureCube m_envCubemap;
		private RxGPUTexture2D m_colorLUT;
	}
}
