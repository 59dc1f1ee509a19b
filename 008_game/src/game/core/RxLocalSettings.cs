/*
 * Reads and writes persistent client settings kept in a shared object under one fixed name. Reads
 * go through GetData. On first use it copies every key of the stored object into the static s_data
 * cache, and it serves all later reads from that cache. Each setter acquires the stored data,
 * writes the key, copies the value into the cache if the cache already exists, and then releases
 * the data. A key that was never written reads as false, 0 or null.
 */
using PlayScript;
using System.Collections;
using _root;

namespace game.core
{
	public class RxLocalSettings : Object
	{
		/// <summary>
		/// The methods below pass the same literal directly, so renaming the store means changing
		/// each of those calls as well as this constant.
		/// </summary>
		private const string SETTINGS_FILENAME = "ElraToSettings";
		
		/// <summary>
		/// These values are the property names stored on disk, so changing a value makes settings
		/// saved under the old name unreadable.
		/// </summary>
		public const string SETTING_SOUND_DISABLED = "soundDisabled";
		public const string SETTING_MUSIC_DISABLED = "musicDisabled";
		public const string SETTING_GRAPHICS_QUALITY = "graphicsQuality";
		public const string SETTING_GPU_SCORE = "gpuScore";
		public const string SETTING_CPU_SCORE = "cpuScore";
		public const string SETTING_PLAYER_BUFF_PANEL_OPEN = "playerBuffPanelOpen";
		public const string SETTING_MAP_ZOOM = "mapScaleToFit";
		public const string SETTING_AUTO_ATTACK = "autoAttack";
		public const string SETTING_AUTO_COUNTER_ATTACK = "counterAutoAttack";
		public const string SETTING_AUTO_GOLD_PICKUP = "autoGold";
		public const string SETTING_SHOW_WAYPOINTS = "showWaypoints";
		public const string SETTING_DISABLE_COMBAT_TEXT = "combatText";
		public const string SETTING_DISABLE_ENEMY_LIFE_BARS = "enemyLifeBars";
		public const string MOBILE_DEBUG_UI_ENABLED = "mobileDebugUi";
		public const string LAUNCH_WITH_3D_UI = "enable3dUI";
		public const string BLOCK_LIST = "blockList";
		public const string DISABLE_UNSUPPORTED_DEVICE_WARNING = "disableUnsupportedDeviceWarning";
		public const string DISABLE_OS_KNOWN_BUG_WARNING = "disableOSKnownBugWarning";
		public const string SETTING_OS_KNOWN_BUG_WARNING_VERSION = "knownBugVersion";
		public const string SETTING_TEXT_ABOVE_HEAD_ENABLED = "textAboveHead";
		public const string SETTING_AUTOPLAY_COLLECT_CONSUMABLES = "autoplayCollectConsumables";
		public const string SETTING_AUTOPLAY_COLLECT_EQUIPMENT = "autoplayCollectEquipment";
		public const string SETTING_AUTOPLAY_COLLECT_MATERIALS = "autoplayCollectMaterials";

		/// <summary>
		/// Null until the first GetData call. Setters update it only after it has been built;
		/// otherwise GetData picks up their writes when it copies the store.
		/// </summary>
		private static dynamic s_data;

		/// <summary>
		/// Returns false when the key is absent. The stored value is converted to bool at runtime.
		/// </summary>
		public static bool GetBoolean(string key)
		{
			dynamic d= GetData();
			bool value = false;
			if (d!=null && Dynamic.hasOwnProperty(d, key))
			{
				value = (d)[key];
			}
			return value;
		}
		
		/// <summary>
		/// Returns 0 when the key is absent.
		/// </summary>
		public static int GetInt(string key)
		{
			dynamic d = GetData();
			int value = 0;
			if (d != null && Dynamic.hasOwnProperty(d, key))
			{
				value = (d)[key];
			}
			return value;
		}
		
		/// <summary>
		/// Returns null when the key is absent.
		/// </summary>
		public static Array GetArray(string key)
		{
			dynamic d = GetData();
			Array value = null;
			if (d != null && Dynamic.hasOwnProperty(d, key))
			{
				value = (Array)(d)[key];
			}
			return value;
		}
		
		public static void SetArray(string key, Array value)
		{
			// If the shared data cannot be acquired, nothing is written and the cache is left
			// unchanged, so reads stay consistent with the store.
			dynamic data = engine.core.RxSharedObject.AcquireData("ElraToSettings", false);
			if (data != null)
			{
				data[key] = value;
				if (s_data != null)
				{
					s_data[key] = value;
				}
				engine.core.RxSharedObject.ReleaseData("ElraToSettings", null, 0, true);
			}
		}
		
		public static void SetBoolean(string key, bool value)
		{
			dynamic data = engine.core.RxSharedObject.AcquireData("ElraToSettings", false);
			if (data != null)
			{
				data[key] = value;
				if (s_data != null)
				{
					s_data[key] = value;
				}
				engine.core.RxSharedObject.ReleaseData("ElraToSettings", null, 0, true);
			}
		}
		
		public static void SetInt(string key, int value)
		{
			dynamic data = engine.core.RxSharedObject.AcquireData("ElraToSettings", false);
			if (data != null)
			{
				data[key] = value;
				if (s_data != null)
				{
					s_data[key] = value;
				}
				engine.core.RxSharedObject.ReleaseData("ElraToSettings", null, 0, true);
			}
		}
		
		/// <summary>
		/// Checks presence only, so a key stored as false or 0 still counts as present.
		/// </summary>
		public static bool HasKey(string key)
		{
			dynamic d = GetData();
			bool result = false;
			if (d != null)
			{
				result = Dynamic.hasOwnProperty(d, key);
			}
			return result;
		}
		
		/// <summary>
		/// Builds the cache once and never rereads the store afterwards. Changes made to the store
		/// without going through these setters stay invisible until the process restarts.
		/// </summary>
		private static dynamic GetData()
		{
			if (s_data == null)
			{
				// Assigned before the copy loop, so the cache exists even when the store has no
				// keys.
				s_data = new Object();
				dynamic sharedData = engine.core.RxSharedObject.GetData("ElraToSettings");
				IEnumerator enumerator = Dynamic.GetKeyEnumerator(sharedData);
				while (enumerator.MoveNext())
				{
					string key = PlayScript.DynamicRuntime.PSConverter.ToString(enumerator.Current);
					s_data[key] = (sharedData)[key];
				}
			}
			return s_data;
		}
	}
}
