/*
 * Loads an XML sound table into named suites of mappings, and plays a randomly picked option of a
 * mapping on a new channel. Load reuses the shared instance, which the constructor sets, and
 * queues the file. Parse then fills m_mappings and the list of global suites, which _lookupMapping
 * searches when the named suite lacks the mapping. _Play checks each request against the launch
 * flags, a per-mapping limit and priority caps on the number of sounds playing. It then loads the
 * asset, caches it by URL and starts playback once the asset is ready, updating static counters
 * shared by every table.
 */
using System;
using System.Collections.Generic;
using PlayScript;
using PlayScript.DynamicRuntime;

using Dynamic = PlayScript.Dynamic;

using flash._classes;

using engine.core;
using engine.math;
using engine.sound;
using flash.utils;
using engine.asset;

namespace engine.sound
{
	public class RxSoundTable : RxAssetXML
	{
		/// <summary>
		/// Caps compared with s_numPlaying in _Play: a low-priority mapping is refused once 8
		/// sounds play, a normal one at 20, and a high one never.
		/// </summary>
		private const int LOW_PRIORITY_CAP = 8;
		private const int NORMAL_PRIORITY_CAP = 20;
		
		public static RxSoundTable instance;
		
		/// <summary>
		/// Used as both the folder name and the file extension of every sound URL except type 3, so
		/// it must be set before any such play.
		/// </summary>
		private static string s_soundFileFormat;
		private static int s_numPlaying = 0;
		private static int s_peakNumPlaying = 0;
		/// <summary>
		/// Number of channels currently playing per mapping name. It is keyed by name only, so two
		/// suites holding the same mapping name share one limit.
		/// </summary>
		private static dynamic s_playingMappings = _root.Object_fn.Object();
		
		private bool m_disableSounds;
		private bool m_disableMusic;
		private bool m_enableLogging;
		private dynamic m_mappings = _root.Object_fn.Object();
		private _root.Vector<string> m_globalSuites = new _root.Vector<string>(0u, false);
		/// <summary>
		/// One asset per URL. Each holds an extra reference that keeps it loaded between plays
		/// until UnloadAllSoundAssets releases it.
		/// </summary>
		private dynamic m_assetCache = _root.Object_fn.Object();
		
		/// <summary>
		/// Each construction replaces the shared instance, so the static Play goes to the most
		/// recently built table.
		/// </summary>
		public RxSoundTable() {
			instance = this;
			m_disableSounds = RxLaunchParameters.GetBoolean("disableSounds");
			m_disableMusic = RxLaunchParameters.GetBoolean("disableMusic");
			m_enableLogging = RxLaunchParameters.GetBoolean("enableSoundLogging");
			
		}
		
		public static void SetSoundFileFormat(string format)
		{
			RxSoundTable.s_soundFileFormat = format;
		}
		
		public static int GetNumPlaying()
		{
			return s_numPlaying;
		}
		
		public static int GetPeakPlaying()
		{
			return s_peakNumPlaying;
		}
		
		/// <summary>
		/// A new table is created only when none exists yet; otherwise the URL is queued on the
		/// existing one.
		/// </summary>
		public static RxSoundTable Load(string url)
		{
			RxSoundTable table = instance;
			RxSoundTable rxSoundTable = table != null ? table : new RxSoundTable();
			rxSoundTable.Queue(url, 3);
			return rxSoundTable;
		}
		
		/// <summary>
		/// Returns null when no table has been constructed.
		/// </summary>
		public static RxSoundChannel Play(string suiteName, string mappingName, int type = 0, RxVector4 position = null, Delegate startedCallback = null, Delegate finishedCallback = null)
		{
			if(instance != null)
				return instance._Play(suiteName, mappingName, type, position, startedCallback, finishedCallback);
			
			return null;
		}
		
		/// <summary>
		/// Drops the reference each cached asset got when it was first cached, then starts an empty
		/// cache.
		/// </summary>
		public virtual void UnloadAllSoundAssets()
		{
			System.Collections.IEnumerator values = Dynamic.GetValueEnumerator(m_assetCache);
			while (values.MoveNext())
			{
				var asset = (RxSoundAsset)values.Current;
				asset.Unload();
			}
			m_assetCache = _root.Object_fn.Object();
			
		}
		
		/// <summary>
		/// The root may hold only 'global' children, whose suite attribute names a fallback suite,
		/// and 'suite' children, whose name attribute keys a table of mappings. A repeated mapping
		/// name overwrites the earlier one, and a repeated suite name replaces the whole suite. Any
		/// other tag throws. The method returns true even when there is no root node.
		/// </summary>
		override protected bool Parse(ByteArray data, int size)
		{
			base.Parse(data, size);
			
			var rootNode = GetXMLNode();
			if(rootNode != null)
			{
				foreach (dynamic node in rootNode.GetChildren())
				{
					if(node.GetTag() == "global")
					{
						string suiteName = node.GetAttributes().suite;
						m_globalSuites.push(suiteName);
					}
					else if(node.GetTag() == "suite")
					{
						string suiteName = node.GetAttributes().name;
						dynamic mappings = _root.Object_fn.Object();
						
						foreach (dynamic mapping in node.GetChildren())
						{
							string mappingName = mapping.GetAttributes().name;
							mappings[ mappingName ] = mapping;
						}
						
						m_mappings[ suiteName ] = mappings;
					}
					else
					{
						throw _root.Error_fn.Error(new RxException("RxSoundTable: Unknown element in soundtable.xml", _root.Object_fn.Object(new string[]{"tag"}, new object[]{node.GetTag()}), null));
					}
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// After this, _lookupMapping finds m_mappings null, so every play logs a warning and
		/// returns null.
		/// </summary>
		override protected void Delete()
		{
			base.Delete();
			m_mappings = null;
			m_globalSuites = null;
		}
		
		private RxSoundChannel _Play(string suiteName, string mappingName, int type, RxVector4 position, Delegate startedCallback, Delegate finishedCallback)
		{
			
			// Type 0 is gated by the disableSounds flag; every other type is gated by
			// disableMusic.
			if(type == 0)
			{
				if(m_disableSounds)
					return null;
			}
			else
			{
				if(m_disableMusic)
					return null;
			}
			
			RxXMLNode mapping = _lookupMapping(suiteName, mappingName);
			if(mapping != null)
			{
				dynamic mappingAttributes = mapping.GetAttributes();
				_root.Vector<RxXMLNode> options = mapping.GetChildren();
				
				if(options != null)
				{
					// Without a limit attribute, at most one channel per mapping name plays at a
					// time.
					int limit = 1;
					if(Dynamic.hasOwnProperty(mappingAttributes, "limit"))
						limit = mappingAttributes.limit;
					
					if(!Dynamic.hasOwnProperty(s_playingMappings, mappingName))
						s_playingMappings[mappingName] = 0;
					
					if(s_playingMappings[mappingName] < limit)
					{
						bool priorityAborted;
						int priority;
						// A missing or unknown priority falls to the default case and counts as
						// normal.
						switch((string)mappingAttributes.priority)
						{
						case "low":
							priorityAborted = s_numPlaying >= LOW_PRIORITY_CAP;
							priority = 0;
							break;
						
						case "high":
							priorityAborted = false;
							priority = 2;
							break;
						
						default:
							priorityAborted = s_numPlaying >= NORMAL_PRIORITY_CAP;
							priority = 1;
							break;
						}
						
						double volume = 1.0;
						if(Dynamic.hasOwnProperty(mappingAttributes, "volume"))
							volume = mappingAttributes.volume;
						
						// A volume of zero or less, or a mapping with no options, yields null with
						// no warning.
						if(!priorityAborted && volume > 0 && options.length > 0)
						{
							RxXMLNode option = null;
							
							// Weighted pick. With three options and no chance attributes, each
							// weighs 1/3; a rand of 0.5 passes the first bound, 0.333, and stops
							// at the second, 0.667. If explicit chances add up to less than 1, a
							// rand above the sum picks nothing and null is returned.
							double rand = _root.Math.random();
							double val = 0;
							foreach (RxXMLNode node in options)
							{
								dynamic nodeAttributes = node.GetAttributes();
								
								double chance = 1.0 / options.length;
								if(Dynamic.hasOwnProperty(nodeAttributes, "chance"))
									chance = nodeAttributes.chance;
								
								val += chance;
								if(rand < val)
								{
									option = node;
									break;
								}
							}
							
							if(option != null)
							{
								string url;
								// Type 3 always loads an mp3, whatever s_soundFileFormat holds.
								if(type == 3)
									url = "sounds/mp3/" + ((dynamic)option.GetAttributes()).url + ".mp3";
								else
									url = "sounds/" + s_soundFileFormat + "/" + ((dynamic)option.GetAttributes()).url + "." + s_soundFileFormat;
								
								// The channel is returned right away, before the asset is ready.
								// The counters, logging and started callback happen later, inside
								// OnReady.
								var channel = new RxSoundChannel(type, priority);
								var asset = RxSoundAsset.Load(url, 2, type);
								// Only the first load of a URL is cached and given the extra
								// reference.
								if(!Dynamic.hasOwnProperty(m_assetCache, url))
								{
									m_assetCache[url] = asset;
									asset.AddReference();
								}
								
								asset.OnReady(() =>
								{
									flash.media.Sound s = asset.GetSound();
									if(s != null)
									{
										int loops = PSConverter.ToInt(mappingAttributes.loops);
										bool playSuccessful = false;
										// The finished delegate captures playSuccessful, so it
										// sees the value assigned from Play's return.
										playSuccessful = channel.Play(s, volume, 0, loops, position, new Action(delegate()
										{
											// Undoes the increments made when playback succeeded
											// (a failed play calls back inside Play, before any),
											// then drops this play's hold on the asset.
											if(playSuccessful)
											{
												s_numPlaying--;
												s_playingMappings[mappingName] = s_playingMappings[mappingName] - 1;
											}
											if(finishedCallback != null)
												((dynamic)finishedCallback)(channel);
											
											asset.Unload();
										}));
										
										if(playSuccessful)
										{
											s_numPlaying++;
											s_playingMappings[mappingName] = s_playingMappings[mappingName] + 1;
											
											if(s_numPlaying > s_peakNumPlaying)
												s_peakNumPlaying = s_numPlaying;
											
											if(m_enableLogging)
												RxCommandConsole.instance.Write("[" + s_numPlaying + "] Playing sound " + url + "\n");
											
											if(startedCallback != null)
												((dynamic)startedCallback)(channel);
										}
									}
									else
									{
										// With no sound, the counters stay unchanged, no callback
										// runs, and the channel already returned never plays.
										RxLog.Warning("RxSoundTable: Missing sound file", _root.Object_fn.Object(new string[]{"url"}, new object[]{url}));
									}
								});
								
								return channel;
							}
						}
					}
				}
			}
			
			return null;
		}
		
		
		
		/// <summary>
		/// The named suite is searched first, then each global suite in parse order; the first
		/// match wins. A null or empty name, or a deleted table, goes straight to the warning.
		/// </summary>
		private RxXMLNode _lookupMapping(string suiteName, string mappingName)
		{
			if(PSConverter.ToBoolean(suiteName) && PSConverter.ToBoolean(mappingName) && PSConverter.ToBoolean(m_mappings))
			{
				dynamic suite = m_mappings[suiteName];
				if(PSConverter.ToBoolean(suite))
				{
					RxXMLNode mapping = suite[mappingName];
					if(mapping != null)
						return mapping;
				}
				
				foreach (string global in m_globalSuites)
				{
					suite = m_mappings[global];
					if(PSConverter.ToBoolean(suite))
					{
						RxXMLNode mapping = suite[mappingName];
						if(mapping != null)
							return mapping;
					}
				}
			}
			
			RxLog.Warning("RxSoundTable: Sound mapping not found", _root.Object_fn.Object(new string[]{"suite", "mapping"}, new object[]{suiteName, mappingName}));
			return null;
		}
	}
}
