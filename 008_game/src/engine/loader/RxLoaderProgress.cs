/*
 * Logging helpers for named loading stages. Start and Finish log only names beginning with
 * "Loading", which every constant here does. Update is meant to be called repeatedly and only
 * counts calls between checks. At each check it prints the inProgress map when changeCounter has
 * changed since the last print.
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

namespace engine.loader
{
	public class RxLoaderProgress : _root.Object
	{
		public const string LOADING_FILESYSTEM = "LoadingFilesystem";
		public const string LOADING_PACKAGE_PARAMETERS = "LoadingPackageParameters";
		public const string LOADING_USER_PARAMETERS = "LoadingUserParameters";
		public const string LOADING_STORE_LOGIN = "LoadingStoreLogin";
		public const string LOADING_REACHABLE = "LoadingReachable";
		public const string LOADING_CANVAS_LOGIN = "LoadingCanvasLogin";
		public const string LOADING_TARGET_PARAMETERS = "LoadingTargetParameters";
		public const string LOADING_MAIN_MANIFEST = "LoadingMainManifest";
		public const string LOADING_CLIENT_VARS = "LoadingClientVars";
		public const string LOADING_BUNDLES = "LoadingBundles";
		public const string LOADING_GLOBAL_DATA = "LoadingGlobalData";
		public const string LOADING_LOCALE = "LoadingLocale";
		public const string LOADING_SELECT_MAP = "LoadingSelectMap";
		public const string LOADING_UI_ASSETS = "LoadingUIAssets";
		public const string LOADING_MAP_INFO = "LoadingMapInfo";
		public const string LOADING_MAP_ASSETS = "LoadingMapAssets";
		public const string LOADING_LOCAL_HERO = "LoadingLocalHero";
		public const string LOADING_ITEMS = "LoadingItems";
		public const string LOADING_SPAWNERS = "LoadingSpawners";
		public const string LOADING_TERRAIN = "LoadingTerrain";
		
		public RxLoaderProgress()
		{
		}
		
		private static object inProgress = _root.Object_fn.Object();
		
		public static void Start(string name)
		{
			// The prefix test is case-sensitive.
			if (_root.String.indexOf(name, "Loading", 0.0) == 0)
			{
				RxLog.Info("Start: " + name);
			}
		}
		
		public static void Tag(string name, string tag)
		{
		}
		
		public static void Finish(string name)
		{
			var isLoading = _root.String.indexOf(name, "Loading", 0.0) == 0;
			if (isLoading)
			{
				RxLog.Info("Finished: " + name);
			}
		}
		
		private const int CHECK_FREQUENCY = 1200;
		/// <summary>
		/// Starting at 1200 and running the check when the count drops below zero means it fires on
		/// the 1201st call, and every 1201 calls after that.
		/// </summary>
		static int nextCheckCounter = CHECK_FREQUENCY;
		static int changeCounter = 0;
		/// <summary>
		/// Starting at -1 against a changeCounter of 0, so the first check always prints; later
		/// checks print only after changeCounter changes.
		/// </summary>
		static int printedChangeCounter = -1;
		
		public static void Update()
		{
			nextCheckCounter--;
			if (nextCheckCounter < 0)
			{
				nextCheckCounter = CHECK_FREQUENCY;
				if (changeCounter != printedChangeCounter)
				{
					printedChangeCounter = changeCounter;
					var allClear = true;
					IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(inProgress);
					while (keys.MoveNext())
					{
						string key = PSConverter.ToString(keys.Current);
						allClear = false;
						dynamic value = ((dynamic)inProgress)[key];
						// A non-empty value is bracketed before the key, e.g. value "x" and key
						// "LoadingItems" print "[x] LoadingItems".
						if (value.length > 0)
						{
							value = "[" + value + "] ";
						}
						var text = value + key + "\n";
						Console.WriteLine(text);
					}
					// Any key still present at a check counts as a possible stall.
					if (!allClear)
					{
						Console.WriteLine("Progress Stalled?");
					}
				}
			}
		}
	}
}
