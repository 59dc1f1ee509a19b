/*
 * Renders a Stage3D game world plus up to four secondary viewports. The constructor creates the
 * Stage3D proxy with OnContextUpdate as its callback. That callback builds GPU resources when the
 * first context arrives, rebuilds them after device loss, and then fires the ready signal.
 * CreateShaders wires shader families into the post-FX and world-FX objects that
 * CreateGPUResources made. After that, each frame's Update and RenderScene fill gbuffer targets
 * with opaque geometry and lights by lighting mode, add translucent and refracting passes, and
 * composite to the back buffer through post effects or debug views. A separate path builds an
 * orthographic UV projection onto a streamed virtual giga-texture and derives the environment mesh
 * corners from it.
 */
using away3d;

using engine.core;
using engine.graphics;
using engine.ui;
using engine.asset;
using engine.graphics.lighting;
using engine.graphics.material;
using engine.graphics.postfx;
using engine.graphics.resources;
using engine.graphics.shader;
using engine.loader;
using engine.math;
using engine.profile;
using game.actor;
using game.asset;
using game.graphics.particles;
using engine.graphics.animation;
using game.graphics.shader;
using game.graphics.vfx;
using game.managers;
using game.ui;
using game.ui.core;
using game.ui3d.core;
using game.ui.combattext;
using engine.graphics.camera;
using game.core;
using flash.display;
using flash.display3D.textures;
using flash.display3D;
using flash.geom;
using flash.system;
using flash.utils;
using playscript.utils;
using System;
using engine.resource;
using game.graphics.away3d;

namespace game.graphics.away3d {
	/// <summary>
	/// One renderer, published through s_instance by its constructor. CreateShaders, SetScene,
	/// SetUVProjection and the quality presets dereference objects made in CreateGPUResources or
	/// CreateShaders, so they need the context callback to have built those first.
	/// </summary>
	public class RxRenderer : engine.core.RxISignal {

        //------------------------------------------------------------------------
        public const uint VIEWPORT_INVENTORY_CHARACTER = 0u;
        public const uint VIEWPORT_INSPECTOR = 1u;
        public const uint VIEWPORT_SCORE = 2u;
        public const uint VIEWPORT_VANITY = 3u;
        /// <summary>
        /// Count of viewport slots. It sizes the fixed-length m_viewports vector and bounds the
        /// index accepted by GetViewport.
        /// </summary>
        public const uint NUM_VIEWPORTS = 4u;

        /// <summary>
        /// Pass identifiers given to the scene's AddRenderable calls to pick which meshes, lights
        /// or effects are queued for the shader families in each pass.
        /// </summary>
        public const uint RENDER_PASS_DEFERRED_ALBEDO = 10u;
        public const uint RENDER_PASS_DEFERRED_DEPTH = 11u;
        public const uint RENDER_PASS_DEFERRED_NORMALS = 12u;
        public const uint RENDER_PASS_FORWARD_LIT = 13u;
        public const uint RENDER_PASS_REFRACTING = 14u;

        /// <summary>
        /// Selects the RenderScene branch. OFF draws albedo only. BASIC multiplies point lights
        /// into the albedo target. DEFERRED draws depth and normals first, accumulates lights into
        /// gbuffer channel 3 and blends that over the albedo.
        /// </summary>
        public const uint LIGHTING_MODE_OFF = 0u;
        public const uint LIGHTING_MODE_BASIC = 1u;
        public const uint LIGHTING_MODE_DEFERRED = 2u;

        /// <summary>
        /// Levels understood by SetGraphicsQualityWeb. The constructor starts m_graphicsQuality at
        /// -1, the same value as GRAPHICS_QUALITY_MIN.
        /// </summary>
        public const int GRAPHICS_QUALITY_MIN = -1;
        public const int GRAPHICS_QUALITY_LOW = 0;
        public const int GRAPHICS_QUALITY_MEDIUM = 1;
        public const int GRAPHICS_QUALITY_HIGH = 2;
        public const int GRAPHICS_QUALITY_MAX = 3;

        /// <summary>
        /// Anti-alias value passed to ConfigureBackBuffer and to the albedo gbuffer bind. Every
        /// preset in this class chooses ANTI_ALIAS_OFF; only SetAntiAliasing changes it.
        /// </summary>
        public const uint ANTI_ALIAS_OFF = 0u;
        public const uint ANTI_ALIAS_2x = 2u;
        public const uint ANTI_ALIAS_4x = 4u;
        public const uint ANTI_ALIAS_16x = 16u;

        //------------------------------------------------------------------------

        private static bool s_enableFPS = false;


        //------------------------------------------------------------------------

        public static RxRenderer s_instance = null;

        //------------------------------------------------------------------------

        private RxSignal m_readySignal = new RxSignal();

        /// <summary>
        /// Re-read from the proxy on each context update. Null means no usable context, and
        /// RenderScene, ResizeBackbuffer, SetGigaTexture and PrepareGBufferRenderTarget check it
        /// before doing GPU work.
        /// </summary>
        protected Context3D m_context = null;
        protected Stage3DProxy _stage3DProxy;

        protected double _backgroundR = 0;
        protected double _backgroundG = 0;
        protected double _backgroundB = 0;
        protected double _backgroundAlpha = 1;

        protected TextureBase _renderTarget = null;
        protected int _renderTargetSurface = 0;
        protected bool _swapBackBuffer = true;

        private RxCamera3D m_camera;

        private RxAssetGroup m_assetGroup;

        private RxUberPostFX m_uberPostFX;
        private RxWorldFXManager m_fxManager;
        private RxDebugRender m_debugRender;

        /// <summary>
        /// Sun light kept in world space. m_sunLightViewSpace is scratch storage that
        /// UpdateShaderLighting overwrites with a view-space copy on every call that has a view
        /// matrix.
        /// </summary>
        private RxDirectionalLight m_sunLightWorldSpace;
        private RxDirectionalLight m_sunLightViewSpace;

        private RxShaderFamilyEnvironment m_shaderFamilyEnvironment;
        private RxShaderFamilyWorldObject m_shaderFamilyWorldObject;
        private RxShaderFamilyWater m_shaderFamilyWater;
        private RxShaderFamilyMeshFX m_shaderFamilyMeshFX;
        private RxShaderFamilySpriteFX m_shaderFamilySpriteFX;
        private RxShaderFamilyParticle m_shaderFamilyParticle;
        private RxShaderFamilyPointLight m_shaderFamilyPointLight;
        /// <summary>
        /// Computed in CreateShaders from the quality level and m_disableRTs, then passed to every
        /// shader family constructor there.
        /// </summary>
        private int m_shaderLOD;

        /// <summary>
        /// A single parameter block handed to all seven shader families. A noise, colour, depth or
        /// sun-light value set on it applies to every family that reads it.
        /// </summary>
        private RxUVProjectShaderParameters m_shaderParameters;

        /// <summary>
        /// Set by SetGigaTexture. While it is null, LoadGigaTexture, StreamGigaTexture and the
        /// giga-texture debug view do nothing.
        /// </summary>
        private RxGigaTextureInfo m_gigaTexture = null;
        private RxVirtualTexture m_virtualTexture = null;
        private Rectangle m_virtualTextureDebugRect = null;

        /// <summary>
        /// UV projection built by SetUVProjection: the orthographic view, the projection remapped
        /// to 0..1 texture space, and their product.
        /// </summary>
        private RxMatrix4x4 m_uvViewMatrix;
        private RxMatrix4x4 m_uvProjMatrix;
        private RxMatrix4x4 m_uvViewProjMatrix;

        /// <summary>
        /// Min and max of the UV square's corners in the projection's view space, written by
        /// CalculateWorldXZBounds.
        /// </summary>
        private RxVector4 m_minViewAlignedPosition;
        private RxVector4 m_maxViewAlignedPosition;
        /// <summary>
        /// Fixed length 4, allocated once in the constructor and rewritten in place by
        /// CalculateWorldXZBounds. SetGigaTexture gives these corners to the environment mesh.
        /// </summary>
        private _root.Vector<RxVector4> m_environmentCornerPoints;

        private RxAssetScene m_sceneAsset;
        private RxEnvironmentMesh m_environmentMesh;
        private RxGBuffer m_gbuffer;
        /// <summary>
        /// Upper limit for gbuffer and post-FX target size. ResizeBackbuffer uses the smaller of
        /// this and the back-buffer size.
        /// </summary>
        private uint m_maxRenderTargetWidth;
        private uint m_maxRenderTargetHeight;
        private RxGPUTexture2D m_noiseTexture;
        private RxGPUTexture2D m_blackTexture;
        private RxGPUTexture2D m_whiteTexture;
        private RxGPUTextureCube m_defaultEnvironmentCubeTexture;
        private RxGPUTextureCube m_environmentCubeTexture;

        /// <summary>
        /// One bit per gbuffer channel: bit n shows channel n. Any set bit replaces the final
        /// composite with the channel debug view in RenderScene.
        /// </summary>
        private uint m_showGBufferChannelsMask;
        /// <summary>
        /// Fixed length NUM_VIEWPORTS. Entries stay null until CreateGPUResources fills every slot.
        /// </summary>
        private _root.Vector<RxViewport> m_viewports;
        /// <summary>
        /// Scissor rectangles that leave off the last minHudHeight rows. The low one is in gbuffer
        /// pixels for scene passes; the high one is in back-buffer pixels for the post-FX pass.
        /// Both stay null until ResizeBackbuffer succeeds.
        /// </summary>
        private Rectangle m_sceneLowScissorRect;
        private Rectangle m_sceneHighScissorRect;

        private RxTimerWorker m_worker;
        private RxDualProfiler m_dualProfiler;
        private uint m_lightingMode;
        private uint m_antiAlias;
        private int m_graphicsQuality;
        private int m_graphicsResolution;
        /// <summary>
        /// When true, scenes draw straight to the back buffer. The gbuffer gets no channels, the
        /// final composite only clears and applies the vignette, and refraction gets no colour
        /// texture.
        /// </summary>
        private bool m_disableRTs;
        private Rectangle m_normalizedViewportRect;
        /// <summary>
        /// Enables the stencil setup that marks viewport pixels with reference i + 1 and main-scene
        /// pixels with 0. The stencil launch parameter can turn it off.
        /// </summary>
        private bool m_doStencil;
        private int m_graphicsQualityRecommended;
        private int m_graphicsQualityMaxRecommended;

        /// <summary>
        /// The constructor overwrites these NaN initialisers with 0, and GPUPerfTest resets the
        /// score to 0 again.
        /// </summary>
        private double m_gpuPerfScore = double.NaN;
        private double m_gpuPerfTime = double.NaN;
        /// <summary>
        /// Debug bit mask read by RenderBounds. Zero skips bounds drawing in RenderScene.
        /// </summary>
        private uint m_displayBounds;
        /// <summary>
        /// m_disableAll stops both Update and RenderScene. m_disableUpdates stops only Update, and
        /// m_disablePostFX changes only the final composite.
        /// </summary>
        private bool m_disableAll;
        private bool m_disableUpdates;
        private bool m_disablePostFX;

        private RxAssetImage m_testTextureAsset;
        private Texture m_bgr565Texture;

		/// <summary>
		/// Publishes itself as s_instance first, then stores the camera, worker and profiler and
		/// sets neutral defaults. It creates the Stage3D proxy on the stage's first Stage3D and
		/// stores the proxy in RxRenderGlobals. No GPU object is created here; that waits for
		/// OnContextUpdate.
		/// </summary>
		public RxRenderer(Stage stage, RxCamera3D camera, RxTimerWorker worker, RxDualProfiler dualProfiler)
        {
            s_instance = this;

            // Save the object references
            m_camera = camera;
            m_worker = worker;
            
            // Create objects
            m_uberPostFX = null;
            m_fxManager = null;
            m_debugRender = null;
            m_sunLightWorldSpace = new RxDirectionalLight();
            m_sunLightViewSpace = new RxDirectionalLight();
            m_shaderFamilyEnvironment = null;
            m_shaderFamilyWorldObject = null;
            m_shaderFamilyWater = null;
            m_shaderFamilyMeshFX = null;
            m_shaderFamilySpriteFX = null;
            m_shaderFamilyParticle = null;
            m_shaderFamilyPointLight = null;
            m_shaderLOD = 0;
            m_shaderParameters = null;
            m_gigaTexture = null;
            m_virtualTexture = null;
            m_virtualTextureDebugRect = null;

            m_uvViewMatrix = new RxMatrix4x4();
            m_uvProjMatrix = new RxMatrix4x4();
            m_uvViewProjMatrix = new RxMatrix4x4();

            m_minViewAlignedPosition = new RxVector4(0d, 0d, 0d, 0d);
            m_maxViewAlignedPosition = new RxVector4(0d, 0d, 0d, 0d);
            // Four reusable vectors are made here so CalculateWorldXZBounds can write results
            // without allocating.
            m_environmentCornerPoints = new _root.Vector<RxVector4>(4, true);
            for (int i = 0; i < m_environmentCornerPoints.length; ++i)
            {
                m_environmentCornerPoints[i] = new RxVector4(0d, 0d, 0d, 0d);
            }

            m_sceneAsset = null;
            m_environmentMesh = null;
            m_gbuffer = null;
            // Starting size limit. DetermineGraphicsQualityMobile replaces it inside
            // CreateGPUResources before anything is sized.
            m_maxRenderTargetWidth = 1024u;
            m_maxRenderTargetHeight = 768u;
            m_noiseTexture = null;
            m_blackTexture = null;
            m_whiteTexture = null;
            m_defaultEnvironmentCubeTexture = null;
            m_environmentCubeTexture = null;

            m_showGBufferChannelsMask = 0u;
            m_viewports = new _root.Vector<RxViewport>((int)NUM_VIEWPORTS, true);
            m_sceneLowScissorRect = null;
            m_sceneHighScissorRect = null;

            m_dualProfiler = dualProfiler;
            m_displayBounds = 0u;
            m_disableAll = false;
            m_disableUpdates = false;
            m_disablePostFX = false;
            // Replaces the NaN field initialisers with zero.
            m_gpuPerfScore = 0d;
            m_gpuPerfTime = 0d;
            m_graphicsResolution = -1;
            m_graphicsQuality = -1;
            m_graphicsQualityRecommended = -1;
            m_graphicsQualityMaxRecommended = -1;
            m_lightingMode = LIGHTING_MODE_BASIC;
            m_antiAlias = ANTI_ALIAS_OFF;

            // The context callback can run for the first context and again after device loss.
            // OnContextUpdate tells the two apart through WasDeviceLost.
            _stage3DProxy = new global::away3d.Stage3DProxy(stage, stage.stage3Ds[0], new Action(OnContextUpdate));
            RxRenderGlobals.s_stage3DProxy = _stage3DProxy;
        }

        //------------------------------------------------------------------------

        private double backgroundR
        {
            get { return this._backgroundR; }
            set { this._backgroundR = value; }
        }

        private double backgroundG
        {
            get { return this._backgroundG; }
            set { this._backgroundG = value; }
        }

        private double backgroundB
        {
            get { return this._backgroundB; }
            set { this._backgroundB = value; }
        }

        private double backgroundAlpha
        {
            get { return this._backgroundAlpha; }
            set { this._backgroundAlpha = value; }
        }

		public static RxRenderer GetInstance()
        {
            return s_instance;
        }

        /// <summary>
        /// Returns null when no renderer has been constructed; otherwise returns the proxy's
        /// profile string through GetProfile.
        /// </summary>
        public static string enx()  //getProfile
        {
            return RxRenderer.s_instance != null ? RxRenderer.s_instance.GetProfile() : null;
        }

        /// <summary>
        /// Same null handling as enx, but returns the proxy's driver string through GetDriver.
        /// </summary>
        public static string eny()//getDriver
        {
            return RxRenderer.s_instance != null ? RxRenderer.s_instance.GetDriver() : null;
        }

        private void CheckWhitelist()
        {
        }

        /// <summary>
        /// The textureCompression launch parameter takes precedence over the device's reported
        /// format. ETC2 support is flagged only when the comma-separated device list holds an
        /// element exactly equal to "etc2". For example, "dxt,etc2" matches, but "ETC2" or " etc2"
        /// with a leading space do not.
        /// </summary>
        private void DetectTextureFormat()
        {
            string format = RxLaunchParameters.GetString("textureCompression");
            if (format == null)
            {
                format = DeviceInfo.TextureCompressionFormat;
            }
            RxFilePath.SetGpuTextureFormat(format);

            _root.Array formats = _root.String.split(DeviceInfo.TextureCompressionFormats, ",", int.MaxValue);
            if (formats.indexOf("etc2", 0) >= 0)
            {
                RxFilePath.SetGPUSupportsETC2();
            }
        }


        /// <summary>
        /// With no context it reports initialisation failure and returns without firing the ready
        /// signal. When the device is ready, a restored device takes the recreate path, and a first
        /// context registers the proxy with the asset classes and builds all GPU resources. The
        /// ready signal then fires, including when the device is not yet ready.
        /// </summary>
        private void OnContextUpdate()
        {
            m_context = _stage3DProxy.context3D;

            if (m_context == null)
            {
                RxClientError.OnRendererInitializationFailed();
                return;
            }

            CheckWhitelist();
            DetectTextureFormat();
        
            if (_stage3DProxy.IsDeviceReady())
            {
                if (_stage3DProxy.WasDeviceLost())
                {
                    RecreateGPUResources();
                }
                else
                {
                    // RxAssetModel only stores the _stage3DProxy. Users to have to go in
                    // and explicitly ask for the context to be set again
                    RxAssetImage.SetStage3DProxy(_stage3DProxy);
                    RxAssetModel.SetStage3DProxy(_stage3DProxy);
                    RxAssetGPUTextureCube.SetStage3DProxy(_stage3DProxy);
                    RxParticleEmitter.SetStage3DProxy(_stage3DProxy);

                    // RxParticleEmitter already holds the proxy when CreateGPUResources registers
                    // its particle pools.
                    CreateGPUResources();
                }
            }

            // Callbacks registered through OnReady run here. An exception from CreateGPUResources,
            // such as a failed gbuffer, stops before this line.
            m_readySignal.Signal();
        }

        public virtual void OnReady(Delegate callback)
        {
            m_readySignal.OnReady(callback);
        }

        /// <summary>
        /// Each call builds a new group with two GPU textures and six materials, plus an optional
        /// environment cubemap named by the envCubemap launch parameter. The caller gets the group
        /// to wait on. When that cubemap finishes loading, its callback makes it the default
        /// cubemap, which SetScene falls back to for scenes without one.
        /// </summary>
        public virtual RxAssetGroup LoadAssets()
        {
            string url;

            m_assetGroup = new RxAssetGroup();

            url = RxFilePath.GetGpuTextureUrl("engine/dot_shadow.atf", null);
            m_assetGroup.Add(RxAssetImage.Load(url, 3, RxAssetImage.TYPE_GPU_TEXTURE));

            url = RxFilePath.GetGpuTextureUrl("engine/noise.atf", null);
            m_assetGroup.Add(RxAssetImage.Load(url, 3, RxAssetImage.TYPE_GPU_TEXTURE));

            m_assetGroup.Add(RxAssetMaterial.Load("materials/highlight_enemy.xml", 3));
            m_assetGroup.Add(RxAssetMaterial.Load("materials/highlight_friendly.xml", 3));
            m_assetGroup.Add(RxAssetMaterial.Load("materials/highlight_neutral.xml", 3));
            m_assetGroup.Add(RxAssetMaterial.Load("materials/highlight_spawner.xml", 3));
            m_assetGroup.Add(RxAssetMaterial.Load("materials/immune.xml", 3));
            m_assetGroup.Add(RxAssetMaterial.Load("materials/xray.xml", 3));

            string envCubemapTextureId = RxLaunchParameters.GetString("envCubemap");
            if (!string.IsNullOrEmpty(envCubemapTextureId))
            {
                envCubemapTextureId = RxFilePath.GetGpuTextureUrl(envCubemapTextureId, null);
                RxAssetGPUTextureCube cubemap = RxAssetGPUTextureCube.Load(envCubemapTextureId, 3);
                cubemap.OnReady(new Action(() =>
                {
                    CreateDefaultEnvironmentCubemap(cubemap);
                }));
                m_assetGroup.Add(cubemap);
            }

            return m_assetGroup;
        }

        /// <summary>
        /// Unloads and drops the group that LoadAssets created, so LoadAssets has to have run
        /// first.
        /// </summary>
        public virtual void UnloadAssets()
        {
            m_assetGroup.Unload();
            m_assetGroup = null;
        }

        public virtual RxWorldFXManager GetWorldFXManager()
        {
            return m_fxManager;
        }

        /// <summary>
        /// Needs CreateGPUResources to have run, because it wires the families into m_fxManager and
        /// m_uberPostFX made there. The LOD is (quality &gt; 0 ? 0 : 1) + (RTs disabled ? 2 : 0).
        /// The mobile profile (quality LOW = 0, RTs off) gives 1 + 2 = 3, while HIGH with RTs on
        /// gives 0.
        /// </summary>
        public virtual void CreateShaders()
        {
            m_shaderLOD = (m_graphicsQuality > 0 ? 0 : 1) + (m_disableRTs ? 2 : 0);
            RxWaterModelInstance.SetRTsDisabled(m_disableRTs);
            int waterShaderLOD = m_shaderLOD;

            m_shaderFamilyEnvironment = new RxShaderFamilyEnvironment(_stage3DProxy, m_shaderLOD);
            m_shaderFamilyWorldObject = new RxShaderFamilyWorldObject(_stage3DProxy, m_shaderLOD);
            m_shaderFamilyWater = new RxShaderFamilyWater(_stage3DProxy, waterShaderLOD);
            m_shaderFamilyMeshFX = new RxShaderFamilyMeshFX(_stage3DProxy, m_shaderLOD);
            m_shaderFamilySpriteFX = new RxShaderFamilySpriteFX(_stage3DProxy, m_shaderLOD);
            m_shaderFamilyParticle = new RxShaderFamilyParticle(_stage3DProxy, m_shaderLOD);
            m_shaderFamilyPointLight = new RxShaderFamilyPointLight(_stage3DProxy, m_shaderLOD);

            m_shaderParameters = new RxUVProjectShaderParameters();
            m_shaderFamilyEnvironment.SetShaderParameters(m_shaderParameters);
            m_shaderFamilyWorldObject.SetShaderParameters(m_shaderParameters);
            m_shaderFamilyWater.SetShaderParameters(m_shaderParameters);
            m_shaderFamilyMeshFX.SetShaderParameters(m_shaderParameters);
            m_shaderFamilySpriteFX.SetShaderParameters(m_shaderParameters);
            m_shaderFamilyParticle.SetShaderParameters(m_shaderParameters);
            m_shaderFamilyPointLight.SetShaderParameters(m_shaderParameters);

            RxShaderFamilyManager.AddShaderFamily("environment", m_shaderFamilyEnvironment);
            RxShaderFamilyManager.AddShaderFamily("worldobject", m_shaderFamilyWorldObject);
            RxShaderFamilyManager.AddShaderFamily("water", m_shaderFamilyWater);
            RxShaderFamilyManager.AddShaderFamily("meshfx", m_shaderFamilyMeshFX);
            RxShaderFamilyManager.AddShaderFamily("spritefx", m_shaderFamilySpriteFX);
            RxShaderFamilyManager.AddShaderFamily("particle", m_shaderFamilyParticle);
            RxShaderFamilyManager.AddShaderFamily("pointlight", m_shaderFamilyPointLight);

            m_fxManager.SetShaderFamilyMeshFX(m_shaderFamilyMeshFX);
            m_fxManager.SetShaderFamilySpriteFX(m_shaderFamilySpriteFX);
            m_fxManager.SetShaderFamilyParticle(m_shaderFamilyParticle);
            m_fxManager.SetShaderFamilyPointLight(m_shaderFamilyPointLight);
            m_fxManager.SetShaderFamilyWorldObject(m_shaderFamilyWorldObject);

            // Point-light feature 0 is the setting RenderLightsDeferred also selects.
            // RenderLightsBasic switches it to 1 on every basic-lit frame.
            m_fxManager.GetPointLightMesh().SetShaderFeatures(0u);

            // A null view matrix hands the world-space sun to the shaders unchanged. The per-pass
            // setup methods later replace it with a view-space copy.
            UpdateShaderLighting(m_sunLightWorldSpace, null);

            // Textures created before the parameter block existed are pushed in now.
            // SetNoiseTexture and SetScene forward to the block only when it is non-null.
            m_shaderParameters.SetNoiseTexture(m_noiseTexture);
            m_shaderParameters.SetEnvironmentCubeTexture(m_environmentCubeTexture);
            m_shaderParameters.SetGBuffer(m_gbuffer);

            m_uberPostFX.CreateShaders(_stage3DProxy);
            m_uberPostFX.SetNoiseTexture(m_noiseTexture);
        }

        /// <summary>
        /// Performs no measurement. It resets the score to 0 and both quality recommendations to
        /// -1, then returns 0.
        /// </summary>
        public virtual double GPUPerfTest()
        {
            m_gpuPerfScore = 0d;
            m_graphicsQualityRecommended = -1;
            m_graphicsQualityMaxRecommended = -1;
            return 0d;
        }

        /// <summary>
        /// Restores the opaque baseline: source replaces destination, all four colour channels are
        /// written, back faces are culled, and the depth state is (true, 5). Stencil actions and
        /// reference are reset only when stencil is enabled. RenderScene calls this between passes
        /// that change blending, culling or masks.
        /// </summary>
        public virtual void SetDefaultStates()
        {
            _stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_ONE, Stage3DProxy.BLEND_FACTOR_ZERO);
            _stage3DProxy.SetColorMask(Stage3DProxy.COLOR_MASK_RGBA);
            _stage3DProxy.SetCulling(Stage3DProxy.TRIANGLE_FACE_BACK);
            _stage3DProxy.SetDepthTest(true, 5u);
            if (m_doStencil)
            {
                _stage3DProxy.SetStencilActions(3u, 0u, 0u, 0u, 0u);
                _stage3DProxy.SetStencilReferenceValue(0u, 0u, 0u);
            }
        }

        /// <summary>
        /// Skips everything while disabled or while the device is not ready. Otherwise it advances
        /// the main scene, then the scene of each visible viewport by the same deltaTime. Null
        /// viewport slots and viewports with no scene are skipped.
        /// </summary>
        public virtual void Update(double deltaTime, RxScene scene)
        {
            if (m_disableAll || m_disableUpdates || !_stage3DProxy.IsDeviceReady())
            {
                return;
            }

            scene.Update(deltaTime);

            RxScene viewportScene;
            for (int i = 0; i < m_viewports.length; ++i)
            {
                var item = m_viewports[i];
                if (item != null && item.IsVisible())
                {
                    viewportScene = item.GetScene();
                    if (viewportScene != null)
                    {
                        viewportScene.Update(deltaTime);
                    }
                }
            }
        }

        /// <summary>
        /// Projects the camera position through the UV view-projection into 0..1 texture space,
        /// then scales by the giga-texture's full size to get a mip-0 texel. For example, proj.x
        /// 0.25 on an 8192-wide texture gives column 2048. It streams around that texel with false
        /// as the last argument, where StreamGigaTexture passes true.
        /// </summary>
        public virtual void LoadGigaTexture()
        {
            if (m_gigaTexture != null)
            {
                RxVector4 pos = m_camera.GetPosition();
                RxVector4 proj = RxVector4.PoolAlloc();
                RxVector4.MulMatrix4x4(proj, pos, m_uvViewProjMatrix);
                uint uvxMip0 = (uint)(proj.x * m_gigaTexture.GetTotalWidth());
                uint uvyMip0 = (uint)(proj.y * m_gigaTexture.GetTotalHeight());
                m_virtualTexture.Stream((int)uvxMip0, (int)uvyMip0, false);
                RxVector4.PoolFree(proj);
                proj = null;
            }
        }

        /// <summary>
        /// Same texel calculation as LoadGigaTexture, but it resets render states first. After
        /// streaming with true, it copies the virtual texture's mapped rectangle into the shared
        /// shader parameters as the sub-rectangle the shaders use.
        /// </summary>
        public virtual void StreamGigaTexture()
        {
            if (m_gigaTexture != null)
            {
                RxVector4 pos = m_camera.GetPosition();
                RxVector4 proj = RxVector4.PoolAlloc();
                RxVector4.MulMatrix4x4(proj, pos, m_uvViewProjMatrix);
                uint uvxMip0 = (uint)(proj.x * m_gigaTexture.GetTotalWidth());
                uint uvyMip0 = (uint)(proj.y * m_gigaTexture.GetTotalHeight());
                SetDefaultStates();
                m_virtualTexture.Stream((int)uvxMip0, (int)uvyMip0, true);
                m_shaderParameters.SetSubRect(m_virtualTexture.GetMappedRect());
                RxVector4.PoolFree(proj);
                proj = null;
            }
        }

        /// <summary>
        /// Draws debug bounds with blend (source alpha, one) and only RGB written, restoring the
        /// RGBA mask at the end. Without the high nibble, bits 1/2 draw front/back-coloured scene
        /// bounds with true as the last flag, and bits 4/8 do the same with false. Each group also
        /// draws VFX bounds. For example, mask 5 draws front-coloured bounds once per flag value.
        /// </summary>
        public virtual void RenderBounds(RxScene scene)
        {
            RxCamera3D camera = scene.GetCamera();

            _stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_SOURCE_ALPHA, Stage3DProxy.BLEND_FACTOR_ONE);
            _stage3DProxy.SetDepthTest(false, 5u);
            _stage3DProxy.SetColorMask(Stage3DProxy.COLOR_MASK_RGB);
            RxVector4 frontColor = RxVector4.PoolAlloc();
            RxVector4 backColor = RxVector4.PoolAlloc();
            frontColor.Set(0.2d, 0.8d, 0.2d, 0.2d);
            backColor.Set(0.5d, 0.5d, 0.2d, 0.2d);
            // Any of bits 16, 32, 64 or 128 takes the RxBound branch, and the low nibble is then
            // ignored. For example, mask 17 draws only the RxBound front pass and skips the bit-1
            // scene bounds.
            if ((m_displayBounds & 240u) == 0u)
            {
                if ((m_displayBounds & 3u) != 0u)
                {
                    if ((m_displayBounds & 1u) != 0u)
                    {
                        scene.RenderBounds(m_debugRender, frontColor, null, 1.0, true);
                    }
                    if ((m_displayBounds & 2u) != 0u)
                    {
                        scene.RenderBounds(m_debugRender, null, backColor, 1.0, true);
                    }
                    scene.RenderVFXBounds(m_debugRender, frontColor, true);
                }
                if ((m_displayBounds & 12u) != 0u)
                {
                    if ((m_displayBounds & 4u) != 0u)
                    {
                        scene.RenderBounds(m_debugRender, frontColor, null, 1.0, false);
                    }
                    if ((m_displayBounds & 8u) != 0u)
                    {
                        scene.RenderBounds(m_debugRender, null, backColor, 1.0, false);
                    }
                    scene.RenderVFXBounds(m_debugRender, frontColor, false);
                }
            }
            else
            {
                if ((m_displayBounds & 48u) != 0u)
                {
                    if ((m_displayBounds & 16u) != 0u)
                    {
                        RxBound.Render(_stage3DProxy, m_debugRender, camera, frontColor, true, false);
                    }
                    if ((m_displayBounds & 32u) != 0u)
                    {
                        RxBound.Render(_stage3DProxy, m_debugRender, camera, backColor, true, true);
                    }
                }
                if ((m_displayBounds & 192u) != 0u)
                {
                    if ((m_displayBounds & 64u) != 0u)
                    {
                        RxBound.Render(_stage3DProxy, m_debugRender, camera, frontColor, false, false);
                    }
                    if ((m_displayBounds & 128u) != 0u)
                    {
                        RxBound.Render(_stage3DProxy, m_debugRender, camera, backColor, false, true);
                    }
                }
            }
            _stage3DProxy.SetColorMask(Stage3DProxy.COLOR_MASK_RGBA);
            RxVector4.PoolFree(backColor);
            backColor = null;
            RxVector4.PoolFree(frontColor);
            frontColor = null;
        }

        /// <summary>
        /// Draws the 3D UI and then its stage inside one profiler section. RenderScene does not
        /// call this.
        /// </summary>
        public virtual void RenderUI3D()
        {
            RxProfiler.BeginSection("RenderUI3D");
            RxUI3D.Render(_stage3DProxy);
            RxUI3DStage.instance.RenderStage(_stage3DProxy);
            RxProfiler.EndSection("RenderUI3D");
        }

        /// <summary>
        /// Renders one frame. It returns false without drawing when the context, gbuffer or device
        /// is unavailable, or when everything is disabled. The gbuffer guard also means
        /// CreateGPUResources has run. Order: opaque gbuffer passes and lights by lighting mode,
        /// translucent objects, optional bounds, a copy of channel 0 into channel 1 with
        /// refraction, then the back-buffer composite and debug overlays.
        /// </summary>
        public virtual bool RenderScene(RxScene scene)
        {
            if (m_context == null || m_gbuffer == null || m_disableAll || !_stage3DProxy.IsDeviceReady())
            {
                return false;
            }

            RxProfiler.BeginSection("RenderScene");

            _stage3DProxy.SetDepthTest(true, 5u);
            _stage3DProxy.SetDepthTest(false, 0u);
            SetDefaultStates();
            UnbindResources();

            RxTextureBlitter blitter = _stage3DProxy.GetTextureBlitter();

            // Update camera
            RxCamera3D camera = scene.GetCamera();
            RxMatrix4x4 view = camera.GetViewMatrix();

            // Update shader lighting
            UpdateShaderLighting(m_sunLightWorldSpace, view);

            // Update camera viewport scaling to render offscreen
            RxRenderTarget rt;
            // With render targets, the camera viewport is set to channel 0's normalized viewport
            // rect. Without them, it uses the unit rectangle covering the whole back buffer.
            if (!m_disableRTs)
            {
                rt = m_gbuffer.GetRenderTarget(0u);
                camera.SetViewportRect(rt.GetNormalizedViewportRect(), _stage3DProxy.GetFlipY());
            }
            else
            {
                camera.SetViewportRect(m_normalizedViewportRect, _stage3DProxy.GetFlipY());
            }

            UnbindResources();
            SetDefaultStates();

            // GBuffer
            RxRenderTarget dstRenderTarget;
            if (m_lightingMode == LIGHTING_MODE_OFF)
            {
                RenderOpaqueObjectsToGBuffer(0u, RENDER_PASS_DEFERRED_ALBEDO, m_antiAlias, scene);
            }
            else if (m_lightingMode == LIGHTING_MODE_BASIC)
            {
                RenderOpaqueObjectsToGBuffer(0u, RENDER_PASS_DEFERRED_ALBEDO, m_antiAlias, scene);
                RenderLightsBasic(scene);
            }
            else if (m_lightingMode == LIGHTING_MODE_DEFERRED)
            {
                // Pre-pass
                RenderOpaqueObjectsToGBuffer(1u, RENDER_PASS_DEFERRED_DEPTH, 0u, scene);
                RenderOpaqueObjectsToGBuffer(2u, RENDER_PASS_DEFERRED_NORMALS, 0u, scene);

                // Deferred lighting pass
                dstRenderTarget = RenderLightsDeferred(scene);

                // Albedo is drawn after the light buffer is filled so the light buffer can then be
                // blended over it.
                RenderOpaqueObjectsToGBuffer(0u, RENDER_PASS_DEFERRED_ALBEDO, m_antiAlias, scene);

                // Blend (destination colour, one) gives result = light × albedo + albedo. A black
                // light texel leaves albedo unchanged; for example, albedo 0.5 with light 0.4
                // gives 0.5 × 0.4 + 0.5 = 0.7.
                _stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_DESTINATION_COLOR, Stage3DProxy.BLEND_FACTOR_ONE);
                _stage3DProxy.SetDepthTest(false, 0u);
                if (m_doStencil)
                {
                    _stage3DProxy.SetStencilActions(3u, 0u, 0u, 0u, 0u);
                }
                
                blitter.SetDstRect(dstRenderTarget.GetNormalizedViewportRect());
                blitter.SetSrcRect(0u, dstRenderTarget.GetNormalizedViewportRect());
                blitter.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
                blitter.SetDepth(0.0);
                blitter.SetTexture(0u, dstRenderTarget.GetTexture());
                _stage3DProxy.SetSamplerState(0u, Stage3DProxy.SAMPLER_FILTER_LINEAR);
                blitter.Render(_stage3DProxy);

                UnbindResources();
            }

            // Forward Lighting
            RenderTranslucentObjects(scene);

            // Any non-zero debug mask draws bounds after the translucent pass, on top of the scene
            // colour.
            if (m_displayBounds != 0)
            {
                RenderBounds(scene);
            }

            // Channel 1 is reused as the destination of the refraction composite and then as the
            // post-FX source. From here on it holds scene colour, not the depth written in the
            // deferred pre-pass.
            RxRenderTarget positionDepthBuffer = m_gbuffer.GetRenderTarget(1u);
            RxRenderTarget sceneRenderTarget = m_gbuffer.GetRenderTarget(0u);

            if (m_showGBufferChannelsMask == 0)
            {
                SetDefaultStates();
                UnbindResources();
                _stage3DProxy.SetDepthTest(false, 0u);

                // Copy sceneRenderTarget to positionDepthBuffer before refracting, as it has no alpha channel
                if (!m_disableRTs)
                {
                    positionDepthBuffer.BindAsRenderTarget(_stage3DProxy, true, 0u, 0u, false);
                }

                // The HUD scissor is skipped when the scene is hidden and in the pet hub or pet
                // raid map, so those screens use the whole target.
                if (m_sceneLowScissorRect != null && scene.IsVisible() && !RxMaster.IsInPetHub() && !RxProgressionManager.IsInPetRaidMap())
                {
                    _stage3DProxy.SetScissorRect(m_sceneLowScissorRect.x, m_sceneLowScissorRect.y, m_sceneLowScissorRect.width, m_sceneLowScissorRect.height);
                }

                if (!m_disableRTs)
                {
                    blitter.SetDstRect(positionDepthBuffer.GetNormalizedViewportRect());
                    blitter.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
                    blitter.SetDepth(0.0);
                    _stage3DProxy.SetSamplerState(0u, 0u);
                    // Copies channel 0 into channel 1 so refracting objects can sample the
                    // unrefracted scene from channel 0 while drawing into channel 1.
                    blitter.Filter(_stage3DProxy, null, sceneRenderTarget, false, 0u);

                    RenderRefractingObjects(scene, sceneRenderTarget);
                }
                else
                {
                    RenderRefractingObjects(scene, sceneRenderTarget);
                }
            }

            SetDefaultStates();
            UnbindResources();
            _stage3DProxy.SetDepthTest(false, 0u);
            RxRadialPostFX radialPostFX = m_uberPostFX.GetRadialPostFX();

            // Final output, in this priority: gbuffer debug view, then direct-to-back-buffer
            // vignette when RTs are off, then a plain blit with radial blur and vignette when post
            // FX is off, and otherwise the full post-FX chain.
            if (m_showGBufferChannelsMask != 0)
            {
                _stage3DProxy.SetRenderTarget(null, false, 0, 0, false);
                _stage3DProxy.Clear(0d, 0d, 0d, 0d, 1d, 0u, 7u);
                _stage3DProxy.SetScissorRect(0d, 0d, _stage3DProxy.backBufferWidth, _stage3DProxy.backBufferHeight);
                RenderGBufferChannels();
            }
            else if (m_disableRTs)
            {
                _stage3DProxy.Clear(0d, 0d, 0d, 0d, 1d, 0u, 6u);
                if (!radialPostFX.IsVignetteIdentity())
                {
                    radialPostFX.RenderVignette(_stage3DProxy);
                }
            }
            else if (m_disablePostFX)
            {
                _stage3DProxy.SetRenderTarget(null, false, 0, 0, false);
                _stage3DProxy.Clear(0d, 0d, 0d, 0d, 1d, 0u, 7u);
                _stage3DProxy.SetScissorRect(0d, 0d, _stage3DProxy.backBufferWidth, _stage3DProxy.backBufferHeight);
                blitter.SetDstRect(null);
                blitter.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
                blitter.SetDepth(0.0);
                _stage3DProxy.SetSamplerState(0u, Stage3DProxy.SAMPLER_FILTER_LINEAR);
                // With post FX off, channel 1 is blitted to the back buffer with linear filtering.
                // Radial blur and vignette then run only when each is not at its identity setting.
                blitter.Filter(_stage3DProxy, null, positionDepthBuffer, false, 0u);
                if (!radialPostFX.IsBlurIdentity())
                {
                    radialPostFX.RenderBlur(_stage3DProxy, positionDepthBuffer);
                }
                if (!radialPostFX.IsVignetteIdentity())
                {
                    radialPostFX.RenderVignette(_stage3DProxy);
                }
            }
            else
            {
                // The high scissor rect limits post FX to the area above the HUD rows, under the
                // same visibility and pet-map conditions as the scene-pass scissor.
                bool doStencil = scene.IsVisible() && !RxMaster.IsInPetHub() && !RxProgressionManager.IsInPetRaidMap();
                m_uberPostFX.Render(_stage3DProxy, null, positionDepthBuffer, true, doStencil ? m_sceneHighScissorRect : null);
            }

            _stage3DProxy.SetDepthTest(true, 5u);
            // A null rect returns the camera and every viewport to the whole back buffer for the
            // combat text and overlays drawn afterwards.
            camera.SetViewportRect(null, _stage3DProxy.GetFlipY());
            _stage3DProxy.SetScissorRect(0d, 0d, _stage3DProxy.backBufferWidth, _stage3DProxy.backBufferHeight);

            foreach (RxViewport item in m_viewports)
            {
                item.UpdateNormalizedViewportRect(null, _stage3DProxy.GetFlipY());
            }

            SetDefaultStates();
            UnbindResources();

            RxUICombatTextManager.Render(camera);

            // GigaTexture debug view
            uint debugGigaTexture = (uint)RxLaunchParameters.GetInt("debugGigaTexture");
            // debugGigaTexture 1 selects cache view 0, 2 selects 1, and any other non-zero value
            // selects 3.
            if (debugGigaTexture != 0u)
            {
                uint textureType;
                switch (debugGigaTexture)
                {
                    case 1u:
                        textureType = 0u;
                        break;
                    case 2u:
                        textureType = 1u;
                        break;
                    default:
                        textureType = 3u;
                        break;
                }
                VirtualTextureDebugView(textureType);
            }

            // ColorLUT debug view
            uint displayColorLUT = (uint)RxLaunchParameters.GetInt("displayColorLUT");
            if (displayColorLUT != 0)
            {
                Stage stage = _stage3DProxy.GetStage();
                RxGPUTexture2D colorLUT = m_uberPostFX.GetColorLUT();
                if (colorLUT != null)
                {
                    blitter.SetTexture(0u, colorLUT);
                    blitter.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
                    blitter.SetDepth(0.0);
                    blitter.SetSrcRectCoords(0u, 0.0, 0.0, 1.0, 1.0);
                    // The destination size in normalized units is the LUT's pixel size divided by
                    // the stage size, so the LUT is drawn pixel for pixel at the origin. A 256x16
                    // LUT on a 1024x768 stage covers 0.25 by about 0.021.
                    blitter.SetDstRectCoords(0.0, 0.0, (double)colorLUT.GetWidth() / (double)stage.stageWidth, (double)colorLUT.GetHeight() / (double)stage.stageHeight);
                    _stage3DProxy.SetSamplerState(0u, 0u);
                    blitter.Render(_stage3DProxy);
                }
            }

            UnbindResources();
            RxProfiler.EndSection("RenderScene");
            return true;
        }

        /// <summary>
        /// Diagnostic frame with the same guard as RenderScene. It clears gbuffer channel 0 to
        /// green, draws TestRender into it with culling off, then clears the back buffer to blue.
        /// Finally it blits channel 0 into the rectangle (0.25, 0.25, 0.5, 0.5).
        /// </summary>
        public virtual bool RenderScene1(RxScene scene, bool readyToStream)
        {
            if (m_context == null || m_gbuffer == null || m_disableAll || !_stage3DProxy.IsDeviceReady())
            {
                return false;
            }
        
            SetDefaultStates();
            UnbindResources();

            _stage3DProxy.SetCulling(Stage3DProxy.TRIANGLE_FACE_NONE);
            // Render a test triangle
            RxRenderTarget renderTarget = m_gbuffer.GetRenderTarget(0u);
            renderTarget.SetClearColor(0d, 1d, 0d, 0d);
            renderTarget.BindAsRenderTarget(_stage3DProxy, true, 0u, 7u, false);
            TestRender();

            RxTextureBlitter blitter = _stage3DProxy.GetTextureBlitter();
            _stage3DProxy.SetRenderTarget(null, false, 0, 0, false);
            _stage3DProxy.Clear(0d, 0d, 1d, 0d, 1d, 0u, 7u);
            _stage3DProxy.SetScissorRect(0d, 0d, _stage3DProxy.backBufferWidth, _stage3DProxy.backBufferHeight);
            _stage3DProxy.SetDepthTest(true, 0u);
            _stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_ONE, Stage3DProxy.BLEND_FACTOR_ZERO);

            blitter.SetDstRectCoords(0.25, 0.25, 0.5, 0.5);
            blitter.SetColorRGBA(1, 1, 1, 1);
            blitter.SetDepth(0.0);
            _stage3DProxy.SetSamplerState(0u, 0u);
            blitter.Filter(_stage3DProxy, null, renderTarget, false, 0u);

            UnbindResources();
            return true;
        }

        public virtual void SetTestTexture(RxAssetImage testTexture)
        {
            m_testTextureAsset = testTexture;
        }

        /// <summary>
        /// Always stores the info, but passes it to the virtual texture and rebuilds the
        /// environment mesh only once the context and virtual texture exist. The mesh takes the
        /// corner points last computed by SetUVProjection, which are all zero if that has not run.
        /// It also takes the environment family made by CreateShaders.
        /// </summary>
        public virtual void SetGigaTexture(RxGigaTextureInfo gigaTexture, RxAssetManager assetManager)
        {
            m_gigaTexture = gigaTexture;

            // Only create texture streaming data if the context is ready
            if (m_context != null && m_virtualTexture != null)
            {
                // Set stream locations
                m_virtualTexture.SetGigaTexture(m_gigaTexture, assetManager);

                // Create or recreate the environment mesh
                if (m_environmentMesh != null)
                {
                    // The previous mesh is deleted before replacement, so repeated calls keep a
                    // single mesh.
                    m_environmentMesh.Delete();
                    m_environmentMesh = null;
                }
                m_environmentMesh = new RxEnvironmentMesh();
                m_environmentMesh.SetCornerPoints(m_environmentCornerPoints[0], m_environmentCornerPoints[1], m_environmentCornerPoints[2], m_environmentCornerPoints[3]);
                m_environmentMesh.CreateMesh(_stage3DProxy, m_virtualTexture, m_shaderFamilyEnvironment);
            }
        }

        public virtual RxGigaTextureInfo GetGigaTexture()
        {
            return m_gigaTexture;
        }

        public virtual RxVirtualTexture GetVirtualTexture()
        {
            return m_virtualTexture;
        }

        /// <summary>
        /// Builds an orthographic view-projection from pos and the rotations, then remaps clip x,y
        /// from -1..1 to texture 0..1 with y flipped: u = 0.5x + 0.5, v = 0.5 - 0.5y. So clip (-1,
        /// 1) lands on UV (0, 0) and (1, -1) on (1, 1). The product goes to the shaders and is
        /// returned. Needs the shader parameters from CreateShaders and the virtual texture from
        /// CreateGPUResources.
        /// </summary>
        public virtual RxMatrix4x4 SetUVProjection(RxVector4 pos, double rotX, double rotY, double rotZ, double projWidth, double projHeight, double nearPlane, double farPlane, double minY, double maxY)
        {
            RxCamera3D.CreateOrthoViewProjectionMatrix(m_uvViewMatrix, m_uvProjMatrix, pos, rotX, rotY, rotZ, projWidth, projHeight, nearPlane, farPlane);
            m_uvProjMatrix.PostMulScale(0.5, -0.5, 1.0);
            m_uvProjMatrix.PostMulTranslate(0.5, 0.5, 0.0);
            RxMatrix4x4.Mul4x4(m_uvViewProjMatrix, m_uvViewMatrix, m_uvProjMatrix);

            m_shaderParameters.SetProjCamPos(pos);
            m_shaderParameters.SetProjMatrix(m_uvViewProjMatrix);
            double halfWidth = 0.5 * projWidth;
            double halfHeight = 0.5 * projHeight;
            // Distance from the projection origin to a far corner of the box. With width 60,
            // height 80 and far plane 100, this is sqrt(30² + 40² + 100²) = sqrt(12500) ≈ 111.8.
            double maxPlaneDistance = _root.Math.sqrt(halfWidth * halfWidth + halfHeight * halfHeight + farPlane * farPlane);
            m_shaderParameters.SetMaxPlaneDistance(maxPlaneDistance);
            m_shaderParameters.SetMinWorldHeight(minY);
            m_shaderParameters.SetMaxWorldHeight(maxY);

            // Runs only after the matrices above are built, because it inverts them.
            // EncodeWorldXZPlaneDist reads the min world height set just above.
            CalculateWorldXZBounds(minY);
            uint worldXZPlaneDist = EncodeWorldXZPlaneDist(rotX, nearPlane, farPlane);

            m_virtualTexture.SetDefaultColorTexture(0u);
            m_virtualTexture.SetDefaultDepthTexture(worldXZPlaneDist);

            return m_uvViewProjMatrix;
        }

        public virtual uint GetMaxRenderTargetWidth()
        {
            return m_maxRenderTargetWidth;
        }

        public virtual uint GetMaxRenderTargetHeight()
        {
            return m_maxRenderTargetHeight;
        }

        /// <summary>
        /// Sizes the back buffer to the smaller of the stage and full-screen sizes, with a floor of
        /// 32 pixels. It then sizes the gbuffer and post-FX targets to that, capped by the max
        /// render-target size, and updates the camera aspect, the UI and the HUD scissor rects. It
        /// logs and returns false when the device is lost or any stage dimension is zero.
        /// </summary>
        public virtual bool ResizeBackbuffer()
        {
            if (m_context == null || !_stage3DProxy.IsDeviceReady())
            {
                RxLog.Warning("RxRenderer: Failed to resize buffers, because the device is lost", null);
                return false;
            }

            // Get window size
            Stage stage = _stage3DProxy.GetStage();
            int containerWidth = stage.stageWidth;
            int containerHeight = stage.stageHeight;
            uint fullScreenWidth = stage.fullScreenWidth;
            uint fullScreenHeight = stage.fullScreenHeight;

            if (containerWidth == 0 || containerHeight == 0 || fullScreenWidth == 0 || fullScreenHeight == 0)
            {
                RxLog.Error("RxRenderer: Failed to RxRenderer.ResizeBackBuffer due to Stage dimensions", 
                    new {stageWidth = containerWidth, stageHeight = containerHeight, fullScreenWidth = fullScreenWidth, fullScreenHeight = fullScreenHeight});
                return false;
            }

            // Get backbuffer dimensions based on window size or device size (whichever is smaller)
            uint backBufferWidth = RxMath.MinUInt((uint)containerWidth, fullScreenWidth);
            if (backBufferWidth < 32u)
            {
                backBufferWidth = 32u;
            }
            uint backBufferHeight = RxMath.MinUInt((uint)containerHeight, fullScreenHeight);
            if (backBufferHeight < 32u)
            {
                backBufferHeight = 32u;
            }

            // Configure backbuffer size
            _stage3DProxy.ConfigureBackBuffer((int)backBufferWidth, (int)backBufferHeight, (int)m_antiAlias, true);

            // Calculate gbuffer dimensions
            uint gBufferWidth = RxMath.MinUInt(backBufferWidth, m_maxRenderTargetWidth);
            uint gBufferHeight = RxMath.MinUInt(backBufferHeight, m_maxRenderTargetHeight);

            // Resize gbuffer
            if (m_gbuffer != null)
            {
                m_gbuffer.Resize(_stage3DProxy, gBufferWidth, gBufferHeight);
            }

            // Resize postfx
            if (m_uberPostFX != null)
            {
                m_uberPostFX.Resize(_stage3DProxy, gBufferWidth, gBufferHeight);
            }

            // Resize camera viewport
            if (m_camera != null)
            {
                // The aspect ratio uses the back-buffer size, not the capped gbuffer size.
                m_camera.lens.aspectRatio = (double)backBufferWidth / (double)backBufferHeight;
            }

            // Resize ui
            if (RxUI3DStage.instance != null)
            {
                RxUI.OnStageResized(null);
            }

            string debugRect = string.Empty;

            // +- (10/2)*uiScale, always use the low res, min height to be safe. Important to make sure the the high res value is <= the low res value.
            uint minHudHeight = (uint)RxLaunchParameters.GetInt("minHudHeightLowRes");
            uint minHigherResHudHeight = (uint)(backBufferHeight <= 768u ? minHudHeight : (uint)RxLaunchParameters.GetInt("minHudHeightHighRes"));
            // minHigherResHudHeight is replaced on the next line, so both rects use the scaled
            // low-res height, truncated to an integer. Example: minHudHeightLowRes 100 with scale
            // 1.5 gives 150, so a 1024x768 gbuffer scissor is 1024 x 618 and a 1920x1080
            // back-buffer scissor is 1920 x 930.
            minHudHeight = (uint)(minHudHeight * RxUI.rootScaleFactor);
            minHigherResHudHeight = minHudHeight;
            m_sceneLowScissorRect = new Rectangle(0, 0, (double)gBufferWidth, (double)gBufferHeight - minHudHeight);
            m_sceneHighScissorRect = new Rectangle(0, 0, (double)backBufferWidth, (double)backBufferHeight - minHigherResHudHeight);
            debugRect = "\n\tscissor: " + m_sceneLowScissorRect.width + " x " + m_sceneLowScissorRect.height + "(" + minHudHeight + ")";

            // Success
            RxLog.Info("Resized window"
                + "\n\tbackbuffer: " + backBufferWidth + " x " + backBufferHeight
                + "\n\tgbuffer: " + gBufferWidth + " x " + gBufferHeight
                + debugRect, null);
            return true;
        }

        public virtual Stage3DProxy GetStage3DProxy()
        {
            return _stage3DProxy;
        }

        public virtual RxUberPostFX GetUberPostFX()
        {
            return m_uberPostFX;
        }

        public virtual RxWorldFXManager GetFXManager()
        {
            return m_fxManager;
        }

        public virtual RxDebugRender GetDebugRender()
        {
            return m_debugRender;
        }

        public virtual RxCamera3D GetCamera()
        {
            return m_camera;
        }

        public virtual RxDirectionalLight GetSunLight()
        {
            return m_sunLightWorldSpace;
        }

        /// <summary>
        /// Returns null for index 4 or above, and also for a slot that CreateGPUResources has not
        /// filled yet.
        /// </summary>
        public virtual RxViewport GetViewport(uint index)
        {
            RxViewport viewport = null;
            if (index < NUM_VIEWPORTS)
            {
                viewport = m_viewports[index];
            }
            return viewport;
        }

        public virtual RxVector4 GetMinViewAlignedPosition()
        {
            return m_minViewAlignedPosition;
        }

        public virtual RxVector4 GetMaxViewAlignedPosition()
        {
            return m_maxViewAlignedPosition;
        }

        /// <summary>
        /// Releases the previous environment cubemap, then takes the new scene's cubemap and colour
        /// LUT, falling back to the default cubemap. A scene LUT with a loaded texture goes to post
        /// FX; otherwise an identity LUT of size 16, or of the colorLUTSize launch value, is built.
        /// Passing null clears the virtual texture's LUT and leaves the post-FX LUT unchanged.
        /// </summary>
        public virtual void SetScene(RxAssetScene scene)
        {
            m_sceneAsset = scene;

            if (m_environmentCubeTexture != null)
            {
                m_environmentCubeTexture.Release();
                m_environmentCubeTexture = null;
            }

            RxGPUTexture2D colorLUT = null;
            if (m_sceneAsset != null)
            {
                m_environmentCubeTexture = m_sceneAsset.GetEnvironmentCubemap();

                colorLUT = m_sceneAsset.GetColorLUT();
                // A LUT whose GPU texture is still null is treated like a missing LUT and replaced
                // by the identity LUT.
                if (colorLUT != null && colorLUT.GetTexture() != null)
                {
                    m_uberPostFX.SetColorLUT(colorLUT, _stage3DProxy);
                }
                else
                {
                    uint colorLUTDim = 16u;
                    if (RxLaunchParameters.Exists("colorLUTSize"))
                    {
                        colorLUTDim = (uint)RxLaunchParameters.GetInt("colorLUTSize");
                    }
                    m_uberPostFX.CreateIdentityLUT(_stage3DProxy, colorLUTDim);
                }
            }

            m_virtualTexture.SetColorLUT(colorLUT);

            if (m_environmentCubeTexture == null && m_defaultEnvironmentCubeTexture != null)
            {
                m_environmentCubeTexture = m_defaultEnvironmentCubeTexture;
            }

            if (m_shaderParameters != null)
            {
                m_shaderParameters.SetEnvironmentCubeTexture(m_environmentCubeTexture);
            }

            // This reference pairs with the Release at the top of the next call, including when
            // the kept texture is the default cubemap.
            if (m_environmentCubeTexture != null)
            {
                m_environmentCubeTexture.AddReference();
            }
        }

        public virtual RxAssetScene GetScene()
        {
            return m_sceneAsset;
        }

        /// <summary>
        /// Ignores null. Otherwise it swaps the stored default cubemap for the asset's cube texture
        /// through ChangeRefs. LoadAssets calls this from the cubemap's ready callback.
        /// </summary>
        public virtual void CreateDefaultEnvironmentCubemap(RxAssetGPUTextureCube cubemap)
        {
            if (cubemap != null)
            {
                m_defaultEnvironmentCubeTexture = (RxGPUTextureCube)RxGPUResource.ChangeRefs(m_defaultEnvironmentCubeTexture, cubemap.GetTextureCube());
            }
        }

        /// <summary>
        /// Swaps the stored noise texture through ChangeRefs and forwards it to the shader
        /// parameters and post FX when they exist. CreateShaders pushes it again if they are
        /// created later.
        /// </summary>
        public virtual void SetNoiseTexture(RxGPUTexture2D texture)
        {
            m_noiseTexture = (RxGPUTexture2D)RxGPUResource.ChangeRefs(m_noiseTexture, texture);
            if (m_shaderParameters != null)
            {
                m_shaderParameters.SetNoiseTexture(m_noiseTexture);
            }
            if (m_uberPostFX != null)
            {
                m_uberPostFX.SetNoiseTexture(m_noiseTexture);
            }
        }

        public virtual RxGPUTexture2D GetNoiseTexture()
        {
            return m_noiseTexture;
        }

        public virtual RxGPUTexture2D GetBlackTexture()
        {
            return m_blackTexture;
        }

        public virtual RxGPUTexture2D GetWhiteTexture()
        {
            return m_whiteTexture;
        }

        public virtual RxGPUTextureCube GetDefaultEnvironmentCubemap()
        {
            return m_defaultEnvironmentCubeTexture;
        }

        public virtual RxEnvironmentMesh GetEnvironmentMesh()
        {
            return m_environmentMesh;
        }

        /// <summary>
        /// Sets bit n for channel n. For example, showing channels 0 and 2 gives mask 5, which
        /// RenderGBufferChannels draws as two quadrants. That method reads only bits 1, 2, 4 and 8.
        /// </summary>
        public virtual void ShowGBufferChannel(uint gbufferChannel)
        {
            m_showGBufferChannelsMask |= (1u << (int)gbufferChannel);
        }

        public virtual void HideGBufferChannel(uint gbufferChannel)
        {
            m_showGBufferChannelsMask &= ~(1u << (int)gbufferChannel);
        }

        public virtual RxTimerWorker GetWorker()
        {
            return m_worker;
        }

        /// <summary>
        /// Creates a material with the image's GPU texture, or none when image is null. Its first
        /// pass uses the world-object family, so CreateShaders has to have run.
        /// </summary>
        public virtual RxMaterial MakeWorldObjectMaterial(RxAssetImage image = null, uint features = 0)
        {
            RxMaterial material = new RxMaterial(image == null ? null : image.GetGPUTexture());
            RxMaterialPass materialPass = material.GetPass(0u);
            materialPass.SetShaderFamily(m_shaderFamilyWorldObject);
            materialPass.SetShaderFeatures(features);
            return material;
        }

        /// <summary>
        /// Only stores the mode for the next RenderScene. The gbuffer channel count, 4 for deferred
        /// and 2 otherwise, was fixed when CreateGPUResources ran.
        /// </summary>
        public virtual void SetLightingMode(uint mode)
        {
            m_lightingMode = mode;
        }

        /// <summary>
        /// Read by the next ResizeBackbuffer and by the albedo gbuffer bind in RenderScene.
        /// </summary>
        public virtual void SetAntiAliasing(uint aa)
        {
            m_antiAlias = aa;
        }

        public virtual int GetGraphicsQuality()
        {
            return m_graphicsQuality;
        }

        /// <summary>
        /// The default model LOD is 0 when the graphics resolution is above 0, and 1 otherwise. The
        /// lod launch parameter replaces it. The mobile path sets resolution LOW (0), which gives
        /// 1.
        /// </summary>
        private void SetLOD()
        {
            int defaultLOD = (m_graphicsResolution > 0 ? 0 : 1);

            int lod = defaultLOD;
            if (RxLaunchParameters.Exists("lod"))
            {
                lod = RxLaunchParameters.GetInt("lod");
            }

            RxRUMParser.SetLOD(lod);
        }

        public virtual int GetGraphicsQualityRecommended()
        {
            return m_graphicsQualityRecommended;
        }

        public virtual int GetGraphicsQualityMaxRecommended()
        {
            return m_graphicsQualityMaxRecommended;
        }

        /// <summary>
        /// Applies a preset of render-target limits, lighting mode and post-FX blur settings; every
        /// level leaves anti-aliasing off. HIGH and MAX use deferred lighting and full post FX, and
        /// MAX raises the height limit to 2048 and adds blur quality 15. A value outside -1..3 only
        /// stores the number. New limits reach the targets at the next ResizeBackbuffer.
        /// </summary>
        public virtual void SetGraphicsQualityWeb(int quality)
        {
            m_graphicsQuality = quality;

            switch (m_graphicsQuality)
            {
                case GRAPHICS_QUALITY_MIN:
                    m_maxRenderTargetWidth = 1024;
                    m_maxRenderTargetHeight = 512;
                    m_antiAlias = ANTI_ALIAS_OFF;
                    m_lightingMode = LIGHTING_MODE_BASIC;
                    m_disablePostFX = false;
                    m_uberPostFX.EnableBlur(false);
                    m_uberPostFX.SetGaussianFilterQualityOnDownsamples(0);
                    m_uberPostFX.SetGaussianFilterQualityOnBlurs(0);
                    m_uberPostFX.SetNumDownsamples(0);
                    m_uberPostFX.SetMinimalMode(true);
                    break;
                case GRAPHICS_QUALITY_LOW:
                    m_maxRenderTargetWidth = 1536;
                    m_maxRenderTargetHeight = 768;
                    m_antiAlias = ANTI_ALIAS_OFF;
                    m_lightingMode = LIGHTING_MODE_BASIC;
                    m_disablePostFX = false;
                    m_uberPostFX.EnableBlur(false);
                    m_uberPostFX.SetGaussianFilterQualityOnDownsamples(0);
                    m_uberPostFX.SetGaussianFilterQualityOnBlurs(0);
                    m_uberPostFX.SetNumDownsamples(0);
                    m_uberPostFX.SetMinimalMode(true);
                    break;
                case GRAPHICS_QUALITY_MEDIUM:
                    m_maxRenderTargetWidth = 2048;
                    m_maxRenderTargetHeight = 1024;
                    m_antiAlias = ANTI_ALIAS_OFF;
                    m_lightingMode = LIGHTING_MODE_BASIC;
                    m_disablePostFX = false;
                    m_uberPostFX.EnableBlur(false);
                    m_uberPostFX.SetGaussianFilterQualityOnDownsamples(0);
                    m_uberPostFX.SetGaussianFilterQualityOnBlurs(7);
                    m_uberPostFX.SetNumDownsamples(4);
                    m_uberPostFX.SetMinimalMode(true);
                    break;
                case GRAPHICS_QUALITY_HIGH:
                    m_maxRenderTargetWidth = 2048;
                    m_maxRenderTargetHeight = 1024;
                    m_antiAlias = ANTI_ALIAS_OFF;
                    m_lightingMode = LIGHTING_MODE_DEFERRED;
                    m_disablePostFX = false;
                    m_uberPostFX.EnableBlur(true);
                    m_uberPostFX.SetGaussianFilterQualityOnDownsamples(7);
                    m_uberPostFX.SetGaussianFilterQualityOnBlurs(0);
                    m_uberPostFX.SetNumDownsamples(-1);
                    m_uberPostFX.SetMinimalMode(false);
                    break;
                case GRAPHICS_QUALITY_MAX:
                    m_maxRenderTargetWidth = 2048;
                    m_maxRenderTargetHeight = 2048;
                    m_antiAlias = ANTI_ALIAS_OFF;
                    m_lightingMode = LIGHTING_MODE_DEFERRED;
                    m_disablePostFX = false;
                    m_uberPostFX.EnableBlur(true);
                    m_uberPostFX.SetGaussianFilterQualityOnDownsamples(7);
                    m_uberPostFX.SetGaussianFilterQualityOnBlurs(15);
                    m_uberPostFX.SetNumDownsamples(-1);
                    m_uberPostFX.SetMinimalMode(false);
                    break;
            }

            // When the OS string contains Windows 8 or Windows XP, post FX is turned off after the
            // preset, whatever the level.
            string os = Capabilities.os;
            if (_root.String.search(os, "Windows 8") != -1 || _root.String.search(os, "Windows XP") != -1)
            {
                m_disablePostFX = true;
            }
        }

        /// <summary>
        /// Forces the constrained profile: RTs off (and post FX with them), LOW quality and
        /// resolution, basic lighting, no anti-aliasing. The render-target limit starts at min(1024
        /// x 768, full screen), and constrained mode raises it to the full-screen size; a 2048x1536
        /// screen goes from 1024x768 to 2048x1536. Quality was just set to LOW, so only the LOW
        /// case of the switch runs. It ends by setting model LOD.
        /// </summary>
        public virtual void DetermineGraphicsQualityMobile()
        {
            const double displayScale = 1.0;

            Stage stage = _stage3DProxy.GetStage();

            // Check OS
            string os = Capabilities.os;
            // The last space-separated token of the OS string is taken as osVersion.
            _root.Array tokens = _root.String.split(os, " ", int.MaxValue);
            string osVersion = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(tokens[tokens.length - 1d]);

            // OS profile
            bool isConstrainedMode = false;

            m_disableRTs = true;
            m_graphicsQuality = GRAPHICS_QUALITY_LOW;
            m_graphicsResolution = GRAPHICS_QUALITY_LOW;
            isConstrainedMode = true;

            m_disablePostFX = m_disableRTs;
            m_maxRenderTargetWidth = RxMath.MinUInt(1024, stage.fullScreenWidth);
            m_maxRenderTargetHeight = RxMath.MinUInt(768, stage.fullScreenHeight);
            m_antiAlias = ANTI_ALIAS_OFF;
            m_lightingMode = LIGHTING_MODE_BASIC;
            if (isConstrainedMode)
            {
                // Larger rt in constrained mode (fewer pixel calculations, but more pixel write costs (cheap)
                m_maxRenderTargetWidth = RxMath.MaxUInt(m_maxRenderTargetWidth, (uint)(stage.fullScreenWidth * displayScale));
                m_maxRenderTargetHeight = RxMath.MaxUInt(m_maxRenderTargetHeight, (uint)(stage.fullScreenHeight * displayScale));
            }

            switch (m_graphicsQuality)
            {
                case GRAPHICS_QUALITY_LOW:
                    m_uberPostFX.EnableBlur(false);
                    m_uberPostFX.SetGaussianFilterQualityOnDownsamples(0);
                    m_uberPostFX.SetGaussianFilterQualityOnBlurs(0);
                    m_uberPostFX.SetNumDownsamples(0);
                    m_uberPostFX.SetMinimalMode(true);
                    break;
                case GRAPHICS_QUALITY_MEDIUM:
                    m_uberPostFX.EnableBlur(false);
                    m_uberPostFX.SetGaussianFilterQualityOnDownsamples(0);
                    m_uberPostFX.SetGaussianFilterQualityOnBlurs(7);
                    m_uberPostFX.SetNumDownsamples(4);
                    m_uberPostFX.SetMinimalMode(true);
                    break;
                case GRAPHICS_QUALITY_HIGH:
                    m_uberPostFX.EnableBlur(true);
                    m_uberPostFX.SetGaussianFilterQualityOnDownsamples(7);
                    m_uberPostFX.SetGaussianFilterQualityOnBlurs(0);
                    m_uberPostFX.SetNumDownsamples(-1);
                    m_uberPostFX.SetMinimalMode(false);
                    break;
            }

            SetLOD();
        }

        /// <summary>
        /// Stores the level, resizes the buffers only once the back buffer has a non-zero size, and
        /// saves the level under graphicsQuality in local settings. It applies no preset settings.
        /// </summary>
        public virtual void SetGraphicsQuality(int quality)
        {
            m_graphicsQuality = quality;
            if (_stage3DProxy.backBufferWidth > 0 &&  _stage3DProxy.backBufferHeight > 0)
            {
                ResizeBackbuffer();
            }
            RxLocalSettings.SetInt("graphicsQuality", m_graphicsQuality);
        }

        public virtual bool IsConstrainedMode()
        {
            return _stage3DProxy.IsConstrainedMode();
        }

        public virtual string GetProfile()
        {
            return _stage3DProxy != null ? _stage3DProxy.GetProfile() : null;
        }

        public virtual string GetDriver()
        {
            return _stage3DProxy != null ? _stage3DProxy.GetDriver() : null;
        }

        public virtual void SetShaderRefractionScale(double scale)
        {
            m_shaderFamilyWorldObject.SetRefractionScale(scale);
        }

        /// <summary>
        /// The X-ray colour goes to the mesh-FX and sprite-FX families; the bias below also goes to
        /// world objects. Both need CreateShaders to have run.
        /// </summary>
        public virtual void SetShaderXrayColorRGBA(double r, double g, double b, double a)
        {
            m_shaderFamilyMeshFX.SetXrayColorRGBA(r, g, b, a);
            m_shaderFamilySpriteFX.SetXrayColorRGBA(r, g, b, a);
        }

        public virtual void SetShaderXrayBias(double bias)
        {
            m_shaderFamilyMeshFX.SetXrayBias(bias);
            m_shaderFamilySpriteFX.SetXrayBias(bias);
            m_shaderFamilyWorldObject.SetXrayBias(bias);
        }

        public virtual void DisplayBounds(uint mask)
        {
            m_displayBounds = mask;
        }

        public virtual void DisableAll(bool disable)
        {
            m_disableAll = disable;
        }

        public virtual void DisableUpdates(bool disable)
        {
            m_disableUpdates = disable;
        }

        public virtual void DisablePostFX(bool disable)
        {
            m_disablePostFX = disable;
        }

        /// <summary>
        /// Sets a static flag on RxShaderFamilyBase, so it affects every family at once.
        /// DisableDrawCalls instead goes to the proxy.
        /// </summary>
        public virtual void DisableRenderCalls(bool disable)
        {
            RxShaderFamilyBase.s_disableRenderCalls = disable;
        }

        public virtual void DisableDrawCalls(bool disable)
        {
            _stage3DProxy.DisableDrawCalls(disable);
        }

        /// <summary>
        /// Stores the score, then runs the recommendation step, which leaves the recommendation
        /// fields unchanged.
        /// </summary>
        public virtual void SetGPUPerfScore(double score)
        {
            m_gpuPerfScore = score;
            DetermineRecommendedAndMaxQualitySetting();
        }

        public virtual double GetGPUPerfScore()
        {
            return m_gpuPerfScore;
        }

        public virtual double GetGPUPerfTime()
        {
            return m_gpuPerfTime;
        }

        //---------------------------PROTECTED---------------------------//

        protected virtual void UnbindResources()
        {
            _stage3DProxy.UnbindBuffers();
            _stage3DProxy.UnbindTextures(0u, 8u);
        }

        //----------------------------PRIVATE---------------------------//
        private void CreateGPUResources()
        {
            // Post FX is created first because DetermineGraphicsQualityMobile configures it and
            // the downsample count is read back from it.
            m_uberPostFX = new RxUberPostFX(m_dualProfiler);

            int numGBufferChannels = 4;
            int numDownsamples = 0;
            bool doExtraBlurs = true;

            // The mobile profile decides lighting mode, RT usage and size limits before any target
            // is sized.
            DetermineGraphicsQualityMobile();
            // Four channels only for deferred lighting. Downsamples map -1 to 0 and 0 to 1 and
            // keep other counts, so MEDIUM's 4 stays 4. With RTs off, which this mobile profile
            // sets, the gbuffer gets 0 channels and post FX gets -1 downsamples.
            numGBufferChannels = m_lightingMode == LIGHTING_MODE_DEFERRED ? 4 : 2;
            int autoDownsamples = m_uberPostFX.GetNumDownsamples();
            if (autoDownsamples == -1)
            {
                numDownsamples = 0;
            }
            else if (autoDownsamples == 0)
            {
                numDownsamples = 1;
            }
            else
            {
                numDownsamples = autoDownsamples;
            }

            if (m_disableRTs)
            {
                numGBufferChannels = 0;
                numDownsamples = -1;
            }

            m_normalizedViewportRect = new Rectangle(0, 0, 1, 1);

            // Extra blurs stay on when downsampling uses a Gaussian filter; otherwise they follow
            // whether blur passes use one. Under the LOW settings both qualities are 0, so
            // doExtraBlurs is false.
            bool isDownsampling = m_uberPostFX.GetGaussianFilterQualityOnDownsamples() != 0u;
            doExtraBlurs = isDownsampling ? doExtraBlurs : (m_uberPostFX.GetGaussianFilterQualityOnBlurs() != 0u);
            s_enableFPS = RxLaunchParameters.GetBoolean("fps");

            m_doStencil = true;
            // Stencil defaults to on. stencil=0 turns it off, and any other value keeps it on.
            if (RxLaunchParameters.Exists("stencil"))
            {
                m_doStencil = !(RxLaunchParameters.GetInt("stencil") == 0);
            }

            m_gbuffer = new RxGBuffer();
            // Failure throws with the channel count. The exception leaves OnContextUpdate before
            // its ready signal.
            if (!m_gbuffer.Create(_stage3DProxy, 0u, 0u, 0u, (uint)numGBufferChannels))
            {
                throw _root.Error_fn.Error(new RxException("Failed GBuffer.Create(): ", _root.Object_fn.Object(new string[]{"numGBufferTextures"}, new object[]{numGBufferChannels}), null));
            }

            // Create postfx buffers
            m_uberPostFX.CreateRenderTargets(_stage3DProxy, 0u, 0u, (uint)numDownsamples, doExtraBlurs);
            m_uberPostFX.CreateFilters(_stage3DProxy);

            // Create black 1x1 texture
            BitmapData bitmapData = new BitmapData(1, 1, true, 0x00000000);
            // 1x1 transparent black (alpha 0) and opaque white textures. SetupViewport binds the
            // black one as the depth texture for viewport passes.
            m_blackTexture = new RxGPUTexture2D();
            m_blackTexture.CreateFromBitmapData(_stage3DProxy, bitmapData, 0u, null);
            bitmapData = null;

            // Create white 1x1 texture
            BitmapData whiteBitmapData = new BitmapData(1, 1, true, 0xFFFFFFFF);
            m_whiteTexture = new RxGPUTexture2D();
            m_whiteTexture.CreateFromBitmapData(_stage3DProxy, whiteBitmapData, 0u, null);
            whiteBitmapData = null;

            // Create texture blitter
            RxTextureBlitter blitter = new RxTextureBlitter();
            // One blitter, stored on the proxy and fetched by every copy, overlay and debug view
            // in this class.
            blitter.CreateFromURLs(_stage3DProxy, "filter_texc1.vsh", "filter_texture_tint.psh", 1, false);
            _stage3DProxy.SetTextureBlitter(blitter);

            // Create radial postfx
            RxRadialPostFX radialPostFX = m_uberPostFX.GetRadialPostFX();
            radialPostFX.Create(_stage3DProxy);

            // Create World FX Manager
            m_fxManager = new RxWorldFXManager(_stage3DProxy);

            // Debug rendering
            m_debugRender = new RxDebugRender(_stage3DProxy);

            // Create virtual giga-texture
            m_virtualTexture = new RxVirtualTexture(_stage3DProxy, 33554432u, 2048u, 1024u, m_worker);

            // Create viewports
            for (uint i = 0u; i < m_viewports.length; ++i)
            {
                // Viewports are created after post FX so each can share its colour blitter.
                m_viewports[i] = new RxViewport(m_uberPostFX.GetColorBlitter());
            }

            // Resizing comes after the gbuffer and post FX exist, so both are sized to the new
            // back buffer.
            ResizeBackbuffer();

            // Create particle pools
            RxParticleEmitter.SetMaxParticles(1000);
            // Particles are capped at 1000, and seven emitter pools are registered.
            RxParticleEmitter.AddPool(10u, 64u, 0u);
            RxParticleEmitter.AddPool(25u, 32u, 0u);
            RxParticleEmitter.AddPool(50u, 128u, 0u);
            RxParticleEmitter.AddPool(100u, 16u, 0u);
            RxParticleEmitter.AddPool(250u, 16u, 0u);
            RxParticleEmitter.AddPool(500u, 8u, 0u);
            RxParticleEmitter.AddPool(1000u, 4u, 0u);

            bool useVAO = RxLaunchParameters.GetBoolean("useVAO");
            _stage3DProxy.SetUseVAO(useVAO);
        }

        /// <summary>
        /// Device-loss path. It resizes the back buffer, asks every RxGPUResource to rebuild,
        /// empties the virtual-texture cache and re-emits particles, with log warnings before and
        /// after. It relies on objects made by CreateGPUResources on the first context.
        /// </summary>
        private void RecreateGPUResources()
        {
            RxLog.Warning("RxRenderer: Lost device recovery (start)", null);
            ResizeBackbuffer();
            RxGPUResource.RecreateAllResources(_stage3DProxy);
            m_virtualTexture.ClearCache();
            RxParticleEmitter.ReEmitAllParticles();
            RxLog.Warning("RxRenderer: Lost device recovery (end)", null);
        }

        private void PushProfileMarker(string marker)
        {
            m_dualProfiler.Start(marker);
        }

        private void PopProfileMarker(string marker)
        {
            m_dualProfiler.End(marker);
        }

        private void TestTextureLoaded()
        {
            RxLog.Info("Loaded texture", null);
        }

        /// <summary>
        /// Fills a width x height 16-bit little-endian texture. Red rises 0..31 across x in bits
        /// 11-15, green rises 0..63 down y in bits 5-10, and blue is zero. For 256x256, pixel (255,
        /// 0) is 31 &lt;&lt; 11 = 0xF800 and (0, 255) is 63 &lt;&lt; 5 = 0x07E0.
        /// </summary>
        private void CreateRGB565TestTexture(uint width, uint height)
        {
            m_bgr565Texture = _stage3DProxy.context3D.createTexture((int)width, (int)height, "bgrPacked565", false, 0);

            ByteArray imageData = new ByteArray();
            imageData.endian = Endian.LITTLE_ENDIAN;
            imageData.length = 2u * width * height;
            for (uint y = 0u; y < height; ++y)
            {
                for (uint x = 0u; x < width; ++x)
                {
                    uint pixel = (uint)((int)(31u * x / (width - 1.0)) << 11);
                    pixel |= (uint)((int)(63u * y / (height - 1.0)) << 5);
                    imageData.writeShort((int)pixel);
                }
            }
            m_bgr565Texture.uploadFromByteArray(imageData, 0, 0);
        }

        /// <summary>
        /// Starts loading the test image on the first call and builds the 565 texture once. It
        /// returns false until the image's GPU texture exists. Then it blits the image into (0.25,
        /// 0.25, 0.5, 0.5), binds the 565 texture to sampler 0 and issues a draw through the proxy.
        /// </summary>
        private bool TestRender()
        {
            if (m_testTextureAsset == null)
            {
                m_testTextureAsset = RxAssetImage.Load("test/prototype_color.png", 3, RxAssetImage.FORMAT_GPU_BGRA);
                m_testTextureAsset.OnReady(new Action(TestTextureLoaded));
            }

            if (m_bgr565Texture == null)
            {
                CreateRGB565TestTexture(256u, 256u);
            }

            RxGPUTexture2D texture2d = m_testTextureAsset.GetGPUTexture();

            if (texture2d == null || texture2d.GetTexture() == null)
            {
                return false;
            }

            _stage3DProxy.SetDepthTest(true, 0u);
            _stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_ONE, Stage3DProxy.BLEND_FACTOR_ZERO);
            RxTextureBlitter blitter = _stage3DProxy.GetTextureBlitter();
            blitter.SetDstRectCoords(0.25, 0.25, 0.5, 0.5);
            blitter.SetSrcRectCoords(0u, 0.0, 0.0, 1.0, 1.0);
            blitter.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
            blitter.SetDepth(0.0);
            blitter.SetTexture(0u, texture2d);
            _stage3DProxy.SetSamplerState(0u, 0u);
            blitter.Render(_stage3DProxy);

            _stage3DProxy.context3D.setTextureAt(0, m_bgr565Texture);
            _stage3DProxy.DrawTriangles(0, 2);

            return true;
        }

        /// <summary>
        /// Returns null without a context or gbuffer. It binds the channel's target, or with RTs
        /// off the back buffer with a full scissor and clear. Each visible viewport is then cleared
        /// with a per-channel colour: channel 0 white with alpha 0 and depth cleared, channels 1
        /// and 3 black, channel 2 (0.5, 0.5, 1). Viewport i gets stencil i + 1, so viewports 0 to 3
        /// hold 1 to 4 while SetupMainViewport uses 0.
        /// </summary>
        private RxRenderTarget PrepareGBufferRenderTarget(uint gbufferChannel, uint antiAlias, double clearR, double clearG, double clearB, double clearA)
        {
            if (m_context == null || m_gbuffer == null)
            {
                return null;
            }

            RxRenderTarget renderTarget = m_gbuffer.GetRenderTarget(gbufferChannel);
            if (m_disableRTs)
            {
                _stage3DProxy.SetRenderTarget(null, true, 0, 0, false);
                _stage3DProxy.SetScissorRect(0d, 0d, _stage3DProxy.backBufferWidth, _stage3DProxy.backBufferHeight);
                _stage3DProxy.Clear(0d, 0d, 0d, 0d, 1d, 0u, 7u);
            }
            else
            {
                renderTarget.BindAsRenderTarget(_stage3DProxy, true, antiAlias, 7u, true);
            }

            RxVector4 clearColor = RxVector4.PoolAlloc();
            bool clearDepth = default(bool);
            switch (gbufferChannel)
            {
                case 0:
                    clearDepth = true;
                    clearColor.Set(1d, 1d, 1d, 0d);
                    break;
                case 1:
                    clearDepth = false;
                    clearColor.Set(0d, 0d, 0d, 0d);
                    break;
                case 2:
                    clearDepth = false;
                    clearColor.Set(0.5d, 0.5d, 1d, 0d);
                    break;
                case 3:
                    clearDepth = false;
                    clearColor.Set(0d, 0d, 0d, 0d);
                    break;
            }
            for (int i = 0; i < m_viewports.length; ++i)
            {
                var viewport = m_viewports[i];
                if (viewport.IsVisible())
                {
                    viewport.SetClearColor(clearColor);
                    viewport.SetClearDepth(1);
                    viewport.SetClearStencil((uint)(i+1));
                    viewport.Clear(_stage3DProxy, renderTarget, clearDepth);
                }
            }
            RxVector4.PoolFree(clearColor);
            clearColor = null;

            return renderTarget;
        }

        /// <summary>
        /// Unbinds texture slots, then has each family render what was queued into it for this
        /// pass. The order is fixed: environment, mesh FX, particles, sprite FX, world objects,
        /// water, point lights.
        /// </summary>
        private void RenderAllObjects(Stage3DProxy stage3DProxy, RxCamera3D camera, bool translucent)
        {
            stage3DProxy.UnbindTextures(0u, 8u);
            m_shaderFamilyEnvironment.RenderObjects(stage3DProxy, camera, translucent);
            m_shaderFamilyMeshFX.RenderObjects(stage3DProxy, camera, translucent);
            m_shaderFamilyParticle.RenderObjects(stage3DProxy, camera, translucent);
            m_shaderFamilySpriteFX.RenderObjects(stage3DProxy, camera, translucent);
            m_shaderFamilyWorldObject.RenderObjects(stage3DProxy, camera, translucent);
            m_shaderFamilyWater.RenderObjects(stage3DProxy, camera, translucent);
            m_shaderFamilyPointLight.RenderObjects(stage3DProxy, camera, translucent);
        }

        /// <summary>
        /// Prepares the channel target, returning null only when RTs are on and preparation failed,
        /// and sets replace blending. Each visible viewport, then the visible main scene, queues
        /// this pass's opaque meshes, renders them and adds opaque VFX. Viewport families render
        /// only when meshes were queued. The main scene renders unconditionally, so the environment
        /// mesh added straight to its family is drawn even when the scene queued nothing.
        /// </summary>
        private RxRenderTarget RenderOpaqueObjectsToGBuffer(uint gbufferChannel, uint pipelineStage, uint antiAlias, RxScene scene)
        {
            RxRenderTarget renderTarget = PrepareGBufferRenderTarget(gbufferChannel, antiAlias, 0.0, 0.0, 0.0, 0.0);
            if (!m_disableRTs && renderTarget == null)
            {
                return null;
            }

            _stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_ONE, Stage3DProxy.BLEND_FACTOR_ZERO);
            _stage3DProxy.SetDepthTest(true, 5u);

            RxScene viewportScene;
            RxCamera3D viewportCamera;
            RxGPUTexture2D colorLUT;
            uint forceColorLUTIdentity;
            for (int i = 0; i < m_viewports.length; ++i)
            {
                var viewport = m_viewports[i];
                if (viewport.IsVisible())
                {
                    viewportScene = viewport.GetScene();
                    viewportCamera = viewportScene.GetCamera();
                    SetupViewport(viewport);
                    if (viewportScene.AddRenderableMeshes(pipelineStage, false) != 0u)
                    {
                        RenderAllObjects(_stage3DProxy, viewportCamera, false);
                    }
                    RenderOpaqueVFX(viewportScene);
                }
            }
			
            // World
            if (scene.IsVisible())
            {
                SetupMainViewport(scene);
                RxCamera3D camera = scene.GetCamera();
                scene.AddRenderableMeshes(pipelineStage, false);

                if (m_environmentMesh != null)
                {
                    colorLUT = m_virtualTexture.GetColorLUT();
                    // The flag is 1 when the virtual texture has a LUT and 0 when it does not.
                    forceColorLUTIdentity = (uint)(colorLUT == null ? 0 : 1);
                    m_shaderFamilyEnvironment.SetColorLUT(colorLUT);
                    m_shaderFamilyEnvironment.AddRenderable(m_environmentMesh, forceColorLUTIdentity, pipelineStage, 0u);
                }

                RenderAllObjects(_stage3DProxy, camera, false);
                RenderOpaqueVFX(scene);
            }

            return renderTarget;
        }

        /// <summary>
        /// Same viewport-then-main-scene order as the opaque pass, with depth state (false, 5).
        /// Translucent meshes go in the forward-lit pass, then four translucent VFX layers.
        /// </summary>
        private void RenderTranslucentObjects(RxScene scene)
        {
            _stage3DProxy.SetDepthTest(false, 5u);

            RxScene viewportScene;
            for (int i = 0; i < m_viewports.length; ++i)
            {
                var viewport = m_viewports[i];
                if (viewport.IsVisible())
                {
                    viewportScene = viewport.GetScene();
                    SetupViewport(viewport);
                    RenderTranslucentMeshes(viewportScene);
                    RenderTranslucentVFX(viewportScene);

                }
            }

            if (scene.IsVisible())
            {
                SetupMainViewport(scene);
                RenderTranslucentMeshes(scene);
                RenderTranslucentVFX(scene);
            }
        }

        private void RenderTranslucentMeshes(RxScene scene)
        {
            RxCamera3D camera = scene.GetCamera();
            if (scene.AddRenderableMeshes(RENDER_PASS_FORWARD_LIT, true) != 0u)
            {
                RenderAllObjects(_stage3DProxy, camera, true);
            }
        }

        /// <summary>
        /// Renders only when the scene reports visible opaque effects and queueing them in the
        /// forward-lit pass added at least one.
        /// </summary>
        private void RenderOpaqueVFX(RxScene scene)
        {
            uint numVisibleFX = scene.GetNumVisibleOpaqueFX();
            if (numVisibleFX != 0u)
            {
                RxCamera3D camera = scene.GetCamera();
                if (scene.GetNumVisibleOpaqueFX() != 0u && scene.AddRenderableOpaqueVFX(RENDER_PASS_FORWARD_LIT, 0u) != 0u)
                {
                    RenderAllObjects(_stage3DProxy, camera, false);
                }
            }
        }

        /// <summary>
        /// Layers 0 to 3 are queued and flushed one at a time, so each layer draws after, and over,
        /// the one before. Fog is passed as off.
        /// </summary>
        private void RenderTranslucentVFX(RxScene scene)
        {
            uint numFX = scene.GetNumVisibleTranslucentFX(0u)
                       + scene.GetNumVisibleTranslucentFX(1u)
                       + scene.GetNumVisibleTranslucentFX(2u)
                       + scene.GetNumVisibleTranslucentFX(3u);
            if (numFX != 0u)
            {
                RxCamera3D camera = scene.GetCamera();
                bool enableFog = true;
                enableFog = false;
                if (scene.GetNumVisibleTranslucentFX(0u) != 0u &&
                    scene.AddRenderableTranslucentVFX(RENDER_PASS_FORWARD_LIT, 0u, 0u, enableFog) != 0u)
                {
                    RenderAllObjects(_stage3DProxy, camera, true);
                }
                if (scene.GetNumVisibleTranslucentFX(1u) != 0u &&
                    scene.AddRenderableTranslucentVFX(RENDER_PASS_FORWARD_LIT, 1u, 0u, enableFog) != 0u)
                {
                    RenderAllObjects(_stage3DProxy, camera, true);
                }
                if (scene.GetNumVisibleTranslucentFX(2u) != 0u &&
                    scene.AddRenderableTranslucentVFX(RENDER_PASS_FORWARD_LIT, 2u, 0u, enableFog) != 0u)
                {
                    RenderAllObjects(_stage3DProxy, camera, true);
                }
                if (scene.GetNumVisibleTranslucentFX(3u) != 0u &&
                    scene.AddRenderableTranslucentVFX(RENDER_PASS_FORWARD_LIT, 3u, 0u, enableFog) != 0u)
                {
                    RenderAllObjects(_stage3DProxy, camera, true);
                }
            }
        }

        /// <summary>
        /// Draws point lights onto the albedo already in the target with blend (destination colour,
        /// one), giving light × albedo + albedo. It selects point-light feature 1 and draws
        /// viewports first, then the main scene.
        /// </summary>
        private void RenderLightsBasic(RxScene scene)
        {
            _stage3DProxy.SetDepthTest(false, 5u);
            _stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_DESTINATION_COLOR, Stage3DProxy.BLEND_FACTOR_ONE);

            RxPointLightMesh pointLightMesh = m_fxManager.GetPointLightMesh();
            pointLightMesh.SetShaderFeatures(1u);

            RxScene viewportScene;
            RxCamera3D viewportCamera;
            for (int i = 0; i < m_viewports.length; ++i)
            {
                var viewport = m_viewports[i];
                if (viewport.IsVisible())
                {
                    viewportScene = viewport.GetScene();
                    viewportCamera = viewportScene.GetCamera();
                    SetupViewport(viewport);
                    if (viewportScene.AddRenderableLights(RENDER_PASS_DEFERRED_ALBEDO, 0u) != 0u)
                    {
                        m_shaderFamilyPointLight.RenderObjects(_stage3DProxy, viewportCamera, false);
                    }
                }
            }

            if (scene.IsVisible())
            {
                SetupMainViewport(scene);
                RxCamera3D camera = scene.GetCamera();
                if (scene.AddRenderableLights(RENDER_PASS_DEFERRED_ALBEDO, 0u) != 0u)
                {
                    m_shaderFamilyPointLight.RenderObjects(_stage3DProxy, camera, false);
                }
            }
        }

        /// <summary>
        /// Clears gbuffer channel 3 and accumulates point lights into it additively (one, one) with
        /// front faces culled, then restores back-face culling. It returns that channel so
        /// RenderScene can blend it over the albedo. Feature 0 is selected for the point-light
        /// mesh.
        /// </summary>
        private RxRenderTarget RenderLightsDeferred(RxScene scene)
        {
            RxRenderTarget dstRenderTarget = PrepareGBufferRenderTarget(3u, 0u, 0d, 0d, 0d, 0d);

            _stage3DProxy.SetDepthTest(false, 5u);
            _stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_ONE, Stage3DProxy.BLEND_FACTOR_ONE);
            _stage3DProxy.SetCulling(Stage3DProxy.TRIANGLE_FACE_FRONT);

            RxPointLightMesh pointLightMesh = m_fxManager.GetPointLightMesh();
            pointLightMesh.SetShaderFeatures(0u);

            RxScene viewportScene;
            RxCamera3D viewportCamera;
            for (int i = 0; i < m_viewports.length; ++i)
            {
                var viewport = m_viewports[i];
                if (viewport.IsVisible())
                {
                    viewportScene = viewport.GetScene();
                    viewportCamera = viewportScene.GetCamera();
                    SetupViewport(viewport);
                    if (viewportScene.AddRenderableLights(RENDER_PASS_DEFERRED_ALBEDO, 0u) != 0u)
                    {
                        m_shaderFamilyPointLight.RenderObjects(_stage3DProxy, viewportCamera, false);
                    }
                }
            }

            if (scene.IsVisible())
            {
                SetupMainViewport(scene);
                RxCamera3D camera = scene.GetCamera();
                if (scene.AddRenderableLights(RENDER_PASS_DEFERRED_ALBEDO, 0u) != 0u)
                {
                    m_shaderFamilyPointLight.RenderObjects(_stage3DProxy, camera, false);
                }
            }

            _stage3DProxy.SetCulling(Stage3DProxy.TRIANGLE_FACE_BACK);

            return dstRenderTarget;
        }

        /// <summary>
        /// Sets the source target's texture as the shared colour texture so refracting shaders can
        /// sample the scene, or null with RTs off. It renders refracting meshes and VFX for
        /// viewports, then the main scene, and finally clears the colour texture so later passes do
        /// not read it.
        /// </summary>
        private void RenderRefractingObjects(RxScene scene, RxRenderTarget srcRenderTarget)
        {
            if (m_disableRTs)
            {
                m_shaderParameters.SetColorTexture(null);
            }
            else
            {
                m_shaderParameters.SetColorTexture(srcRenderTarget.GetTexture());
            }

            RxScene viewportScene;
            for (int i = 0; i < m_viewports.length; ++i)
            {
                var viewport = m_viewports[i];
                if (viewport.IsVisible())
                {
                    viewportScene = viewport.GetScene();
                    SetupViewport(viewport);
                    RenderRefractingMeshes(viewportScene);
                    RenderRefractingVFX(viewportScene);
                }
            }

            if (scene.IsVisible())
            {
                SetupMainViewport(scene);
                RenderRefractingMeshes(scene);
                RenderRefractingVFX(scene);
            }

            m_shaderParameters.SetColorTexture(null);
        }

        /// <summary>
        /// Opaque refracting meshes render with depth state (true, 5) and translucent ones with
        /// (false, 5), matching the opaque and translucent passes.
        /// </summary>
        private void RenderRefractingMeshes(RxScene scene)
        {
            RxCamera3D camera = scene.GetCamera();

            if (scene.AddRenderableMeshes(RENDER_PASS_REFRACTING, false) != 0u)
            {
                _stage3DProxy.SetDepthTest(true, 5u);
                RenderAllObjects(_stage3DProxy, camera, false);
            }

            if (scene.AddRenderableMeshes(RENDER_PASS_REFRACTING, true) != 0u)
            {
                _stage3DProxy.SetDepthTest(false, 5u);
                RenderAllObjects(_stage3DProxy, camera, true);
            }
        }

        /// <summary>
        /// Queues refracting VFX once, then flushes the opaque part under depth state (true, 5) and
        /// the translucent part under (false, 5).
        /// </summary>
        private void RenderRefractingVFX(RxScene scene)
        {
            uint numFX = scene.GetNumVisibleRefractingFX();
            if (numFX != 0u)
            {
                RxCamera3D camera = scene.GetCamera();
                bool enableFog = true;
                enableFog = false;
                if (scene.AddRenderableRefractingVFX(RENDER_PASS_REFRACTING, 0u, enableFog) != 0u)
                {
                    _stage3DProxy.SetDepthTest(true, 5u);
                    RenderAllObjects(_stage3DProxy, camera, false);
                    _stage3DProxy.SetDepthTest(false, 5u);
                    RenderAllObjects(_stage3DProxy, camera, true);
                }
            }
        }

        /// <summary>
        /// Prepares shared state for the main scene. It puts the sun light in the view space of the
        /// renderer's own m_camera (not scene.GetCamera()) and uses the virtual texture's mapped
        /// depth texture and camera constants. It sets stencil reference 0 when stencil is on, and
        /// the HUD scissor under the same conditions RenderScene uses.
        /// </summary>
        private void SetupMainViewport(RxScene scene)
        {
            RxMatrix4x4 view = m_camera.GetViewMatrix();

            UpdateShaderLighting(m_sunLightWorldSpace, view);
            m_camera.SetViewportYAxis(_stage3DProxy.GetFlipY());
            m_shaderParameters.SetDepthTexture(m_virtualTexture.GetMappedDepthTexture());
            m_shaderParameters.SetupConstants(_stage3DProxy, m_camera, false);
            if (m_doStencil)
            {
                _stage3DProxy.SetStencilActions(3u, 1u, 0u, 0u, 0u);
                _stage3DProxy.SetStencilReferenceValue(0u, 0xFFu, 0u);
            }
            if (m_sceneLowScissorRect != null && scene.IsVisible() && !RxMaster.IsInPetHub() && !RxProgressionManager.IsInPetRaidMap())
            {
                _stage3DProxy.SetScissorRect(m_sceneLowScissorRect.x, m_sceneLowScissorRect.y, m_sceneLowScissorRect.width, m_sceneLowScissorRect.height);
            }
        }

        /// <summary>
        /// Per-viewport state: the viewport's own sun light in its camera's view space, the black
        /// texture as the depth texture, and constants with true as the last flag. The stencil
        /// reference equals the viewport's clear stencil (i + 1). The scissor covers the bound
        /// target, or the back buffer when none is bound.
        /// </summary>
        private void SetupViewport(RxViewport viewport)
        {
            RxScene scene = viewport.GetScene();
            RxCamera3D camera = scene.GetCamera();
            RxMatrix4x4 view = camera.GetViewMatrix();

            UpdateShaderLighting(viewport.GetSunLight(), view);
            m_camera.SetViewportYAxis(_stage3DProxy.GetFlipY());
            m_shaderParameters.SetDepthTexture(m_blackTexture);
            m_shaderParameters.SetupConstants(_stage3DProxy, camera, true);
            if (m_doStencil)
            {
                _stage3DProxy.SetStencilActions(3u, 1u, 0u, 0u, 0u);
                _stage3DProxy.SetStencilReferenceValue(viewport.GetClearStencil(), 0xFFu, 0u);
            }
            uint renderTargetWidth;
            uint renderTargetHeight;
            RxGPUTexture2D renderTarget = _stage3DProxy.renderTarget;
            if (renderTarget != null)
            {
                renderTargetWidth = renderTarget.GetWidth();
                renderTargetHeight = renderTarget.GetHeight();
            }
            else
            {
                renderTargetWidth = (uint)_stage3DProxy.backBufferWidth;
                renderTargetHeight = (uint)_stage3DProxy.backBufferHeight;
            }
            _stage3DProxy.SetScissorRect(0d, 0d, renderTargetWidth, renderTargetHeight);
        }

        /// <summary>
        /// mask &amp; (mask - 1) is zero when at most one bit is set. Mask 4 gives 4 &amp; 3 = 0,
        /// so channel 2 fills the screen. Mask 6 gives 6 &amp; 5 = 4, so channels 1 and 2 go to
        /// quadrants at (0.5, 0) and (0, 0.5). A single bit above 8 selects no target and draws
        /// nothing.
        /// </summary>
        private void RenderGBufferChannels()
        {
            RxTextureBlitter blitter = _stage3DProxy.GetTextureBlitter();
            blitter.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
            blitter.SetDepth(0.0);
            _stage3DProxy.SetSamplerState(0u, 0u);

            RxRenderTarget renderTarget = null;
            if ((m_showGBufferChannelsMask & (m_showGBufferChannelsMask - 1u)) == 0u) // only 1 bit is on
            {
                if ((m_showGBufferChannelsMask & 1u) != 0)
                {
                    renderTarget = m_gbuffer.GetRenderTarget(0u);
                }
                else if ((m_showGBufferChannelsMask & 2u) != 0)
                {
                    renderTarget = m_gbuffer.GetRenderTarget(1u);
                }
                else if ((m_showGBufferChannelsMask & 4u) != 0)
                {
                    renderTarget = m_gbuffer.GetRenderTarget(2u);
                }
                else if ((m_showGBufferChannelsMask & 8u) != 0)
                {
                    renderTarget = m_gbuffer.GetRenderTarget(3u);
                }
                if (renderTarget != null)
                {
                    blitter.SetDstRect(null);
                    blitter.Filter(_stage3DProxy, null, renderTarget, false, 0u);
                }
            }
            else
            {
                if ((m_showGBufferChannelsMask & 1u) != 0)
                {
                    renderTarget = m_gbuffer.GetRenderTarget(0u);
                    blitter.SetDstRectCoords(0.0, 0.0, 0.5, 0.5);
                    blitter.Filter(_stage3DProxy, null, renderTarget, false, 0u);
                }
                if ((m_showGBufferChannelsMask & 2u) != 0)
                {
                    renderTarget = m_gbuffer.GetRenderTarget(1u);
                    blitter.SetDstRectCoords(0.5, 0.0, 0.5, 0.5);
                    blitter.Filter(_stage3DProxy, null, renderTarget, false, 0u);
                }
                if ((m_showGBufferChannelsMask & 4u) != 0)
                {
                    renderTarget = m_gbuffer.GetRenderTarget(2u);
                    blitter.SetDstRectCoords(0.0, 0.5, 0.5, 0.5);
                    blitter.Filter(_stage3DProxy, null, renderTarget, false, 0u);
                }
                if ((m_showGBufferChannelsMask & 8u) != 0)
                {
                    renderTarget = m_gbuffer.GetRenderTarget(3u);
                    blitter.SetDstRectCoords(0.5, 0.5, 0.5, 0.5);
                    blitter.Filter(_stage3DProxy, null, renderTarget, false, 0u);
                }
            }
        }

        /// <summary>
        /// Does nothing without both a virtual texture and a giga texture. Key 46 clears the cache
        /// and re-streams before drawing. The rect is recomputed on every call: height 0.1, width
        /// keeping the giga texture's aspect, centred at the top; a 16384x8192 texture gives width
        /// 0.2 and x 0.4. Type 3 passes 1.0 as the last argument, other types 0.5.
        /// </summary>
        private void VirtualTextureDebugView(uint textureType)
        {
            if (m_virtualTexture == null || m_gigaTexture == null)
            {
                return;
            }

            if (m_virtualTextureDebugRect == null)
            {
                m_virtualTextureDebugRect = new Rectangle(0.75, 0, 0.25, 0.25);
            }

            if (RxKeyboard.IsPressed(46))
            {
                m_virtualTexture.ClearCache();
                StreamGigaTexture();
            }

            // Show virtual texture stream
            _stage3DProxy.SetDepthTest(true, 0u);
            _stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_SOURCE_ALPHA, Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA);
            m_virtualTextureDebugRect.height = 0.1;
            m_virtualTextureDebugRect.width = m_virtualTextureDebugRect.height * m_gigaTexture.GetTotalWidth() / m_gigaTexture.GetTotalHeight();
            m_virtualTextureDebugRect.x = 0.5 - 0.5 * m_virtualTextureDebugRect.width;
            m_virtualTextureDebugRect.y = 0.0;
            m_virtualTexture.RenderCache(m_virtualTextureDebugRect, textureType, textureType != 3u ? 0.5 : 1.0);
        }

        /// <summary>
        /// Takes -minY / -sin(rotX), subtracts 10, normalises between the near and far planes,
        /// clamps to 0..1 and quantises to 16 bits. The high byte goes to bits 16-23 and the low
        /// byte to bits 8-15. Example: minY -50, rotX -π/2, near 0, far 100 give 50, then 40, then
        /// 0.4; round(65535 × 0.4) = 26214 = 0x6666, so the result is 0x666600.
        /// </summary>
        private uint EncodeWorldXZPlaneDist(double rotX, double nearPlane, double farPlane)
        {
            // Calc world XZ plane distance from near and far planes
            double worldXZPlaneDist = -m_shaderParameters.GetMinWorldHeight();
            worldXZPlaneDist /= -_root.Math.sin(rotX);
            worldXZPlaneDist -= 10;
            double planeDistZeroToOne = (worldXZPlaneDist - nearPlane) / (farPlane - nearPlane);
            planeDistZeroToOne = RxMath.ClampNumber(planeDistZeroToOne, 0.0, 1.0);
            uint planeDist16 = (uint)_root.Math.round(65535.0 * planeDistZeroToOne);

            // Save 16bit min dist in first 2 channels
            uint r = (planeDist16 >> 8) & 0xFF;
            uint g = planeDist16 & 0xFF;
            uint finalZPlaneDist = r << 16;
            finalZPlaneDist |= g << 8;
            return finalZPlaneDist;
        }

        /// <summary>
        /// Transforms the plane y = 0 by the UV view matrix and pushes its w 100 units further from
        /// zero. It takes a signed square root scaled by 1/sqrt(maxPlaneDistance), maps -1..1 to
        /// 0..1, quantises to 16 bits and drops 2 bits. Layout: low byte in bits 24-31, x in 16-23,
        /// z in 8-15, high byte in 0-7. Example: distance 400 and w 0 give 100, then 0.5, then
        /// 0.75, then 49151, then 12287 = 0x2FFF.
        /// </summary>
        private uint EncodeViewPlane()
        {
            // Get texture projection far plane
            double maxPlaneDistance = m_shaderParameters.GetMaxPlaneDistance();

            // Pack projection normal in [0..255] x,y,z
            double maxPlaneDistanceSqrt = 1.0 / _root.Math.sqrt(maxPlaneDistance);
            RxPlane viewPlane = new RxPlane(0.0, 1.0, 0.0, 0.0);
            RxPlane.Transform(viewPlane, viewPlane, m_uvViewMatrix);
            double d = viewPlane.v.w;
            if (d >= 0.0)
            {
                d += 100.0;
            }
            else
            {
                d -= 100.0;
            }
            double dAbs = _root.Math.abs(d);
            double dSqrt = _root.Math.sqrt(dAbs);
            double dSigned;
            if (d < 0.0)
            {
                dSigned = -dSqrt * maxPlaneDistanceSqrt;
            }
            else
            {
                dSigned = dSqrt * maxPlaneDistanceSqrt;
            }
            dSigned = 0.5 * dSigned + 0.5;
            dSigned = RxMath.ClampNumber(dSigned, 0.0, 1.0);
            uint plane16 = (uint)_root.Math.round(65535.0 * dSigned);
            plane16 >>= 2;
            uint planeX = (uint)_root.Math.round(255.0 * (0.5 * viewPlane.v.x + 0.5));
            uint planeZ = (uint)_root.Math.round(255.0 * viewPlane.v.z);

            // Save 16bit plane.w in last 2 channels, x and z in first 2 channels
            uint r = (plane16 >> 8) & 0xFF;
            uint g = plane16 & 0xFF;
            uint finalZPlaneDist = g << 24;
            finalZPlaneDist |= planeX << 16;
            finalZPlaneDist |= planeZ << 8;
            finalZPlaneDist |= r;
            return finalZPlaneDist;
        }

        /// <summary>
        /// Sends the UV square's corners (0,0), (1,0), (0,1), (1,1) at depth 0 back through the
        /// inverse UV projection into the projection's view space, and records their min and max
        /// there. It then moves them to world space with the inverse view transform and slides each
        /// along the camera's Z axis until its y equals the given height.
        /// </summary>
        private void CalculateWorldXZBounds(double y)
        {
            RxMatrix4x4 matrix = RxMatrix4x4.PoolAlloc();
            matrix.Inverse4x4(m_uvProjMatrix);

            m_environmentCornerPoints[0].x = 0.0f;
            m_environmentCornerPoints[0].y = 0.0f;
            m_environmentCornerPoints[0].z = 0.0f;
            m_environmentCornerPoints[0].w = 1.0f;
            m_environmentCornerPoints[1].x = 1.0f;
            m_environmentCornerPoints[1].y = 0.0f;
            m_environmentCornerPoints[1].z = 0.0f;
            m_environmentCornerPoints[1].w = 1.0f;
            m_environmentCornerPoints[2].x = 0.0f;
            m_environmentCornerPoints[2].y = 1.0f;
            m_environmentCornerPoints[2].z = 0.0f;
            m_environmentCornerPoints[2].w = 1.0f;
            m_environmentCornerPoints[3].x = 1.0f;
            m_environmentCornerPoints[3].y = 1.0f;
            m_environmentCornerPoints[3].z = 0.0f;
            m_environmentCornerPoints[3].w = 1.0f;

            RxVector4.MulMatrix4x4(m_environmentCornerPoints[0], m_environmentCornerPoints[0], matrix);
            RxVector4.MulMatrix4x4(m_environmentCornerPoints[1], m_environmentCornerPoints[1], matrix);
            RxVector4.MulMatrix4x4(m_environmentCornerPoints[2], m_environmentCornerPoints[2], matrix);
            RxVector4.MulMatrix4x4(m_environmentCornerPoints[3], m_environmentCornerPoints[3], matrix);

            m_minViewAlignedPosition.x = (float)RxMath.MinNumber(RxMath.MinNumber(RxMath.MinNumber(m_environmentCornerPoints[0].x,  m_environmentCornerPoints[1].x), m_environmentCornerPoints[2].x), m_environmentCornerPoints[3].x);
            m_minViewAlignedPosition.y = (float)RxMath.MinNumber(RxMath.MinNumber(RxMath.MinNumber(m_environmentCornerPoints[0].y,  m_environmentCornerPoints[1].y), m_environmentCornerPoints[2].y), m_environmentCornerPoints[3].y);
            m_minViewAlignedPosition.z = (float)RxMath.MinNumber(RxMath.MinNumber(RxMath.MinNumber(m_environmentCornerPoints[0].z,  m_environmentCornerPoints[1].z), m_environmentCornerPoints[2].z), m_environmentCornerPoints[3].z);
            m_minViewAlignedPosition.w = 1.0f;

            m_maxViewAlignedPosition.x = (float)RxMath.MaxNumber(RxMath.MaxNumber(RxMath.MaxNumber(m_environmentCornerPoints[0].x,  m_environmentCornerPoints[1].x), m_environmentCornerPoints[2].x), m_environmentCornerPoints[3].x);
            m_maxViewAlignedPosition.y = (float)RxMath.MaxNumber(RxMath.MaxNumber(RxMath.MaxNumber(m_environmentCornerPoints[0].y,  m_environmentCornerPoints[1].y), m_environmentCornerPoints[2].y), m_environmentCornerPoints[3].y);
            m_maxViewAlignedPosition.z = (float)RxMath.MaxNumber(RxMath.MaxNumber(RxMath.MaxNumber(m_environmentCornerPoints[0].z,  m_environmentCornerPoints[1].z), m_environmentCornerPoints[2].z), m_environmentCornerPoints[3].z);
            m_maxViewAlignedPosition.w = 1.0f;

            matrix.InverseRT4x3(m_uvViewMatrix);
            RxVector4.MulMatrix4x4(m_environmentCornerPoints[0], m_environmentCornerPoints[0], matrix);
            RxVector4.MulMatrix4x4(m_environmentCornerPoints[1], m_environmentCornerPoints[1], matrix);
            RxVector4.MulMatrix4x4(m_environmentCornerPoints[2], m_environmentCornerPoints[2], matrix);
            RxVector4.MulMatrix4x4(m_environmentCornerPoints[3], m_environmentCornerPoints[3], matrix);

            // Environment rendered flat at minimum Z height
            RxVector4 view = m_camera.GetZAxis();
            // Example: a corner at y 20 with axis (0, -0.5, 0.5) and height 0 gives t = (0 - 20) /
            // -0.5 = 40, so z grows by 20 and y becomes 0. The axis comes from m_camera, not from
            // the UV projection.
            double t = (y - m_environmentCornerPoints[0].y) / view.y;
            m_environmentCornerPoints[0].x += (float)(t * view.x);
            m_environmentCornerPoints[0].y = (float)y;
            m_environmentCornerPoints[0].z += (float)(t * view.z);
            m_environmentCornerPoints[0].w = 1.0f;
            t = (y - m_environmentCornerPoints[1].y) / view.y;
            m_environmentCornerPoints[1].x += (float)(t * view.x);
            m_environmentCornerPoints[1].y = (float)y;
            m_environmentCornerPoints[1].z += (float)(t * view.z);
            m_environmentCornerPoints[1].w = 1.0f;
            t = (y - m_environmentCornerPoints[2].y) / view.y;
            m_environmentCornerPoints[2].x += (float)(t * view.x);
            m_environmentCornerPoints[2].y = (float)y;
            m_environmentCornerPoints[2].z += (float)(t * view.z);
            m_environmentCornerPoints[2].w = 1.0f;
            t = (y - m_environmentCornerPoints[3].y) / view.y;
            m_environmentCornerPoints[3].x += (float)(t * view.x);
            m_environmentCornerPoints[3].y = (float)y;
            m_environmentCornerPoints[3].z += (float)(t * view.z);
            m_environmentCornerPoints[3].w = 1.0f;
            RxMatrix4x4.PoolFree(matrix);
            matrix = null;
        }

        /// <summary>
        /// With a view matrix, it copies the light into the shared scratch light and turns the
        /// copy's direction by the matrix with w 0, so translation is ignored. Each such call
        /// overwrites that scratch, keeping only the latest view-space sun. A null matrix passes
        /// the light to the shaders unchanged.
        /// </summary>
        private void UpdateShaderLighting(RxDirectionalLight light, RxMatrix4x4 viewMatrix)
        {
            if (viewMatrix != null)
            {
                m_sunLightViewSpace.Copy(light);
                RxVector4 direction = m_sunLightViewSpace.GetDirection();
                RxVector4.MulMatrix4x3W0(direction, direction, viewMatrix);
                light = m_sunLightViewSpace;
            }

            m_shaderParameters.SetSunLight(light);
        }

        private void DetermineRecommendedAndMaxQualitySetting()
        {
        }
	}
}
