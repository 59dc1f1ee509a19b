/*
 * A refinery production dialog that hands its refinery to the production view and shows the
 * player's dragon dust. When the children are created, it binds the dust display to the local
 * player and listens for that player's "RxCurrencyUpdated" events. It also shows the refinery tip
 * text. Each currency update refreshes the production view's list cells, and the listener is
 * removed when the dialog leaves the stage.
 */
using System;
using PlayScript;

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
	public class RxBuildingRefineryProductionDialog : RxBuildingDialog
	{
		
		// The base constructor makes a layout already loaded (and adds its production view) before this constructor's body runs.
		private RxRefineryBuilding m_refinerybuilding { get { return m_building as RxRefineryBuilding; } }
		
		private RxCurrencyDisplay m_dragonDustCurrencyDisplay;
		
		private RxBuildingRefineryProductionView productionView;
		
		private RxHeroLocal m_hero;
		
		
		public RxBuildingRefineryProductionDialog(RxRefineryBuilding building) : base(building, "building_dialog", "refinery_make")
		{
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if ((name == "refineryProductionView"))
			{
				productionView = (element as RxBuildingRefineryProductionView);
				// m_refinerybuilding is the base building cast with as, so it is null if that
				// building is not a refinery.
				productionView.SetRefineryBuilding(m_refinerybuilding);
				productionView.visible = true;
			}
			else
			{
				if ((name == "dragonDustCurrencyDisplay"))
				{
					m_dragonDustCurrencyDisplay = (element as RxCurrencyDisplay);
					m_dragonDustCurrencyDisplay.SetCurrencyItemName("dragonDust");
					// Display only: dust cannot be bought from this dialog.
					m_dragonDustCurrencyDisplay.SetCanPurchase(false);
				}
			}
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				trace_fn.trace("OnChildrenCreated");
				if ((m_dragonDustCurrencyDisplay != null))
				{
					m_hero = RxHeroLocal.FindPlayer();
					m_dragonDustCurrencyDisplay.SetHero(m_hero);
					m_hero.addEventListener("RxCurrencyUpdated", new Action<Event>(OnCurrencyUpdated));
				}
				// m_tipText comes from the base dialog and is used without a null check.
				m_tipText.SetLocaleId("building_descriptionLocaleId_refinery", null, false);
				m_tipText.visible = true;
			}
		}
		
		override protected void OnRemovedFromStage()
		{
			if ((m_hero != null))
			{
				m_hero.removeEventListener("RxCurrencyUpdated", new Action<Event>(OnCurrencyUpdated));
			}
			base.OnRemovedFromStage();
		}
		
		virtual protected void OnCurrencyUpdated(Event event_a)
		{
			// productionView is set only when the layout has a refineryProductionView part; this
			// handler assumes the part exists.
			productionView.RefreshListCells();
		}
	}
}
