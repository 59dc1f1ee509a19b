/*
 * A dialog announcing that a building reached a new level; it hides itself after 5 seconds or when
 * Done is pressed. OnChildrenCreated makes the unlocks view list the buildings unlocked by the
 * current level. It also fills the title with the building's title locale id and level. On leaving
 * the stage it dispatches "buildingShowNewlyUpgradedEffects", so the upgrade effects follow the
 * dialog's removal however it was closed.
 */
using System;
using PlayScript;
using Object = System.Object;
using PlayScript.DynamicRuntime;

using Math = System.Math;
using Number = System.Double;
using engine.core;
using engine.tween;
using game.actor;
using game.asset;
using game.building;
using game.core;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui.data;
using flash.events;
using engine.localization;
using _root;
using flash.utils;
namespace game.ui3d.building{
	public class RxBuildingLevelUpDialog : RxBuildingDialog
	{
		
		private RxTextLabel m_newLevelTitle;
		
		private RxBitmap m_dialogBackground;
		
		
		public RxBuildingLevelUpDialog(RxBuilding building) : base(building, "building_dialog", "building_new_upgrade")
		{
			SetAutoHideDuration(5);
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if ((name == "newLevelTitle"))
			{
				m_newLevelTitle = (element as RxTextLabel);
			}
			else
			{
				if ((name == "upgradedTitle"))
				{
					RxTextLabel textLabel = (element as RxTextLabel);
					textLabel.SetLocaleId("building_label_upgraded", null, false);
				}
				else
				{
					if ((name == "dialogBackground"))
					{
						m_dialogBackground = (element as RxBitmap);
					}
					else
					{
						if ((name == "doneButton"))
						{
							RxButton doneButton = (element as RxButton);
							doneButton.SetLocaleId("label_done");
							doneButton.SetCallback(new Action(OnDoneButtonClicked));
						}
					}
				}
			}
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if ((m_upgradingUnlocksView != null))
				{
					m_upgradingUnlocksView.SetShowsBuildingsUnlockedByCurrentLevel(true);
				}
				// The locale arguments are the building's title locale id, then its level.
				// m_newLevelTitle is used without a null check, so the layout must contain a
				// newLevelTitle part.
				m_newLevelTitle.SetLocaleId("building_label_newLevelUp", Array_fn.Array(new Object[]{m_building.GetBuildingTitleLocaleId(), m_building.GetLevel()}));
			}
		}
		
		override protected void LayoutChildren()
		{
			RecenterUnlockedBuildingsDataGrid();
		}
		
		protected virtual void RecenterUnlockedBuildingsDataGrid()
		{
			if (m_childrenCreated)
			{
				// Centres the unlocks view on the background, as in x = 500/2 - 300/2 = 100.
				m_upgradingUnlocksView.x = (Number)((Number)(m_dialogBackground.width) / 2) - (Number)((Number)(m_upgradingUnlocksView.width) / 2);
			}
		}
		
		override protected void OnRemovedFromStage()
		{
			// The event is dispatched before the base removal runs.
			RxGameEventDispatcher.instance.dispatchEvent(new Event("buildingShowNewlyUpgradedEffects", false, false));
			base.OnRemovedFromStage();
		}
		
		protected virtual void OnDoneButtonClicked()
		{
			Hide(true);
		}
	}
}
