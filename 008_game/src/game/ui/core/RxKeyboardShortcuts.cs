/*
 * Keeps the key codes for game shortcuts in static fields that start with built-in defaults.
 * LoadKeyboardShortcuts replaces most of them with key codes read from localized strings, rebuilds
 * the action bar key map from the loaded slot keys, and reads whether shortcuts fire on release.
 * IsKeyActuated and IsActionBarKeyActuated then test keys on press or on release according to that
 * flag. Until loading runs, they use the defaults in press mode.
 */
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.ui;
using engine.localization;
using engine.core;
using game.localization;

namespace game.ui.core
{
	public class RxKeyboardShortcuts : _root.Object
	{
		/************************************/
		/*      GENERAL GAME COMMANDS       */
		/************************************/
		// The following shortcut values will be loaded from rxUI.StringMap.csv
		public static uint SHORTCUT_INVENTORY = Keyboard.I;
		public static uint SHORTCUT_SHOP = Keyboard.V;
		public static uint SHORTCUT_CHARACTER = Keyboard.C;
		public static uint SHORTCUT_FRIENDS = Keyboard.F;
		public static uint SHORTCUT_GUILD = Keyboard.G;
		public static uint SHORTCUT_ACHIEVEMENTS = Keyboard.X;
		public static uint SHORTCUT_DAILY_LOGIN = Keyboard.L;
		public static uint SHORTCUT_MESSAGES = Keyboard.M;
		public static uint SHORTCUT_SKILLS = Keyboard.S;
		public static uint SHORTCUT_CHAT_WINDOW = Keyboard.ENTER;
		public static uint SHORTCUT_CLOSE_ALL_WINDOWS = Keyboard.SPACE;
		public static uint SHORTCUT_FULL_SCREEN = Keyboard.Z;
		public static uint SHORTCUT_DIALOG_ENTER = Keyboard.ENTER;
		public static uint SHORTCUT_WINGS = Keyboard.A;
		public static uint SHORTCUT_AUTOPLAY = Keyboard.P;
		/// <summary>
		/// Opens the debug console: the tilde key, not reloaded from the strings.
		/// </summary>
		public static int SHORTCUT_CONSOLE = (int)RxKeyboard.KEY_TILDA;
		/// <summary>
		/// These slot defaults hold only until LoadKeyboardShortcuts replaces them with the loaded
		/// key codes.
		/// </summary>
		public static uint SHORTCUT_SKILL_SLOT_1 = 10;
		public static uint SHORTCUT_SKILL_SLOT_2 = 11;
		public static uint SHORTCUT_SKILL_SLOT_3 = 12;
		public static uint SHORTCUT_SKILL_SLOT_4 = 13;
		public static uint SHORTCUT_SKILL_SLOT_5 = 14;
		public static uint SHORTCUT_CONSUMABLE_SLOT_1 = 15;
		public static uint SHORTCUT_CONSUMABLE_SLOT_2 = 16;
		public static uint SHORTCUT_CONSUMABLE_SLOT_3 = 17;
		public static uint SHORTCUT_CONSUMABLE_SLOT_4 = 18;
		public static uint SHORTCUT_SKILL_TOGGLE = 19;
		// NOTE: this holds shortcuts for both skills and weapons.
		public static Array ACTION_BAR_KEY_MAP = Array_fn.Array(new uint[] { Keyboard.Q, Keyboard.W, Keyboard.E, Keyboard.R, Keyboard.NUMBER_1,
															Keyboard.NUMBER_2, Keyboard.NUMBER_3,Keyboard.NUMBER_4,Keyboard.NUMBER_5 });
		
		/// <summary>
		/// False means press mode; only LoadKeyboardShortcuts sets it, from the launch parameters.
		/// </summary>
		private static bool s_actuateOnKeyRelease = false;
		
		public RxKeyboardShortcuts() : base()
		{
		}
		//initial setup
		public static void LoadKeyboardShortcuts()
		{
			// The achievements, daily login and skills shortcuts are not reloaded here and keep
			// their defaults, as does the console key.
			SHORTCUT_INVENTORY = LoadKeyShortcut("key_shortcut_inventory");
			SHORTCUT_SHOP = LoadKeyShortcut("key_shortcut_shop");
			SHORTCUT_CHARACTER = LoadKeyShortcut("key_shortcut_character");
			SHORTCUT_FRIENDS = LoadKeyShortcut("key_shortcut_friends");
			SHORTCUT_GUILD = LoadKeyShortcut("key_shortcut_guild");
			SHORTCUT_MESSAGES = LoadKeyShortcut("key_shortcut_messages");
			SHORTCUT_CHAT_WINDOW = LoadKeyShortcut("key_shortcut_chat_window");
			SHORTCUT_CLOSE_ALL_WINDOWS = LoadKeyShortcut("key_shortcut_close_all_windows");
			SHORTCUT_FULL_SCREEN = LoadKeyShortcut("key_shortcut_full_screen");
			SHORTCUT_DIALOG_ENTER = LoadKeyShortcut("key_shortcut_dialog_enter");
			SHORTCUT_WINGS = LoadKeyShortcut("key_shortcut_wings");
			SHORTCUT_AUTOPLAY = LoadKeyShortcut("key_shortcut_autoplay");

			// Slot keys must be loaded before the action bar map is rebuilt from them. Afterwards,
			// indices 0 to 3 hold consumable slots 1 to 4 and indices 4 to 8 hold skill slots 1 to
			// 5, an order that differs from the default Q, W, E, R and 1 to 5.
			SHORTCUT_SKILL_SLOT_1 = LoadKeyShortcut("key_shortcut_skill_slot_1");
			SHORTCUT_SKILL_SLOT_2 = LoadKeyShortcut("key_shortcut_skill_slot_2");
			SHORTCUT_SKILL_SLOT_3 = LoadKeyShortcut("key_shortcut_skill_slot_3");
			SHORTCUT_SKILL_SLOT_4 = LoadKeyShortcut("key_shortcut_skill_slot_4");
			SHORTCUT_SKILL_SLOT_5 = LoadKeyShortcut("key_shortcut_skill_slot_5");
			SHORTCUT_CONSUMABLE_SLOT_1 = LoadKeyShortcut("key_shortcut_consumable_slot_1");
			SHORTCUT_CONSUMABLE_SLOT_2 = LoadKeyShortcut("key_shortcut_consumable_slot_2");
			SHORTCUT_CONSUMABLE_SLOT_3 = LoadKeyShortcut("key_shortcut_consumable_slot_3");
			SHORTCUT_CONSUMABLE_SLOT_4 = LoadKeyShortcut("key_shortcut_consumable_slot_4");

			// Other currently unmapped functions
			SHORTCUT_SKILL_TOGGLE = LoadKeyShortcut("key_shortcut_skills_toggle");
			
			// NOTE: this holds shortcuts for both skills and weapons.
			ACTION_BAR_KEY_MAP = Array_fn.Array(new uint[] { SHORTCUT_CONSUMABLE_SLOT_1, SHORTCUT_CONSUMABLE_SLOT_2, SHORTCUT_CONSUMABLE_SLOT_3,
				SHORTCUT_CONSUMABLE_SLOT_4, SHORTCUT_SKILL_SLOT_1, SHORTCUT_SKILL_SLOT_2, SHORTCUT_SKILL_SLOT_3, SHORTCUT_SKILL_SLOT_4,
				SHORTCUT_SKILL_SLOT_5 });
			
			// This is read last, so any shortcut check made before this line uses press mode.
			s_actuateOnKeyRelease = RxLaunchParameters.GetBoolean("key_shortcut_actuate_on_key_release");
		}	
		
		public static bool IsKeyActuated(int key)
		{
			// Delegates to RxKeyboard.IsReleased or IsPressed with the same key code, chosen by
			// the flag.
			if (s_actuateOnKeyRelease) return RxKeyboard.IsReleased(key);
			else return RxKeyboard.IsPressed(key);
		}
		
		public static bool IsActionBarKeyActuated(int index)
		{
			if (s_actuateOnKeyRelease) return IsActionBarKeyReleased(index);
			else return IsActionBarKeyPressed(index);
		}
		
		private static bool IsActionBarKeyPressed(int index)
		{
			// Out-of-range indices return false rather than throwing; with nine entries, index 9
			// or -1 gives false.
			if (index >= 0 && index < ACTION_BAR_KEY_MAP.length)
				return RxKeyboard.IsPressed(PSConverter.ToInt(ACTION_BAR_KEY_MAP[index]));
			
			return false;
		}

		private static bool IsActionBarKeyReleased(int index)
		{
			if (index >= 0 && index < ACTION_BAR_KEY_MAP.length)
				return RxKeyboard.IsReleased(PSConverter.ToInt(ACTION_BAR_KEY_MAP[index]));
			
			return false;
		}
		
		/**
		 * Loads the key code of the shortcut stored under the given string id.
		 */
		private static uint LoadKeyShortcut(string stringId)
		{
			uint keyCode;
			// The localized string is the source of the key: space and enter are named, and
			// anything else must be a single character.
			string value = (string)RxLocalizationManager.GetStringByName(stringId);
			
			if (value == "space")
			{
				keyCode = Keyboard.SPACE;
			}
			else if (value == "enter")
			{
				keyCode = Keyboard.ENTER;
			}
			else if (value.Length == 1)
			{
				// A single character gives its character code, so "I" gives 73.
				keyCode = (uint)value.charCodeAt(0);
			}
			else
			{
				// Comparisons are exact, so "Space" or "tab" logs an error and returns 0, leaving
				// that shortcut as key code 0.
				RxLog.Error("Invalid keycode passed for key", 
					Object_fn.Object(new string[]{"stringId","value" },new object[] { stringId, value }));
				
				return 0;
			}
			
			return keyCode;
		}
	}
}
