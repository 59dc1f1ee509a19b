/*
 * Runs the battle wings panel, where the player spends two token currencies to raise a wing stat
 * level and a wing skin level. Named skin parts are stored and wired to callbacks as they arrive,
 * and once the children exist UpdateDisplay fills the progress bars, button states and stat grid
 * from RxWingManager. A contribute click sends tokens to the wing manager and marks a level-up as
 * pending with the busy state on. The hero's RxWingUpdate event, subscribed while on stage, clears
 * that state in UpdateWings and refreshes the display.
 */
using System;
using PlayScript.DynamicRuntime;
using PlayScript;
using flash.display;
using flash.events;
using flash.geom;
using _root;
using Array = _root.Array;
using game.asset;
using game.core;
using game.wings;
using game.telemetry;
using game.actor;
using game.events;
using game.ui;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.store;
using engine.core;
using game.ui3d.util;
using engine.math;
using engine.sound;
using engine.asset;
using Number = _root.Number;
using game.ui;
using game.data;
using game.messages;
using game.messages.telemetry;
using game.wings;
using game.inventory;
using game.messages.inventory;
using game.network;
using game.messages.abilities;
using Math = _root.Math;
using Object = _root.Object;

namespace game.ui3d.wings
{
	// See RxWingsStatRenderer.cs for code relating to data grid stats.
	public class RxWingsPanel : RxPanel
	{
		// Busy indicator, mask if in 3D mode.
		private RxBusyIndicator m_busyIndicator;
		private RxUI3DElement m_viewDimmer;
		
		// Any skin elements from the XFL.
		private RxTextLabel m_titleField; 
		private RxBitmap m_background;
		private RxWingContentView m_contentView;
		private RxWingsDetailedStatsView m_detailedStatsView;

		// Need to be able to show/hide this container directly during the "stats" toggle.
		private RxUI3DElement m_skinAndStatsContainer;
		
		// Evolution stars
		private RxCurrencyDisplay m_wingStatTokenCurrency;
		private RxTextLabel m_wingStatTitle;
		private RxProgressBar m_wingStatProgressBar;
		private RxTextLabel m_wingStatLevelLabel;
		
		// Details stats
		private RxTextLabel m_nextLevelStatsTitle;
		private RxButton m_statsLevelUpButton;
		private RxDataGrid m_statsGrid;
		private RxButton m_statsButton;
		private RxArrayCollection m_statsData;
		
		// Next skin preview
		private RxCurrencyDisplay m_wingSkinTokenCurrency;
		private RxProgressBar m_wingSkinProgressBar;
		private RxTextLabel m_wingSkinLevelLabel;
		private RxTextLabel m_wingNextSkinTitle;
		private RxTextLabel m_wingNextSkinDescription;
		private RxButton m_skinsLevelUpButton;

		// FAQ
		private RxButton m_faqButton;
		
		// PvP go right
		private RxButton m_pvpButton;
		
		/// <summary>
		/// Set by OnContributeClicked and cleared only in UpdateWings. While true, UpdateDisplay
		/// keeps both contribute buttons disabled, so a second contribution can't be sent before
		/// the wing update arrives.
		/// </summary>
		private bool m_levelUpInProgress;
		
		/// <summary>
		/// Cost used only to decide whether the stat contribute button is enabled. The skin button
		/// is checked against the per-click amount instead.
		/// </summary>
		private int m_statLevelCost;
		private int m_statContributeAmountPerClick;
		private int m_skinContributeAmountPerClick;
		/// <summary>
		/// In OnContributeClicked this flag wins over m_useUptoLevelUp. When neither is set, the
		/// per-click amounts are used.
		/// </summary>
		private bool m_useAllTokens;
		private bool m_useUptoLevelUp;

		public RxWingsPanel(string xflFileName = "wings_panel", string symbolName = null, bool preloadBitmaps = false, uint frame = 0) 
			: base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// These values are read once per panel instance, so changes made after construction
			// are not picked up until a new panel is built.
			m_statLevelCost = RxServerVars.instance.GetServerVars().wingStatContributionLevelCost;
			m_statContributeAmountPerClick = RxLaunchParameters.GetInt("wingStatContributionPerClick");
			m_skinContributeAmountPerClick = RxLaunchParameters.GetInt("wingSkinContributionPerClick");
			m_useAllTokens = RxLaunchParameters.GetBoolean("wingUseAllTokens");
			m_useUptoLevelUp = RxLaunchParameters.GetBoolean("wingUseUptoLevelUp");
		}
		
		/// <summary>
		/// Forwards every name that is not matched to the base class. "titleField" is tested in its
		/// own if, ahead of the else-if chain, so it is stored here and then also falls through to
		/// the base call.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{			
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("panel_header_battle_wings");
			}
			
			if (name == "closeButton")
			{
				RxButton closeButton = element as RxButton;

				closeButton.SetCallback(OnCloseButtonClicked);
			}
			else if (name == "busyIndicator")
			{
				m_busyIndicator = element as RxBusyIndicator;
			}
			else if (name == "viewDimmer")
			{
				m_viewDimmer = element;
				m_viewDimmer.visible = false;
			}
			else if (name == "contentView")
			{
				m_contentView = element as RxWingContentView;
			}
			else if (name == "stats_and_skins")
			{
				m_skinAndStatsContainer = element;
			}
			
			// Evolution Stars.
			else if (name == "wingStatTokenCurrency")
			{
				m_wingStatTokenCurrency = element as RxCurrencyDisplay;
				m_wingStatTokenCurrency.SetCurrencyItemName("pvpWingStatToken");
				m_wingStatTokenCurrency.SetCanPurchase(false);
				m_wingStatTokenCurrency.SetShowsLimitInText(false);
			}
			else if (name == "statTitleLabel")
			{
				m_wingStatLevelLabel = element as RxTextLabel;
			}
			else if (name == "statProgress")
			{
				m_wingStatProgressBar = element as RxProgressBar;
				m_wingStatProgressBar.SetMode(0);
			}
			else if (name == "statAddButton")
			{
				m_statsLevelUpButton = element as RxButton;
				// The bound "stat" (or "skin" below) is passed to OnContributeClicked and selects
				// which token type is contributed.
				m_statsLevelUpButton.SetCallback(OnContributeClicked, new Array("stat"));
			}
			else if (name == "nextLevelStatsTitle")
			{
				m_nextLevelStatsTitle = element as RxTextLabel;
				m_nextLevelStatsTitle.SetLocaleId("label_nextLevelStatsTitle");
			}
			
			//Details Stats
			else if (name == "statsListGrid")
			{
				m_statsGrid = element as RxDataGrid;
			}
			
			// Next Skins
			else if (name == "skinTitleLabel")
			{
				m_wingSkinLevelLabel = element as RxTextLabel;
			}
			else if (name == "wingSkinTokenCurrency")
			{
				m_wingSkinTokenCurrency = element as RxCurrencyDisplay;
				m_wingSkinTokenCurrency.SetCurrencyItemName("pvpWingSkinToken");
				m_wingSkinTokenCurrency.SetCanPurchase(false);
				m_wingSkinTokenCurrency.SetShowsLimitInText(false);
			}
			else if (name == "skinProgress")
			{
				m_wingSkinProgressBar = element as RxProgressBar;
				m_wingSkinProgressBar.SetMode(0);
			}
			else if (name == "skinAddButton")
			{
				m_skinsLevelUpButton = element as RxButton;
				m_skinsLevelUpButton.SetCallback(OnContributeClicked, new Array("skin"));
			}
			else if (name == "nextSkinTitle")
			{
				m_wingNextSkinTitle = element as RxTextLabel;
			}
			else if (name == "nextSkinDesc")
			{
				m_wingNextSkinDescription = element as RxTextLabel;
			}
			
			// Other buttons.
			else if (name == "statsButton")
			{
				m_statsButton = element as RxButton;
				m_statsButton.SetLocaleId("dialog_stats");
				// Passing true opens the detailed stats view and hides the main container, content
				// view and this button.
				m_statsButton.SetCallback(OnStatsButtonClicked, new Array(true));
			}
			else if (name == "detailedStatsView")
			{
				m_detailedStatsView = element as RxWingsDetailedStatsView;
				// The list is set up while the view is still hidden, so it is ready when the stats
				// toggle shows it.
				m_detailedStatsView.SetupList();
				m_detailedStatsView.visible = false;
			}
			else if (name == "faqButton")
			{
				m_faqButton = element as RxButton;
				m_faqButton.SetCallback(OnFAQButtonClicked);
			}
			else if (name == "gotoPvPButton")
			{
				m_pvpButton = element as RxButton;
				m_pvpButton.SetLocaleId("label_go_to_coliseum");
				m_pvpButton.SetCallback(OnPvPButtonClicked);
			}
			
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		/// <summary>
		/// Everything below runs only when child creation succeeded. A missing hero just leaves the
		/// currency displays without one.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				if (hero != null)
				{
					if (m_wingStatTokenCurrency != null)
					{
						m_wingStatTokenCurrency.SetHero(hero);
					}
					
					if (m_wingSkinTokenCurrency != null)
					{
						m_wingSkinTokenCurrency.SetHero(hero);
					}
				}
				
				if (m_contentView != null)
				{
					// Weakly referenced listener (useWeakReference true), so it does not keep this
					// panel alive through the content view.
					m_contentView.addEventListener("RxInitialized", new Action<RxUIEvent>(OnContentViewInitialized), false, 0, true);
				}
				
				UpdateDisplay();
			}
		}
		
		/// <summary>
		/// Builds one grid row per stat column in the wing stats CSV header, plus an extra -1 row
		/// that the renderer shows as power score. A row is kept only if its effect at the next
		/// stat level is above zero. For example, at stat level 3, a stat whose level-4 effect is 0
		/// gets no row.
		/// </summary>
		protected virtual void SetupStatsList()
		{
			Array tempArray = new Array();
			
			// Read in the stat names from the CSV header row.
			Array titleRow = RxGlobalAssets.s_wingStatsCSV.GetRowAsStringArray(0);
			int count = 0;
			int len = (int)titleRow.length;
			for (count = 0; count < len; count++)
			{
				try
				{
					// A header name that fails to convert raises ArgumentError, which is
					// swallowed, so that column simply gets no row.
					int statType = RxAbilities_StatType.valueOf(Convert.ToString(titleRow[count]));
					
					tempArray.push(statType);
				}
				catch (ArgumentError e)
				{
					
				}
			}
			
			// Create vector of all skin/stat levels.
			m_statsData = new RxArrayCollection(null);
			Vector<Object> allStatsAndSkins = new Vector<Object>();

			// Now add all the stats.
			tempArray.push(-1);
			// Looks up each stat at GetStatLevel() + 1, the same level the renderer's upgrade
			// arrow uses. Each entry carries only statType, which RxWingsStatRenderer.SetData
			// reads.
			foreach (int statType in tempArray)
			{
				double statEffect = RxWingManager.instance.GetWingEffectForStat(statType, RxWingManager.instance.GetStatLevel() + 1);
				
				dynamic statEntry = new Object();
				statEntry.statType = statType;
				// Remove them if they are zero.
				if (statEffect > 0)
				{
					allStatsAndSkins.push(statEntry);
				}
			}
			
			if (allStatsAndSkins != null)
			{
				m_statsData.SetSource(allStatsAndSkins);
			}
			
			if (m_statsGrid != null)
			{
				m_statsGrid.SetDataProvider(m_statsData);
			}
		}
		
		/// <summary>
		/// Runs when the content view reports RxInitialized. The background is shown only when
		/// there is no actor viewer to draw over it.
		/// </summary>
		protected virtual void OnContentViewInitialized(RxUIEvent @event)
		{
			if (m_contentView != null)
			{
				RxActorViewer actorViewer = m_contentView.GetActorViewer();
				if (actorViewer != null)
				{
					actorViewer.addEventListener("RxBoundsUpdate", new Action<flash.events.Event>(OnActorViewerBoundsUpdate), false, 0, true);
					
					if (m_background != null)
					{
						m_background.visible = false;
					}
				}
				else if (m_background != null)
				{
					m_background.visible = true;
				}
				
				UpdateCutoutRectForActorViewer();

				// Dispatch the 'dialog shown' event.
				if (stage != null)
				{
					// The dialog-shown event is sent only while the panel is on a stage.
					Rx3DDialogManager.instance.DispatchDialogShow(this);
				}
			}
		}
		
		protected virtual void OnActorViewerBoundsUpdate(flash.events.Event @event)
		{
			UpdateCutoutRectForActorViewer();
		}
		
		/// <summary>
		/// Cuts a hole in the mouse shield over the actor viewer, using the bounds' position with
		/// the viewer's own width and height. It clears the cutout when there is no viewer, and
		/// does nothing without both a content view and a shield.
		/// </summary>
		private void UpdateCutoutRectForActorViewer()
		{
			if (m_contentView != null && m_mouseShield != null)
			{
				RxActorViewer actorViewer = m_contentView.GetActorViewer();
				if (actorViewer != null)
				{
					Rectangle bounds = actorViewer.GetBounds();
					m_mouseShield.SetCutoutRect(new Rectangle(bounds.x, bounds.y, actorViewer.width, actorViewer.height));
				}
				else
				{
					m_mouseShield.SetCutoutRect(null);
				}
			}
		}
		
		/// <summary>
		/// Recomputes all stat and skin widgets from RxWingManager. It is called after children are
		/// created, after every contribute click and on every wing update.
		/// </summary>
		protected virtual void UpdateDisplay()
		{
			bool max;
			int totalTokens;
			double percentDone;
			int totalXP = PSConverter.ToInt(RxWingManager.instance.GetCurrentStatXP());
			int totalNeeded = RxWingManager.instance.GetTokenToNextStatLevel();
			max = RxWingManager.instance.IsWingStatMaxLevel();
			// Held XP clamped to 0..totalNeeded, used only in the tooltip text. For example, XP
			// 150 with 100 needed shows 100/100, while the bar still animates to the raw XP.
			totalTokens = Convert.ToInt32((Math.min(Math.max(totalXP, 0), totalNeeded)));
			
			// Evolution stars.
			if (m_wingStatLevelLabel != null)
			{
				m_wingStatLevelLabel.SetLocaleId("wing_stat_level_label", new Array(new object[]{RxWingManager.instance.GetMilestoneLevel()}));
			}
			
			if (m_wingStatProgressBar != null)
			{
				// At max level the bar and its contribute button are hidden instead of updated.
				if (max)
				{
					m_wingStatProgressBar.visible = false;
					
					if (m_statsLevelUpButton != null)
					{
						m_statsLevelUpButton.visible = false;
					}
				}
				else
				{
					m_wingStatProgressBar.visible = true;
					
					m_wingStatProgressBar.maxValue = totalNeeded;
					m_wingStatProgressBar.AnimateToValue(totalXP, 0.3);
					
					// Percentage is XP × 100 / needed, clamped to 0..100 and shown with two
					// decimals. For example, 37 of 120 gives 30.83.
					percentDone = Math.min(Math.max((double)(totalXP * 100) / totalNeeded, 0), 100);
					m_wingStatProgressBar.SetLocaleId("label_basic_percent", new Array(Number.toFixed(percentDone,2)));
					m_wingStatProgressBar.SetTooltip(new Object("localeId", "wing_stat_progress_label", "localeParams", new Array(totalTokens, totalNeeded)));
				}
			}

			if (m_statsLevelUpButton != null)
			{
				int costAmount = m_statLevelCost;
				// Builds a reward-style string such as "25 pvpWingStatToken" so the inventory
				// parser can turn it into item records for the affordability check.
				string costString = costAmount + " " + "pvpWingStatToken";
				Vector<RxItemRecord> resolvedCosts = RxInventoryUtils.ParseRewardString(costString);
				
				var canLevelUp = RxPurchaseManager3D.CheckPurchaseRequirementsForItems(
					resolvedCosts, new Vector<int>(new Array(0, 1))
				);

				// Enabled only when affordable and no level-up is pending. The tooltip explains
				// why when it can't be afforded.
				m_statsLevelUpButton.enabled = canLevelUp && !m_levelUpInProgress;
				
				if (!canLevelUp)
				{
					m_statsLevelUpButton.SetTooltip("dialog_message_unable_to_wing_levelup_stat");
				}
				else
				{
					m_statsLevelUpButton.DeleteTooltip();
				}
			}
			
			// WingSkins.
			int totalSkinXP = PSConverter.ToInt(RxWingManager.instance.GetCurrentSkinXP());
			totalNeeded = RxWingManager.instance.GetTokenToNextSkinLevel();
			max = RxWingManager.instance.IsWingSkinMaxLevel();
			totalTokens = Convert.ToInt32((Math.min(Math.max(totalSkinXP, 0), totalNeeded)));
			
			if (m_wingSkinLevelLabel != null)
			{
				m_wingSkinLevelLabel.SetLocaleId("wing_skin_level_label", new Array(new object[]{RxWingManager.instance.GetSkinLevel()}));
			}
			
			if (m_wingSkinProgressBar != null)
			{
				if (max)
				{
					m_wingSkinProgressBar.visible = false;
					
					if (m_skinsLevelUpButton != null)
					{
						m_skinsLevelUpButton.visible = false;
					}
				}
				else
				{
					m_wingSkinProgressBar.visible = true;
					
					m_wingSkinProgressBar.maxValue = totalNeeded;
					m_wingSkinProgressBar.AnimateToValue(totalSkinXP, 0.3);

					percentDone = Math.min(Math.max((double)(totalSkinXP * 100) / totalNeeded, 0), 100);
					m_wingSkinProgressBar.SetLocaleId("label_basic_percent", new Array(Number.toFixed(percentDone,2)));
					m_wingSkinProgressBar.SetTooltip(new Object("localeId", "wing_skin_progress_label", "localeParams", new Array(totalTokens, totalNeeded)));
				}
			}
			
			if (m_skinsLevelUpButton != null)
			{
				int costAmount = m_skinContributeAmountPerClick;
				string costString = costAmount + " " + "pvpWingSkinToken";
				Vector<RxItemRecord> resolvedCosts = RxInventoryUtils.ParseRewardString(costString);
				
				var canLevelUp = RxPurchaseManager3D.CheckPurchaseRequirementsForItems(
					resolvedCosts, new Vector<int>(new Array(0, 1))
				);

				// Same rule as the stat button: disabled while a level-up is pending, otherwise
				// enabled when the per-click skin amount is affordable.
				m_skinsLevelUpButton.enabled = !m_levelUpInProgress ? canLevelUp : false;
				
				if (!canLevelUp)
				{
					m_skinsLevelUpButton.SetTooltip("dialog_message_unable_to_wing_levelup_skin");
				}
				else
				{
					m_skinsLevelUpButton.DeleteTooltip();
				}
			}
			
			if (m_wingNextSkinTitle != null)
			{
				m_wingNextSkinTitle.SetLocaleId(RxWingManager.instance.GetNextSkinTitleId());
			}
			
			if (m_wingNextSkinDescription != null)
			{
				m_wingNextSkinDescription.SetLocaleId(RxWingManager.instance.GetNextSkinDescriptionId());
			}
			
			// Set up the grid when values change.
			if (m_statsGrid != null)
			{
				// The grid is rebuilt on every refresh because its rows depend on the current stat
				// level.
				SetupStatsList();
			}

		}
		
		/// <summary>
		/// RxWingUpdate handler. The server's wing update ends any pending level-up before the
		/// display is refreshed.
		/// </summary>
		private void UpdateWings(RxHeroEvent @event)
		{
			if (m_levelUpInProgress)
			{
				m_levelUpInProgress = false;
				ToggleBusyState(false);
			}
			
			UpdateDisplay();
		}
		
		private void OnFAQButtonClicked()
		{
			// Records this panel as the last one seen before switching away and hiding.
			Rx3DDialogManager.instance.SetLastPanelSeen("battlewings", string.Empty);
			Rx3DDialogManager.instance.ShowFAQDialog("wingsFAQ", "wings_faq_title", "wings_faq_description");
			
			Hide();
		}
		
		private void OnPvPButtonClicked()
		{
			Rx3DDialogManager.instance.SetLastPanelSeen("battlewings", string.Empty);
			
			Rx3DDialogManager.instance.ShowGamePanel("pvp_main");
			
			Hide();
		}
		
		private void OnCloseButtonClicked()
		{
			// Returns to whichever panel was last recorded with SetLastPanelSeen.
			Hide();
			
			// Don't have to wait for the panel, just go to the previously seen panel.
			Rx3DDialogManager.instance.GotoLastPanelSeen();
		}
		
		/// <summary>
		/// true shows only the detailed stats view, and false restores the main container, content
		/// view and stats button.
		/// </summary>
		public virtual void OnStatsButtonClicked(bool param)
		{
			if (m_detailedStatsView != null)
			{ 
				m_detailedStatsView.visible = param;
			}
			
			if (m_skinAndStatsContainer != null)
			{
				m_skinAndStatsContainer.visible = (!param) ? true : false;
			}
			
			if (m_contentView != null)
			{
				m_contentView.visible = (!param) ? true : false;
			}
			
			if (m_statsButton != null)
			{
				m_statsButton.visible = (!param) ? true : false;
			}
		}
		
		/// <summary>
		/// Builds a token-name → amount object, sends the chosen token type to the wing manager and
		/// enters the pending busy state. A null parameter or a missing hero does nothing. Any
		/// value other than "stat" contributes skin tokens.
		/// </summary>
		private void OnContributeClicked(string param)
		{
			if (param != null)
			{
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				
				if (hero != null)
				{
					dynamic amountToContribute = new Object();
					
					// Use all tokens.
					if (m_useAllTokens == true)
					{
						amountToContribute = RxInventoryManager.CountItemsInInventories(new Vector<string>(new Array("pvpWingStatToken", "pvpWingSkinToken")),  new Vector<int>(new Array(0)));
					}
					// Level up with all tokens available.
					else if (m_useUptoLevelUp == true)
					{
						amountToContribute = RxInventoryManager.CountItemsInInventories(new Vector<string>(new Array("pvpWingStatToken", "pvpWingSkinToken")),  new Vector<int>(new Array(0)));
						// Caps each held count at what is still needed to level up. For example,
						// holding 50 stat tokens with 30 remaining sends 30.
						amountToContribute["pvpWingStatToken"] = RxMath.MinInt(amountToContribute["pvpWingStatToken"], RxWingManager.instance.GetRemainingStatTokenCostForLevelUp());
						amountToContribute["pvpWingSkinToken"] = RxMath.MinInt(amountToContribute["pvpWingSkinToken"], RxWingManager.instance.GetRemainingSkinTokenCostForLevelUp());
					}
					// just Add.
					else
					{
						amountToContribute["pvpWingStatToken"] = m_statContributeAmountPerClick;
						amountToContribute["pvpWingSkinToken"] = m_skinContributeAmountPerClick;
					}
					
					if (param == "stat")
					{
						RxWingManager.instance.ContributeToken(amountToContribute["pvpWingStatToken"], "pvpWingStatToken");
						// The clicked button is disabled at once. UpdateDisplay below then keeps
						// both disabled through m_levelUpInProgress.
						m_statsLevelUpButton.enabled = false;
						
					}
					else
					{
						RxWingManager.instance.ContributeToken(amountToContribute["pvpWingSkinToken"], "pvpWingSkinToken");
						m_skinsLevelUpButton.enabled = false;
					}
					
					// Mark the level up as pending until the wing update arrives.
					m_levelUpInProgress = true;
					ToggleBusyState(true);
					UpdateDisplay();
				}
			}
		}

		/// <summary>
		/// Undoes the work of OnAddedToStage and releases the content view before the base class
		/// runs.
		/// </summary>
		protected override void OnRemovedFromStage()
		{		
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
				player.removeEventListener("RxWingUpdate", new Action<RxHeroEvent>(UpdateWings));
			}
			
			if (m_contentView != null)
			{
				m_contentView.CleanUpView(true);
			}
			
			base.OnRemovedFromStage();
		}
		/// <summary>
		/// Subscribes to wing updates each time the panel is shown, paired with the removal in
		/// OnRemovedFromStage. It also sends a UI-show telemetry event on every show.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
				player.addEventListener("RxWingUpdate", new Action<RxHeroEvent>(UpdateWings));
			}
			
			RxTelemetry_UIInfo uiInfo = RxUITelemetry.CreateUITelemetryDataObject2("battlewings", "battlewings");
			RxTelemetry.SendUIShowOfferTelemetryEvent(uiInfo);
		}
		
		protected override void OnAddedToStageAndInitialized()
		{
			// The view is loaded only once children exist and the panel is on stage. Its
			// RxInitialized event then drives OnContentViewInitialized.
			if (m_childrenCreated && stage != null && m_contentView != null)
			{
				m_contentView.LoadView();
				m_contentView.addEventListener("RxInitialized", new Action<RxUIEvent>(OnContentViewInitialized), false, 0, true);
			}
		}
		
		public virtual RxActorViewer GetActorViewer()
		{
			if (m_contentView != null)
			{
				return m_contentView.GetActorViewer();
			}
			
			return null;
		}
		
		/// <summary>
		/// While busy, the content view stops taking mouse input, the dimmer is shown and the
		/// indicator spins. Turning busy off stops the indicator before hiding the dimmer.
		/// </summary>
		public virtual void ToggleBusyState(bool value)
		{
			// Show/hide the busy indicator and mouse shield.
			RxUI3DElement container = m_contentView as RxUI3DElement;
			if (container != null) 
			{
				container.mouseEnabled = !value;
				container.mouseChildren = !value;
			}

			if (value)
			{
				if (m_viewDimmer != null)
				{
					m_viewDimmer.visible = true;
				}
				if (m_busyIndicator != null)
				{
					m_busyIndicator.Start();
				}
			}
			else
			{
				if (m_busyIndicator != null)
				{
					m_busyIndicator.Stop();
				}
				if (m_viewDimmer != null)
				{
					m_viewDimmer.visible = false;
				}
			}				
		}
	}
}
