/*
 * Runs a dropped item or gold pile in the world as a state machine: it flies along a path in an
 * arc, waits to be clicked or auto-collected, sends a pickup request, plays collect effects,
 * hides, then acts on the server's pickup response. Setup loads an item package asset (gold skips
 * this), then a VFX asset group. Update, and any VFX spawn, waits until that group is ready.
 * Visuals live in three VFX slots that PlayVFXInSlot replaces one at a time. Message turns a click
 * into a state change and stores the pickup response for the waitingForResponse state to use. A
 * static callback list, shared by all items, runs when an item leaves the moving state.
 */
using away3d;
using engine.asset;
using engine.core;
using engine.graphics.camera;
using engine.graphics.vfx;
using engine.math;
using engine.sound;
using game.asset;
using game.graphics;
using game.graphics.vfx;
using game.inventory;
using game.messages.inventory;
using game.messages.simulation;
using game.pathfinding;
using game.scene;
using game.ui.combattext;
using game.ui.core;
using game.ui3d.inventory;
using game.core;
using game.network;


using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Action = System.Action;
using _root;
using StringBuilder = System.Text.StringBuilder;
using game.ui;
namespace game.actor{
	public class RxItem : RxActor
	{
		/// <summary>
		/// Timer lengths loaded into m_stateTimer on entering the timed states, then counted down
		/// by deltaTime. The item-at-cap state reuses the inventory-full length.
		/// </summary>
		private const double STATE_DURATION_AUTOWAIT = 0.01;
		private const double STATE_DURATION_INVENTORYFULL = 0.4;
		private const double STATE_DURATION_COLLECTING = 0.4;
		private const double STATE_DURATION_AUTOCOLLECTING = 0.25;
		private const double STATE_DURATION_DEPOSITING = 0.5;
		/// <summary>
		/// Slot indices into m_vfx, which is created with three entries. PlayVFXInSlot ignores any
		/// index at or past its length.
		/// </summary>
		private const uint VFX_INDEX_BACKGROUND = 0;
		private const uint VFX_INDEX_ITEM_ICON = 1;
		private const uint VFX_INDEX_GLOW = 2;
		private const uint VFX_INDEX_MAX = 3;
		
		/// <summary>
		/// Shared by every RxItem. Each entry is invoked as Action&lt;RxItem&gt; with the item that
		/// just finished moving.
		/// </summary>
		private static Vector<global::System.Delegate> s_itemSpawnCallbacks;
		private string m_quality = "normal";
		private bool m_isGold;
		private RxItemPackageAsset m_itemPackageAsset;
		/// <summary>
		/// A single countdown shared by all timed states. Each of them sets it on enter, so a stale
		/// value never carries over.
		/// </summary>
		private double m_stateTimer = double.NaN;
		/// <summary>
		/// Drawn position of the item. Update copies it to the attach object, shadow and bound. y
		/// starts at the itemDropWorldY launch parameter.
		/// </summary>
		private RxVector4 m_pos;
		/// <summary>
		/// Model that all item VFX are spawned on. Update keeps it at m_pos every frame.
		/// </summary>
		private RxModel m_attachObject;
		/// <summary>
		/// Position when auto-collect starts. Its y is the base of the rise animation.
		/// </summary>
		private RxVector4 m_startPos;
		private RxVector4 m_endPos;
		/// <summary>
		/// Peak height of the drop arc while moving, and the total rise during auto-collect.
		/// </summary>
		private double m_height = double.NaN;
		private double m_depthBias = double.NaN;
		/// <summary>
		/// True while the pointer is over the item. It picks the "Over" variants of the icon and
		/// background VFX.
		/// </summary>
		private bool m_over;
		private Vector<RxWorldFXChain> m_vfx = new Vector<RxWorldFXChain>(3);
		private string m_itemName;
		/// <summary>
		/// Either "quest", the quality, or "set_" plus the quality. It is appended to
		/// launch-parameter keys to choose background VFX names.
		/// </summary>
		private string m_vfxSuffix = "";
		private string m_relatedQuestId;
		/// <summary>
		/// Set when the autoPick CSV column is non-zero. Hovering such an item shows no tooltip.
		/// </summary>
		private bool m_autoPick;
		/// <summary>
		/// Gates Update and every VFX spawn. It becomes true only once the VFX asset group is
		/// ready.
		/// </summary>
		private bool m_assetsLoaded;
		/// <summary>
		/// Record built from the item name. It supplies the type, quantity, base definition,
		/// inventory description and tooltip contents.
		/// </summary>
		private RxItemRecord m_dummyItemRecord = new RxItemRecord();
		/// <summary>
		/// Whether PlayVFX should fill the glow slot when it rebuilds every slot.
		/// </summary>
		private bool m_glowVFXActive;
		private RxEquipmentTooltip m_tooltip3d;
		private int m_amount;
		/// <summary>
		/// Holds only the first pickup response that arrives. Later ones are dropped until
		/// waitingForResponse takes and clears it.
		/// </summary>
		private RxMessage_PickupResponse m_pickupResponse;
		private RxItemPackageAsset m_itemPackage;
		private RxAssetGroup m_vfxAssetGroup;
		/// <summary>
		/// Sets positions to the origin and depth bias to zero before any initialization.
		/// </summary>
		public RxItem() : base(1 << 2, 1 << 2, null, 65535, null, -1)
		{
			m_pos = new RxVector4(0, 0, 0, 0);
			m_startPos = new RxVector4(0, 0, 0, 0);
			m_endPos = new RxVector4(0, 0, 0, 0);
			m_depthBias = 0;
		}
		private bool m_autobotPickupAttempted = false;
		public virtual bool autobotPickupAttempted
		{
			get
			{
				return m_autobotPickupAttempted;
			}
			set
			{
				m_autobotPickupAttempted = value;
			}
		}
		public virtual string GetItemName()
		{
			return m_itemName;
		}
		public virtual string GetItemType()
		{
			// RxItemRecord's own GetType returns the item type as a string, which elsewhere here
			// is compared with "token".
			return m_dummyItemRecord.GetType();
		}

		public virtual int GetItemQuantity()
		{
			return (int)m_dummyItemRecord.GetQuantity();
		}
		public virtual bool IsAutoPickUp()
		{
			return m_autoPick;
		}
		/// <summary>
		/// Stays false until the waiting state builds m_bound. After that it tests a sphere of the
		/// bound's radius at m_pos against the camera frustum.
		/// </summary>
		public override bool isVisible()
		{
			if(m_bound != null)
			{
				RxCamera3D camera = m_view.camera;
				return camera.IsSphereInFrustum(m_pos.x, m_pos.y, m_pos.z, m_bound.GetRadius(), null);
			}
			return false;
		}
		/// <summary>
		/// Reads the entity's x and y attributes as numbers. The y value becomes world z inside
		/// InitializeItem.
		/// </summary>
		public virtual void InitializeItemFromXML(View3D view, RxGameCamera gameCamera, XML entity, Vector<int> path, double speed, double height, string item, int spawnNode, int amount, string questId)
		{
			InitializeItem(view, gameCamera, PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("x"))]), PSConverter.ToNumber(entity[E4X.Elements(E4X.Attribute("y"))]), path, speed, height, item, spawnNode, amount, questId);
			return;
		}
		public virtual void InitializeItemFromCreateActorMessage(View3D view, RxGameCamera gameCamera, RxSimulation_CreateActorMessage createActor, Vector<int> path, double speed, double height, string item, int spawnNode, int amount, string questId)
		{
			InitializeItem(view, gameCamera, createActor.entityX, createActor.entityY, path, speed, height, item, spawnNode, amount, questId);
			return;
		}
		
		/// <summary>
		/// Map x becomes world x and map y becomes world z, while world y comes from a launch
		/// parameter. Gold goes straight to OnItemPackageAssetLoaded. Other items wait for their
		/// package's OnReady. If Load returns null, that callback never runs, so m_assetsLoaded
		/// stays false and Update does nothing.
		/// </summary>
		protected virtual void InitializeItem(View3D view, RxGameCamera gameCamera, double x, double y, Vector<int> path, double speed, double height, string item, int spawnNode, int amount, string questId)
		{
			base.InitializeActor(view,gameCamera,2,-1,x,y,(~0),"item",1,1,spawnNode,null);
			m_dummyItemRecord.SetBaseDefinition(item);
			m_itemName = item;
			// Both "gold" and "scalingGold" take the gold path: GoldSprite visuals, no package
			// load, and auto gold pickup.
			m_isGold = (item == "gold" || item == "scalingGold");
			m_amount = amount;
			m_attachObject = new RxModel();
			m_attachObject.x = 0;
			m_attachObject.y = 0;
			m_attachObject.z = 0;
			m_character = "item";
			base.m_scene.AddModel(AttachShadow(1,m_isGold?25:0));
			m_pos.x = (float)x;
			m_pos.y = (float)RxLaunchParameters.GetNumber("itemDropWorldY");
			m_pos.z = (float)y;
			m_pos.w = (float)1;
			m_attachObject.x = m_pos.x;
			m_attachObject.y = m_pos.y;
			m_attachObject.z = m_pos.z;
			m_path = path;
			m_pathMover = new RxPathMover(path,speed,null);
			m_height = height;
			// Only a non-empty quest id marks the item as a quest item. That changes its VFX
			// suffix and lets OnQuestCompleted remove it.
			if(questId != null && _root.String.get_length(questId) > 0)
			{
				m_relatedQuestId = questId;
				RxServerHostedTabularGameData.Request("quest",questId,null,null);
			}
			m_stateMachine.Update(0);
			// With no bound the item is neither visible nor clickable. The waiting state creates
			// the bound.
			m_bound = null;
			if(m_isGold)
			{
				this.OnItemPackageAssetLoaded();
			}
			else
			{
				m_itemPackage = RxItemPackageAsset.Load(m_itemName,3,false);
				if(m_itemPackage != null)
				{
					m_itemPackage.RequestGameData();
					m_itemPackage.OnReady(new Action(OnItemPackageAssetLoaded));
				}
			}
			return;
		}
		
		/// <summary>
		/// These names are the strings passed to ChangeState throughout this class, so each must
		/// match exactly.
		/// </summary>
		protected override void AddStateMachineStates()
		{
			base.AddStateMachineStates();
			m_stateMachine.AddState("moving",new Action<string, double>(_movingState),false);
			m_stateMachine.AddState("waiting",new Action<string, double>(_waitingState),false);
			m_stateMachine.AddState("autowait",new Action<string, double>(_autowaitState),false);
			m_stateMachine.AddState("requestPickup",new Action<string, double>(_requestPickupState),false);
			m_stateMachine.AddState("inventoryFull",new Action<string, double>(_inventoryFullState),false);
			m_stateMachine.AddState("itemAtInventoryCapState",new Action<string, double>(_itemAtInventoryCapState),false);
			m_stateMachine.AddState("collecting",new Action<string, double>(_collectingState),false);
			m_stateMachine.AddState("autocollecting",new Action<string, double>(_autoCollectingState),false);
			m_stateMachine.AddState("depositing",new Action<string, double>(_depositingState),false);
			m_stateMachine.AddState("waitingForResponse",new Action<string, double>(_waitingForResponseState),false);
			return;
		}
		
		protected override void SetInitialState()
		{
			base.SetInitialState();
			m_stateMachine.ChangeState("moving");
			return;
		}
		
		
		
		/// <summary>
		/// Chooses the VFX suffix and preloads the background, out, over and glow VFX that PlayVFX
		/// and the rollover code spawn later. For example, a "rare" item in a set gets "set_rare"
		/// and loads itemDropBackground_set_rare and similar keys. Quest items never get the set_
		/// prefix.
		/// </summary>
		private void BuildAssetGroup()
		{
			m_vfxAssetGroup = new RxAssetGroup();
			m_vfxSuffix = (m_relatedQuestId != null?"quest":m_quality);
			if(m_vfxSuffix != "quest" && RxInventoryManager.IsItemInSet(m_itemName))
			{
				m_vfxSuffix = "set_" + m_vfxSuffix;
			}
			this.AddVFXToGroup(RxLaunchParameters.GetString(("itemDropBackground_" + m_vfxSuffix)));
			this.AddVFXToGroup(RxLaunchParameters.GetString(("itemDropBackgroundOut_" + m_vfxSuffix)));
			this.AddVFXToGroup(RxLaunchParameters.GetString(("itemDropBackgroundOver_" + m_vfxSuffix)));
			this.AddVFXToGroup(RxLaunchParameters.GetString("itemDropVFXPickupGlow"));
			return;
		}
		
		/// <summary>
		/// Builds the asset path from the lowercased name. For example, "GoldSprite" becomes
		/// "vfx/goldsprite-vfx.xml". A null load result is not added to the group.
		/// </summary>
		public virtual void AddVFXToGroup(string vfxName)
		{
			RxAssetManager _manager = RxMain.instance.GetAssetManagerCurrentMap();
			RxAssetVFX vfx = _manager.LoadAsset(typeof(RxAssetVFX),"vfx/" + _root.String.toLowerCase(vfxName) + "-vfx.xml",3,null) as RxAssetVFX;
			if(vfx != null)
			{
				m_vfxAssetGroup.Add(vfx);
			}
			return;
		}
		
		/// <summary>
		/// Removes the item only while it is still waiting. Once pickup has begun, the response
		/// flow decides its fate.
		/// </summary>
		public virtual void OnQuestCompleted(string questId)
		{
			if(m_relatedQuestId == questId && m_stateMachine.CurrentState.Name == "waiting")
			{
				this.MyQueueRemove();
			}
			return;
		}
		
		
		/// <summary>
		/// Runs after package load, straight away for gold, and again for pickup response 1. Each
		/// run builds a fresh VFX group whose readiness replays the visuals. The model name comes
		/// from the local player's class column, falling back to model_base when that is empty.
		/// </summary>
		private void OnItemPackageAssetLoaded()
		{
			RxAssetCSV item_csv = RxGlobalAssets.s_itemCSV;
			m_autoPick = !(item_csv.GetMappedInt("autoPick",m_itemName,0) == 0);
			if(m_isGold)
			{
				m_vfxAssetGroup = new RxAssetGroup();
				this.AddVFXToGroup("GoldSprite");
			}
			else
			{
				m_quality = RxInventoryUtils.GetQualityForItem(m_itemName,true);
				// An empty or null quality falls back to "normal", so the launch-parameter keys
				// always get a suffix.
				if(m_quality == null || m_quality.Length == 0)
				{
					m_quality = "normal";
				}
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if(player != null)
				{
					m_modelName = item_csv.GetMappedString((RxItemRecord.s_playerClassToModelColumnMap[player.GetPlayerClass()]),m_itemName);
				}
				if(m_modelName == null || m_modelName.Length == 0)
				{
					m_modelName = item_csv.GetMappedString("model_base",m_itemName);
				}
				BuildAssetGroup();
				this.m_itemPackage = null;
			}
			m_vfxAssetGroup.OnReady(new Action(OnVFXAssetGroupLoaded));
			return;
		}
		
		/// <summary>
		/// Marks the item loaded before PlayVFX, because PlayVFXInSlot spawns nothing until this
		/// flag is set.
		/// </summary>
		private void OnVFXAssetGroupLoaded()
		{
			m_assetsLoaded = true;
			this.PlayVFX();
			m_vfxAssetGroup = null;
			return;
		}
		
		/// <summary>
		/// Rebuilds every slot from the current flags. For example, model "x" with m_over false
		/// shows "x_item", and with m_over true shows "x_itemOver" plus the itemDropBackgroundOver_
		/// key. Gold fills only the icon slot.
		/// </summary>
		private void PlayVFX()
		{
			if(m_isGold)
			{
				PlayVFXInSlot(VFX_INDEX_ITEM_ICON,"GoldSprite",0);
			}
			else
			{
				PlayVFXInSlot(VFX_INDEX_ITEM_ICON,m_modelName + (!m_over?"_item":"_itemOver"),0);
				string background_vfx = "itemDropBackground";
				if(m_over)
				{
					background_vfx = background_vfx + "Over";
				}
				background_vfx = background_vfx + "_" + m_vfxSuffix;
				PlayVFXInSlot(VFX_INDEX_BACKGROUND,RxLaunchParameters.GetString(background_vfx),0);
				// A null name just clears the glow slot when the glow flag is off.
				PlayVFXInSlot(VFX_INDEX_GLOW,!m_glowVFXActive?null:RxLaunchParameters.GetString("itemDropVFXPickupGlow"),0);
			}
			return;
		}
		
		/// <summary>
		/// Appends each non-null slot chain's name, one per line, after the base text.
		/// </summary>
		public override string GetVFXDebugText()
		{
			string debug_str = base.GetVFXDebugText();
			foreach (RxWorldFXChain chain in ((IEnumerable)this.m_vfx))
			{
				if(chain == null)
				{
					continue;
				}
				debug_str = debug_str + (chain.GetName() + "\n");
			}
			return debug_str;
		}
		
		
		/// <summary>
		/// Divides the time scale by the global scale, so a global scale of 2 halves the playback
		/// rate. It returns null when no chain has that name. Spawned chains bypass the pool and
		/// name this item as owner.
		/// </summary>
		public override RxWorldFXChain SpawnVFXInScene(RxScene scene, string name, RxModel trackedObject, RxModel targetedObject, RxVector4 offset, RxVector4 targetOffset, double depthBias, double timeScale, double timeOffset, int priority, int materialType)
		{
			RxWorldFXManager worldFXManager = RxWorldFXManager.instance;
			timeScale = timeScale * ((double)1/this.m_globalScale);
			RxWorldFXChain chain = worldFXManager.LookupChain(name);
			RxWorldFXChain worldFXChain = null;
			if(chain != null)
			{
				RxWorldFXSpawnParams worldFXSpawnParams = new RxWorldFXSpawnParams();
				worldFXSpawnParams.m_usePool = false;
				worldFXSpawnParams.m_ownerType = "item";
				worldFXSpawnParams.m_trackedObject = trackedObject;
				worldFXSpawnParams.m_targetedObject = targetedObject;
				worldFXSpawnParams.m_targetOffset = targetOffset;
				worldFXSpawnParams.m_offset = offset;
				worldFXSpawnParams.m_actor = this;
				worldFXSpawnParams.m_priority = priority;
				worldFXSpawnParams.m_materialType = materialType;
				worldFXSpawnParams.m_depthBias = depthBias;
				worldFXSpawnParams.m_timeScale = timeScale;
				worldFXSpawnParams.m_timeOffset = timeOffset;
				worldFXChain = chain.Spawn(scene,worldFXSpawnParams);
			}
			return worldFXChain;
		}
		/// <summary>
		/// Kills whatever occupies the slot first. A null or empty name, or unloaded assets,
		/// therefore just empties it. Each spawned effect gets the XRAY shader feature. A failed
		/// spawn logs a warning and leaves the slot null.
		/// </summary>
		protected virtual void PlayVFXInSlot(uint slot, string vfxName, double depthBias)
		{
			if(slot < m_vfx.length)
			{
				if(m_vfx[(int)slot] != null)
				{
					KillVFX(m_vfx[(int)slot]);
					m_vfx[(int)slot] = default(RxWorldFXChain);
				}
				if(m_assetsLoaded && vfxName != null && _root.String.get_length(vfxName) > 0)
				{
					RxWorldFXChain vfx_chain = SpawnVFX(vfxName,m_attachObject,null,null,null,depthBias,1,0,-1,0);
					if(vfx_chain != null)
					{
						foreach (RxWorldBaseFX fx in ((IEnumerable)vfx_chain.GetVFXArray()))
						{
							fx.SetShaderFeatures(engine.graphics.shader.RxShaderFamilyBaseFX.FEATURE_XRAY);
						}
					}
					else
					{
						RxLog.Warning("Failed to display item VFX",Object_fn.Object(new string[]{"vfxName"},new object[]{vfxName}));
					}
					m_vfx[(int)slot] = vfx_chain;
				}
			}
			return;
		}
		/// <summary>
		/// Before assets load, even the base update and path movement are skipped, so the item
		/// stays frozen.
		/// </summary>
		protected override void Update(double deltaTime)
		{
			if(m_assetsLoaded)
			{
				base.Update(deltaTime);
				if(m_pathMover != null)
				{
					m_pathMover.Update(deltaTime);
				}
				m_attachObject.x = m_pos.x;
				m_attachObject.y = m_pos.y;
				m_attachObject.z = m_pos.z;
				if(m_shadowplane != null)
				{
					m_shadowplane.x = m_pos.x;
					// The shadow follows x and z only, at a fixed height of 10, so it stays put
					// vertically while the item arcs or rises.
					m_shadowplane.y = (float)10;
					m_shadowplane.z = m_pos.z;
				}
				if(m_bound != null)
				{
					m_bound.UpdatePosition(m_pos);
				}
			}
			return;
		}
		/// <summary>
		/// Left empty so the base post-update does not run for items.
		/// </summary>
		protected override void PostUpdate(double deltaTime)
		{
			return;
		}
		/// <summary>
		/// Type 3 acts only in the waiting state and only while the local hero is alive. The
		/// per-item cap is checked before general inventory space. Type 4 keeps the first response
		/// until it is consumed.
		/// </summary>
		protected override void Message(RxMessage message)
		{
			string stateName = m_stateMachine.CurrentState.Name;
			switch(message.type)
			{
			case 3:
				if(stateName == "waiting")
				{
					RxHeroLocal heroLocal = RxHeroLocal.FindPlayer();
					if(heroLocal != null && heroLocal.GetHealth() > (double)0)
					{
						string baseDef = m_dummyItemRecord.GetBaseDefinition();
						if(RxInventoryManager.IsItemAtInventoryCap(baseDef))
						{
							m_stateMachine.ChangeState("itemAtInventoryCapState");
							break;
						}
						// A one-entry list describing just this item for the capacity check.
						Vector<RxInventory_ItemDescription> itemsList = new Vector<RxInventory_ItemDescription>(0);
						itemsList.push(m_dummyItemRecord.GetInventoryItemDescription());
						if(RxInventoryManager.CanCollectItems(itemsList,false,false))
						{
							m_stateMachine.ChangeState("requestPickup");
						}
						else
						{
							m_stateMachine.ChangeState("inventoryFull");
						}
					}
				}
				break;
			case 4:
				if(m_pickupResponse == null)
				{
					m_pickupResponse = message as RxMessage_PickupResponse;
				}
				break;
			}
			return;
		}
		/// <summary>
		/// Marks the item dying and runs death callbacks before the base removal. MyQueueRemove
		/// relies on the dying flag to avoid a second removal.
		/// </summary>
		public override void QueueRemove()
		{
			SetDying(true);
			ExecuteDeathEventCallbacks();
			base.QueueRemove();
			return;
		}
		
		protected override void Delete()
		{
			base.Delete();
			Hide();
			return;
		}
		/// <summary>
		/// Clears the shadow, the tooltip and every VFX slot by passing a null name to each.
		/// </summary>
		private void Hide()
		{
			DeleteShadow();
			HideTooltip();
			for(uint i = 0; i < m_vfx.length; i++)
			{
				PlayVFXInSlot(i,null,0);
			}
			return;
		}
		public override bool DebugShouldRender()
		{
			return true;
		}
		public override RxVector4 DebugGetPos()
		{
			return m_pos;
		}
		/// <summary>
		/// While the auto-attack option is on, hover replaces targeting as the test. Work happens
		/// only when the state flips. Entering plays the Over variants and shows the tooltip unless
		/// the item auto-picks. Leaving plays the Out variants and hides the tooltip.
		/// </summary>
		private void UpdateRolloverEffects()
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			bool isMouseOverItem = RxBound.GetTargetedActor() == this;
			if(player != null && player.GetController() != null && player.GetController().GetAutoAttackOption())
			{
				isMouseOverItem = RxBound.GetHoverActor() == this;
			}
			if(isMouseOverItem != m_over)
			{
				m_over = isMouseOverItem;
				if(isMouseOverItem)
				{
					if(!m_isGold)
					{
						PlayVFXInSlot(VFX_INDEX_ITEM_ICON,m_modelName + "_itemOver",m_depthBias);
						PlayVFXInSlot(VFX_INDEX_BACKGROUND,RxLaunchParameters.GetString(("itemDropBackgroundOver_" + m_vfxSuffix)),m_depthBias);
					}
					if(!IsAutoPickUp())
					{
						ShowTooltip();
						return;
					}
				}
				else
				{
					if(!m_isGold)
					{
						PlayVFXInSlot(VFX_INDEX_ITEM_ICON,m_modelName + "_itemOut",0);
						PlayVFXInSlot(VFX_INDEX_BACKGROUND,RxLaunchParameters.GetString(("itemDropBackgroundOut_" + m_vfxSuffix)),0);
					}
					HideTooltip();
				}
			}
			return;
		}
		/// <summary>
		/// Clears the icon, plus the background for non-gold items. The glow slot is left for the
		/// state exits to clear.
		/// </summary>
		private void FinishRolloverEffects()
		{
			if(m_isGold)
			{
				PlayVFXInSlot(VFX_INDEX_ITEM_ICON,null,0);
			}
			else
			{
				PlayVFXInSlot(VFX_INDEX_ITEM_ICON,null,0);
				PlayVFXInSlot(VFX_INDEX_BACKGROUND,null,0);
			}
			HideTooltip();
			return;
		}
		/// <summary>
		/// Creates the tooltip on first use. Because HideTooltip discards it, the next show builds
		/// a new one from the current record.
		/// </summary>
		private void ShowTooltip()
		{
			if(m_tooltip3d == null)
			{
				m_tooltip3d = new RxEquipmentTooltip("tooltips","smallEquipmentTooltip",true);
				m_tooltip3d.AnchorToMouse();
				m_tooltip3d.SetAutoSizeWidth(true);
				m_tooltip3d.SetItemLabelMaxWidth(190);
				m_tooltip3d.SetItemRecord(m_dummyItemRecord,false,true);
			}
			m_tooltip3d.Show(false,- 1,false,- 1);
			return;
		}
		
		private void HideTooltip()
		{
			if(m_tooltip3d != null)
			{
				m_tooltip3d.Hide(false);
				m_tooltip3d = null;
			}
			return;
		}
		/// <summary>
		/// The first call creates the list. Later calls ignore a delegate that is already
		/// registered.
		/// </summary>
		public static void AddItemSpawnCallback(global::System.Delegate callback)
		{
			if(s_itemSpawnCallbacks == null)
			{
				s_itemSpawnCallbacks = new Vector<global::System.Delegate>(0);
			}
			else if(s_itemSpawnCallbacks.indexOf(callback) != -1)
			{
				return;
			}
			s_itemSpawnCallbacks.push(callback);
			return;
		}
		
		public static void RemoveItemSpawnCallback(global::System.Delegate callback)
		{
			if(s_itemSpawnCallbacks != null)
			{
				int index = s_itemSpawnCallbacks.indexOf(callback);
				if(index != -1)
				{
					s_itemSpawnCallbacks.splice(index,1);
				}
			}
			return;
		}
		
		
		/// <summary>
		/// Each registered delegate must be an Action&lt;RxItem&gt;; the cast throws for any other
		/// delegate type.
		/// </summary>
		private void ExecuteItemSpawnCallbacks()
		{
			if(s_itemSpawnCallbacks == null)
			{
				return;
			}
			foreach (global::System.Delegate callback in ((IEnumerable)s_itemSpawnCallbacks))
			{
				((Action<RxItem>)callback)(this);
			}
			return;
		}
		
		
		/// <summary>
		/// drop=true uses "itemdrop" and false uses "pickupitem", and later calls add "type" to the
		/// trigger. A pickup of an equippable item checks "pickupitem" with the item name, then
		/// "pickupitemtype" with "equipment" and with its type, and with "consumable" if its kind
		/// is consumable.
		/// </summary>
		private void TriggerTutorials(bool drop)
		{
			RxAssetCSV item_csv = RxGlobalAssets.s_itemCSV;
			string trigger = !drop?"pickupitem":"itemdrop";
			RxUI.CheckStartTutorialScript(trigger,m_itemName,null,false,false);
			trigger += "type";
			string type = item_csv.GetMappedString("type",m_itemName);
			if(type != null && _root.String.get_length(type) > 0)
			{
				if(RxItemType.IsEquippable(type))
				{
					RxUI.CheckStartTutorialScript(trigger,"equipment",null,false,false);
				}
				RxUI.CheckStartTutorialScript(trigger,type,null,false,false);
			}
			string kind_str = item_csv.GetMappedString("kind",m_itemName);
			if(kind_str != null && kind_str == "consumable")
			{
				RxUI.CheckStartTutorialScript(trigger,kind_str,null,false,false);
			}
			return;
		}
		/// <summary>
		/// Gold reports 12 and other items 11, so the two rank differently under the same click.
		/// </summary>
		public override int GetClickPriority()
		{
			int result;
			if(m_isGold)
			{
				result = 12;
			}
			else
			{
				result = 11;
			}
			return result;
		}
		/// <summary>
		/// While moving, height is itemDropWorldY plus sin(distanceTravelled·π)·m_height. A
		/// distance of 0.5 gives the full m_height, and 0 or 1 gives none. At the path end, gold
		/// with the local hero's auto-gold option clears its bounds and goes to autowait;
		/// everything else waits. Leaving runs the drop tutorials and the spawn callbacks.
		/// </summary>
		private void _movingState(string method, double deltaTime)
		{
			switch(method)
			{
			case "enter":
				if(m_relatedQuestId != null)
				{
					RxSoundTable.Play("global","questItemDrop01",0,null,null,null);
				}
				break;
			case "update":
				if(m_pathMover.AtPathEnd() == 1)
				{
					RxHero hero = RxHero.FindPlayer();
					if(m_isGold && hero != null && hero.IsLocalHero() && hero.GetController().GetAutoGoldPickupOption())
					{
						ClearBounds();
						m_stateMachine.ChangeState("autowait");
					}
					else
					{
						m_stateMachine.ChangeState("waiting");
					}
					m_pos.y = (float)RxLaunchParameters.GetNumber("itemDropWorldY");
				}
				else
				{
					double distanceTravelled = m_pathMover.GetDistanceTravelled();
					m_pos.y = (float)(RxLaunchParameters.GetNumber("itemDropWorldY") + _root.Math.sin(distanceTravelled * System.Math.PI) * m_height);
				}
				m_pos.x = m_pathMover.GetPos().x;
				m_pos.z = m_pathMover.GetPos().z;
				break;
			case "exit":
				TriggerTutorials(true);
				this.ExecuteItemSpawnCallbacks();
				break;
			}
			return;
		}
		private void _waitingState(string method, double deltaTime)
		{
			switch(method)
			{
			// The bound size comes from the gold or item launch parameters. It is built around
			// m_pos, and Update then keeps it positioned. Non-gold items also start the pickup
			// glow.
			case "enter":
				double width;
				double height;
				double offset;
				double scale;
				if(m_isGold)
				{
					width = RxLaunchParameters.GetNumber("goldBoundWidth");
					height = RxLaunchParameters.GetNumber("goldBoundHeight");
					offset = RxLaunchParameters.GetNumber("goldBoundOffset");
					scale = RxLaunchParameters.GetNumber("goldBoundScale");
				}
				else
				{
					width = RxLaunchParameters.GetNumber("itemBoundWidth");
					height = RxLaunchParameters.GetNumber("itemBoundHeight");
					offset = RxLaunchParameters.GetNumber("itemBoundOffset");
					scale = RxLaunchParameters.GetNumber("itemBoundScale");
				}
				m_depthBias = RxLaunchParameters.GetNumber("itemBoundDepthBias");
				m_bound = new RxBound(width,height,offset,scale,m_pos,m_depthBias,this,null);
				if(!m_isGold)
				{
					m_glowVFXActive = true;
					PlayVFXInSlot(VFX_INDEX_GLOW,RxLaunchParameters.GetString("itemDropVFXPickupGlow"),0);
				}
				break;
			case "update":
				UpdateRolloverEffects();
				break;
			case "exit":
				// Clearing the flag first stops a later PlayVFX from bringing the glow back.
				m_glowVFXActive = false;
				PlayVFXInSlot(VFX_INDEX_GLOW,null,0);
				break;
			}
			return;
		}
		
		/// <summary>
		/// A brief delay before requesting pickup for auto-collected gold.
		/// </summary>
		private void _autowaitState(string method, double deltaTime)
		{
			switch(method)
			{
			case "enter":
				m_stateTimer = STATE_DURATION_AUTOWAIT;
				if(!m_isGold)
				{
					m_glowVFXActive = true;
					PlayVFXInSlot(VFX_INDEX_GLOW,RxLaunchParameters.GetString("itemDropVFXPickupGlow"),0);
				}
				break;
			case "update":
				m_stateTimer = m_stateTimer - deltaTime;
				if(m_stateTimer < (double)0)
				{
					m_stateMachine.ChangeState("requestPickup");
				}
				break;
			case "exit":
				m_glowVFXActive = false;
				PlayVFXInSlot(VFX_INDEX_GLOW,null,0);
				break;
			}
			return;
		}
		/// <summary>
		/// Sends the pickup request once on enter, then switches at once. Using the same auto-gold
		/// test as the moving state, it chooses autocollecting or collecting.
		/// </summary>
		private void _requestPickupState(string method, double deltaTime)
		{
			switch(method)
			{
			case "enter":
				RxSimulation.SendItemPickupRequest(this);
				RxHero hero = RxHero.FindPlayer();
				if(this.m_isGold && hero != null && hero.IsLocalHero() && hero.GetController().GetAutoGoldPickupOption())
				{
					m_stateMachine.ChangeState("autocollecting");
				}
				else
				{
					m_stateMachine.ChangeState("collecting");
				}
				break;
			case "update":
				UpdateRolloverEffects();
				break;
			}
			return;
		}
		/// <summary>
		/// Shows combat text 7 and, after the timer runs out, returns to waiting. Returning there
		/// rebuilds the bound and the glow.
		/// </summary>
		private void _inventoryFullState(string method, double deltaTime)
		{
			switch(method)
			{
			case "enter":
				m_stateTimer = STATE_DURATION_INVENTORYFULL;
				RxUICombatTextManager.ShowCombatTextAtActorPosition(this,7,null,true,CHARACTER_NONE,0);
				break;
			case "update":
				m_stateTimer = m_stateTimer - deltaTime;
				if(m_stateTimer < (double)0)
				{
					m_stateMachine.ChangeState("waiting");
				}
				break;
			}
			return;
		}
		/// <summary>
		/// Same timing as inventory full, but the combat text also carries the item's base
		/// definition.
		/// </summary>
		private void _itemAtInventoryCapState(string method, double deltaTime)
		{
			switch(method)
			{
			case "enter":
				m_stateTimer = STATE_DURATION_INVENTORYFULL;
				string baseDef = m_dummyItemRecord.GetBaseDefinition();
				RxUICombatTextManager.ShowCombatTextAtActorPosition(this,38,baseDef,true,CHARACTER_NONE,0);
				break;
			case "update":
				m_stateTimer = m_stateTimer - deltaTime;
				if(m_stateTimer < (double)0)
				{
					m_stateMachine.ChangeState("waiting");
				}
				break;
			}
			return;
		}
		/// <summary>
		/// Plays the pickup effect and sound at the path mover's position. It shows combat text
		/// only for gold or tokens. Clearing the bounds, shadow, tooltip and rollover VFX on enter
		/// makes the item non-interactive. It moves to depositing when the timer expires, and its
		/// exit runs the pickup tutorials.
		/// </summary>
		private void _collectingState(string method, double deltaTime)
		{
			switch(method)
			{
			case "enter":
				m_stateTimer = STATE_DURATION_COLLECTING;
				SpawnVFX(RxLaunchParameters.GetString("itemDropVFXPickup"),m_attachObject,null,null,null,0,1,0,-1,0);
				string sound = RxLaunchParameters.GetString(!m_isGold?"itemDropSoundPickupNonGold":"itemDropSoundPickupGold");
				if(sound != null)
				{
					RxSoundTable.Play("global",sound,0,m_pathMover.GetPos(),null,null);
				}
				if(m_isGold)
				{
					RxUICombatTextManager.ShowCombatTextForItemPickup(this,m_dummyItemRecord.GetBaseDefinition(),m_amount,null);
				}
				else if(m_dummyItemRecord.GetType() == "token")
				{
					RxUICombatTextManager.ShowCombatTextForItemPickup(this,m_dummyItemRecord.GetBaseDefinition(),(int)m_dummyItemRecord.GetQuantity(),null);
				}
				ClearBounds();
				DeleteShadow();
				HideTooltip();
				ExecuteMouseInteractCallbacks();
				FinishRolloverEffects();
				break;
			case "update":
				m_stateTimer = m_stateTimer - deltaTime;
				if(m_stateTimer < (double)0)
				{
					m_stateMachine.ChangeState("depositing");
				}
				break;
			case "exit":
				this.TriggerTutorials(false);
				break;
			}
			return;
		}
		/// <summary>
		/// Without a local player it falls back to collecting. Otherwise m_pathMover is dropped, so
		/// GetPos returns m_pos. The rise uses amountDone = 1 − timer/0.25; a timer of 0.1 gives
		/// 0.6, so y is start.y + 0.6·m_height. Combat text is raised by 125 on y.
		/// </summary>
		private void _autoCollectingState(string method, double deltaTime)
		{
			RxHero thePlayer = RxHero.FindPlayer();
			switch(method)
			{
			case "enter":
				m_stateTimer = STATE_DURATION_AUTOCOLLECTING;
				if(thePlayer == null || !thePlayer.IsLocalHero())
				{
					m_stateMachine.ChangeState("collecting");
				}
				else
				{
					DeleteShadow();
					if(m_isGold)
					{
						SpawnVFX("goldsprite_fade",m_attachObject,null,null,null,0,1,0,-1,0);
						RxUICombatTextManager.ShowCombatTextForItemPickup(this,m_dummyItemRecord.GetBaseDefinition(),m_amount,new RxVector4(0,125,0,0));
					}
					else if(m_dummyItemRecord.GetType() == "token")
					{
						RxUICombatTextManager.ShowCombatTextForItemPickup(this,m_dummyItemRecord.GetBaseDefinition(),(int)m_dummyItemRecord.GetQuantity(),new RxVector4(0,125,0,0));
					}
					m_startPos.Copy(m_pos);
					m_endPos.Copy(thePlayer.GetPos());
					m_pathMover = null;
				}
				break;
			case "update":
				m_stateTimer = m_stateTimer - deltaTime;
				if(m_stateTimer < (double)0)
				{
					string str = RxLaunchParameters.GetString(m_isGold?"itemDropSoundPickupGold":"itemDropSoundPickupNonGold");
					if(str != null)
					{
						RxSoundTable.Play("global",str,0,this.GetPos(),null,null);
					}
					SpawnVFX(RxLaunchParameters.GetString("itemDropVFXPickup"),m_attachObject,null,null,null,0,1,0,-1,0);
					FinishRolloverEffects();
					m_stateMachine.ChangeState("depositing");
				}
				else
				{
					double amountDone = (double)1 - m_stateTimer / STATE_DURATION_AUTOCOLLECTING;
					m_pos.y = (float)(m_startPos.y + amountDone * m_height);
				}
				break;
			case "exit":
				TriggerTutorials(false);
				break;
			}
			return;
		}
		/// <summary>
		/// Waits, then hides every visual before waiting for the server's response.
		/// </summary>
		private void _depositingState(string method, double deltaTime)
		{
			switch(method)
			{
			case "enter":
				m_stateTimer = STATE_DURATION_DEPOSITING;
				break;
			case "update":
				m_stateTimer = m_stateTimer - deltaTime;
				if(m_stateTimer < (double)0)
				{
					Hide();
					m_stateMachine.ChangeState("waitingForResponse");
				}
				break;
			}
			return;
		}
		private void MyQueueRemove()
		{
			if(isDying() == false)
			{
				QueueRemove();
			}
			return;
		}
		/// <summary>
		/// Reports the path mover's position while one exists, and m_pos after auto-collect drops
		/// it.
		/// </summary>
		public override RxVector4 GetPos()
		{
			if(m_pathMover != null)
			{
				return m_pathMover.GetPos();
			}
			return m_pos;
		}
		/// <summary>
		/// Handles each stored response once. Codes 0, 2 and 3 remove the item. Code 1 reloads the
		/// visuals through OnItemPackageAssetLoaded and goes to inventoryFull, which leads back to
		/// waiting. Any other code is consumed and changes nothing.
		/// </summary>
		private void _waitingForResponseState(string method, double deltaTime)
		{
			switch(method)
			{
			case "enter":
				break;
			case "update":
				if(m_pickupResponse != null)
				{
					// Copies and clears the field first, so a newer response can be stored while
					// this one is handled.
					RxMessage_PickupResponse pickupResponse = m_pickupResponse;
					m_pickupResponse = null;
					switch(pickupResponse.response)
					{
					case 0:
						MyQueueRemove();
						break;
					case 1:
						this.OnItemPackageAssetLoaded();
						m_stateMachine.ChangeState("inventoryFull");
						break;
					case 2:
						MyQueueRemove();
						break;
					case 3:
						MyQueueRemove();
						break;
					}
				}
				break;
			}
			return;
		}
	}
}
