/*
 * Loads the cursor images, registers each one as a native mouse cursor once the group is ready,
 * and picks the cursor to show from three priority slots. LoadCursors must run first, because it
 * creates the slot array: until then SetState changes nothing and GetCursorState has no array to
 * read. SetState writes one slot and, unless the cursor is locked, CommitState shows the highest
 * non-null slot. If that id was never registered, CommitState uses a system cursor name instead.
 * Unlocking does not commit by itself, so the next changing SetState applies the newest state.
 */
using System.Collections.Generic;
using _root;
using flash.display;
using flash.ui;
using flash.geom;

using game.ui.core;
using engine.asset;
using engine.core;

namespace game.ui.core
{
	public class RxUICursor : Object
	{
		/// <summary>
		/// Passing this to SetState clears that priority slot, so lower slots show again.
		/// </summary>
		public const string	NO_CURSOR		= null;
		public const string	DEFAULT			= "default";
		public const string	ATTACK			= "attack";
		public const string SPECIAL_ATTACK	= "specialAttack";
		public const string	TALK			= "talk";
		public const string	INTERACTIVE		= "interactive";
		public const string	SELL			= "sell";
		public const string SELL_GEMS		= "sellgems";
		public const string SELL_RUNEDUST	= "sellrunedust";
		public const string SELL_EVENT		= "sellevent";
		public const string FORGE			= "forge";
		public const string IDENTIFY		= "identify";
		public const string TRASH			= "trash";
		public const string DRAGGABLE		= "draggable";
		public const string DRAGGING		= "dragging";
		public const string LOADING			= "loading";
		public const string TEXT_CURSOR		= "textCursor";

		/// <summary>
		/// Indexed by RxUICursorPriority (0 to 2); GetCursorState reads it from the highest index
		/// down.
		/// </summary>
		private static Array s_stateArray;
		/// <summary>
		/// While true, SetState still records slots but does not change the visible cursor.
		/// </summary>
		static bool s_lockCursor = false;
		/// <summary>
		/// Filled only after Mouse.registerCursor succeeds for an id.
		/// </summary>
		static Dictionary<string, bool> s_registeredCursors = new Dictionary<string, bool>();

		public RxUICursor()
		{}

		public static RxAssetGroup LoadCursors()
		{
			// Setup an array to hold the three priority levels
			s_stateArray = Array_fn.Array(new string[3]);
		
			// Load all the cursors
			Array cursorIds = Array_fn.Array(new string[] { DEFAULT, ATTACK, SPECIAL_ATTACK, TALK, INTERACTIVE, DRAGGABLE, DRAGGING, SELL, SELL_GEMS, SELL_RUNEDUST, SELL_EVENT, IDENTIFY, TRASH, FORGE, TEXT_CURSOR });
			// The OnReady loop pairs each loaded asset with cursorIds[i] by position, so this list
			// and cursorIds must keep the same order and length (15 each).
			string[] urls = new string[] {	"cursors/cursor_pointer.png",			// Default
											"cursors/cursor_attack_sword.png",		// Attack
											"cursors/cursor_attack_sword.png",		// SpecialAttack
											"cursors/cursor_talk_to_npc.png",		// Talk
											"cursors/cursor_hand_open.png",			// Interactive
											"cursors/cursor_grab.png",				// Draggable
											"cursors/cursor_grabbed.png",			// Dragging
											"cursors/cursor_sell.png",				// Sell
											"cursors/cursor_sell_gem.png",			// SellGems
											"cursors/cursor_sell_runedust.png",		// SellRuneDust
											"cursors/cursor_item_selected.png",		// SellEvent
											"cursors/cursor_identify_03.png",		// Identify
											"cursors/cursor_trash.png",				// DeleteItem
											"cursors/cursor_hammer.png",			// Forge
											"cursors/cursor_text_input.png"			// textcursor
			};
		
			// Create a group for all these cursors
			RxAssetGroup assets = new RxAssetGroup();
			foreach (string url in urls)
			{
				RxAssetImage cursorImage = RxAssetImage.Load(RxUIUtils.GetUrlPath(url), 3);
				assets.Add( cursorImage );
			}
		
			// On load, setup this cursor to be a mouse cursor
			assets.OnReady(() =>
				{
					Vector<RxAsset> loadedAssets = assets.GetList();
					for (int i = 0; i < loadedAssets.length; i++)
					{
						// The index i is also used for cursorIds, which assumes GetList keeps the
						// order in which the images were added.
						RxAssetImage cursorImage = loadedAssets[i] as RxAssetImage;
						// Assign the image data to our cursor
						BitmapData bitmapData = cursorImage.GetBitmapData();
						if (bitmapData != null)
						{
							try
							{
								string cursorId = cursorIds[i] as string;
								MouseCursorData customCursor = new MouseCursorData();
								customCursor.data = new Vector<BitmapData>(1, true);
								customCursor.data[0] = bitmapData;
								if (cursorId == TEXT_CURSOR)
								{
									// The text cursor's hotspot is its centre, so a 32x32 image
									// gets (16,16); every other cursor clicks at its top-left
									// corner.
									customCursor.hotSpot = new Point((int)(bitmapData.width * 0.5), (int)(bitmapData.height * 0.5));
								}
								else
								{
									customCursor.hotSpot = new Point(0,0);
								}
							
								// The cursor is marked registered after the call. So if
								// registerCursor throws, CommitState falls back to a system cursor.
								Mouse.registerCursor(cursorId, customCursor);
								s_registeredCursors[cursorId] = true;
							}
							catch (ArgumentError)
							{
								RxLog.Error("Couldn't properly register a cursor image.", Object_fn.Object(new string[] { "id", "url" }, new object[] { cursorIds[i], cursorImage.GetURL() }));
							}
						}
						else
						{
							// A failed image stays unregistered, so its id falls back through
							// GetFailedCursorState.
							RxLog.Error("Failed to load cursor", Object_fn.Object(new string[] { "url" }, new object[] { cursorImage.GetURL() }));
						}
					}
				});
		
			return assets;
		}

		public static void LockCursor()
		{
			s_lockCursor = true;
		}

		public static void UnlockCursor()
		{
			s_lockCursor = false;
		}

		/// <summary>
		/// Does nothing with the slots when the state is unchanged or LoadCursors has not run. For
		/// example, SetState(ATTACK) fills slot 1, and SetState(NO_CURSOR) later empties it.
		/// </summary>
		public static void SetState( string newState, int cursorPriority = RxUICursorPriority.MEDIUM )
		{
			if (s_stateArray != null && (s_stateArray[cursorPriority] as string) != newState)
			{
				if (newState == null)
				{
					s_stateArray[cursorPriority] = null;
				}
			
				s_stateArray[cursorPriority] = newState;
				
				if (!s_lockCursor)
				{
					CommitState();
				}
			}
		
			// Allow the shift+m hotkey to work so we don't have to down load UI code to get back the cursor
			if (RxLaunchParameters.GetInt("videoCaptureSetup") == 1)
			{
				// Shift+M shows the mouse and M alone hides it. This runs on every call, even when
				// the state did not change.
				if (RxKeyboard.IsDown((int)RxKeyboard.KEY_SHIFT) && RxKeyboard.IsPressed((int)RxKeyboard.KEY_M))
				{
					Mouse.show();
				}
				else if (RxKeyboard.IsPressed((int)RxKeyboard.KEY_M))
				{
					Mouse.hide();
				}
			}
		}

		public static string GetCursorState()
		{
			string tempState = null;
			// Highest priority wins: with LOW = "attack" and HIGH = "dragging", this returns
			// "dragging". If all slots are empty, it returns DEFAULT.
			for (int i = (int)(s_stateArray.length - 1); i >= 0; i--)
			{
				tempState = s_stateArray[i] as string;
				if (tempState != null) break;
			}
			if (tempState == null)
			{
				tempState = DEFAULT;
			}

			return tempState;
		}

		public static void Update()
		{}
		
		/// <summary>
		/// Maps a cursor id to a built-in Flash cursor name: text uses the I-beam, drag states use
		/// the hand, default uses the arrow, and every other id uses the button cursor.
		/// </summary>
		static string GetFailedCursorState( string state )
		{
			switch( state )
			{
				case TEXT_CURSOR:
					return "ibeam";

				case DRAGGABLE:
				case DRAGGING:
					return "hand";

				case DEFAULT:
					return MouseCursor.ARROW;

				default:
					return MouseCursor.BUTTON;
			}
		}

		static void CommitState()
		{
			string state = GetCursorState();
		
			// Only set the registered cursor if we've actually registered it.
			bool registered;
			// A missing key and a false value are treated alike.
			if (!s_registeredCursors.TryGetValue(state, out registered) || !registered)
			{
				state = GetFailedCursorState( state );
			}
			Mouse.cursor = state;
		}
	}
}
