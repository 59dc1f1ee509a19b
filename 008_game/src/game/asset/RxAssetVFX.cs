/*
 * Loads an XML effect description as an asset, turns it into named effect chains plus a group of
 * dependent assets, and lets callers spawn those chains into a scene. Load reuses any asset
 * already registered for the URL, records an optional name in a static table shared by all
 * instances, and queues the asset; GetByName reads that table. Parse builds the asset group
 * through RxWorldFXManager, stores each chain element under its name attribute, frees the XML, and
 * holds back completion callbacks until the group is ready. Delete undoes this in reverse before
 * the base teardown.
 */
using _root;
using engine.asset;
using game.graphics.vfx;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.core;
using System;
using flash.utils;
using game.graphics;
using String = System.String;

namespace game.asset
{
	public class RxAssetVFX : RxAssetXML
	{
		/// <summary>
		/// Name-to-asset table shared by every instance: written in Load, read in GetByName, entry
		/// removed in Delete.
		/// </summary>
		private static object s_names;
		
		private string m_name;
		private RxAssetGroup m_assetGroup;
		/// <summary>
		/// Chains keyed by their name attribute; null until Parse runs and again after DeleteChain,
		/// so GetChain returns null in both states.
		/// </summary>
		private object m_chains = null;
		/// <summary>
		/// First chain element in document order, returned by GetChain when no name is given.
		/// </summary>
		private RxWorldFXChain m_firstChain = null;
		
		//---------------------------------------------------
		// CONSTRUCTOR
		//---------------------------------------------------
		static RxAssetVFX()
		{
			if (s_names == null)
				s_names = new _root.Object();
		}
		
		public RxAssetVFX() : base()
		{
		
		}

		//---------------------------------------------------
		// STATICS
		//---------------------------------------------------
		//------------------------------------------------------------------------
		public static RxAssetVFX Load(string url, int priority, string name)
		{ 
			// One asset per URL: a second Load of the same URL returns the existing instance and
			// queues it again.
			RxAssetVFX existing = Lookup(url);
			RxAssetVFX asset = existing == null ? new RxAssetVFX() : existing;
			
			// The name is set only once per asset, so a later Load with a different name keeps the
			// first one and adds no second entry; two URLs loaded under one name leave the table
			// pointing at the later asset.
			if (PSConverter.ToBoolean(name) && asset.m_name == null)
			{
				asset.m_name = name;
				
				// Each index site is created on first use and reused by later calls.
				if(RxAssetVFX.NameSetSite.Site0 == null){
					RxAssetVFX.NameSetSite.Site0 = new PSSetIndex();
				}
				
				RxAssetVFX.NameSetSite.Site0.SetIndexToReference<RxAssetVFX>(RxAssetVFX.s_names, name, asset);
			}
			
			asset.Queue(url, priority);
			
			return asset;
		}
		
		//------------------------------------------------------------------------
		public static RxAssetVFX Lookup(string url)
		{
			return RxAsset.LookupWithType(url, typeof(RxAssetVFX)) as RxAssetVFX;
		}
		
		//------------------------------------------------------------------------
		public static RxAssetVFX GetByName(string name)
		{
			if(RxAssetVFX.NameGetSite.Site0 == null){
				RxAssetVFX.NameGetSite.Site0 = new PSGetIndex();
			}
			return RxAssetVFX.NameGetSite.Site0.GetIndexToReference<RxAssetVFX>(RxAssetVFX.s_names, name);
		}
			
		//------------------------------------------------------------------------
		// METHODS
		//------------------------------------------------------------------------
		public override void Reload()
		{
			// m_assetGroup is assigned only in Parse and cleared in Delete, so this expects a
			// parsed, not yet deleted asset; dependents reload before this asset's own reload.
			Vector<RxAsset> list = m_assetGroup.GetList();
			foreach (RxAsset i in list) {
				i.Reload();
			}
			
			base.Reload();
		}
		
		//------------------------------------------------------------------------
		public virtual RxWorldFXChain GetChain(string name)
		{
			// Returns null before Parse; a null or empty name selects m_firstChain, so with chains
			// "a" then "b", GetChain("") gives "a".
			RxWorldFXChain chain = null;
			
			if(m_chains != null)
			{
				if (name != null && name != String.Empty)
				{
					if(RxAssetVFX.ChainGetSite.Site0 == null){
						RxAssetVFX.ChainGetSite.Site0 = new PSGetIndex();
					}
					chain = RxAssetVFX.ChainGetSite.Site0.GetIndexToReference<RxWorldFXChain>(m_chains, name);
				}
				else
				{
					chain = m_firstChain;
				}
			}
			
			return chain;
		}
		
		//------------------------------------------------------------------------
		public virtual void ForceText()
		{
			m_forceText = true;
		}
		
		
		//------------------------------------------------------------------------
		public virtual void SpawnChain(string name, RxScene scene, RxWorldFXSpawnParams spawnParams)
		{
			RxWorldFXChain chain;
			
			
			
			// With a name only that chain spawns, and a missing one is skipped silently; without a
			// name every stored chain spawns, not just the first.
			if (PSConverter.ToBoolean(name))
			{
				if(RxAssetVFX.SpawnChainSite.Site0 == null){
					RxAssetVFX.SpawnChainSite.Site0 = new PSGetIndex();
				}
				chain = RxAssetVFX.SpawnChainSite.Site0.GetIndexToReference<RxWorldFXChain>(m_chains, name);
				
				if (chain != null)
					chain.Spawn(scene, spawnParams);
			}
			else
			{
				System.Collections.IEnumerator chainCollection = PlayScript.Dynamic.GetValueEnumerator(m_chains);
				while (chainCollection.MoveNext())
				{
					
					chain = (RxWorldFXChain)PSConverter.UntypedToObject(chainCollection.Current);

					chain.Spawn(scene, spawnParams);
				}
			}
		}
		
		//------------------------------------------------------------------------
		override protected bool Parse(ByteArray data, int size)
			{
			// Success is reported only when the group exists and says it is loaded at the moment
			// it becomes ready.
			System.Action cbOnReady = delegate () {
				if (m_assetGroup == null)
					ExecuteCallbacks(false);
				else
					ExecuteCallbacks(m_assetGroup.IsLoaded());
			};
			
			// Must run before GetXMLNode, which reads the node it produces.
			base.Parse(data, size);
			
			var rootNode = GetXMLNode();
			// Dependents use one less than this asset's priority, clamped at 0: priority 3 gives
			// 2, priority 0 gives -1 and then 0.
			var priority = m_priority - 1;
		
			if (priority < 0)
			{
				priority = 0;
			}
			
			m_assetGroup = new RxAssetGroup();
			RxWorldFXManager.instance.ParseFromXML(rootNode, m_assetGroup, m_url, m_assetManager, priority);
			
			// References are taken only with a manager; Delete releases them against the same
			// m_assetManager.
			if (m_assetManager != null)
				m_assetGroup.AddReferenceToManagedAssets(m_assetManager);
			
			// A fresh table and first-chain marker on each parse, filled only from chain children
			// below.
			m_chains = new _root.Object();
			m_firstChain = null;
			
			//chains
			foreach (RxXMLNode child in rootNode.GetChildren() ?? new _root.Vector<RxXMLNode>())
			{
				// Other child tags are left to ParseFromXML; two chains with the same name leave
				// the later one in the table while m_firstChain can still be the earlier.
				if (child.GetTag() == "chain")
				{
					if(RxAssetVFX.ParseChainSites.Site0 == null){
						RxAssetVFX.ParseChainSites.Site0 = new PSGetIndex();
					}
					var fxName = RxAssetVFX.ParseChainSites.Site0.GetIndexImplicitToString(child.GetAttributes(), "name");
					var fxChain = new RxWorldFXChain();
					
					fxChain.ParseFromXML(child, m_url);
					
					if(RxAssetVFX.ParseChainSites.Site1 == null){
						RxAssetVFX.ParseChainSites.Site1 = new PSSetIndex();
					}
					RxAssetVFX.ParseChainSites.Site1.SetIndexToReference<RxWorldFXChain>(m_chains, fxName, fxChain);
				
					if (m_firstChain == null)
						m_firstChain = fxChain;
				}
			}
			
			// Both parsers are done with the tree, so it is freed here and nothing after this may
			// read m_xmlNode.
			m_xmlNode.Delete();
			m_xmlNode = null;
			
			// Callbacks wait for the dependent assets rather than firing when the XML itself is
			// parsed.
			m_assetGroup.OnReady(cbOnReady);
			
			return false;
		}
		
		//------------------------------------------------------------------------
		override protected void Delete()
		{
			// Teardown order: chains, then managed-asset references, then the name entry, then the
			// base asset.
			DeleteChain();
			
			if (m_assetGroup != null)
			{
				m_assetGroup.ReleaseReferenceToManagedAssets(m_assetManager);
				m_assetGroup = null;
			}
			
			// Removing the entry stops GetByName from returning a deleted asset.
			if (PSConverter.ToBoolean(m_name))
			{
				PlayScript.Support.Delete(RxAssetVFX.s_names, m_name);
				m_name = null;
			}
			
			base.Delete();
		}
		
		//------------------------------------------------------------------------
		private void DeleteChain()
		{
			System.Collections.IEnumerator chainCollection = PlayScript.Dynamic.GetValueEnumerator(m_chains);
			while (chainCollection.MoveNext())
			{
				
				RxWorldFXChain chain = (RxWorldFXChain)PSConverter.UntypedToObject(chainCollection.Current);

				chain.Delete();
			}
			
			m_chains = null;
		}

		/// <summary>
		/// Holders for the lazily created dynamic index sites, one class per calling method so each
		/// site is cached separately.
		/// </summary>
		private static class NameGetSite
		{
			public static PSGetIndex Site0;
		}

		private static class ChainGetSite
		{
			public static PSGetIndex Site0;
		}

		private static class NameSetSite
		{
			public static PSSetIndex Site0;
		}

		private static class ParseChainSites
		{
			public static PSGetIndex Site0;
			public static PSSetIndex Site1;
		}

		private static class SpawnChainSite
		{
			public static PSGetIndex Site0;
		}
	}
}
