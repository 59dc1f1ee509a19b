/*
 * Shows actors' character models in a 3D preview viewport. The constructor builds a lens, camera
 * and scene, attaches the scene to the given viewport while it is hidden, and creates the two
 * callbacks that actors fire on item change and on each update. SetActor puts an actor into an
 * index slot and calls SetCharacterModels, which places an instance of the actor's first model in
 * the scene, starts an idle animation and spawns equipment VFX. m_actors, m_modelArray and
 * m_changeCallbacks are parallel arrays keyed by that slot index. InitCameraWithXML applies
 * camera, viewport, light and rotation settings, and a background image is loaded only once the
 * atlas asset is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayScript;

using PlayScript.DynamicRuntime;
using _root;
using engine;
using engine.loader;
using engine.core;
using engine.sound;
using engine.asset;
using engine.graphics;
using engine.graphics.material;
using engine.math;
using engine.ui;
using engine.graphics.resources;
using engine.graphics.lighting;
using engine.graphics.camera;
using game;
using game.core;
using game.actor;
using game.asset;
using game.graphics;
using game.graphics.vfx;
using game.inventory;
using game.network;
using game.scene;
using game.ui;
using game.ui.core;
using game.ui3d;
using game.ui3d.controls;
using engine.loader;
using flash.utils;
using flash.system;
using flash.html;
using flash.errors;
using flash.ui;
using flash.text;
using flash.events;
using flash.geom;
using flash.net;
using away3d;

using flash.display;









using away3d.library;

using away3d.primitives;





namespace game.ui.controls
{
	public class RxActor3DViewport : _root.Object
	{
		private View3D m_view;
		private RxPerspectiveLens m_lens;
		private RxCamera3D m_camera;
		private RxScene m_scene;
		private RxViewport m_viewport;

		/// <summary>
		/// Pending background url. It is read when the atlas becomes ready and cleared only after
		/// the texture arrives.
		/// </summary>
		private string m_backgroundUrl;
		/// <summary>
		/// Slot-indexed arrays that stay in step: actor, the model instance made from it, and the
		/// caller's change callback all share the index given to SetActor.
		/// </summary>
		private _root.Array m_actors;
		private _root.Array m_modelArray;
		private _root.Array m_changeCallbacks;
		private RxCallback m_actorItemCallback;
		private RxCallback m_actorUpdateCallback;

		/// <summary>
		/// Equipment VFX chains spawned by the last PlayEquipmentVFX call. The list is shared by
		/// every slot, and the next call kills and empties it.
		/// </summary>
		private _root.Array m_vfxList;

		/// <summary>
		/// Dynamic-lookup helpers that read XML attributes and the atlas-info object's members by
		/// name.
		/// </summary>
		private static readonly PSGetIndex s_attributeReader = new PSGetIndex();
		private static readonly PSGetMember s_atlasInfoX = new PSGetMember("x");
		private static readonly PSGetMember s_atlasInfoY = new PSGetMember("y");
		private static readonly PSGetMember s_atlasInfoWidth = new PSGetMember("width");
		private static readonly PSGetMember s_atlasInfoHeight = new PSGetMember("height");
		private static readonly PSGetMember s_atlasInfoUrl = new PSGetMember("atlasUrl");
		/// <summary>
		/// Invokes a stored change callback with one argument, the actor.
		/// </summary>
		private static readonly PSInvoke s_changeCallbackInvoker = new PSInvoke(1);

		public RxActor3DViewport(RxViewport viewport, View3D view)
		{
			m_view = view;
			m_viewport = viewport;
	
			// Starts at a π/2 (90 degree) field of view and near/far of 1 and 10000.
			// InitCameraWithXML may later replace these values.
			m_lens = new RxPerspectiveLens(System.Math.PI / 2, true);
			m_lens.near = 1.0;
			m_lens.far = 10000.0;
	
			// Aspect ratio comes from the full view size. SetNormalizedViewportRect recomputes it
			// for a sub-rectangle.
			m_lens.SetAspectRatio(((DisplayObject)view).width / ((DisplayObject)view).height);
			m_camera = new RxCamera3D(m_lens);
	
			m_scene = new RxScene(m_camera, RxTimerWorker.instance);
	
			// The cast needs the view's renderer to be this RxRenderer type, or it throws
			// InvalidCastException.
			game.graphics.away3d.RxRenderer renderer = (game.graphics.away3d.RxRenderer)m_view.renderer;
	
			m_scene.SetStage3DProxy(renderer.GetStage3DProxy());
			// The scene starts hidden. Visibility is toggled through SetVisible on the viewport.
			m_scene.SetVisible(false);
	
			m_viewport.SetScene(m_scene);
	
			m_actors = new _root.Array();
			m_modelArray = new _root.Array();
			m_changeCallbacks = new _root.Array();
			m_vfxList = new _root.Array();
			// Both callbacks are created once and reused, so SetActor can remove the same
			// instances it added to an actor.
			m_actorItemCallback = new RxCallback(new Action<RxActor>(onItemChange), null);
			m_actorUpdateCallback = new RxCallback(new Action<RxActor, double>(onItemUpdate), null);
		}

		/// <summary>
		/// Returns a pooled vector only when a "modelRotation" node is present, otherwise null. A
		/// null root changes nothing. Values from all child nodes are collected first and applied
		/// together at the end, so a later node of the same tag overrides an earlier one.
		/// </summary>
		public virtual RxVector4 InitCameraWithXML(RxXMLNode root)
		{
			RxVector4 rotateTo = null;
			string backgroundUrl = null;
			Rectangle uvCoords = null;
			if (root != null)
			{
				double posX = 0.0;
				double posY = 100.0;
				double posZ = 300.0;
	
				double rotX = 0.0;
				double rotY = 0.0;
				double rotZ = 0.0;
	
				// This 45 is in degrees and, like an XML "fov", is converted to radians. A value
				// of 45 from XML therefore becomes about 0.785.
				double fov = 45.0 * System.Math.PI / 180;
				double near = 1.0;
				double far = 10000.0;
	
				uint color = 0xFFFFFF;
	
				foreach (RxXMLNode node in root.GetChildren())
				{
					object attributes = node.GetAttributes();
	
					switch (node.GetTag())
					{
					case "camera":
						{
							string sPosX = s_attributeReader.GetIndexImplicitToString(attributes, "posX");
							string sPosY = s_attributeReader.GetIndexImplicitToString(attributes, "posY");
							string sPosZ = s_attributeReader.GetIndexImplicitToString(attributes, "posZ");
	
							string sRotX = s_attributeReader.GetIndexImplicitToString(attributes, "rotX");
							string sRotY = s_attributeReader.GetIndexImplicitToString(attributes, "rotY");
							string sRotZ = s_attributeReader.GetIndexImplicitToString(attributes, "rotZ");
	
							string sFOV = s_attributeReader.GetIndexImplicitToString(attributes, "fov");
							string sNear = s_attributeReader.GetIndexImplicitToString(attributes, "near");
							string sFar = s_attributeReader.GetIndexImplicitToString(attributes, "far");
	
							// An empty attribute string counts as absent and keeps the default.
							// For example, omitting posY keeps 100.
							if (sPosX != "")
								posX = PSConverter.ToNumber(sPosX);
							if (sPosY != "")
								posY = PSConverter.ToNumber(sPosY);
							if (sPosZ != "")
								posZ = PSConverter.ToNumber(sPosZ);
	
							// Rotations are written in degrees in the XML. A rotY of 90 becomes
							// π/2, about 1.571 radians.
							if (sRotX != "")
								rotX = PSConverter.ToNumber(sRotX) * System.Math.PI / 180;
							if (sRotY != "")
								rotY = PSConverter.ToNumber(sRotY) * System.Math.PI / 180;
							if (sRotZ != "")
								rotZ = PSConverter.ToNumber(sRotZ) * System.Math.PI / 180;
	
							if (sFOV != "")
								fov = PSConverter.ToNumber(sFOV) * System.Math.PI / 180;
							if (sNear != "")
								near = PSConverter.ToNumber(sNear);
							if (sFar != "")
								far = PSConverter.ToNumber(sFar);
						}
						break;
					case "viewport":
						{
							backgroundUrl = s_attributeReader.GetIndexImplicitToString(attributes, "backgroundUrl");
							// u0 and v0 become the rectangle's x and y, and u1 and v1 are passed
							// as its width and height.
							uvCoords = new Rectangle(s_attributeReader.GetIndexToNumber(attributes, "u0"), s_attributeReader.GetIndexToNumber(attributes, "v0"), s_attributeReader.GetIndexToNumber(attributes, "u1"), s_attributeReader.GetIndexToNumber(attributes, "v1"));
							string sColor = s_attributeReader.GetIndexImplicitToString(attributes, "color");
							// The color is parsed as a packed uint and later unpacked into RGBA
							// for the clear color.
							if (sColor != "")
								color = PSConverter.ToUInt(sColor);
						}
						break;
					case "light":
						{
							// A light node is applied to the viewport's sun light right away
							// rather than at the end of the loop.
							RxViewport viewport = GetViewport();
							RxDirectionalLight light = viewport.GetSunLight();
							light.ParseFromXMLNode(node);
						}
						break;
					case "modelRotation":
						{
							rotateTo = RxVector4.PoolAlloc();
							double nRotY = s_attributeReader.GetIndexToNumber(attributes, "rotY");
							// rotY is written only when the attribute converts to a number. A
							// missing or non-numeric value gives NaN and leaves the vector as
							// allocated.
							if (!double.IsNaN(nRotY))
							{
								rotateTo.y = (float)nRotY;
							}
						}
						break;
					}
				}
	
				// Applied even when no camera node was present, which resets the camera to the
				// defaults above.
				RxVector4 clearColor = new RxVector4(0, 0, 0, 0);
				clearColor.UnpackRGBA(color);
				SetCameraPosition(posX, posY, posZ);
				SetCameraRotation(rotX, rotY, rotZ);
				SetCameraFOV(fov);
				SetCameraNear(near);
				SetCameraFar(far);
				SetClearColor(clearColor);
	
				if (!string.IsNullOrEmpty(backgroundUrl))
				{
					// The raw attribute is resolved through GetUrlPath before loading. An empty or
					// missing backgroundUrl leaves the current background alone.
					SetViewportBackgroundUrl(RxUIUtils.GetUrlPath(backgroundUrl, false, false), uvCoords);
				}
			}
			return rotateTo;
		}

		public virtual void SetViewportBackgroundUrl(string url, Rectangle uvCoords)
		{
			// A null rectangle defaults to the whole texture, (0, 0, 1, 1).
			if (uvCoords == null)
				uvCoords = new Rectangle(0.0, 0.0, 1.0, 1.0);
			LoadBackgroundTexture(url, uvCoords);
		}

		public virtual void CleanUp()
		{
			// Clearing each slot through SetActor removes callbacks, scene models and spawned
			// scene VFX before the arrays are replaced.
			for (int i = 0; i < m_actors.length; ++ i)
				SetActor(null, i, null);
			m_actors = new _root.Array();
			m_modelArray = new _root.Array();
			m_changeCallbacks = new _root.Array();
		}

		/// <summary>
		/// Replaces the actor in one slot. The old actor's callbacks are detached before the new
		/// ones are attached, and a null newActor just empties the slot. Spawned scene VFX are
		/// removed on every call, whatever the slot.
		/// </summary>
		public virtual void SetActor(RxActor newActor, int index, System.Delegate changeCallback)
		{
			RxActor actor = m_actors[index] as RxActor;
			if (actor != null)
			{
				actor.RemoveItemChangeCallback(m_actorItemCallback);
				actor.RemoveItemUpdateCallback(m_actorUpdateCallback);
	
				m_changeCallbacks[index] = null;
			}
			if (m_scene != null)
			{
				m_scene.RemoveSpawnedVFX();
			}
			// The actor is stored before SetCharacterModels runs, because RestartIdleSequence and
			// PlayEquipmentVFX read m_actors[index].
			m_actors[index] = newActor;
			if (newActor != null)
			{
				newActor.AddItemChangeCallback(m_actorItemCallback);
				newActor.AddItemUpdateCallback(m_actorUpdateCallback);
				m_changeCallbacks[index] = changeCallback;
				SetCharacterModels(newActor.GetCharacterModels(), index);
			}
			else
			{
				SetCharacterModels(null, index);
			}
		}

		public virtual int GetIndexOfActor(RxActor actor)
		{
			// Returns -1 when the actor is in no slot. If it is in several, the first index is
			// returned.
			return m_actors.indexOf(actor);
		}

		/// <summary>
		/// Only the first model of the slot is moved. An empty slot or missing model makes this a
		/// no-op.
		/// </summary>
		public virtual void SetActorMatrix(RxMatrix4x4 matrix, int index)
		{
			RxCharacterModels characterModels = m_modelArray[index] as RxCharacterModels;
			if (characterModels != null)
			{
				RxModel model = characterModels.GetModel(0);
				if (model != null)
					model.transform = matrix;
			}
		}

		public virtual RxMatrix4x4 GetActorMatrix(int index)
		{
			RxMatrix4x4 matrix = null;
			RxCharacterModels characterModels = m_modelArray[index] as RxCharacterModels;
			if (characterModels != null)
			{
				RxModel model = characterModels.GetModel(0);
				if (model != null)
					matrix = model.transform;
			}
			return matrix;
		}

		public virtual RxModel GetActorModel(int index)
		{
			RxModel model = null;
			RxCharacterModels characterModels = m_modelArray[index] as RxCharacterModels;
			if (characterModels != null)
			{
				model = characterModels.GetModel(0);
			}
			return model;
		}

		public virtual void TranslateCameraPosition(double dx, double dy, double dz)
		{
			m_camera.translate(dx, dy, dz);
		}

		public virtual void SetCameraPosition(double x, double y, double z)
		{
			m_camera.moveTo(x, y, z);
		}

		public virtual void SetCameraRotation(double pitch, double yaw, double roll)
		{
			m_camera.rotateTo(pitch, yaw, roll);
		}

		public virtual void SetCameraFOV(double fov)
		{
			m_lens.SetFOV(fov);
		}

		public virtual void SetCameraNear(double near)
		{
			m_lens.near = near;
		}

		public virtual void SetCameraFar(double far)
		{
			m_lens.far = far;
		}

		/// <summary>
		/// Scales the view's aspect by the rectangle's. A view of 800x600 (1.333) with a rect of
		/// width 0.5 and height 1 gives 0.667.
		/// </summary>
		public virtual void SetNormalizedViewportRect(Rectangle viewportRect)
		{
			m_lens.SetAspectRatio((((DisplayObject)m_view).width / ((DisplayObject)m_view).height) * (viewportRect.width / viewportRect.height));
			m_viewport.SetRect(viewportRect);
		}

		/// <summary>
		/// Converts a pixel rectangle to fractions of the view. In an 800x600 view, x 200 and width
		/// 400 become 0.25 and 0.5.
		/// </summary>
		public virtual void SetViewportRect(Rectangle viewportRect)
		{
			Rectangle r = new Rectangle(0.0, 0.0, 0.0, 0.0);
			r.x = viewportRect.x / ((DisplayObject)m_view).width;
			r.y = viewportRect.y / ((DisplayObject)m_view).height;
			r.width = viewportRect.width / ((DisplayObject)m_view).width;
			r.height = viewportRect.height / ((DisplayObject)m_view).height;
			SetNormalizedViewportRect(r);
		}

		public virtual void SetVisible(bool visible)
		{
			m_viewport.SetVisible(visible);
		}

		public virtual bool IsVisible()
		{
			return m_viewport.IsVisible();
		}

		public virtual RxCamera3D GetCamera()
		{
			return m_camera;
		}

		public virtual RxScene GetScene()
		{
			return m_scene;
		}

		public virtual RxViewport GetViewport()
		{
			return m_viewport;
		}

		public virtual void SetClearColor(RxVector4 color)
		{
			m_viewport.SetClearColor(color);
		}

		public virtual void SetBackgroundTexture(RxGPUTexture2D texture, Rectangle uvCoords)
		{
			m_viewport.SetBackgroundTexture(texture);
			m_viewport.SetBackgroundTextureRect(uvCoords);
		}

		/// <summary>
		/// uvCoords is not used on this path. The atlas entry supplies the coordinates instead.
		/// </summary>
		public virtual void LoadBackgroundTexture(string url, Rectangle uvCoords)
		{
			LoadBackgroundTexture3D(url);
		}

		/// <summary>
		/// Loading waits for the atlas asset. If this is called again before the atlas is ready,
		/// the stored url is overwritten, so only the latest url is looked up.
		/// </summary>
		public virtual void LoadBackgroundTexture3D(string url)
		{
			m_backgroundUrl = url;
			RxAssetJSON atlasAsset = RxBitmap.GetAtlasAsset(false);
			atlasAsset.OnReady(new Action(ExecuteBackgroundLoad));
		}

		/// <summary>
		/// Finds the background's atlas entry by image base name and takes its x, y, width and
		/// height as uv coordinates. It then loads the atlas texture from under ui/atlases/. An
		/// image that is not in the atlas is logged and skipped.
		/// </summary>
		private void ExecuteBackgroundLoad()
		{
			if (!string.IsNullOrEmpty(m_backgroundUrl))
			{
	
				RxAssetImage asset = null;
				string path = null;
				string imageBaseName = RxBitmap.GetImageUrlBaseName(m_backgroundUrl);
				object atlasInfo = RxBitmap.GetTextureAtlasInfo(imageBaseName, false);
				Rectangle uvCoords = null;
				if (PSConverter.ToBoolean(atlasInfo))
				{
					uvCoords = new Rectangle(s_atlasInfoX.GetMemberToNumber(atlasInfo), s_atlasInfoY.GetMemberToNumber(atlasInfo), s_atlasInfoWidth.GetMemberToNumber(atlasInfo), s_atlasInfoHeight.GetMemberToNumber(atlasInfo));
	
					path = "ui/atlases/" + RxFilePath.GetGpuTextureUrl(s_atlasInfoUrl.GetMemberToString(atlasInfo));
					asset = RxAssetImage.Load(path, 2, RxAssetImage.TYPE_GPU_TEXTURE);
				}
				else
				{
					RxLog.Error("Background for 3D actor viewport is not atlased or cannot be found.");
					return;
				}
	
				if (asset != null)
				{
					asset.OnReady(new Action(() =>
					{
						// The pending url is cleared only once the texture is ready, just before
						// it is applied.
						m_backgroundUrl = null;
						OnBackgroundTextureLoaded(asset, uvCoords);
					}));
				}
			}
		}

		/// <summary>
		/// Writes the same feature bits to the first pass of the mesh material and of every submesh
		/// material that exists. Without a mesh, nothing is changed.
		/// </summary>
		private void SetShaderFeatures(RxModel model, uint features)
		{
			if (model.mesh == null)
				return;
	
			RxMaterial pMat = model.mesh.material;
			RxMaterialPass pass;
			if (pMat != null)
			{
				pass = pMat.GetPass(0);
				pass.SetShaderFeatures(features);
			}
			foreach (away3d.SubMesh subMesh in model.mesh.subMeshes)
			{
				pMat = subMesh.material;
				if (pMat != null)
				{
					pass = pMat.GetPass(0);
					pass.SetShaderFeatures(features);
				}
			}
		}

		/// <summary>
		/// Takes the old instance out of the scene, ends its animation sequence and deletes it
		/// before storing the new one. The slot holds the object returned by Instance(), not the
		/// argument itself.
		/// </summary>
		private void SetCharacterModels(RxCharacterModels newCharacterModels, int index)
		{
			RxModel model;
			RxCharacterModels characterModels = m_modelArray[index] as RxCharacterModels;
			if (characterModels != null)
			{
				model = characterModels.GetModel(0);
				if (model != null)
				{
					m_scene.RemoveModel(model);
					characterModels.GetSequence().EndSequence();
				}
				characterModels.Delete();
				m_modelArray[index] = null;
			}
			if (newCharacterModels != null)
			{
				characterModels = newCharacterModels.Instance();
				m_modelArray[index] = characterModels;
				model = characterModels.GetModel(0);
			
				if (model != null)
				{
					m_scene.AddModel(model);
					// The idle animation and VFX start only when the instance has a first model to
					// attach them to.
					RestartIdleSequence(index);
					PlayEquipmentVFX(index);
				}
			}
		}

		/// <summary>
		/// Returns early unless the scene, actor, model and VFX data all exist. Otherwise it kills
		/// every chain from the previous call, for any slot, and spawns each equipment VFX that may
		/// play on this actor's character and whose chain name is found.
		/// </summary>
		public virtual void PlayEquipmentVFX(int index)
		{
			if (m_scene == null)
				return;
	
			RxActor actor = m_actors[index] as RxActor;
			if (actor == null)
				return;
	
			RxCharacterModels characterModels = m_modelArray[index] as RxCharacterModels;
			if (characterModels == null)
				return;
	
			RxModel model = characterModels.GetModel(0);
			if (model == null)
				return;
	
			object vfxDatum = actor.GetVFXData();
			if (vfxDatum == null)
				return;
	
			for (int i = 0; i < m_vfxList.length; ++ i)
			{
				RxWorldFXChain lastVFX = m_vfxList[i] as RxWorldFXChain;
				lastVFX.Kill();
			}
			m_vfxList.length = 0;
	
			// The VFX data is enumerated by value, and each value is read as a vector of RxVFXData
			// groups.
			IEnumerator vfxGroups = PlayScript.Dynamic.GetValueEnumerator(vfxDatum);
			while (vfxGroups.MoveNext())
			{
				_root.Vector<RxVFXData> vfxGroup = vfxGroups.Current as _root.Vector<RxVFXData>;
				foreach (RxVFXData vfxData in vfxGroup)
				{
					if (vfxData.IsEquipmentVFX() && vfxData.CanPlayOnCharacter(actor.GetCharacter()))
					{
						RxWorldFXManager wfxMan = RxWorldFXManager.instance;
						RxWorldFXChain wfxChain = wfxMan.LookupChain(vfxData.GetName());
						RxWorldFXChain vfx = null;
						if (wfxChain != null)
						{
							// Each spawn tracks the model with owner type "viewport". Its priority
							// is the part-swap type, with normal time scale and no offset.
							RxWorldFXSpawnParams spawnParams = new RxWorldFXSpawnParams();
							spawnParams.m_ownerType = "viewport";
							spawnParams.m_trackedObject = model;
							spawnParams.m_targetedObject = null;
							spawnParams.m_targetOffset = null;
							spawnParams.m_actor = null;
							spawnParams.m_priority = vfxData.GetPartSwapType();
							spawnParams.m_depthBias = 0.0;
							spawnParams.m_timeScale = 1.0;
							spawnParams.m_timeOffset = 0.0;
							vfx = wfxChain.Spawn(m_scene, spawnParams);
							m_vfxList.push(vfx);
						}
					}
				}
			}
	
		}

		/// <summary>
		/// Picks the idle animation from the equipped items' "type" column: equipment index 1 is
		/// used as right hand and 0 as left. The dual-wield idle plays only when both items have a
		/// type and both are melee weapons; otherwise the normal idle plays.
		/// </summary>
		public virtual void RestartIdleSequence(int index)
		{
			RxCharacterModels characterModels = m_modelArray[index] as RxCharacterModels;
			if (characterModels != null)
			{
				RxActor actor = m_actors[index] as RxActor;
				RxModel model = characterModels.GetModel(0);
				if ((actor != null) && (model != null))
				{
					RxSequence sequence = characterModels.GetSequence();
					sequence.SetAnimModel(model, actor.GetAnimationSuiteName());
	
					string rightHandType = null;
					string leftHandType = null;
	
					RxAssetCSV itemCSV = RxGlobalAssets.s_itemCSV;
	
					RxEquipmentInventory equipmentInventory = actor.GetEquipmentInventory();
					RxItemRecord itemRecord = equipmentInventory.GetItemAtIndex(1);
					if (itemRecord != null && itemRecord.GetBaseDefinition() != null)
					{
						rightHandType = itemCSV.GetMappedString("type", itemRecord.GetBaseDefinition());
					}
	
					itemRecord = equipmentInventory.GetItemAtIndex(0);
					if (itemRecord != null && itemRecord.GetBaseDefinition() != null)
					{
						leftHandType = itemCSV.GetMappedString("type", itemRecord.GetBaseDefinition());
					}
	
					if ((rightHandType != null && leftHandType != null) && actor.IsMeleeWeapon(rightHandType) && actor.IsMeleeWeapon(leftHandType))
					{
						sequence.Play("seqInventoryDualWieldIdle", false, false, null);
					}
					else
					{
						sequence.Play("seqInventoryIdle", false, false, null);
					}
				}
			}
		}

		/// <summary>
		/// Fired by actors when their items change. It rebuilds the models for the actor's slot and
		/// then calls that slot's stored change callback with the actor.
		/// </summary>
		private void onItemChange(RxActor actor)
		{
			int index = m_actors.indexOf(actor);
	
			// A hero entity is cast to RxHero. While it has no abilities, changes are
			// ignored.
			if ((actor.GetEntityType() == RxEntityType.ENTITY_TYPE_HERO) && ((actor as RxHero).GetAbilities() == null))
				return;
	
			// Actors that are not in any slot are ignored.
			if (index != -1)
			{
				SetCharacterModels(actor.GetCharacterModels(), index);
				System.Delegate callback = m_changeCallbacks[index] as System.Delegate;
				if (callback != null)
				{
					s_changeCallbackInvoker.InvokeAction1<RxActor>(callback, actor);
				}
			}
		}

		/// <summary>
		/// Runs on every actor update to refresh the slot's attachments with the actor's current
		/// color and attachment scale.
		/// </summary>
		private void onItemUpdate(RxActor actor, double deltaTime)
		{
			int index = m_actors.indexOf(actor);
	
			if (index != -1)
			{
				RxCharacterModels characterModels = m_modelArray[index] as RxCharacterModels;
				if (characterModels != null)
				{
					characterModels.UpdateAttachments(actor.GetColorScale(), actor.GetAttachmentScale());
				}
			}
		}

		private void OnBackgroundTextureLoaded(RxAssetImage image, Rectangle uvCoords)
		{
			// Images that are missing or not yet loaded are ignored.
			if (image == null || !image.IsLoaded())
			{
				return;
			}
	
			RxGPUTexture2D texture = image.GetGPUTexture();
			SetBackgroundTexture(texture, uvCoords);
			// SetBackgroundTexture already sets the rectangle. This sets it again only when one
			// was given.
			if (uvCoords != null)
			{
				m_viewport.SetBackgroundTextureRect(uvCoords);
			}
		}
	}
}
