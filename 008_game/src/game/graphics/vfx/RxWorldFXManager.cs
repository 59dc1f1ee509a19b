/*
 * Parses visual-effect definitions from XML into seven named tables, one per effect kind: sprite,
 * quad, model, particles, point light, material and part swap. It also holds the GPU resources and
 * shader families those effects share. While parsing, each "image" and "spriteSheet" element fills
 * a local table that is handed to every effect element that follows it in the same node, so those
 * elements must come before the effects that use them. Model, particle and material effects take
 * the shader family that is set when they are parsed, so the shader-family setters should run
 * before ParseFromXML. Callers then find effects by kind code and name with GetVFX, or remove them
 * with DeleteByParams.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _root;
using game.graphics.particles;
using game.graphics.shader;
using game.asset;
using away3d;

using engine.core;
using engine.loader;
using engine.asset;
using engine.graphics.shader;
using engine.graphics.sprite;
using engine.graphics.lighting;
using engine.graphics.material;
using engine.graphics.vfx;

namespace game.graphics.vfx
{
	/// <summary>
	/// Reached through the static instance property. The constructor builds the shared resources,
	/// and the effect tables fill later through ParseFromXML and AddPointLight.
	/// </summary>
	public class RxWorldFXManager : _root.Object
	{
	    /// <summary>
	    /// Set by each constructor call, so the most recently built manager is the one returned; it
	    /// is null until a manager has been constructed.
	    /// </summary>
	    private static RxWorldFXManager s_instance;
        /// <summary>
        /// Static, so it applies to every manager: while true, ParseFromXML returns before reading
        /// any node or starting any asset load.
        /// </summary>
        private static bool s_disableLoading = false;
	    
	    /// <summary>
	    /// Shared by every sprite effect. Its shader family is set through SetShaderFamilySpriteFX
	    /// and is not stored in a field here.
	    /// </summary>
	    private RxSprite3DResources m_spriteResources;
	    /// <summary>
	    /// Shared by every quad effect. SetShaderFamilyMeshFX also sets its shader family.
	    /// </summary>
	    private RxQuadMeshResources m_quadResources;
	    private Stage3DProxy m_stage3DProxy;
	    /// <summary>
	    /// Null until SetShaderFamilyMeshFX runs. Each model effect and model asset takes the value
	    /// held at the time it is parsed.
	    /// </summary>
	    private RxShaderFamilyMeshFX m_shaderFamilyMeshFX;
	    private RxShaderFamilyParticle m_shaderFamilyParticle;
	    private RxShaderFamilyWorldObject m_shaderFamilyWorldObject;
	    /// <summary>
	    /// One mesh built in the constructor and passed to every point-light effect, whether it
	    /// comes from XML or from AddPointLight.
	    /// </summary>
	    private RxPointLightMesh m_pointLightMesh;
	    /// <summary>
	    /// Each of these tables maps an effect name to its effect object. Names from XML carry the
	    /// source URL as a prefix, while AddPointLight generates its own names.
	    /// </summary>
	    private dynamic m_spriteFXArray;
	    private dynamic m_quadFXArray;
	    private dynamic m_meshFXArray;
	    private dynamic m_particleFXArray;
	    private dynamic m_lightFXArray;
	    private dynamic m_materialFXArray;
	    private dynamic m_partSwapFXArray;
	    /// <summary>
	    /// Filled only by RegisterChain; ParseFromXML stores nothing here.
	    /// </summary>
	    private dynamic m_chains;

		public static RxWorldFXManager instance
	    {
	        get
	        {
	            return s_instance;
	        }
	    }

	    /// <summary>
	    /// Builds the shared sprite, quad and point-light resources for the given Stage3D proxy.
	    /// The three stored shader-family fields start as null and are filled by the setters.
	    /// </summary>
	    public RxWorldFXManager(Stage3DProxy stage3DProxy)
	    {
	        s_instance = this;
	        
	        m_stage3DProxy = stage3DProxy;
	        
	        m_spriteResources = new RxSprite3DResources(stage3DProxy);
	        m_quadResources = new RxQuadMeshResources(stage3DProxy);
	        m_shaderFamilyMeshFX = null;
	        m_shaderFamilyParticle = null;
	        m_shaderFamilyWorldObject = null;
	        m_pointLightMesh = new RxPointLightMesh();
	        m_pointLightMesh.CreateMesh(stage3DProxy, 8);
	        m_spriteFXArray = _root.Object_fn.Object();
	        m_quadFXArray = _root.Object_fn.Object();
	        m_meshFXArray = _root.Object_fn.Object();
	        m_particleFXArray = _root.Object_fn.Object();
	        m_lightFXArray = _root.Object_fn.Object();
	        m_materialFXArray = _root.Object_fn.Object();
	        m_partSwapFXArray = _root.Object_fn.Object();
	        m_chains = _root.Object_fn.Object();
	    }
	    
	    public static void DisableLoading(bool disable)
	    {
	        s_disableLoading = disable;
	    }
	    
	    public static bool IsLoadingDisabled()
	    {
	        return s_disableLoading;
	    }
	    
	    /// <summary>
	    /// Walks the direct children of xmlNode and dispatches on each tag. Every asset load uses
	    /// the given priority and goes through assetManager when one is passed; otherwise it uses
	    /// the asset type's static Load. Loaded assets are added to assetGroup. An effect whose
	    /// name is already in its table is deleted first and replaced by the newly parsed one.
	    /// </summary>
	    public virtual void ParseFromXML(RxXMLNode xmlNode, RxAssetGroup assetGroup, string xmlURL, RxAssetManager assetManager, int priority)
	    {
            if (s_disableLoading)
                return;
	    
	        string name;
            string url;
            string tmpStr;
	        
	        // These two tables are keyed by the element's name attribute and live only for this
	        // call, so effects in one XML cannot refer to images or sprite sheets declared in
	        // another.
	        dynamic images = _root.Object_fn.Object();
            dynamic spriteSheets = _root.Object_fn.Object();
	        RxXMLNode rootNode = xmlNode;
	        
	        // A node with no children yields an empty vector, so the loop does nothing instead of
	        // failing.
	        foreach (RxXMLNode node in rootNode.GetChildren() ?? new _root.Vector<RxXMLNode>())
	        {
	            dynamic attributes = node.GetAttributes();
	            dynamic children = node.GetChildren();
	            string type = node.GetTag();
	            
	            switch (type)
	            {
	                case "image":
	                    name = attributes["name"];
                        PlayScript.Support.Delete(attributes, "name");
                        url = attributes["url"];
                        // An image with no url is skipped entirely: nothing is loaded, added to
                        // the group or recorded under its name.
                        if (url == null)
                            continue;
                        url = RxFilePath.GetGpuTextureUrl(url);
                        RxAssetImage image;
                        if (assetManager != null)
                            image = assetManager.LoadAsset(typeof(RxAssetImage), url, priority, RxAssetImage.TYPE_GPU_TEXTURE) as RxAssetImage;
                        else
                            image = RxAssetImage.Load(url, priority, RxAssetImage.TYPE_GPU_TEXTURE);
                        // Added to the group so the group covers this texture load alongside the
                        // other assets parsed from this XML.
                        assetGroup.Add(image);
                        images[name] = image;
	                    break;
	                case "spriteSheet":
	                    name = attributes["name"];
                        PlayScript.Support.Delete(attributes, "name");
                        tmpStr = attributes["cols"];
                        // The column and row counts and the fps are read as strings and converted;
                        // they are applied to the sheet after it has been requested.
                        uint cols = PSConverter.ToUInt(tmpStr);
                        tmpStr = attributes["rows"];
                        uint rows = PSConverter.ToUInt(tmpStr);
                        tmpStr = attributes["fps"];
                        double fps = PSConverter.ToNumber(tmpStr);
                        url = attributes["url"];
                        if (url == null)
                            continue;
                        // A leading slash is removed before the URL is converted; for example,
                        // "/fx/smoke.png" becomes "fx/smoke.png".
                        if (_root.String.charAt(url, 0.0) == "/")
                            url = _root.String.slice(url, 1);
                        url = RxFilePath.GetGpuTextureUrl(url);
                        RxAssetSpriteSheet spriteSheet;
                        if (assetManager != null)
                            spriteSheet = assetManager.LoadAsset(typeof(RxAssetSpriteSheet), url, priority, 512u) as RxAssetSpriteSheet;
                        else
                            spriteSheet = RxAssetSpriteSheet.Load(url, priority, 512u);
                        // The time per frame is the inverse of fps, so 25 fps gives 0.04 seconds;
                        // an fps of 0 or less leaves it at 0.
                        double frameTime = 0.0;
                        if (fps > 0)
                            frameTime = 1 / fps;
                        spriteSheet.SetNumCols(cols);
                        spriteSheet.SetNumRows(rows);
                        spriteSheet.SetFrameTime(frameTime);
                        spriteSheets[name] = spriteSheet;
                        assetGroup.Add(spriteSheet);
	                    break;
	                case "sprite":
	                    name = attributes["name"];
	                    // When xmlURL converts to true, the name gets the URL and a space as a
	                    // prefix. For example, "fx/world.xml" and "spark" give "fx/world.xml
	                    // spark", which keeps same-named effects from different files apart.
	                    if (PSConverter.ToBoolean(xmlURL))
                            name = xmlURL + " " + name;
	                    RxWorldSpriteFX spriteFX = m_spriteFXArray[name];
                        // On reload, the old effect is deleted before the new one is parsed. If
                        // the new parse fails, the key stays in the table with a null value.
                        if (spriteFX != null)
                        {
                            RxLog.Info("Reloading sprite VFX: " + name);
                            spriteFX.Delete();
                            spriteFX = null;
                            m_spriteFXArray[name] = null;
                        }
	                    spriteFX = new RxWorldSpriteFX(null, m_spriteResources);
	                    // The effect is stored only when its own parser reports success.
	                    if (spriteFX.ParseFromXML(node, xmlURL, images, spriteSheets, assetManager))
	                        m_spriteFXArray[name] = spriteFX;
	                    break;
                    case "quad":
                        name = attributes["name"];
                        if (PSConverter.ToBoolean(xmlURL))
                            name = xmlURL + " " + name;
                        RxWorldQuadMeshFX quadFX = m_quadFXArray[name];
                        if (quadFX != null)
                        {
                            RxLog.Info("Reloading quad VFX: " + name);
                            quadFX.Delete();
                            quadFX = null;
                            m_quadFXArray[name] = null;
                        }
	                    quadFX = new RxWorldQuadMeshFX(m_quadResources);
	                    // Quads share the quad resources, so they pick up the shader family set on
	                    // those resources instead of taking one here.
	                    if (quadFX.ParseFromXML(node, xmlURL, images, spriteSheets, assetManager))
	                        m_quadFXArray[name] = quadFX;
	                    break;
	                case "model":
	                    name = attributes["name"];
	                    if (PSConverter.ToBoolean(xmlURL))
                            name = xmlURL + " " + name;
	                    RxWorldMeshFX meshFX = m_meshFXArray[name];
                        // The previous model is deleted before the url check below, so a reloaded
                        // model with no url leaves its old slot null.
                        if (meshFX != null)
                        {
                            RxLog.Info("Reloading model VFX: " + name);
                            meshFX.Delete();
                            meshFX = null;
                            m_meshFXArray[name] = null;
                        }
                        url = attributes["url"];
                        if (url == null)
                            continue;
                        // The model URL is resolved through MergePath with a null base, unlike the
                        // texture URLs, which go through GetGpuTextureUrl.
                        url = RxFilePath.MergePath(null, url);
	                    meshFX = new RxWorldMeshFX(null, m_stage3DProxy);
	                    // The model asset is requested only after the effect parses successfully,
	                    // and it uses the mesh shader family that is current at this point.
	                    if (meshFX.ParseFromXML(node, xmlURL, images, spriteSheets, assetManager))
	                    {
	                        RxAssetModel assetMesh;
	                        if (assetManager != null)
                                assetMesh = assetManager.LoadAsset(typeof(RxAssetModel), url, priority, false, m_shaderFamilyMeshFX) as RxAssetModel;
                            else
                                assetMesh = RxAssetModel.Load(url, priority, false, m_shaderFamilyMeshFX);
                            assetGroup.Add(assetMesh);
                            meshFX.SetShaderFamily(m_shaderFamilyMeshFX);
                            meshFX.SetModel(assetMesh);
                            m_meshFXArray[name] = meshFX;
	                    }
	                    break;
	                case "particles":
	                    name = attributes["name"];
	                    if (PSConverter.ToBoolean(xmlURL))
                            name = xmlURL + " " + name;
	                    RxWorldParticleFX particleFX = m_particleFXArray[name];
                        if (particleFX != null)
                        {
                            RxLog.Info("Reloading particles VFX: " + name);
                            particleFX.Delete();
                            particleFX = null;
                            m_particleFXArray[name] = null;
                        }
	                    particleFX = new RxWorldParticleFX(null, m_stage3DProxy);
	                    if (particleFX.ParseFromXML(node, xmlURL, images, spriteSheets, assetManager))
	                    {
	                        // The particle family is attached after parsing, so the value current
	                        // at load time is fixed on this effect.
	                        particleFX.SetShaderFamily(m_shaderFamilyParticle);
                            m_particleFXArray[name] = particleFX;
                        }
	                    break;
                    case "pointLight":
	                    name = attributes["name"];
	                    if (PSConverter.ToBoolean(xmlURL))
                            name = xmlURL + " " + name;
	                    RxWorldLightFX lightFX = m_lightFXArray[name];
                        if (lightFX != null)
                        {
                            RxLog.Info("Reloading pointLight VFX: " + name);
                            lightFX.Delete();
                            lightFX = null;
                            m_lightFXArray[name] = null;
                        }
	                    // Every light from XML shares the one point-light mesh.
	                    lightFX = new RxWorldLightFX(null, m_pointLightMesh);
	                    if (lightFX.ParseFromXML(node, xmlURL, images, spriteSheets, assetManager))
                            m_lightFXArray[name] = lightFX;
	                    break;
	                case "material":
	                    name = attributes["name"];
	                    if (PSConverter.ToBoolean(xmlURL))
                            name = xmlURL + " " + name;
	                    RxWorldMaterialFX matFX = m_materialFXArray[name];
                        if (matFX != null)
                        {
                            RxLog.Info("Reloading material VFX: " + name);
                            matFX.Delete();
                            matFX = null;
                            m_materialFXArray[name] = null;
                        }
	                    matFX = new RxWorldMaterialFX();
	                    if (matFX.ParseFromXML(node, xmlURL, images, spriteSheets, assetManager))
	                    {
	                        // The world-object shader family is set on the material's pass, not on
	                        // the effect itself.
	                        RxMaterialPass matPass = matFX.GetMaterialPass();
	                        matPass.SetShaderFamily(m_shaderFamilyWorldObject);
	                        m_materialFXArray[name] = matFX;
	                    }
	                    break;
                    case "partSwap":
	                    name = attributes["name"];
	                    if (PSConverter.ToBoolean(xmlURL))
                            name = xmlURL + " " + name;
	                    RxWorldPartSwapFX partSwapFX = m_partSwapFXArray[name];
                        if (partSwapFX != null)
                        {
                            RxLog.Info("Reloading partSwap VFX: " + name);
                            partSwapFX.Delete();
                            partSwapFX = null;
                            m_partSwapFXArray[name] = null;
                        }
	                    partSwapFX = new RxWorldPartSwapFX();
	                    if (partSwapFX.ParseFromXML(node, xmlURL, images, spriteSheets, assetManager))
                            m_partSwapFXArray[name] = partSwapFX;
	                    break;
	                // Accepted so that it does not reach the error branch. Chains enter the
	                // manager only through RegisterChain.
	                case "chain":
	                    break;
	                default:
	                    // The log carries the unknown tag and the source URL, and parsing goes on
	                    // with the next sibling.
	                    RxLog.Error("RxWorldFXManager: Illegal VFX element", _root.Object_fn.Object(new string[] { "tag", "url" }, new object[] { type, xmlURL }));
	                    break;
	            }
	        }
	    }
	    
        /// <summary>
        /// A later call with the same name replaces the earlier chain.
        /// </summary>
        public virtual void RegisterChain(string name, RxWorldFXChain chain)
        {
            m_chains[name] = chain;
        }
        
        /// <summary>
        /// The key is removed only when it holds a non-null chain.
        /// </summary>
        public virtual void UnregisterChain(string name)
        {
            if (m_chains[name] != null)
                PlayScript.Support.Delete(m_chains, name);
        }
        
        public virtual RxWorldFXChain LookupChain(string name)
        {
            return m_chains[name];
        }

	    public virtual RxSprite3DResources GetSpriteResources()
	    {
	        return m_spriteResources;
	    }

	    public virtual RxQuadMeshResources GetQuadResources()
	    {
	        return m_quadResources;
	    }

	    public virtual RxPointLightMesh GetPointLightMesh()
	    {
	        return m_pointLightMesh;
	    }

	    public virtual Stage3DProxy GetStage3DProxy()
	    {
	        return m_stage3DProxy;
	    }
	    
	    /// <summary>
	    /// The family is stored for models parsed later and also pushed into the quad resources.
	    /// Models parsed earlier keep the family they were given.
	    /// </summary>
	    public virtual void SetShaderFamilyMeshFX(RxShaderFamilyMeshFX shaderFamily)
	    {
	        m_shaderFamilyMeshFX = shaderFamily;
            m_quadResources.SetShaderFamily(shaderFamily);
	    }
	    
	    public virtual RxShaderFamilyMeshFX GetShaderFamilyMeshFX()
	    {
	        return m_shaderFamilyMeshFX;
	    }

	    /// <summary>
	    /// Kept only inside the sprite resources; the getter below reads it back from there and
	    /// casts it.
	    /// </summary>
	    public virtual void SetShaderFamilySpriteFX(RxShaderFamilySpriteFX shaderFamily)
	    {
	        m_spriteResources.SetShaderFamily(shaderFamily);
	    }
	    
	    public virtual RxShaderFamilySpriteFX GetShaderFamilySpriteFX()
	    {
	        return (RxShaderFamilySpriteFX)m_spriteResources.GetShaderFamily();
	    }
	    
	    public virtual void SetShaderFamilyParticle(RxShaderFamilyParticle shaderFamily)
	    {
	        m_shaderFamilyParticle = shaderFamily;
	    }
	    
	    public virtual RxShaderFamilyParticle GetShaderFamilyParticle()
	    {
	        return m_shaderFamilyParticle;
	    }

	    /// <summary>
	    /// Stored on the shared point-light mesh, so it reaches every light effect that uses that
	    /// mesh.
	    /// </summary>
	    public virtual void SetShaderFamilyPointLight(RxShaderFamilyPointLightBase shaderFamily)
	    {
	        m_pointLightMesh.SetShaderFamily(shaderFamily);
	    }
	    
	    public virtual RxShaderFamilyPointLightBase GetShaderFamilyPointLight()
	    {
	        return m_pointLightMesh.GetShaderFamily();
	    }

	    public virtual void SetShaderFamilyWorldObject(RxShaderFamilyWorldObject shaderFamily)
	    {
	        m_shaderFamilyWorldObject = shaderFamily;
	    }
	    
	    public virtual RxShaderFamilyWorldObject GetShaderFamilyWorldObject()
	    {
	        return m_shaderFamilyWorldObject;
	    }
	    
	    /// <summary>
	    /// Wraps an existing point light in a light effect that uses the shared mesh, and stores it
	    /// under a generated name. The returned name is the key to use with GetVFX type 4 or with
	    /// DeleteByParams.
	    /// </summary>
	    public virtual string AddPointLight(RxPointLight pointLight)
        {
            RxWorldLightFX lightFX = new RxWorldLightFX(pointLight, m_pointLightMesh);
            
            string name;
            // The new name is "light" plus the number of keys already in the table, raised until
            // the name is unused. With three entries, it usually returns "light3". The key loop
            // only counts; the name it reads is overwritten afterwards.
            uint i = 0;
            IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(m_lightFXArray);
            while (keys.MoveNext())
            {
                name = PSConverter.ToString(keys.Current);
                i++;
            }
            name = "light" + i;
            // When names have gaps, the count can hit a taken name; for example, with "light0" and
            // "light2" the count is 2, "light2" is taken, and the loop settles on "light3".
            while (PlayScript.Dynamic.hasOwnProperty(m_lightFXArray, name))
                name = "light" + (++i);
            
            m_lightFXArray[name] = lightFX;
            
            return name;
        }

	    /// <summary>
	    /// Kind codes: 0 sprite, 1 quad, 2 model, 3 particles, 4 point light, 5 material, 6 part
	    /// swap. DeleteByParams uses the same codes. Any other code returns null.
	    /// </summary>
	    public virtual RxWorldBaseFX GetVFX(uint type, string name)
	    {
	        switch (type)
	        {
	            case 0:
	                return m_spriteFXArray[name];
                case 1:
                    return m_quadFXArray[name];
	            case 2:
	                return m_meshFXArray[name];
	            case 3:
	                return m_particleFXArray[name];
	            case 4:
	                return m_lightFXArray[name];
	            case 5:
	                return m_materialFXArray[name];
	            case 6:
	                return m_partSwapFXArray[name];
	            default:
	                break;
	        }
	        return null;
	    }
	    
	    public virtual void DeleteAll()
	    {
	        RxParticleEmitter.ResetStats();
	    }
	    
	    /// <summary>
	    /// Does nothing for null params. Otherwise it calls Delete on the effect and then removes
	    /// its key, so the matching Is…Loaded check afterwards returns false.
	    /// </summary>
	    public virtual void DeleteByParams(RxWorldFXParams @params)
	    {
	        if (@params == null)
	            return;
	        
	        // GetType here is the params object's own method returning the uint kind code, not the
	        // reflection call.
	        uint type = @params.GetType();
	        string name = @params.GetName();
	        switch (type)
	        {
	            case 0:
	                // A missing or null entry is left alone, so deleting the same name twice is
	                // harmless.
	                if (m_spriteFXArray[name] != null)
	                {
	                    m_spriteFXArray[name].Delete();
	                    PlayScript.Support.Delete(m_spriteFXArray, name);
	                }
	                break;
	            case 1:
	                if (m_quadFXArray[name] != null)
	                {
	                    m_quadFXArray[name].Delete();
	                    PlayScript.Support.Delete(m_quadFXArray, name);
	                }
	                break;
	            case 2:
	                if (m_meshFXArray[name] != null)
	                {
	                    m_meshFXArray[name].Delete();
	                    PlayScript.Support.Delete(m_meshFXArray, name);
	                }
	                break;
	            case 3:
	                if (m_particleFXArray[name] != null)
	                {
	                    m_particleFXArray[name].Delete();
	                    PlayScript.Support.Delete(m_particleFXArray, name);
	                }
	                break;
	            case 4:
	                if (m_lightFXArray[name] != null)
	                {
	                    m_lightFXArray[name].Delete();
	                    PlayScript.Support.Delete(m_lightFXArray, name);
	                }
	                break;
	            case 5:
	                if (m_materialFXArray[name] != null)
	                {
	                    m_materialFXArray[name].Delete();
	                    PlayScript.Support.Delete(m_materialFXArray, name);
	                }
	                break;
	            case 6:
	                if (m_partSwapFXArray[name] != null)
	                {
	                    m_partSwapFXArray[name].Delete();
	                    PlayScript.Support.Delete(m_partSwapFXArray, name);
	                }
	                break;
	            default:
	                break;
	        }
	        
	    }
	    
	    /// <summary>
	    /// These checks test whether the key exists, not its value, so a name left null by a failed
	    /// reload still counts as loaded.
	    /// </summary>
	    public virtual bool IsSpriteLoaded(string name)
	    {
	        return PlayScript.Dynamic.hasOwnProperty(m_spriteFXArray, name);
	    }
	    
	    public virtual bool IsQuadLoaded(string name)
	    {
	        return PlayScript.Dynamic.hasOwnProperty(m_quadFXArray, name);
	    }
	    
	    public virtual bool IsMeshLoaded(string name)
	    {
	        return PlayScript.Dynamic.hasOwnProperty(m_meshFXArray, name);
	    }
	    
	    public virtual bool IsParticleLoaded(string name)
	    {
	        return PlayScript.Dynamic.hasOwnProperty(m_particleFXArray, name);
	    }
	    
	    public virtual bool IsLightLoaded(string name)
	    {
	        return PlayScript.Dynamic.hasOwnProperty(m_lightFXArray, name);
	    }
	    
	    public virtual bool IsMaterialLoaded(string name)
	    {
	        return PlayScript.Dynamic.hasOwnProperty(m_materialFXArray, name);
	    }
	    
	    public virtual bool IsPartSwapLoaded(string name)
	    {
	        return PlayScript.Dynamic.hasOwnProperty(m_partSwapFXArray, name);
	    }
	}
}
