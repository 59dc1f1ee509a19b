/*
 * Base class for loadable assets: it keeps a static URL-keyed table of live assets and per-class
 * totals of counts, references and byte sizes. Queue starts a file loader, or InitFromByteArray
 * takes bytes already in memory; either way the bytes go to the subclass's Parse, and
 * ExecuteCallbacks then marks the asset complete and runs the callbacks gathered by OnReady. The
 * constructor counts one reference, a repeat Queue of the same URL adds one, and Unload removes
 * one. When the count drops to zero or below, Unload cancels and deletes the asset, taking it out
 * of the table and subtracting its sizes from the class totals. DumpTypeStats and EnumerateByType
 * only read the shared tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
using FlashCompat = PlayScript.Flash.FlashCompat;
using IntList = PlayScript.Flash.IntList;
using engine.asset;
using engine.core;
using engine.loader;
using engine.profile;
using _root;
using System.Runtime.CompilerServices;

namespace engine.asset
{
	public class RxAsset : _root.Object, engine.core.RxISignal
	{
	public const int PRIORITY_MANIFEST = 0;
	public const int PRIORITY_HIGHEST = 1;
	public const int PRIORITY_HIGH = 2;
	public const int PRIORITY_NORMAL = 3;
	public const int PRIORITY_LOW = 4;
	public const int PRIORITY_TRICKLE = 5;
	protected string m_url;
	protected int m_priority;
	protected RxAssetManager m_assetManager;
	/// <summary>
	/// Reference count. The constructor sets it to one, Queue raises it for repeat requests, and
	/// Unload lowers it.
	/// </summary>
	protected int m_references;
	/// <summary>
	/// Callbacks waiting for completion. ExecuteCallbacks empties it after running them, and Delete
	/// clears it.
	/// </summary>
	protected Vector<Delegate> m_callbacks;
	/// <summary>
	/// Non-null only while a load is in flight, which is exactly what IsLoading reports.
	/// </summary>
	protected RxFileLoader m_loader;
	protected bool m_suppressIOError;
	/// <summary>
	/// Set once by ExecuteCallbacks. It decides whether OnReady stores a callback or runs it at
	/// once, and only Reload or Delete clear it.
	/// </summary>
	protected bool m_isComplete;
	protected bool m_isLoaded;
	protected bool m_isCorrupt;
	protected bool m_isReloading;
	protected bool m_completeOnCacheWrite;
	/// <summary>
	/// Byte counts. Updates pass signed ints cast to uint, so a negative size wraps and subtracts
	/// under unchecked arithmetic.
	/// </summary>
	uint m_sizeFile; // Bytes
	uint m_sizeCPU; // CPU
	uint m_sizeGPU; // GPU
	/// <summary>
	/// Dynamic object mapping a URL to its live asset. Reset replaces it, but the totals in
	/// s_typeStats stay as they are.
	/// </summary>
	private static object s_assets = _root.Object_fn.Object();
	/// <summary>
	/// Maps a class name from GetClassName to the AssetTypeStats shared by every asset of that
	/// class.
	/// </summary>
	private static object s_typeStats = _root.Object_fn.Object();
	/// <summary>
	/// Cached dynamic-access call sites, one for each place that indexes the shared tables.
	/// </summary>
	private static readonly PSGetIndex s_existsSite = new PSGetIndex();
	private static readonly PSGetIndex s_queueSite = new PSGetIndex();
	private static readonly PSInvoke s_readyInvokeSite = new PSInvoke(0);
	private static readonly PSInvoke s_callbacksInvokeSite = new PSInvoke(0);
	private static readonly PSGetIndex s_lookupWithTypeSite = new PSGetIndex();
	private static readonly PSGetIndex s_lookupIgnoreTypeSite = new PSGetIndex();
	private static readonly PSGetIndex s_typeStatsGetSite = new PSGetIndex();
	private static readonly PSSetIndex s_typeStatsSetSite = new PSSetIndex();
	private static readonly PSGetIndex s_addGetSite = new PSGetIndex();
	private static readonly PSSetIndex s_addSetSite = new PSSetIndex();
	private static readonly PSGetIndex s_removeGetSite = new PSGetIndex();
	private static readonly PSGetIndex s_dumpSite = new PSGetIndex();
	AssetTypeStats m_typeStats;

	private class AssetTypeStats
	{
		public uint m_totalCount;
		public uint m_totalReferences;
		public uint m_totalSizeFile;
		public uint m_totalSizeCPU;
		public uint m_totalSizeGPU;
	}

	/// <summary>
	/// Type stats must be fetched before AddReference, because AddReference increments
	/// m_typeStats.m_totalReferences.
	/// </summary>
	public RxAsset()
	{
		this.m_callbacks = new Vector<Delegate>(0, false);
		this.m_typeStats = GetTypeStats();
		AddReference();
	}
	
	static public bool Exists(string url)
	{
		// A URL with no entry yields an untyped null, so the method returns false.
		return !PSUnaryOperation.UntypedEqualsNull(s_existsSite.GetIndexToUntyped(s_assets, url));
	}
	
	static public void Reset()
	{
		// Assets already registered stay alive but can no longer be found by URL.
		s_assets = _root.Object_fn.Object();
	}
	
	public virtual string GetURL()
	{
		return m_url;
	}
	
	virtual public bool IsLoading()
	{
		return m_loader != null;
	}
	
	virtual public bool IsLoaded()
	{
		return m_isLoaded;
	}
	
	virtual public bool IsCorrupt()
	{
		return m_isCorrupt;
	}
	
	virtual public void SetAssetManager(RxAssetManager assetManager)
	{
		m_assetManager = assetManager;
	}
	
	virtual public RxAssetManager GetAssetManager()
	{
		return m_assetManager;
	}
	
	virtual public void EnableProfiling()
	{
	}
	
	/// <summary>
	/// Registers the asset without a loader. Callbacks run only if Parse returns true; on false the
	/// asset stays incomplete until something else calls ExecuteCallbacks.
	/// </summary>
	virtual public void InitFromByteArray(string url, flash.utils.ByteArray data, int size)
	{
		this.m_url = url;
		AddToAssetDictionary();
		UpdateFileSize(size);
		bool success = Parse(data, size);
		if (success)
			ExecuteCallbacks(!this.m_isCorrupt);
	}
	
	virtual protected void SuppressIOError(bool flag)
	{
	}
	
	virtual protected void SetShouldSuppressIOError(bool val)
	{
		m_suppressIOError = val;
	}
	
	virtual protected void SetCompleteOnCacheWrite(bool flag)
	{
		m_completeOnCacheWrite = flag;
	}
	
	/// <summary>
	/// Drops the URL from the file cache when one exists. Callers that later complete with
	/// !m_isCorrupt end with m_isLoaded false.
	/// </summary>
	virtual protected void FlagAsCorrupt()
	{
		this.m_isCorrupt = true;
		if (RxFileCache.instance != null)
			RxFileCache.instance.RemoveFile(this.m_url);
		RxLog.Error("RxAsset: File corruption detected", _root.Object_fn.Object(new string[] { "url" }, new object[] { this.m_url }));
	}
	
	virtual protected void Queue(string url, int priority)
	{
		this.m_priority = priority;
		// If the table already maps this URL to this asset, the call is a repeat request.
		// Otherwise the asset registers itself and starts a fresh loader.
		RxAsset asset = s_queueSite.GetIndexToReference<RxAsset>(s_assets, url);
		if (asset != this)
		{
			// replace the url
			this.m_url = url;
			AddToAssetDictionary();
			// Loader options must be set before Queue, since Queue hands over the completion
			// handler.
			this.m_loader = new RxFileLoader(GetMappedURL(url) );
			this.m_loader.SuppressIOError(this.m_suppressIOError);
			this.m_loader.SetCompleteOnCacheWrite(this.m_completeOnCacheWrite);
			this.m_loader.Queue(priority, OnLoadComplete);
		}
		else
		{
			AddReference();
			if (this.m_loader != null)
			{
				// Only an unfinished load is re-prioritised; a finished asset just gains the
				// reference.
				this.m_loader.Requeue(priority);
			}
		}
	}
	
	virtual protected string GetMappedURL(string url)
	{
		return url;
	}
	
	public virtual string GetUnmappedURL(string url)
	{
		return url;
	}
	
	/// <summary>
	/// Null is ignored. Once complete, the callback runs at once whether the load succeeded or
	/// failed.
	/// </summary>
	virtual public void OnReady(Delegate callback)
	{
	    if (callback != null)
		{
			if (!this.m_isComplete)
			{
				this.m_callbacks.push(callback);
			}
			else
			{
				s_readyInvokeSite.InvokeAction0(callback);
			}
		}
	}
	
	virtual public void RemoveReadyCallback(Delegate callback)
	{
		if (callback != null)
		{
			int index = this.m_callbacks.indexOf(callback);
			
			if (index != -1)
		    	this.m_callbacks.splice(index, 1);
		}
	}
	
	virtual public void Unload()
	{
		this.m_references--;
		m_typeStats.m_totalReferences--;
		if (this.m_references < 0)
		{
			RxLog.Error("RxAsset: Reference underflow", _root.Object_fn.Object(new string[] { "url" }, new object[] { this.m_url }));
		}
		
		// Uses <= so an underflowed count still cancels and deletes after the error is logged.
		if (this.m_references <= 0)
		{
			Cancel();
			Delete();
		}
	}
	
	virtual public void AddReference()
	{
		this.m_references++;
		m_typeStats.m_totalReferences++;
	}
	
	virtual public int GetNumReferences()
	{
		return this.m_references;
	}
	
	/// <summary>
	/// Resets the completion flags so OnReady queues callbacks again and ExecuteCallbacks can fire
	/// a second time. The new load always uses PRIORITY_NORMAL.
	/// </summary>
	virtual public void Reload()
	{
		if (this.m_loader != null)
		{
			this.m_loader.Cancel();
			this.m_loader = null;
		}
		// Removes the old file size because OnLoadComplete adds the new length. For example, 1000
		// plus (uint)-1000 wraps to 0.
		UpdateFileSize(-(int)m_sizeFile);
		this.m_isComplete = false;
		this.m_isLoaded = false;
		this.m_isCorrupt = false;
		this.m_isReloading = true;
		this.m_loader = new RxFileLoader(GetMappedURL(this.m_url));
		this.m_loader.SuppressIOError(this.m_suppressIOError);
		this.m_loader.Queue(PRIORITY_NORMAL, OnLoadComplete);
	}
	
	virtual public void Cancel()
	{
		if (this.m_loader != null)
		{
			this.m_loader.Cancel();
		}
	}
	
	[Inline]
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	virtual public uint GetCPUSize()
	{
		return this.m_sizeCPU;
	}
	
	virtual public string GetClassName()
	{
	    string typeName = flash.utils.getQualifiedClassName_fn.getQualifiedClassName(this);
		// getQualifiedClassName gives a "package::Class" form, so the text after the last ':' is
		// kept; "a.b::Foo" becomes "Foo". Without a ':' the name is unchanged.
		int index = _root.String.lastIndexOf(typeName, ":", int.MaxValue);
		if (index != -1)
		{
			typeName = _root.String.substr(typeName, index + 1, int.MaxValue);
		}
		return typeName;
	}
	
	private void OnLoadComplete(flash.utils.ByteArray data)
	{
	    // Cleared first so IsLoading is already false while Parse and the callbacks run.
	    this.m_loader = null;

	    if (data != null)
		{
			UpdateFileSize((int)data.length);
		    string section = "Parse-" + this.m_url;
			engine.profile.RxProfiler.BeginSection(section);
		    bool success = Parse(data, (int)data.length);
		    engine.profile.RxProfiler.EndSection(section);
		    if (success)
			    ExecuteCallbacks(!m_isCorrupt);
		}
		else
		{
		    // Null data means the load failed; callbacks still run but m_isLoaded becomes false.
		    ExecuteCallbacks(false);
		}
	}
	
	virtual protected void ExecuteCallbacks(bool isLoaded)
	{
	    // The guard makes completion one-shot until Reload or Delete clears m_isComplete.
	    if (!this.m_isComplete)
		{
			this.m_isComplete = true;
			this.m_isLoaded = isLoaded;
			this.m_isReloading = false;
			foreach (Delegate func in this.m_callbacks)
			{
				s_callbacksInvokeSite.InvokeAction0(func);
			}
			this.m_callbacks.length = 0;
		}
	}
	
	/// <summary>
	/// Subclasses must override this. Returning true lets the caller complete the asset, with
	/// success depending on m_isCorrupt.
	/// </summary>
	virtual protected bool Parse(flash.utils.ByteArray data, int size)
	{
		throw new RxAbstractMethodError();
	}
	
	virtual protected void UpdateFileSize(int size)
	{
	    // Negative sizes arrive as wrapped uints, so 500 + (uint)-200 gives 300 modulo 2^32. The
	    // class total moves by the same amount.
	    this.m_sizeFile += (uint)size;
		m_typeStats.m_totalSizeFile += (uint)size;
	}
	
	virtual protected void UpdateCPUSize(int size)
	{
	    this.m_sizeCPU += (uint)size;
		m_typeStats.m_totalSizeCPU += (uint)size;
	}
	
	virtual protected void UpdateGPUSize(int size)
	{
	    this.m_sizeGPU += (uint)size;
		m_typeStats.m_totalSizeGPU += (uint)size;
	}
	
	/// <summary>
	/// RemoveFromAssetDictionary runs first because it still needs m_url and the current sizes to
	/// update the stats.
	/// </summary>
	virtual protected void Delete()
	{
	    RemoveFromAssetDictionary();
	    this.m_loader = null;
	    this.m_isLoaded = false;
	    this.m_isComplete = false;
	    this.m_isCorrupt = false;
	    this.m_isReloading = false;
	    this.m_references = 0;
	    this.m_callbacks.length = 0;
	    this.m_assetManager = null;
	}
	
	static protected RxAsset LookupWithType(string url, Type classType)
	{
		return s_lookupWithTypeSite.GetIndexToReference<RxAsset>(s_assets, url);
	}

	static protected RxAsset LookupIgnoreType(string url)
	{
	    return s_lookupIgnoreTypeSite.GetIndexToReference<RxAsset>(s_assets, url);
	}
	
	private AssetTypeStats GetTypeStats()
	{
		string typeName = this.GetClassName();
		// The stats object for a class name is created on first use and then shared by every later
		// asset of that class.
		AssetTypeStats typeStats = s_typeStatsGetSite.GetIndexToReference<AssetTypeStats>(s_typeStats, typeName);
		if (typeStats == null)
		{
			typeStats = new AssetTypeStats();
			s_typeStatsSetSite.SetIndexToReference<AssetTypeStats>(s_typeStats, typeName, typeStats);
		}
		return typeStats;
	}
	
	virtual protected void AddToAssetDictionary()
	{
	    if (!string.IsNullOrEmpty(this.m_url))
		{
			// Any asset already at this URL is replaced. Its count and sizes are subtracted from
			// this asset's class totals, but its own references are left alone.
			RxAsset asset = s_addGetSite.GetIndexToReference<RxAsset>(s_assets, this.m_url);
			if (asset != null)
			{
				RxLog.Warning("RxAsset: There is already an asset mapped to this URL", _root.Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
				m_typeStats.m_totalCount--;
				m_typeStats.m_totalSizeFile -= asset.m_sizeFile;
				m_typeStats.m_totalSizeCPU -= asset.m_sizeCPU;
				m_typeStats.m_totalSizeGPU -= asset.m_sizeGPU;
			}
			s_addSetSite.SetIndexToReference<RxAsset>(s_assets, this.m_url, this);
			m_typeStats.m_totalCount++;
		}
		else
		{
			RxLog.Warning("RxAsset: Can't add to the asset dictionary without a valid URL", null);
		}
	}
	
	/// <summary>
	/// Removes the entry only when it points to this asset. If another asset owns the URL, only a
	/// warning is logged and the stats are untouched.
	/// </summary>
	virtual protected void RemoveFromAssetDictionary()
	{
	    RxAsset asset = s_removeGetSite.GetIndexToReference<RxAsset>(s_assets, this.m_url);
		if (asset != null)
		{
			if (asset == this)
			{
				PlayScript.Support.Delete(s_assets, this.m_url);
				m_typeStats.m_totalCount--;
				// Passing negated sizes brings this asset's sizes back to zero and removes them
				// from the class totals.
				UpdateFileSize(-(int)m_sizeFile);
				UpdateCPUSize(-(int)m_sizeCPU);
				UpdateGPUSize(-(int)m_sizeGPU);
			}
			else
			{
				RxLog.Warning("RxAsset: Another asset is mapped to URL", _root.Object_fn.Object(new string[] { "url" }, new object[] { m_url }));
			}
		}
	}
	
	/// <summary>
	/// Builds a fixed-width table where each column is padded to end at character 28, 35, 42, 54 or
	/// 66. Rows come from s_typeStats, followed by a summed Total row.
	/// </summary>
	static public string DumpTypeStats()
	{
		string output = "TYPE                        COUNT  REFS   SIZE(FILE)  SIZE(CPU)   SIZE(GPU)\n";
		uint totalCount = 0, totalSizeFile = 0, totalSizeCpu = 0, totalSizeGpu = 0, totalReferences = 0;
		string rawText;
		uint totalLength;
		AssetTypeStats typeStats;
		IEnumerator typeNames = PlayScript.Dynamic.GetKeyEnumerator(s_typeStats);
		while (typeNames.MoveNext())
		{
			string typeName = PSConverter.ToString(typeNames.Current);
			typeStats = s_dumpSite.GetIndexToReference<AssetTypeStats>(s_typeStats, typeName);
			totalCount += typeStats.m_totalCount;
			totalSizeFile += typeStats.m_totalSizeFile;
			totalSizeCpu += typeStats.m_totalSizeCPU;
			totalSizeGpu += typeStats.m_totalSizeGPU;
			totalReferences += typeStats.m_totalReferences;
			
			// Type
			rawText = typeName;
			// Max(0, …) means a type name of 28 characters or more gets no padding, so the count
			// follows it directly. For example, "RxTexture" is 9 characters and gets 19 spaces.
			totalLength = (uint)System.Math.Max(0, 28 - (int)_root.String.get_length(rawText));
			for (; totalLength > 0; totalLength--)
			{
				rawText += " ";
			}
			// Count
			rawText += typeStats.m_totalCount;
			totalLength = (uint)System.Math.Max(0, 35 - (int)_root.String.get_length(rawText));
			for (; totalLength > 0; totalLength--)
			{
				rawText += " ";
			}
			// Refs
			rawText += typeStats.m_totalReferences;
			totalLength = (uint)System.Math.Max(0, 42 - (int)_root.String.get_length(rawText));
			for (; totalLength > 0; totalLength--)
			{
				rawText += " ";
			}
			// File Size
			rawText += RxSystemMemory.ToSizeString((uint)typeStats.m_totalSizeFile, 1);
			totalLength = (uint)System.Math.Max(0, 54 - (int)_root.String.get_length(rawText));
			for (; totalLength > 0; totalLength--)
			{
				rawText += " ";
			}
			// CPU Size
			rawText += RxSystemMemory.ToSizeString((uint)typeStats.m_totalSizeCPU, 1);
			totalLength = (uint)System.Math.Max(0, 66 - (int)_root.String.get_length(rawText));
			for (; totalLength > 0; totalLength--)
			{
				rawText += " ";
			}
			// GPU Size
			rawText += RxSystemMemory.ToSizeString((uint)typeStats.m_totalSizeGPU, 1);
			
			output += rawText + "\n";
		}
		
		
		// Total
		output += "\n";
		rawText = "Total";
			// "Total" is 5 characters, so this pad is 23 spaces. These Total-row pads subtract as
			// uint without the clamp used for the per-type rows.
			totalLength = 28 - (uint)_root.String.get_length(rawText);
			for (; totalLength > 0; totalLength--)
			{
				rawText += " ";
			}
			// Count
			rawText += totalCount;
			totalLength = 35 - (uint)_root.String.get_length(rawText);
			for (; totalLength > 0; totalLength--)
			{
				rawText += " ";
			}
			// Refs
			rawText += totalReferences;
			totalLength = 42 - (uint)_root.String.get_length(rawText);
			for (; totalLength > 0; totalLength--)
			{
				rawText += " ";
			}
			// File Size
			rawText += RxSystemMemory.ToSizeString(totalSizeFile, 1);
			totalLength = 54 - (uint)_root.String.get_length(rawText);
			for (; totalLength > 0; totalLength--)
			{
				rawText += " ";
			}
			// CPU Size
			rawText += RxSystemMemory.ToSizeString(totalSizeCpu, 1);
			totalLength = 66 - (uint)_root.String.get_length(rawText);
			for (; totalLength > 0; totalLength--)
			{
				rawText += " ";
			}
			// GPU Size
			rawText += RxSystemMemory.ToSizeString(totalSizeGpu, 1);
			
		output += rawText + "\n";
		return output;
	}
	
	static public Vector<RxAsset> EnumerateByType(string typeName)
	{
		Vector<RxAsset> output = new Vector<RxAsset>(0, false);
		RxAsset asset;
		string assetTypeName;
		// Compares each asset's GetClassName with typeName, so only exact class-name matches are
		// returned, in the table's enumeration order.
		IEnumerator items = PlayScript.Dynamic.GetValueEnumerator(s_assets);
		while (items.MoveNext())
		{
			asset = (RxAsset)PSConverter.UntypedToObject(items.Current);
			assetTypeName = asset.GetClassName();
			if (typeName == assetTypeName)
			{
				output.push(asset);
			}
		}
		return output;
	}
	}
}
