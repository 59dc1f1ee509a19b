/*
 * Base for the 3D tutorial commands; it fills the shared command hooks using the 3D stage and
 * dialog manager. Before a step runs, it can hide listed panels and close the HUD drawers. Bypass
 * checks look up stage elements by tutorial id, the inventory's forge view, or dialog visibility.
 * When a panel check fails, it listens for the dialog manager's dialogShow event, and Complete
 * drops that listener before the base completion runs.
 */
using System;
using game.ui.tutorial;
using game.ui.events;
using engine.core;
using game.ui3d.core;
using game.ui3d.hud;
using game.ui3d.inventory;
using game.ui3d.forge;
using PlayScript;
using PlayScript.DynamicRuntime;
namespace game.ui3d.tutorial.commands{
	public class RxUICommand3D : RxUICommand{
		public RxUICommand3D (RxXMLNode xmlData, RxUITutorialRunner scriptRunner) : base(xmlData, scriptRunner){
		}
		override protected void _runInit(){
			if (this.m_closeAllPanels3d != null){
				var closePanelsList = new _root.Vector<RxUI3DElement>(0u, false);
				// m_closeAllPanels3d is a comma-separated list of tutorial ids such as "a,b". Ids
				// with no element on the stage are skipped, and the rest are hidden in one HideAll
				// call.
				var closePanelsStringArray = _root.String.split(m_closeAllPanels3d, ",", int.MaxValue);
				foreach (var id in closePanelsStringArray){
					var closeItem = RxUI3DStage.instance.GetElementByTutorialId(PSConverter.ToString(id));
					if (closeItem != null){
						closePanelsList.push(closeItem);
					}
				}
				Rx3DDialogManager.instance.HideAll(closePanelsList);
			}
			if (this.m_closeHudDrawers){
				var hud = RxUI3DStage.instance.GetHud();
				if (hud != null){
					hud.CloseDrawers(false);
				}
			}
		}
		override protected Boolean _checkTutorialEventBypass(RxTutorialBypassCondition condition){
			Boolean eventReceived = false;
			// An unknown target element leaves the bypass false.
			RxUI3DElement element = RxUI3DStage.instance.GetElementByTutorialId(condition.target);
			if (element != null){
				eventReceived = element.IsTutorialEventIsComplete(condition.argument);
			}
			return eventReceived;
		}
		override protected Boolean _checkForgeCompleteBypass(RxTutorialBypassCondition condition){
			Boolean complete = false;	
			RxInventoryPanel inventory = Rx3DDialogManager.instance.GetDialogByName("inventory") as RxInventoryPanel;
			if (inventory != null){
				RxForgeView forge = inventory.GetForgeView();
				if (forge != null){
					// The bypass holds only when the forge view exists and reports mode 3. A
					// closed inventory or a missing forge view gives false.
					complete = forge.GetMode() == 3;
				}
			}
			return complete;
		}
		override protected Boolean _checkPanelOpenBypass(RxTutorialBypassCondition condition){
			string panelName = null;
			string panelView = null;
			if (PSConverter.ToBoolean(condition.argument)){
				// The argument is split at dots into panel and view: "inventory.forge" gives panel
				// inventory and view forge. Without a dot, the whole argument is the panel name
				// and the view stays null.
				var args = _root.String.split(condition.argument, ".", int.MaxValue);
				if (args.length > 1){
					panelName = PSConverter.ImplicitToString(args[0]);
					panelView = PSConverter.ImplicitToString(args[1]);
				}else{
					panelName = condition.argument;
				}
			}
			Boolean panelVisible = false;
			// An empty condition name makes the check false regardless of which dialog is visible.
			panelVisible = PSConverter.ToBoolean(condition.name) && Rx3DDialogManager.instance.IsDialogVisible(panelName, panelView);
			if (!panelVisible){
				// Registered weakly for dialogShow while the panel is not yet visible; Complete
				// removes it.
				Rx3DDialogManager.instance.addEventListener("dialogShow", new Action<RxUIEvent>(OnPanelOpenWithBypassConditionSet3D), false, 0, true);
			}
			return panelVisible;
		}
		override public void Complete(Boolean markCompleted){
			// Removed before the base completion so a finished command no longer receives
			// dialogShow events.
			Rx3DDialogManager.instance.removeEventListener("dialogShow", new Action<RxUIEvent>(OnPanelOpenWithBypassConditionSet3D), false);
			base.Complete(markCompleted);
		}
	}
}
