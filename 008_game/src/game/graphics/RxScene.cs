/*
 * Keeps a list of model trees and a set of spawned world VFX instances, and each frame culls them
 * into visible lists that the renderer then pulls from. Update must run before the AddRenderable
 * and Render calls, because it refreshes the camera, rebuilds m_visibleMeshes and refills every
 * visible VFX list. SpawnVFX sorts each new instance into a bucket: lights, refracting, one of
 * four translucent layers, or opaque. Particle effects spawned while the worker is asynchronous
 * first wait in a pending list until SpawnCallback finishes them. A bit mask of the VFX_ constants
 * turns whole categories off for update and drawing.
 */
using away3d;

using engine.core;
using engine.graphics;
using engine.graphics.animation;
using engine.graphics.camera;
using engine.graphics.sprite;
using engine.graphics.vfx;
using engine.math;
using game.graphics.particles;
using game.graphics.vfx;
using System;


using _root;

namespace game.graphics
{
	public class RxScene : _root.Object
	{
		// ======================================
		// Constants
		// ======================================

	    public const uint VFX_OPAQUE                 = 1u; // for opaque vfx
	    /// <summary>
	    /// The translucent layer bits are not contiguous: layers 0 and 1 use 2 and 4, layers 2 and
	    /// 3 use 32 and 64, and TranslucentLayerBit maps a layer index onto them.
	    /// </summary>
	    public const uint VFX_TRANSLUCENT_LAYER0     = 2u; // for translucent layer 0 effects i.e., appears at the bottom most layer and in terms of render order happens before layers 1,2 and 3
	    public const uint VFX_TRANSLUCENT_LAYER1     = 4u; // for translucent layer 1 effects i.e., rendered before layers 2-15 of translucency and over layer 0
	    public const uint VFX_REFRACTING             = 8u; // for refractive effects
	    public const uint VFX_LIGHTS                 = 16u; // for light effects
	    public const uint VFX_TRANSLUCENT_LAYER2     = 32u; // for translucent layer 2 effects i.e., rendered in front of layer 0 but over layer 1 and in front of layers 3-15
	    public const uint VFX_TRANSLUCENT_LAYER3     = 64u; // for translucent layer 3 effects i.e., rendered in front of layers 0,1 and 2 but behind all other translucent effects, i.e., layers 4-15
	    public const uint VFX_ALL                    = VFX_OPAQUE | VFX_TRANSLUCENT_LAYER0 | VFX_TRANSLUCENT_LAYER1 | VFX_REFRACTING | VFX_LIGHTS | VFX_TRANSLUCENT_LAYER2 | VFX_TRANSLUCENT_LAYER3;

		// ======================================
		// Private member vars
		// ======================================

		Stage3DProxy m_stage3DProxy;
		/// <summary>
		/// When false, Update and every AddRenderable or Render call return at once, and the
		/// visible counters report 0.
		/// </summary>
		bool m_visible;
		RxCamera3D m_camera;
		RxTimerWorker m_worker;

		// models
		Vector<RxModel> m_models;
		/// <summary>
		/// A running total changed by CountMeshes when a model is added or removed, so it reflects
		/// each tree's meshes at those moments.
		/// </summary>
		uint m_numMeshes;
		/// <summary>
		/// Cleared and refilled by UpdateMesh on every Update, holding only meshes that passed the
		/// frustum test.
		/// </summary>
		Vector<Mesh> m_visibleMeshes;

		// vfx
		Vector<RxWorldBaseFX>   m_opaqueWorldFXArray;
		/// <summary>
		/// Four lists indexed by translucent layer 0 to 3; SpawnHelper drops an instance whose
		/// layer is outside this range.
		/// </summary>
		Vector<Vector<RxWorldBaseFX>>   m_translucentLayersWorldFXArray;
		/// <summary>
		/// Per-layer dirty flag; when set, Update re-sorts layers 2 and 3 by view distance.
		/// </summary>
		Vector<bool> m_translucentLayerChanged;
		Vector<RxWorldBaseFX>   m_refractingWorldFXArray;
		Vector<RxWorldBaseFX>   m_worldLightsArray;
		/// <summary>
		/// Instances whose spawn waits on a worker callback; they sit in no render bucket until
		/// SpawnCallback moves them, but KillVFX and RemoveSpawnedVFX still find them here.
		/// </summary>
		Vector<RxWorldBaseFX>   m_pendingWorldFXArray;
		 
		// visible vfx
		Vector<RxWorldBaseFX>   m_visibleOpaqueWorldFXArray;
		/// <summary>
		/// Visible subsets of the matching bucket lists, rebuilt by UpdateFXArray each Update; all
		/// render and bounds calls read only these.
		/// </summary>
		Vector<Vector<RxWorldBaseFX>>   m_visibleTranslucentLayersWorldFXArray;
		Vector<RxWorldBaseFX>   m_visibleRefractingWorldFXArray;
		Vector<RxWorldBaseFX>   m_visibleWorldLightsArray;

		/// <summary>
		/// Holds VFX_ bits. A value of 0 blocks SpawnVFX entirely, while clearing a single bit only
		/// stops that category being updated and drawn.
		/// </summary>
		uint m_vfxEnabledMask;

		/// <summary>
		/// The comparer is wrapped once here so every sort call reuses the same delegate.
		/// </summary>
		Delegate m_ViewDistCompareFunction;

		public RxScene(RxCamera3D camera, RxTimerWorker worker)
		{
			m_stage3DProxy = null;
			m_visible = true;
			m_camera = camera;
			m_worker = worker;

			m_models = new Vector<RxModel>();
			m_numMeshes = 0u;
			m_visibleMeshes = new Vector<Mesh>();
			
			m_ViewDistCompareFunction = new Func<RxWorldBaseFX, RxWorldBaseFX, double>(ViewDistCompareFunction);

			m_opaqueWorldFXArray = new Vector<RxWorldBaseFX>();
			// Four slots, one per translucent layer, which matches the two low and two high bits
			// that TranslucentLayerBit can return.
			m_translucentLayersWorldFXArray = new Vector<Vector<RxWorldBaseFX>>(4, true);
			m_translucentLayerChanged = new Vector<bool>(4, true);
			for (uint i = 0u; i < m_translucentLayersWorldFXArray.length; ++i)
			{
				m_translucentLayersWorldFXArray[i] = new Vector<RxWorldBaseFX>();
				// Every layer starts dirty so the first Update sorts layers 2 and 3.
				m_translucentLayerChanged[i] = true;
			}
			
			m_refractingWorldFXArray = new Vector<RxWorldBaseFX>();
			m_worldLightsArray = new Vector<RxWorldBaseFX>();
			m_pendingWorldFXArray = new Vector<RxWorldBaseFX>();

			m_visibleOpaqueWorldFXArray = new Vector<RxWorldBaseFX>();
			m_visibleTranslucentLayersWorldFXArray = new Vector<Vector<RxWorldBaseFX>>(4, true);
			for (uint i = 0u; i < m_visibleTranslucentLayersWorldFXArray.length; ++i)
			{
				m_visibleTranslucentLayersWorldFXArray[i] = new Vector<RxWorldBaseFX>();
			}
			m_visibleRefractingWorldFXArray = new Vector<RxWorldBaseFX>();
			m_visibleWorldLightsArray = new Vector<RxWorldBaseFX>();

			// Every category starts enabled.
			m_vfxEnabledMask = VFX_ALL;
		}

		/// <summary>
		/// Must be the last call on the scene: every list is nulled, so any later Update, spawn or
		/// count call would dereference null. Models are only released, not deleted.
		/// </summary>
		public virtual void Delete()
		{
			m_stage3DProxy = null;
			m_visible = false;
			m_camera = null;
			m_worker = null;

			// models
			m_models = null;
			m_numMeshes = 0u;
			m_visibleMeshes = null;

			// vfx
			RemoveSpawnedVFX();
			m_opaqueWorldFXArray = null;
			m_translucentLayersWorldFXArray = null;
			m_translucentLayerChanged = null;
			m_refractingWorldFXArray = null;
			m_worldLightsArray = null;
			m_pendingWorldFXArray = null;

			// visible vfx
			m_visibleOpaqueWorldFXArray = null;
			m_visibleTranslucentLayersWorldFXArray = null;
			m_visibleRefractingWorldFXArray = null;
			m_visibleWorldLightsArray = null;
		}

		// =======================================================
		// Models
		// =======================================================
		
		public virtual void AddModel(RxModel model)
		{
			// Null is ignored, and FindModel stops the same model being added twice, so its meshes
			// are never counted twice.
			if (model == null)
				return;

			int index = FindModel(model);
			if (index == -1)
			{
				// do add
				m_models.push(model);
				m_numMeshes += CountMeshes(model);
			}
		}

		/// <summary>
		/// A linear search by reference equality that returns the first matching index, or -1 when
		/// the model is absent or the list is empty.
		/// </summary>
		public virtual int FindModel(RxModel model)
		{
			int index = -1;
			for (int i = 0; i < m_models.length; ++i)
			{
				if (model == m_models[i])
				{
					index = i;
					break;
				}
			}

			return index;
		}

		/// <summary>
		/// Removal swaps the last model into the vacated slot, so m_models does not keep insertion
		/// order. The mesh count is recounted from the model's tree as it stands now.
		/// </summary>
		public virtual bool RemoveModel(RxModel model)
		{
			bool removed = false;
			int index = FindModel(model);
			if (index != -1)
			{
				// not last element, so swap with last then pop
				if (m_models.length > 1u)
					m_models[index] = m_models[m_models.length - 1];
				m_models.pop();
				m_numMeshes -= (uint)CountMeshes(model);

				removed = true;
			}

			return removed;
		}

		public virtual void RemoveAllModels()
		{
			// m_visibleMeshes is also cleared, so AddRenderableMeshes returns 0 until the next
			// Update.
			m_models.length = 0u;
			m_numMeshes = 0u;
			m_visibleMeshes.length = 0u;
			// don't delete individual models since they're assets that need to persist
		}

		public virtual RxWorldBaseFX SpawnVFX(RxWorldFXSpawnParamsBase spawnParams)
		{
			// Only a fully zero mask refuses a spawn; an effect in a disabled category still
			// spawns but is not updated or drawn.
			if (m_vfxEnabledMask == 0)
				return null;

			// this call fetches an fx from the vfx world dictionary (which pools 
			// completely loaded vfx) so that we get all the xml based params. 
			// the values are then assigned to a new instance below.
			RxWorldFXParams worldFXParams = spawnParams.m_params as RxWorldFXParams;
			// GetType here is the params' own method returning a uint type code, compared below
			// with RxWorldFXParams constants.
			uint type = worldFXParams.GetType();
			// Looks up a template effect by type code and name; if none is found the spawn returns
			// null and nothing else happens.
			RxWorldBaseFX worldFX = RxWorldFXManager.instance.GetVFX(type, worldFXParams.GetName());
			if (worldFX == null)
				return null;

			RxWorldBaseFX vfxInstance = null;
			bool blendEnabled = false;
			bool hasRandomParams = false;
			// Every known type allocates through the template in the same way. The branches differ
			// only in what they read: the quad size for sprites, blendEnabled from the sprite,
			// quad, mesh or emitter, and hasRandomParams for particles. Lights, materials and part
			// swaps keep blendEnabled false.
			if (type == RxWorldFXParams.SPRITE)
			{
				vfxInstance = worldFX.AllocInstance(spawnParams.m_usePool, worldFXParams);
				if (vfxInstance != null)
				{
					RxWorldSpriteFX worldSpriteFX = (RxWorldSpriteFX)vfxInstance;
					RxSprite3D sprite = worldSpriteFX.GetSprite();
					sprite.SetWidth(worldFXParams.GetQuadWidth());
					sprite.SetHeight(worldFXParams.GetQuadHeight());
					blendEnabled = sprite.IsBlendEnabled();
				}
			}
			else if (type == RxWorldFXParams.QUAD)
			{
				vfxInstance = worldFX.AllocInstance(spawnParams.m_usePool, worldFXParams);
				if (vfxInstance != null)
				{
					RxWorldQuadMeshFX worldQuadMeshFX = (RxWorldQuadMeshFX)vfxInstance;
					blendEnabled = worldQuadMeshFX.IsBlendEnabled();
				}
			}
			else if (type == RxWorldFXParams.MESH)
			{
				vfxInstance = worldFX.AllocInstance(spawnParams.m_usePool, worldFXParams);
				if (vfxInstance != null)
				{
					RxWorldMeshFX worldMeshFX = (RxWorldMeshFX)vfxInstance;
					blendEnabled = worldMeshFX.IsBlendEnabled();
				}
			}
			else if (type == RxWorldFXParams.PARTICLES)
			{
				vfxInstance = worldFX.AllocInstance(spawnParams.m_usePool, worldFXParams);
				if (vfxInstance != null)
				{
					RxWorldParticleFX worldParticleFX = (RxWorldParticleFX)vfxInstance;
					RxParticleEmitter particleEmitter = worldParticleFX.GetParticleEmitter();
					blendEnabled = particleEmitter.IsBlendEnabled();
					hasRandomParams = true;
				}

			}
			else if (type == RxWorldFXParams.POINT_LIGHT)
			{
				vfxInstance = worldFX.AllocInstance(spawnParams.m_usePool, worldFXParams);
				if (vfxInstance != null)
				{
					RxWorldLightFX worldLightFx = (RxWorldLightFX)vfxInstance;
				}

			}
			else if (type == RxWorldFXParams.MATERIAL)
			{
				vfxInstance = worldFX.AllocInstance(spawnParams.m_usePool, worldFXParams);
				if (vfxInstance != null)
				{
					RxWorldMaterialFX worldMaterialFx = (RxWorldMaterialFX)vfxInstance;
				}

			}
			else if (type == RxWorldFXParams.PART_SWAP)
			{
				vfxInstance = worldFX.AllocInstance(spawnParams.m_usePool, worldFXParams);
				if (vfxInstance != null)
				{
					RxWorldPartSwapFX worldPartSwapFX = (RxWorldPartSwapFX)vfxInstance;
				}
			}
			else
			{
				// An unrecognised type code is logged with its value and yields null.
				RxLog.Error("RxScene.SpawnVFX() spawning an invalid vfx type", Object_fn.Object(new string[] { "vfxType" }, new object[] { type }));
				return null;
			}

			// common
			if (vfxInstance != null)
			{
				RxFrameAnimation animController0 = null;
				RxFrameAnimation animController1 = null;
				RxFrameAnimation animController2 = null;
				RxAnimTextureSheet animTextureSheet = null;
				
				// Captures the frame animations of up to three animated textures so SpawnHelper
				// can restart them from frame 0, whether it runs now or later from the callback.
				animTextureSheet = vfxInstance.GetAnimTexture0();
				if (animTextureSheet != null)
					animController0 = animTextureSheet.GetFrameAnimation();
				animTextureSheet = vfxInstance.GetAnimTexture1();
				if (animTextureSheet != null)
					animController1 = animTextureSheet.GetFrameAnimation();
				animTextureSheet = vfxInstance.GetRefractionAnimTexture();
				if (animTextureSheet != null)
					animController2 = animTextureSheet.GetFrameAnimation();

				// Only particle effects are deferred, and only when the worker runs
				// asynchronously. Every other case spawns in place.
				if (hasRandomParams && m_worker.IsAsynchronous())
				{
					RxWorldFXSpawnCallback cb = new RxWorldFXSpawnCallback(SpawnCallback);
					cb.m_worldFX = vfxInstance;
					// The callback keeps its own params instance from GetInstance, which
					// SpawnCallback deletes once it has spawned.
					cb.m_spawnParams = spawnParams.GetInstance();
					cb.m_texture0FrameAnim = animController0;
					cb.m_texture1FrameAnim = animController1;
					cb.m_refractionFrameAnim = animController2;
					cb.m_blendEnabled = blendEnabled;
					vfxInstance.SetSpawnCallback(cb);
					m_worker.AddTask(2u, cb, false);
					// The pending entry lets KillVFX and RemoveSpawnedVFX terminate the callback.
					// The caller still receives the instance even though it is not yet in any
					// bucket.
					m_pendingWorldFXArray.push(vfxInstance);
				}
				else
				{
					SpawnHelper(vfxInstance, spawnParams, animController0, animController1, animController2, blendEnabled);
				}
			}

			return vfxInstance;
		}

		/// <summary>
		/// Kills the effect and cancels any pending spawn, then searches the buckets in order:
		/// opaque, translucent layers 0 to 3, refracting, then lights. The first match is removed
		/// from its visible list as well, and the method returns true. An instance found in none of
		/// them, such as one still pending, is deleted anyway and the method returns false.
		/// </summary>
		public virtual bool KillVFX(RxWorldBaseFX worldFX)
		{
			worldFX.Kill();

			RxTimerWorkerCallback cb = worldFX.GetSpawnCallback();
			if (cb != null && cb is RxWorldFXSpawnCallback)
				cb.Terminate();
			RemoveArrayElement(worldFX, m_pendingWorldFXArray);

			if (RemoveArrayElement(worldFX, m_opaqueWorldFXArray))
			{
				RemoveArrayElement(worldFX, m_visibleOpaqueWorldFXArray);
				worldFX.DeleteInstance();
				return true;
			}
			else
			{
				for (uint i = 0; i < m_translucentLayersWorldFXArray.length; ++i)
				{
					if (RemoveArrayElement(worldFX, m_translucentLayersWorldFXArray[i]))
					{
						// Removal swaps elements, so the layer's sort order may be broken and it
						// is flagged for re-sorting.
						m_translucentLayerChanged[i] = true;
						RemoveArrayElement(worldFX, m_visibleTranslucentLayersWorldFXArray[i]);
						worldFX.DeleteInstance();
						return true;
					}
				}

				if (RemoveArrayElement(worldFX, m_refractingWorldFXArray))
				{
					RemoveArrayElement(worldFX, m_visibleRefractingWorldFXArray);
					worldFX.DeleteInstance();
					return true;
				}

				if (RemoveArrayElement(worldFX, m_worldLightsArray))
				{
					RemoveArrayElement(worldFX, m_visibleWorldLightsArray);
					worldFX.DeleteInstance();
					return true;
				}
			}

			worldFX.DeleteInstance();
			return false;
		}

		public virtual void RemoveSpawnedVFX()
		{
			RxWorldBaseFX worldFX;
			uint i;

			// Pending callbacks are terminated and detached before deletion so the worker cannot
			// later spawn a deleted instance.
			foreach (RxWorldBaseFX current in m_pendingWorldFXArray)
			{
				RxTimerWorkerCallback pendingCb = current.GetSpawnCallback();
				if (pendingCb != null)
					pendingCb.Terminate();
				current.SetSpawnCallback(null);
				current.DeleteInstance();
			}
			m_pendingWorldFXArray.length = 0u;
			
			foreach (RxWorldBaseFX current in m_opaqueWorldFXArray) 
			{
				worldFX = current;
				worldFX.DeleteInstance();
			}
			m_opaqueWorldFXArray.length = 0u;
			m_visibleOpaqueWorldFXArray.length = 0u;

			for (i = 0u; i < m_translucentLayersWorldFXArray.length; ++i)
			{
				foreach (RxWorldBaseFX current in m_translucentLayersWorldFXArray[i])
				{
					worldFX = current;
					worldFX.DeleteInstance();
				}
				m_translucentLayersWorldFXArray[i].length = 0u;
				m_translucentLayerChanged[i] = true;
				// The visible lists are emptied along with their buckets so no deleted instance
				// stays reachable by the render calls.
				m_visibleTranslucentLayersWorldFXArray[i].length = 0u;
			}

			foreach (RxWorldBaseFX current in m_refractingWorldFXArray) 
			{
				worldFX = current;
				worldFX.DeleteInstance();
			}
			m_refractingWorldFXArray.length = 0u;
			m_visibleRefractingWorldFXArray.length = 0u;

			foreach (RxWorldBaseFX current in m_worldLightsArray) 
			{
				worldFX = current;
				worldFX.DeleteInstance();
			}
			m_worldLightsArray.length = 0u;
			m_visibleWorldLightsArray.length = 0u;
		}

		public virtual void Empty()
		{
			RemoveAllModels();
			RemoveSpawnedVFX();
		}

		public virtual void Update(double deltaTime)
		{
			if (!m_visible)
				return;
			
			// The camera is updated first so frustum culling and view-distance sorting below use
			// this frame's view.
			m_camera.Update();

			// models
			m_visibleMeshes.length = 0u;
			// UpdateModel recurses through each tree and calls UpdateMesh, which appends to the
			// just-cleared m_visibleMeshes.
			foreach (RxModel current in m_models)
			{
				UpdateModel(current, deltaTime);
			}

			// vfx
			if (m_vfxEnabledMask != 0)
			{
				// opaque
				if ((m_vfxEnabledMask & VFX_OPAQUE) != 0u)
				{
					// A disabled category is skipped entirely, so its effects neither age nor die
					// until it is re-enabled.
					UpdateFXArray(m_visibleOpaqueWorldFXArray, m_opaqueWorldFXArray, deltaTime);
				}

				// translucent
				for (uint layer = 0u; layer < m_translucentLayersWorldFXArray.length; ++layer)
				{
					if ((m_vfxEnabledMask & TranslucentLayerBit(layer)) != 0u)
					{
						uint currArrayLength = m_translucentLayersWorldFXArray[layer].length;
						// perform distance sorting only for translucent layers 2 and 3
						if (layer == 2u || layer == 3u)
						{
							if (m_translucentLayerChanged[layer])
								m_translucentLayersWorldFXArray[layer] = m_translucentLayersWorldFXArray[layer].sort(m_ViewDistCompareFunction);
						}
						UpdateFXArray(m_visibleTranslucentLayersWorldFXArray[layer], m_translucentLayersWorldFXArray[layer], deltaTime);
						// resorts on a change
						m_translucentLayerChanged[layer] = !(currArrayLength == m_translucentLayersWorldFXArray[layer].length);
					}
				}

				// refracting
				if ((m_vfxEnabledMask & VFX_REFRACTING) != 0u)
				{
					UpdateFXArray(m_visibleRefractingWorldFXArray, m_refractingWorldFXArray, deltaTime);
				}

				// lights
				if ((m_vfxEnabledMask & VFX_LIGHTS) != 0u)
				{
					UpdateFXArray(m_visibleWorldLightsArray, m_worldLightsArray, deltaTime);
				}
			}
		}

		/// <summary>
		/// Sums the renderables that each culled mesh adds for the given pipeline stage and
		/// translucency, using the proxy set by SetStage3DProxy.
		/// </summary>
		public virtual uint AddRenderableMeshes(uint pipelineStage, bool translucent)
		{
			if (!m_visible)
				return 0u;

			uint numRenderables = 0u;
			foreach (Mesh current in m_visibleMeshes) 
			{
				Mesh mesh = current;
				numRenderables += mesh.AddRenderable(m_stage3DProxy, pipelineStage, translucent);
			}

			return numRenderables;
		}

		/// <summary>
		/// Passing a null colour skips that pass. Sub-mesh boxes are drawn only for meshes with
		/// several sub-meshes or an animation state.
		/// </summary>
		public virtual void RenderBounds(RxDebugRender debugRender, RxVector4 meshColor, RxVector4 subGeomColor, double boundsScale, bool showBBox)
		{
			if (!m_visible)
				return;

			if (meshColor != null)
			{
				foreach (Mesh current in m_visibleMeshes) 
				{
					Mesh mesh = current;
					mesh.RenderMeshBounds(m_stage3DProxy, debugRender, m_camera, meshColor, boundsScale, showBBox);
				}
			}
			
			if (subGeomColor != null)
			{
				foreach (Mesh current in m_visibleMeshes) 
				{
					Mesh mesh = current;
					//if that mesh has more than one subMesh, or has a skeleton or geometry animation on it, draw the subGeoms's bounding boxes
					if (mesh.subMeshes.length > 1u || mesh.animationState != null)
						mesh.RenderSubMeshBounds(m_stage3DProxy, debugRender, m_camera, subGeomColor, boundsScale, showBBox);
				}
			}
		}
		
		public virtual uint AddRenderableOpaqueVFX(uint pipelineStage, uint passIndex)
		{
			if (!m_visible || (m_vfxEnabledMask & VFX_OPAQUE) == 0)
				return 0u;

			uint numRenderables = 0u;
			if (m_visibleOpaqueWorldFXArray.length > 0)
			{
				for (uint i = 0; i < m_visibleOpaqueWorldFXArray.length; ++i)
				{
					numRenderables += m_visibleOpaqueWorldFXArray[i].AddRenderable(pipelineStage, passIndex);
				}
			}

			return numRenderables;
		}

		/// <summary>
		/// The layer indexes the visible list directly. With the default VFX_ALL mask, layer 4 maps
		/// to bit 128, which is outside the mask, so the call returns 0 before that index is
		/// reached. doSort re-sorts the visible list far to near in place of the old one.
		/// </summary>
		public virtual uint AddRenderableTranslucentVFX(uint pipelineStage, uint layer, uint passIndex, bool doSort)
		{
			if (!m_visible || ((m_vfxEnabledMask & TranslucentLayerBit(layer)) == 0u))
				return 0u;

			uint numRenderables = 0u;
			if (m_visibleTranslucentLayersWorldFXArray[layer].length > 0)
			{
				if (doSort)
					m_visibleTranslucentLayersWorldFXArray[layer] = m_visibleTranslucentLayersWorldFXArray[layer].sort(m_ViewDistCompareFunction);

				for (uint i = 0; i < m_visibleTranslucentLayersWorldFXArray[layer].length; ++i)
				{
					numRenderables += m_visibleTranslucentLayersWorldFXArray[layer][i].AddRenderable(pipelineStage, passIndex);
				}
			}

			return numRenderables;
		}

		/// <summary>
		/// Like the translucent path, but there is only one refracting list, so no layer is given.
		/// </summary>
		public virtual uint AddRenderableRefractingVFX(uint pipelineStage, uint passIndex, bool doSort)
		{
			if (!m_visible || ((m_vfxEnabledMask & VFX_REFRACTING) == 0u))
				return 0u;

			uint numRenderables = 0u;
			if (m_visibleRefractingWorldFXArray.length > 0)
			{
				if (doSort)
					m_visibleRefractingWorldFXArray = m_visibleRefractingWorldFXArray.sort(m_ViewDistCompareFunction);

				for (uint i = 0; i < m_visibleRefractingWorldFXArray.length; ++i)
				{
					numRenderables += m_visibleRefractingWorldFXArray[i].AddRenderable(pipelineStage, passIndex);
				}
			}

			return numRenderables;
		}

		/// <summary>
		/// Draws bounds for visible opaque, translucent and refracting effects; lights are never
		/// drawn here.
		/// </summary>
		public virtual void RenderVFXBounds(RxDebugRender debugRender, RxVector4 color, bool showBBox)
		{
			if (!m_visible || m_vfxEnabledMask == 0)
				return;

			uint i;

			if ((m_vfxEnabledMask & VFX_OPAQUE) != 0 && m_visibleOpaqueWorldFXArray.length > 0)
			{
				for (i = 0; i < m_visibleOpaqueWorldFXArray.length; ++i)
				{
					m_visibleOpaqueWorldFXArray[i].RenderBounds(m_stage3DProxy, debugRender, m_camera, color, showBBox);
				}
			}

			for (uint layer = 0; layer < m_visibleTranslucentLayersWorldFXArray.length; ++layer)
			{
				Vector<RxWorldBaseFX> translucentVFXArray = m_visibleTranslucentLayersWorldFXArray[layer];
				if ((m_vfxEnabledMask & TranslucentLayerBit(layer)) != 0 && translucentVFXArray.length > 0)
				{
					for (i = 0; i < translucentVFXArray.length; ++i)
					{
						translucentVFXArray[i].RenderBounds(m_stage3DProxy, debugRender, m_camera, color, showBBox);
					}
				}
			}

			if ((m_vfxEnabledMask & VFX_REFRACTING) != 0 && m_visibleRefractingWorldFXArray.length > 0)
			{
				for (i = 0; i < m_visibleRefractingWorldFXArray.length; ++i)
				{
					m_visibleRefractingWorldFXArray[i].RenderBounds(m_stage3DProxy, debugRender, m_camera, color, showBBox);
				}
			}
		}

		/// <summary>
		/// Lights are added in list order with no sorting.
		/// </summary>
		public virtual uint AddRenderableLights(uint pipelineStage, uint passIndex)
		{
			if (!m_visible || (m_vfxEnabledMask & VFX_LIGHTS) == 0)
				return 0u;

			uint numRenderables = 0u;
			for (uint i = 0; i < m_visibleWorldLightsArray.length; ++i)
			{
				numRenderables += m_visibleWorldLightsArray[i].AddRenderable(pipelineStage, passIndex);
			}

			return numRenderables;
		}

		/// <summary>
		/// Must be set before asynchronous spawn callbacks run, because SpawnCallback calls
		/// IsDeviceReady on it. Mesh rendering and bounds also pass it along.
		/// </summary>
		public virtual void SetStage3DProxy(Stage3DProxy stage3DProxy)
		{
			m_stage3DProxy = stage3DProxy;
		}

		public virtual void SetVisible(bool visible)
		{
			m_visible = visible;
		}

		[Inline]
		public virtual bool IsVisible()
		{
			return m_visible;
		}

		[Inline]
		public virtual RxCamera3D GetCamera()
		{
			return m_camera;
		}

		[Inline]
		public virtual uint GetNumModels()
		{
			return m_models.length;
		}

		[Inline]
		public virtual uint GetNumMeshes()
		{
			return m_numMeshes;
		}

		[Inline]
		public virtual uint GetNumVisibleMeshes()
		{
			return m_visible ? m_visibleMeshes.length : 0u;
		}

		[Inline]
		public virtual uint GetNumOpaqueFX()
		{
			return m_opaqueWorldFXArray.length;
		}

		[Inline]
		public virtual uint GetNumTranslucentFX(uint layer)
		{
			return m_translucentLayersWorldFXArray[layer].length;
		}

		[Inline]
		public virtual uint GetNumRefractingFX()
		{
			return m_refractingWorldFXArray.length;
		}

		[Inline]
		public virtual uint GetNumLightFX()
		{
			return m_worldLightsArray.length;
		}

		[Inline]
		public virtual uint GetNumVisibleOpaqueFX()
		{
			return m_visible ? m_visibleOpaqueWorldFXArray.length : 0u;
		}

		[Inline]
		public virtual uint GetNumVisibleTranslucentFX(uint layer)
		{
			return m_visible ? m_visibleTranslucentLayersWorldFXArray[layer].length : 0u;
		}

		[Inline]
		public virtual uint GetNumVisibleRefractingFX()
		{
			return m_visible ? m_visibleRefractingWorldFXArray.length : 0u;
		}

		[Inline]
		public virtual uint GetNumVisibleLightFX()
		{
			return m_visible ? m_visibleWorldLightsArray.length : 0u;
		}

		/// <summary>
		/// Changing the mask neither removes nor deletes instances; it only gates spawning, Update
		/// and drawing by category.
		/// </summary>
		public virtual void SetVFXEnabledMask(uint enabledMask)
		{
			m_vfxEnabledMask = enabledMask;
		}

		[Inline]
		public virtual uint GetVFXEnabledMask()
		{
			return m_vfxEnabledMask;
		}

		/// <summary>
		/// Null or hidden meshes are rejected. The frustum test uses the mesh bounds with its scene
		/// transform, and writing at index length appends the mesh.
		/// </summary>
		private bool UpdateMesh(Mesh mesh)
		{
			bool visible = false;
			if (mesh != null && mesh.visible)
			{
				RxMatrix4x4 transformMat = mesh.sceneTransform;
				AxisAlignedBoundingBox bounds = mesh.bounds;
				if (m_camera.IsBoundingBoxInFrustum(bounds, transformMat))
				{
					visible = true;
					m_visibleMeshes[m_visibleMeshes.length] = mesh;
				}
			}

			return visible;
		}

		/// <summary>
		/// There are three cases. A visible, in-frustum model advances its skeleton fully and
		/// refits its box. A visible model outside the frustum only accumulates time, and refits
		/// its estimated box if IsVisible still reports true before the SetVisible(false) below. A
		/// hidden model is just marked invisible.
		/// </summary>
		private void UpdateModel(RxModel model, double deltaTime)
		{
			// update the model, and setup the default mesh, if it is visible
			if (model.visible)
			{
				if (UpdateMesh(model.mesh))
				{
					model.SetVisible(true);

					// update the skel anim if we're visible, so the bbox is updated according to the frame animation position
					// and set the bbox to exclude the pivot node transforms, since those are controlled by the user (that is the bbox
					// is locked to the extents along the way the mesh is modelled, instead of updated by the pivot transforms)
					if (model.IsAnimated())
					{
						model.skelAnimator.Update(deltaTime);
						// The second argument is passed through unchanged to the mesh's box
						// update; its bits are not interpreted here.
						model.mesh.UpdateBBox(true, 0x000000FA);
					}
				}
				else
				{
					if (model.IsAnimated())
					{
						// accumulate the delta time so the skeleton stays in sync even when the model is invisible
						model.skelAnimator.AccumulateTime(deltaTime);

						// invisible so just use the estimated bbox (ignoring pivot node transform effects)
						if (model.IsVisible())
							model.mesh.UpdateBBox(false, 0x00000000);
					}
					model.SetVisible(false);
				}
			}
			else
			{
				model.SetVisible(false);
			}

			// recursively add child bones (including pivots)
			for (int i = 0; i < model.numChildren; ++i)
			{
				RxModel child = model.getChildAt((uint)i) as RxModel;
				if (child != null)
					UpdateModel(child, deltaTime);
			}
		}

		/// <summary>
		/// Counts the model's own mesh and recurses into RxModel children. For example, a parent
		/// with a mesh and two mesh-bearing child models gives 3.
		/// </summary>
		private uint CountMeshes(RxModel model)
		{
			uint count = 0u;
			if (model.mesh != null)
				++count;

			for (int i = 0; i < model.numChildren; ++i)
			{
				RxModel child = model.getChildAt((uint)i) as RxModel;
				if (child != null)
					count += CountMeshes(child);
			}

			return count;
		}

		private uint TranslucentLayerBit(uint layer)
		{
			// Layers 0 and 1 shift 2 to give 2 and 4; layers 2 and 3 shift 32 to give 32 and 64.
			// For example, layer 3 gives 32 << 1 = 64.
			return layer < 2u ? VFX_TRANSLUCENT_LAYER0 << (int)layer : VFX_TRANSLUCENT_LAYER2 << (int)(layer - 2u);
		}

		private bool SpawnCallback(RxWorldFXSpawnCallback cb)
		{
			// this will get called in the RxScene update phaze so its a good place to determine if the texture maps 
			// have completed asynchronous loading so that we can flag this vfx as ready to spawn (because it has to
			// be flagged some time after initial spawn but also before updating and adding for render). The spawn 
			// callback will not get removed and invoked until then, since it gets placed into the uninitialized
			// state.

			if (!m_stage3DProxy.IsDeviceReady())
				return false;

			RxWorldBaseFX worldFX = cb.m_worldFX;
			RxWorldFXSpawnParamsBase spawnParams = cb.m_spawnParams;
			RxFrameAnimation texture0FrameAnim = cb.m_texture0FrameAnim;
			RxFrameAnimation texture1FrameAnim = cb.m_texture1FrameAnim;
			RxFrameAnimation refractionFrameAnim = cb.m_refractionFrameAnim;
			bool blendEnabled = cb.m_blendEnabled;
			// The fields are read out before the callback is detached and the instance leaves the
			// pending list, so a later KillVFX will not try to terminate it.
			worldFX.SetSpawnCallback(null);
			RemoveArrayElement(worldFX, m_pendingWorldFXArray);
			
			SpawnHelper(worldFX, spawnParams, texture0FrameAnim, texture1FrameAnim, refractionFrameAnim, blendEnabled);

			// Deletes the params copy taken with GetInstance in SpawnVFX, which nothing else
			// holds.
			if (spawnParams != null)
				spawnParams.Delete();

			return true;
		}
		
		/// <summary>
		/// Shared by immediate and deferred spawns. It restarts animations, spawns, optionally
		/// pre-advances the effect, then files it into exactly one bucket.
		/// </summary>
		private void SpawnHelper(RxWorldBaseFX worldFX, RxWorldFXSpawnParamsBase spawnParams, RxFrameAnimation texture0FrameAnim, 
								RxFrameAnimation texture1FrameAnim, RxFrameAnimation refractionFrameAnim, bool blendEnabled)
		{
			RxWorldFXParams worldFXParams = spawnParams.m_params as RxWorldFXParams;

			if (texture0FrameAnim != null)
				texture0FrameAnim.Restart();
			if (texture1FrameAnim != null)
				texture1FrameAnim.Restart();
			if (refractionFrameAnim != null)
				refractionFrameAnim.Restart();

			// this call settles the vfx instance random params once the 
			// .worldFXParams is initialized	
			worldFX.Spawn(spawnParams);

			if (spawnParams.m_timeOffset != 0)
			{
				// make sure we do this before the main game loop updates and renders it. timeOffset was added
				// by request because it should be able to adjust that the vfx hasn't shown differing random
				// values on startup when it has to be configured in time.
				double worldFXUpdateTimeStep = spawnParams.m_timeOffset / spawnParams.m_timeScale;
				worldFX.Update(worldFXUpdateTimeStep, m_camera);
			}

			// Bucket priority is: point lights, then anything with a refraction texture, then
			// blended effects by layer, then opaque. A blended effect whose layer is 4 or more
			// goes into no bucket, so Update never advances or draws it.
			if (worldFXParams.GetType() == RxWorldFXParams.POINT_LIGHT)
			{
				m_worldLightsArray.push(worldFX);
			}
			else if (worldFX.GetRefractionTexture() != null || worldFX.GetRefractionAnimTexture() != null)
			{
				m_refractingWorldFXArray.push(worldFX);
			}
			else
			{
				if (blendEnabled)
				{
					uint layer = worldFXParams.GetLayer();
					if (layer < m_translucentLayersWorldFXArray.length)
					{
						m_translucentLayersWorldFXArray[layer].push(worldFX);
						m_translucentLayerChanged[layer] = true;
					}
				}
				else
				{
					m_opaqueWorldFXArray.push(worldFX);
				}
			}
		}

		/// <summary>
		/// Advances every source effect and deletes dead ones by swapping in the last element.
		/// Survivors that report visible are copied into dst, so list order can change.
		/// </summary>
		private void UpdateFXArray(Vector<RxWorldBaseFX> dstFXArray, Vector<RxWorldBaseFX> srcFXArray, double deltaTime)
		{
			dstFXArray.length = 0u;
			for (uint i = 0u; i < srcFXArray.length; ++i)
			{
				RxWorldBaseFX worldFX = srcFXArray[i];
				uint state = worldFX.Update(deltaTime, m_camera);
				if (state == RxWorldBaseFX.STATE_DEAD)
				{
					worldFX.DeleteInstance();
					// copy over last element to vacated position and revisit this index
					if (srcFXArray.length > 1u)
					{
						srcFXArray[i] = srcFXArray[srcFXArray.length - 1u];
						// i is unsigned, so at i = 0 this wraps to the maximum uint, and the
						// loop's ++i wraps it back to 0. That revisits the moved element; for
						// example, if index 0 of [A,B,C] dies, C is moved to 0 and checked next.
						--i;
					}
					srcFXArray.pop();
				}
				else if (worldFX.IsVisible())
				{
					dstFXArray.push(worldFX);
				}
			}
		}

		/// <summary>
		/// Pops the last element and writes it over the found slot unless that slot was the last.
		/// For example, removing A from [A,B,C] gives [C,B], while removing C gives [A,B]. Returns
		/// false if the element is absent.
		/// </summary>
		private bool RemoveArrayElement(RxWorldBaseFX worldFX, Vector<RxWorldBaseFX> fxArray)
		{
			int arrayIndex = fxArray.indexOf(worldFX);
			if (arrayIndex < 0)
				return false;

			// copy over last element to vacated position and resize array
			RxWorldBaseFX elem = fxArray.pop();
			if (arrayIndex < fxArray.length)
				fxArray[arrayIndex] = elem;

			return true;
		}			

		// sorts so that z-order goes from far to near (near at the end of array, since QSort places "less than" first)
		private double ViewDistCompareFunction(RxWorldBaseFX a, RxWorldBaseFX b)
		{
			// Each effect's position is taken from the translation row m30 to m32 of its
			// accumulated world matrix.
			RxMatrix4x4 aWorld = a.GetAccumWorldMatrix();
			RxMatrix4x4 bWorld = b.GetAccumWorldMatrix();
			double ax = aWorld.m30, ay = aWorld.m31, az = aWorld.m32;
			double bx = bWorld.m30, by = bWorld.m31, bz = bWorld.m32;
			// Each position's signed distance is measured from plane 4 of the camera's frustum
			// planes, then its depth bias is subtracted so a positive bias makes it sort as
			// nearer.
			RxPlane cp = m_camera.GetFrustumPlanes()[4];
			double ad = cp.v.x * ax + cp.v.y * ay + cp.v.z * az + cp.v.w;
			double bd = cp.v.x * bx + cp.v.y * by + cp.v.z * bz + cp.v.w;
			ad -= a.GetDepthBias();
			bd -= b.GetDepthBias();
			// A negative result puts a first. For example, ad 10 and bd 3 return -7, so the
			// farther effect a comes before b.
			return bd - ad;
		}
	}
}
