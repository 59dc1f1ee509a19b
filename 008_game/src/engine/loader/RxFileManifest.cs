/*
 * Loads hash-addressed manifests and uses them to find the CDN entry for a game file. Initialize
 * sets up a main manifest whose records map folder names to folder manifests. LoadMainManifest
 * must finish before LookupFile returns anything but null. LookupFile maps a path to its folder
 * through the supplied path function and loads that folder's manifest on first use. Callbacks that
 * arrive while the folder manifest is loading wait in s_requests and are all answered when it
 * finishes. Delete resets all the shared static state.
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
using System.Collections;
using _root;
using _AS3_RxFileManifest_162;

namespace engine.loader
{
	public class RxFileManifest : RxFileManifestEntry
	{
		public RxFileManifest(string hash, int size):base(hash, size)
		{

		}
		
		private static RxFileLoaderProfile manifestProfile = new RxFileLoaderProfile("manifest", 120, 5, true);
		private static object s_loaders = _root.Object_fn.Object();
		/// <summary>
		/// Maps a folder name to the LookupRequest list waiting on that folder's manifest; an entry
		/// exists only while that load is pending.
		/// </summary>
		private static object s_requests = _root.Object_fn.Object();
		
		public virtual object manifest
		{
			get
			{
				return m_manifest;
			}
		}
		
		public virtual bool isLoading
		{
			get
			{
				// True from the start of Load until its completion callback clears m_loader,
				// whether the load worked or not.
				return m_loader != null;
			}
		}
		
		private static bool s_isEnabled;
		private static string s_cdnPath;
		private static Delegate s_pathFunction;
		private static RxFileManifest s_mainManifest;
		private static bool s_mainManifestLoaded;
		public object m_manifest;
		public RxFileLoader m_loader;
		
		/// <summary>
		/// Both strings must be non-empty, or the system stays disabled and every lookup answers
		/// null; the main manifest gets size 0, so Load skips its length check.
		/// </summary>
		public static void Initialize(string cdnPath, string mainManifestHash, Delegate pathFunction)
		{
			if (PSConverter.ToBoolean(cdnPath) && PSConverter.ToBoolean(mainManifestHash))
			{
				s_isEnabled = true;
				s_cdnPath = _root.String.toLowerCase(cdnPath);
				s_pathFunction = pathFunction;
				s_mainManifest = new RxFileManifest(mainManifestHash, 0);
			}
		}
		
		public static void LoadMainManifest(Delegate callback)
		{
			if (s_isEnabled)
			{
				// When Load succeeds, s_mainManifestLoaded is set before the callback runs.
				s_mainManifest.Load("main.mf", callback, true);
			}
			else
			{
				// With the system disabled, the callback runs at once, inside this call.
				callback.DynamicInvoke();
			}
		}
		
		/// <summary>
		/// Also true while the main manifest is still loading, because the flag is only set when a
		/// load succeeds.
		/// </summary>
		public static bool LoadFailed()
		{
			return s_isEnabled && !s_mainManifestLoaded;
		}
		
		public static string GetCDNPath()
		{
			return s_cdnPath;
		}
		
		public static void Delete()
		{
			s_mainManifest = null;
			s_mainManifestLoaded = false;
			s_pathFunction = null;
			s_loaders = _root.Object_fn.Object();
			s_requests = _root.Object_fn.Object();
			s_isEnabled = false;
		}
		
		public static bool IsEnabled()
		{
			return s_isEnabled;
		}
		
		public static void LookupFile(string path, Delegate callback)
		{
			if (s_isEnabled && s_mainManifestLoaded)
			{
				// The path function turns a file path into the key of its folder in the main
				// manifest.
				string folderName = PSConverter.ImplicitToString(s_pathFunction.DynamicInvoke(path));
				RxFileManifest folderManifest = ((dynamic)s_mainManifest.manifest)[folderName];
				if (folderManifest != null)
				{
					// An unloaded folder manifest means the request must be queued, not answered
					// now.
					if (!PSConverter.ToBoolean(folderManifest.manifest))
					{
						Vector<LookupRequest> requestList = ((dynamic)s_requests)[folderName];
						if (requestList == null)
						{
							requestList = new Vector<LookupRequest>();
							((dynamic)s_requests)[folderName] = requestList;
						}
						
						requestList.push(new LookupRequest(path, callback));
						
						// Only the first queued request starts the load; later ones join the list
						// and are answered by the same completion.
						if (!folderManifest.isLoading)
						{
							folderManifest.Load(folderName, (Action)delegate()
													{
														foreach (LookupRequest request in ((dynamic)s_requests)[folderName])
														{
															// After a failed load, manifest is still null, so
															// every waiting callback gets null; the list is then
															// removed, and the next lookup starts a new load.
															RxFileManifestEntry entry = folderManifest.manifest != null ? ((dynamic)folderManifest.manifest)[request.m_path] : null;
															request.m_callback.DynamicInvoke(entry);
														}
														
														PlayScript.Support.Delete(s_requests, folderName);
													}, 
												false);
						}
					}
					else
					{
						// The folder manifest is already in memory, so the callback runs inside
						// this call.
						RxFileManifestEntry manifestFile = ((dynamic)folderManifest.m_manifest)[path];
						callback.DynamicInvoke(manifestFile);
					}
				}
				else
				{
					RxLog.Error("RxFileManifest: Unable to locate manifest for path", _root.Object_fn.Object(new string[] { "url", "folderName" }, new object[] { path, folderName }));
					callback.DynamicInvoke((object)null);
				}
			}
			else
			{
				callback.DynamicInvoke((object)null);
			}
		}
		
		public virtual void Load(string folderName, Delegate callback, bool isMainManifest)
		{
			m_loader = new RxFileLoader(folderName);

			bool resolved = false;
			// A hash found in the local precache is read from that copy; any other hash is fetched
			// from the CDN path plus the hash.
			if (RxFileResolver.IsInCDNPreCache(m_hash))
			{
				m_loader.ManualResolve(folderName + " (manifest)", RxFileResolver.GetCDNPreCacheName(m_hash), (int)m_size, RxFileResolver.precacheProfile);
				resolved = true;
			}
			if (!resolved)
			{
				m_loader.ManualResolve(folderName + " (manifest)", s_cdnPath + m_hash, (int)m_size, RxFileResolver.cdnProfile);
			}
			
			m_loader.Queue(0, new Action<flash.utils.ByteArray>(delegate(flash.utils.ByteArray data)
			{
				if (data != null)
				{
					// A size of 0 skips the check; otherwise the byte count must match exactly, or
					// nothing is parsed.
					if (m_size == 0 || data.length == m_size)
					{
						RxSPF.Work3(data);
						if (data.length > 0)
						{
							m_manifest = _root.Object_fn.Object();
							// Each record is one length byte L, L bytes of path, a 20-byte hash
							// and a 4-byte size, so a 5-character path takes 30 bytes.
							// Main-manifest records become RxFileManifest objects that can be
							// loaded later.
							while (data.bytesAvailable > 0)
							{
								var l = data.readUnsignedByte();
								string path = data.readUTFBytes(l);
								string hash = data.readUTFBytes(20);
								uint size = data.readUnsignedInt();
								
								if (isMainManifest)
								{
									((dynamic)m_manifest)[path] = new RxFileManifest(hash, (int)size);
								}
								else
								{
									((dynamic)m_manifest)[path] = new RxFileManifestEntry(hash, (int)size);
								}
							}
							
							if (isMainManifest)
							{
								s_mainManifestLoaded = true;
							}
							
							data.clear();
						}
						else
						{
							RxLog.Error("RxFileManifest: manifest decompression failed", _root.Object_fn.Object(new string[] { "folderName" }, new object[] { folderName }));
						}
					}
					else
					{
						RxLog.Error("RxFileManifest: file size mismatch", _root.Object_fn.Object(new string[] { "folderName", "size", "length" }, new object[] { folderName, m_size, data.length }));
					}
				}
				else
				{
					RxLog.Error("RxFileManifest: failed to load", _root.Object_fn.Object(new string[] { "folderName" }, new object[] { folderName }));
				}
				
				// Cleared before the callback in every case, so isLoading is false by the time
				// waiting lookups run.
				m_loader = null;
				callback.DynamicInvoke();
			}));
		}
	}
}
