/*
 * A named chain of FX params is read from XML and registered with RxWorldFXManager. Spawn is
 * called on that template: it copies the owner type and pool flag into a new instance that shares
 * the template's params vector, spawns one scene VFX per param, and adds one to static per-owner,
 * per-name counts. Each VFX reports its own deletion through OnChainVFXDeleted, and when the last
 * one is gone the instance calls Kill. Kill removes any VFX still alive, invokes the kill callback
 * once, and takes the spawn back out of the counts.
 */
using System;
using PlayScript;
using _root;
using engine.core;
using engine.graphics.vfx;

namespace game.graphics.vfx
{
	public class RxWorldFXChain : _root.Object
	{
		private string 				m_name;
		private Vector<RxWorldFXParams>	m_chainParams;
		private Vector<RxWorldBaseFX>	m_chainVFX;
		private RxScene 			m_scene;
		private Delegate 			m_killCallback;
		private string 				m_ownerType;
		private bool 				m_usePool;
		
		public RxWorldFXChain()
		{
			m_name = null;
			m_chainParams = null;
			m_chainVFX = null;
			m_scene = null;
			m_killCallback = null;
			m_ownerType = null;
			m_usePool = false;
		}
		
		// associative array for all currently spawned chains

		private static _root.Object s_spawnedChainsMap = new _root.Object();
		/// <summary>
		/// Together with s_spawnedChainsMap (owner type -&gt; chain name -&gt; live count), this is
		/// the total of non-pooled spawns not yet killed; two spawns of chain "a" for owner "b"
		/// give map["b"]["a"] == 2 and a total of 2.
		/// </summary>
		private static uint s_numSpawnedChains = 0;
		
		/// <summary>
		/// Pooled counterpart of the map above; m_usePool decides which pair of map and total each
		/// spawn uses.
		/// </summary>
		private static _root.Object s_poolSpawnedChainsMap = new _root.Object();
		private static uint s_numPoolSpawnedChains = 0;
		
		static public object GetSpawnedChainsMap()
		{
			return s_spawnedChainsMap;
		}
		
		static public uint GetNumSpawnedChains()
		{
			return s_numSpawnedChains;
		}
		
		static public object GetPoolSpawnedChainsMap()
		{
			return s_poolSpawnedChainsMap;
		}
		
		static public uint GetNumPoolSpawnedChains()
		{
			return s_numPoolSpawnedChains;
		}
		
		public virtual void ParseFromXML(RxXMLNode node, string url)
		{
			_root.Object attributes = (_root.Object)node.GetAttributes();
			
			// set the chain name
			this.m_name = attributes["name"];
			
			// set the chain params
			m_chainParams = new Vector<RxWorldFXParams>();
			{
				uint numChildNodes = (uint)node.GetChildren().length;
				for (int i = 0; i < numChildNodes; i++)
				{
					RxXMLNode childNode = node.GetChildren()[i];
					_root.Object childAttributes = (_root.Object)childNode.GetAttributes();
					// Only the exact value "1" skips a child; every other child becomes an entry
					// in the chain.
					if (childAttributes["disabled"] != "1")
					{
						RxWorldFXParams vfxParams = new RxWorldFXParams();
						vfxParams.ParseFromXML(childNode, url);
						m_chainParams.push(vfxParams);
					}
				}
			}
			
			m_chainVFX = null;
			m_scene = null;
			
			RxWorldFXManager mgr = RxWorldFXManager.instance;
			mgr.RegisterChain(m_name, this);
		}
		
		/// <summary>
		/// Used on the template: it unregisters the name, has the manager delete FX built from each
		/// param, and releases the params. Instances from CreateInstance hold this same vector.
		/// </summary>
		public virtual void Delete()
		{
			RxWorldFXManager mgr = RxWorldFXManager.instance;
			
			{
				// unregister the FX
				if (m_name != null)
				{
					mgr.UnregisterChain(m_name);
					m_name = null;
				}
				
				// delete FX params
				if (m_chainParams != null)
				{
					for (int i = 0; i < (int)m_chainParams.length; i++)
					{
						// delete the FX associated with these params
						mgr.DeleteByParams(m_chainParams[i]);
						
						m_chainParams[i].Release();
						m_chainParams[i] = null;
					}
					m_chainParams.length = 0;
					m_chainParams = null;
				}
			}
			
			// kill the vfx spawned for this chain
			Kill();
		}
		
		/// <summary>
		/// The new chain gets a reference to this chain's params vector, not a copy. This chain's
		/// own spawned list and scene are cleared.
		/// </summary>
		public virtual RxWorldFXChain CreateInstance()
		{
			RxWorldFXChain newVFXChain = new RxWorldFXChain();
			newVFXChain.m_name = m_name;
			newVFXChain.m_chainParams = m_chainParams;
			newVFXChain.m_ownerType = m_ownerType;
			newVFXChain.m_usePool = m_usePool;
			
			m_chainVFX = null;
			m_scene = null;
			
			return newVFXChain;
		}
		
		/// <summary>
		/// Only drops references; it neither calls Kill nor changes the spawn counts.
		/// </summary>
		public virtual void DeleteInstance()
		{
			m_name = null;
			m_chainParams = null;
			m_chainVFX = null;
			m_scene = null;
			m_killCallback = null;
			m_ownerType = null;
		}
		
		/// <summary>
		/// Returns null when the params are absent, either because ParseFromXML never ran or
		/// because Delete has cleared them, or when either argument is null.
		/// </summary>
		public virtual RxWorldFXChain Spawn(RxScene scene, RxWorldFXSpawnParams spawnParams)
		{
			if (m_chainParams == null || scene == null || spawnParams == null)
			{
				return null;
			}
			
			RxLog.Trace("vfx", "Spawn vfx: " + m_name, null);
			
			// These are written onto the template first so that CreateInstance copies them onto
			// the instance that spawns and is returned; that instance's Kill then reads the same
			// owner type and flag.
			m_ownerType = spawnParams.m_ownerType;
			m_usePool = spawnParams.m_usePool;
			RxWorldFXChain vfxChain = CreateInstance();
			
			vfxChain.SpawnInternal(scene, spawnParams);
			{
				var typeFXChainObj = (m_usePool) ? s_poolSpawnedChainsMap[m_ownerType] : s_spawnedChainsMap[m_ownerType];
				if (typeFXChainObj == null)
				{
					typeFXChainObj = new _root.Object();
					if (m_usePool)
					{
						s_poolSpawnedChainsMap[m_ownerType] = typeFXChainObj;
					}
					else
					{
						s_spawnedChainsMap[m_ownerType] = typeFXChainObj;
					}
				}
				if (!typeFXChainObj.hasOwnProperty(m_name))
				{
					typeFXChainObj[m_name] = 1;
				}
				else
				{
					typeFXChainObj[m_name]++;
				}
			}
			
			if (m_usePool)
			{
				s_numPoolSpawnedChains++;
			}
			else
			{
				s_numSpawnedChains++;
			}
			
			return vfxChain;
		}
		
		public virtual void SetKillCallback(Delegate func)
		{
			m_killCallback = func;
		}
		
		public virtual void Kill()
		{
			if (m_chainVFX != null && m_scene != null)
			{
				// kill each spawned VFX individually
				for (int i = 0; i < (int)m_chainVFX.length; i++)
				{
					// The delete callback is cleared before KillVFX, so that killing a VFX cannot
					// call back into OnChainVFXDeleted and splice m_chainVFX while this loop is
					// walking it.
					m_chainVFX[i].SetDeleteCallback(null);
					m_scene.KillVFX(m_chainVFX[i]);
					m_chainVFX[i] = null;
				}
				m_chainVFX.length = 0;
				m_chainVFX = null;
				m_scene = null;
				
				// call the user defined kill callback
				if (m_killCallback != null)
				{
					// The callback receives this chain. After this block m_chainVFX is null, so a
					// second Kill skips the block and the callback does not run twice.
					m_killCallback.DynamicInvoke(this);
					m_killCallback = null;
				}
				
				// remove this chain from the associative array
				var typeFXChainObj = (m_usePool) ? s_poolSpawnedChainsMap[m_ownerType] : s_spawnedChainsMap[m_ownerType];
				if (typeFXChainObj != null && typeFXChainObj.hasOwnProperty(m_name))
				{
					typeFXChainObj[m_name]--;
					var numSpawnedOfThisType = Convert.ToInt32(typeFXChainObj[m_name]);
					// At zero the name key is removed, so the next Spawn of that name starts again
					// at 1 through the hasOwnProperty check.
					if (numSpawnedOfThisType == 0)
					{
						Support.Delete(typeFXChainObj, m_name);
					}
					
					// The total goes down only when a name entry was found and decremented above.
					if (m_usePool)
					{
						s_numPoolSpawnedChains = Convert.ToUInt32(s_numPoolSpawnedChains - 1);
					}
					else
					{
						s_numSpawnedChains = Convert.ToUInt32(s_numSpawnedChains - 1);
					}
				}
			}
			
			// reset member variables
			m_killCallback = null;
			m_ownerType = null;
			m_usePool = false;
		}
		
		public virtual void ChangeTrackedObject(RxModel trackedObject)
		{
			if (m_chainVFX != null)
			{
				// change tracked object for each spawned VFX individually
				foreach (RxWorldBaseFX vfx in m_chainVFX)
				{
					// Null entries are skipped.
					if (vfx != null)
					{
						vfx.ChangeTrackedObject(trackedObject);
					}
				}
			}
		}
		
		public virtual Vector<RxWorldFXParams> GetParams()
		{
			return m_chainParams;
		}
		
		public virtual Vector<RxWorldBaseFX> GetVFXArray()
		{
			return m_chainVFX;
		}
		
		public virtual string GetName()
		{
			return m_name;
		}
		
		private void SpawnInternal(RxScene scene, RxWorldFXSpawnParams spawnParams)
		{
			m_chainVFX = new Vector<RxWorldBaseFX>();
			m_scene = scene;
			
			int numChainParams = (int)m_chainParams.length;
			for (int i = 0; i < numChainParams; i++)
			{
				RxWorldFXParams vfxParams = m_chainParams[i];
				// The caller's spawnParams is overwritten for each entry and ends up holding the
				// last params.
				spawnParams.m_params = vfxParams;
				
				// modify the depth bias
				double orgDepthBias = vfxParams.GetDepthBias();
				// The params are shared by the template and every instance, so the bias is shifted
				// only around SpawnVFX and then restored; for example, 0.5 with a spawn bias of
				// 0.2 gives 0.3 during the spawn and 0.5 afterwards. The time scale keeps the
				// spawn's value.
				vfxParams.SetDepthBias(orgDepthBias - spawnParams.m_depthBias);
				
				// modify the time scale
				vfxParams.SetTimeScale(spawnParams.m_timeScale);
				
				// spawn the VFX
				RxWorldBaseFX vfx = scene.SpawnVFX(spawnParams);
				// Null results are left out of the chain and get no delete callback.
				if (vfx != null)
				{
					m_chainVFX.push(vfx);
					vfx.SetDeleteCallback(new Action<RxWorldBaseFX>(OnChainVFXDeleted));
				}
				
				// restore the original depth bias value
				vfxParams.SetDepthBias(orgDepthBias);
			}
		}
		
		/// <summary>
		/// Removes the first matching entry. Once the list is empty, Kill handles the count
		/// bookkeeping and the kill callback.
		/// </summary>
		private void OnChainVFXDeleted(RxWorldBaseFX vfx)
		{
			for (int i = 0; i < (int)m_chainVFX.length; i++)
			{
				if (vfx == m_chainVFX[i])
				{
					m_chainVFX.splice(i, 1);
					break;
				}
			}
			
			if (m_chainVFX.length == 0)
			{
				// kill the rest of the VFX if there are no VFX left in the chain
				Kill();
			}
		}
	} 

}
