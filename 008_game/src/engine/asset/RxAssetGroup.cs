/*
 * Groups assets so they can be loaded, checked and released together, while each member is also
 * passed to the semaphore base class. Members come in only through Add, which stores the asset in
 * a list and forwards it to the base. The state queries combine the members: the group counts as
 * loaded only when every member is loaded, and as corrupt when any member is. Unload, Cancel and
 * the two reference methods go through the members in the order they were added, and Unload also
 * empties the list.
 */
using flash.utils;
using flash.events;
using flash.geom;
using flash.display;
using _root;


using PlayScript;
using engine.core;

namespace engine.asset
{	
	public class RxAssetGroup : RxSemaphore
	{
		/// <summary>
		/// Members in the order they were added. Duplicates are not filtered out, so an asset added
		/// twice is visited twice by every loop here.
		/// </summary>
		Vector<RxAsset> m_assets;

		/***********************************************************************************
		 * 
		 */
		public RxAssetGroup() 
		{
			m_assets = new Vector<RxAsset>();
		}

		/***********************************************************************************
		 * 
		 */
		virtual public bool IsLoaded()
		{
			RxAsset asset;
			
			foreach (RxAsset tempLoopVar_asset in m_assets)
			{
				asset = tempLoopVar_asset;
				if (!asset.IsLoaded())
					return false;
			}
			// An empty group reports loaded, because the loop never runs.
			return true;
		}

		/***********************************************************************************
		 * 
		 */
		virtual public bool IsCorrupt()
		{
			RxAsset asset;
			
			foreach (RxAsset tempLoopVar_asset in m_assets)
			{
				asset = tempLoopVar_asset;
				if (asset.IsCorrupt())
					return true;
			}
			// An empty group reports not corrupt.
			return false;
		}

		/***********************************************************************************
		 * 
		 */
		virtual public Vector<RxAsset> GetList()
		{
			// Returns the group's own vector, so changes the caller makes to it change the group.
			return m_assets;
		}

		/***********************************************************************************
		 * 
		 */
		virtual public uint GetNumAssets()
		{
			return m_assets.length;
		}

		/***********************************************************************************
		 * 
		 */
		override public void Add(RxISignal @object)
		{
			// A null signal is ignored. The cast below throws for a signal that is not an RxAsset,
			// before the base class ever sees it.
			if (@object != null)
			{
				m_assets.push((RxAsset) @object);
				base.Add(@object);
			}
		}

		/***********************************************************************************
		 * 
		 */
		virtual public void Unload()
		{
			RxAsset asset;
			
			foreach (RxAsset tempLoopVar_asset in m_assets)
			{
				asset = tempLoopVar_asset;
				asset.Unload();
			}
			// The list is emptied only after every member has been unloaded. Afterwards the count
			// is 0 and IsLoaded reports true.
			m_assets.length = 0;
		}

		/***********************************************************************************
		 * 
		 */
		virtual public void Cancel()
		{
			RxAsset asset;
			
			foreach (RxAsset tempLoopVar_asset in m_assets)
			{
				asset = tempLoopVar_asset;
				// Unlike Unload, Cancel keeps every member in the list.
				asset.Cancel();
			}
		}

		/***********************************************************************************
		 * 
		 */
		virtual public void AddReferenceToManagedAssets(RxAssetManager assetManager)
		{
			// A null manager makes this a no-op. Releasing goes over the current list, so matching
			// add and release counts require the membership to stay the same between the two
			// calls.
			if (assetManager != null)
			{
				RxAsset asset;
				
				foreach (RxAsset tempLoopVar_asset in m_assets)
				{
					asset = tempLoopVar_asset;
					assetManager.AddAssetReference(asset);
				}
			}
		}
		
		
		/***********************************************************************************
		 * 
		 */
		virtual public void ReleaseReferenceToManagedAssets(RxAssetManager assetManager)
		{
			if (assetManager != null)
			{
				RxAsset asset;
				
				foreach (RxAsset tempLoopVar_asset in m_assets)
				{
					asset = tempLoopVar_asset;
					assetManager.ReleaseAssetReference(asset);
				}
			}
		}

		/***********************************************************************************
		 * 
		 */
		virtual public string DumpPendingURLs()
		{
			string sOut = "";
			RxAsset asset;
			
			foreach (RxAsset tempLoopVar_asset in m_assets)
			{
				asset = tempLoopVar_asset;
				if (!asset.IsLoaded())
				{
					// Each pending URL ends with a newline. The result is an empty string when
					// every member is loaded or the group is empty.
					sOut += asset.GetURL() + "\n";
				}
			}
			return sOut;
		}
	}
}
