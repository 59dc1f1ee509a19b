using System;
using engine.tween;
using engine.tween.easing;
using game.actor;
using game.asset;
using game.messages.specialevents;
using game.messages.telemetry;
using game.specialevents;
using game.telemetry;
using game.tournament;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.dialogs
{
	/// <summary>
	/// The Champion Tournament is a panel that shows the current Champion card, a
	/// button to go share the card and a button to go to the jewel tournament.
	/// The jewel tournament shows the daily jewel, lets you go craft it and notifies
	/// you on whether it's new or new regen cost.
	/// Lots of images and text, and a personal version of itself for sharing
	/// The tournament adds a currency to your hero, "Daily Energy".
	/// </summary>
	public class RxChampionTournament : RxPanel
	{
		//The store button
		private RxButton m_goToStoreButton;
		
		//The jewel panel.
		private RxTournamentJewelElement m_jewelView;
		
		//The champion panel
		private RxTournamentChampionElement m_championView;
		
		//The Tab buttons
		private RxButton m_mainTabSelectedButton;
		private RxButton m_mainTabUnselectedButton;
		private RxButton m_jewelsTabSelectedButton;
		private RxButton m_jewelsTabUnselectedbutton;
		
		//Indicates how much daily energy the player has
		private RxArenaCurrencyDisplay m_energyCounter;
		
		//informs the player they have a new jewel
		private RxTextLabel m_newJewelsLabel;
		
		//Potential next event title.
		private RxTextLabel m_dialogTitle;
		
		public RxChampionTournament()
			: base("tournament")
		{
			transformCenter = "center";
		}
		
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback(new Action(OnCloseButtonClicked));
			}
			else if (name == "goToStoreButton")
			{
				m_goToStoreButton = element as RxButton;
				m_goToStoreButton.SetCallback(new Action(OnShopButtonClicked));
				m_goToStoreButton.SetLocaleId("label_store");
			}
			else if (name == "jewelView")
			{
				m_jewelView = element as RxTournamentJewelElement;
				m_jewelView.SetParent(this);
			}
			else if (name == "championView")
			{
				m_championView = element as RxTournamentChampionElement;
				m_championView.SetParent(this);
			}
			else if (name == "mainTabSelectedButton")
			{
				m_mainTabSelectedButton = element as RxButton;
				m_mainTabSelectedButton.SetLocaleId("tournament_champion_tab");
				m_mainTabSelectedButton.SetCallback(new Action<bool>(MainTabClicked), _root.Array_fn.Array(new bool[] { true }));
			}
			else if (name == "mainTabUnselectedButton")
			{
				m_mainTabUnselectedButton = element as RxButton;
				m_mainTabUnselectedButton.SetLocaleId("tournament_champion_tab");
				m_mainTabUnselectedButton.SetCallback(new Action<bool>(MainTabClicked), _root.Array_fn.Array(new bool[] { false }));
			}
			else if (name == "jewelsTabSelectedButton")
			{
				m_jewelsTabSelectedButton = element as RxButton;
				m_jewelsTabSelectedButton.SetLocaleId("tournament_jewel_tab");
				m_jewelsTabSelectedButton.SetCallback(new Action<bool>(JewelTabClicked), _root.Array_fn.Array(new bool[] { true }));
			}
			else if (name == "jewelsTabUnselectedButton")
			{
				m_jewelsTabUnselectedbutton = element as RxButton;
				m_jewelsTabUnselectedbutton.SetLocaleId("tournament_jewel_tab");
				m_jewelsTabUnselectedbutton.SetCallback(new Action<bool>(JewelTabClicked), _root.Array_fn.Array(new bool[] { false }));
			}
			else if (name == "energyCounter")
			{
				m_energyCounter = element as RxArenaCurrencyDisplay;
				//only get the energy
				m_energyCounter.SetEnergyUpdateTime(-1);
				m_energyCounter.SetEnergyMaxStringId("label_metaEventEnergyMax");
			} 
			else if (name == "newJewelsLabel")
			{
				m_newJewelsLabel = element as RxTextLabel;
				m_newJewelsLabel.visible = false;
			}
			else if (name == "dialogTitle")
			{
				m_dialogTitle = element as RxTextLabel;
				// The title comes from the tournament config row for the active tournament tag.
				int titleRow = GetTournamentConfigRow();
				string titleId = RxGlobalAssets.s_tournamentconfigCSV.GetColString("dialogTitleId", titleRow);
				m_dialogTitle.SetLocaleId(titleId);
			}
		}
		
		
		//for telemetry reporting
		/// <inheritdoc />
		public override string GetContext()
		{
			// Used for telemetry. This assumes both views were supplied by the skin; it returns
			// empty when neither is visible.
			if (m_championView.visible)
			{
				return "championView";
			}
			else if (m_jewelView.visible)
			{
				return "jewelView";
			}
			else
			{
				return string.Empty;
			}
		}
		
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxTelemetry_UIInfo telemetryInfo = RxUITelemetry.CreateUITelemetryDataObject2("champion_tournament", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null);
			RxTelemetry.SendUIShowOfferTelemetryEvent(telemetryInfo, null);
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxBitmap.ClearTemporaryAssetReferences();
		}
		
		//Gets the tournament config row based on the current tournament tag
		public virtual int GetTournamentConfigRow()
		{
			// Row 1 is the fallback when no tournament event is scheduled.
			int outRow = 1;
			RxSpecialEvent_EventScheduleData tournamentSpecialEvent = RxSpecialEventsManager.instance.GetEventDataForTag("tournament");
					
			if (tournamentSpecialEvent != null)
			{
				string tournamentID = RxSpecialEventsManager.instance.GetEventTagValueString(tournamentSpecialEvent.eventId);
				outRow = RxGlobalAssets.s_tournamentconfigCSV.GetRowNumberFromFirstColumnMapping(tournamentID);
			}
			
			return outRow;
		}
		
		/// <summary>
		/// Called when closed. Hides the dialog.
		/// </summary>
		private void OnCloseButtonClicked()
		{
			Hide();
		}
		
		
		/// <summary>
		/// Called when the store button is clicked. Hides the dialog and opens the shop.
		/// </summary>
		private void OnShopButtonClicked()
		{
			Hide();
			Rx3DDialogManager.instance.ShowGamePanel("shop", "tournament", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
			// Recording this panel as last seen makes it reopen after the shop closes.
			Rx3DDialogManager.instance.SetLastPanelSeen("champion_tournament", string.Empty);  //adds to hide last panel list so it is re-displayed after shopping
		}
		
		/// <inheritdoc />
		public override void Hide(bool animate = true)
		{
			base.Hide(animate);
			
			if (m_championView != null)
			{
				m_championView.CleanupElement();
			}
			
			// Leaving the update queue stops the per-frame updates started by InitializeUI.
			RxUI.RemoveElementFromUpdateQueue(this);
		}
		
		/// <inheritdoc />
		protected override void OnChildrenCreated(bool success)
		{
			//Assign proper values to graphics and data providers.
			base.OnChildrenCreated(success);
			// InitializeUI runs both here and in Show, so reopening the dialog resets it to the
			// champion tab. Every step has to be safe to repeat.
			InitializeUI();
		}
		
		
		public override void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);
			InitializeUI();
		}
		
		/// <summary>
		/// The flag bound to each tab button tells whether it is the selected copy. Clicking an
		/// already selected tab does nothing.
		/// </summary>
		private void MainTabClicked(bool buttonCurrentlySelected)
		{
			//if you clicked the first tab and it's not selected --change selected sub element
			if (!buttonCurrentlySelected)
			{
				m_mainTabSelectedButton.visible = true;
				m_mainTabUnselectedButton.visible = false;
				m_jewelsTabSelectedButton.visible = false;
				m_jewelsTabUnselectedbutton.visible = true;
				m_championView.visible = true;
				m_jewelView.visible = false;
			}
		}
		
		
		/// <summary>
		/// Mirror of MainTabClicked: exactly one of each selected/unselected pair is visible, and
		/// only one view is shown at a time.
		/// </summary>
		private void JewelTabClicked(bool buttonCurrentlySelected)
		{
			//if you clicked the second tab and it's not selected --change selected sub element
			if (!buttonCurrentlySelected)
			{
				m_mainTabSelectedButton.visible = false;
				m_mainTabUnselectedButton.visible = true;
				m_jewelsTabSelectedButton.visible = true;
				m_jewelsTabUnselectedbutton.visible = false;
				m_championView.visible = false;
				m_jewelView.visible = true;
			}
		}
		
		private void InitializeUI()
		{
			RxUI.AddElementToUpdateQueue(this);
			
			if (m_championView != null)
			{
				m_championView.visible = true;
				m_championView.InitializeElement();
			}
			
			if (m_jewelView != null)
			{
				m_jewelView.visible = false;
				m_jewelView.InitializeElement();
			}
			
			if (m_mainTabSelectedButton != null)
			{
				m_mainTabSelectedButton.visible = true;
			}
			
			if (m_mainTabUnselectedButton != null)
			{
				m_mainTabUnselectedButton.visible = false;
			}
			
			if (m_jewelsTabSelectedButton != null)
			{
				m_jewelsTabSelectedButton.visible = false;
			}
			
			if (m_jewelsTabUnselectedbutton != null)
			{
				m_jewelsTabUnselectedbutton.visible = true;
			}
			
			if (m_energyCounter != null)
			{
				m_energyCounter.SetCurrencyItemName("metaEventEnergy");
				RxHeroLocal thisHero = RxHeroLocal.FindPlayer();
				if (thisHero != null)
				{
					m_energyCounter.SetHero(thisHero);
				}
			}
		}
		
		//update real time to when the next jewel regenerates
		public override void Update(double deltaTime)
		{
			if (m_championView != null)
			{
				m_championView.UpdateElement();
			}
			
			if (m_jewelView != null)
			{
				m_jewelView.UpdateElement();
			}
			
			if (m_energyCounter != null)
			{
				m_energyCounter.SetEnergyUpdateTime(RxTournamentManager.instance.GetTimeUntilNextEnergy());
			}
		}

		/// <inheritdoc />
		protected override void RunShowAnimation()
		{
			// Skipped until the children exist, so there is nothing to animate before the skin is
			// built.
			if (!m_childrenCreated)
				return;
			
			alpha = 0;
			scaleX = 0.7;
			scaleY = 0.7;
			// The dialog scales from 0.7 up to full size with a Back overshoot while fading in
			// over 0.4 seconds.
			Tween.to(this, 0.4, _root.Object_fn.Object(
				new string[] { "autoAlpha", "scaleX", "scaleY", "ease", "onComplete" },
				new object[] { 1, 1, 1, new Func<double, double, double, double, double, double>(Back.easeOut), new Action(OnShowAnimationComplete) }));
		}
		
		/// <inheritdoc />
		protected override void RunHideAnimation()
		{
			// The dialog shrinks to 0.6 and fades out over the same 0.4 seconds.
			// OnHideAnimationComplete finishes the hide.
			Tween.to(this, 0.4, _root.Object_fn.Object(
				new string[] { "scaleX", "scaleY", "alpha", "ease", "onComplete" },
				new object[] { 0.6, 0.6, 0, new Func<double, double, double, double, double, double>(Back.easeIn), new Action(OnHideAnimationComplete) }));
		}
	}
}
