/*
 * Swaps a body part on a character while the effect is alive. The XML supplies the slot, the model
 * asset URL and a clear-slots flag, held in a slot definition. On Spawn, the slot definition goes
 * to the actor's parts assembler under the spawn priority, and the character is cleared at that
 * priority and reloaded. On Kill, the slot is cleared at the same priority and the character is
 * reloaded again. Instances come from the parsed prototype through AllocInstance, pooled or new.
 * CopyFX gives each instance its own slot definition through GetInstance. CreatePool must run
 * before pooled allocation.
 */
using System;
using away3d;
using engine.asset;
using engine.core;
using engine.math;
using engine.graphics;
using engine.graphics.vfx;
using engine.graphics.material;
using game.actor;
using game.asset;
using game.graphics.shader;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.graphics.vfx
{
	public class RxWorldPartSwapFX : RxWorldBaseFX
	{
		private static RxObjectPool s_pool;
		private static PSGetIndex s_attribIndex;
		
		/// <summary>
		/// Holds the slot, mesh asset and mesh URL. Each object deletes its own definition in
		/// Delete.
		/// </summary>
		private RxCharacterSlotDefinition m_slotDefinition;
		
		private RxActorState m_actor;
		private bool m_clearSlots;
		/// <summary>
		/// Taken from the spawn params and used for both setting and clearing, so Kill removes the
		/// same assembler entry that Spawn added.
		/// </summary>
		private int m_priority;
		
		
		// constructor
		public RxWorldPartSwapFX()
		{
			InitPartSwapFX();
		}
		
		
		// create a pool of vfx objects
		public static void CreatePool(uint initSize, uint growSize)
		{
			// The factory makes effects that each start with a default slot definition.
			s_pool = new engine.core.RxObjectPool(new Func<object>(() => new RxWorldPartSwapFX()), null, initSize, growSize, "WorldPartSwapFXPool");
		}
		
		
		// delete the pool of vfx objects
		public static void DeletePool()
		{
			s_pool.Delete();
			s_pool = null;
		}
		
		
		// allocate a vfx object from the pool
		public static RxWorldPartSwapFX PoolAlloc()
		{
			// A pooled object may keep state from earlier use, so the base and part-swap fields
			// are reset before return.
			RxWorldPartSwapFX vfx = (RxWorldPartSwapFX)s_pool.Alloc();
			if (vfx != null)
			{
				vfx.InitBaseFX();
				vfx.InitPartSwapFX();
			}
			return vfx;
		}
		
		
		// free a vfx object back to the pool
		public static void PoolFree(RxWorldPartSwapFX obj)
		{
			s_pool.Free(obj);
		}
		
		
		// allocate a vfx instance
		override public RxWorldBaseFX AllocInstance(bool usePool, RxWorldFXParamsBase _params)
		{
			RxWorldPartSwapFX vfx = usePool ? PoolAlloc() : new RxWorldPartSwapFX();
			if (vfx != null)
			{
				vfx.m_usePool = usePool;
				vfx.InitPartSwapFX();
				// If copying or animation instancing fails, the object is released through
				// DeleteInstance and null is returned.
				if (!vfx.CopyFX(this) || !vfx.InstanceAnimParams(_params))
				{
					vfx.DeleteInstance();
					vfx = null;
				}
			}
			return vfx;
		}
		
		
		// free an intance of a vfx
		override public void DeleteInstance()
		{
			if (m_usePool)
			{
				PoolFree(this);
			}
			// DeleteInstance calls Delete itself, so the slot definition is released before the
			// base teardown.
			Delete();
			base.DeleteInstance();
		}
		
		
		// release the resources of a vfx
		override public void Delete()
		{
			if (m_slotDefinition != null)
			{
				m_slotDefinition.Delete();
				m_slotDefinition = null;
			}
			m_actor = null;
			base.Delete();
		}
		
		
		// parse a vfx element from xml
		override public bool ParseFromXML(RxXMLNode node, String xmlURL, Object imageMap, Object spriteSheetMap, RxAssetManager assetManager)
		{
			Object attribs = node.GetAttributes();
			
			string slotName = GetAttribute(attribs, "slot");
			int slot;
			// A missing slot attribute means slot 0. An unknown name, where GetSlotID returns a
			// negative value, logs a warning and fails the parse.
			if (slotName == null)
			{
				slot = 0;
			}
			else
			{
				slot = RxCharacterSlotDefinition.GetSlotID(slotName);
				if (slot < 0)
				{
					RxLog.Warning("Invalid body part slot name specified: " + xmlURL + " (" + slotName + ")");
					return false;
				}
			}
			m_slotDefinition.SetSlot((uint)slot);
			
			string url = GetAttribute(attribs, "url");
			RxAssetModel meshAsset;
			// Both load paths use normal priority, no extra flag and the same "worldobject" tag.
			// They differ only in whether the asset manager is involved.
			if (assetManager != null)
			{
				meshAsset = assetManager.LoadAsset(typeof(RxAssetModel), url, RxAsset.PRIORITY_NORMAL, false, "worldobject") as RxAssetModel;
			}
			else
			{
				// no asset manager, fall back to loading directly
				meshAsset = RxAssetModel.Load(url, RxAsset.PRIORITY_NORMAL, false, "worldobject");
			}
			m_slotDefinition.SetMesh(meshAsset);
			m_slotDefinition.SetMeshURL(url);
			// Only the exact value "1" enables clearing.
			m_clearSlots = (GetAttribute(attribs, "clearSlots") == "1");
			return true;
		}
		
		
		// invoked when the vfx is being spawned
		override public void Spawn(RxWorldFXSpawnParamsBase spawnParams)
		{
			// The spawn params must be RxWorldFXSpawnParams. Without an actor or character models,
			// Spawn returns before base.Spawn runs.
			m_priority = ((RxWorldFXSpawnParams)spawnParams).m_priority;
			m_actor = ((RxWorldFXSpawnParams)spawnParams).m_actor as RxActorState;
			
			if (m_actor == null)
			{
				return;
			}
			
			RxCharacterModels characterModels = m_actor.GetCharacterModels();
			if (characterModels == null)
			{
				return;
			}
			
			RxCharacterPartsAssembler assembler = characterModels.GetPartsAssembler();
			// Registers the part under this priority first, then clears the character at that
			// priority and reloads it.
			assembler.SetSlotDefinition(m_slotDefinition, m_priority, m_clearSlots);
			
			m_actor.ClearCharacter(m_priority);
			m_actor.ReloadCharacter();
			
			base.Spawn(spawnParams);
		}
		
		
		// invoked a vfx is automatically killed
		override public void Kill()
		{
			// The base Kill runs first. The part is then removed only if an actor was set at Spawn
			// and still has character models.
			base.Kill();
			if (m_actor != null)
			{
				RxCharacterModels characterModels = m_actor.GetCharacterModels();
				if (characterModels == null)
				{
					return;
				}
				
				RxCharacterPartsAssembler assembler = characterModels.GetPartsAssembler();
				// The assembler clears by slot name, so the stored slot ID is converted back to
				// its name.
				string slotName = RxCharacterSlotDefinition.GetSlotName(m_slotDefinition.GetSlot());
				assembler.ClearSlotDefinition(slotName, m_priority);
				
				m_actor.ReloadCharacter();
			}
		}
		
		
		// return the slot definition
		virtual public RxCharacterSlotDefinition GetSlotDefinition()
		{
			return m_slotDefinition;
		}
		
		
		// copy the vfx
		override protected bool CopyFX(RxWorldBaseFX src)
		{
			RxWorldPartSwapFX vfx = src as RxWorldPartSwapFX;
			if (vfx == null)
			{
				RxLog.Error("RxWorldPartSwapFX.CopyFX() invalid src vfx");
				return false;
			}
			
			bool status = base.CopyFX(vfx);
			if (status)
			{
				// GetInstance gives this effect its own slot definition, which Delete later frees.
				// The actor and clear flag are copied directly; the priority is not copied and is
				// set at Spawn.
				m_slotDefinition = vfx.m_slotDefinition.GetInstance();
				m_actor = vfx.m_actor;
				m_clearSlots = vfx.m_clearSlots;
			}
			return status;
		}
		
		
		// initialize the vfx
		private void InitPartSwapFX()
		{
			// Starts with slot 0 and null mesh fields. ParseFromXML fills these in on the
			// prototype.
			m_slotDefinition = new RxCharacterSlotDefinition(0, null, null, null);
			m_actor = null;
			m_clearSlots = false;
		}
		
		
		// read an xml attribute as a string
		private static string GetAttribute(Object attribs, string name)
		{
			if (s_attribIndex == null)
			{
				s_attribIndex = new PSGetIndex();
			}
			return s_attribIndex.GetIndexImplicitToString(attribs, name);
		}
	}
}
