/*
 * Lists the player's excess claws in a data grid and describes what disenchanting the selected one
 * would give. SetClawData stores the two message labels and the production time, then builds the
 * list. When claws are present, the first is selected and the message is filled; otherwise the
 * no-claw label is shown. Each later selection recomputes the message and records the claw that
 * GetSelectedClaw returns.
 */
using System;
using PlayScript;
using Object = System.Object;
using PlayScript.DynamicRuntime;
using game.localization;
using Math = System.Math;
using Number = System.Double;
using engine.core;
using engine.math;
using engine.tween;
using game.actor;
using game.asset;
using game.battlepets;
using game.building;
using game.core;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui.data;
using game.ui.events;
using flash.events;
using engine.localization;
using _root;
using flash.utils;
namespace game.ui3d.building{
	public class RxBuildingRefineryDisenchantView : RxXFLElement
	{
		
		private RxDataGrid m_dataGrid;
		
		private RxArrayCollection m_data;
		
		private RxTextLabel m_msgField;
		
		private RxTextLabel m_noclawmsgField;
		
		private string m_selectedClaw;
		
		private Number m_productionTime = Number.NaN;
		
		
		public RxBuildingRefineryDisenchantView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if ((name == "extraClawsList"))
			{
				m_dataGrid = (element as RxDataGrid);
				m_dataGrid.SetSelectionMode(0);
				// Items are selected on press rather than on release.
				m_dataGrid.SetSelectOnDown(true);
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		virtual public string GetSelectedClaw()
		{
			return m_selectedClaw;
		}
		
		virtual public void SetClawData(RxTextLabel msgField, RxTextLabel noclawMsgField, Number prodTime)
		{
			m_msgField = msgField;
			m_noclawmsgField = noclawMsgField;
			m_productionTime = prodTime;
			SetupLists();
		}
		
		virtual protected void SetupLists()
		{
			m_data = new RxArrayCollection();
			var battlepetManager = RxBattlePetsManager.instance;
			var claws = battlepetManager.GetExcessiveClaws();
			if ((claws.length > 0))
			{
				m_data.SetSource(claws);
				m_dataGrid.SetDataProvider(m_data);
				m_dataGrid.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnClawItemSelected), false, 0, true);
				// m_selectedClaw is assigned only in OnClawItemSelected, so after this line it
				// holds the first claw only if SetSelectedIndex raises the selection event; the
				// message below is filled directly either way.
				m_dataGrid.SetSelectedIndex(0, true);
				SetMessageField(m_dataGrid.GetSelectedData() as string);
			}
			else
			{
				// m_msgField is used here without a null check, while the no-claw label is
				// optional.
				m_msgField.visible = false;
				if ((m_noclawmsgField != null))
				{
					m_noclawmsgField.visible = true;
				}
			}
		}
		
		virtual protected void OnClawItemSelected(RxUISelectionEvent event_a)
		{
			var selectedClaw = m_dataGrid.GetSelectedData() as string;
			// A selection that converts to false, such as null, is ignored, which keeps the
			// previous claw and message.
			if ((PSConverter.ToBoolean(selectedClaw)))
			{
				SetMessageField(selectedClaw);
				m_selectedClaw = selectedClaw;
			}
		}
		
		private void SetMessageField(string selectedClaw)
		{
			var maxClawDisenchant = RxServerVars.instance.GetServerVars().refineryMaxClawDisenchant;
			var clawName = RxGlobalAssets.s_itemCSV.GetMappedString("dispName", "battlepet_evolution_" + selectedClaw);
			// The count is capped by the server limit and the owned quantity, then turned into a
			// dust amount. That amount goes back through CalculateClawUsed and is capped again,
			// and the message shows this second count.
			var clawToDisenchant = RxMath.MinInt(maxClawDisenchant, RxBattlePetsManager.instance.GetEvolutionResourceQuantity("battlepet_evolution_" + selectedClaw));
			var dragonDust = RxBattlePetsManager.instance.CalculateDragonDust(clawToDisenchant, selectedClaw);
			clawToDisenchant = RxMath.MinInt(maxClawDisenchant, RxBattlePetsManager.instance.CalculateClawUsed(dragonDust, selectedClaw));
			if ((m_msgField != null))
			{
				// The total time is the per-unit production time times the dust amount: 60 seconds
				// per dust and 12 dust give 720 seconds.
				var totalTime = PSConverter.ToInt(m_productionTime * dragonDust);
				// Zero dust shows the need-more-claws message instead of a confirmation.
				if (dragonDust != 0)
				{
					m_msgField.SetLocaleId("building_refineryDisenchantConfirm", Array_fn.Array(new Object[]{clawToDisenchant, RxLocalizationManager.GetStringByName(clawName), dragonDust, RxLocalizedDate.SecondsFormattedWithPreset(totalTime, 10)}));
				}
				else
				{
					m_msgField.SetLocaleId("building_refineryDisenchantNeedMoreClaws", Array_fn.Array(new Object[]{RxLocalizationManager.GetStringByName(clawName)}));
				}
				m_msgField.visible = true;
				if ((m_noclawmsgField != null))
				{
					m_noclawmsgField.visible = false;
				}
			}
		}
	}
}
