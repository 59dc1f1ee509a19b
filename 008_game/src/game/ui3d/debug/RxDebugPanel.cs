/*
 * Builds a scrolling debug panel of collapsible groups. Most of its buttons, text rows and
 * dropdowns become text commands sent to the command consoles; a few toggle local display flags or
 * write launch parameters. After the skin parts arrive through OnSkinPartAdded, OnChildrenCreated
 * wires the scroller and builds each group in a fixed order. It then syncs toggles and prefilled
 * values with UpdateUIView and reopens the groups remembered in a static open-state map. The
 * skill-rune, pet and pet-item pickers read game CSV tables lazily into cached maps, and their
 * dropdowns feed each other in a chain. Item sets, jewels, loadouts and maps are picked from modal
 * grid selectors whose callbacks issue grant or map-reset commands, and while on stage the panel
 * stays in the update queue so the time-offset readout refreshes on every update.
 */
using engine.asset;
using engine.core;
using engine.math;
using engine.network;
using flash.events;
using flash.system;
using game;
using game.actor;
using game.asset;
using game.core;
using game.inventory;
using game.localization;
using game.messages.specialevents;
using game.network;
using game.scene;
using game.specialevents;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics;
using game.ui3d.layouts;
using game.ui3d.util;
using game.wings;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using DebugSupport = game.ui3d.debug.RxDebugPanel_SupportClasses;

namespace game.ui3d.debug
{
	public class RxDebugPanel : RxPanel
	{
		/// <summary>
		/// Width given to multiline labels and separators through GetDefaultItemWidth;
		/// DEFAULT_WIDTH_PHONE replaces it when RxTarget.IsPhone() is true.
		/// </summary>
		private const int DEFAULT_WIDTH = 265;
		/// <summary>
		/// XFL symbol names for non-phone targets; each Create* helper swaps in the matching _PHONE
		/// constant on phones. The small button symbol has no phone counterpart, so
		/// CreateSmallButton uses it on every target.
		/// </summary>
		private const string CHECKBOX_SYMBOL = "(checkbox)basicCheckbox";
		private const string BUTTON_SYMBOL = "(button)optionButton";
		private const string SMALL_BUTTON_SYMBOL = "(button)smallButton";
		private const string COLLAPSIBLE_VIEW_SYMBOL = "(collapsibleView)collapsibleView";

		private const int DEFAULT_WIDTH_PHONE = 365;
		private const string CHECKBOX_SYMBOL_PHONE = "(checkbox)basicCheckboxPhone";
		private const string BUTTON_SYMBOL_PHONE = "(button)optionButtonPhone";
		private const string COLLAPSIBLE_VIEW_SYMBOL_PHONE = "(collapsibleView)collapsibleViewPhone";
		
		/// <summary>
		/// Tab labels for the change-map selector. MapFilterFunc compares the selected tab against
		/// these same constants, so renaming one changes both the tab text and the token its filter
		/// branch expects.
		/// </summary>
		private const string ALL_LABEL = "All";
		private const string TRIANGLE_LABEL = "Triangle";
		private const string CIRCLE_LABEL = "Circle";
		private const string SQUARE_LABEL = "Square";
		private const string CRESCENT_LABEL = "Crescent";
		private const string STAR_LABEL = "Star";
		private const string DEBUG_LABEL = "Debug";
		private const string NORMAL_LABEL = "Normal";
		private const string HEROIC_LABEL = "Heroic";
		private const string CHAMPION_LABEL = "Champion";
		private const string BOUNTIES_LABEL = "Bounties";
		
		private const string DUNGEON_LABEL = "Dungeons";
		
		/// <summary>
		/// Created once by SetupScroller and left null when the skin has no "scroller" part;
		/// LayoutChildren then skips clipping and view-rect updates.
		/// </summary>
		private RxScrollHelper m_scrollHelper;
		/// <summary>
		/// Maps each collapsible view's name to true or false as the view opens or closes. Being
		/// static, it outlives one panel instance, so a newly built panel reopens the same groups
		/// in OnChildrenCreated.
		/// </summary>
		private static readonly object s_viewOpenState = Object_fn.Object();
		/// <summary>
		/// Starts true so the first UpdateEventInfo call with a visible label fills the event list;
		/// UpdateEventInfo clears it after a rebuild and sets it again on any call made while the
		/// label is hidden.
		/// </summary>
		private bool m_eventInfoUpdatePending = true;

		/// <summary>
		/// Built lazily by ParseItemCSV as an untyped map from an item-name prefix to a vector of
		/// {itemName, label} objects; null means it has not been built yet.
		/// </summary>
		private object m_itemGroups = null;

		protected RxBitmap m_background;
		protected RxScrollBarBase m_scrollBar;
		protected RxUI3DElement m_scroller;
		protected RxUIElementContainer m_content;

		/// <summary>
		/// Input rows kept as fields because each click handler reads the typed text back through
		/// GetValue, and UpdateUIView or the handlers prefill some of them with the next suggested
		/// value.
		/// </summary>
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_playerLevelInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_addXpInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_addApprenticeXpInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_grantGoldInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_grantGemsInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_grantEnergyInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_pvpEnergyInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_pvpWingSkinTokenInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_pvpWingStatTokenInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_wingMilestoneLevelInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_wingPowerLevelInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_wingAppearanceLevelInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_grantGuildContributionInputRow;
		
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_timeOffsetInputRow;
		protected RxTextLabel m_timeOffsetInfoField;
		protected RxButton m_uiToggleSceneRenderButton;
		protected RxButton m_uiToggleTextRenderButton;
		protected RxButton m_uiUseTooltipCompareCheckBox;
		protected RxButton m_uiPositionComparePanelToLeftCheckBox;
		protected RxTextLabel m_uiCountResultsLabel;
		protected RxTextLabel m_eventInfoLabel;
		protected RxButton m_fakeLeaderboardsCheckbox;
		protected RxButton m_toggleActorInfoCheckbox;
		protected RxButton m_toggleActorBoundsCheckbox;
		protected RxDropdownMenu m_petItemTypeDropdown;
		protected RxDropdownMenu m_petItemDropdown;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_grantPetItemInputRow;
		protected RxDropdownMenu m_petGroupDropdown;
		protected RxDropdownMenu m_petGroupQualityDropdown;
		protected RxDropdownMenu m_petGroupLevelDropdown;
		protected RxDropdownMenu m_skillRunesClassDropdown;
		protected RxDropdownMenu m_skillRunesDropdown;
		protected RxDropdownMenu m_skillRunesQualityDropdown;
		protected RxDropdownMenu m_skillRunesLevelDropdown;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_grantFineSoulInputRow;
		protected _AS3_RxDebugPanel_1258.DebugTextInputRow m_promotionLevelInputRow;

		/// <summary>
		/// Dropdown source of {petGroup, label} entries plus the matching petGroup-to-PetInfo map;
		/// ParseBattlePets fills both together on the first GetPetGroups call.
		/// </summary>
		private Vector<object> m_petGroupList;
		private object m_petGroupToIdMap;
		
		/// <summary>
		/// Per-class cache of {runeName, label} vectors keyed by the class string from GetClasses,
		/// while m_skillRunesToIdMap maps a rune name to its SkillRuneInfo and is shared by all
		/// classes.
		/// </summary>
		private object m_skillRunesList = Object_fn.Object();
		private object m_skillRunesToIdMap = Object_fn.Object();
		
		/// <summary>
		/// Static list of JewelInfo entries built the first time the jewel selector opens and
		/// reused by later openings and later panel instances.
		/// </summary>
		private static Vector<object> s_jewelList;

		/// <summary>
		/// "debug_panel" is the skin name passed here and to every child element this class
		/// creates, so all of them come from the same XFL source.
		/// </summary>
		public RxDebugPanel()
			: base("debug_panel", null, false, 0)
		{
		}

		/// <summary>
		/// Keeps the background bitmap as tall as the panel; PositionDialog assigns this height
		/// from the stage size, so the background follows stage resizes.
		/// </summary>
		public override double height { set {
				base.height = value;
				if (m_background != null) {
					m_background.height = value;
				}
			} }

		// This function is called after children have been created
		protected override void OnChildrenCreated(bool success)
		{
			// super handler
			base.OnChildrenCreated(success);

			// generate module group panels and buttons
			if (success)
			{
				// Order matters: groups appear in the order built here because each
				// CreateCollapsibleView appends to m_content, and UpdateUIView (run right after
				// these calls) reads the UI group's scene and text render buttons without null
				// checks, so it must follow CreateUIGroup. SetupScroller only needs the content
				// container, so groups added after it still scroll.
				SetupScroller();
				CreateClientInfoGroup();
				CreateEventInfoGroup();
				CreatePlayerGroup();
				CreateStoreGroup();
				CreatePromotionCurrencyGroup();
				CreatePvPGroup();
				CreateWingGroup();
				CreateMapGroup();
				CreateTimeOffsetGroup();
				CreateItemsAndLoadoutsGroup();
				CreateSkillRunesGroup();
				CreatePetsGroup();
				CreateQuestGroup();
				CreateActorDebugGroup();
				CreateLeaderboardsGroup();
				CreateUIGroup();
				CreateRatePromptGroup();
				CreateErrorTestingGroup();
				
				// set UI settings
				UpdateUIView();
				
				// Reopens each view whose stored state is true. Views are found by the name set in
				// CreateCollapsibleView, so changing a group's id drops its remembered state; a
				// false or missing entry leaves the view closed.
				Vector<string> keys = RxUtilities.GetKeys(s_viewOpenState);
				foreach (string key in keys) {
					if (PSBinaryOperation.EqualityObjBool(GetDynamicIndex(s_viewOpenState, key), true)) {
						RxCollapsibleView view = m_content.getChildByName(key) as RxCollapsibleView;
						if (view != null) {
							view.Open();
						}
					}
				}
			}
		}

		// Called when child Rx3DElements are created in XFL - key is name in XFL, and element is new created element
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Called once per named XFL part before OnChildrenCreated. m_content has to be
			// assigned here, otherwise CreateCollapsibleView cannot add groups and SetupScroller
			// has nothing to scroll.
			if (name == "content") {
				m_content = element as RxUIElementContainer;
				m_content.GetLayout().SetVerticalGap(5);
			} else if (name == "background") {
				m_background = element as RxBitmap;
				// The panel's width is taken from the background bitmap's width rather than set in
				// code.
				m_width = m_background.width;
			} else if (name == "closeButton") {
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new System.Action(OnCloseBtnClick), null);
			} else if (name == "scrollBar") {
				m_scrollBar = element as RxScrollBarBase;
			} else if (name == "scroller") {
				m_scroller = element;
			}
		}
		
		/// <summary>
		/// The helper is made once and reused, while SetContent runs on every call. Scrolling is
		/// vertical only, with touch scrolling on, and the scroll bar is attached only when the
		/// skin supplied one.
		/// </summary>
		private void SetupScroller() 
		{
			if (m_scroller != null)
			{
				if (m_scrollHelper == null)
				{
					m_scrollHelper = new RxScrollHelper(null);
					m_scrollHelper.SetEventDispatcher(this);
					m_scrollHelper.SetTouchScrollingEnabled(true, true);
					m_scrollHelper.canScrollVertical = true;
					m_scrollHelper.canScrollHorizontal = false;
					
					if (m_scrollBar != null)
					{
						m_scrollHelper.SetScrollBar(m_scrollBar, true);
					}
				}
				
				m_scrollHelper.SetContent(m_content, null);
			}
		}
		
		private void CreateClientInfoGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Client Info", "clientInfo");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				// The client info label is built once at creation, so its version, credential and
				// player-type lines show the values read at that moment and are not refreshed
				// later.
				string debuggerId = Capabilities.isDebugger ? " (debugger)" : string.Empty;
				RxTextLabel clientInfoLabel = CreateTextLabel(11, 0xFFFFFF, true);
				
				clientInfoLabel.text = 	"Flash Version: " + RxFlashInfo.GetVersion() + " " + Capabilities.playerType + debuggerId + "\n" +
									"Build Version: " + RxLaunchParameters.GetString("clientVersion") + "\n" +
									"Player Key: " + RxUserCredentials.GetID() + "\n" +
									"Social Token: " + RxUserCredentials.GetToken();
								
				contentView.addChild(clientInfoLabel);
			}
		}
		
		private void CreateEventInfoGroup()
		{
			// The event label is left empty here; its text comes from UpdateEventInfo, which the
			// "open" listener added below triggers.
			RxCollapsibleView view = CreateCollapsibleView("Event Info", "eventInfo");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				m_eventInfoLabel = CreateTextLabel(11, 0xFFFFFF, true);
				contentView.addChild(m_eventInfoLabel);
			}
			
			// This listener is added alongside the open and close listeners from
			// CreateCollapsibleView, so opening this group both records its open state and
			// refreshes the event list. The final true asks for a weak reference.
			view.addEventListener("open", new System.Action<Event>(OnEventInfoGroupOpened), false, 0, true);
		}
		
		protected virtual void OnEventInfoGroupOpened(Event @event)
		{
			UpdateEventInfo();
		}

		private void CreatePlayerGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Player", "player");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				// Each row gets its click handler as callback; the handler reads this same field's
				// typed value, so the field must be assigned before the row can be used.
				m_playerLevelInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Player Level:", "Change", new System.Action(OnSetPlayerLevelButtonClicked), "debug_panel", null);
				contentView.addChild(m_playerLevelInputRow);
				
				m_addXpInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Add XP:", "Add", new System.Action(OnAddExperienceButtonClicked), "debug_panel", null);
				contentView.addChild(m_addXpInputRow);
				
				m_addApprenticeXpInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Add App XP:", "Add", new System.Action(OnAddApprenticeXPToApprentice), "debug_panel", null);
				contentView.addChild(m_addApprenticeXpInputRow);
				
				m_promotionLevelInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Promotion Level:", "Change", new System.Action(OnSetClassPromotionLevelClicked), "debug_panel", null);
				contentView.addChild(m_promotionLevelInputRow);
				
				contentView.addChild(CreateVerticalSeparator(5));
				
				// Each class button passes a one-element parameter array, so
				// OnChangeClassButtonClicked receives "kni", "arc" or "wiz" and sends, for
				// example, "class switch kni".
				RxUIElementContainer row2 = CreateHGroup(10);
				row2.addChild(CreateTextLabel(12, 0xFFFFFF, false, "Class:"));
				row2.addChild(CreateSmallButton("Knight", new System.Action<string>(OnChangeClassButtonClicked), Array_fn.Array((object)new string[] {"kni"})));
				row2.addChild(CreateSmallButton("Archer", new System.Action<string>(OnChangeClassButtonClicked), Array_fn.Array((object)new string[] {"arc"})));
				row2.addChild(CreateSmallButton("Wizard", new System.Action<string>(OnChangeClassButtonClicked), Array_fn.Array((object)new string[] {"wiz"})));
				contentView.addChild(row2);
				
				contentView.addChild(CreateVerticalSeparator(5));
				
				contentView.addChild(CreateButton("Reset Character", new System.Action(OnResetButtonClicked)));
				contentView.addChild(CreateButton("Toggle Invincibility", new System.Action(OnInvincibiltyToggled)));
				contentView.addChild(CreateButton("Toggle Infinite Mana", new System.Action(OnInfiniteManaToggled)));
				contentView.addChild(CreateButton("Kill Player", new System.Action(OnKillCharacterButtonClicked)));
				contentView.addChild(CreateButton("Reset Apprentice", new System.Action(OnResetApprenticeButtonClicked)));
				contentView.addChild(CreateButton("Reset Announce", new System.Action(OnResetAnnouceButtonClicked)));
				contentView.addChild(CreateButton("Toggle Automation", new System.Action(OnToggleAutomation)));
			}
		}
		
		private void CreateStoreGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Store", "store");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				// The four store rows all send "store grantmoney <currency> <amount>"; the gems
				// row uses the currency name "platinum" and the energy row "arenaEnergy".
				m_grantGoldInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Grant Gold:", "Grant", new System.Action(OnGrantGoldButtonClicked), "debug_panel", null);
				contentView.addChild(m_grantGoldInputRow);
				
				m_grantGemsInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Grant Gems:", "Grant", new System.Action(OnGrantGemsButtonClicked), "debug_panel", null);
				contentView.addChild(m_grantGemsInputRow);
				
				m_grantEnergyInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Grant Energy:", "Grant", new System.Action(OnGrantArenaEnergyButtonClicked), "debug_panel", null);
				contentView.addChild(m_grantEnergyInputRow);
				
				m_grantGuildContributionInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Grant Guild Contrb:", "Grant", new System.Action(OnGrantGuildContributionButtonClicked), "debug_panel", null);
				contentView.addChild(m_grantGuildContributionInputRow);
				
				contentView.addChild(CreateButton("Clear Store History", new System.Action(OnClearStoreHistory)));
			}
		}
		
		private void CreatePromotionCurrencyGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Promotion Currency", "promoCurrency");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				m_grantFineSoulInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Fine Soul:", "Grant", new System.Action(OnGrantFineSoulButtonClicked), "debug_panel", null);
				contentView.addChild(m_grantFineSoulInputRow);
			}
		}
		
		private void CreatePvPGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("PvP", "pvp");				// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{	
				m_pvpEnergyInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("PvP Energy:", "Grant", new System.Action(OnGrantPvPEnergyButtonClicked), "debug_panel", null);
				contentView.addChild(m_pvpEnergyInputRow);
			}
		}
		
		private void CreateWingGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Wings", "wings");				// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				m_pvpWingSkinTokenInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Skin Token:", "Grant", new System.Action(OnGrantWingSkinTokenButtonClicked), "debug_panel", null);
				contentView.addChild(m_pvpWingSkinTokenInputRow);
				
				m_pvpWingStatTokenInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Stat Token:", "Grant", new System.Action(OnGrantWingStatTokenButtonClicked), "debug_panel", null);
				contentView.addChild(m_pvpWingStatTokenInputRow);
				
				// The row labelled "Power Level:" fills the first setwinglevel argument (via
				// OnWingMilestoneLevelChangeClicked), "Stat Level:" the second and "Appearance
				// Level:" the third.
				m_wingMilestoneLevelInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Power Level:", "Change", new System.Action(OnWingMilestoneLevelChangeClicked), "debug_panel", null);
				contentView.addChild(m_wingMilestoneLevelInputRow);
				
				m_wingPowerLevelInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Stat Level:", "Change", new System.Action(OnWingStatLevelChangeClicked), "debug_panel", null);
				contentView.addChild(m_wingPowerLevelInputRow);
				
				m_wingAppearanceLevelInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Appearance Level:", "Change", new System.Action(OnWingAppearanceLevelChangeClicked), "debug_panel", null);
				contentView.addChild(m_wingAppearanceLevelInputRow);
				
				contentView.addChild(CreateButton("Reset Wings", new System.Action(OnResetWingsButtonClicked)));
			}
		}
		
		private void CreateMapGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Maps and Missions", "maps");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				contentView.addChild(CreateButton("Complete Main Missions", new System.Action(OnCompleteMainMissionsButtonClicked)));
				contentView.addChild(CreateButton("Complete All Missions", new System.Action(OnCompleteAllMapsButtonClicked)));
				contentView.addChild(CreateButton("Advance Main Mission", new System.Action(OnAdvanceMainMissionSlotButtonClicked)));
				contentView.addChild(CreateButton("Reset Map", new System.Action(OnResetMapButtonClicked)));
				contentView.addChild(CreateButton("Change Map", new System.Action(OnChangeMapButtonClicked)));
			}
		}
		
		private void CreateRatePromptGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Rate Prompt", "rate");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				contentView.addChild(CreateButton("Show Rate Prompt", new System.Action(OnShowRatePromptClicked)));
			}
		}
		
		private void CreateQuestGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Quests", "quests");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				contentView.addChild(CreateButton("Complete All Quests", new System.Action(OnCompleteAllQuestsButtonClicked)));
			}
		}
		
		private void CreateActorDebugGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Actor Debug", "actorDebug");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				m_toggleActorInfoCheckbox = CreateCheckBox("Show Actor Info", new System.Action(OnToggleActorInfoDisplay));
				contentView.addChild(m_toggleActorInfoCheckbox);
				
				m_toggleActorBoundsCheckbox = CreateCheckBox("Show Actor Bounds", new System.Action(OnToggleActorBoundsDisplay));
				contentView.addChild(m_toggleActorBoundsCheckbox);
			}
		}

		private void CreateTimeOffsetGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Time Offset", "timeOffset");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				// The typed value is read as minutes; the label added below is rewritten on every
				// Update with the current offset and clock.
				m_timeOffsetInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Time Offset (min):", "Apply", new System.Action(OnApplyTimeOffsetButtonClicked), "debug_panel", null);
				contentView.addChild(m_timeOffsetInputRow);
				
				m_timeOffsetInfoField = CreateTextLabel(11, 0xFFFFFF, true);
				contentView.addChild(m_timeOffsetInfoField);
			}
		}

		private void CreateItemsAndLoadoutsGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Items and Loadouts", "items");			// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				contentView.addChild(CreateButton("Get Loadout", new System.Action(OnOtherLoadoutsButtonClicked)));
				contentView.addChild(CreateButton("Display Current Loadout", new System.Action(OnDisplayLoadoutButtonClicked)));
				contentView.addChild(CreateButton("Get Item Set", new System.Action(OnChooseItemSetButtonClicked)));
				contentView.addChild(CreateButton("Get Jewel", new System.Action(OnChooseJewelButtonClicked)));
				contentView.addChild(CreateButton("Fill Inventory", new System.Action(OnFillInventoryButtonClicked)));
				contentView.addChild(CreateButton("Sort Inventory", new System.Action(OnSortInventoryButtonClicked)));
				contentView.addChild(CreateButton("Sell All Items", new System.Action(OnSellAllItemsButtonClicked)));
			}
		}
		
		private void CreateSkillRunesGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Skill Runes", "skillrunes");		// this adds element globally

			// Cast to a container because its layout gap is set; if the view is not an
			// RxUIElementContainer the whole skill-rune group stays empty.
			RxUIElementContainer contentView = view.GetView() as RxUIElementContainer;
			if (contentView != null)
			{
				contentView.GetLayout().SetVerticalGap(5);
				contentView.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Grant Skill Rune"));
				contentView.addChild(CreateSeparator(0xCCCCCC));
				
				RxUIElementContainer row = CreateHGroup(5);
				row.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Class:"));		// this adds element globally
				row.GetLayout().align = "center";
				// The four dropdowns form a chain: choosing a class fills the rune list, a rune
				// fills the quality list, a quality fills the level list, and Grant reads all of
				// them. Only this class dropdown has data at creation.
				m_skillRunesClassDropdown = CreateDropdown("Select Class", GetClasses(), new System.Action<RxUISelectionEvent>(OnSkillRuneClassSelected), false, 10);		// this adds element globally
				m_skillRunesClassDropdown.SetDropdownPosition("left");
				row.addChild(m_skillRunesClassDropdown);
				contentView.addChild(row);
				
				row = CreateHGroup(5);
				row.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Rune:"));		// this adds element globally
				row.GetLayout().align = "center";
				m_skillRunesDropdown = CreateDropdown(string.Empty, null, new System.Action<RxUISelectionEvent>(OnSkillRuneSelected), false, 10);		// this adds element globally
				m_skillRunesDropdown.SetDropdownPosition("left");
				row.addChild(m_skillRunesDropdown);
				contentView.addChild(row);
				
				row = CreateHGroup(5);
				row.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Quality:"));		// this adds element globally
				row.GetLayout().align = "center";
				m_skillRunesQualityDropdown = CreateDropdown(string.Empty, null, new System.Action<RxUISelectionEvent>(OnSkillRuneQualitySelected), false, 10);		// this adds element globally
				m_skillRunesQualityDropdown.SetDropdownPosition("left");
				row.addChild(m_skillRunesQualityDropdown);
				contentView.addChild(row);
				
				row = CreateHGroup(5);
				row.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Level:"));		// this adds element globally
				row.GetLayout().align = "center";
				// The level dropdown has no callback; its selection is read only when Grant is
				// clicked.
				m_skillRunesLevelDropdown = CreateDropdown(string.Empty, null, null, false, 10);		// this adds element globally
				m_skillRunesLevelDropdown.SetDropdownPosition("left");
				row.addChild(m_skillRunesLevelDropdown);
				contentView.addChild(row);

				contentView.addChild(CreateSmallButton("Grant", new System.Action(OnGrantSkillRuneButtonClicked)));
			}
		}
		
		/// <summary>
		/// These class strings are also searched for as substrings of the skill-rune icon column in
		/// GetSkillRunes, so they decide which runes each class lists.
		/// </summary>
		private Vector<object> GetClasses()
		{
			Vector<object> result = new Vector<object>(0, false);
			result.push(Object_fn.Object(new string[] {"playerClass", "label"}, new object[] {"knight", "Knight"}));
			result.push(Object_fn.Object(new string[] {"playerClass", "label"}, new object[] {"archer", "Archer"}));
			result.push(Object_fn.Object(new string[] {"playerClass", "label"}, new object[] {"wizard", "Wizard"}));
			return result;
		}
		
		/// <summary>
		/// PSConverter.ToBoolean rejects a null or empty class, so a selection without a
		/// playerClass leaves the rune list unchanged; otherwise the rune list is replaced and its
		/// first entry selected.
		/// </summary>
		protected virtual void OnSkillRuneClassSelected(RxUISelectionEvent @event)
		{
			object selectedItemInfo = m_skillRunesClassDropdown.GetSelectedData();
			string playerClass = GetDynamicMemberString(selectedItemInfo, "playerClass");
			if (PSConverter.ToBoolean(playerClass))
			{
				m_skillRunesDropdown.SetDataProvider(new RxArrayCollection(GetSkillRunes(playerClass)));
				m_skillRunesDropdown.SetSelectedIndex(0, true);
			}
		}
		
		protected virtual void OnSkillRuneSelected(RxUISelectionEvent @event)
		{
			object selectedItemInfo = m_skillRunesDropdown.GetSelectedData();
			// The selected entry is a {runeName, label} object; its runeName keys the
			// SkillRuneInfo that GetSkillRunes stored.
			DebugSupport.SkillRuneInfo skillRuneInfo = GetDynamicIndexAs<DebugSupport.SkillRuneInfo>(m_skillRunesToIdMap, GetDynamicMember(selectedItemInfo, "runeName"));
			if (skillRuneInfo != null)
			{
				m_skillRunesQualityDropdown.SetDataProvider(new RxArrayCollection(skillRuneInfo.qualities));
				m_skillRunesQualityDropdown.SetSelectedIndex(0, true);
			}
		}
		
		protected virtual void OnSkillRuneQualitySelected(RxUISelectionEvent @event)
		{
			object selectedItemInfo = m_skillRunesDropdown.GetSelectedData();
			string quality = m_skillRunesQualityDropdown.GetSelectedData() as string;
			DebugSupport.SkillRuneInfo skillRuneInfo = GetDynamicIndexAs<DebugSupport.SkillRuneInfo>(m_skillRunesToIdMap, GetDynamicMember(selectedItemInfo, "runeName"));
			if (skillRuneInfo != null)
			{
				// Each quality in skillRuneInfo.qualities was added together with a range by
				// AddQualityAndLevel. The range is inclusive, so start 1 and end 5 give the level
				// strings "1" through "5".
				RxIntegerRange range = GetDynamicIndexAs<RxIntegerRange>(skillRuneInfo.levelRanges, quality);
				Vector<string> levels = new Vector<string>(0, false);
				for (int i = range.start; i <= range.end; i++)
				{
					levels.push(PSConverter.ToString(i));
				}
				
				m_skillRunesLevelDropdown.SetDataProvider(new RxArrayCollection(levels));
				m_skillRunesLevelDropdown.SetSelectedIndex(0, true);
			}
		}
		
		protected virtual void OnGrantSkillRuneButtonClicked()
		{
			object selectedItemInfo = m_skillRunesDropdown.GetSelectedData();
			DebugSupport.SkillRuneInfo skillRuneInfo = GetDynamicIndexAs<DebugSupport.SkillRuneInfo>(m_skillRunesToIdMap, GetDynamicMember(selectedItemInfo, "runeName"));
			if (skillRuneInfo != null)
			{
				string quality = m_skillRunesQualityDropdown.GetSelectedData() as string;
				string levelString = m_skillRunesLevelDropdown.GetSelectedData() as string;
				if (quality != null && levelString != null)
				{
					// A level inside the quality's range may have no item for that quality;
					// GetItemName then returns null and nothing is granted.
					string itemName = skillRuneInfo.GetItemName(quality, levelString);
					if (itemName != null)
					{
						ExecuteGrantItemCommand(itemName, 1, false);
					}
				}
			}
		}
		
		private void CreatePetsGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Pets", "pets");							// this adds element globally

			RxUIElementContainer contentView = view.GetView() as RxUIElementContainer;
			if (contentView != null)
			{
				contentView.GetLayout().SetVerticalGap(5);
				
				contentView.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Grant Pet"));
				contentView.addChild(CreateSeparator(0xCCCCCC));

				RxUIElementContainer row = CreateHGroup(5);
				row.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Pet:"));		// this adds element globally
				row.GetLayout().align = "center";
				m_petGroupDropdown = CreateDropdown("Select Pet", GetPetGroups(), new System.Action<RxUISelectionEvent>(OnPetGroupSelected), false, 10);		// this adds element globally
				m_petGroupDropdown.SetDropdownPosition("left");
				row.addChild(m_petGroupDropdown);
				contentView.addChild(row);
				
				row = CreateHGroup(5);
				row.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Quality:"));		// this adds element globally
				row.GetLayout().align = "center";
				m_petGroupQualityDropdown = CreateDropdown(string.Empty, null, new System.Action<RxUISelectionEvent>(OnPetQualitySelected), false, 10);		// this adds element globally
				m_petGroupQualityDropdown.SetDropdownPosition("left");
				row.addChild(m_petGroupQualityDropdown);
				contentView.addChild(row);
				
				row = CreateHGroup(5);
				row.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Level:"));		// this adds element globally
				row.GetLayout().align = "center";
				m_petGroupLevelDropdown = CreateDropdown(string.Empty, null, null, false, 10);		// this adds element globally
				m_petGroupLevelDropdown.SetDropdownPosition("left");
				row.addChild(m_petGroupLevelDropdown);
				contentView.addChild(row);
	
				contentView.addChild(CreateSmallButton("Grant Pet", new System.Action(OnGrantPetButtonClicked)));
				contentView.addChild(CreateVerticalSeparator(5));
				
				contentView.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Grant Pet Evo Materials"));
				contentView.addChild(CreateSeparator(0xCCCCCC));
				
				row = CreateHGroup(5);
				row.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Type:"));		// this adds element globally
				row.GetLayout().align = "center";
				// These type strings must match the ones compared in OnPetItemTypeSelected, which
				// maps each to an item-name prefix.
				m_petItemTypeDropdown = CreateDropdown("Select Pet Resource Type", Array_fn.Array((object)new string[] {"Claw", "Fish", "XP", "Speed Up Items", "Scrolls"}), new System.Action<RxUISelectionEvent>(OnPetItemTypeSelected), false, 10);		// this adds element globally
				m_petItemTypeDropdown.SetDropdownPosition("left");
				row.addChild(m_petItemTypeDropdown);
				contentView.addChild(row);
		
				row = CreateHGroup(5);
				row.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Item:"));		// this adds element globally
				row.GetLayout().align = "center";
				m_petItemDropdown = CreateDropdown(string.Empty, null, null, false, 10);		// this adds element globally
				m_petItemDropdown.SetDropdownPosition("left");
				// The item dropdown and the amount row ignore the mouse until a type is chosen;
				// OnPetItemTypeSelected turns mouseChildren back on for both.
				m_petItemDropdown.mouseChildren = false;
				row.addChild(m_petItemDropdown);
				contentView.addChild(row);
				
				m_grantPetItemInputRow = new _AS3_RxDebugPanel_1258.DebugTextInputRow("Amount:", "Grant", new System.Action(OnGrantPetEvoMatsButtonClicked), "debug_panel", null);
				// Default amount; OnGrantPetEvoMatsButtonClicked converts it with
				// PSConverter.ToInt.
				m_grantPetItemInputRow.SetText("100");
				m_grantPetItemInputRow.mouseChildren = false;
				contentView.addChild(m_grantPetItemInputRow);
				
				contentView.addChild(CreateVerticalSeparator(5));
				
				contentView.addChild(CreateTextLabel(14, 0xFFFFFF, false, "Utilities"));
				contentView.addChild(CreateSeparator(0xCCCCCC));

				contentView.addChild(CreateButton("Reset Pet Cooldowns", new System.Action(OnResetPetCooldownsButtonClicked)));
				contentView.addChild(CreateButton("Reset Pet Hub Buildings", new System.Action(OnResetPetHubButtonClicked)));
				contentView.addChild(CreateButton("Upgrade All Buildings To Max", new System.Action(OnUpgradeAllBuildingsToMax)));
				contentView.addChild(CreateButton("Reset All Pet State", new System.Action(OnResetAllPetState)));
			}
		}
		
		protected virtual void OnGrantPetButtonClicked()
		{
			// Builds the grant id as petPrefix + quality, and for non-egg qualities adds "_lvl_"
			// plus a level padded to two digits: level "5" becomes "_lvl_05", while "12" stays
			// "_lvl_12".
			string petIdString = null;
			object petInfo = m_petGroupDropdown.GetSelectedData();
			DebugSupport.PetInfo petInfoData = GetDynamicIndexAs<DebugSupport.PetInfo>(m_petGroupToIdMap, GetDynamicMember(petInfo, "petGroup"));
			if (petInfoData != null)
			{
				string quality = m_petGroupQualityDropdown.GetSelectedData() as string;
				petIdString = petInfoData.petPrefix + quality;
				if (quality != "egg")
				{
					string levelString = (m_petGroupLevelDropdown.GetSelectedData() as string);
					if (PSConverter.ToBoolean(levelString))
					{
						petIdString += "_lvl_" + (levelString.Length >= 2 ? levelString : "0" + levelString);
					}
				}
			}
			
			// Sent through the game command console as "debugGrantPet <id>".
			RxGameCommandConsole.instance.Execute("debugGrantPet " + petIdString);
		}
		
		protected virtual void OnPetGroupSelected(RxUISelectionEvent @event)
		{
			object petInfo = m_petGroupDropdown.GetSelectedData();
			DebugSupport.PetInfo petInfoData = GetDynamicIndexAs<DebugSupport.PetInfo>(m_petGroupToIdMap, GetDynamicMember(petInfo, "petGroup"));
			if (petInfoData != null)
			{
				m_petGroupQualityDropdown.SetDataProvider(new RxArrayCollection(petInfoData.qualities));
				// Selects index 1, the second quality in the order ParseRow first met them in the
				// battle-pet table.
				m_petGroupQualityDropdown.SetSelectedIndex(1, true);
			}
		}

		protected virtual void OnPetQualitySelected(RxUISelectionEvent @event)
		{
			object petInfo = m_petGroupDropdown.GetSelectedData();
			string quality = m_petGroupQualityDropdown.GetSelectedData() as string;
			DebugSupport.PetInfo petInfoData = GetDynamicIndexAs<DebugSupport.PetInfo>(m_petGroupToIdMap, GetDynamicMember(petInfo, "petGroup"));
			if (petInfoData != null)
			{
				if (quality != "egg")
				{
					// Egg qualities get no range from ParseRow, so the egg branch clears the level
					// dropdown instead of listing levels.
					RxIntegerRange range = GetDynamicIndexAs<RxIntegerRange>(petInfoData.levelRanges, quality);
					Vector<string> levels = new Vector<string>(0, false);
					for (int i = range.start; i <= range.end; i++)
					{
						levels.push(PSConverter.ToString(i));
					}
					
					m_petGroupLevelDropdown.SetDataProvider(new RxArrayCollection(levels));
					m_petGroupLevelDropdown.SetSelectedIndex(0, true);
				}
				else
				{
					m_petGroupLevelDropdown.SetDataProvider(null);
					m_petGroupLevelDropdown.SetButtonText(string.Empty);
				}
			}
		}

		protected virtual void OnPetItemTypeSelected(RxUISelectionEvent @event)
		{
			m_petItemDropdown.mouseChildren = true;
			m_grantPetItemInputRow.mouseChildren = true;
			string selectedValue = m_petItemTypeDropdown.GetSelectedData() as string;
			if (selectedValue == "Claw")
			{
				// Each prefix matches a group that ParseItemCSV fills; GetItemList parses the item
				// table on first use.
				m_petItemDropdown.SetDataProvider(new RxArrayCollection(GetItemList("battlepet_evolution_")));
			}
			else if (selectedValue == "Fish")
			{
				m_petItemDropdown.SetDataProvider(new RxArrayCollection(GetItemList("battlepet_fusion_resource_")));
			}
			else if (selectedValue == "XP")
			{
				m_petItemDropdown.SetDataProvider(new RxArrayCollection(GetItemList("battlepet_xp_")));
			}
			else if (selectedValue == "Speed Up Items")
			{
				m_petItemDropdown.SetDataProvider(new RxArrayCollection(GetItemList("buildingUpgradeSpeedup")));
			}
			else if (selectedValue == "Scrolls")
			{
				m_petItemDropdown.SetDataProvider(new RxArrayCollection(GetItemList("battlepet_skill_upgrade_resource")));
			}
			// The button text is reset after the list is swapped so a label from the previous list
			// is not left showing.
			m_petItemDropdown.SetButtonText("Select Item");
		}

		private void CreateLeaderboardsGroup()
		{

			RxCollapsibleView view = CreateCollapsibleView("Leaderboards", "leaderboards");	// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				m_fakeLeaderboardsCheckbox = CreateCheckBox("Use Fake Leaderboards", new System.Action(OnFakeLeaderboardsClicked));
				contentView.addChild(m_fakeLeaderboardsCheckbox);
				
				contentView.addChild(CreateButton("Toggle Leaderboard Rewards", new System.Action(OnLeaderboardRewardsClicked)));
			}
		}

		private void CreateUIGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("UI", "ui");				// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				// These two checkboxes exist only on phones; their handlers and UpdateUIView
				// null-check the fields so other targets skip them.
				if (RxTarget.IsPhone())
				{
					m_uiUseTooltipCompareCheckBox = CreateCheckBox("Use Tooltip Compare Panel", new System.Action(OnUseTooltipComparePanelToggled));
					contentView.addChild(m_uiUseTooltipCompareCheckBox);
					
					m_uiPositionComparePanelToLeftCheckBox = CreateCheckBox("Position Compare Panel to Left", new System.Action(OnPositionComparePanelToggled));
					contentView.addChild(m_uiPositionComparePanelToLeftCheckBox);
				}

				contentView.addChild(CreateButton("Text Designer", new System.Action(ShowTextDesigner)));
				contentView.addChild(CreateButton("Show Render Groups", new System.Action(ShowConfigRenderGroupPanel)));
				
				m_uiToggleSceneRenderButton = CreateButton("Toggle 3D Scene Render", new System.Action(OnToggleSceneRender));
				contentView.addChild(m_uiToggleSceneRenderButton);
				
				m_uiToggleTextRenderButton = CreateButton("Toggle Text Render", new System.Action(OnToggleTextRender));
				contentView.addChild(m_uiToggleTextRenderButton);
				
				contentView.addChild(CreateButton("Count UI Elements", new System.Action(OnTraceUIButtonClicked)));
				contentView.addChild(CreateButton("Reset Announcements", new System.Action(OnResetAnnouncementsClicked)));
				m_uiCountResultsLabel = CreateTextLabel(11, 0xFFFFFF, true);
				contentView.addChild(m_uiCountResultsLabel);
			}
		}
		
		private void CreateErrorTestingGroup()
		{
			RxCollapsibleView view = CreateCollapsibleView("Error Testing", "error");				// this adds element globally

			RxUI3DElement contentView = view.GetView();
			if (contentView != null)
			{
				contentView.addChild(CreateButton("Crash Game", new System.Action(CrashGame)));
				contentView.addChild(CreateButton("Force Exit Game", new System.Action(ExitGame)));
			}
		}

		/// <summary>
		/// Every group is created here: it picks the symbol for the target, names the view with the
		/// id that keys s_viewOpenState, appends it to m_content when present, and registers open
		/// and close listeners with weak references.
		/// </summary>
		private RxCollapsibleView CreateCollapsibleView(string titleText, string id)
		{
			RxCollapsibleView view = new RxCollapsibleView("debug_panel", RxTarget.IsPhone() ? COLLAPSIBLE_VIEW_SYMBOL_PHONE : COLLAPSIBLE_VIEW_SYMBOL);
			view.SetButtonText(titleText);
			view.name = id;

			if (m_content != null)
			{
				m_content.addChild(view);
			}
			
			view.addEventListener("open", new System.Action<Event>(OnViewOpened), false, 0, true);
			view.addEventListener("close", new System.Action<Event>(OnViewClosed), false, 0, true);

			return view;
		}
		
		/// <summary>
		/// Records the open state under the view's name; because the map is static, the state
		/// persists for panels built later.
		/// </summary>
		protected virtual void OnViewOpened(Event @event)
		{
			RxCollapsibleView view = @event.target as RxCollapsibleView;
			new PSSetIndex().SetIndexToBoolean(s_viewOpenState, view.name, true);
		}
		
		protected virtual void OnViewClosed(Event @event)
		{
			RxCollapsibleView view = @event.target as RxCollapsibleView;
			new PSSetIndex().SetIndexToBoolean(s_viewOpenState, view.name, false);
		}

		/// <summary>
		/// A container with a horizontal linear layout; the gap is the spacing between children,
		/// for example 10 for the class button row.
		/// </summary>
		private RxUIElementContainer CreateHGroup(int gap = 5)
		{
			RxUIElementContainer group = new RxUIElementContainer();
			RxLinearLayout layout = new RxLinearLayout();
			layout.SetVerticalLayout(false);
			layout.SetHorizontalGap(gap);
			group.SetLayout(layout);

			return group;
		}

		/// <summary>
		/// An empty element used only for its height, adding vertical space between controls in a
		/// vertical layout.
		/// </summary>
		private RxUI3DElement CreateVerticalSeparator(int height = 5)
		{
			RxUI3DElement separator = new RxUI3DElement();
			separator.height = height;

			return separator;
		}

		/// <summary>
		/// callbackParams is forwarded to SetCallback; the class buttons pass a one-element array
		/// that arrives as the callback's string argument.
		/// </summary>
		private RxButton CreateButton(string labelText, System.Delegate callback, Array callbackParams = null)
		{
			RxButton button = new RxButton("debug_panel", RxTarget.IsPhone() ? BUTTON_SYMBOL_PHONE : BUTTON_SYMBOL, false, 0);
			button.SetLabel(labelText);
			button.SetCallback(callback, callbackParams);

			return button;
		}

		private RxButton CreateSmallButton(string labelText, System.Delegate callback, Array callbackParams = null)
		{
			RxButton button = new RxButton("debug_panel", SMALL_BUTTON_SYMBOL, false, 0);
			button.SetLabel(labelText);
			button.SetCallback(callback, callbackParams);

			return button;
		}

		/// <summary>
		/// Returns the toggle typed as RxButton; handlers read its state through IsSelected or
		/// toggled. The icon hides when unselected and the label is not auto-laid out.
		/// </summary>
		private RxButton CreateCheckBox(string labelText, System.Delegate callback, Array callbackParams = null)
		{
			RxToggleButton checkbox = new RxToggleButton("debug_panel", RxTarget.IsPhone() ? CHECKBOX_SYMBOL_PHONE : CHECKBOX_SYMBOL);
			checkbox.SetLabel(labelText);
			checkbox.SetCallback(callback, callbackParams);
			checkbox.SetHideIconWhenUnselected(true);
			checkbox.SetAutoLayoutLabel(false, false);
			return checkbox;
		}

		/// <summary>
		/// On phones the size is scaled by 1.5 and converted with PSConverter.ToInt, so 14 becomes
		/// 21. Multiline labels get the default item width so their text wraps inside the panel,
		/// and the colour is unpacked as BGR.
		/// </summary>
		private RxTextLabel CreateTextLabel(int size, uint color, bool multiline, string text = null)
		{
			if (RxTarget.IsPhone())
			{
				size = PSConverter.ToInt(size * 1.5);
			}
			RxTextLabelPrimitive label = new RxTextLabelPrimitive();
			label.SetFont("text", size, true);
			label.color.UnpackBGR(color);
			label.multiline = multiline;
			
			if (multiline == true)
			{
				label.width = GetDefaultItemWidth();
			}
			
			if (text != null)
			{
				label.text = text;
			}

			return label;
		}

		/// <summary>
		/// Both the selection-changed and selection-repeat events call the same handler, so
		/// choosing the current entry again re-runs the chain. gridHeight is applied only when
		/// sizeToContent is false and gridHeight is not -1, and the data source is passed to
		/// RxArrayCollection as given.
		/// </summary>
		private RxDropdownMenu CreateDropdown(string buttonLabel, [AsUntyped] object dataSource, System.Delegate callback, bool sizeToContent = false, int gridHeight = -1)
		{
			RxDropdownMenu dropdown = new RxDropdownMenu();
			dropdown.CreateFromXFL("debug_panel", "(dropdown)basicDropdown", false, 0, true);
			dropdown.SetButtonText(buttonLabel);
			dropdown.SetUpdateButtonOnSelection(true);
			
			if (callback != null)
			{
				dropdown.addEventListener("RxSelectionChanged", callback, false, 0, true);
				dropdown.addEventListener("RxSelectionRepeat", callback, false, 0, true);
			}
			
			if (sizeToContent)
			{
				dropdown.SetSizeToContent(sizeToContent);
			}
			else if (gridHeight != -1)
			{
				(dropdown.GetItemGrid().GetLayout() as RxVerticalGridLayout).SetGridHeight(gridHeight);
			}

			dropdown.SetDataProvider(new RxArrayCollection(dataSource));
			return dropdown;
		}

		/// <summary>
		/// A 2-pixel-high bar of the default item width, fully opaque, used under section headings.
		/// </summary>
		private RxShape CreateSeparator(uint color)
		{
			RxShape separator = new RxShape();
			separator.SetColorFromBGRA(color);
			separator.alpha = 1;
			separator.width = GetDefaultItemWidth();
			separator.height = 2;
			return separator;
		}
		
		/// <summary>
		/// m_itemGroups is assigned first so the GetItemList calls below find it set and do not
		/// call back into ParseItemCSV. Row 0 is skipped; a row goes to a group when its name
		/// starts with one of four prefixes or equals the skill-upgrade resource name, and every
		/// other row is ignored.
		/// </summary>
		private void ParseItemCSV()
		{
			m_itemGroups = Object_fn.Object();
			
			Vector<object> currentGroup;
			// First let's try to organize the information better
			RxAssetCSV items = RxGlobalAssets.s_itemCSV;
			
			for (int i = 1; i < items.rows; i++)
			{
				string itemName = items.GetColString("name", i);
				if (String.indexOf(itemName, "battlepet_evolution_", 0) == 0)
				{
					currentGroup = GetItemList("battlepet_evolution_");
				}
				else if (String.indexOf(itemName, "battlepet_fusion_resource_", 0) == 0)
				{
					currentGroup = GetItemList("battlepet_fusion_resource_");
				}
				else if (String.indexOf(itemName, "battlepet_xp_", 0) == 0)
				{
					currentGroup = GetItemList("battlepet_xp_");
				}
				else if (String.indexOf(itemName, "buildingUpgradeSpeedup", 0) == 0)
				{
					currentGroup = GetItemList("buildingUpgradeSpeedup");
				}
				else if (itemName == "battlepet_skill_upgrade_resource")
				{
					currentGroup = GetItemList("battlepet_skill_upgrade_resource");
				}
				else
				{
					continue;
				}
				
				if (currentGroup != null)
				{
					// The label falls back to the item name when the display name is null or
					// empty.
					string label = RxInventoryUtils.GetItemDisplayName(itemName, 1, false);
					currentGroup.push(Object_fn.Object(new string[] {"itemName", "label"}, new object[] {itemName, label != null && label.Length > 0 ? label : itemName}));
				}
			}
		}
		
		/// <summary>
		/// An empty vector is created and stored for a group name with no entries, so callers
		/// always get a vector; a pet type with no matching rows simply shows an empty dropdown.
		/// </summary>
		private Vector<object> GetItemList(string groupName)
		{
			if (!PSConverter.ToBoolean(m_itemGroups))
			{
				ParseItemCSV();
			}
			
			if (PSUnaryOperation.UntypedEqualsNull(GetDynamicIndex(m_itemGroups, groupName)))
			{
				SetDynamicIndex<Vector<object>>(m_itemGroups, groupName, new Vector<object>(0, false));
			}
			
			return GetDynamicIndexAs<Vector<object>>(m_itemGroups, groupName);
		}
		
		/// <summary>
		/// Parses the skill-rune table once per class. The empty vector stored first marks the
		/// class as done even if no row matches, so later calls return the cached, possibly empty,
		/// list.
		/// </summary>
		private Vector<object> GetSkillRunes(string playerClass)
		{
			// step 1 -- parse CSV data
			if (PSUnaryOperation.UntypedEqualsNull(GetDynamicIndex(m_skillRunesList, playerClass)))
			{
				SetDynamicIndex<Vector<object>>(m_skillRunesList, playerClass, new Vector<object>(0, false));
				
				RxAssetCSV skillRunesCSV = RxGlobalAssets.s_skillRunesCSV;
				RxAssetCSV itemCSV = RxGlobalAssets.s_itemCSV;
				for (int i = 1; i < skillRunesCSV.rows; ++i)
				{
					string runeName = skillRunesCSV.GetColString("runeName", i);
					string itemName = skillRunesCSV.GetColString("itemName", i);
					string dispName = itemCSV.GetMappedString("dispName", itemName);
					string runeDisplayName = RxLocalizationManager.GetStringByName(dispName, null);
					string icon = skillRunesCSV.GetColString("icon", i);
					// A row is kept only if its icon column contains the class string, for example
					// "wizard" from GetClasses.
					if (String.indexOf(icon, playerClass, 0) == -1)
					{
						continue;
					}
					
					// find skill rune info object
					DebugSupport.SkillRuneInfo info = GetDynamicIndexAs<DebugSupport.SkillRuneInfo>(m_skillRunesToIdMap, runeName);
					// The info map is keyed by runeName and shared by all classes, so several rows
					// with the same runeName merge into one SkillRuneInfo, and only the first of
					// them adds a dropdown entry.
					if (info == null)
					{
						info = new DebugSupport.SkillRuneInfo(runeName);
						SetDynamicIndex<DebugSupport.SkillRuneInfo>(m_skillRunesToIdMap, runeName, info);
						GetDynamicIndexAs<Vector<object>>(m_skillRunesList, playerClass).push(Object_fn.Object(new string[] {"runeName", "label"}, new object[] {runeName, runeDisplayName}));
					}
					
					// The quality and level come from the item table row of this rune's item, and
					// AddQualityAndLevel widens the rune's range for that quality.
					int itemRowNum = itemCSV.GetRowNumberFromFirstColumnMapping(itemName);
					string itemQuality = itemCSV.GetColString("quality", itemRowNum);
					int itemLevel = itemCSV.GetColInt("level", itemRowNum, 0);
					
					info.AddQualityAndLevel(itemQuality, itemLevel, itemName);
				}
			}
            
			return GetDynamicIndexAs<Vector<object>>(m_skillRunesList, playerClass);
		}
		
		private Vector<object> GetPetGroups()
		{
			if (m_petGroupList == null)
			{
				ParseBattlePets();
			}
			
			return m_petGroupList;
		}
		
		/// <summary>
		/// Rebuilds both the list and the map from scratch. Rows whose isAvailable is exactly 0 are
		/// skipped, while a missing value reads as the default -1 and is kept. The first row of
		/// each group adds a dropdown entry with its localized display name, and every kept row is
		/// handed to that group's PetInfo.ParseRow.
		/// </summary>
		private void ParseBattlePets()
		{
			m_petGroupList = new Vector<object>(0, false);
			m_petGroupToIdMap = Object_fn.Object();
			
			RxAssetCSV battlePetCSV = RxGlobalAssets.s_battlePetsCSV;
			for (int i = 1; i < battlePetCSV.rows; i++)
			{
				// skip unavailable pets
				if (battlePetCSV.GetColInt("isAvailable", i, -1) == 0)
				{
					continue;
				}
				
				// find info object
				string petGroup = battlePetCSV.GetColString("group", i);
				if (PSUnaryOperation.UntypedEqualsNull(GetDynamicIndex(m_petGroupToIdMap, petGroup)))
				{
					SetDynamicIndex<DebugSupport.PetInfo>(m_petGroupToIdMap, petGroup, new DebugSupport.PetInfo(petGroup));
					m_petGroupList.push(Object_fn.Object(new string[] {"petGroup", "label"}, new object[] {petGroup, RxLocalizationManager.GetStringByName(battlePetCSV.GetColString("displayName", i), null)}));
				}
				
				DebugSupport.PetInfo info = GetDynamicIndexAs<DebugSupport.PetInfo>(m_petGroupToIdMap, petGroup);
				info.ParseRow(i);
			}
		}
		
		private int GetDefaultItemWidth()
		{
			return RxTarget.IsPhone() ? DEFAULT_WIDTH_PHONE : DEFAULT_WIDTH;
		}

		///////////////////////////////////////////////////////////////////////
		// UI CALLBACKS

		private void OnApplyTimeOffsetButtonClicked()
		{
			// The typed text is converted to a number and sent as minutes in "debugtimeoffset
			// <n>"; both readouts are refreshed right away instead of waiting for the next Update.
			double offset = PSConverter.ToNumber(m_timeOffsetInputRow.GetValue());
			RxCommandConsole.instance.Execute("debugtimeoffset " + PSConverter.ImplicitToString(offset));
			UpdateTimeOffsetFields();
			UpdateEventInfo();
		}

		private void OnInvincibiltyToggled()
		{
			RxCommandConsole.instance.Execute("invinciblecharacter");
		}

		private void OnInfiniteManaToggled()
		{
			RxCommandConsole.instance.Execute("infinitemana");
		}

		private void OnKillCharacterButtonClicked()
		{
			RxCommandConsole.instance.Execute("killcharacter");
		}
		
		public virtual void OnResetApprenticeButtonClicked()
		{
			RxCommandConsole.instance.Execute("apprenticeQuestReset");
		}
		
		public virtual void OnResetAnnouceButtonClicked() {
			RxCommandConsole.instance.Execute("resetannounce");
		}
		
		public virtual void OnResetWingsButtonClicked()
		{
			RxCommandConsole.instance.Execute("resetwing");
		}

		private void OnToggleAutomation()
		{
			RxAutomated.ToggleGameplayAutomated();
		}

		private void OnDisplayLoadoutButtonClicked()
		{
			RxCommandConsole.instance.Execute("inv displayloadout");
		}

		/// <summary>
		/// A debug loadout row is listed when its community column is "1" or when the transaction
		/// server allows command console display; an empty displayName falls back to the row's
		/// name.
		/// </summary>
		private void OnOtherLoadoutsButtonClicked()
		{
			Vector<object> loadoutList = new Vector<object>(0, false);
			
			string loadoutId;
			string loadoutLabel;
			string commmunity;
			int i;
			bool canDisplay;
			if (RxGlobalAssets.s_debugloadoutsCSV != null)
			{
				for (i = 1; i < RxGlobalAssets.s_debugloadoutsCSV.rows; i++)
				{
					commmunity = RxGlobalAssets.s_debugloadoutsCSV.GetColString("community", i);
					canDisplay = RxTransactionServer.instance.AllowCommandConsoleDisplay();
					if (commmunity == "1" || canDisplay)
					{
						loadoutId = RxGlobalAssets.s_debugloadoutsCSV.GetColString("name", i);
						loadoutLabel = RxGlobalAssets.s_debugloadoutsCSV.GetColString("displayName", i);
						if (loadoutLabel == null || loadoutLabel.Length == 0)
						{
							loadoutLabel = loadoutId;
						}
						loadoutList.push(Object_fn.Object(new string[] {"id", "label"}, new object[] {loadoutId, loadoutLabel}));
					}
				}
			}
			
			// The selector shows {id, label} entries, and OnLoadoutSelected hides it and sends
			// "inv namedloadout <id>".
			RxDebugPanelGridSelector loadoutSelector = new RxDebugPanelGridSelector("debug_panel", "gridSelectorDialog", false, 0);
			loadoutSelector.SetTitleBarText("Select Loadout");
			loadoutSelector.SetDataSource(loadoutList);
			loadoutSelector.SetSelectionCallback(new System.Action<RxDebugPanelGridSelector, object>(OnLoadoutSelected));
			loadoutSelector.ShowModal(false, true, -1, false);
		}
		
		private void OnLoadoutSelected(RxDebugPanelGridSelector dialog, object loadoutInfo)
		{
			dialog.Hide(false);
			RxGameCommandConsole.instance.Execute("inv namedloadout " + GetDynamicMemberString(loadoutInfo, "id"));
		}

		private void OnSellAllItemsButtonClicked()
		{
			RxGameCommandConsole.instance.Execute("inv sellall");
		}

		private void OnFillInventoryButtonClicked()
		{
			RxGameCommandConsole.instance.Execute("inv fill");
		}

		private void OnSortInventoryButtonClicked()
		{
			RxGameCommandConsole.instance.Execute("inv sort");
		}

		/// <summary>
		/// The item-set selector is given plain strings, so the selection callback receives the
		/// chosen set name.
		/// </summary>
		private void OnChooseItemSetButtonClicked()
		{
			Vector<object> itemSetList = new Vector<object>(0, false);
			
			string itemSetName;
			int i;
			for (i = 1; i < RxGlobalAssets.s_itemSetsCSV.rows; i++)
			{
				itemSetName = RxGlobalAssets.s_itemSetsCSV.GetColString("setName", i);
				itemSetList.push(itemSetName);
			}
			
			RxDebugPanelGridSelector itemSetSelector = new RxDebugPanelGridSelector("debug_panel", "gridSelectorDialog3Columns", false, 0);
			itemSetSelector.SetTitleBarText("Select Item Set");
			itemSetSelector.SetDataSource(itemSetList);
			itemSetSelector.SetSelectionCallback(new System.Action<RxDebugPanelGridSelector, string>(OnItemSetSelected));
			itemSetSelector.ShowModal(false, true, -1, false);
		}

		private void OnItemSetSelected(RxDebugPanelGridSelector dialog, string itemSetName)
		{
			string itemSetCSVString = RxGlobalAssets.s_itemSetsCSV.GetMappedString("currentItems", itemSetName);
			string levelRangeString = RxGlobalAssets.s_itemSetsCSV.GetMappedString("levelRange", itemSetName);
			// currentItems holds comma-separated item names, each granted once below.
			Array itemArray = String.split(itemSetCSVString, ",", int.MaxValue);
			int prefixedLevel = -1;
			
			// levelRange is read as "low:high". With "10:20" and a player at level 15,
			// prefixedLevel is 15; at level 25 it falls back to the low bound, 10.
			if (levelRangeString != null)
			{
				// calculate the prefixed level based on the player's level
				Array rangeLowHighStrings = String.split(levelRangeString, ":", int.MaxValue);
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if (player != null && rangeLowHighStrings.length >= 2)
				{
					int playerLevel = player.GetLevel();
					if (PSBinaryOperation.GreaterThanOrEqualIntObj(playerLevel, (object)rangeLowHighStrings[0]) && PSBinaryOperation.LessThanOrEqualIntObj(playerLevel, (object)rangeLowHighStrings[1]))
					{
						prefixedLevel = playerLevel;
					}
					else
					{
						prefixedLevel = PSConverter.ToInt((object)rangeLowHighStrings[0]);
					}
				}
			}
			
			string equipName;
			int equipRow;
			foreach (object equipNameObj in itemArray)
			{
				equipName = PSConverter.ToString(equipNameObj);
				string modifiedEquipName = equipName;
				equipRow = RxGlobalAssets.s_itemCSV.GetRowNumberFromFirstColumnMapping(modifiedEquipName);
				// Only names missing from the item table get the level suffix, so with
				// prefixedLevel 10 a missing "sword" is granted as "sword_10" while a name found
				// in the table is granted unchanged.
				if (prefixedLevel != -1 && equipRow == -1)
				{
					modifiedEquipName += "_" + PSConverter.ImplicitToString(prefixedLevel); 
				}
				ExecuteGrantItemCommand(modifiedEquipName, 1, false);
			}
			
			dialog.Hide(false);
			// Shown after every item has been sent, whatever each grant command did.
			Rx3DDialogManager.instance.ShowBasicNotification(Object_fn.Object(new string[] {"text"}, new object[] {"Item set added to inventory"}));
		}

		private void OnChooseJewelButtonClicked()
		{
			Vector<object> jewelList = new Vector<object>(0, false);
			
			// The jewel list is built only once; later clicks reuse the static list.
			if (s_jewelList == null) {
				s_jewelList = new Vector<object>(0, false);
				
				string name;
				string prefix;
				string shape;
				string quality;
				int level;
				// The pattern has three groups, so a match gives four results: the whole match, a
				// word prefix, a one-letter quality from the bracketed set, and trailing digits.
				// Names that do not match are skipped.
				RegExp regEx = new RegExp("(\\w+)_([f|s|e|l|a])_(\\d+)$", string.Empty);
				object allJewels = Object_fn.Object();
				int colIndex;
				Array results;
				DebugSupport.JewelInfo jewel;
				
				// First let's try to organize the information better
				for (colIndex = 1; colIndex < RxGlobalAssets.s_socketPropertiesCSV.rows; colIndex++)
				{
					name = RxGlobalAssets.s_socketPropertiesCSV.GetColString("shardname", colIndex);
					results = String.match(name, regEx);
					if (results != null && results.length == 4)
					{
						prefix = PSConverter.ImplicitToString((object)results[0]);
						shape = RxGlobalAssets.s_socketPropertiesCSV.GetColString("shape", colIndex);
						quality = PSConverter.ImplicitToString((object)results[2]);
						level = PSConverter.ToInt((object)results[3]);
						
						// The first name with a given prefix creates its JewelInfo and label;
						// later names with that prefix only raise numLevels to the highest level
						// seen and add unseen qualities.
						if (!Dynamic.hasOwnProperty(allJewels, prefix))
						{
							jewel = new DebugSupport.JewelInfo(prefix, shape, level, Array_fn.Array((object)new string[] {quality}));
							SetDynamicIndex<DebugSupport.JewelInfo>(allJewels, prefix, jewel);
							
							// -1 is not found but won't ever be now
							int itemRowIndex = RxGlobalAssets.s_itemCSV.GetRowNumberFromFirstColumnMapping(name);
							string label = RxGlobalAssets.s_itemCSV.GetColString("dispName", itemRowIndex);
							string itemQuality = RxGlobalAssets.s_itemCSV.GetColString("quality", itemRowIndex);
							// The label reads "<localized name> - <quality> - Lvl <level>", for
							// example "... - Lvl 3"; setting it also fills the lower-case copy
							// that JewelFilterFunc searches.
							string fullLabel = RxLocalizationManager.GetStringByName(label, null) + " - " + itemQuality + " - Lvl " + PSConverter.ImplicitToString(level);
							jewel.label = fullLabel;
							s_jewelList.push(jewel);
						}
						else
						{
							jewel = GetDynamicIndex(allJewels, prefix) as DebugSupport.JewelInfo;
							if (level > jewel.numLevels)
							{
								jewel.numLevels = level;
							}
							if (jewel.qualities.indexOf(quality, 0) == -1)
							{
								jewel.qualities.push(quality);
							}
						}
					}
				}
			}
			
			RxDebugPanelGridSelector jewelSelector = new RxDebugPanelGridSelector("debug_panel", "gridSelectorDialog3ColumnsSearch", false, 0);
			jewelSelector.SetTitleBarText("Select Jewel");
			jewelSelector.SetDataSource(s_jewelList);
			jewelSelector.SetFilterFunc(new System.Func<object, string, bool>(JewelFilterFunc));
			jewelSelector.SetSelectionCallback(new System.Action<RxDebugPanelGridSelector, object>(OnJewelSelected));
			jewelSelector.ShowModal(false, true, -1, false);
		}
		
		/// <summary>
		/// Rejects anything that is not a JewelInfo; a null token accepts every jewel, otherwise
		/// the token must occur in the lower-case label.
		/// </summary>
		private bool JewelFilterFunc(object data, string token)
		{
			DebugSupport.JewelInfo jewelData = data as DebugSupport.JewelInfo;
			if (jewelData == null)
			{
				return false;
			}
			else
			{
				if (token == null)
				{
					return true;
				}
				return (String.indexOf(jewelData.m_lowerCaseLabel, token, 0) != -1);
			}
		}
		
		private void OnJewelSelected(RxDebugPanelGridSelector dialog, object data)
		{
			DebugSupport.JewelInfo jewelInfo = data as DebugSupport.JewelInfo;
			// Grants one of the jewel's baseName with the grant notification off, then shows its
			// own message using the jewel's label.
			ExecuteGrantItemCommand(jewelInfo.baseName, 1, false);
			Rx3DDialogManager.instance.ShowBasicNotification(Object_fn.Object(new string[] {"text"}, new object[] { GetDynamicMemberString(data, "label") + " added to your inventory"}));
		}
		
		/// <summary>
		/// The list is rebuilt only when the label's parent is visible and an update is pending. A
		/// call while it is hidden marks the update pending, so the next visible call rebuilds it,
		/// and visible calls after a rebuild do nothing until that happens.
		/// </summary>
		public virtual void UpdateEventInfo()
		{
			if (m_eventInfoLabel != null && m_eventInfoLabel.parent.visible)
			{
				if (m_eventInfoUpdatePending)
				{
					string labelText = "Current Events:\n";
					
					Array events = RxSpecialEventsManager.instance.GetActiveEvents();
					// Each active event id is looked up for its schedule data, and that data's
					// eventId is written on its own line.
					for (int i = 0; i < events.length; i++)
					{
						RxSpecialEvent_EventScheduleData eventInfo = RxSpecialEventsManager.instance.GetEventData(PSConverter.ToString((object)events[i]));
						labelText += eventInfo.eventId + "\n";
					}
					
					m_eventInfoLabel.text = labelText;
					m_eventInfoUpdatePending = false;
				}
			}
			else
			{
				m_eventInfoUpdatePending = true;
			}
		}

		private void OnCloseBtnClick()
		{
			Hide(false);
		}

		private void OnChangeClassButtonClicked(string classId)
		{
			RxCommandConsole.instance.Execute("class switch " + classId);
		}
		
		/// <summary>
		/// After sending the command the row is prefilled with the next level, capped at 60:
		/// entering 59 leaves 60, and entering 60 leaves 60.
		/// </summary>
		private void OnSetPlayerLevelButtonClicked()
		{
			RxCommandConsole.instance.Execute("setplayerlevel " + m_playerLevelInputRow.GetValue());
			int newLevel = PSConverter.ToInt(Math.min(60, PSConverter.ToInt(m_playerLevelInputRow.GetValue()) + 1));
			m_playerLevelInputRow.SetText(PSConverter.ToString(newLevel));
		}

		private void OnSetClassPromotionLevelClicked()
		{
			RxCommandConsole.instance.Execute("promote " + m_promotionLevelInputRow.GetValue());
		}

		private void OnAddExperienceButtonClicked()
		{
			RxCommandConsole.instance.Execute("addplayerexperience " + m_addXpInputRow.GetValue());
		}

		private void OnAddApprenticeXPToApprentice()
		{
			RxCommandConsole.instance.Execute("awardApprenticeXP " + m_addApprenticeXpInputRow.GetValue());
		}

		private void OnFakeLeaderboardsClicked()
		{
			// Stored as "1" or "0"; UpdateUIView reads the same key back to set the checkbox.
			RxLaunchParameters.WriteKey("fakeLeaderboards", m_fakeLeaderboardsCheckbox.IsSelected() ? "1" : "0");
		}
		
		private void OnLeaderboardRewardsClicked()
		{
			RxSpecialEvents_DebugCollectInProgressLeaderboards message = new RxSpecialEvents_DebugCollectInProgressLeaderboards();
			RxTransactionServer.instance.SendMessage(message);
		}

		private void OnToggleActorInfoDisplay()
		{
			RxUI.SetDisplayActorInfo(m_toggleActorInfoCheckbox.IsSelected());
		}
		
		private void OnToggleActorBoundsDisplay()
		{
			RxUI.SetDisplayActorBounds(m_toggleActorBoundsCheckbox.IsSelected());
		}

		private void OnClearStoreHistory()
		{
			RxCommandConsole.instance.Execute("store clearhistory");
		}

		private void OnGrantGoldButtonClicked()
		{
			RxCommandConsole.instance.Execute("store grantmoney gold " + m_grantGoldInputRow.GetValue());
		}

		private void OnGrantGemsButtonClicked()
		{
			RxCommandConsole.instance.Execute("store grantmoney platinum " + m_grantGemsInputRow.GetValue());
		}

		private void OnGrantArenaEnergyButtonClicked()
		{
			RxCommandConsole.instance.Execute("store grantmoney arenaEnergy " + m_grantEnergyInputRow.GetValue());
		}
		
		private void OnGrantGuildContributionButtonClicked()
		{
			RxCommandConsole.instance.Execute("store grantmoney guildContributionPoints " + m_grantGuildContributionInputRow.GetValue());
		}
		
		private void OnGrantFineSoulButtonClicked()
		{
			RxCommandConsole.instance.Execute("store grantmoney special_promote_soul_fine " + m_grantFineSoulInputRow.GetValue());
		}
		
		private void OnGrantPvPEnergyButtonClicked()
		{
			RxCommandConsole.instance.Execute("store grantmoney pvpEnergy " + m_pvpEnergyInputRow.GetValue());
		}
		
		private void OnGrantWingSkinTokenButtonClicked()
		{
			// The typed amount is parsed as an integer and sent as the item quantity, with no
			// grant notification.
			ExecuteGrantItemCommand("pvpWingSkinToken", PSConverter.ToInt(parseInt_fn.parseInt(m_pvpWingSkinTokenInputRow.GetValue(), 0)), false);
		}
		
		private void OnGrantWingStatTokenButtonClicked()
		{
			ExecuteGrantItemCommand("pvpWingStatToken", PSConverter.ToInt(parseInt_fn.parseInt(m_pvpWingStatTokenInputRow.GetValue(), 0)), false);
		}

		private void OnWingAppearanceLevelChangeClicked()
		{
			RxCommandConsole.instance.Execute("setwinglevel 0 0 " + m_wingAppearanceLevelInputRow.GetValue());
			// The highest appearance level is the wing skins table's row count minus one; with 11
			// rows it is 10, and the row is prefilled with the typed value plus one, capped there.
			int maxSkinLevel = RxGlobalAssets.s_wingSkinsCSV.rows - 1;
			int newLevel = PSConverter.ToInt(Math.min(maxSkinLevel, PSConverter.ToInt(m_wingAppearanceLevelInputRow.GetValue()) + 1));
			m_wingAppearanceLevelInputRow.SetText(PSConverter.ToString(newLevel));
		}
		
		
		private void OnWingStatLevelChangeClicked()
		{
			// The typed stat level goes in the middle argument with zeros on either side; the
			// prefill is capped at RxWingManager's maximum stat level.
			RxCommandConsole.instance.Execute("setwinglevel 0 " + m_wingPowerLevelInputRow.GetValue() + " 0");
			int maxStatLevel = RxWingManager.instance.GetMaxStatLevel();
			int newLevel = PSConverter.ToInt(Math.min(maxStatLevel, PSConverter.ToInt(m_wingPowerLevelInputRow.GetValue()) + 1));
			m_wingPowerLevelInputRow.SetText(PSConverter.ToString(newLevel));
		}
		
		private void OnWingMilestoneLevelChangeClicked()
		{
			RxCommandConsole.instance.Execute("setwinglevel " + m_wingMilestoneLevelInputRow.GetValue() + " 0 0");
			int maxMilestoneLevel = RxGlobalAssets.s_wingMilestonesCSV.rows - 1;
			int newLevel = PSConverter.ToInt(Math.min(maxMilestoneLevel, PSConverter.ToInt(m_wingMilestoneLevelInputRow.GetValue()) + 1));
			m_wingMilestoneLevelInputRow.SetText(PSConverter.ToString(newLevel));
		}

		private void OnResetButtonClicked()
		{
			// Title and message come from localization ids; two buttons are shown and the alert
			// closes itself on any click before calling OnResetCharacterConfirmationClosed.
			RxAlert alert = new RxAlert(-1);
			alert.SetTitleId("debug_panel_reset_char_title");
			alert.SetMessageId("debug_panel_reset_char_message");
			alert.SetAutoCloseOnButtonClick(true);
			alert.ConfigureButtonVisiblity(true, true, false, false, 1);		// yes, no (neither cancel or auction)
			alert.SetButtonClickCallback(new System.Action<RxAlert, int>(OnResetCharacterConfirmationClosed));
			alert.ShowModal(false, false, -1, false);
		}
		
		private void OnResetCharacterConfirmationClosed(RxAlert dialog, int result)
		{
			// Result 0, the first of the two visible buttons, resets the character, disconnects
			// from the transaction server and refreshes the browser; any other result does
			// nothing.
			if (result == 0)
			{
				RxCommandConsole.instance.Execute("resetcharacter");
				RxTransactionServer.instance.Disconnect();
				RxExternalInterface.RefreshBrowser();
			}
		}
		
		private void OnCompleteMainMissionsButtonClicked()
		{
			// Both mission-completion handlers tell RxUI that map progression changed right after
			// sending their command.
			RxCommandConsole.instance.Execute("mission advanceto allmain");
			RxUI.OnMapProgressionStateUpdated();
		}
		
		private void OnAdvanceMainMissionSlotButtonClicked()
		{
			RxCommandConsole.instance.Execute("mission advance 0");
		}
		
		private void OnShowRatePromptClicked()
		{
			Hide(false);
			Rx3DDialogManager.instance.ShowRateGameDialog();
		}

		private void OnCompleteAllQuestsButtonClicked()
		{
			RxCommandConsole.instance.Execute("quest completeall");
		}

		private void OnCompleteAllMapsButtonClicked()
		{
			RxCommandConsole.instance.Execute("mission advanceto all");
			RxUI.OnMapProgressionStateUpdated();
		}

		private void OnResetMapButtonClicked()
		{
			ResetMap();
		}
		
		private void ResetMap()
		{
			RxCommandConsole.instance.Execute("resetmap");
		}

		private void OnChangeMapButtonClicked()
		{
			// The map selector is only built and shown when the transaction server allows debug
			// panel display.
			if (!RxTransactionServer.instance.AllowDebugPanelDisplay())
			{
				return;
			}
				
			// The selector is cached as a dialog named "debugChangeMaps", so its data and tabs are
			// built only the first time; later opens reuse them and only reset the selection
			// callback.
			RxDebugPanelTabbedGridSelector selector = Rx3DDialogManager.instance.GetDialogByName("debugChangeMaps") as RxDebugPanelTabbedGridSelector;
			if (selector == null)
			{
				bool checkCommandLevel = false;
				selector = new RxDebugPanelTabbedGridSelector(true, "debug_panel", "gridSelectorDialogWithTabs");
				selector.name = "debugChangeMaps";
				selector.SetTitleBarText("Select Map");
				
				Array mapSelectorInfo = new Array();
				
				int i;
				string commmunity;
				string debug;
				
				for (i = 1; i < RxGlobalAssets.s_levelsCSV.rows; i++)
				{
					// Updated on every row, and the last value decides which tabs are offered; if
					// the levels table has no data rows it stays false and only the All tab
					// appears.
					checkCommandLevel = RxTransactionServer.instance.AllowCommandConsoleDisplay();
					commmunity = RxGlobalAssets.s_levelsCSV.GetColString("community", i);
					debug = RxGlobalAssets.s_levelsCSV.GetColString("debug", i);
					if (commmunity == "1" || checkCommandLevel)
					{
						string levelName = RxGlobalAssets.s_levelsCSV.GetColString("dispName", i);
						string localizedName = RxLocalizationManager.GetStringByName(levelName, null);
						// The localized name replaces the raw dispName only when localization
						// returns a non-empty string.
						if (string.Empty != localizedName) {
							levelName = localizedName;
						}
						string mapName = RxGlobalAssets.s_levelsCSV.GetColString("identifier", i);
						string difficulty = RxGlobalAssets.s_levelsCSV.GetColString("difficulty", i);
						string type = RxGlobalAssets.s_levelsCSV.GetMappedString("type", mapName);
						mapSelectorInfo.push(Object_fn.Object(new string[] { "mapName", "label", "debug", "difficulty", "type" }, new object[] { mapName, levelName, debug, difficulty, type }));
					}
				}
				
				Vector<string> breakdownLabels;
				// Users with command console access get every difficulty, type and debug tab;
				// others see only All.
				if (checkCommandLevel)
				{
					breakdownLabels = Vector_fn.Vector<string>(Array_fn.Array((object)new string[] {ALL_LABEL, DEBUG_LABEL, NORMAL_LABEL, HEROIC_LABEL, CHAMPION_LABEL, BOUNTIES_LABEL, DUNGEON_LABEL}));
				}
				else
				{
					breakdownLabels = Vector_fn.Vector<string>(Array_fn.Array((object)new string[] {ALL_LABEL}));
				}
				
				selector.SetDataSourceForFilteredGrid(mapSelectorInfo, breakdownLabels, new System.Func<object, string, bool>(MapFilterFunc));
			}
			
			selector.SetSelectionCallback(new System.Action<RxDebugPanelGridSelector, object>(OnMapSelectionChanged));
			selector.ShowModal(false, true, -1, false);
			
			// The panel hides itself after the selector is shown so the modal is not covered.
			Hide(false);
		}
		
		protected virtual void OnMapSelectionChanged(RxDebugPanelGridSelector dialog, object data)
		{
			string mapName = GetDynamicMember(data, "mapName") as string;
			// Sends "resetmap <mapName>" through the game console; ResetMap sends the same command
			// without a map name.
			RxGameCommandConsole.instance.Execute("resetmap " + mapName);
		}
		
		/// <summary>
		/// All, or a null token, shows every map. A map counts as debug when its debug value is not
		/// null, "0" or empty, and such maps appear only in the Debug tab; the rest are sorted by
		/// difficulty ("superHeroic" goes to Champion) or by type ("bounty", "dungeon").
		/// </summary>
		private bool MapFilterFunc(object data, string token)
		{
			if (data == null)
			{
				return false;
			}
			else
			{
				if (token == null || token == ALL_LABEL)
				{
					return true;
				}
				else
				{
					bool isNormal = true;
					if (!PSUnaryOperation.UntypedEqualsNull(GetDynamicMember(data, "debug")) && GetDynamicMemberString(data, "debug") != "0" && GetDynamicMemberString(data, "debug") != string.Empty)
					{
						isNormal = false;
					}
					if (token == DEBUG_LABEL && !isNormal)
					{
						return true;
					}
					else if (token == NORMAL_LABEL && GetDynamicMemberString(data, "difficulty") == "normal" && isNormal)
					{
						return true;
					}
					else if (token == HEROIC_LABEL && GetDynamicMemberString(data, "difficulty") == "heroic" && isNormal)
					{
						return true;
					}
					else if (token == CHAMPION_LABEL && GetDynamicMemberString(data, "difficulty") == "superHeroic" && isNormal)
					{
						return true;
					}
					else if (token == BOUNTIES_LABEL && GetDynamicMemberString(data, "type") == "bounty" && isNormal)
					{
						return true;
					}
					else if (token == DUNGEON_LABEL && GetDynamicMemberString(data, "type") == "dungeon" && isNormal)
					{
						return true;
					}
				}
				
				return false;
			}
		}
		
		protected override void LayoutChildren()
		{
			// The clip and view rects span the content's width and the panel height below the
			// scroller; a panel 718 high with the scroller at y 40 shows 678 pixels of content.
			if (m_scrollHelper != null && m_content != null && height > 0)
			{
				m_scroller.SetClipRect(0, 0, m_content.width, height - m_scroller.y, true);
				m_scrollHelper.SetViewRect(0, 0, m_content.width, height - m_scroller.y, false);
			}
		}
		
		protected override void PositionDialog()
		{
			// Anchors the panel to the stage's right edge, 50 pixels from the top, filling the
			// rest of the height; a 768-high stage gives a height of 718, which the height setter
			// also applies to the background.
			x = RxUI3DStage.instance.width - width;
			y = 50;
			height = RxUI3DStage.instance.height - y;
		}

		private void ExecuteGrantItemCommand(string itemName, int quantity, bool showNotification)
		{
			// For example pvpWingSkinToken with quantity 5 sends "inv debuggrant pvpWingSkinToken
			// 5 identify"; the notification, when requested, uses the item's display name for that
			// quantity.
			string command = "inv debuggrant " + itemName + " " + PSConverter.ImplicitToString(quantity) + " identify";
			RxCommandConsole.instance.Execute(command);
			
			if (showNotification)
			{
				string message = "Granted " + PSConverter.ImplicitToString(quantity) + " " + RxInventoryUtils.GetItemDisplayName(itemName, quantity, false);
				Rx3DDialogManager.instance.ShowBasicNotification(Object_fn.Object(new string[] {"text"}, new object[] {message}));
			}
		}

		private void CrashGame()
		{
			// Sets member "x" on a null reference so the Crash Game button makes the dynamic
			// runtime fail.
			object nullObject = null;
			new PSSetMember("x").SetMemberToInt(nullObject, 100);
		}

		private void ExitGame()
		{
			RxMainMobile.ExitGame();
		}

		private void OnToggle3dVisibility()
		{
			RxUI3DStage.instance.SetLayersVisible(!RxUI3DStage.instance.GetLayersVisible());
			UpdateUIView();
		}
		
		private void OnToggleRenderCount()
		{
			// Cycles the render pass count: 1 gives 3, 3 gives 2, 2 gives 1.
			int newPasses = (int)((RxUI3DStage.instance.m_numRenderPasses + 1) % 3 + 1);
			RxGameCommandConsole.instance.Execute("ui setRenderCount " + PSConverter.ImplicitToString(newPasses));
			UpdateUIView();
		}

		private void ShowTextDesigner()
		{
			Rx3DDialogManager.instance.Show3DTextDesignerDialog();
			Hide(false);
		}
		
		private void OnUseTooltipComparePanelToggled()
		{
			if (m_uiUseTooltipCompareCheckBox != null)
			{
				// Stored as "1" or "0"; UpdateUIView sets the checkbox from the same launch
				// parameter.
				RxLaunchParameters.WriteKey("useEquipmentTooltipPanel", m_uiUseTooltipCompareCheckBox.toggled ? "1" : "0");
			}
		}
		
		private void OnPositionComparePanelToggled()
		{
			if (m_uiPositionComparePanelToLeftCheckBox != null)
			{
				RxLaunchParameters.WriteKey("anchorEquipmentTooltipPanelToLeft", m_uiPositionComparePanelToLeftCheckBox.toggled ? "1" : "0");
			}
		}

		private void OnResetAnnouncementsClicked()
		{
			RxUI.ResetShowPanelViews();
		}
		
		private void OnTraceUIButtonClicked()
		{
			// The panel is hidden during the count and shown again afterwards; the counts come
			// back as an untyped object read by member name.
			visible = false;
			object counts = RxXFLUtils.CountChildren(RxUI3DStage.instance, null);
			m_uiCountResultsLabel.SetText(
				"Total Children: " + GetDynamicMemberString(counts, "sum") +
				"\nContainers: " + GetDynamicMemberString(counts, "containers") +
				"\nBitmaps: " + GetDynamicMemberString(counts, "sprite") +
				"\nText:" + GetDynamicMemberString(counts, "textLabel") + " (" + GetDynamicMemberString(counts, "textCharCount") + " Characters)\n"
				);
			visible = true;
		}
		
		private void OnToggleSceneRender()
		{
			// Sends the opposite of the current scene render state and relabels the buttons
			// through UpdateUIView.
			RxGameCommandConsole.instance.Execute("render scene " + (RxMain.instance.IsSceneRenderEnabled() ? "0" : "1"));
			UpdateUIView();
		}
		
		private void OnToggleTextRender()
		{
			RxGameCommandConsole.instance.Execute("ui renderText " + (RxUIRenderLayer.s_renderText ? "0" : "1"));
			UpdateUIView();
		}

		protected virtual void OnGrantPetEvoMatsButtonClicked()
		{
			object selectedItem = m_petItemDropdown.GetSelectedData();
			if (PSConverter.ToBoolean(selectedItem))
			{
				// Grants the selected item's itemName in the amount typed in the row, with a
				// notification; an empty selection does nothing.
				ExecuteGrantItemCommand(new PSGetMember("itemName").GetMemberToString(selectedItem), PSConverter.ToInt(m_grantPetItemInputRow.GetValue()), true);
			}
		}

		private void OnResetPetCooldownsButtonClicked()
		{
			// Sends two commands: one resets the pet raid cooldowns and the other resets all
			// cooldowns.
			RxGameCommandConsole.instance.Execute("battlepets resetraidcooldowns");
			RxGameCommandConsole.instance.Execute("cooldown reset all");
		}
		
		private void OnUpgradeAllBuildingsToMax()
		{
			// The upgrade command is sent first, then the alert offers a map reset through
			// OnResetMapConfirmationClosed.
			RxGameCommandConsole.instance.Execute("battlepets upgrade all");
			
			RxAlert alert = new RxAlert(-1);
			alert.DEBUG_SetTitleText("Reset Map Required");
			alert.DEBUG_SetMessageText("A map reset is required for this change to take effect.  Reset map now?");
			alert.SetAutoCloseOnButtonClick(true);
			alert.ConfigureButtonVisiblity(true, true, false, false, 0);		// yes, no (neither cancel or auction)
			alert.SetButtonClickCallback(new System.Action<RxAlert, int>(OnResetMapConfirmationClosed));
			alert.ShowModal(false, false, -1, false);
		}
		
		private void OnResetAllPetState()
		{
			RxGameCommandConsole.instance.Execute("battlepets resetpets");
		}
		
		private void OnResetPetHubButtonClicked()
		{
			// Same pattern as OnUpgradeAllBuildingsToMax: send the command, then offer a map
			// reset.
			RxGameCommandConsole.instance.Execute("battlepets resetallbuildings");
			
			RxAlert alert = new RxAlert(-1);
			alert.DEBUG_SetTitleText("Reset Map Required");
			alert.DEBUG_SetMessageText("A map reset is required for this change to take effect.  Reset map now?");
			alert.SetAutoCloseOnButtonClick(true);
			alert.ConfigureButtonVisiblity(true, true, false, false, 0);		// yes, no (neither cancel or auction)
			alert.SetButtonClickCallback(new System.Action<RxAlert, int>(OnResetMapConfirmationClosed));
			alert.ShowModal(false, false, -1, false);
		}
		
		/// <summary>
		/// Result 0 resets the current map; any other result leaves it as is.
		/// </summary>
		private void OnResetMapConfirmationClosed(RxAlert dialog, int result)
		{
			if (result == 0)
			{
				ResetMap();
			}
		}

		private void UpdateTimeOffsetFields()
		{
			// The offset is divided by 60000, read as milliseconds to minutes, so 90000 shows 1.5
			// min; times use RxDate.Now(true).
			string displayNowString = "Current offset: " + PSConverter.ImplicitToString(RxDate.GetDebugTimeOffset() / 60000.0) + " min\n" +
										"Current time: " + RxDate.toString(RxDate.Now(true)) + "\n" +
										"Current UTC: " + RxDate.toUTCString(RxDate.Now(true));

			if (m_timeOffsetInfoField != null)
			{
				m_timeOffsetInfoField.text = displayNowString;
			}
		}

		private void UpdateUIView()
		{
			// The button labels describe the action that a click would take, based on the current
			// render state.
			m_uiToggleSceneRenderButton.GetTextLabel().SetText(RxMain.instance.IsSceneRenderEnabled() ? "Turn OFF Scene Render" : "Turn ON Scene Render");
			m_uiToggleTextRenderButton.GetTextLabel().SetText(RxUIRenderLayer.s_renderText ? "Turn OFF Text Render" : "Turn ON Text Render");
			
			if (m_uiUseTooltipCompareCheckBox != null)
			{
				m_uiUseTooltipCompareCheckBox.toggled = RxLaunchParameters.GetBoolean("useEquipmentTooltipPanel");
			}
			if (m_uiPositionComparePanelToLeftCheckBox != null)
			{
				m_uiPositionComparePanelToLeftCheckBox.toggled = RxLaunchParameters.GetBoolean("anchorEquipmentTooltipPanelToLeft");
			}

			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null && m_playerLevelInputRow != null)
			{
				// Prefilled with the player's current level plus one, so pressing Change raises it
				// by one level.
				m_playerLevelInputRow.SetText(PSConverter.ToString(player.GetLevel() + 1));
			}
			
			if (m_wingMilestoneLevelInputRow != null)
			{
				// The three wing rows are prefilled with the current milestone, stat and skin
				// levels plus one.
				m_wingMilestoneLevelInputRow.SetText(PSConverter.ToString(RxWingManager.instance.GetMilestoneLevel() + 1));
			}
			
			if (m_wingPowerLevelInputRow != null)
			{
				m_wingPowerLevelInputRow.SetText(PSConverter.ToString(RxWingManager.instance.GetStatLevel() + 1));
			}
			
			if (m_wingAppearanceLevelInputRow != null)
			{
				m_wingAppearanceLevelInputRow.SetText(PSConverter.ToString(RxWingManager.instance.GetSkinLevel() + 1));
			}
			
			if (m_fakeLeaderboardsCheckbox != null)
			{
				m_fakeLeaderboardsCheckbox.SetSelected(RxLaunchParameters.GetBoolean("fakeLeaderboards"), false);
			}
			
			if (m_toggleActorInfoCheckbox != null)
			{
				m_toggleActorInfoCheckbox.SetSelected(RxUI.GetDisplayActorInfo(), false);
			}
			
			if (m_toggleActorBoundsCheckbox != null)
			{
				m_toggleActorBoundsCheckbox.SetSelected(RxUI.GetDisplayActorBounds(), false);
			}
		}
		
		
		private void ShowConfigRenderGroupPanel()
		{
			Hide(false);
			Rx3DDialogManager.instance.ShowDebugRenderGroupPanel();
		}
		
		/// <summary>
		/// Runs only while the panel is in the update queue, joined in OnAddedToStage and left in
		/// OnRemovedFromStage, refreshing the time readout each update.
		/// </summary>
		public override void Update(double deltaTime)
		{
			UpdateTimeOffsetFields();
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			AddToUpdateQueue();
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RemoveFromUpdateQueue();
		}

		/// <summary>
		/// Thin wrappers over PlayScript dynamic index and member access, used to read and write
		/// untyped map objects and entries by string key.
		/// </summary>
		private static object GetDynamicIndex(object target, string key)
		{
			return new PSGetIndex().GetIndexToUntyped(target, key);
		}

		private static T GetDynamicIndexAs<T>(object target, object key) where T : class
		{
			return new PSGetIndex().GetIndexToReference<T>(target, key);
		}

		private static void SetDynamicIndex<T>(object target, string key, T value) where T : class
		{
			new PSSetIndex().SetIndexToReference<T>(target, key, value);
		}

		private static object GetDynamicMember(object target, string memberName)
		{
			return new PSGetMember(memberName).GetMemberToUntyped(target);
		}

		private static string GetDynamicMemberString(object target, string memberName)
		{
			return new PSGetMember(memberName).GetMemberImplicitToString(target);
		}

	}
}
