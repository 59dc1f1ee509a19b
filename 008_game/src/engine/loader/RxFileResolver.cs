/*
 * Turns a local asset path into a resolved location plus a loader profile, then signals through a
 * callback. Resolve tries these in order. An "http" path is used as given. On iOS or Android,
 * unless package search is disabled, a file bundled under "assets/" is used if it exists.
 * Otherwise the path goes through RxFileManifest.LookupFile, and the result is either a precached
 * copy or a CDN URL built from the hash. Initialize fills the static set of precached hashes from
 * the precache folder listing.
 */
using engine.core;
using flash.display;
using flash.events;
using flash.filters;
using flash.geom;
using flash.media;
using flash.system;
using flash.text;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using _root;
using flash.filesystem;

namespace engine.loader
{
	public class RxFileResolver : _root.Object
	{
		public RxFileResolver(string localPath)
		{
			m_localPath = localPath;
		}
		
		public virtual string localPath
		{
			get
			{
				return m_localPath;
			}
		}
		
		public virtual string resolvedPath
		{
			get
			{
				return m_resolvedPath;
			}
		}
		
		public virtual RxFileLoaderProfile profile
		{
			get
			{
				return m_profile;
			}
		}
		
		public virtual int expectedSize
		{
			get
			{
				return m_expectedSize;
			}
		}
		
		public static void Initialize(string localAssetsPath)
		{
			s_localAssetsPath = localAssetsPath;
			
			// The trailing "/" is sliced off the prefix to name the folder itself.
			var folder = new File(_root.String.slice(s_precache_prefix, 0, -1));
			var list = folder.getDirectoryListing();
			int prefixLen = s_precache_prefix.Length;
			foreach (File item in list)
			{
				var path = item.nativePath;
				// Names too short to hold the prefix plus the four-character ".dat" suffix are
				// skipped.
				if (path.Length < prefixLen + 4)
					continue;

				// The key is the characters after the prefix length and before the last four,
				// matching what GetCDNPreCacheName adds around a hash.
				var hash = _root.String.slice(path, prefixLen, -4);
				((dynamic)s_precached)[hash] = true;
			}
		}
		
		public static void SetContentHost(string host)
		{
			s_contentHost = host;
		}
		
		public static string GetContentHost()
		{
			return s_contentHost;
		}
		
		public static void DisablePackageSearch()
		{
			s_disablePackageSearch = true;
		}
		
		/// <summary>
		/// Sets the result directly, skipping any lookup, and invokes no callback.
		/// </summary>
		public virtual void ManualResolve(string resolvedPath, int size, RxFileLoaderProfile profile)
		{
			m_resolvedPath = resolvedPath;
			m_expectedSize = size;
			m_profile = profile;
		}
		
		/// <summary>
		/// The callback runs on every branch, including "not found"; it may run inside this call or
		/// later, once a manifest load completes.
		/// </summary>
		public virtual void Resolve(Delegate callback)
		{
			m_callback = callback;
			if (_root.String.indexOf(m_localPath, "http", 0.0) == 0)
			{
				m_resolvedPath = m_localPath;
				m_profile = httpProfile;
				m_callback.DynamicInvoke();
			}
			else if (!s_disablePackageSearch)
			{
				var os = Capabilities.os;
				if (_root.String.indexOf(os, "iPhone", 0.0) == 0 ||
				    _root.String.indexOf(os, "iOS", 0.0) == 0 ||
				    _root.String.indexOf(os, "Android", 0.0) == 0)
				{
					// The shared s_mobileFile is reused, and its url is overwritten here and in
					// IsInCDNPreCache.
					s_mobileFile.url = "assets/" + m_localPath;
					if (s_mobileFile.exists)
					{
						m_resolvedPath = s_mobileFile.url;
						m_profile = packageProfile;
						m_callback.DynamicInvoke();
					}
					else
					{
						RxFileManifest.LookupFile(m_localPath, new Action<RxFileManifestEntry>(OnCDNManifestResolved));
					}
				}
				else
				{
					RxFileManifest.LookupFile(m_localPath, new Action<RxFileManifestEntry>(OnCDNManifestResolved));
				}
			}
			else
			{
				RxFileManifest.LookupFile(m_localPath, new Action<RxFileManifestEntry>(OnCDNManifestResolved));
			}
		}
		
		/// <summary>
		/// A precached file gets no expected size; a CDN file takes its size from the manifest
		/// entry.
		/// </summary>
		void OnCDNManifestResolved(RxFileManifestEntry manifestFile)
		{
			if (manifestFile != null)
			{
				if (IsInCDNPreCache(manifestFile.hash))
				{
					m_resolvedPath = GetCDNPreCacheName(manifestFile.hash);
					m_profile = precacheProfile;
					m_callback.DynamicInvoke();
				}
				else
				{
					m_resolvedPath = RxFileManifest.GetCDNPath() + manifestFile.hash;
					m_expectedSize = (int)manifestFile.size;
					m_profile = cdnProfile;
					m_callback.DynamicInvoke();
				}
			}
			else
			{
				RxLog.Error("RxFileResolver: File not found", _root.Object_fn.Object(new string[] { "url" }, new object[] { m_localPath }));
				// The callback still runs and m_resolvedPath is not assigned here, so the caller
				// must check it.
				m_callback.DynamicInvoke();
			}
		}
		
		public static RxFileLoaderProfile cdnProfile = new RxFileLoaderProfile("cdn", 60, 10, true);
		public static RxFileLoaderProfile packageProfile = new RxFileLoaderProfile("package", 0, 3, false);
		public static RxFileLoaderProfile precacheProfile = new RxFileLoaderProfile("precache", 0, 3, false);
		public static RxFileLoaderProfile desktopProfile = new RxFileLoaderProfile("desktop", 0, 1, false);
		private static RxFileLoaderProfile httpProfile = new RxFileLoaderProfile("http", 5, 0, false);
		
		private const string s_precache_prefix = "cdn-precache/";
		private const string s_precache_suffix = ".dat";
		private static string s_localAssetsPath;
		private static object s_precached = _root.Object_fn.Object();
		private static File s_mobileFile = new File();
		private static string s_contentHost;
		private static bool s_disablePackageSearch;
		
		/// <summary>
		/// Always false on platforms other than iOS and Android, so those platforms always use the
		/// CDN; also false for every hash if Initialize was not called.
		/// </summary>
		public static bool IsInCDNPreCache(string hash)
		{
			var os = Capabilities.os;
			if (_root.String.indexOf(os, "iPhone", 0.0) == 0 ||
				_root.String.indexOf(os, "iOS", 0.0) == 0 ||
			    _root.String.indexOf(os, "Android", 0.0) == 0)
			{
				s_mobileFile.url = GetCDNPreCacheName(hash);
				return PlayScript.Dynamic.hasOwnProperty(s_precached, hash);
			}
			
			return false;
		}
		
		/// <summary>
		/// E.g. a hash "h" maps to "cdn-precache/h.dat".
		/// </summary>
		public static string GetCDNPreCacheName(string hash)
		{
			return s_precache_prefix + hash + s_precache_suffix;
		}
		
		private Delegate m_callback;
		private string m_localPath;
		private string m_resolvedPath;
		private int m_expectedSize;
		private RxFileLoaderProfile m_profile;
	}
}
