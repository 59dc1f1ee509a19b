/*
 * Keeps a static registry of every live GPU resource, grouped by resource type, and tracks
 * per-type counts and memory totals for diagnostics. Each subclass reports its type through
 * GetResourceTypeIdentifier. The constructor adds the object to its type's list, and Delete
 * removes it. Subclasses call IncrementResourceCount, DecrementResourceCount or AddResource and
 * RemoveResource when they actually create or free GPU objects, so the counts can differ from list
 * membership. RecreateAllResources walks the lists and asks each object to rebuild itself. When an
 * object reports failure, its URL is passed to the asset layer for a refresh.
 */
using System;
using System.Runtime.CompilerServices;
using away3d;
using engine.asset;
using engine.core;
using PlayScript;
using _root;

namespace engine.graphics.resources
{
	
	public class RxGPUResource : RxRefCountedObject
	{
		public const int RESOURCE_TYPE_GPU_TEXTURE_2D = 0;
		public const int RESOURCE_TYPE_GPU_TEXTURE_CUBE = 1;
		public const int RESOURCE_TYPE_GPU_VERTEX_BUFFER = 2;
		public const int RESOURCE_TYPE_GPU_INDEX_BUFFER = 3;
		public const int RESOURCE_TYPE_GPU_SHADER_PROGRAM = 4;
		public const int NUM_RESOURCE_TYPES = 5;
		/// <summary>
		/// Indexed by the RESOURCE_TYPE_* constants, so the order must match them: GetSummary,
		/// GetResourceList and GetClassNameForResourceType all look names up by type index.
		/// </summary>
		private static readonly Vector<string> s_resourceTypeNames = Vector_fn.Vector<string>(new string[] {
		     "RxGPUTexture2D",
		     "RxGPUTextureCube",
		     "RxGPUVertexBuffer",
		     "RxGPUIndexBuffer",
		     "RxGPUShaderProgram"
		});
		
		public const uint MAX_RESOURCES = 4096;
		
		/// <summary>
		/// Fixed-length vectors with one slot per resource type; the per-type lists are created
		/// lazily by the constructor, so a slot stays null until the first object of that type is
		/// built.
		/// </summary>
		protected static Vector<Vector<RxGPUResource>> s_allResources = new Vector<Vector<RxGPUResource>>(RESOURCE_TYPE_GPU_SHADER_PROGRAM + 1, true);
		protected static Vector<int> s_resourceCount = new Vector<int>(RESOURCE_TYPE_GPU_SHADER_PROGRAM + 1, true);
		protected static Vector<int> s_resourceMemory = new Vector<int>(RESOURCE_TYPE_GPU_SHADER_PROGRAM + 1, true);
		/// <summary>
		/// Grows by one per constructed resource and is never reset, so identifiers are unique and
		/// ordered by creation time.
		/// </summary>
		private static uint s_nextIdentifier;
		private static string s_leakList = string.Empty;
		/// <summary>
		/// Zero until the first DetectLeaks call, which records s_nextIdentifier as the baseline;
		/// later calls report every resource created at or after it.
		/// </summary>
		private static uint s_leakIdentifier;
		
		protected bool m_ready;
		protected string m_url;
		protected uint m_size;
		protected uint m_identifier;
		
		public RxGPUResource() : base()
		{
			// The virtual call dispatches to the subclass override even during base construction,
			// so overrides must return their constant without relying on subclass fields.
			int resourceType = this.GetResourceTypeIdentifier();
			var resourcesArray = s_allResources[resourceType];
			if (resourcesArray == null) {
				resourcesArray = new Vector<RxGPUResource>(0, false);
				s_allResources[resourceType] = resourcesArray;
			}
			
			resourcesArray.push(this);
			m_identifier = s_nextIdentifier++;
		}
		
		/// <summary>
		/// Adds the new reference before releasing the old one, so passing the same resource as
		/// both keeps its count from touching zero in between; the result is meant to be assigned
		/// back to the holder's field.
		/// </summary>
		public static RxGPUResource ChangeRefs(RxGPUResource oldResource, RxGPUResource newResource)
		{
			if (newResource != null) {
				newResource.AddReference();
			}
			if (oldResource != null) {
				oldResource.Release();
			}
			return newResource;
		}
		
		/// <summary>
		/// Returns the live shared vectors rather than copies, so callers see later updates and can
		/// change the totals.
		/// </summary>
		public static Vector<int> GetResourceCount()
		{
			return s_resourceCount;
		}
		
		public static Vector<int> GetResourceMemory()
		{
			return s_resourceMemory;
		}
		
		public static string GetClassNameForResourceType(int resourceType)
		{
			return s_resourceTypeNames[resourceType];
		}
		
		public static void RecreateAllResources(Stage3DProxy stage3DProxy)
		{
			for (int resourceType = 0; resourceType < s_allResources.length; resourceType++) {
				var resourcesArray = s_allResources[resourceType];
				if (resourcesArray == null) {
					continue;
				}
				foreach (var resource in resourcesArray) {
					if (!resource.Recreate(stage3DProxy)) {
						// A false return from Recreate means the resource could not rebuild
						// itself, so the asset behind its URL is refreshed instead.
						RxAssetGPUResource.Refresh(resource.GetUrl());
					}
				}
			}
		}
		
		public static string GetSummary()
		{
			string summary = string.Empty;
			// Runs over all five type slots, including ones with no list, and reports the counter
			// and memory totals rather than list membership.
			for (int resourceType = 0; resourceType < s_allResources.length; resourceType++) {
				summary += s_resourceTypeNames[resourceType] + " ";
				summary += s_resourceCount[resourceType] + " objects consume ";
				summary += RxSystemMemory.ToSizeString(s_resourceMemory[resourceType]) + "\n";
			}
			return summary;
		}
		
		public static string GetResourceList()
		{
			string list = string.Empty;
			for (int resourceType = 0; resourceType < s_allResources.length; resourceType++) {
				var resourcesArray = s_allResources[resourceType];
				if (resourcesArray == null) {
					continue;
				}
				foreach (var resource in resourcesArray) {
					list += s_resourceTypeNames[resourceType] + " " + resource.ToString() + "\n";
				}
			}
			return list;
		}
		
		public static void DetectLeaks()
		{
			// The first call only records the baseline and returns without touching s_leakList, so
			// GetLeaks stays empty until a second call.
			if (s_leakIdentifier == 0) {
				s_leakIdentifier = s_nextIdentifier;
				return;
			}
			string leaks = string.Empty;
			for (int resourceType = 0; resourceType < s_allResources.length; resourceType++) {
				var resourcesArray = s_allResources[resourceType];
				if (resourcesArray == null) {
					continue;
				}
				foreach (var resource in resourcesArray) {
					// Example: with a baseline of 10, resources 10 and 11 that are still in a list
					// are reported, and resource 9 is not.
					if (resource.m_identifier >= s_leakIdentifier) {
						leaks += "[" + resource.m_identifier + "] " + s_resourceTypeNames[resourceType] + " " + resource.ToString() + "\n";
					}
				}
			}
			s_leakList = leaks;
		}
		
		public static string GetLeaks()
		{
			return s_leakList;
		}
		
		public virtual void Invalidate()
		{
			m_ready = false;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining), _root.Inline]
		public virtual bool IsReady()
		{
			return m_ready;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining), _root.Inline]
		public virtual uint GetSize()
		{
			return m_size;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining), _root.Inline]
		public virtual string GetUrl()
		{
			return m_url;
		}
		
		public virtual int GetResourceTypeIdentifier()
		{
			throw new RxAbstractMethodError();
		}
		
		public virtual bool Recreate(Stage3DProxy stage3DProxy)
		{
			throw new RxAbstractMethodError();
		}
		
		protected override void Delete()
		{
			int resourceType = this.GetResourceTypeIdentifier();
			var resourcesArray = s_allResources[resourceType];
			if (resourcesArray != null) {
				// Swap-remove: the last element is popped and moved into the freed slot. For
				// [A,B,C], deleting A gives [C,B]. Deleting C pops it, finds the index equal to
				// the new length 2, and writes nothing. List order therefore does not follow
				// creation order.
				int index = resourcesArray.indexOf(this);
				if (index != -1) {
					var resource = resourcesArray.pop();
					if (index != resourcesArray.length) {
						resourcesArray[index] = resource;
					}
				}
			}
			// Only clears state; the counters are not adjusted here, so subclasses must have
			// decremented them through their own release paths.
			this.m_ready = false;
			this.m_size = 0;
			this.m_url = null;
		}
		
		protected virtual bool IsResourceLimitReached()
		{
			int resourceType = this.GetResourceTypeIdentifier();
			int count = s_resourceCount[resourceType];
			// MAX_RESOURCES is 4096 per type; once a type's live count reaches it, callers are
			// expected to skip creating the GPU object.
			if (count >= MAX_RESOURCES) {
				RxLog.Error("RxGPUResource: Resource limit reached", _root.Object_fn.Object(new string[] { "resourceType" }, new object[] { resourceType }));
				return true;
			}
			return false;
		}
		
		protected virtual void IncrementResourceCount()
		{
			int resourceType = this.GetResourceTypeIdentifier();
			s_resourceCount[resourceType] = s_resourceCount[resourceType] + 1;
		}
		
		protected virtual void DecrementResourceCount()
		{
			int resourceType = this.GetResourceTypeIdentifier();
			s_resourceCount[resourceType] = s_resourceCount[resourceType] - 1;
			if (s_resourceCount[resourceType] < 0) {
				RxLog.Error("RxGPUResource: Resource counter underflow", _root.Object_fn.Object(new string[] { "resourceType" }, new object[] { resourceType }));
			}
		}
		
		/// <summary>
		/// Takes a signed delta: AddResource passes +m_size and RemoveResource passes -m_size, so a
		/// 1024-byte resource adds 1024 and later subtracts 1024, and the total should return to
		/// its earlier value.
		/// </summary>
		protected virtual void UpdateResourceSize(int size)
		{
			int resourceType = this.GetResourceTypeIdentifier();
			s_resourceMemory[resourceType] = s_resourceMemory[resourceType] + size;
			if (s_resourceMemory[resourceType] < 0) {
				RxLog.Error("RxGPUResource: Resource size underflow", _root.Object_fn.Object(new string[] { "resourceType" }, new object[] { resourceType }));
			}
		}
		
		protected virtual void AddResource()
		{
			IncrementResourceCount();
			UpdateResourceSize((int)m_size);
		}
		
		protected virtual void RemoveResource()
		{
			DecrementResourceCount();
			UpdateResourceSize(-(int)m_size);
		}
		
		protected virtual string ToString()
		{
			throw new RxAbstractMethodError();
		}
		
	}
	
}
