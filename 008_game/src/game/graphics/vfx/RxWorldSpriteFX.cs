using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Runtime.CompilerServices;
using _root;

using engine.core;
using away3d;

using engine.asset;
using engine.graphics.camera;
using engine.graphics.sprite;
using engine.graphics.material;
using engine.graphics.shader;
using engine.graphics.vfx;
using engine.network;


namespace game.graphics.vfx
{
	/// <summary>Represent a sprite VFX</summary>
	public class RxWorldSpriteFX : RxWorldBaseFX
	{
		/// <summary>Object pool</summary>
		private static RxObjectPool s_pool = null;

		/// <summary>Attribute lookup</summary>
		private static PSGetIndex s_getIndex = new PSGetIndex();
		
		/// <summary>Sprite object</summary>
		private RxSprite3D m_sprite = null;

		/// <summary>sprite resources</summary>
		private RxSprite3DResources m_resources = null;

		// ============================== PUBLIC ==============================

		/**
		 * @brief Constructor
		 * @param sprite sprite object or null
		 * @param resources - resources
		 */
		public RxWorldSpriteFX(RxSprite3D sprite, RxSprite3DResources resources)
		: base()
		{
			InitSpriteFX(sprite, resources);
		}

		/**
		 * @brief Create object pool.
		 * @param initSize Initial pool size
		 * @param growSize How much to grow the pool when it is empty
		 */
		public static void CreatePool(uint initSize, uint growSize)
		{
			// Pooled objects start with no sprite and no resources; CopyFX gives each one its own
			// sprite instance.
			s_pool = new RxObjectPool(new Func<object>(() => new RxWorldSpriteFX(null, null)), null, initSize, growSize, "WorldSpriteFXPool");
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
		public static RxWorldSpriteFX PoolAlloc()
		{
			RxWorldSpriteFX obj = (RxWorldSpriteFX) s_pool.Alloc();
			if (obj != null)
			{
				obj.InitBaseFX();
				// Clears any sprite left over from the last use so DeleteInstance cannot release
				// it twice.
				obj.InitSpriteFX(null, null);
			}
			return obj;
		}

		/**
		 * @brief Return an object to the pool.
		 */
		public static void PoolFree(RxWorldSpriteFX obj)
		{
			s_pool.Free(obj);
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
			RxWorldSpriteFX obj = usePool ? PoolAlloc() : new RxWorldSpriteFX(null, null);
			if (obj != null)
			{
				obj.m_usePool = usePool;

				// These are the template's shared values; CopyFX then replaces m_sprite with a new
				// instance of its own.
				obj.InitSpriteFX(m_sprite, m_resources);
				if (!obj.CopyFX(this) || !obj.InstanceAnimParams(@params))
				{
					if (obj.m_sprite == m_sprite)
					{
						obj.m_sprite = null;
					}
					obj.DeleteInstance();
					obj = null;
				}
				else
				{
					// The instanced sprite has to point back at this new FX, not at the template
					// it was copied from.
					obj.m_sprite.SetWorldFX(obj); // Set new fx object to instanced sprite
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
				PoolFree(this);
			}
			if (null != m_sprite)
			{
				// The sprite is released the same way it was allocated, pooled or not, matching
				// AllocInstance(m_usePool) in CopyFX.
				m_sprite.DeleteInstance(m_usePool);
				m_sprite = null;
			}
			base.DeleteInstance();
		}

		/**
		 * @brief Destructor
		 */
		public override void Delete()
		{
			if (null != m_sprite)
			{
				m_sprite.Delete();
				m_sprite = null;
			}
			m_resources = null;
			base.Delete();
		}

		/**
		 * @brief This method should parse the XML node of the object's definition and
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

			// A new sprite is created on each parse, and it points back at this FX.
			m_sprite = new RxSprite3D(this);

			if (PSConverter.ToBoolean(refraction))
			{
				SetRefractionBumpScale((double) PSConverter.ToNumber(refraction));
			}
			if (PSConverter.ToBoolean(frameBlend) && 0 != PSConverter.ToInt(frameBlend))
			{
				shaderFeatures |= 4u;
			}

			Vector<uint> blendFactors = Stage3DProxy.GetBlendModeEnums(blendMode);

			m_sprite.SetBlendMode(blendFactors[0], blendFactors[1]);

			// Needs m_resources to be set before parsing; pooled objects have none.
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
			if (null == m_sprite)
			{
				return false;
			}

			try
			{
				// The translation row of the accumulated world matrix gives the sprite's world
				// position.
				double x = m_accumWorldMatrix.m30;
				double y = m_accumWorldMatrix.m31;
				double z = m_accumWorldMatrix.m32;
				m_sprite.SetPosition(x, y, z);

				double width = m_sprite.GetWidth();
				double height = m_sprite.GetHeight();
				// The radius is half the diagonal of the scaled sprite. For example, a 3 by 4
				// sprite at scale 2 gives 2 * 0.5 * 5 = 5.
				double boundingRadius = m_scale * 0.5 * _root.Math.sqrt(width * width + height * height);

				m_visible = camera.IsSphereInFrustum(x, y, z, boundingRadius, null);
			}
			catch (Exception exception)
			{
				Error e = Support.ConvertException(exception);
				// If visibility fails, it is logged and the sprite is hidden for this frame
				// instead of letting the exception escape.
				RxLog.Error("RxWorldSpriteFX.UpdateVisibility() crash", new {errMsg = e.message, camera, m_sprite, m_accumWorldMatrix});
				m_visible = false;
			}

			return m_visible;
		}

		/**
		 * @brief Update color, emissive, size and other graphical properties of FX.
		 * @param scaledDeltaTime - delta time in seconds, scaled
		 */
		public override void UpdateVisuals(double scaledDeltaTime)
		{
			base.UpdateVisuals(scaledDeltaTime);

			// Unlike Render, this assumes m_sprite is set, so it only runs on instances whose
			// CopyFX succeeded.
			m_sprite.SetColor(m_color);
			m_sprite.SetEmissive(m_emissive);
			
			m_sprite.Update(scaledDeltaTime);
		}

		/**
		 * Render the FX object
		 * @param stage3DProxy stage3D proxy used for rendering
		 * @param camera the camera being used
		 * @param permutation shader permutation index
		 * @param passIndex pass index
		 */
		public override void Render(Stage3DProxy stage3DProxy, RxCamera3D camera, uint permutation, uint passIndex)
		{
			if (m_state != STATE_RENDERING || !m_visible || null == m_sprite)
			{
				return;
			}

			double spriteWidth = m_sprite.GetWidth();
			double spriteHeight = m_sprite.GetHeight();

			// The scale is applied only for this draw call and the stored size is put back
			// afterwards, so the scale never builds up across frames.
			m_sprite.SetWidth(m_scale * spriteWidth);
			m_sprite.SetHeight(m_scale * spriteHeight);

			m_sprite.SetDepthBias(m_depthBias);
			m_sprite.Render(stage3DProxy, m_resources, camera, permutation, passIndex);

			m_sprite.SetWidth(spriteWidth);
			m_sprite.SetHeight(spriteHeight);
		}

		/**
		 * @brief Called after the FX has been added to the display list.
		 * @param spawnParams - parameters of the spawning event
		 */
		public override void Spawn(RxWorldFXSpawnParamsBase spawnParams)
		{
			base.Spawn(spawnParams);
			m_sprite.SetPosition(m_accumWorldMatrix.m30, m_accumWorldMatrix.m31, m_accumWorldMatrix.m32);
			m_sprite.SetColor(m_color);
			m_sprite.SetEmissive(m_emissive);
		}

		/**
		 * @return true if blending is enabled
		 */
		public override bool IsBlendEnabled()
		{
			return null != m_sprite && m_sprite.IsBlendEnabled();
		}

		/**
		 * @brief Return the underlying sprite
		 * @return the sprite
		 */
		public virtual RxSprite3D GetSprite()
		{
			return m_sprite;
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
			RxWorldSpriteFX fx;
			
			try
			{
				fx = src as RxWorldSpriteFX;
				if (null == fx)
				{
					RxLog.Error("RxWorldSpriteFX.CopyFX() invalid src vfx", null);
					return false;
				}
			}
			catch (Exception exception)
			{
				Error e = Support.ConvertException(exception);
				RxLog.Error("RxWorldSpriteFX.CopyFX() error1", new{ error = e.message});
				return false;
			}

			bool success;
			try
			{
				success = base.CopyFX(fx);
			}
			catch (Exception exception)
			{
				Error e = Support.ConvertException(exception);
				RxLog.Error("RxWorldSpriteFX.CopyFX() error2", new{ error = e.message});
				return false;
			}

			if (success)
			{
				try
				{
					// Each instance gets its own sprite, allocated the same way the FX was, pooled
					// or not.
					m_sprite = (null != fx.m_sprite) ? fx.m_sprite.AllocInstance(m_usePool) : null;
					m_resources = fx.m_resources;
					// A template that has no sprite makes the copy fail, and AllocInstance then
					// deletes the instance.
					success &= m_sprite != null;
				}
				catch (Exception exception)
				{
						Error e = Support.ConvertException(exception);
					RxLog.Error("RxWorldSpriteFX.CopyFX() error3", new{ error = e.message});
					return false;
				}
			}
			
			return success;
		}
		
		/**
		 * @brief Initialize SpriteFX object.
		 */
		private void InitSpriteFX(RxSprite3D sprite, RxSprite3DResources resources)
		{
			m_sprite = sprite;
			m_resources = resources;
		}
		
	}

}
