/*
 * Shows the tavern panel, a grid of every player class, where picking a row switches the local
 * hero to that class. The close button stays disabled until the tavern tutorial mission is done
 * and is enabled again after any selection. While the panel is on stage it listens for
 * `PlayerClassChanged`, and the promote button is enabled only when the hero is not waiting for a
 * class switch. Listeners are added in `OnChildrenCreated` on first build, or in `OnAddedToStage`
 * when the children already exist, and removed in `OnRemovedFromStage`. When class promotion is on
 * and unlocked, the promote button pulses and opens the promotion panel.
 */
using System;
using PlayScript.DynamicRuntime;
using engine.core;
using engine.tween;
using engine.tween.easing;
using game.actor;
using game.core;
using game.mission;
using game.messages.telemetry;
using game.telemetry;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.panels
{

	public class RxClassSelectionPanel : RxPanel
	{
		private RxTextLabel m_titleField;
		private RxDataGrid m_classGrid;
		private RxButton m_promoteBtn;

		public RxClassSelectionPanel () : base("class_selector", null, true, 0)
		{
			this.transformCenter = "center";
		}

		protected override void OnSkinPartAdded (string name, RxUI3DElement element)
		{
			if (name == "closeButton")
			{
				this.m_closeButton = element as RxButton;
				// Visual filters mark the button as disabled.
				this.m_closeButton.SetApplyDisabledFilters(true);
				this.m_closeButton.SetCallback(() => this.OnCloseButtonClicked());

				// disable until select_class_mission is completed
				this.m_closeButton.SetEnabled(RxClassSelectionPanel.IsSelectClassMissionComplete());
			}
			else if (name == "titleField")
			{
				this.m_titleField = element as RxTextLabel;
				this.m_titleField.SetLocaleId("panel_header_tavern");
			}
			else if (name == "classGrid")
			{
				this.m_classGrid = element as RxDataGrid;
				// Registered with a weak reference, since the last argument is true.
				this.m_classGrid.addEventListener("RxSelectionChanged", (Action<RxUISelectionEvent>) this.OnClassSelected, false, 0, true);
				this.m_classGrid.SetSelectionMode(0);
				this.m_classGrid.SetClippingEnabled(true);
				// Each grid item gets one class id from this list, which its `SetData` turns into
				// a class id.
				this.m_classGrid.UpdateDataProviderWithSource(RxPlayerClassUtils.GetClassIdentifierList());
			}
			else if (name == "promoteClassBtn")
			{
				this.m_promoteBtn = element as RxButton;
				this.m_promoteBtn.name = "promoteClassButton";
				this.m_promoteBtn.SetCallback(() => this.OnPromoteButtonClicked());
				this.m_promoteBtn.SetLocaleId("label_promote_hero");
				this.m_promoteBtn.visible = false; // initially off...
			}
		}

		protected override void OnChildrenCreated (bool success)
		{
			// The listener is added only when the panel is on stage, and otherwise
			// `OnAddedToStage` adds it once the children exist.
			if (success && this.stage != null)
			{
				RxUI.addEventListener("PlayerClassChanged", OnPlayerClassChanged);
				this.UpdateSelectedClass();
			}
		}

		public static bool IsSelectClassMissionComplete()
		{
			return RxMissionManager.instance.IsMissionCompleted("tut_talkTo_tavern");
		}

		public static bool IsClassPromotionMissionComplete()
		{
			// The name of the unlock mission comes from a launch parameter.
			return RxMissionManager.instance.IsMissionCompleted(RxLaunchParameters.GetString("classpromotionUnlockMission"));
		}

		private void UpdateSelectedClass ()
		{
			if(this.m_classGrid != null)
			{
				if (RxClassSelectionPanel.IsSelectClassMissionComplete())
				{
					RxHeroLocal hero = RxHeroLocal.FindPlayer();
					if (hero != null)
					{
						uint playerClass = hero.GetPlayerClass();
						// The row is found by looking up the hero's current class id in the data
						// provider.
						this.m_classGrid.SetSelectedIndex(this.m_classGrid.GetDataProvider().GetIndexOfItem(playerClass), false);
					}

					// The promote button appears only when promotion is on, the button exists and
					// its unlock mission is complete, and it then pulses its brightness without
					// end after a one-second delay.
					if ((RxServerVars.instance.GetServerVars().classPromotionEnabled != 0u) && m_promoteBtn != null &&
						RxClassSelectionPanel.IsClassPromotionMissionComplete())
					{
						m_promoteBtn.visible = true;
						Tween.to(m_promoteBtn, 1, new{delay = 1, repeat = -1, yoyo = true, ease = new Func<double, double, double, double, double>(Sine.easeInOut), colorMatrixFilter = new {brightness = 1.5, contrast = 1.5}});
					}
				}
				else
				{
					// Until the tutorial mission is done, no class is shown as selected.
					this.m_classGrid.SetSelectedIndex(-1, true);
				}
			}
		}

		public virtual void OnHeroLevelUp () 
		{
			if (this.m_classGrid != null) 
			{
				// I guess we need to get the grid to refresh all its items
				m_classGrid.RefreshCells(-1);
			}
		}
			
		private void OnClassSelected (RxUISelectionEvent evt)
		{
			// An index of -1 means the selection was cleared, and then only the close button is
			// updated.
			int selectedIndex = evt.newIndex;
			if (selectedIndex != -1)
			{
				var selectedClassId = PSConverter.AsUInt(this.m_classGrid.GetDataProvider().GetItemAt(selectedIndex));
				RxHeroLocal hero = RxHeroLocal.FindPlayer();
				if (hero != null)
				{
					hero.SwitchToClass(selectedClassId);
					if (m_promoteBtn != null)
					{
						// The promote button stays disabled while the hero waits for the class
						// switch, and `OnPlayerClassChanged` enables it again.
						m_promoteBtn.enabled = !hero.waitForClassSwitch;
					}
				}
			}
			if (this.m_closeButton != null)
			{
				// Re-activate close button after class was selected the first time or after switching class.
				this.m_closeButton.SetEnabled(true, true);
			}
		}

		public virtual void OnPlayerClassChanged (RxUIEvent evt)
		{
			RxLog.Debug("Class Selection Panel OnPlayerClassChanged");
			RxHeroLocal hero = RxHeroLocal.FindPlayer();
			if (hero != null && m_promoteBtn != null)
			{
				m_promoteBtn.enabled = !hero.waitForClassSwitch;
			}
		}

		protected override void OnAddedToStage ()
		{
			base.OnAddedToStage();
			// `OnChildrenCreated` does not run again when the panel is re-added, so listeners and
			// the selection are restored here instead.
			if(this.m_childrenCreated)
			{
				RxUI.addEventListener("PlayerClassChanged", OnPlayerClassChanged);
				if (this.m_classGrid != null)
				{
					this.m_classGrid.addEventListener("RxSelectionChanged", (Action<RxUISelectionEvent>) this.OnClassSelected, false, 0, true);
				}
				UpdateSelectedClass();

				// The close button is disabled again here because a selection may have enabled it
				// before the tutorial mission was done.
				if (!IsSelectClassMissionComplete() && this.m_closeButton != null)
				{
					this.m_closeButton.SetEnabled(false, true);
				}
			}

			///////////////////////////
			// TELEMETRY
			RxTelemetry_UIInfo uiInfo = RxUITelemetry.CreateUITelemetryDataObject2("classselectionpanel", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
			RxTelemetry.SendUIShowOfferTelemetryEvent(uiInfo);
		}

		protected override void OnRemovedFromStage ()
		{
			// Both listeners added in `OnChildrenCreated` and `OnAddedToStage` are removed here.
			RxUI.removeEventListener("PlayerClassChanged", OnPlayerClassChanged);

			if(this.m_classGrid != null)
			{
				this.m_classGrid.removeEventListener("RxSelectionChanged", (Action<RxUISelectionEvent>) this.OnClassSelected, false);
			}
			base.OnRemovedFromStage();
		}

		private void OnCloseButtonClicked ()
		{
			this.Hide(true);
			if(m_promoteBtn != null)
			{
				// Stops the endless pulse on the promote button.
				Tween.killTweensOf(this.m_promoteBtn, false);
			}
		}
		private void OnPromoteButtonClicked ()
		{
			this.Hide(true);
			// This panel is hidden before the promotion panel opens.
			Rx3DDialogManager.instance.ShowGamePanel("classPromo");
			if(m_promoteBtn != null)
			{
				Tween.killTweensOf(this.m_promoteBtn, false);
			}
		}
	}
}
