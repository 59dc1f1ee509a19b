using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Runtime.CompilerServices;
using _root;

using engine.core;
using away3d;

using engine.asset;
using engine.graphics.camera;
using engine.graphics.shader;
using engine.graphics.vfx;
using engine.network;
using engine.graphics.renderable;


namespace game.graphics.vfx
{
	/// <summary>Represent world quad-mesh-based particles</summary>
	public class RxWorldQuadMeshFX : RxWorldMeshBaseFX
	{
		/// <summary>Object pool</summary>
		private static RxObjectPool s_pool = null;

		/// <summary>Attribute lookup</summary>
		private static PSGetIndex s_getIndex = new PSGetIndex();

		/// <summary>Quad mesh resources</summary>
		private RxQuadMeshResources m_resources = null;

		/// <summary>Width scaling factor</summary>
		private double m_width = double.NaN;

		/// <summary>Height scaling factor</summary>
		private double m_height = double.NaN;

		// ============================== PUBLIC ==============================

		/**
		 * @brief Constructor
		 */
		public RxWorldQuadMeshFX(RxQuadMeshResources resources)
		: base()
		{
			InitQuadMeshFX(resources);
		}

		/**
		 * @brief Create object pool.
		 * @param initSize Initial pool size
		 * @param growSize How much to grow the pool when it is empty
		 */
		public static void CreatePool(uint initSize, uint growSize)
		{
			// Pooled objects are built with null resources and only become drawable once
			// AllocInstance copies them in from a template.
			s_pool = new RxObjectPool(new Func<object>(() => new RxWorldQuadMeshFX(null)), null, initSize, growSize, "WorldQuadMeshFXPool");
		}

		/**
		 * @brief Delete pool. There should not be any outstanding allocated objects.
		 */
		public static void DeletePool()
		{
			s_pool.Delete();
			s_pool = null;
		}

		/**
		 * @return an object from the pool or null if the pool has been depleted.
		 */
		public static RxWorldQuadMeshFX PoolAlloc()
		{
			RxWorldQuadMeshFX obj = (RxWorldQuadMeshFX) s_pool.Alloc();
			if (obj != null)
			{
				// Pooled objects keep state from their last use, so every init layer is rerun here
				// before the object is handed out, base first.
				obj.InitBaseFX();
				obj.InitMeshBaseFX();
				// Resources are cleared here; AllocInstance supplies the template's resources
				// afterwards.
				obj.InitQuadMeshFX(null);
			}
			return obj;
		}

		/**
		 * @brief Return an object to the pool.
		 */
		public static void PoolFree(RxWorldQuadMeshFX obj)
		{
			s_pool.Free(obj);
		}

		/**
		 * @brief Initialize QuadMeshFX object.
		 */
		public virtual void InitQuadMeshFX(RxQuadMeshResources resources)
		{
			m_resources = resources;
			m_width = 0.0;
			m_height = 0.0;
		}

		/**
		 * Create an instance of this FX object, with the same settings except
		 * for the animation parameters.
		 * This object should not be on the displaylist or have parented children.
		 * @param usePool - true if it is ok to allocate the instance from a pool
		 * @param params object of type RxWorldFXParamsBase or null.
		 * @return null in case of error or a new object of the same type
		 */
		public override RxWorldBaseFX AllocInstance(bool usePool, RxWorldFXParamsBase @params)
		{
			// May return null when the pool is depleted, in which case this method returns null
			// too.
			RxWorldQuadMeshFX obj = usePool ? PoolAlloc() : new RxWorldQuadMeshFX(m_resources);
			if (obj != null)
			{
				// Set before CopyFX so that DeleteInstance on the failure path knows whether to
				// give the object back to the pool.
				obj.m_usePool = usePool;

				obj.InitQuadMeshFX(m_resources);
				// If either step fails, the half-built instance is released at once so no caller
				// ever sees it.
				if (!obj.CopyFX(this) || !obj.InstanceAnimParams(@params))
				{
					obj.DeleteInstance();
					obj = null;
				}
			}
			return obj;
		}

		/**
		 * @brief Delete this instance.
		 */
		public override void DeleteInstance()
		{
			if (m_usePool)
			{
				// The object goes back to the pool before the base cleanup runs, so the base must
				// not rely on it being out of the pool.
				PoolFree(this);
			}
			base.DeleteInstance();
		}

		/**
		 * @brief Destructor
		 */
		public override void Delete()
		{
			m_resources = null;
			base.Delete();
		}

		/**
		 * This method should parse the XML node of the object's definition and
		 * set member variables.
		 * @param node XMLNode containing object definition
		 * @param xmlURL path to XML file being parsed
		 * @param imageMap map of ImageAssetRef objects to retrieve embedded image by name
		 * @param spriteSheetMap map of SpriteSheetAssetRef objects to retrieve embedded images by name
		 * @param assetManager RxAssetManager instance
		 * @return true if the parsing was successful
		 */
		public override bool ParseFromXML(RxXMLNode node, string xmlURL, object imageMap, object spriteSheetMap, RxAssetManager assetManager)
		{
			uint shaderFeatures = ParseTexturesFromXML(node, xmlURL, imageMap, spriteSheetMap);

			object attribs = node.GetAttributes();
			string refraction = (string) s_getIndex.GetIndexImplicitToString(attribs, "refractionScale");
			string blendMode = (string) s_getIndex.GetIndexImplicitToString(attribs, "blendMode");
			string frameBlend = (string) s_getIndex.GetIndexImplicitToString(attribs, "frameBlend");			
			// Only the exact string "1" turns these on; any other value, or a missing attribute,
			// leaves them off.
			bool twoSided = s_getIndex.GetIndexImplicitToString(attribs, "twoSided") == "1" ? true : false;
			bool lighting = s_getIndex.GetIndexImplicitToString(attribs, "lighting") == "1" ? true : false;
						
			// A missing or empty attribute converts to false, so the refraction scale is only set
			// when one is given.
			if (PSConverter.ToBoolean(refraction))
			{
				SetRefractionBumpScale((double) PSConverter.ToNumber(refraction));
			}
			// A frameBlend of "0" is present but converts to zero, so it leaves frame blending
			// off.
			if (PSConverter.ToBoolean(frameBlend) && 0 != PSConverter.ToInt(frameBlend))
			{
				shaderFeatures |= 4u;
			}			
			if (lighting)
			{
				// Bit 16 also makes RenderMesh pick the renderable that carries normals, so
				// lighting and the vertex data stay matched.
				shaderFeatures |= 16u;
			}

			Vector<uint> blendFactors = Stage3DProxy.GetBlendModeEnums(blendMode);
			SetBlendMode(blendFactors[0], blendFactors[1]);
			SetTwoSided(twoSided);

			// Needs m_resources to be set, so parsing must happen on an object built with
			// resources, not on a fresh pooled one.
			SetShaderFamily(m_resources.GetShaderFamily());
			SetShaderFeatures(shaderFeatures);

			return true;
		}

		/**
		 * @brief Update visibility information.
		 * @param camera
		 * return true if visible
		 */
		public override bool UpdateVisibility(RxCamera3D camera)
		{
			// Compute bounding sphere
			m_meshMatrix.Copy(m_accumWorldMatrix);
			// The quad is scaled by width and height on X and Z and by m_scale alone on Y, so the
			// unit-sized mesh fills the requested footprint.
			m_meshMatrix.PreMulScale(m_width * m_scale, m_scale, m_height * m_scale);
			// The radius is in unit mesh space; IsSphereInFrustum receives the scaled matrix, so
			// it is not multiplied by width or height here.
			double boundingRadius = 0.5 * m_scale;

			// Check if the bounding sphere is in the camera frustum
			m_visible = camera.IsSphereInFrustum(0.0, 0.0, 0.0, boundingRadius, m_meshMatrix);

			return m_visible;
		}

		/**
		 * @brief Called after the FX has been added to the display list.
		 * @param spawnParams - parameters of the spawning event
		 */
		public override void Spawn(RxWorldFXSpawnParamsBase spawnParams)
		{
			base.Spawn(spawnParams);
			RxWorldFXParams @params = spawnParams.m_params as RxWorldFXParams;
			// The cast result is used without a null check, so spawn params for this FX must carry
			// an RxWorldFXParams.
			m_width = @params.GetQuadWidth();
			m_height = @params.GetQuadHeight();
		}

		/**
		 * @brief Set horizontal scaling factor
		 * @param width width
		 */
		public virtual void SetWidth(double width)
		{
			m_width = width;
		}

		/**
		 * @return Horizontal scaling factor
		 */
		public virtual double GetWidth()
		{
			return m_width;
		}

		/**
		 * @brief Set vertical scaling factor
		 * @param height height
		 */
		public virtual void SetHeight(double height)
		{
			m_height = height;
		}

		/**
		 * @return Vertical scaling factor
		 */
		public virtual double GetHeight()
		{
			return m_height;
		}

		// ============================== PROTECTED ==============================

		/**
		 * @brief Copy settings and data
		 * Used for allocating instances in derived classes.
		 * @param src - object to copy data and settings from.
		 * @return true on success.
		 */
		protected override bool CopyFX(RxWorldBaseFX src)
		{
			RxWorldQuadMeshFX fx = src as RxWorldQuadMeshFX;
			if (null == fx)
			{
				RxLog.Error("RxWorldQuadMeshFX.CopyFX() invalid src vfx", null);
				return false;
			}
			
			bool success = base.CopyFX(fx);
			if (success)
			{
				m_resources = fx.m_resources;
				m_width = fx.m_width;
				m_height = fx.m_height;
			}
			
			return success;
		}

		/**
		 * @brief Render the Mesh
		 * @param stage3DProxy stage3D proxy used for rendering
		 * @param camera the camera being used
		 * @param permutation shader permutation index
		 * @param passIndex pass index
		 */
		protected override void RenderMesh(Stage3DProxy stage3DProxy, RxCamera3D camera, uint permutation, uint passIndex)
		{
		    // Pooled instances with no resources yet are skipped here rather than drawn.
		    if (null == m_resources)
			{
				return;
			}

			m_shaderFamily.SetColor(m_color);
			m_shaderFamily.SetColor1(m_color1);
			m_shaderFamily.SetEmissiveRGBA(1.0, 1.0, 1.0, m_emissive);

			if (m_shaderFamily.SetupConstants(stage3DProxy, permutation, null) &&
				m_shaderFamily.BindResources(stage3DProxy, permutation, null))
			{
				RxRenderableVertexBuffer renderable;
				// Must use the same bit that ParseFromXML sets for lighting.
				if ((m_shaderFeatures & 16u) != 0)
				{
					renderable = m_resources.GetRenderableWithNormals();
				}
				else
				{
					renderable = m_resources.GetRenderable();
				}
				// Nothing is drawn if constant setup or resource binding fails.
				renderable.Render(stage3DProxy, permutation, passIndex, camera);
			}
		}

	}

}
