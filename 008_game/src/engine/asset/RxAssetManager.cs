using System;
using System.Reflection;
using engine.core;
using PlayScript.DynamicRuntime;
using _root;
using String = System.String;

namespace engine.asset
{
	/// <summary>
	/// Holds references to a set of assets on behalf of one owner, such as the current map, so
	/// they can all be released together. Each asset has a count of the references the manager
	/// holds; every reference held is one reference on the asset itself.
	/// </summary>
	public class RxAssetManager : _root.Object
	{
		/// <summary>
		/// Load priority of gameplay data (sequences, effects) loaded through a manager.
		/// </summary>
		public const int GAMEPLAY_DATA = RxAsset.PRIORITY_NORMAL;

		private class Entry
		{
			public RxAsset asset;
			public int references;
		}

		private string m_name;
		/// <summary>
		/// Entries by the url the asset was registered under.
		/// </summary>
		private object m_entries = Object_fn.Object();

		public RxAssetManager(String name) : base()
		{
			m_name = name;
		}

		/// <summary>
		/// Loads an asset through the static Load(url, priority, ...) of assetClass, passing args
		/// after the priority (missing ones take Load's defaults), and holds the reference the
		/// load returns. The asset is tied to this manager, so the assets it loads in turn are
		/// held here too.
		/// </summary>
		public virtual RxAsset LoadAsset(Type assetClass, String url, double priority = RxAsset.PRIORITY_NORMAL, params object[] args)
		{
			MethodInfo load = FindLoadMethod(assetClass);
			if (load == null)
			{
				RxLog.Error("RxAssetManager: asset class has no Load method", Object_fn.Object(new string[] { "manager", "class", "url" }, new object[] { m_name, assetClass != null ? assetClass.Name : null, url }));
				return null;
			}

			ParameterInfo[] parameters = load.GetParameters();
			object[] callArgs = new object[parameters.Length];
			int extra = args == null ? 0 : args.Length;
			for (int i = 0; i < parameters.Length; i++)
			{
				Type type = parameters[i].ParameterType;
				object value;
				if (i == 0)
				{
					value = url;
				}
				else if (i == 1)
				{
					value = priority;
				}
				else if (i - 2 < extra)
				{
					value = args[i - 2];
				}
				else if (parameters[i].HasDefaultValue)
				{
					callArgs[i] = parameters[i].DefaultValue;
					continue;
				}
				else
				{
					value = null;
				}
				callArgs[i] = PSConverter.ConvertTo(value, type);
			}

			RxAsset asset;
			try
			{
				asset = load.Invoke(null, callArgs) as RxAsset;
			}
			catch (TargetInvocationException exception)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException ?? exception).Throw();
				throw;
			}
			if (asset != null)
			{
				asset.SetAssetManager(this);
				Entry entry = GetOrCreateEntry(asset);
				entry.references++;
			}
			return asset;
		}

		/// <summary>
		/// The asset this manager holds for the url, or null.
		/// </summary>
		public virtual RxAsset GetAsset(String url)
		{
			Entry entry = PlayScript.Dynamic.GetIndex(m_entries, url) as Entry;
			return entry != null ? entry.asset : null;
		}

		/// <summary>
		/// Takes one more reference on the asset and holds it here.
		/// </summary>
		public virtual void AddAssetReference(RxAsset asset)
		{
			if (asset == null)
			{
				return;
			}
			Entry entry = GetOrCreateEntry(asset);
			entry.references++;
			asset.AddReference();
		}

		/// <summary>
		/// Gives back one reference this manager holds on the asset. An asset the manager holds no
		/// reference to is logged and left alone.
		/// </summary>
		public virtual void ReleaseAssetReference(RxAsset asset)
		{
			if (asset == null)
			{
				return;
			}
			string url = asset.GetURL();
			Entry entry = PlayScript.Dynamic.GetIndex(m_entries, url) as Entry;
			if (entry == null || entry.asset != asset || entry.references <= 0)
			{
				RxLog.Warning("RxAssetManager: releasing an asset the manager does not hold", Object_fn.Object(new string[] { "manager", "url" }, new object[] { m_name, url }));
				return;
			}
			entry.references--;
			if (entry.references == 0)
			{
				PlayScript.Support.Delete(m_entries, url);
			}
			asset.Unload();
		}

		/// <summary>
		/// Gives back every reference this manager holds; the manager is empty afterwards.
		/// </summary>
		public virtual void UnloadAssets()
		{
			object entries = m_entries;
			m_entries = Object_fn.Object();
			System.Collections.IEnumerator values = PlayScript.Dynamic.GetValueEnumerator(entries);
			while (values.MoveNext())
			{
				Entry entry = values.Current as Entry;
				if (entry == null)
				{
					continue;
				}
				for (int i = 0; i < entry.references; i++)
				{
					entry.asset.Unload();
				}
				entry.references = 0;
			}
		}

		private Entry GetOrCreateEntry(RxAsset asset)
		{
			string url = asset.GetURL();
			Entry entry = PlayScript.Dynamic.GetIndex(m_entries, url) as Entry;
			if (entry == null || entry.asset != asset)
			{
				entry = new Entry();
				entry.asset = asset;
				entry.references = 0;
				PlayScript.Dynamic.SetIndex(m_entries, url, entry);
			}
			return entry;
		}

		/// <summary>
		/// The class's own static Load, or the nearest one it inherits.
		/// </summary>
		private static MethodInfo FindLoadMethod(Type assetClass)
		{
			for (Type type = assetClass; type != null; type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
				{
					if (method.Name == "Load" && method.GetParameters().Length >= 2 && method.GetParameters()[0].ParameterType == typeof(string))
					{
						return method;
					}
				}
			}
			return null;
		}
	}
}
