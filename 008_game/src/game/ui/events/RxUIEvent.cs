/*
 * Defines a general UI event with a large set of type string constants and an optional data
 * payload. clone rebuilds the event from its type, its flags and that payload.
 */
using PlayScript;
using _root;
using flash.events;

namespace game.ui.events
{
	public class RxUIEvent : Event
	{
		/*
		/////////////////////////////////////////////////////////////////
		// Public constants
		/////////////////////////////////////////////////////////////////
		*/
		public const string INITIALIZED = "RxInitialized";
		public const string SKIN_PART_ADDED = "RxSkinPartAdded";
		public const string CHILDREN_CREATED = "RxChildrenCreated";

		/// <summary>
		/// These two constants use the same strings as Flash's standard Event.CHANGE and
		/// Event.RESIZE, so a listener for either type on a target also receives standard events of
		/// that name dispatched there.
		/// </summary>
		public const string CHANGE = "change";
		public const string RESIZE = "resize";
		public const string VISIBILITY_CHANGED = "RxVisibilityChanged";
		public const string LOCAL_OR_PARENT_VISIBILITY_CHANGED = "RxLocalOrParentVisibilityChanged";
		public const string BOUNDS_UPDATE = "RxBoundsUpdate";
		public const string TEXT_INPUT_FOCUS_OUT = "textInputFocusOut";
		public const string BUTTON_ENABLE_CHANGED = "RxButtonEnableChanged";
		public const string SOUND_MUTE_TOGGLED = "RxSoundMuteToggled";
		public const string INVENTORY_UPDATED = "RxInventoryUpdated";
		public const string UI_STATE_CHANGED = "RxCanChangeMap";
		public const string QUEUED_HUD_DIALOGS_SHOWN = "RxQueuedDialogsShown";
		public const string LOADING_SCREEN_HIDDEN = "RxLoadingScreenHidden";
		public const string MAP_LOAD_PROGRESS = "loadProgress";

		public const string HERO_DELETED = "HeroDeleted";
		public const string HERO_LEVEL_UP = "HeroLevelUp";
		public const string MAP_CHANGE_COMPLETE = "MapChangeComplete";
		public const string CURRENCY_UPDATED = "CurrencyUpdated";
		public const string ABILITIES_UPDATED = "AbilitiesUpdated";
		public const string STORE_RECEIVED = "RxStoreRetrieved";
		public const string PLAYER_CLASS_CHANGED = "PlayerClassChanged";
		public const string SHOW_PANEL_TIME_ADDED = "showPanelTimeAdded";
		public const string PROGRESSION_RECORD_STATE_CHANGED = "ProgressionRecordStateChanged";

		public const string SCROLL_START = "RxScrollStart";
		public const string SCROLL_END = "RxScrollEnd";
		public const string TOUCH_SCROLL_START = "RxTouchScrollStart";

		public const string PANEL_CLOSE = "panelClose";
		public const string PANEL_OPEN = "panelOpen";
		public const string TUTORIAL_KEY_CLICK = "keyclick";

		public const string VOTE_START = "voteStart";
		public const string VOTE_COMPLETE = "voteComplete";
		
		public const string DIALOG_SHOW = "dialogShow";
		public const string DIALOG_HIDE = "dialogHide";

		public const string TOOLTIP_SHOWN = "tooltipShow";
		public const string PARTY_UPDATED = "partyUpdated";

		public const string SMOOTHING_CHANGED = "debugSmoothingChanged";

		public const string PING_UPDATE = "pingUpdate";

		/*
		/////////////////////////////////////////////////////////////////
		// Private members
		/////////////////////////////////////////////////////////////////
		*/
		private dynamic m_data;
		
		/*
		/////////////////////////////////////////////////////////////////
		// Constructor
		/////////////////////////////////////////////////////////////////
		*/
		public RxUIEvent (string type, bool bubbles = false, bool cancelable = false, dynamic data = null) : base(type, bubbles, cancelable)
		{
			m_data = data;
		}
		
		
		/*
		/////////////////////////////////////////////////////////////////
		// Public methods
		/////////////////////////////////////////////////////////////////
		*/
		public override Event clone ()
		{
			// The copy shares the same payload object. Flash calls clone when a listener
			// re-dispatches an event, so without this override the payload would be lost on the
			// copy.
			return new RxUIEvent(type, bubbles, cancelable, m_data);
		}

		/*
		/////////////////////////////////////////////////////////////////
		// Getters / Setters
		/////////////////////////////////////////////////////////////////
		*/

		public virtual dynamic data
		{
			get
			{
				return m_data;
			}
		}
	}
}
