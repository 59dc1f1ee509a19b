using System;

using _root;
using game.core;
using game.localization;
using game.offlineprogression;
using game.ui3d.controls;
using engine.core;
using engine.localization;
using game.ui3d.core;
using flash.events;
using game.ui.core;
using game.ui.data;
using game.messages.mission;
using game.messages.telemetry;
using game.telemetry;

using Array = _root.Array;

namespace game.ui3d.dialogs
{
	public class RxOfflineProgression : RxPanel
	{
		// ART COMPONENTS *****
		private RxButton m_faqButton;
		private RxTextLabel m_title;
		private RxTextLabel m_descriptionField;
		private RxTextLabel m_timeRemainingField;
		private RxTextLabel m_headerField;
		private RxTextLabel m_tipText;
		private RxTextLabel m_squireName;
		private RxTextLabel m_levelLabel;
		private RxProgressBar m_progressBar;
		private RxDataGrid m_grid;
		private RxScrollBarBase m_scrollBar;
		
		// CALLbacks *****
		private Delegate m_initializedCallback;
		
		/// <summary>
		/// Level last written into the level label. It stays at -1 until that label is added, and
		/// UpdateDisplayData re-localizes the label only when the manager reports a different
		/// value.
		/// </summary>
		private int m_squireLevel;
		
		protected double m_endDate = double.NaN;
		/// <summary>
		/// Starts as NaN, and any comparison with NaN is false. Update therefore sees no newer
		/// quest update until UpdateDisplayData has stored a real time.
		/// </summary>
		private double m_lastQuestUpdate = double.NaN;
		
		public RxOfflineProgression()
			: base("offline_quests", null, true, 0)
		{
			transformCenter = "center";
			m_squireLevel = -1;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// The base runs first. The named parts below, including the close button, are then
			// claimed here.
			base.OnSkinPartAdded(name, element);
			
			if (name == "dialogTitle")
			{
				m_title = element as RxTextLabel;
				m_title.SetLocaleId("dialog_offline_progression_title");
			}
			else if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new Action(OnCloseButtonClicked));
			}	
			else if (name == "faqButton")
			{
				m_faqButton = element as RxButton;
				m_faqButton.SetCallback(new Action(OnFAQButtonClicked));
			}
			else if (name == "descriptionField")
			{
				m_descriptionField = element as RxTextLabel;
				m_descriptionField.SetLocaleId("dialog_offline_progression_description");
			}
			else if (name == "headerField")
			{
				m_headerField = element as RxTextLabel;
				m_headerField.SetLocaleId("dialog_offline_progression_header");
			}
			else if (name == "tipText")
			{
				m_tipText = element as RxTextLabel;
				m_tipText.SetLocaleId("dialog_offline_progression_tip_text");
			}
			else if (name == "squireName")
			{
				m_squireName = element as RxTextLabel;
				m_squireName.SetLocaleId("dialog_offline_progression_apprentice_name");
			}
			else if (name == "levelLabel")
			{
				// The level read here becomes the baseline that UpdateDisplayData compares
				// against.
				m_squireLevel = RxOfflineProgressionManager.instance.GetSquireLevel();
				
				Array args = new Array();
				args.push(m_squireLevel);
				
				m_levelLabel = element as RxTextLabel;
				m_levelLabel.SetLocaleId("label_tournament_jewel_level", args); // using the tournament text
			}
			else if (name == "grid")
			{
				m_grid = element as RxDataGrid;
			}
			else if (name == "timeRemainingField")
			{
				m_timeRemainingField = element as RxTextLabel;
				// The time argument is empty until Update formats the real countdown.
				m_timeRemainingField.SetLocaleId("dialog_offline_progression_refresh_time", new Array(string.Empty));
			}
			else if (name == "progress")
			{
				// The bar starts at 0 out of the server's XP-per-level value; UpdateDisplayData
				// later fills in the real experience.
				int squireExperience = 0;
				int xpToLevel = RxServerVars.instance.GetServerVars().apprenticeXPToLevel;
				
				m_progressBar = element as RxProgressBar;
				m_progressBar.value = squireExperience;
				m_progressBar.maxValue = xpToLevel;
				m_progressBar.SetLocaleId("dialog_offline_progression_xp_display", new Array(squireExperience, xpToLevel));
			}
			else if (name == "scrollBar")
			{
				m_scrollBar = element as RxScrollBarBase;
			}
		}
		
		protected override int GetTextRendererSizeForLayer(int layerIndex)
		{
			// Layer 0 falls through to the base size, as does any layer other than 1 and 2.
			switch (layerIndex)
			{
				case 0:
					break;
				case 1:
					return 768; //Main text is bigger
				case 2:
					return 1280; //Main text is even more bigger
			}
			
			return base.GetTextRendererSizeForLayer(layerIndex);
		}

		public override RxUI3DElement getChildByName(string name)
		{
			if (name == "btnstart")
			{
				// The element "btnstart" is resolved from the first grid cell's renderer instead
				// of this panel's own children.
				RxOfflineQuestRenderer renderer = m_grid.GetCellForIndex(0) as RxOfflineQuestRenderer;
				return renderer.GetChildByElementId("btnStart");
			}
			
			return base.getChildByName(name);
		}
		
		// GRAPHICS *****
		private void UpdateDisplayData()
		{
			// Stored as the baseline that Update compares the manager's time against.
			m_lastQuestUpdate = RxOfflineProgressionManager.instance.GetLastQuestUpdateTime();
			
			// For example, a stored level of 3 with the manager now reporting 4 re-localizes the
			// label with 4; equal values skip the work.
			if (m_levelLabel != null && m_squireLevel != RxOfflineProgressionManager.instance.GetSquireLevel())
			{
				m_squireLevel = RxOfflineProgressionManager.instance.GetSquireLevel();
				
				Array args = new Array();
				args.push(m_squireLevel);
				
				m_levelLabel.SetLocaleId("label_tournament_jewel_level", args); // using the tournament text
				
			}
			
			if (m_grid != null)
			{
				// Just in case we didn't update quests correctly.
				RxOfflineProgressionManager.instance.MakeOneAvailableIfNecessary();
				
				// A fresh data provider is built from the quest states on every call and replaces
				// the grid's current one.
				Vector<RxOfflineProgression_SlotState> questStates = RxOfflineProgressionManager.instance.GetQuestStates();
				RxArrayCollection dataProvider = new RxArrayCollection();
				dataProvider.SetSource(questStates, true);
				m_grid.SetDataProvider(dataProvider);
				
				// After rebinding, each visible renderer is given this panel as its parent.
				foreach(int index in m_grid.GetVisibleRenderers())
				{
					RxOfflineQuestRenderer renderer = m_grid.GetCellForIndex(index) as RxOfflineQuestRenderer;
					renderer.SetParent(this);
				}
			}
			
			if (m_progressBar != null)
			{
				int squireExperience = RxOfflineProgressionManager.instance.GetSquireExperience();
				int xpToLevel = RxServerVars.instance.GetServerVars().apprenticeXPToLevel;
				
				m_progressBar.value = squireExperience;
				m_progressBar.SetLocaleId("dialog_offline_progression_xp_display", new Array(squireExperience, xpToLevel));
			}
		}
		
		public virtual void HandleQuestStarted()
		{
			// Hides every visible quest renderer.
			foreach(int index in m_grid.GetVisibleRenderers())
			{
				RxOfflineQuestRenderer renderer = m_grid.GetCellForIndex(index) as RxOfflineQuestRenderer;
				renderer.HideAll();
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				// The external callback runs before the grid gets its scroll bar or data.
				if (m_initializedCallback != null)
				{
					m_initializedCallback.DynamicInvoke();
				}
				
				if (m_grid != null)
				{
					m_grid.SetScrollBarComponent(m_scrollBar, false);
				}
				
				UpdateDisplayData();
				// Each bounds update on the grid re-renders its cells. The listener returns 0 only
				// because it is typed as a Func.
				m_grid.addEventListener("RxBoundsUpdate", new Func<Event, int>(RefreshGrid), false, 0, true);
				
				// Joining the update queue is what makes Update run each tick.
				RxUI.AddElementToUpdateQueue(this);
			}
		}
		
		protected virtual int RefreshGrid(Event @event=null)
		{
			m_grid.RefreshCells();
			
			return 0;
		}

		// EVENTS *****
		protected virtual void OnIconLoaded(Event @event)
		{
		}
		
		private void OnCloseButtonClicked()
		{
			Hide();
			// Leaving the queue stops the per-tick countdown and grid updates.
			RxUI.RemoveElementFromUpdateQueue(this);
		}
		
		private void OnFAQButtonClicked()
		{
			string faqTitle= "dialog_offline_progression_faq_title";
			string faqDescription = "dialog_offline_progression_faq_description";
			Rx3DDialogManager.instance.ShowFAQDialog("solsticeEventFAQ", faqTitle, faqDescription);
			
			// TELEMETRY *****
			Rx3DDialogManager.instance.SetLastPanelSeen("offline_progression", string.Empty); // This sets the path for closing the dialog.
			
			Hide();
		}
		
		public override void Update(double deltaTime)
		{
			// A negative time leaves the countdown text unchanged.
			double timeForNextUpdate = RxOfflineProgressionManager.instance.GetTimeForNextQuestUpdate();
			if (timeForNextUpdate >= 0 && m_timeRemainingField != null)
			{
				double currentTime = RxDate.Now();
				// Formats the span between the next quest update and now for the refresh label.
				string timeString = RxLocalizedDate.GetDateString(timeForNextUpdate, currentTime, 105);
				
				m_timeRemainingField.SetLocaleId("dialog_offline_progression_refresh_time", new Array(timeString));
			}
			
			double lastQuestUpdate = RxOfflineProgressionManager.instance.GetLastQuestUpdateTime();
			// A manager time later than the stored one triggers a full rebuild, which stores the
			// new time. Otherwise only the visible renderers refresh themselves.
			if (lastQuestUpdate > m_lastQuestUpdate)
			{
				UpdateDisplayData();
			}
			else if (m_grid != null)
			{
				foreach(int index in m_grid.GetVisibleRenderers())
				{
					RxOfflineQuestRenderer renderer = m_grid.GetCellForIndex(index) as RxOfflineQuestRenderer;
					renderer.UpdateDisplay();
				}
			}
		}
		
		public override void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1) 
		{
			base.Show( animate, targetLayer, checkForEnvironmentClicks, childIndex );
			
			// Every show rejoins the update queue and rebuilds the display before sending the show
			// telemetry.
			RxUI.AddElementToUpdateQueue(this);
			
			UpdateDisplayData();
			
			// Create new stats object
			RxTelemetry_UIInfo data = RxUITelemetry.CreateUITelemetryDataObject2("offline_progression", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
			RxTelemetry.SendUIShowOfferTelemetryEvent(data);
		}
	}
}
